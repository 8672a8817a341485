// Stands in for Unity's rendering side (Renderer, Material, Shader, textures, sprites, particles, RenderSettings, Graphics,
// Gizmos, StaticBatchingUtility): they keep state only; art is a placeholder with a name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		Material[] m_Instances;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instances = null; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; m_Instances = null; } }
		// as in Unity, reading material gives this renderer its own copy of the shared one
		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				if (m_Instances == null)
				{
					m_Instances = new Material[m_Materials.Length];
					for (int i = 0; i < m_Materials.Length; i++) m_Instances[i] = m_Materials[i] == null ? null : new Material(m_Materials[i]);
					m_Materials = (Material[])m_Instances.Clone();
				}
				return (Material[])m_Instances.Clone();
			}
			set { sharedMaterials = value; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Material : Object
	{
		[SerializeField] Shader m_Shader;
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		internal Material() { }
		public Material(Shader shader) { m_Shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) { m_Shader = source.m_Shader; name = source.name; foreach (var p in source.m_Props) m_Props[p.Key] = p.Value; }
		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public int renderQueue { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public bool HasProperty(string n) { return m_Props.ContainsKey(n); }
		public void SetColor(string n, Color c) { m_Props[n] = c; }
		public Color GetColor(string n) { object v; return m_Props.TryGetValue(n, out v) && v is Color c ? c : Color.white; }
		public void SetFloat(string n, float f) { m_Props[n] = f; }
		public float GetFloat(string n) { object v; return m_Props.TryGetValue(n, out v) && v is float f ? f : 0f; }
		public void SetVector(string n, Vector4 v) { m_Props[n] = v; }
		public void SetTexture(string n, Texture t) { m_Props[n] = t; }
		public Texture GetTexture(string n) { object v; return m_Props.TryGetValue(n, out v) ? v as Texture : null; }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();
		internal Shader() { }
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void SetGlobalFloat(string n, float v) { s_Globals[n] = v; }
		public static void SetGlobalVector(string n, Vector4 v) { s_Globals[n] = v; }
		public static void SetGlobalColor(string n, Color v) { s_Globals[n] = v; }
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_Width = 2, m_Height = 2;
		public int width { get { return m_Width; } set { m_Width = value; } }
		public int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}
	public sealed class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		public bool LoadImage(byte[] data) { return data != null; }
		public void Apply() { }
	}
	public sealed class RenderTexture : Texture
	{
		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
	}
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public sealed class Sprite : Object
	{
		[SerializeField] Texture2D m_Texture;
		internal Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { m_Texture = texture }; }
		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Texture == null ? new Rect() : new Rect(0, 0, m_Texture.width, m_Texture.height); } }
	}

	public sealed class Mesh : Object { }
	public sealed class Font : Object { }

	public class ParticleSystem : Component
	{
		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] float m_StartSize = 1f, m_StartSpeed = 5f, m_StartLifetime = 5f, m_Duration = 5f;
		[SerializeField] bool m_Loop = true, m_PlayOnAwake = true;
		bool m_Playing, m_Paused;
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public float duration { get { return m_Duration; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { return !m_Playing; } }
		public void Play() { m_Playing = true; m_Paused = false; }
		public void Play(bool withChildren) { Play(); }
		public void Pause() { m_Paused = true; }
		public void Pause(bool withChildren) { Pause(); }
		public void Stop() { m_Playing = false; m_Paused = false; }
		public void Stop(bool withChildren) { Stop(); }
		public void Clear() { }
		public void Emit(int count) { }
	}
	// the legacy particle emitter
	public class ParticleEmitter : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_Emit = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool emit { get { return m_Emit; } set { m_Emit = value; } }
		public void ClearParticles() { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Material skybox { get; set; }
		public static Color ambientLight { get; set; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}
}
