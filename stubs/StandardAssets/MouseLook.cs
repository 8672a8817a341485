// Stand-in for Unity's standard assets MouseLook: turns the object with the mouse while its button is held (the free camera).
using UnityEngine;

public class MouseLook : MonoBehaviour
{
	public float sensitivityX = 0.2f;
	public float sensitivityY = 0.2f;

	Vector3 mLastMouse;
	bool mDragging;

	void Update()
	{
		if (!Input.GetMouseButton(0))
		{
			mDragging = false;
			return;
		}
		Vector3 mouse = Input.mousePosition;
		if (mDragging)
		{
			Vector3 e = transform.localEulerAngles;
			e.y += (mouse.x - mLastMouse.x) * sensitivityX;
			// This stub does not clamp the pitch, unlike the Standard Assets MouseLook, which
			// keeps the vertical angle within its limits.
			e.x -= (mouse.y - mLastMouse.y) * sensitivityY;
			transform.localEulerAngles = e;
		}
		mLastMouse = mouse;
		mDragging = true;
	}
}
