// Stand-in for Unity's audio (AudioClip, AudioSource, AudioMixerGroup): sources keep their
// settings and a play clock (a clip "plays" for its length); no sound is made.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
		internal AudioClip() { }
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_StartTime, m_PausedAt = -1f;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float spatialBlend { get; set; }
		public float panStereo { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		float Length => clip != null ? clip.length : 0f;
		/// <summary>
		/// This play clock follows scaled Time.time, whereas Unity's audio plays on regardless of
		/// Time.timeScale.
		/// </summary>
		float Elapsed => (m_PausedAt >= 0f ? m_PausedAt : Time.time - m_StartTime) * Mathf.Abs(pitch);
		public bool isPlaying => m_Playing && m_PausedAt < 0f && (loop || Elapsed < Length);
		public float time
		{
			get { if (!m_Playing) return 0f; float e = Elapsed, l = Length; return l <= 0f ? 0f : loop ? e % l : Mathf.Min(e, l); }
			set { float p = Mathf.Abs(pitch) > 0f ? value / Mathf.Abs(pitch) : value; if (m_PausedAt >= 0f) m_PausedAt = p; else m_StartTime = Time.time - p; }
		}
		public void Play() { m_Playing = true; m_PausedAt = -1f; m_StartTime = Time.time; }
		public void Pause() { if (m_Playing && m_PausedAt < 0f) m_PausedAt = Time.time - m_StartTime; }
		public void Stop() { m_Playing = false; m_PausedAt = -1f; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}
