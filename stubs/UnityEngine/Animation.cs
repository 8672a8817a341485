// Stands in for Unity's legacy animation (Animation, AnimationState, AnimationClip) and AnimationCurve: no poses are
// computed; states keep their time, which runs with the frames, so a clip that does not loop stops after its length
// (the clip's length, or 1 second for a state named with no clip).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		[SerializeField] float m_Length = 1f;
		[SerializeField] WrapMode m_WrapMode;
		public float length { get { return m_Length; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
	}

	public sealed class AnimationState
	{
		internal bool m_Playing;
		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			length = clip != null ? clip.length : 1f;
			wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}
		public string name { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get; private set; }
		public WrapMode wrapMode { get; set; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum PlayMode { StopSameLayer = 0 }

	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip m_Clip;
		[SerializeField] AnimationClip[] m_Clips = new AnimationClip[0];
		[SerializeField] WrapMode m_WrapMode;
		readonly List<AnimationState> m_States = new List<AnimationState>();
		readonly List<string> m_Queue = new List<string>();
		bool m_Init;
		static readonly List<Animation> s_Active = new List<Animation>();

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool isPlaying { get { foreach (AnimationState s in States()) if (s.m_Playing) return true; return false; } }

		List<AnimationState> States()
		{
			if (!m_Init)
			{
				m_Init = true;
				if (m_Clip != null) m_States.Add(new AnimationState(m_Clip.name, m_Clip));
				foreach (AnimationClip c in m_Clips) if (c != null && m_States.Find(s => s.name == c.name) == null) m_States.Add(new AnimationState(c.name, c));
			}
			return m_States;
		}
		// a state for any name asked: the rebuilt prefabs carry no clips
		AnimationState State(string name)
		{
			AnimationState s = States().Find(x => x.name == name);
			if (s == null) { s = new AnimationState(name, null); if (s.wrapMode == WrapMode.Default) s.wrapMode = m_WrapMode; m_States.Add(s); }
			return s;
		}
		public AnimationState this[string name] { get { return State(name); } }
		public IEnumerator GetEnumerator() { return States().ToArray().GetEnumerator(); }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState st = State(animation);
			// Every other state stops here, since states have no layers. Unity's StopSameLayer
			// stops only states on the same layer.
			foreach (AnimationState s in m_States) if (s != st) { s.m_Playing = false; }
			m_Queue.Clear();
			st.time = 0f;
			st.m_Playing = true;
			if (!s_Active.Contains(this)) s_Active.Add(this);
			// Always true, whereas Unity returns false when the animation cannot be played.
			return true;
		}
		/// <summary>
		/// This switches at once and ignores fadeLength, while Unity blends the two over the fade
		/// time.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			if (queue == QueueMode.PlayNow || !isPlaying) { Play(animation); return State(animation); }
			m_Queue.Add(animation);
			return State(animation);
		}
		/// <summary>
		/// Unity rewinds stopped states to the start, but here their time is kept until the next
		/// Play.
		/// </summary>
		public void Stop() { foreach (AnimationState s in m_States) s.m_Playing = false; m_Queue.Clear(); }
		public void Stop(string name) { AnimationState s = m_States.Find(x => x.name == name); if (s != null) s.m_Playing = false; }
		public bool IsPlaying(string name) { AnimationState s = m_States.Find(x => x.name == name); return s != null && s.m_Playing; }

		// after Update: the playing states advance with Time.deltaTime * speed
		internal static void Tick()
		{
			if (s_Active.Count == 0) return;
			foreach (Animation a in s_Active.ToArray())
			{
				if (a.m_Destroyed) { s_Active.Remove(a); continue; }
				if (!a.m_Enabled || !a.m_GameObject.activeInHierarchy) continue;
				bool any = false;
				foreach (AnimationState s in a.m_States)
				{
					if (!s.m_Playing) continue;
					s.time += Time.deltaTime * s.speed;
					if ((s.wrapMode == WrapMode.Default || s.wrapMode == WrapMode.Once) && s.time >= s.length) { s.m_Playing = false; s.time = 0f; }
					else any = true;
				}
				if (!any && a.m_Queue.Count > 0) { string next = a.m_Queue[0]; a.m_Queue.RemoveAt(0); List<string> rest = new List<string>(a.m_Queue); a.Play(next); a.m_Queue.AddRange(rest); any = true; }
				if (!any) s_Active.Remove(a);
			}
		}
		internal static void Clear() { s_Active.Clear(); }
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
	}

	[Serializable]
	public sealed class AnimationCurve
	{
		/// <summary>
		/// This is a plain public array, while Unity's keys property hands out a copy.
		/// </summary>
		public Keyframe[] keys = new Keyframe[0];
		public AnimationCurve() { }
		public int length { get { return keys.Length; } }
		// Hermite between the keys around t (clamped outside the keys); a curve with no keys gives 0, as in Unity
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time || keys.Length == 1) return keys[0].value;
			Keyframe last = keys[keys.Length - 1];
			if (t >= last.time) return last.value;
			int i = 0;
			while (t > keys[i + 1].time) i++;
			Keyframe a = keys[i], b = keys[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			float u = (t - a.time) / dt, u2 = u * u, u3 = u2 * u;
			return (2f * u3 - 3f * u2 + 1f) * a.value + (u3 - 2f * u2 + u) * dt * a.outTangent + (-2f * u3 + 3f * u2) * b.value + (u3 - u2) * dt * b.inTangent;
		}
	}
}
