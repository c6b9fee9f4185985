// Stand-in for Unity's rendering objects (Material, Shader, Mesh, MeshFilter, Renderers, Light,
// QualitySettings, RenderSettings): they keep the values and mesh data the game sets and reads back;
// nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
		internal Shader(string name) { this.name = name; }
		public static Shader Find(string name) => new Shader(name);
		public static int PropertyToID(string name)
		{
			lock (s_Ids)
			{
				if (!s_Ids.TryGetValue(name, out int id)) { id = s_Ids.Count + 1; s_Ids[name] = id; s_Names[id] = name; }
				return id;
			}
		}
		internal static string NameOf(int id) { lock (s_Ids) return s_Names.TryGetValue(id, out var n) ? n : "#" + id; }
		// compiles shader variants on a GPU in Unity; there is none here
		public static void WarmupAllShaders() { }
		public int renderQueue { get; set; } = 2000;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		readonly HashSet<string> m_Keywords = new HashSet<string>();

		internal Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name; renderQueue = source.renderQueue;
			foreach (var p in source.m_Colors) m_Colors[p.Key] = p.Value;
			foreach (var p in source.m_Textures) m_Textures[p.Key] = p.Value;
			foreach (var p in source.m_Floats) m_Floats[p.Key] = p.Value;
			foreach (var p in source.m_Ints) m_Ints[p.Key] = p.Value;
			foreach (var p in source.m_Vectors) m_Vectors[p.Key] = p.Value;
			m_Keywords.UnionWith(source.m_Keywords);
		}
		internal override Object CloneObject() => new Material(this);

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetVector("_MainTex_ST_Offset"); set => SetVector("_MainTex_ST_Offset", value); }
		public Vector2 mainTextureScale { get => m_Vectors.TryGetValue("_MainTex_ST_Scale", out var v) ? (Vector2)v : Vector2.one; set => SetVector("_MainTex_ST_Scale", value); }

		public void SetColor(string n, Color value) => m_Colors[n] = value;
		public void SetColor(int id, Color value) => SetColor(Shader.NameOf(id), value);
		public Color GetColor(string n) => m_Colors.TryGetValue(n, out var c) ? c : new Color(0f, 0f, 0f, 0f);
		public Color GetColor(int id) => GetColor(Shader.NameOf(id));
		public void SetTexture(string n, Texture value) => m_Textures[n] = value;
		public void SetTexture(int id, Texture value) => SetTexture(Shader.NameOf(id), value);
		public Texture GetTexture(string n) => m_Textures.TryGetValue(n, out var t) ? t : null;
		public Texture GetTexture(int id) => GetTexture(Shader.NameOf(id));
		public void SetFloat(string n, float value) => m_Floats[n] = value;
		public void SetFloat(int id, float value) => SetFloat(Shader.NameOf(id), value);
		public float GetFloat(string n) => m_Floats.TryGetValue(n, out var f) ? f : m_Ints.TryGetValue(n, out var i) ? i : 0f;
		public float GetFloat(int id) => GetFloat(Shader.NameOf(id));
		public void SetInt(string n, int value) => m_Ints[n] = value;
		public void SetInt(int id, int value) => SetInt(Shader.NameOf(id), value);
		public int GetInt(string n) => m_Ints.TryGetValue(n, out var i) ? i : (int)GetFloatOnly(n);
		float GetFloatOnly(string n) => m_Floats.TryGetValue(n, out var f) ? f : 0f;
		public int GetInt(int id) => GetInt(Shader.NameOf(id));
		public void SetVector(string n, Vector4 value) => m_Vectors[n] = value;
		public void SetVector(int id, Vector4 value) => SetVector(Shader.NameOf(id), value);
		public Vector4 GetVector(string n) => m_Vectors.TryGetValue(n, out var v) ? v : Vector4.zero;
		public Vector4 GetVector(int id) => GetVector(Shader.NameOf(id));
		public bool HasProperty(string n) => m_Colors.ContainsKey(n) || m_Textures.ContainsKey(n) || m_Floats.ContainsKey(n) || m_Ints.ContainsKey(n) || m_Vectors.ContainsKey(n);
		public bool HasProperty(int id) => HasProperty(Shader.NameOf(id));
		public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
		public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
		public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
	}

	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

	public sealed class Mesh : Object
	{
		readonly List<Vector3> m_Vertices = new List<Vector3>();
		readonly List<Vector3> m_Normals = new List<Vector3>();
		readonly List<Vector4> m_Tangents = new List<Vector4>();
		readonly List<Color> m_Colors = new List<Color>();
		readonly List<Vector4>[] m_UVs = { new List<Vector4>(), new List<Vector4>(), new List<Vector4>(), new List<Vector4>() };
		readonly List<List<int>> m_SubMeshes = new List<List<int>> { new List<int>() };
		Bounds m_Bounds;

		public Mesh() { }
		internal override Object CloneObject()
		{
			var m = new Mesh();
			m.m_Vertices.AddRange(m_Vertices); m.m_Normals.AddRange(m_Normals); m.m_Tangents.AddRange(m_Tangents); m.m_Colors.AddRange(m_Colors);
			for (int i = 0; i < m_UVs.Length; i++) m.m_UVs[i].AddRange(m_UVs[i]);
			m.m_SubMeshes.Clear();
			foreach (var s in m_SubMeshes) m.m_SubMeshes.Add(new List<int>(s));
			m.m_Bounds = m_Bounds;
			return m;
		}

		public int vertexCount => m_Vertices.Count;
		public int subMeshCount { get => m_SubMeshes.Count; set { while (m_SubMeshes.Count < value) m_SubMeshes.Add(new List<int>()); while (m_SubMeshes.Count > Math.Max(1, value)) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1); } }
		public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }
		public Rendering.IndexFormat indexFormat { get; set; }

		public void Clear() => Clear(true);
		public void Clear(bool keepVertexLayout)
		{
			m_Vertices.Clear(); m_Normals.Clear(); m_Tangents.Clear(); m_Colors.Clear();
			foreach (var uv in m_UVs) uv.Clear();
			m_SubMeshes.Clear(); m_SubMeshes.Add(new List<int>());
			m_Bounds = new Bounds();
		}

		public Vector3[] vertices { get => m_Vertices.ToArray(); set { m_Vertices.Clear(); m_Vertices.AddRange(value); RecalculateBounds(); } }
		public Vector3[] normals { get => m_Normals.ToArray(); set { m_Normals.Clear(); m_Normals.AddRange(value); } }
		public Vector4[] tangents { get => m_Tangents.ToArray(); set { m_Tangents.Clear(); m_Tangents.AddRange(value); } }
		public Color[] colors { get => m_Colors.ToArray(); set { m_Colors.Clear(); m_Colors.AddRange(value); } }
		public Color32[] colors32 { get { var r = new Color32[m_Colors.Count]; for (int i = 0; i < r.Length; i++) r[i] = m_Colors[i]; return r; } set { m_Colors.Clear(); foreach (var c in value) m_Colors.Add(c); } }
		public Vector2[] uv { get => UV2(0); set => SetUV2(0, value); }
		public Vector2[] uv2 { get => UV2(1); set => SetUV2(1, value); }
		public Vector2[] uv3 { get => UV2(2); set => SetUV2(2, value); }
		public Vector2[] uv4 { get => UV2(3); set => SetUV2(3, value); }
		Vector2[] UV2(int ch) { var l = m_UVs[ch]; var r = new Vector2[l.Count]; for (int i = 0; i < r.Length; i++) r[i] = l[i]; return r; }
		void SetUV2(int ch, IList<Vector2> v) { var l = m_UVs[ch]; l.Clear(); foreach (var x in v) l.Add(x); }
		public int[] triangles
		{
			get { var all = new List<int>(); foreach (var s in m_SubMeshes) all.AddRange(s); return all.ToArray(); }
			set { m_SubMeshes.Clear(); m_SubMeshes.Add(new List<int>(value)); RecalculateBounds(); }
		}

		public void SetVertices(List<Vector3> inVertices) { m_Vertices.Clear(); m_Vertices.AddRange(inVertices); RecalculateBounds(); }
		public void SetVertices(Vector3[] inVertices) { m_Vertices.Clear(); m_Vertices.AddRange(inVertices); RecalculateBounds(); }
		public void GetVertices(List<Vector3> vertices) { vertices.Clear(); vertices.AddRange(m_Vertices); }
		public void SetNormals(List<Vector3> inNormals) { m_Normals.Clear(); m_Normals.AddRange(inNormals); }
		public void SetNormals(Vector3[] inNormals) { m_Normals.Clear(); m_Normals.AddRange(inNormals); }
		public void GetNormals(List<Vector3> normals) { normals.Clear(); normals.AddRange(m_Normals); }
		public void SetColors(List<Color> inColors) { m_Colors.Clear(); m_Colors.AddRange(inColors); }
		public void SetColors(Color[] inColors) { m_Colors.Clear(); m_Colors.AddRange(inColors); }
		public void SetColors(List<Color32> inColors) { m_Colors.Clear(); foreach (var c in inColors) m_Colors.Add(c); }
		public void GetColors(List<Color> colors) { colors.Clear(); colors.AddRange(m_Colors); }
		public void SetUVs(int channel, List<Vector2> uvs) => SetUV2(channel, uvs);
		public void SetUVs(int channel, Vector2[] uvs) => SetUV2(channel, uvs);
		public void SetUVs(int channel, List<Vector3> uvs) { var l = m_UVs[channel]; l.Clear(); foreach (var x in uvs) l.Add(x); }
		public void SetUVs(int channel, List<Vector4> uvs) { var l = m_UVs[channel]; l.Clear(); l.AddRange(uvs); }
		public void GetUVs(int channel, List<Vector2> uvs) { uvs.Clear(); foreach (var x in m_UVs[channel]) uvs.Add(x); }
		public void GetUVs(int channel, List<Vector3> uvs) { uvs.Clear(); foreach (var x in m_UVs[channel]) uvs.Add(x); }
		public void GetUVs(int channel, List<Vector4> uvs) { uvs.Clear(); uvs.AddRange(m_UVs[channel]); }
		public void SetTriangles(List<int> triangles, int submesh) => SetTriangles(triangles, submesh, true);
		public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds)
		{
			if (submesh >= m_SubMeshes.Count) subMeshCount = submesh + 1;
			m_SubMeshes[submesh] = new List<int>(triangles);
			if (calculateBounds) RecalculateBounds();
		}
		public void SetTriangles(int[] triangles, int submesh) => SetTriangles(new List<int>(triangles), submesh, true);
		public void SetIndices(List<int> indices, MeshTopology topology, int submesh) => SetTriangles(indices, submesh, true);
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) => SetTriangles(new List<int>(indices), submesh, true);
		public void GetTriangles(List<int> triangles, int submesh) { triangles.Clear(); triangles.AddRange(m_SubMeshes[submesh]); }
		public int[] GetTriangles(int submesh) => m_SubMeshes[submesh].ToArray();
		public int[] GetIndices(int submesh) => m_SubMeshes[submesh].ToArray();

		public void RecalculateBounds()
		{
			if (m_Vertices.Count == 0) { m_Bounds = new Bounds(); return; }
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (var v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			var b = new Bounds(); b.SetMinMax(min, max); m_Bounds = b;
		}
		// area-weighted face normals summed at each vertex
		public void RecalculateNormals()
		{
			var n = new Vector3[m_Vertices.Count];
			foreach (var s in m_SubMeshes)
				for (int i = 0; i + 2 < s.Count; i += 3)
				{
					Vector3 f = Vector3.Cross(m_Vertices[s[i + 1]] - m_Vertices[s[i]], m_Vertices[s[i + 2]] - m_Vertices[s[i]]);
					n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
				}
			m_Normals.Clear();
			foreach (var v in n) m_Normals.Add(v.normalized);
		}
		// tangents serve the GPU's normal mapping only; they are left as the game set them
		public void RecalculateTangents() { }
		public void MarkDynamic() { }
		public void UploadMeshData(bool markNoLongerReadable) { }
		public void Optimize() { }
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
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Owned = false; } }
		public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); m_Owned = false; } }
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
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
	}
	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];
		public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, value); }
		public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
		public Vector3 GetPosition(int index) => m_Positions[index];
		public void SetPositions(Vector3[] positions) => m_Positions = (Vector3[])positions.Clone();
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public bool useWorldSpace { get; set; } = true;
	}

	public enum LightType { Spot, Directional, Point, Area }
	public enum LightShadows { None, Hard, Soft }

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public LightShadows shadows { get; set; }
		public float shadowStrength { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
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

	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogDensity { get; set; } = 0.01f;
		public static float reflectionIntensity { get; set; } = 1f;
		public static AmbientMode ambientMode { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
		public static Color ambientSkyColor { get; set; } = Color.gray;
		public static Color ambientEquatorColor { get; set; } = Color.gray;
		public static Color ambientGroundColor { get; set; } = Color.gray;
		public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	public enum IndexFormat { UInt16, UInt32 }
}
