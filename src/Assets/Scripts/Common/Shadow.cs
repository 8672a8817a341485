/*
 * On each spawn, stops any running tween and slides the object 18 units back along local z over 2
 * seconds, shifted sideways by a random -1.6, 0 or 1.6.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {
	
	// Use this for initialization
	void Start ()
	{
		if(!RegionManager.Instance.USE_REGION_DATA)
		{
			OnSpawned();
		}
	}
	
	void OnSpawned(){
		
		iTween.Stop(gameObject);
		
		int i = Random.Range(0, 3);
		
		float fTranslate = 0;
		
		if(i == 0)
		{
			fTranslate = -1.6f;
		}
		
		if(i == 1)
		{
			fTranslate = 0f;
		}
		
		if(i == 2)
		{
			fTranslate = 1.6f;
		}
		
		iTween.MoveBy(gameObject, iTween.Hash("x", fTranslate, "z", -18f, "time", 2f, "isLocal", true, "easeType", iTween.EaseType.linear));
	}
}
