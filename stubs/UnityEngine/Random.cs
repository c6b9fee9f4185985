// Stand-in for Unity's Random: a seeded xorshift128 generator with a state that can be saved and restored;
// the same seed gives the same sequence on every run (the numbers differ from Unity's own).
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			[SerializeField] internal int s0, s1, s2, s3;
		}

		static State s_State = Seeded(Environment.TickCount);

		static State Seeded(int seed)
		{
			var s = new State();
			uint x = (uint)seed;
			s.s0 = (int)x;
			x = 1812433253u * (x ^ (x >> 30)) + 1u; s.s1 = (int)x;
			x = 1812433253u * (x ^ (x >> 30)) + 1u; s.s2 = (int)x;
			x = 1812433253u * (x ^ (x >> 30)) + 1u; s.s3 = (int)x;
			return s;
		}

		public static void InitState(int seed) { s_State = Seeded(seed); }
		public static State state { get => s_State; set => s_State = value; }

		/// <summary>
		/// This stub never checks the calling thread, unlike Unity, whose Random throws when called
		/// off the main thread.
		/// </summary>
		static uint Next()
		{
			uint t = (uint)s_State.s0;
			t ^= t << 11;
			t ^= t >> 8;
			uint w = (uint)s_State.s3;
			s_State.s0 = s_State.s1; s_State.s1 = s_State.s2; s_State.s2 = (int)w;
			w = w ^ (w >> 19) ^ t;
			s_State.s3 = (int)w;
			return w;
		}

		// [0, 1] inclusive, as Unity's value
		public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			if (minInclusive > maxExclusive) return maxExclusive + 1 + (int)(Next() % (uint)(minInclusive - maxExclusive));
			return minInclusive + (int)(Next() % (uint)(maxExclusive - minInclusive));
		}
		public static Vector2 insideUnitCircle
		{
			get { float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
		}
		public static Vector3 onUnitSphere
		{
			get { float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); }
		}
		public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
		public static Quaternion rotation => Quaternion.Normalize(new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)));
	}
}
