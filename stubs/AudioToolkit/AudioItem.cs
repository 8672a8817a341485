// Stand-in for ClockStone Audio Toolkit's AudioItem: a named sound of a category (its clips, loop mode and volume).
using System.Collections.Generic;
using UnityEngine;

public class AudioItem
{
	public enum LoopMode
	{
		DoNotLoop,
		LoopSubitem,
	}

	public string Name;
	public LoopMode Loop = LoopMode.DoNotLoop;
	public float Volume = 1f;

	internal AudioCategory category;
	internal List<AudioClip> clips = new List<AudioClip>();

	internal AudioItem(string name, AudioCategory category)
	{
		Name = name;
		this.category = category;
	}
}
