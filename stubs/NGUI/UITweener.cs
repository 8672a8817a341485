// Stand-in for NGUI's UITweener: runs a tween over real time (it goes on while Time.timeScale is 0), then its finished callbacks once.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public AnimationCurve animationCurve;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mElapsed;
	float mLastRealTime = -1f;

	// sets the tweened value at factor 0..1 (0 = from, 1 = to)
	protected abstract void OnUpdate(float factor);

	public void AddOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void Sample(float factor)
	{
		factor = Mathf.Clamp01(factor);
		// no curve (or one with no keys) tweens linearly
		if (animationCurve != null && animationCurve.length > 0) factor = animationCurve.Evaluate(factor);
		OnUpdate(factor);
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = mLastRealTime < 0f ? Time.deltaTime : now - mLastRealTime;
		mLastRealTime = now;
		mElapsed += delta;
		if (mElapsed < delay) return;
		float factor = duration > 0f ? (mElapsed - delay) / duration : 1f;
		Sample(factor);
		if (factor >= 1f)
		{
			enabled = false;
			// the callbacks run once per run of the tween
			List<EventDelegate> finished = new List<EventDelegate>(onFinished);
			onFinished.Clear();
			EventDelegate.Execute(finished);
		}
	}

	// gets or adds the tween on the object and starts it from its beginning
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mElapsed = 0f;
		comp.mLastRealTime = -1f;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}

	// a tween of no duration ends at once
	protected void StartOrFinish()
	{
		if (duration <= 0f)
		{
			Sample(1f);
			enabled = false;
		}
	}
}
