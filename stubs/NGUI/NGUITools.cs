// Stand-in for NGUI's NGUITools: finding the camera that draws a layer.
using UnityEngine;

public static class NGUITools
{
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera[] cams = UICamera.cameras;
		for (int i = 0; i < cams.Length; i++)
			if ((cams[i].cullingMask & mask) != 0) return cams[i];
		Object[] all = Object.FindObjectsOfType(typeof(Camera));
		for (int i = 0; i < all.Length; i++)
		{
			Camera cam = all[i] as Camera;
			if (cam != null && cam.enabled && (cam.cullingMask & mask) != 0) return cam;
		}
		return null;
	}
}
