// Stand-in for NGUI's UIToggle: an on/off button; a click switches it; toggles of one group (group != 0) are on one at a time.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	static List<UIToggle> mList = new List<UIToggle>();

	public int group = 0;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			// a toggle of a group is switched off by turning another on, unless the group may have none on
			if (!value && group != 0 && !optionCanBeNone) return;
			Set(value);
		}
	}

	void Awake()
	{
		Register();
	}

	void OnDestroy()
	{
		mList.Remove(this);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Register()
	{
		mList.RemoveAll(t => t == null);
		if (!mList.Contains(this)) mList.Add(this);
	}

	void Set(bool state)
	{
		Register();
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			UIToggle[] all = mList.ToArray();
			for (int i = 0; i < all.Length; i++)
			{
				UIToggle other = all[i];
				if (other != this && other != null && other.group == group && other.mIsActive) other.Set(false);
			}
		}
		mIsActive = state;
		EventDelegate.Execute(onChange);
	}
}
