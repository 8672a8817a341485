// Stand-in for ClockStone Audio Toolkit's AudioCategory: a named group of audio items with one volume.
using System.Collections.Generic;

public class AudioCategory
{
	public float Volume = 1f;

	internal List<AudioItem> items = new List<AudioItem>();
}
