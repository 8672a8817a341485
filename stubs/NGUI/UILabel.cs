// Stand-in for NGUI's UILabel: a widget that keeps its text, effect color and alignment.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Left;

	public string text { get { return mText; } set { mText = value; } }

	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
}
