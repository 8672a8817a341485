/*
 * Throws Cube along an arc toward a random side point 100 units out, spinning it as it flies. The
 * pooled object is then returned after desTime plus 0.1 seconds.
 */
using UnityEngine;

public class Move : MonoBehaviour 
{
    public GameObject Cube;
	
	public float time = 4.0f;
	public float desTime = 4.0f;
	
	void Start () 
	{
		if (!RegionManager.Instance.USE_REGION_DATA)
		{
			OnSpawned();
		}
	}
	
	void OnSpawned()
	{	
		// Clears tweens from a previous spawn before starting new ones.
		iTween.Stop(Cube);
		iTween.Stop(gameObject);
		
		Vector3[] path = new Vector3[3];
		
		path[0] = this.transform.position;
		// Integer Range with equal bounds always gives 100; the sideways offset falls between -20
		// and 20.
		Vector3 des = new Vector3(UnityEngine.Random.Range(100, 100), 0, UnityEngine.Random.Range(-20, 20));
		// Rotates the offset by the "Camera" object's rotation plus an extra -90 degree yaw.
		des = GameObject.Find("Camera").transform.rotation * Quaternion.Euler(0.0f, -90.0f, 0.0f) * des;
		
		path[2] = path[0] + des;
		path[1] = (path[2] - path[0]) * 0.5f + path[0];
		
		// Arc height: start at 0 and Cube at y 1.5 raise the midpoint by 15.
		path[1].y += Cube.transform.position.y * 10;
		
		iTween.MoveTo(Cube, iTween.Hash("path", path, "orienttopath", true, "time", time,
		"easetype", iTween.EaseType.easeOutCubic));
		
		iTween.RotateBy(Cube, iTween.Hash("y", 2, "easeType", iTween.EaseType.linear, "loopType", "loop", "time", 1.0f));
		
		// Used as a timer: its completion after the delay calls CleanUp.
		iTween.ValueTo(gameObject, iTween.Hash(
        "from", 0f, "to", 1f,
        "onupdate", "OnUpdate",
		"delay", desTime,
        "time", 0.1f, 
		"onComplete", "CleanUp", 
		"onCompleteTarget", gameObject));
	}
	
	void CleanUp()
	{
		wlPool.Destroy(gameObject);
	}
}
