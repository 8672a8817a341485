// Stand-in for NGUI's UIInput: an input field's text (shown by its label), its length limit and its onChange callbacks.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int characterLimit = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			bool changed = mValue != value;
			mValue = value;
			if (label == null) label = GetComponentInChildren<UILabel>();
			if (label != null) label.text = value;
			if (changed) EventDelegate.Execute(onChange);
		}
	}

	public string text { get { return value; } set { this.value = value; } }
}
