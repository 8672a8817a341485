/*
 * Each physics step, places this object one unit up and half a unit forward in the player's local
 * frame, with the player's rotation.
 */
using UnityEngine;


//
// 收货器
//
public class Collector : MonoBehaviour
{
	Transform mPlayerTransform;
	Transform mTransform;
	Vector3 offset = new Vector3(0.0f,1.0f,0.5f);
	// Use this for initialization
	void Start () 
	{
		mTransform = transform;
		mPlayerTransform = Player.Instance.transform;
    }
    
	void FixedUpdate () 
	{
		mTransform.position = mPlayerTransform.position + mPlayerTransform.rotation * offset;
		mTransform.rotation = mPlayerTransform.rotation;
	}
}
