using UnityEngine;

public class ControlFlyTime : MonoBehaviour {
	
	/// <summary>
	/// Public, so Unity serializes it and shows it in the Inspector.
	/// </summary>
	public float flyTime;
	
	// Use this for initialization
	void Start () {
	
	}
}
