/*
 * Sets the attached AudioSource volume to the sfx category volume on first start and on each
 * spawn.
 */
using UnityEngine;

public class Stone: MonoBehaviour {
	
	// Use this for initialization
	void Start ()
	{
		audio.volume = AudioController.GetCategoryVolume("sfx");
	}
	
	void OnSpawned()
	{
		audio.volume = AudioController.GetCategoryVolume("sfx");
	}
}
