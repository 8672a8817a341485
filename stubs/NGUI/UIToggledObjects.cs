// Stand-in for NGUI's UIToggledObjects: shows the listed objects while the toggle on the same object is on (the views use it for tabs).
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
	/// <summary>
	/// This stub has no deactivate list, unlike NGUI's, which hides those objects while the toggle
	/// is on.
	/// </summary>
	public List<GameObject> activate = new List<GameObject>();

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, () => Toggle(toggle.value));
	}

	void Toggle(bool on)
	{
		for (int i = 0; i < activate.Count; i++)
			if (activate[i] != null) activate[i].SetActive(on);
	}
}
