/*
 * Box collider that follows the player 1 unit above in the player's frame and converts physics
 * contacts into player actions: death, kicks or a counted collision. Slide, Stand, Scale and
 * ResumeScale resize it relative to the scale saved in Start.
 */
using UnityEngine;

public class HitCollider : MonoBehaviour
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
        // Death-zone contact wins over every tag rule.
        if (mDeathLayer == tgt.layer)
        {
            mPlayer.FallDead();
            return;
        }
        // Only the tag's first letter selects the reaction.
        char key = collision.collider.tag[0];
        if (mTerrainLayer == tgt.layer)
        {
            // Terrain tagged starting with 'e' causes nothing.
            if (key == 'e')
            {
                return;
            }
            // During overwhelm the player kicks 'o'-tagged objects directly and otherwise kicks
            // the collider's parent.
            if (mPlayer.IsOverwhelm())
            {
                if (key == 'o')
                {
                    mPlayer.KickObj(tgt);
                }
                else
                {
                    mPlayer.KickObj(tgt.transform.parent.gameObject);
                } 
                return;   
            }
            mPlayer.Collide(collision.collider);
            // Recording the hit time lets DownCollider and LimitCollider skip banner updates
            // within 0.2 s.
            mPlayer.mCollideSysTime = Time.realtimeSinceStartup;
            return;
        }

        // Outside terrain, 'm'-tagged objects are knocked flying rather than collided with.
        if (key == 'm')
        {
            mPlayer.KickFly(tgt);
            return;
        }
        mPlayer.Collide(collision.collider);
        mPlayer.mCollideSysTime = Time.realtimeSinceStartup;
	}
	
	void FixedUpdate()
	{
        mTransform.position = mPlayer.transform.position + mPlayer.transform.rotation * offset;
        mTransform.rotation = mPlayer.transform.rotation;
	}

	public void Scale(float v)
	{
		mTransform.localScale = Vector3.one * v;
	}
	
	public void ResumeScale()
	{
		mTransform.localScale = mScale;
	}
	
	public void Slide()
	{
		// Half size with a lowered centre while sliding; Stand undoes both.
		mTransform.localScale = mScale/2;
		mCollider.center = mSlideCenter;
	}
	
	public void Stand()
	{
		mTransform.localScale = mScale;
		mCollider.center = Vector3.zero;
	}
	
	public bool isColliderActive()
	{
		return collider.enabled;
	}
	
	public void activateCollider()
	{
		collider.enabled = true;
	}
	
	public void deactivateCollider()
	{
		collider.enabled = false;
	}
}
