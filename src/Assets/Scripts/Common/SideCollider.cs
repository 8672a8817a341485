/*
 * Keeps a box collider 1 unit above the player in the player's rotated frame on every physics
 * step. The player stumbles when it hits anything other than earth, terrain or gold. Slide and
 * Stand switch between half and full collider size.
 */
using UnityEngine;

public class SideCollider : MonoBehaviour {
	Player mPlayer ;
	FrontCollider mFrontCollider;
	Transform mTransform;
	Vector3 mScale;
	BoxCollider mCollider;
	
	int mTerrainLayer ;
	
	
	Vector3 offset =new Vector3(0,1,0); 
	Vector3 mSlideCenter=new Vector3(0,-0.5f,0);
	
	void Start () {
		mCollider=GetComponent<BoxCollider>();
		mFrontCollider=FindObjectOfType<FrontCollider>();
		mPlayer=FindObjectOfType<Player>();
		mTransform=transform;
		mScale=mTransform.localScale;
		mTerrainLayer = LayerMask.NameToLayer("terrain");
	}
	
	void OnCollisionEnter(Collision collision) {
		if(collision.collider.tag.CompareTo("earth") == 0) {
			return;
		}
		
        if(collision.collider.gameObject.layer == mTerrainLayer) {
            return;
        }
		
		if(collision.collider.gameObject.layer == LayerMask.NameToLayer("gold")) {
            return;
        }
		
		mPlayer.Stumble();
    }
	
	public void Slide(){
		// mScale is captured in Start, so repeated Slide calls stay at half size rather than
		// shrinking further.
		mTransform.localScale=mScale/2;
		mCollider.center=mSlideCenter;
	}
	public void Stand(){
		mTransform.localScale=mScale;
		mCollider.center=Vector3.zero;
	}
	
	void FixedUpdate(){
	  	mTransform.position=mPlayer.transform.position+mPlayer.transform.rotation* offset;
		mTransform.rotation=mPlayer.transform.rotation;
	}
	

	public bool isColliderActive() {
		return collider.enabled;
	}
	
	public void deactivateCollider() {
		collider.enabled = false;
	}
	
	public void activateCollider(){
		collider.enabled = true;
	}
}
