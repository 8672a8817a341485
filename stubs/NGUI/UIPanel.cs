// Stand-in for NGUI's UIPanel: a panel's alpha and clip offset, kept as state (nothing is drawn).
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	// rebuilds the panel's draw calls in NGUI; nothing is drawn here
	public void Refresh()
	{
	}
}
