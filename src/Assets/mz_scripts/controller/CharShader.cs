/*
 * Applies the showing shader to every skinned mesh renderer under this object as soon as it wakes,
 * with a grey tint chosen by the object's name. The renderers are collected once in Awake, so
 * meshes added later keep their old shader.
 */
using UnityEngine;

public class CharShader : MonoBehaviour {
	public Shader shaderShowing;
	private SkinnedMeshRenderer[] renders;
	void Awake()
	{
		renders = GetComponentsInChildren<SkinnedMeshRenderer>();
		Showing();
	}
	private void ChangeShader(Shader s, Color c)
	{
		for (int i = 0; i < renders.Length; i++)
		{
            // Reading material gives each renderer its own material instance, so assets shared
            // with other objects are not changed.
            renders[i].material.shader = s;
            renders[i].material.SetColor("_Color", c);
		}
	}
	private void ChangeShader(Shader s)
	{
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].material.shader = s;
        }
	}

	public void Running()
	{
	}
	public void Showing()
	{
        // Objects whose name contains "wukong" get a lighter tint (0.85 per channel) than all
        // others (0.667).
        if (name.Contains("wukong"))
        {
            ChangeShader(shaderShowing, new Color(0.85f, 0.85f, 0.85f, 1f));
        }
        else
        {
            ChangeShader(shaderShowing, new Color(0.667f, 0.667f, 0.667f, 1f));
        }
	}
	public void Lock()
	{
	}
	public void EngineOil()
	{
	}
}
