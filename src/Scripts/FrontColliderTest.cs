/*
 * Test variant of the front collider. It follows 1 unit above the player and only reacts to
 * colliders whose tag starts with 'm', playing the player's hit animation. Every other collision
 * is ignored, and the cached layers, scale and side collider are never read.
 */
using UnityEngine;

public class FrontColliderTest : MonoBehaviour
{
	SideCollider mSideCollider;
	Player mPlayer;
	Transform mTransform;
	Vector3 mScale;
	int mPowerupLayer;
	int mTerrainLayer;
	int mDeathLayer;
	BoxCollider mCollider;
	Vector3 offset = new Vector3(0, 1f, 0);
	Vector3 mSlideCenter = new Vector3(0, -0.5f, 0);

	void Start()
	{
		mCollider = GetComponent<BoxCollider>();
		mSideCollider = GameObject.FindObjectOfType(typeof(SideCollider)) as SideCollider;
		mPlayer = GameObject.FindObjectOfType(typeof(Player)) as Player;
		mTransform = transform;
		mPowerupLayer = LayerMask.NameToLayer("powerup");
		mScale = mTransform.localScale;
		mTerrainLayer = LayerMask.NameToLayer("terrain");
		mDeathLayer = LayerMask.NameToLayer("deathzone");
	}

	void OnCollisionEnter(Collision collision)
	{
        if (!collision.collider.enabled) { return; }
        GameObject tgt = collision.collider.gameObject;
        // Reads the tag's first character only.
        char key = collision.collider.tag[0];
        if (key == 'm')
        {
            mPlayer.PlayHitAct();
            return;
        }
	}
	
	void FixedUpdate()
	{
        mTransform.position = mPlayer.transform.position + mPlayer.transform.rotation * offset;
        mTransform.rotation = mPlayer.transform.rotation;
	}

}
