// Stand-in for NGUI's UICamera: the UI camera's event part: raycasts from the screen into the UI and delivers events as messages.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> mList = new List<UICamera>();

	void Awake()
	{
		if (!mList.Contains(this)) mList.Add(this);
	}

	void OnDestroy()
	{
		mList.Remove(this);
	}

	// the event cameras, for NGUITools.FindCameraForLayer
	public static Camera[] cameras
	{
		get
		{
			List<Camera> cams = new List<Camera>();
			for (int i = 0; i < mList.Count; i++)
			{
				if (mList[i] == null) continue;
				Camera cam = mList[i].GetComponent<Camera>();
				if (cam != null) cams.Add(cam);
			}
			return cams.ToArray();
		}
	}

	// the nearest collider under the screen position, seen by an active UI camera
	public static bool Raycast(Vector3 inPos, out RaycastHit hit)
	{
		for (int i = 0; i < mList.Count; i++)
		{
			UICamera uic = mList[i];
			if (uic == null || !uic.enabled || !uic.gameObject.activeInHierarchy) continue;
			Camera cam = uic.GetComponent<Camera>();
			if (cam == null) continue;
			Ray ray = cam.ScreenPointToRay(inPos);
			if (Physics.Raycast(ray, out hit, float.MaxValue, cam.cullingMask)) return true;
		}
		hit = new RaycastHit();
		return false;
	}

	// NGUI's input delivers an event (e.g. "OnClick") as a message to the object
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
