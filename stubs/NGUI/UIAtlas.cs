// Stand-in for NGUI's UIAtlas: the atlas's sprite list; a sprite not listed is made with placeholder sizes when asked.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < spriteList.Count; i++)
			if (spriteList[i] != null && spriteList[i].name == name) return spriteList[i];
		// no art here: the named sprite gets a placeholder size
		UISpriteData sp = new UISpriteData();
		sp.name = name;
		sp.width = 64;
		sp.height = 64;
		spriteList.Add(sp);
		return sp;
	}
}
