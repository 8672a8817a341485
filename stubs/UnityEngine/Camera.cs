// Stands in for UnityEngine.Camera: no drawing; a plain perspective or orthographic projection onto the 720x1280 screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] float m_Depth;
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] float m_FieldOfView = 60f, m_Near = 0.3f, m_OrthographicSize = 5f;
		[SerializeField] bool m_Orthographic;
		[SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		float m_Aspect = -1f;
		static readonly List<Camera> s_All = new List<Camera>();
		Camera() { s_All.Add(this); }

		// the enabled cameras of active scene objects, in the order they were made
		static List<Camera> Live()
		{
			s_All.RemoveAll(c => c.m_Destroyed);
			return s_All.FindAll(c => c.m_Enabled && c.m_GameObject != null && c.m_GameObject.m_InScene && c.m_GameObject.activeInHierarchy);
		}

		// the enabled camera tagged "MainCamera" on an active object, else the first enabled camera
		public static Camera main
		{
			get
			{
				List<Camera> live = Live();
				foreach (Camera c in live) if (c.m_GameObject.CompareTag("MainCamera")) return c;
				// When no live camera is tagged "MainCamera", this stub returns the first live
				// camera, whereas Unity returns null.
				return live.Count > 0 ? live[0] : null;
			}
		}

		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public RenderTexture targetTexture { get; set; }
		public float nearClipPlane { get { return m_Near; } set { m_Near = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public Rect pixelRect { get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { return m_Aspect > 0f ? m_Aspect : pixelWidth / pixelHeight; } set { m_Aspect = value; } }

		// half the view's height at distance z (camera space)
		float HalfHeight(float z) { return m_Orthographic ? m_OrthographicSize : z * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z), w = h * aspect;
			Vector3 local = new Vector3((v.x - 0.5f) * 2f * w, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(local.z), w = h * aspect;
			if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(local.x / w * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, m_Near));
			return m_Orthographic ? new Ray(near, transform.forward) : new Ray(near, near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }
}
