// Stands in for Unity's physics, plainly: box and sphere colliders at their transforms, trigger/collision messages
// for overlapping pairs, raycasts and linecasts against the same shapes; Rigidbody keeps state; 2D: circles found at a point.
// Pair rule (lenient, because the rebuilt prefabs do not carry the rigidbodies the real ones had): every overlapping pair
// of enabled colliders on active objects gets messages, except two colliders on the same object or the same Rigidbody;
// a pair with a trigger gets OnTriggerEnter/Exit, any other pair OnCollisionEnter/Exit. A pair that ends because a
// collider was disabled, deactivated or destroyed gets no Exit (as in Unity 4).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		[SerializeField] internal bool m_IsTrigger;
		internal int m_Id;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
				{
					Rigidbody r = t.m_GameObject.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}
		public Bounds bounds { get { return WorldBounds(); } }
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
		internal virtual bool IsSphere { get { return false; } }
		internal virtual float WorldRadius { get { return 0f; } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		/// <summary>
		/// Rotated boxes become the axis-aligned box around their eight corners, and the overlap
		/// and ray tests use that larger box, unlike Unity, which tests the oriented box.
		/// </summary>
		internal override Bounds WorldBounds()
		{
			Transform t = transform;
			Vector3 h = m_Size * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(m_Center - h), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(t.TransformPoint(m_Center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
			return b;
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		internal override bool IsSphere { get { return true; } }
		internal override float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}
		internal override Bounds WorldBounds() { float r = WorldRadius; return new Bounds(transform.TransformPoint(m_Center), new Vector3(r, r, r) * 2f); }
	}


	/// <summary>
	/// Only holds its settings: nothing moves under gravity or forces, unlike Unity's Rigidbody.
	/// </summary>
	public class Rigidbody : Component
	{
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] RigidbodyConstraints m_Constraints;
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
	}

	[Flags]
	public enum RigidbodyConstraints { FreezeAll = 126 }

	/// <summary>
	/// Carries only the other collider; Unity's Collision also gives contact points and relative
	/// velocity.
	/// </summary>
	public class Collision
	{
		internal Collider m_Collider;
		internal Collision(Collider other) { m_Collider = other; }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider.transform; } }
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return m_Collider; } }
	}

	public static class Physics
	{
		public const int AllLayers = -1;

		static readonly List<Collider> s_Colliders = new List<Collider>();
		static readonly Dictionary<long, KeyValuePair<Collider, Collider>> s_Pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();
		static int s_NextId;

		internal static void Clear() { s_Colliders.Clear(); s_Pairs.Clear(); }
		internal static void Add(Collider c) { c.m_Id = ++s_NextId; s_Colliders.Add(c); }
		internal static void Compact() { s_Colliders.RemoveAll(c => c.m_Destroyed); }

		static bool Live(Collider c) { return !c.m_Destroyed && c.m_Enabled && c.m_GameObject.activeInHierarchy; }

		sealed class Shape { public Collider c; public Bounds b; public Vector3 min, max; public Rigidbody rb; }
		static List<Shape> Shapes(int layerMask)
		{
			List<Shape> l = new List<Shape>();
			foreach (Collider c in s_Colliders)
			{
				if (!Live(c) || (layerMask & (1 << c.m_GameObject.layer)) == 0) continue;
				Bounds b = c.WorldBounds();
				l.Add(new Shape { c = c, b = b, min = b.min, max = b.max });
			}
			return l;
		}

		static bool Overlap(Shape a, Shape b)
		{
			if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) return false;
			if (a.c.IsSphere && b.c.IsSphere)
			{
				float r = a.c.WorldRadius + b.c.WorldRadius;
				return (a.b.center - b.b.center).sqrMagnitude <= r * r;
			}
			if (a.c.IsSphere || b.c.IsSphere)
			{
				Shape s = a.c.IsSphere ? a : b, box = a.c.IsSphere ? b : a;
				Vector3 p = Vector3.Max(box.min, Vector3.Min(box.max, s.b.center));
				float r = s.c.WorldRadius;
				return (p - s.b.center).sqrMagnitude <= r * r;
			}
			return true;
		}

		// after each FixedUpdate: Enter for new overlapping pairs, Exit for pairs that stopped overlapping
		internal static void Simulate()
		{
			// All layers are paired here, ignoring the layer collision matrix Unity applies.
			List<Shape> shapes = Shapes(AllLayers);
			foreach (Shape s in shapes) s.rb = s.c.attachedRigidbody;
			shapes.Sort((a, b) => a.min.x.CompareTo(b.min.x));
			Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape a = shapes[i];
				for (int j = i + 1; j < shapes.Count && shapes[j].min.x <= a.max.x; j++)
				{
					Shape b = shapes[j];
					if (a.c.m_GameObject == (object)b.c.m_GameObject) continue;
					if (a.rb != null && a.rb == b.rb) continue;
					if (!Overlap(a, b)) continue;
					Collider x = a.c.m_Id < b.c.m_Id ? a.c : b.c, y = x == (object)a.c ? b.c : a.c;
					now[((long)x.m_Id << 32) | (uint)y.m_Id] = new KeyValuePair<Collider, Collider>(x, y);
				}
			}
			List<KeyValuePair<Collider, Collider>> enter = new List<KeyValuePair<Collider, Collider>>(), exit = new List<KeyValuePair<Collider, Collider>>();
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in now) if (!s_Pairs.ContainsKey(p.Key)) enter.Add(p.Value);
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in s_Pairs)
				if (!now.ContainsKey(p.Key) && Live(p.Value.Key) && Live(p.Value.Value)) exit.Add(p.Value);
			s_Pairs.Clear();
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in now) s_Pairs[p.Key] = p.Value;
			// Enter messages go out before Exit messages, and no Stay messages are sent, where
			// Unity sends OnTriggerStay and OnCollisionStay each step.
			foreach (KeyValuePair<Collider, Collider> p in enter) Notify(p.Key, p.Value, true);
			foreach (KeyValuePair<Collider, Collider> p in exit) Notify(p.Key, p.Value, false);
		}

		static void Notify(Collider a, Collider b, bool enter)
		{
			bool trigger = a.m_IsTrigger || b.m_IsTrigger;
			string msg = (trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter" : "Exit");
			SendTo(a, msg, trigger ? (object)b : new Collision(b));
			SendTo(b, msg, trigger ? (object)a : new Collision(a));
		}
		static void SendTo(Collider c, string msg, object arg)
		{
			if (c.m_Destroyed) return;
			GameObject go = c.m_GameObject;
			Deliver(go, msg, arg);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.m_GameObject != (object)go) Deliver(rb.m_GameObject, msg, arg);
		}
		static void Deliver(GameObject go, string msg, object arg)
		{
			if (go.m_Destroyed || !go.activeInHierarchy) return;
			foreach (Component comp in go.m_Components.ToArray())
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				// Disabled scripts are skipped here, whereas Unity sends collision and trigger
				// messages to disabled MonoBehaviours too.
				if ((object)mb != null && !mb.m_Destroyed && mb.m_Enabled && Messages.Has(mb, msg)) Messages.Call(mb, msg, arg);
			}
		}

		internal static bool RayTest(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float d;
			Bounds b = c.WorldBounds();
			if (c.IsSphere)
			{
				float r = c.WorldRadius;
				Vector3 oc = ray.origin - b.center;
				float bq = Vector3.Dot(oc, ray.direction), cq = oc.sqrMagnitude - r * r;
				float disc = bq * bq - cq;
				if (disc < 0f) return false;
				float sq = (float)Math.Sqrt(disc);
				d = -bq - sq;
				// A ray starting inside a sphere hits it at distance 0; Unity's raycast does not
				// detect colliders the ray starts inside.
				if (d < 0f) d = cq <= 0f ? 0f : -bq + sq;
				if (d < 0f) return false;
			}
			else if (!b.IntersectRay(ray, out d)) return false;
			if (d > maxDistance) return false;
			Vector3 p = ray.GetPoint(d);
			Vector3 n;
			if (c.IsSphere) n = (p - b.center).normalized;
			else
			{
				Vector3 q = p - b.center, e = b.extents;
				float ax = e.x > 0 ? Math.Abs(q.x / e.x) : 0, ay = e.y > 0 ? Math.Abs(q.y / e.y) : 0, az = e.z > 0 ? Math.Abs(q.z / e.z) : 0;
				n = ax >= ay && ax >= az ? new Vector3(Math.Sign(q.x), 0, 0) : ay >= az ? new Vector3(0, Math.Sign(q.y), 0) : new Vector3(0, 0, Math.Sign(q.z));
			}
			hit = new RaycastHit { m_Collider = c, point = p, normal = n, distance = d };
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> l = new List<RaycastHit>();
			foreach (Shape s in Shapes(layerMask))
			{
				RaycastHit h;
				if (RayTest(s.c, ray, distance, out h)) l.Add(h);
			}
			l.Sort((a, b) => a.distance.CompareTo(b.distance));
			return l.ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(ray, distance, layerMask);
			hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 d = end - start;
			return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
		}
	}

	// 2D: colliders on active objects are tested where they are (x, y of the world); gravity is kept as state
	public class Collider2D : Behaviour
	{
		/// <summary>
		/// Only circle colliders can be found at a point; any other 2D collider never matches.
		/// </summary>
		internal virtual bool OverlapPoint(Vector2 p) { return false; }
	}

	public class CircleCollider2D : Collider2D
	{
		[SerializeField] float m_Radius = 0.5f;
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		internal override bool OverlapPoint(Vector2 p)
		{
			Vector3 c = transform.position, s = transform.lossyScale;
			float r = m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			return (p - new Vector2(c.x, c.y)).sqrMagnitude <= r * r;
		}
	}

	public static class Physics2D
	{
		/// <summary>
		/// Stored only; nothing falls under it.
		/// </summary>
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		// the latest made of the colliders there
		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			List<GameObject> objs = Engine.SceneObjects();
			for (int i = objs.Count - 1; i >= 0; i--)
			{
				GameObject go = objs[i];
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.m_Components)
				{
					Collider2D col = c as Collider2D;
					if ((object)col != null && !col.m_Destroyed && col.m_Enabled && col.OverlapPoint(point)) return col;
				}
			}
			return null;
		}
	}

	public struct LayerMask
	{
		static readonly string[] s_Names = new string[32];
		static LayerMask()
		{
			s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water";
			string[] game = { "terrain", "ui", "bubble", "collection", "player", "collider", "obstacle", "powerup", "deathzone", "scanner",
				"hit_player", "rolestage", "gold", "heye", "bullet", "nothing", "particle2D", "boss", "showboss", "obstacleCanJump", "slideCollider" };
			for (int i = 0; i < game.Length; i++) s_Names[8 + i] = game[i];
		}
		public static int NameToLayer(string layerName) { return Array.IndexOf(s_Names, layerName); }
	}
}
