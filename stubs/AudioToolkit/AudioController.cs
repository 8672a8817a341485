// Stand-in for ClockStone Audio Toolkit's AudioController: audio items in categories with volumes, and the audio objects that play them (no sound).
using System.Collections.Generic;
using UnityEngine;

// the state lives on the scene object "AudioController" (made on first use), so it goes with the scene
public class AudioController : MonoBehaviour
{
	static AudioController mInstance;

	Dictionary<string, AudioCategory> mCategories = new Dictionary<string, AudioCategory>();
	Dictionary<string, AudioItem> mItems = new Dictionary<string, AudioItem>();
	List<AudioObject> mPlaying = new List<AudioObject>();
	AudioObject mMusic;

	static AudioController Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("AudioController");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<AudioController>();
			}
			return mInstance;
		}
	}

	// the category of that name (made on first use, volume 1)
	public static AudioCategory GetCategory(string name)
	{
		AudioCategory cat;
		if (!Instance.mCategories.TryGetValue(name, out cat))
		{
			cat = new AudioCategory();
			Instance.mCategories[name] = cat;
		}
		return cat;
	}

	public static float GetCategoryVolume(string name)
	{
		return GetCategory(name).Volume;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		GetCategory(name).Volume = volume;
	}

	// adds the clip to the category under the item name (a clip more for an item already there)
	public static AudioItem AddToCategory(AudioCategory category, AudioClip clip, string name)
	{
		AudioItem item;
		if (!Instance.mItems.TryGetValue(name, out item) || item.category != category)
		{
			item = new AudioItem(name, category);
			Instance.mItems[name] = item;
			category.items.Add(item);
		}
		item.clips.Add(clip);
		return item;
	}

	public static AudioObject Play(string audioID) { return Play(audioID, null, 1f, 0f, 0f); }

	public static AudioObject Play(string audioID, Transform parent) { return Play(audioID, parent, 1f, 0f, 0f); }

	public static AudioObject Play(string audioID, Transform parent, float volume, float delay)
	{
		return Play(audioID, parent, volume, delay, 0f);
	}

	// plays the item after the delay, from startTime into its clip; null when the item is unknown or its volume is 0
	public static AudioObject Play(string audioID, Transform parent, float volume, float delay, float startTime)
	{
		AudioItem item;
		if (audioID == null || !Instance.mItems.TryGetValue(audioID, out item))
		{
			Debug.LogWarning("AudioController: no audio item " + audioID);
			return null;
		}
		if (volume * item.Volume * item.category.Volume <= 0f) return null;
		AudioClip clip = item.clips.Count > 0 ? item.clips[Random.Range(0, item.clips.Count)] : null;
		GameObject go = new GameObject("AudioObject " + audioID);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
		}
		AudioObject obj = go.AddComponent<AudioObject>();
		obj.Init(item, clip, delay, startTime);
		Instance.mPlaying.RemoveAll(o => o == null);
		Instance.mPlaying.Add(obj);
		return obj;
	}

	public static AudioObject PlayMusic(string audioID, Transform parent) { return PlayMusic(audioID, parent, 1f, 0f, 0f); }

	// the music: one item at a time; a new one stops the one playing
	public static AudioObject PlayMusic(string audioID, Transform parent, float volume, float delay, float startTime)
	{
		StopMusic(0f);
		Instance.mMusic = Play(audioID, parent, volume, delay, startTime);
		return Instance.mMusic;
	}

	public static void StopMusic(float fadeOut)
	{
		if (Instance.mMusic != null) Instance.mMusic.Stop(fadeOut);
		Instance.mMusic = null;
	}

	public static void PauseMusic(float fadeOut)
	{
		if (Instance.mMusic != null) Instance.mMusic.Pause();
	}

	public static void UnpauseMusic(float fadeIn)
	{
		if (Instance.mMusic != null) Instance.mMusic.Unpause();
	}

	public static void Stop(string audioID)
	{
		foreach (AudioObject o in Instance.mPlaying.ToArray())
			if (o != null && o.audioID == audioID) o.Stop();
	}

	public static bool IsPlaying(string audioID)
	{
		foreach (AudioObject o in Instance.mPlaying)
			if (o != null && o.audioID == audioID && o.isPlaying) return true;
		return false;
	}

	internal static void Remove(AudioObject obj)
	{
		if (mInstance != null) mInstance.mPlaying.Remove(obj);
	}
}
