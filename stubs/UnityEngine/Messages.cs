// Stands in for Unity's message dispatch: finds script methods by name (private ones and base classes' too) and calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

		// the methods of that name, most derived first
		static MethodInfo[] Methods(Type type, string name)
		{
			if (s_Cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
			found = l.Count == 0 ? null : l.ToArray();
			s_Cache[(type, name)] = found;
			return found;
		}

		internal static bool Has(object target, string name) { return Methods(target.GetType(), name) != null; }

		// calls target.name(arg) (or name() if it takes nothing); a method returning IEnumerator starts as a coroutine
		// (unless rawResult). Returns the method's result, or Missing when there is no such method.
		internal static readonly object Missing = new object();
		internal static object Invoke(object target, string name, object arg, bool rawResult)
		{
			MethodInfo[] ms = Methods(target.GetType(), name);
			if (ms == null) return Missing;
			MethodInfo m = null;
			foreach (MethodInfo c in ms)
			{
				ParameterInfo[] ps = c.GetParameters();
				if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { m = c; break; }
			}
			if (m == null) foreach (MethodInfo c in ms) if (c.GetParameters().Length == 0) { m = c; break; }
			if (m == null) m = ms[0];
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
			// a number is passed as the number type the method takes (iTween's onupdate sends floats to int callbacks)
			if (args != null && arg is IConvertible && !(arg is string) && m.GetParameters()[0].ParameterType.IsPrimitive && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
				args[0] = Convert.ChangeType(arg, m.GetParameters()[0].ParameterType);
			object result;
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			catch (ArgumentException e) { Debug.LogException(e); return null; }
			if (!rawResult && result is IEnumerator r && target is MonoBehaviour mb) Coroutines.Start(mb, r, name);
			return result;
		}

		internal static bool Call(object target, string name) { return Invoke(target, name, null, false) != Missing; }
		internal static bool Call(object target, string name, object arg) { return Invoke(target, name, arg, false) != Missing; }

		// SendMessage: every script on the object that has the method (disabled ones too, as in Unity); none on an inactive object
		internal static bool Send(GameObject go, string name, object arg)
		{
			bool any = false;
			if (go.m_Destroyed || !go.activeInHierarchy) return false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed) continue;
				if (Methods(mb.GetType(), name) == null) continue;
				any = true;
				Invoke(mb, name, arg, false);
			}
			return any;
		}
	}
}
