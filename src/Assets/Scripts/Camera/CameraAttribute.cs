/*
 * Plain data holder with look-at height, height, distance and an info string.
 */
using UnityEngine;

public class CameraAttribute{
	public float lookAtHeight;
	public float height;
	public string info;
	public float distance;
}
