// Stands in for UnityEngine.Input (fed by Engine.Touch/Mouse/Key), Touch, KeyCode and the LocationService.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly List<Touch> s_NextTouches = new List<Touch>();
		static Touch[] s_Touches = new Touch[0];
		static readonly Queue<KeyValuePair<Vector2, bool>> s_MouseQueue = new Queue<KeyValuePair<Vector2, bool>>();
		static readonly Queue<KeyCode> s_KeyQueue = new Queue<KeyCode>();
		static Vector3 s_MousePosition;
		static bool s_Mouse, s_MouseDown, s_MouseUp;
		static KeyCode s_KeyDown = KeyCode.None;
		/// <summary>
		/// A fixed reading unless set internally; Unity reads the device accelerometer.
		/// </summary>
		internal static Vector3 s_Acceleration = new Vector3(0f, 0f, -1f);
		static readonly LocationService s_Location = new LocationService();

		internal static void Reset()
		{
			s_NextTouches.Clear(); s_Touches = new Touch[0]; s_MouseQueue.Clear(); s_KeyQueue.Clear();
			s_MousePosition = Vector3.zero; s_Mouse = s_MouseDown = s_MouseUp = false;
			s_KeyDown = KeyCode.None;
			s_Acceleration = new Vector3(0f, 0f, -1f);
		}
		internal static void FeedTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			s_NextTouches.Add(new Touch { fingerId = fingerId, position = position, phase = phase });
		}
		internal static void FeedMouse(Vector2 position, bool down) { s_MouseQueue.Enqueue(new KeyValuePair<Vector2, bool>(position, down)); }
		internal static void FeedKey(KeyCode key) { s_KeyQueue.Enqueue(key); }

		internal static void BeginFrame()
		{
			s_Touches = s_NextTouches.ToArray();
			s_NextTouches.Clear();
			s_MouseDown = s_MouseUp = false;
			if (s_MouseQueue.Count > 0)
			{
				KeyValuePair<Vector2, bool> m = s_MouseQueue.Dequeue();
				s_MousePosition = m.Key;
				SetMouse(m.Value);
			}
			foreach (Touch t in s_Touches)
			{
				if (t.fingerId != 0) continue;
				s_MousePosition = t.position;
				SetMouse(t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
			}
			s_KeyDown = s_KeyQueue.Count > 0 ? s_KeyQueue.Dequeue() : KeyCode.None;
		}
		static void SetMouse(bool down)
		{
			if (down && !s_Mouse) s_MouseDown = true;
			if (!down && s_Mouse) s_MouseUp = true;
			s_Mouse = down;
		}

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		/// <summary>
		/// Only button 0 is ever reported; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_Mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
		/// <summary>
		/// At most one key counts as pressed per frame; Unity reports every key pressed that frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && s_KeyDown == key; }
		public static Vector3 acceleration { get { return s_Acceleration; } }
		public static LocationService location { get { return s_Location; } }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Home = 278, Menu = 319, Mouse0 = 323 }

	// the phone's location service: the user never enabled it
	public sealed class LocationService
	{
		public bool isEnabledByUser { get { return false; } }
		public LocationServiceStatus status { get; private set; }
		public LocationInfo lastData { get { return new LocationInfo(); } }
		/// <summary>
		/// Start fails at once, where Unity moves to Initializing and, if the user allows it, to
		/// Running.
		/// </summary>
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { status = LocationServiceStatus.Failed; }
		public void Stop() { status = LocationServiceStatus.Stopped; }
	}
	public struct LocationInfo
	{
		public float latitude { get { return 0f; } }
		public float longitude { get { return 0f; } }
	}
	public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Failed = 3 }
}
