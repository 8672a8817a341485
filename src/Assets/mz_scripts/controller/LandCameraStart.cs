/*
 * Tells the first CameraController found to start control using this object's offset and euler
 * angles.
 */
using UnityEngine;

public class LandCameraStart : LandObjScript
{
	public Vector3 mOffset = new Vector3(0, 5.8f, -8f);
	public Vector3 mEuler = new Vector3(0, 0, 0);
	public override void _Trigger()
	{
		Object.FindObjectOfType<CameraController>().StartController(mOffset, mEuler);
	}
}
