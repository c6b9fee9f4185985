// Stand-in for Unity's SceneManager and Scene: a scene is the builder the host registered under its name
// (HeadlessPlayer.RegisterScene); loads run at the start of the next frame. No scene files.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene : IEquatable<Scene>
	{
		internal int m_Handle;
		internal Scene(int handle) { m_Handle = handle; }
		/// <summary>
		/// Handles here are 1-based positions in the list of every scene ever loaded, and 0 is the
		/// invalid scene; Unity hands out other handle values, so only equality of handles carries
		/// over.
		/// </summary>
		SceneManager.Data D => m_Handle > 0 && m_Handle <= SceneManager.s_Data.Count ? SceneManager.s_Data[m_Handle - 1] : null;
		public int handle => m_Handle;
		public string name => D?.name;
		public string path => D?.path;
		public bool isLoaded => D != null && D.loaded;
		public bool IsValid() => D != null;
		public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
		public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
		public bool Equals(Scene o) => m_Handle == o.m_Handle;
		public override bool Equals(object o) => o is Scene s && Equals(s);
		public override int GetHashCode() => m_Handle;
	}

	public static class SceneManager
	{
		internal sealed class Data { public string name, path; public bool loaded; }
		internal static readonly List<Data> s_Data = new List<Data> { new Data { name = "Main", path = "Main", loaded = true } };
		static Scene s_Active = new Scene(1);

		public static Scene GetActiveScene() => s_Active;
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.IsValid() || !scene.isLoaded) throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
			s_Active = scene;
			return true;
		}
		// matches the scene's name or its path, as Unity does
		public static Scene GetSceneByName(string name)
		{
			for (int i = 0; i < s_Data.Count; i++) if (s_Data[i].loaded && (s_Data[i].name == name || s_Data[i].path == name)) return new Scene(i + 1);
			return new Scene(0);
		}
		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!HeadlessPlayer.HasScene(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			var op = new AsyncOperation { m_Progress = 0.1f };
			HeadlessPlayer.QueueSceneLoad(sceneName, op, mode);
			return op;
		}

		// runs the registered builder; the objects it makes belong to the new scene
		internal static void LoadNow(string path, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in new List<GameObject>(GameObject.s_All))
					if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroyOnLoad) go.DestroyNow();
				foreach (var d in s_Data) d.loaded = false;
			}
			int slash = path.LastIndexOf('/');
			var data = new Data { name = slash >= 0 ? path.Substring(slash + 1) : path, path = path, loaded = true };
			s_Data.Add(data);
			var scene = new Scene(s_Data.Count);
			Scene previous = s_Active;
			s_Active = scene;
			try { HeadlessPlayer.BuildScene(path); }
			finally { if (mode == LoadSceneMode.Additive) s_Active = previous; }
		}
	}
}
