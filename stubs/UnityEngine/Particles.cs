// Stand-in for Unity's ParticleSystem: keeps its modules' settings, the particles the game hands to
// SetParticles, its play state and clock; it emits, moves, collides and draws nothing itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	/// <summary>
	/// Only the constant form is kept; Unity's MinMaxCurve also has curve, two-curve and
	/// two-constant modes, which this stub does not have.
	/// </summary>
	public struct MinMaxCurve
	{
		public float constant { get; set; }
		public MinMaxCurve(float constant) { this.constant = constant; }
		public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
	}

	public sealed class ParticleSystem : Component
	{
		[Serializable]
		internal sealed class Settings
		{
			public float duration = 5f, simulationSpeed = 1f;
			public bool loop = true;
			public MinMaxCurve rateOverTime = 10f;
			public Vector3 shapePosition, shapeScale = Vector3.one;
			public float radius = 1f, length = 5f;
		}
		internal Settings m_S = new Settings();
		Particle[] m_Particles = new Particle[0];
		int m_Count;
		bool m_Playing, m_Paused;

		public struct MainModule
		{
			readonly ParticleSystem m_PS;
			internal MainModule(ParticleSystem ps) { m_PS = ps; }
			public float duration { get => m_PS.m_S.duration; set => m_PS.m_S.duration = value; }
			public bool loop { get => m_PS.m_S.loop; set => m_PS.m_S.loop = value; }
			public float simulationSpeed { get => m_PS.m_S.simulationSpeed; set => m_PS.m_S.simulationSpeed = value; }
		}
		public struct EmissionModule
		{
			readonly ParticleSystem m_PS;
			internal EmissionModule(ParticleSystem ps) { m_PS = ps; }
			public MinMaxCurve rateOverTime { get => m_PS.m_S.rateOverTime; set => m_PS.m_S.rateOverTime = value; }
		}
		public struct ShapeModule
		{
			readonly ParticleSystem m_PS;
			internal ShapeModule(ParticleSystem ps) { m_PS = ps; }
			public Vector3 position { get => m_PS.m_S.shapePosition; set => m_PS.m_S.shapePosition = value; }
			public Vector3 scale { get => m_PS.m_S.shapeScale; set => m_PS.m_S.shapeScale = value; }
			public float radius { get => m_PS.m_S.radius; set => m_PS.m_S.radius = value; }
			public float length { get => m_PS.m_S.length; set => m_PS.m_S.length = value; }
		}

		/// <summary>
		/// Only six of the properties of Unity's particle are kept, and all of them are plain
		/// storage that nothing here reads or advances.
		/// </summary>
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public Vector3 rotation3D { get; set; }
			public float startLifetime { get; set; }
			public float startSize { get; set; }
			public Color32 startColor { get; set; }
		}

		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public ShapeModule shape => new ShapeModule(this);
		public float time { get; set; }
		public uint randomSeed { get; set; }
		public bool isStopped => !m_Playing && !m_Paused;

		IEnumerable<ParticleSystem> Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (var ps in Tree(withChildren)) { ps.m_Playing = true; ps.m_Paused = false; } }
		public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (var ps in Tree(withChildren))
			{
				ps.m_Playing = false; ps.m_Paused = false;
				if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) { ps.m_Count = 0; ps.time = 0f; }
			}
		}
		// moves the clock and leaves the system paused, as Unity does; no particles are spawned
		public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true);
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (var ps in Tree(withChildren))
			{
				if (restart) { ps.time = 0f; ps.m_Count = 0; }
				ps.time += t * ps.m_S.simulationSpeed;
				if (ps.m_S.loop && ps.m_S.duration > 0f) ps.time %= ps.m_S.duration;
				else ps.time = Mathf.Min(ps.time, ps.m_S.duration);
				ps.m_Playing = true; ps.m_Paused = true;
			}
		}
		public void SetParticles(Particle[] particles, int size)
		{
			if (m_Particles.Length < size) m_Particles = new Particle[size];
			Array.Copy(particles, m_Particles, size);
			m_Count = size;
		}
		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_Count);
			Array.Copy(m_Particles, particles, n);
			return n;
		}
	}

	public sealed class ParticleSystemRenderer : Renderer { }

	public struct ParticleCollisionEvent
	{
		public Component colliderComponent { get; internal set; }
	}

	public static class ParticlePhysicsExtensions
	{
		// particles collide with nothing here
		public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents) { collisionEvents.Clear(); return 0; }
	}
}
