// Stands in for UnityEngine.GameObject: components, active state, layer and tag, Find by name or path, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_InScene;
		int m_Layer;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_InScene = inScene;
			Transform t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			if (inScene) Engine.Register(this);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is accepted as a layer here; Unity only allows layers 0 to 31 and reports an
		/// error for others.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		/// <summary>
		/// Any string is kept as a tag in this stub, and null or empty becomes "Untagged"; Unity
		/// throws for a tag that is not defined in the project.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; } }
		public bool isStatic { get; set; }
		public bool CompareTag(string t) { return m_Tag == t; }

		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_Active) return false;
				return true;
			}
		}
		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
		}

		// Unity 4 shortcut properties
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public Component AddComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("AddComponent: not a component type " + type); return null; }
			if (type == typeof(Transform)) return transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			Serializer.FillDefaults(c);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (m_InScene) Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null) { Debug.LogError("AddComponent: no class named " + className); return null; }
			return AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) l.Add(c);
			return l.ToArray();
		}
		public T[] GetComponents<T>() where T : Component { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)c); }

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform ch in transform.m_Children)
			{
				c = ch.m_GameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			CollectInChildren(type, includeInactive, l);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c); }
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		void CollectInChildren(Type type, bool includeInactive, List<Component> l)
		{
			if (!includeInactive && !m_Active) return;
			if (!includeInactive && transform.m_Parent != null && !activeInHierarchy) return;
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) l.Add(c);
			foreach (Transform ch in transform.m_Children) ch.m_GameObject.CollectInChildren(type, includeInactive, l);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string name) { return Engine.Find(name); }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }
}
