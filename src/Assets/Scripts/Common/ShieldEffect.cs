/*
 * Makes the player kick away objects that enter this trigger. It skips disabled colliders,
 * "earth", and collection-layer items that are not tagged "miniobj", and reports each kick as a
 * destroyed item.
 */
using UnityEngine;

public class ShieldEffect: MonoBehaviour {
	
	private int mCollectionLayer;
	
	void Awake()
	{
		mCollectionLayer = LayerMask.NameToLayer("collection");
	}
	
	void OnTriggerEnter(Collider collider) {
		if(!collider.enabled) {
			return;
		}
		
		if(collider.tag.CompareTo("earth") == 0) {
			return;
		}
		
		if(collider.gameObject.layer == mCollectionLayer
		   && collider.tag.CompareTo("miniobj") != 0) {
			return;
		}
		
		// Colliders tagged ob or miniobj are kicked themselves; for any other, the parent must be
		// tagged ob.
		GameObject animal = collider.transform.parent.gameObject;
		if(collider.tag.CompareTo("ob") == 0 || collider.tag.CompareTo("miniobj") == 0) {
			animal = collider.gameObject;
		}
		else if(animal.tag.CompareTo("ob") != 0) {
			Debug.LogError("illegle obj");
			return;
		}
		
		TaskManager.Instance.FireEvent(CommonType.TaskSubType.DestroyItem, 1f);
		
		Player.Instance.KickObj(animal);
    }
}
