/*
 * Animates one global shader float, named at construction, from mSrc toward mDst over a duration
 * as Update(dt) is called. The shader value changes only through Init and Update. Sparkle runs up
 * to a value and then back to the initial value.
 */
using UnityEngine;

public class FloatEffect
{
	private string mName;

	private float mInit;

	private float mSrc;

	private float mDst;

	private float mPercent;

	private bool mChanging;

	private float mTimeStart;

	private float mDuration;

	private float mRestoreInitDuration;

	public FloatEffect(string name, float src)
	{
		mName = name;
		mInit = src;
		Init();
	}

	public void Init()
	{
		mSrc = mInit;
		mDst = mSrc;
		mPercent = 0f;
		mChanging = false;
		mTimeStart = 0f;
		mDuration = 0f;
		mRestoreInitDuration = 0f;
		Set(mSrc);
	}

	public void Set(float v)
	{
		Shader.SetGlobalFloat(mName, v);
	}

	public float GetCurrent()
	{
		if (mChanging)
		{
			return Mathf.Lerp(mSrc, mDst, mPercent);
		}
		return mSrc;
	}

	public void Start(float dst, float duration)
	{
		// A restart toward the target already in progress is ignored, so repeated calls don't
		// reset the timer.
		if (mChanging && dst == mDst)
		{
			return;
		}
		Stop();
		mDst = dst;
		mPercent = 0f;
		mTimeStart = 0f;
		mChanging = true;
		mDuration = duration;
	}

	public void Stop()
	{
		if (!mChanging)
		{
			return;
		}
		mChanging = false;
		mRestoreInitDuration = 0f;
		if (mPercent < 1f)
		{
			// Folds the progress made so far into mSrc, so a new Start continues from the visible
			// value.
			mSrc = Mathf.Lerp(mSrc, mDst, mPercent);
		}
	}

	public bool IsChanging()
	{
		return mChanging;
	}

	public void Update(float dt)
	{
		if (mChanging)
		{
			mTimeStart += dt;
			// With a duration of 2 and 0.5 accumulated, percent is 0.25.
			mPercent = Mathf.Clamp(mTimeStart / mDuration, 0f, 1f);
			Set(Mathf.Lerp(mSrc, mDst, mPercent));
			if (mPercent >= 1f)
			{
				mChanging = false;
				mSrc = mDst;
				if (mRestoreInitDuration > 0f)
				{
					Restore(mRestoreInitDuration);
				}
			}
		}
	}

	public void Restore(float duration)
	{
		Start(mInit, duration);
		mRestoreInitDuration = 0f;
	}

	public void Sparkle(float dst, float uptime, float downtime)
	{
		Stop();
		mSrc = mInit;
		Start(dst, uptime);
		mRestoreInitDuration = downtime;
	}
}
