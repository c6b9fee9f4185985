// Stand-in for Unity's rendering objects (Material, Shader, Mesh, MeshFilter, Renderers, Light,
// QualitySettings, RenderSettings): they keep the values and mesh data the game sets and reads back;
// nothing is drawn. A model's mesh that is not here (Resources' placeholder) is empty, with a unit box's shape
// for a collider given it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
		public static int PropertyToID(string name)
		{
			lock (s_Ids)
			{
				// Ids here count up from 1 in the order names are first asked for, so they only
				// agree with Unity's in staying the same for the same name within a run, not in
				// their values.
				if (!s_Ids.TryGetValue(name, out int id)) { id = s_Ids.Count + 1; s_Ids[name] = id; s_Names[id] = name; }
				return id;
			}
		}
		internal static string NameOf(int id) { lock (s_Ids) return s_Names.TryGetValue(id, out var n) ? n : "#" + id; }
		// compiles shader variants on a GPU in Unity; there is none here
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

		internal Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name;
			foreach (var p in source.m_Colors) m_Colors[p.Key] = p.Value;
			foreach (var p in source.m_Textures) m_Textures[p.Key] = p.Value;
			foreach (var p in source.m_Floats) m_Floats[p.Key] = p.Value;
			foreach (var p in source.m_Vectors) m_Vectors[p.Key] = p.Value;
		}
		internal override Object CloneObject() => new Material(this);

		public Shader shader { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		public void SetColor(string n, Color value) => m_Colors[n] = value;
		public Color GetColor(string n) => m_Colors.TryGetValue(n, out var c) ? c : new Color(0f, 0f, 0f, 0f);
		public void SetTexture(string n, Texture value) => m_Textures[n] = value;
		public Texture GetTexture(string n) => m_Textures.TryGetValue(n, out var t) ? t : null;
		public void SetFloat(string n, float value) => m_Floats[n] = value;
		public void SetFloat(int id, float value) => SetFloat(Shader.NameOf(id), value);
		public float GetFloat(string n) => m_Floats.TryGetValue(n, out var f) ? f : 0f;
		public void SetInt(string n, int value) => m_Floats[n] = value;
		public void SetVector(string n, Vector4 value) => m_Vectors[n] = value;
	}

	public sealed class Mesh : Object
	{
		readonly List<Vector3> m_Vertices = new List<Vector3>();
		readonly List<Vector3> m_Normals = new List<Vector3>();
		readonly List<Color> m_Colors = new List<Color>();
		readonly List<Vector2>[] m_UVs = { new List<Vector2>(), new List<Vector2>() };
		readonly List<List<int>> m_SubMeshes = new List<List<int>> { new List<int>() };

		internal override Object CloneObject()
		{
			var m = new Mesh();
			m.m_Vertices.AddRange(m_Vertices); m.m_Normals.AddRange(m_Normals); m.m_Colors.AddRange(m_Colors);
			for (int i = 0; i < m_UVs.Length; i++) m.m_UVs[i].AddRange(m_UVs[i]);
			m.m_SubMeshes.Clear();
			foreach (var s in m_SubMeshes) m.m_SubMeshes.Add(new List<int>(s));
			return m;
		}

		// a model's mesh that is not here (Resources' blank placeholder): no data for the game, and the shape of
		// a unit box around the object's origin (faces wound outwards) for a collider given it
		internal bool m_IsPlaceholder;
		internal static readonly Vector3[] s_BoxVertices = new Vector3[8];
		internal static readonly List<int> s_BoxTriangles = new List<int>();
		static Mesh()
		{
			for (int i = 0; i < 8; i++) s_BoxVertices[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
			int[][] faces = { new[] { 0, 2, 6, 4 }, new[] { 1, 3, 7, 5 }, new[] { 0, 1, 5, 4 }, new[] { 2, 3, 7, 6 }, new[] { 0, 1, 3, 2 }, new[] { 4, 5, 7, 6 } };
			foreach (int[] f in faces)
			{
				Vector3 a = s_BoxVertices[f[0]], c = s_BoxVertices[f[2]];
				bool outwards = Vector3.Dot(Vector3.Cross(s_BoxVertices[f[1]] - a, c - a), a + c) > 0f;
				s_BoxTriangles.AddRange(outwards ? new[] { f[0], f[1], f[2], f[0], f[2], f[3] } : new[] { f[0], f[2], f[1], f[0], f[3], f[2] });
			}
		}

		public int vertexCount => m_Vertices.Count;
		public void Clear()
		{
			m_Vertices.Clear(); m_Normals.Clear(); m_Colors.Clear();
			foreach (var uv in m_UVs) uv.Clear();
			m_SubMeshes.Clear(); m_SubMeshes.Add(new List<int>());
		}

		public Vector3[] vertices { get => m_Vertices.ToArray(); set { m_Vertices.Clear(); m_Vertices.AddRange(value); } }
		/// <summary>
		/// Normals, colours and UVs are kept at whatever length they are given here, while Unity
		/// rejects an array whose length differs from the vertex count with an error.
		/// </summary>
		public Vector3[] normals { get => m_Normals.ToArray(); set { m_Normals.Clear(); m_Normals.AddRange(value); } }
		public Color[] colors { get => m_Colors.ToArray(); set { m_Colors.Clear(); m_Colors.AddRange(value); } }
		public Vector2[] uv { get => m_UVs[0].ToArray(); set => SetUVs(0, new List<Vector2>(value)); }
		public Vector2[] uv2 { get => m_UVs[1].ToArray(); set => SetUVs(1, new List<Vector2>(value)); }
		/// <summary>
		/// Triangle indices are stored unchecked here, by this setter and by SetTriangles alike,
		/// while Unity refuses indices that point past the vertex array and logs an error.
		/// </summary>
		public int[] triangles
		{
			get { var all = new List<int>(); foreach (var s in m_SubMeshes) all.AddRange(s); return all.ToArray(); }
			set { m_SubMeshes.Clear(); m_SubMeshes.Add(new List<int>(value)); }
		}

		public void SetVertices(List<Vector3> inVertices) { m_Vertices.Clear(); m_Vertices.AddRange(inVertices); }
		public void GetVertices(List<Vector3> vertices) { vertices.Clear(); vertices.AddRange(m_Vertices); }
		public void SetNormals(List<Vector3> inNormals) { m_Normals.Clear(); m_Normals.AddRange(inNormals); }
		public void GetNormals(List<Vector3> normals) { normals.Clear(); normals.AddRange(m_Normals); }
		public void SetColors(List<Color> inColors) { m_Colors.Clear(); m_Colors.AddRange(inColors); }
		// channels 0 and 1 (uv, uv2) are the ones the game fills
		public void SetUVs(int channel, List<Vector2> uvs) { var l = m_UVs[channel]; l.Clear(); l.AddRange(uvs); }
		public void GetUVs(int channel, List<Vector2> uvs) { uvs.Clear(); uvs.AddRange(m_UVs[channel]); }
		public void SetTriangles(List<int> triangles, int submesh)
		{
			while (m_SubMeshes.Count <= submesh) m_SubMeshes.Add(new List<int>());
			m_SubMeshes[submesh] = new List<int>(triangles);
		}
		public void GetTriangles(List<int> triangles, int submesh) { triangles.Clear(); triangles.AddRange(m_SubMeshes[submesh]); }
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool m_Owned;
		public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Owned = false; } }
		// the first read makes the filter's own copy, as Unity does
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null) { m_Mesh = new Mesh(); m_Owned = true; }
				else if (!m_Owned) { string n = m_Mesh.name; m_Mesh = (Mesh)m_Mesh.CloneObject(); m_Mesh.name = n + " Instance"; m_Owned = true; }
				return m_Mesh;
			}
			set { m_Mesh = value; m_Owned = true; }
		}
		internal override void AfterCopy() => m_Owned = false;
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Owned;
		public bool enabled { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;
		public int sortingOrder { get; set; }
		public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Owned = false; } }
		// reading material(s) gives this renderer its own copies, as Unity does
		public Material material { get { Own(); return m_Materials.Length > 0 ? m_Materials[0] : null; } set { sharedMaterial = value; m_Owned = true; } }
		public Material[] materials { get { Own(); return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); m_Owned = true; } }
		internal override void AfterCopy() => m_Owned = false;
		void Own()
		{
			if (m_Owned) return;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) { var c = new Material(m_Materials[i]); c.name = m_Materials[i].name + " (Instance)"; m_Materials[i] = c; }
			if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) };
			m_Owned = true;
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public enum ShadowQuality { Disable, HardOnly, All }
	public enum ShadowResolution { Low, Medium, High, VeryHigh }

	public static class QualitySettings
	{
		public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
		public static int shadowCascades { get; set; } = 2;
		public static float shadowDistance { get; set; } = 150f;
		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogDensity { get; set; } = 0.01f;
		public static float reflectionIntensity { get; set; } = 1f;
		public static float ambientIntensity { get; set; } = 1f;
		public static Color ambientSkyColor { get; set; } = Color.gray;
		public static Color ambientEquatorColor { get; set; } = Color.gray;
		public static Color ambientGroundColor { get; set; } = Color.gray;
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
