// Stand-in for NGUI's UISprite: a widget that names a sprite of an atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	public override Vector4 border
	{
		get
		{
			UISpriteData sp = (mAtlas != null && !string.IsNullOrEmpty(mSpriteName)) ? mAtlas.GetSprite(mSpriteName) : null;
			if (sp == null) return Vector4.zero;
			return new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
		}
	}
}
