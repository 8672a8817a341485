// Stand-in for NGUI's UITexture: a widget showing a texture (kept, not drawn).
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}
