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
		public int sortingOrder { get; set; }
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
					// Each copy keeps the shared material's name, where Unity names a renderer's
					// own instance with " (Instance)" added.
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
		public void SetColor(string n, Color c) { m_Props[n] = c; }
		public void SetFloat(string n, float f) { m_Props[n] = f; }
		public void SetTexture(string n, Texture t) { m_Props[n] = t; }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();
		internal Shader() { }
		public static void SetGlobalFloat(string n, float v) { s_Globals[n] = v; }
		public static void SetGlobalVector(string n, Vector4 v) { s_Globals[n] = v; }
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_Width = 2, m_Height = 2;
		public int width { get { return m_Width; } set { m_Width = value; } }
		public int height { get { return m_Height; } set { m_Height = value; } }
	}
	public sealed class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
	}
	public sealed class RenderTexture : Texture
	{
		internal RenderTexture() { }
	}

	public sealed class Sprite : Object
	{
		[SerializeField] Texture2D m_Texture;
		internal Sprite() { }
		public Texture2D texture { get { return m_Texture; } }
	}

	public class ParticleSystem : Component
	{
		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] float m_StartSize = 1f;
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		/// <summary>
		/// Play and Pause change nothing in this stub, while Unity's start and pause the system's
		/// emission and simulation.
		/// </summary>
		public void Play() { }
		public void Pause() { }
	}
	// the legacy particle emitter
	public class ParticleEmitter : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public static class RenderSettings
	{
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Material skybox { get; set; }
	}

	public static class Graphics
	{
		/// <summary>
		/// Blit draws nothing and leaves dest as it was, whereas Unity renders source into dest
		/// through the shader of mat.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// DrawLine draws nothing here; Unity draws the line in the Scene view in Gizmos.color.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static class StaticBatchingUtility
	{
		/// <summary>
		/// Combine leaves the meshes under staticBatchRoot as they are, whereas Unity merges them
		/// into static batches.
		/// </summary>
		public static void Combine(GameObject staticBatchRoot) { }
	}
}
