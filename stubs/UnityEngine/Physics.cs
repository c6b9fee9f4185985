// Stand-in for Unity's physics (Physics, Collider, MeshCollider, Rigidbody, RaycastHit): no simulation (bodies
// keep the velocities the game sets). Queries are real against MeshColliders: Raycast and RaycastNonAlloc
// test the rays against the front faces of the triangles of each active, enabled MeshCollider whose layer is
// in the mask (world space, a bounds check first); SphereCast takes its sphere as the ray through its centre;
// OverlapSphereNonAlloc finds the colliders whose world bounds come within the radius. A MeshCollider takes
// its mesh's shape when sharedMesh is set, when it is enabled again, or when the mesh's vertex count changes;
// a blank placeholder mesh (Resources' stand-in for a model's mesh) gives a unit box around the object's
// origin. Other colliders are never hit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public class Collider : Component
	{
		// the live colliders (made by AddComponent or Instantiate), pruned of destroyed ones at each query
		internal static readonly List<Collider> s_All = new List<Collider>();
		bool m_Enabled = true;

		public Collider() { s_All.Add(this); }

		public bool enabled { get => m_Enabled; set { if (value && !m_Enabled) Rebake(); m_Enabled = value; } }
		internal bool InQuery(int layerMask) => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && (layerMask & (1 << m_GameObject.layer)) != 0;
		internal virtual void Rebake() { }
		internal virtual bool WorldBounds(out Bounds bounds) { bounds = default; return false; }
		internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit) { hit = default; return false; }
	}
	public sealed class MeshCollider : Collider
	{
		Mesh m_Mesh;
		[NonSerialized] Vector3[] m_Local, m_World;
		[NonSerialized] int[] m_Triangles;
		[NonSerialized] Matrix4x4 m_Matrix;
		[NonSerialized] Bounds m_Bounds;

		public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; Rebake(); } }
		internal override void Rebake() { m_Local = null; m_World = null; }

		// the baked triangles in world space, moved again when the transform has moved
		bool Shape()
		{
			if (m_Mesh == null) return false;
			// blank art (a model's mesh that is not here) has a unit box's shape
			bool box = m_Mesh.m_IsPlaceholder && m_Mesh.vertexCount == 0;
			if (m_Local == null || m_Local.Length != (box ? Mesh.s_BoxVertices.Length : m_Mesh.vertexCount))
			{
				m_Local = box ? Mesh.s_BoxVertices : m_Mesh.vertices; m_Triangles = box ? Mesh.s_BoxTriangles.ToArray() : m_Mesh.triangles; m_World = null;
			}
			if (m_Local.Length == 0 || m_Triangles.Length < 3) return false;
			Matrix4x4 m = transform.localToWorldMatrix;
			if (m_World != null && m.Equals(m_Matrix)) return true;
			m_Matrix = m;
			m_World = new Vector3[m_Local.Length];
			Vector3 min = Vector3.one * float.MaxValue, max = -min;
			for (int i = 0; i < m_Local.Length; i++)
			{
				Vector3 p = m_World[i] = m.MultiplyPoint3x4(m_Local[i]);
				min = Vector3.Min(min, p); max = Vector3.Max(max, p);
			}
			m_Bounds.SetMinMax(min, max);
			return true;
		}

		internal override bool WorldBounds(out Bounds bounds) { bool ok = Shape(); bounds = m_Bounds; return ok; }

		internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			if (!Shape() || !Physics.RayHitsBox(ray, m_Bounds, maxDistance)) return false;
			float best = maxDistance;
			Vector3 o = ray.origin, d = ray.direction;
			for (int t = 0; t + 2 < m_Triangles.Length; t += 3)
			{
				Vector3 a = m_World[m_Triangles[t]], e1 = m_World[m_Triangles[t + 1]] - a, e2 = m_World[m_Triangles[t + 2]] - a;
				// Moller-Trumbore; a face is hit from its front (clockwise) side only, as queriesHitBackfaces is off
				Vector3 p = Vector3.Cross(d, e2);
				float det = Vector3.Dot(e1, p);
				if (det <= 1E-9f) continue;
				Vector3 s = o - a;
				float u = Vector3.Dot(s, p) / det;
				if (u < 0f || u > 1f) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float v = Vector3.Dot(d, q) / det;
				if (v < 0f || u + v > 1f) continue;
				float dist = Vector3.Dot(e2, q) / det;
				if (dist < 0f || dist > best) continue;
				best = dist;
				hit = new RaycastHit { point = ray.GetPoint(dist), normal = Vector3.Cross(e1, e2).normalized, distance = dist, collider = this };
			}
			return hit.collider != null;
		}
	}
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float maxAngularVelocity { get; set; } = 7f;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;

		// the velocity change one physics step would give; nothing moves the body afterwards
		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += Change(force, mode); }
		void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) { Vector3 w = angularVelocity + Change(torque, mode); angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w; } }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);
		Vector3 Change(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Impulse: return f / mass;
				case ForceMode.VelocityChange: return f;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				default: return f * Time.fixedDeltaTime / mass;
			}
		}
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static bool autoSimulation { get; set; } = true;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			foreach (Collider c in Live(layerMask))
				if (c.Raycast(ray, hitInfo.collider != null ? hitInfo.distance : maxDistance, out RaycastHit h)) hitInfo = h;
			return hitInfo.collider != null;
		}
		// one hit a collider, nearest first
		public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Live(layerMask)) if (c.Raycast(ray, maxDistance, out RaycastHit h)) hits.Add(h);
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			int n = Math.Min(hits.Count, results.Length);
			hits.CopyTo(0, results, 0, n);
			return n;
		}
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
		{
			int n = 0;
			foreach (Collider c in Live(layerMask))
			{
				if (n >= results.Length) break;
				if (!c.WorldBounds(out Bounds b)) continue;
				Vector3 min = b.min, max = b.max;
				Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				if ((closest - position).sqrMagnitude <= radius * radius) results[n++] = c;
			}
			return n;
		}

		static List<Collider> Live(int layerMask)
		{
			Collider.s_All.RemoveAll(c => c.m_Destroyed || c.m_GameObject == null);
			return Collider.s_All.FindAll(c => c.InQuery(layerMask));
		}

		// slab test: the ray meets the box within maxDistance
		internal static bool RayHitsBox(Ray ray, Bounds b, float maxDistance)
		{
			float near = 0f, far = maxDistance;
			Vector3 o3 = ray.origin, d3 = ray.direction, min3 = b.min, max3 = b.max;
			float[] o = { o3.x, o3.y, o3.z }, d = { d3.x, d3.y, d3.z }, min = { min3.x, min3.y, min3.z }, max = { max3.x, max3.y, max3.z };
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-12f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
				if (near > far) return false;
			}
			return true;
		}
	}
}
