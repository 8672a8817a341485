// The engine stand-in's own API (not Unity's): the scene, play mode and the frame loop, used by the start, the editor step and tests.
// PlayerPrefs are kept in the file "playerprefs.json" beside the persistent data folder (in its parent folder).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// One frame is this much unscaled time; Time.deltaTime is FrameTime * Time.timeScale.
		public const float FrameTime = 0.02f;

		// Raised by Debug.Log*, and for exceptions thrown by scripts (LogType.Exception).
		public static event Action<LogType, string> Log;
		// The device's answer to a payment ("no" unless a test sets it; Reset sets it back to "no").
		public static string PayAnswer = "no";
		// The SIM's carrier, as the activity answers SetUnityProvider ("1" unless a test sets another; Reset sets it back).
		public static string Carrier = "1";
		// Set by Application.Quit.
		public static bool QuitRequested;
		// Calls the game made to the Android activity ("Method arg1 arg2 ..."), and URLs passed to Application.OpenURL.
		public static readonly List<string> DeviceCalls = new List<string>();
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool IsPlaying { get { return s_Playing; } }

		internal static bool s_Playing;
		internal static string s_DataPath = "", s_StreamingAssetsPath = "", s_PersistentDataPath = "";
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_StartPending = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
		static readonly List<KeyValuePair<double, Action>> s_Device = new List<KeyValuePair<double, Action>>();
		static bool s_Dirty;

		// Empties the scene (nothing is sent), sets time to 0 and goes back to edit mode.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear(); s_Behaviours.Clear(); s_StartPending.Clear(); s_Destroys.Clear(); s_Device.Clear();
			Coroutines.Clear(); Invokes.Clear(); Physics.Clear(); Animation.Clear();
			Time.Reset(); Random.Reset(); Input.Reset(); Resources.Reset(); PlayerPrefs.Reset();
			s_Playing = false;
			PayAnswer = "no";
			Carrier = "1";
			QuitRequested = false;
			DeviceCalls.Clear(); OpenedURLs.Clear();
		}

		public static void SetPaths(string dataPath, string streamingAssetsPath, string persistentDataPath)
		{
			s_DataPath = dataPath; s_StreamingAssetsPath = streamingAssetsPath; s_PersistentDataPath = persistentDataPath;
			Resources.Reset(); PlayerPrefs.Reset();
		}

		// Enters play mode: the scene's active objects get Awake (and OnEnable); Start comes before their first frame.
		public static void Play()
		{
			if (s_Playing) return;
			s_Playing = true;
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null && go.m_Active) Activate(go);
		}

		// One frame: FixedUpdate (and physics) as often as scaled time asks, Update, Invokes and coroutines, LateUpdate, then Destroy.
		public static void Step()
		{
			if (!s_Playing) throw new InvalidOperationException("Engine.Play() first");
			Time.BeginFrame();
			Input.BeginFrame();
			RunDevice();
			RunStarts();
			while (Time.NextFixedStep())
			{
				Broadcast("FixedUpdate");
				Physics.Simulate();
				Coroutines.Resume(true);
				Time.s_InFixed = false;
				RunStarts();
			}
			Broadcast("Update");
			Invokes.Run();
			Coroutines.Resume(false);
			Animation.Tick();
			RunStarts();
			Broadcast("LateUpdate");
			RunDestroys();
			Compact();
		}

		// Runs frames for that many seconds of unscaled time.
		public static void Run(float seconds)
		{
			int n = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < n; i++) Step();
		}

		// Runs frames until done() is true (checked before each frame) or maxSeconds of unscaled time have passed.
		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			int n = (int)Math.Round(maxSeconds / FrameTime);
			for (int i = 0; i < n; i++)
			{
				if (done()) return true;
				Step();
			}
			return done();
		}

		// Input for the next frame: a touch (also drives mouse button 0 for finger 0, as Unity does on a phone),
		// the mouse (one change of button state per frame, queued), a key press (down one frame, up the next), the tilt.
		public static void Touch(int fingerId, Vector2 position, TouchPhase phase) { Input.FeedTouch(fingerId, position, phase); }
		public static void Mouse(Vector2 position, bool buttonDown) { Input.FeedMouse(position, buttonDown); }
		public static void Key(KeyCode key) { Input.FeedKey(key); }
		public static Vector3 Acceleration { get { return Input.s_Acceleration; } set { Input.s_Acceleration = value; } }

		// ---- inside the stand-in ----

		static readonly object s_LogLock = new object();
		internal static void RaiseLog(LogType type, string message)   // any thread may log (the game's download thread does)
		{
			Action<LogType, string> l = Log;
			if (l != null) lock (s_LogLock) l(type, message);
		}

		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> l = new List<GameObject>(s_Objects.Count);
			foreach (GameObject go in s_Objects) if (!go.m_Destroyed) l.Add(go);
			return l;
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) s_Behaviours.Add(mb);
			Collider col = c as Collider;
			if ((object)col != null) Physics.Add(col);
			if ((object)mb != null && s_Playing && c.m_GameObject.activeInHierarchy) Awaken(mb);
		}

		// puts a built tree (Instantiate) into the scene; in play mode its active objects wake up
		internal static void AddTree(GameObject root)
		{
			AddTreeNoWake(root);
			if (s_Playing && root.activeInHierarchy) Activate(root);
		}
		static void AddTreeNoWake(GameObject go)
		{
			go.m_InScene = true;
			s_Objects.Add(go);
			foreach (Component c in go.m_Components)
			{
				if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
				if (c is Collider col) Physics.Add(col);
			}
			foreach (Transform t in go.transform.m_Children) AddTreeNoWake(t.m_GameObject);
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (mb.m_Awoken) return;
			mb.m_Awoken = true;
			Messages.Call(mb, "Awake");
			if (mb.m_Destroyed) return;
			if (mb.m_Enabled) Messages.Call(mb, "OnEnable");
			s_StartPending.Add(mb);
		}

		// the object's active-in-hierarchy state has just turned on or off
		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (!s_Playing || !go.m_InScene) return;
			if (nowActive) Activate(go); else Deactivate(go);
		}
		static void Activate(GameObject go)
		{
			if (go.m_Destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed) continue;
				if (!go.activeInHierarchy) return;
				if (!mb.m_Awoken) Awaken(mb);
				else if (mb.m_Enabled) Messages.Call(mb, "OnEnable");
			}
			foreach (Transform t in go.transform.m_Children.ToArray())
				if (t.m_GameObject.m_Active) Activate(t.m_GameObject);
		}
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed || !mb.m_Awoken) continue;
				if (mb.m_Enabled) Messages.Call(mb, "OnDisable");
				Coroutines.Stop(mb, null);
			}
			foreach (Transform t in go.transform.m_Children.ToArray())
				if (t.m_GameObject.m_Active) Deactivate(t.m_GameObject);
		}
		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (!s_Playing || (object)mb == null || !mb.m_Awoken || mb.m_GameObject == null || !mb.m_GameObject.m_InScene || !mb.m_GameObject.activeInHierarchy) return;
			Messages.Call(mb, mb.m_Enabled ? "OnEnable" : "OnDisable");
		}

		static void RunStarts()
		{
			if (s_StartPending.Count == 0) return;
			MonoBehaviour[] list = s_StartPending.ToArray();
			s_StartPending.Clear();
			List<MonoBehaviour> keep = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in list)
			{
				if (mb.m_Destroyed || mb.m_Started) continue;
				if (!mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) { keep.Add(mb); continue; }
				mb.m_Started = true;
				Messages.Call(mb, "Start");
			}
			s_StartPending.AddRange(keep);
		}

		// sends a frame message to the started, enabled scripts of active objects
		internal static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_Started || !mb.m_Enabled || !Messages.Has(mb, message)) continue;
				if (!mb.m_GameObject.activeInHierarchy) continue;
				Messages.Call(mb, message);
			}
		}
		// OnApplicationPause(bool) / OnApplicationFocus(bool) to every awake script of active objects
		// The application closes: OnApplicationQuit, then the scene is destroyed (OnDisable, OnDestroy), as Unity does.
		public static void Quit()
		{
			if (!s_Playing) return;
			SendAll("OnApplicationQuit", null);
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.m_InScene && go.transform.m_Parent == null) DestroyNow(go);
			s_Playing = false;
		}

		public static void SendApplicationPause(bool paused) { SendAll("OnApplicationPause", paused); }
		static void SendAll(string message, object arg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Awoken && mb.m_Enabled && mb.m_GameObject.activeInHierarchy && Messages.Has(mb, message))
					Messages.Call(mb, message, arg);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (!s_Playing) { DestroyNow(obj); return; }
			s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
		}
		static void RunDestroys()
		{
			if (s_Destroys.Count == 0) return;
			List<KeyValuePair<Object, double>> due = s_Destroys.FindAll(p => p.Value <= Time.s_Time + 1e-6);
			s_Destroys.RemoveAll(p => p.Value <= Time.s_Time + 1e-6);
			foreach (KeyValuePair<Object, double> p in due) if (!p.Key.m_Destroyed) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				if (s_Playing && go.m_InScene) SendDestroyMessages(go, go.activeInHierarchy);
				Transform t = go.transform;
				if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
				t.m_Parent = null;
				MarkDestroyed(go);
				return;
			}
			Component c = obj as Component;
			if ((object)c != null)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && mb.m_Awoken && s_Playing)
				{
					if (mb.m_Enabled && mb.m_GameObject.activeInHierarchy) Messages.Call(mb, "OnDisable");
					Messages.Call(mb, "OnDestroy");
				}
				c.m_Destroyed = true;
				if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
				s_Dirty = true;
				return;
			}
			obj.m_Destroyed = true;
		}
		static void SendDestroyMessages(GameObject go, bool active)
		{
			active = active && go.m_Active;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed || !mb.m_Awoken) continue;
				if (active && mb.m_Enabled) Messages.Call(mb, "OnDisable");
				Messages.Call(mb, "OnDestroy");
			}
			foreach (Transform t in go.transform.m_Children.ToArray()) SendDestroyMessages(t.m_GameObject, active);
		}
		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			foreach (Transform t in go.transform.m_Children) MarkDestroyed(t.m_GameObject);
			s_Dirty = true;
		}
		static void Compact()
		{
			if (!s_Dirty) return;
			s_Dirty = false;
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(o => o.m_Destroyed);
			Physics.Compact();
		}

		// the device side (the Android activity) answers after some unscaled time, on the frame loop
		internal static void Later(float realSeconds, Action a) { s_Device.Add(new KeyValuePair<double, Action>(Time.s_Realtime + realSeconds, a)); }
		internal static void UnitySendMessage(string objectName, string methodName, string message)
		{
			Later(0f, () => DeliverUnityMessage(objectName, methodName, message));
		}
		internal static void DeliverUnityMessage(string objectName, string methodName, string message)
		{
			GameObject go = Find(objectName);
			if (go == null) Debug.LogError("UnitySendMessage: no object " + objectName);
			else go.SendMessage(methodName, message);
		}
		static void RunDevice()
		{
			if (s_Device.Count == 0) return;
			List<KeyValuePair<double, Action>> due = s_Device.FindAll(p => p.Key <= Time.s_Realtime + 1e-6);
			s_Device.RemoveAll(p => p.Key <= Time.s_Realtime + 1e-6);
			foreach (KeyValuePair<double, Action> p in due) p.Value();
		}

		// GameObject.Find: an active object by name, or by path "a/b/c" (leading "/" = from a root)
		internal static GameObject Find(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			bool rooted = path[0] == '/';
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in s_Objects)
			{
				if (go.m_Destroyed || go.m_Name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i > 0 && t.m_Parent != null && t.m_Parent.m_GameObject.m_Name == parts[i - 1]) { t = t.m_Parent; i--; }
				if (i != 0 || (rooted && t.m_Parent != null)) continue;
				if (go.activeInHierarchy) return go;
			}
			return null;
		}

		internal static List<Object> SceneObjectsOfType(Type type, bool includeInactive)
		{
			List<Object> l = new List<Object>();
			bool isGo = type == typeof(GameObject) || type == typeof(Object);
			bool isComp = typeof(Component).IsAssignableFrom(type);
			if (!isGo && !isComp) return l;
			foreach (GameObject go in s_Objects)
			{
				if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (isGo) { l.Add(go); continue; }
				foreach (Component c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		// a class by full or short name, across the loaded assemblies (the game's first)
		internal static Type FindType(string name)
		{
			if (s_Types.TryGetValue(name, out Type found)) return found;
			// the player loads its script assemblies, as Unity does
			foreach (string script in new[] { "Assembly-CSharp-firstpass", "Assembly-CSharp" })
				try { Assembly.Load(script); } catch (Exception) { }
			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
			Array.Sort(asms, (a, b) => Rank(a).CompareTo(Rank(b)));
			foreach (Assembly a in asms)
			{
				found = a.GetType(name, false);
				if (found != null) break;
			}
			if (found == null)
				foreach (Assembly a in asms)
				{
					if (a.IsDynamic) continue;
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types) if (t != null && t.Name == name) { found = t; break; }
					if (found != null) break;
				}
			if (found != null) s_Types[name] = found;
			return found;
		}
		static int Rank(Assembly a)
		{
			string n = a.GetName().Name;
			return n == "Assembly-CSharp" ? 0 : n == "Assembly-CSharp-firstpass" ? 1 : n == "UnityEngine" ? 2 : 3;
		}
	}
}
