/*
 * Turns an object into a growing kick target. Its own colliders are swapped for one sphere tagged
 * "miniobj" on the collection layer, whose radius swells from 1.5 to 10 over one second. On
 * despawn the colliders are re-enabled and the added parts are removed.
 */
using UnityEngine;

public class KickAble : MonoBehaviour
{
    SphereCollider mCollider;
    bool mAddedCollider;

	void Start()
	{
        // This includes a sphere already present, which is then re-enabled below.
        Collider[] cs = GetComponentsInChildren<Collider>();
        foreach (Collider c in cs)
        {
            c.enabled = false;
        }
        mCollider = gameObject.GetComponent<SphereCollider>();
        // Remembers whether the sphere was added, so despawn only destroys a sphere this script
        // created.
        mAddedCollider = mCollider == null;
        if (mCollider == null)
            mCollider = gameObject.AddComponent<SphereCollider>();
        mCollider.enabled = true;
        mCollider.radius = 1.5f;
        gameObject.tag = "miniobj";
        gameObject.layer = LayerMask.NameToLayer("collection");

        // easeInBack keeps the radius small at first, then grows it fast; OnUpdateRadius applies
        // each value.
        iTween.ValueTo(gameObject, iTween.Hash(
        "from", 1.5f,
        "to", 10f,
        "time", 1,
        "easetype", iTween.EaseType.easeInBack,
        "onupdate", "OnUpdateRadius",
        "onupdatetarget", gameObject));
	}
    void OnDespawned()
    {
        Collider[] cs = GetComponentsInChildren<Collider>();
        foreach (Collider c in cs)
        {
            c.enabled = true;
        }
        if (mAddedCollider)
            Destroy(mCollider);
        mCollider = null;
        // Removes this component so a pooled object comes back as a plain object.
        Destroy(gameObject.GetComponent<KickAble>());
    }
    void OnUpdateRadius(float v)
    {
        mCollider.radius = v;
    }
}
