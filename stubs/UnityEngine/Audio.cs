// Stands in for Unity's audio (AudioSource, AudioClip): no sound; state only.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		[SerializeField] float m_Length = 1f;
		internal AudioClip() { }
		/// <summary>
		/// Defaults to one second in this stub; Unity gives the loaded clip's real length.
		/// </summary>
		public float length { get { return m_Length; } }
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] float m_Volume = 1f;
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
	}
}
