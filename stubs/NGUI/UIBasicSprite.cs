// Stand-in for NGUI's UIBasicSprite: the fill amount of sprites and textures.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] protected float mFillAmount = 1f;

	/// <summary>
	/// Unlike NGUI, a new value marks nothing for redraw.
	/// </summary>
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
