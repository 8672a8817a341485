// Stand-in for iTween 2.x (Hashtable API): each tween is an iTween component on its target, run over the engine's time, calling back by SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// the arguments of the running tweens (keys in lower case, plus "type", "method" and "target")
	public static List<Hashtable> tweens = new List<Hashtable>();

	// the live tween components, for Pause and Resume
	static List<iTween> mAll = new List<iTween>();

	/// <summary>
	/// Only some of iTween's ease types exist here. A name such as spring or easeInExpo, passed as
	/// a string, makes Enum.Parse throw in this stub, while iTween accepts it.
	/// </summary>
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeInCubic,
		easeInQuart,
		easeInQuint,
		easeInBack,
		easeInOutQuad,
		easeInOutQuint,
		easeInOutSine,
		easeOutQuad,
		easeOutCubic,
		easeOutQuart,
		easeOutQuint,
		easeOutExpo,
		easeOutBack,
		easeOutElastic,
		easeOutBounce,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	// what the tween does: type "move", "scale", "rotate", "shake" or "value"; method "to", "by", "from", "rotation" or "scale"
	public string type;
	public string method;

	Hashtable mArgs;
	float time = 1f;
	float delay = 0f;
	EaseType easeType = EaseType.easeOutExpo;
	LoopType loopType = LoopType.none;
	bool isLocal;
	bool reverse;
	float runningTime;
	float percentage;
	float mWaited;
	bool mStarted;
	bool mDone;
	float mDeltaTime;

	Vector3 mFrom;
	Vector3 mTo;
	Vector3[] mPath;
	float mFromValue;
	float mToValue;
	float mValue;

	#region the tween methods

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash: an odd number of arguments");
			return null;
		}
		for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }

	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }

	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "move", "from"); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }

	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Hash("scale", scale, "time", time), "scale", "to");
	}

	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, "scale", "from"); }

	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, "scale", "by"); }

	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, "shake", "rotation"); }

	public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, args, "shake", "scale"); }

	public static void ShakeScale(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("amount", amount, "time", time), "shake", "scale");
	}

	// tweens a float from "from" to "to"; "onupdate" gets the value
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

	// stops every tween on the object
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	// stops the tweens on the object whose type and method (e.g. "MoveBy", "ScaleTo", or "mov") begin with the given name
	public static void Stop(GameObject target, string type)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>())
			if ((t.type + t.method).StartsWith(type, StringComparison.OrdinalIgnoreCase)) t.Dispose();
	}

	// pauses every tween
	public static void Pause()
	{
		foreach (iTween t in mAll.ToArray())
			if (t != null) t.enabled = false;
	}

	// resumes every tween
	public static void Resume()
	{
		foreach (iTween t in mAll.ToArray())
			if (t != null) t.enabled = true;
	}

	public static void Resume(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.enabled = true;
	}

	#endregion

	#region paths

	// the length of the smooth curve through the points
	public static float PathLength(Vector3[] path)
	{
		if (path == null || path.Length < 2) return 0f;
		int steps = (path.Length - 1) * 20;
		float length = 0f;
		Vector3 prev = PointOnPath(path, 0f);
		for (int i = 1; i <= steps; i++)
		{
			Vector3 p = PointOnPath(path, (float)i / steps);
			length += Vector3.Distance(prev, p);
			prev = p;
		}
		return length;
	}

	// the point at a share (0..1) of the smooth curve (Catmull-Rom) through the points
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path == null || path.Length == 0) return Vector3.zero;
		int n = path.Length;
		if (n == 1) return path[0];
		percent = Mathf.Clamp01(percent);
		int segs = n - 1;
		float u = percent * segs;
		int i = Mathf.Min((int)u, segs - 1);
		float f = u - i;
		Vector3 p1 = path[i];
		Vector3 p2 = path[i + 1];
		Vector3 p0 = i > 0 ? path[i - 1] : p1 + (p1 - p2);
		Vector3 p3 = i + 2 < n ? path[i + 2] : p2 + (p2 - p1);
		Vector3 a = (p3 - p0) + (p1 - p2) * 3f;
		Vector3 b = p0 * 2f - p1 * 5f + p2 * 4f - p3;
		Vector3 c = p2 - p0;
		return (a * (f * f * f) + b * (f * f) + c * f + p1 * 2f) * 0.5f;
	}

	#endregion

	#region running

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		if (target == null || args == null) return;
		// tweens whose objects are gone (e.g. with the scene) leave the lists
		tweens.RemoveAll(t => (t["target"] as GameObject) == null);
		mAll.RemoveAll(t => t == null);
		Hashtable h = new Hashtable();
		foreach (DictionaryEntry e in args)
		{
			string key = e.Key as string;
			h[key != null ? key.ToLowerInvariant() : e.Key] = e.Value;
		}
		h["type"] = type;
		h["method"] = method;
		h["target"] = target;
		tweens.Insert(0, h);
		iTween t = target.AddComponent<iTween>();
		t.Init(h);
	}

	void Init(Hashtable args)
	{
		mArgs = args;
		type = (string)args["type"];
		method = (string)args["method"];
		// Only "time" sets the length here. The "speed" and "ignoretimescale" keys that iTween
		// takes are ignored, so a tween always runs on the scaled Time.deltaTime.
		if (args.Contains("time")) time = GetFloat("time");
		if (args.Contains("delay")) delay = GetFloat("delay");
		if (args.Contains("easetype"))
		{
			object e = args["easetype"];
			easeType = e is EaseType ? (EaseType)e : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);
		}
		if (args.Contains("looptype"))
		{
			object l = args["looptype"];
			loopType = l is LoopType ? (LoopType)l : (LoopType)Enum.Parse(typeof(LoopType), l.ToString(), true);
		}
		isLocal = GetBool("islocal", false);
		if (!mAll.Contains(this)) mAll.Add(this);
	}

	void Start()
	{
		// a copy made by Instantiate has no arguments
		if (mArgs == null) Destroy(this);
	}

	void Update()
	{
		if (mArgs == null || mDone) return;
		float dt = Time.deltaTime;
		if (!mStarted)
		{
			mWaited += dt;
			if (mWaited < delay) return;
			dt = mWaited - delay;
			TweenStart();
			if (mDone) return;
		}
		mDeltaTime = dt;
		runningTime += dt;
		if (runningTime >= time)
		{
			TweenComplete();
			return;
		}
		percentage = time > 0f ? runningTime / time : 1f;
		if (reverse) percentage = 1f - percentage;
		Apply(percentage);
		CallBack("onupdate");
	}

	void OnDestroy()
	{
		tweens.Remove(mArgs);
		mAll.Remove(this);
	}

	// ends the tween now, without its oncomplete (also sent as the message "Dispose")
	void Dispose()
	{
		if (mDone) return;
		mDone = true;
		tweens.Remove(mArgs);
		mAll.Remove(this);
		Destroy(this);
	}

	void TweenStart()
	{
		mStarted = true;
		// a newer tween of the same kind on the object takes over from the older ones
		if (type != "value")
		{
			// In iTween, a new tween whose arguments match those of a running tween of the same
			// type is dropped, and the older one keeps running. This stub always stops the older
			// ones instead.
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.mStarted && !other.mDone && other.type == type) other.Dispose();
		}
		GenerateTargets();
		CallBack("onstart");
	}

	void TweenComplete()
	{
		percentage = reverse ? 0f : 1f;
		Apply(percentage);
		if (type == "shake") SetValue(mFrom);
		CallBack("onupdate");
		if (loopType == LoopType.none)
		{
			Dispose();
			CallBack("oncomplete");
		}
		else
		{
			if (loopType == LoopType.pingPong) reverse = !reverse;
			runningTime = 0f;
			CallBack("oncomplete");   // each round of a looping tween (Player.FlickerPlayer counts the rounds)
		}
	}

	// the start and end values, taken when the tween starts (after its delay)
	void GenerateTargets()
	{
		if (type == "value")
		{
			// Only float ends are read here. iTween's ValueTo also tweens Vector2, Vector3, Color
			// and Rect values, and those make Convert.ToSingle throw in this stub.
			mFromValue = GetFloat("from");
			mToValue = GetFloat("to");
			return;
		}
		Vector3 current = GetValue();
		switch (method)
		{
			case "to":
				mFrom = current;
				if (type == "move" && mArgs.Contains("path"))
				{
					// Only a Vector3[] path is taken here. iTween also accepts a Transform[] path,
					// which fails this cast in this stub.
					Vector3[] path = (Vector3[])mArgs["path"];
					bool moveToPath = GetBool("movetopath", true);
					mPath = new Vector3[path.Length + (moveToPath ? 1 : 0)];
					if (moveToPath) mPath[0] = current;
					Array.Copy(path, 0, mPath, moveToPath ? 1 : 0, path.Length);
				}
				else
				{
					mTo = Given(KeyOfValue(), current);
					if (type == "rotate")
						mTo = new Vector3(current.x + DeltaAngle(current.x, mTo.x), current.y + DeltaAngle(current.y, mTo.y),
							current.z + DeltaAngle(current.z, mTo.z));
				}
				break;
			case "from":
				mTo = current;
				mFrom = Given(KeyOfValue(), current);
				SetValue(mFrom);
				break;
			case "by":
				mFrom = current;
				Vector3 amount = Given("amount", type == "scale" ? Vector3.one : Vector3.zero);
				if (type == "scale") mTo = new Vector3(current.x * amount.x, current.y * amount.y, current.z * amount.z);
				else if (type == "rotate") mTo = current + amount * 360f;
				else mTo = current + amount;
				break;
			default:
				// shake: mTo holds the amount
				mFrom = current;
				mTo = Given("amount", Vector3.zero);
				break;
		}
	}

	void Apply(float p)
	{
		float e = Ease(easeType, p);
		if (type == "value")
		{
			mValue = mFromValue + (mToValue - mFromValue) * e;
			return;
		}
		if (type == "shake")
		{
			float decay = 1f - p;
			SetValue(mFrom + new Vector3(UnityEngine.Random.Range(-mTo.x, mTo.x), UnityEngine.Random.Range(-mTo.y, mTo.y),
				UnityEngine.Random.Range(-mTo.z, mTo.z)) * decay);
			return;
		}
		if (mPath != null)
		{
			Vector3 pos = PointOnPath(mPath, e);
			SetValue(pos);
			if (GetBool("orienttopath", false))
			{
				// The look-ahead is fixed at 0.05 here. iTween reads it from the "lookahead" key
				// (0.05 by default), which this stub ignores.
				Vector3 ahead = PointOnPath(mPath, Mathf.Min(e + 0.05f, 1f));
				Vector3 dir = ahead - pos;
				if (dir.x == 0f && dir.y == 0f && dir.z == 0f) return;
				Quaternion look = Quaternion.LookRotation(dir);
				float lookTime = mArgs.Contains("looktime") ? GetFloat("looktime") : 0f;
				Quaternion now = isLocal ? transform.localRotation : transform.rotation;
				if (lookTime > 0f) look = Quaternion.Lerp(now, look, Mathf.Clamp01(mDeltaTime / lookTime));
				if (isLocal) transform.localRotation = look;
				else transform.rotation = look;
			}
			return;
		}
		SetValue(mFrom + (mTo - mFrom) * e);
	}

	void CallBack(string name)
	{
		if (!mArgs.Contains(name)) return;
		string func = mArgs[name] as string;
		if (string.IsNullOrEmpty(func)) return;
		GameObject target = (mArgs.Contains(name + "target") ? mArgs[name + "target"] : mArgs["target"]) as GameObject;
		if (target == null) return;
		if (type == "value" && name == "onupdate")
			target.SendMessage(func, mValue, SendMessageOptions.DontRequireReceiver);
		else if (mArgs.Contains(name + "params"))
			target.SendMessage(func, mArgs[name + "params"], SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(func, SendMessageOptions.DontRequireReceiver);
	}

	#endregion

	#region values

	string KeyOfValue()
	{
		return type == "move" ? "position" : type == "scale" ? "scale" : "rotation";
	}

	// the vector under the key (a Vector3 or a Transform), with "x", "y", "z" overriding its parts
	Vector3 Given(string key, Vector3 v)
	{
		if (mArgs.Contains(key))
		{
			object o = mArgs[key];
			if (o is Vector3) v = (Vector3)o;
			else if (o is Transform)
			{
				Transform t = (Transform)o;
				if (type == "move") v = isLocal ? t.localPosition : t.position;
				else if (type == "scale") v = t.localScale;
				else v = isLocal ? t.localEulerAngles : t.eulerAngles;
			}
		}
		if (mArgs.Contains("x")) v.x = GetFloat("x");
		if (mArgs.Contains("y")) v.y = GetFloat("y");
		if (mArgs.Contains("z")) v.z = GetFloat("z");
		return v;
	}

	// what the tween changes: the position (world or local), the local scale, or the rotation's angles
	Vector3 GetValue()
	{
		if (type == "move") return isLocal ? transform.localPosition : transform.position;
		if (type == "scale" || (type == "shake" && method == "scale")) return transform.localScale;
		if (type == "rotate" && !isLocal && method == "to") return transform.eulerAngles;
		return transform.localEulerAngles;
	}

	void SetValue(Vector3 v)
	{
		if (type == "move")
		{
			if (isLocal) transform.localPosition = v;
			else transform.position = v;
		}
		else if (type == "scale" || (type == "shake" && method == "scale")) transform.localScale = v;
		else if (type == "rotate" && !isLocal && method == "to") transform.eulerAngles = v;
		else transform.localEulerAngles = v;
	}

	float GetFloat(string key)
	{
		return Convert.ToSingle(mArgs[key]);
	}

	bool GetBool(string key, bool def)
	{
		if (!mArgs.Contains(key)) return def;
		object o = mArgs[key];
		return o is bool ? (bool)o : bool.Parse(o.ToString());
	}

	static float DeltaAngle(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	// the eased share (0..1 in, about 0..1 out) of the way from start to end
	static float Ease(EaseType ease, float t)
	{
		const float back = 1.70158f;
		float u = 1f - t;
		switch (ease)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeInBack: return t * t * ((back + 1f) * t - back);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
			case EaseType.easeInOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 1f - 16f * u * u * u * u * u;
			case EaseType.easeInOutSine: return 0.5f * (1f - (float)Math.Cos(Math.PI * t));
			case EaseType.easeOutQuad: return 1f - u * u;
			case EaseType.easeOutCubic: return 1f - u * u * u;
			case EaseType.easeOutQuart: return 1f - u * u * u * u;
			case EaseType.easeOutQuint: return 1f - u * u * u * u * u;
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeOutBack: return 1f - u * u * ((back + 1f) * u - back);
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3)) + 1f;
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default: return t;
		}
	}

	#endregion
}
