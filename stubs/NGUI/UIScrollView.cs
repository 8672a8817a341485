// Stand-in for NGUI's UIScrollView: a panel's scrolled content; SetDragAmount(0, 0) brings it back to where it started.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	bool mStarted;
	Vector3 mStartPos;
	Vector2 mStartClip;

	void Awake()
	{
		Remember();
	}

	void Remember()
	{
		if (mStarted) return;
		mStarted = true;
		mStartPos = transform.localPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) mStartClip = panel.clipOffset;
	}

	// x, y: 0 = the content's start (top left), 1 = its end; without art the content has no size, so every amount is the start
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Remember();
		transform.localPosition = mStartPos;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = mStartClip;
	}
}
