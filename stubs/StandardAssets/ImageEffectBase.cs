// Stand-in for Unity's standard assets ImageEffectBase: the base of a screen image effect, with the material made from its shader.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;

	Material mMaterial;

	protected Material material
	{
		get
		{
			// Unity's ImageEffectBase also disables itself in Start when image effects or the
			// shader are unsupported; this stub has no such check.
			if (mMaterial == null) mMaterial = new Material(shader);
			return mMaterial;
		}
	}
}
