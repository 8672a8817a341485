/*
 * Copies each rendered frame to the destination through the base material, with the noise texture
 * bound as _BumpMap.
 */
using UnityEngine;

public class ScreenEffect : ImageEffectBase
{
	public Texture noise;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		base.material.SetTexture("_BumpMap", noise);
		Graphics.Blit(source, destination, base.material);
	}
}
