// Stand-in for NGUI's UIEventListener: a component that passes the object's clicks to a delegate.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public object parameter;
	/// <summary>
	/// Only onClick is passed on in this stub; NGUI's UIEventListener also has onHover, onPress,
	/// onDrag and other delegates.
	/// </summary>
	public VoidDelegate onClick;

	// NGUI's input sends "OnClick" to the clicked object
	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
