/*
 * Tells the first CameraController found in the scene to end control.
 */
using UnityEngine;

public class LandCameraEnd : LandObjScript
{
	public override void _Trigger()
	{
		Object.FindObjectOfType<CameraController>().EndController();
	}
}
