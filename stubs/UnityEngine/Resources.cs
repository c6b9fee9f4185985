// Stand-in for Unity's Resources: Load<TextAsset> reads <Application.dataPath>/Resources/<path> with a
// text extension (.json, .txt, ...); art (Sprite, Texture2D, Material, Mesh, AudioClip, a prefab
// GameObject) is a blank placeholder named after the path, the same object for the same path (a mesh is
// empty, and a collider given it has a unit box's shape). A prefab's component that the game computes with
// may have its designer values in <path>.<Component>.json (the component's serialized fields, as
// JsonUtility reads them), applied when the placeholder supplies it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<(string, Type), Object> s_Placeholders = new Dictionary<(string, Type), Object>();

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object)) return LoadText(path);
			lock (s_Placeholders)
			{
				if (s_Placeholders.TryGetValue((path, systemTypeInstance), out var o) && o) return o;
				o = Placeholder(systemTypeInstance, Path.GetFileName(path));
				if (o is GameObject prefab) prefab.m_PrefabPath = path;
				if (o != null) s_Placeholders[(path, systemTypeInstance)] = o;
				return o;
			}
		}

		internal static TextAsset LoadText(string path)
		{
			string baseName = Path.Combine(Application.dataPath, "Resources", path);
			foreach (string ext in s_TextExtensions)
			{
				string file = baseName + ext;
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		static Object Placeholder(Type type, string name)
		{
			Object o;
			if (type == typeof(Sprite)) { var sprite = new Sprite(); sprite.texture.name = name; o = sprite; }
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D();
			else if (type == typeof(Material)) o = new Material();
			else if (type == typeof(Mesh)) o = new Mesh { m_IsPlaceholder = true };
			else if (type == typeof(AudioClip)) o = new AudioClip();
			else if (type == typeof(GameObject)) { var go = GameObject.CreateAsset(name); go.m_IsPlaceholder = true; o = go; }
			else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) o = ScriptableObject.CreateInstance(type);
			else return null;
			o.name = name;
			return o;
		}
	}
}
