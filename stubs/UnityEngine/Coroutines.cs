// Stands in for Unity's coroutine scheduler and MonoBehaviour.Invoke/InvokeRepeating.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Coroutines
	{
		static readonly List<Coroutine> s_List = new List<Coroutine>();
		static int s_FixedPass;

		internal static void Clear() { s_List.Clear(); s_FixedPass = 0; }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			// Unlike Unity, a routine started from an IEnumerator still gets its method's name
			// here, so StopCoroutine(string) stops it too.
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name ?? MethodName(routine) };
			Advance(co);
			if (!co.m_Done) s_List.Add(co);
			return co;
		}

		// the C# compiler names an iterator's class "<Method>d__N"
		static string MethodName(IEnumerator r)
		{
			string n = r.GetType().Name;
			int a = n.IndexOf('<'), b = n.IndexOf('>');
			return a == 0 && b > 1 ? n.Substring(1, b - 1) : n;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || co.m_Done) { co.m_Done = true; return; }
			object w = co.m_Routine.Current;
			co.m_Wait = w;
			co.m_YieldFrame = Time.frameCount;
			co.m_YieldFixed = s_FixedPass;
			if (w is WaitForSeconds ws) co.m_Until = Time.s_Time + ws.m_Seconds;
		}

		// after each FixedUpdate (fixed = true: WaitForFixedUpdate) or after Update (everything else)
		internal static void Resume(bool fixedPass)
		{
			if (fixedPass) s_FixedPass++;
			if (s_List.Count == 0) return;
			foreach (Coroutine co in s_List.ToArray())
			{
				if (co.m_Done) continue;
				if (Object.IsNull(co.m_Owner)) { co.m_Done = true; continue; }
				object w = co.m_Wait;
				bool ready;
				if (w is WaitForFixedUpdate) ready = fixedPass && s_FixedPass > co.m_YieldFixed;
				else if (fixedPass) ready = false;
				else if (Time.frameCount <= co.m_YieldFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.s_Time + 1e-6 >= co.m_Until;
				else if (w is WWW www) ready = www.isDone;
				else if (w is AsyncOperation op) ready = op.isDone;
				else if (w is Coroutine c) ready = c.m_Done;
				else ready = true;
				if (ready) Advance(co);
			}
			s_List.RemoveAll(c => c.m_Done);
		}

		// stops the owner's coroutines: all (name null) or those of a method name
		internal static void Stop(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in s_List)
				if (co.m_Owner == (object)owner && (name == null || co.m_Name == name))
					co.m_Done = true;
		}
	}

	internal static class Invokes
	{
		sealed class Entry { public MonoBehaviour owner; public string name; public double due; public float repeat; public bool dead; }
		static readonly List<Entry> s_List = new List<Entry>();

		internal static void Clear() { s_List.Clear(); }
		internal static void Add(MonoBehaviour owner, string name, float time, float repeat)
		{
			s_List.Add(new Entry { owner = owner, name = name, due = Time.s_Time + time, repeat = repeat });
		}
		internal static void Cancel(MonoBehaviour owner, string name)
		{
			foreach (Entry e in s_List) if (e.owner == (object)owner && (name == null || e.name == name)) e.dead = true;
			s_List.RemoveAll(e => e.dead);
		}
		internal static void Run()
		{
			if (s_List.Count == 0) return;
			foreach (Entry e in s_List.ToArray())
			{
				if (e.dead) continue;
				if (Object.IsNull(e.owner)) { e.dead = true; continue; }
				if (Time.s_Time + 1e-6 < e.due) continue;
				if (e.repeat > 0f) e.due += e.repeat; else e.dead = true;
				Messages.Call(e.owner, e.name);
			}
			s_List.RemoveAll(e => e.dead);
		}
	}
}
