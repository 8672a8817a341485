// Stand-in for NGUI's UIWidget: a widget's size, depth and color, kept as state (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public int width { get { return mWidth; } set { mWidth = value; } }

	public int height { get { return mHeight; } set { mHeight = value; } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	// the widget's rectangle around its center: left, bottom, right, top
	public Vector4 drawingDimensions
	{
		get { return new Vector4(-mWidth * 0.5f, -mHeight * 0.5f, mWidth * 0.5f, mHeight * 0.5f); }
	}

	// left, bottom, right, top borders of a sliced image; plain widgets have none
	public virtual Vector4 border { get { return Vector4.zero; } }

	public virtual Texture mainTexture { get { return null; } set { } }
}
