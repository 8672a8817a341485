// Stand-in for ClockStone Audio Toolkit's AudioObject: the component of one playing audio item; it stops when its clip's length has passed (looped items play on) or on Stop.
using UnityEngine;

/// <summary>
/// Only counts the clip's time; unlike the toolkit's AudioObject, no AudioSource is played.
/// </summary>
public class AudioObject : MonoBehaviour
{
	AudioItem mItem;
	AudioClip mClip;
	float mDelay;
	float mPlayed;
	float mStopAt = -1f;
	float mLastRealTime = -1f;
	bool mPaused;
	bool mStopped;

	public string audioID { get { return mItem != null ? mItem.Name : null; } }

	public float clipLength { get { return mClip != null ? mClip.length : 0f; } }

	// playing from the call to Play until it stops (its delay included)
	public bool isPlaying { get { return mItem != null && !mStopped && !mPaused; } }

	internal void Init(AudioItem item, AudioClip clip, float delay, float startTime)
	{
		mItem = item;
		mClip = clip;
		mDelay = delay;
		mPlayed = startTime;
	}

	public void Stop()
	{
		if (mStopped) return;
		mStopped = true;
		AudioController.Remove(this);
		Destroy(gameObject);
	}

	// stops once the fade out is over
	public void Stop(float fadeOut)
	{
		if (fadeOut <= 0f) Stop();
		else if (mStopAt < 0f) mStopAt = fadeOut;
	}

	internal void Pause() { mPaused = true; }

	internal void Unpause() { mPaused = false; }

	// sound runs on real time
	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = mLastRealTime < 0f ? Time.deltaTime : now - mLastRealTime;
		mLastRealTime = now;
		if (mItem == null || mStopped || mPaused) return;
		if (mStopAt >= 0f)
		{
			mStopAt -= delta;
			if (mStopAt <= 0f) { Stop(); return; }
		}
		if (mDelay > 0f) { mDelay -= delta; return; }
		mPlayed += delta;
		if (mItem.Loop == AudioItem.LoopMode.DoNotLoop && mPlayed >= clipLength) Stop();
	}

	void OnDestroy()
	{
		mStopped = true;
		AudioController.Remove(this);
	}
}
