/*
 * Switches a mesh between its original shared material and a transparent one. isTran tracks the
 * current state, and spawn and despawn hooks make pooled objects start opaque.
 */
using UnityEngine;

public class MatTrans : MonoBehaviour
{
    public Material matTransparent;
    
    public float offset;

    private Material matOrigin;
    private MeshRenderer render;
    private bool isTran;

    void Awake()
    {
        if (render == null)
        {
            render = GetComponent<MeshRenderer>();
        }
        isTran = false;
        // Captured once in Awake; ToOrigin always returns to this material.
        matOrigin = render.sharedMaterial;
    }

    void OnSpawned()
    {
        if (isTran && render != null)
        {
            isTran = false;
            render.sharedMaterial = matOrigin;
        }
    }

    void OnDespawned()
    {
        if (!isTran)
            return;
        ToOrigin();
    }
	
    public void ToTransparent()
    {
        if (isTran)
        {
            return;
        }
        isTran = true;
        // Assigning sharedMaterial swaps the renderer's material without creating a per-object
        // copy.
        render.sharedMaterial = matTransparent;
    }

    public void ToOrigin()
    {
        isTran = false;
        render.sharedMaterial = matOrigin;
    }
}
