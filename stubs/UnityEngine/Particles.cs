// Stand-in for Unity's ParticleSystem: keeps its modules' settings, the particles the game hands to
// SetParticles, its play state and clock; it emits, moves and draws nothing itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
	public enum ParticleSystemSimulationSpace { Local, World, Custom }
	public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12 }
	public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
	public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

	public struct MinMaxCurve
	{
		public ParticleSystemCurveMode mode { get; set; }
		public float constant { get; set; }
		public float constantMin { get; set; }
		public float constantMax { get; set; }
		public float curveMultiplier { get; set; }
		public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; this.constant = constant; constantMin = 0f; constantMax = constant; curveMultiplier = 1f; }
		public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constant = max; constantMin = min; constantMax = max; curveMultiplier = 1f; }
		public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
	}
	public struct MinMaxGradient
	{
		public ParticleSystemGradientMode mode { get; set; }
		public Color color { get; set; }
		public Color colorMin { get; set; }
		public Color colorMax { get; set; }
		public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; this.color = color; colorMin = color; colorMax = color; }
		public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
	}

	public sealed class ParticleSystem : Component
	{
		[Serializable]
		internal sealed class Settings
		{
			public float duration = 5f, simulationSpeed = 1f, startDelay;
			public bool loop = true, playOnAwake = true, emissionEnabled = true, shapeEnabled = true;
			public int maxParticles = 1000;
			public MinMaxCurve startLifetime = 5f, startSize = 1f, startSpeed = 5f, rateOverTime = 10f;
			public MinMaxGradient startColor = Color.white;
			public ParticleSystemSimulationSpace simulationSpace;
			public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
			public Vector3 shapePosition, shapeRotation, shapeScale = Vector3.one;
			public float radius = 1f, angle = 25f, length = 5f, arc = 360f;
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
			public bool playOnAwake { get => m_PS.m_S.playOnAwake; set => m_PS.m_S.playOnAwake = value; }
			public float simulationSpeed { get => m_PS.m_S.simulationSpeed; set => m_PS.m_S.simulationSpeed = value; }
			public int maxParticles { get => m_PS.m_S.maxParticles; set => m_PS.m_S.maxParticles = value; }
			public MinMaxCurve startLifetime { get => m_PS.m_S.startLifetime; set => m_PS.m_S.startLifetime = value; }
			public MinMaxCurve startSize { get => m_PS.m_S.startSize; set => m_PS.m_S.startSize = value; }
			public MinMaxCurve startSpeed { get => m_PS.m_S.startSpeed; set => m_PS.m_S.startSpeed = value; }
			public MinMaxGradient startColor { get => m_PS.m_S.startColor; set => m_PS.m_S.startColor = value; }
			public ParticleSystemSimulationSpace simulationSpace { get => m_PS.m_S.simulationSpace; set => m_PS.m_S.simulationSpace = value; }
		}
		public struct EmissionModule
		{
			readonly ParticleSystem m_PS;
			internal EmissionModule(ParticleSystem ps) { m_PS = ps; }
			public bool enabled { get => m_PS.m_S.emissionEnabled; set => m_PS.m_S.emissionEnabled = value; }
			public MinMaxCurve rateOverTime { get => m_PS.m_S.rateOverTime; set => m_PS.m_S.rateOverTime = value; }
			public float rateOverTimeMultiplier { get => m_PS.m_S.rateOverTime.constant; set { var c = m_PS.m_S.rateOverTime; c.constant = value; m_PS.m_S.rateOverTime = c; } }
		}
		public struct ShapeModule
		{
			readonly ParticleSystem m_PS;
			internal ShapeModule(ParticleSystem ps) { m_PS = ps; }
			public bool enabled { get => m_PS.m_S.shapeEnabled; set => m_PS.m_S.shapeEnabled = value; }
			public ParticleSystemShapeType shapeType { get => m_PS.m_S.shapeType; set => m_PS.m_S.shapeType = value; }
			public Vector3 position { get => m_PS.m_S.shapePosition; set => m_PS.m_S.shapePosition = value; }
			public Vector3 rotation { get => m_PS.m_S.shapeRotation; set => m_PS.m_S.shapeRotation = value; }
			public Vector3 scale { get => m_PS.m_S.shapeScale; set => m_PS.m_S.shapeScale = value; }
			public float radius { get => m_PS.m_S.radius; set => m_PS.m_S.radius = value; }
			public float angle { get => m_PS.m_S.angle; set => m_PS.m_S.angle = value; }
			public float length { get => m_PS.m_S.length; set => m_PS.m_S.length = value; }
			public float arc { get => m_PS.m_S.arc; set => m_PS.m_S.arc = value; }
		}

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public Vector3 rotation3D { get; set; }
			public float rotation { get; set; }
			public Vector3 angularVelocity3D { get; set; }
			public float startLifetime { get; set; }
			public float remainingLifetime { get; set; }
			public float startSize { get; set; }
			public Vector3 startSize3D { get; set; }
			public Color32 startColor { get; set; }
			public uint randomSeed { get; set; }
		}

		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public ShapeModule shape => new ShapeModule(this);
		public float time { get; set; }
		public uint randomSeed { get; set; }
		public bool useAutoRandomSeed { get; set; } = true;
		public bool isPlaying => m_Playing && !m_Paused;
		public bool isPaused => m_Paused;
		public bool isStopped => !m_Playing && !m_Paused;
		public bool isEmitting => isPlaying && m_S.emissionEnabled;
		public int particleCount => m_Count;

		IEnumerable<ParticleSystem> Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (var ps in Tree(withChildren)) { ps.m_Playing = true; ps.m_Paused = false; } }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { foreach (var ps in Tree(withChildren)) ps.m_Paused = true; }
		public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
		public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (var ps in Tree(withChildren))
			{
				ps.m_Playing = false; ps.m_Paused = false;
				if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) { ps.m_Count = 0; ps.time = 0f; }
			}
		}
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) { foreach (var ps in Tree(withChildren)) ps.m_Count = 0; }
		public bool IsAlive() => IsAlive(true);
		public bool IsAlive(bool withChildren) { foreach (var ps in Tree(withChildren)) if (ps.m_Playing || ps.m_Count > 0) return true; return false; }
		// moves the clock (and leaves the system paused, as Unity does); no particles are spawned
		public void Simulate(float t) => Simulate(t, true, true);
		public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true);
		public void Simulate(float t, bool withChildren, bool restart) => Simulate(t, withChildren, restart, true);
		public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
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
		public void SetParticles(Particle[] particles) => SetParticles(particles, particles.Length, 0);
		public void SetParticles(Particle[] particles, int size) => SetParticles(particles, size, 0);
		public void SetParticles(Particle[] particles, int size, int offset)
		{
			size = Math.Min(size, m_S.maxParticles);
			if (m_Particles.Length < size) m_Particles = new Particle[size];
			Array.Copy(particles, offset, m_Particles, 0, size);
			m_Count = size;
		}
		public int GetParticles(Particle[] particles) => GetParticles(particles, particles.Length, 0);
		public int GetParticles(Particle[] particles, int size) => GetParticles(particles, size, 0);
		public int GetParticles(Particle[] particles, int size, int offset)
		{
			int n = Math.Min(Math.Min(size, m_Count), particles.Length - offset);
			Array.Copy(m_Particles, 0, particles, offset, n);
			return n;
		}
	}

	public sealed class ParticleSystemRenderer : Renderer { }

	public struct ParticleCollisionEvent
	{
		public Vector3 intersection { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 velocity { get; internal set; }
		public Component colliderComponent { get; internal set; }
	}

	public static class ParticlePhysicsExtensions
	{
		// particles collide with nothing here
		public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents) { collisionEvents.Clear(); return 0; }
	}
}
