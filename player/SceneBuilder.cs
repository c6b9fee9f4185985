// The start's part of Unity's player: it builds the start scene (StartManager) and, when StartManager loads
// "Scenees/StaticScence", that scene's root (MainManager), filling serialized fields as a scene file would.
// It writes no scene files and lists no scene's contents: the fields' types decide what each one gets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SceneBuilder
{
	public const string STATIC_SCENE = "Scenees/StaticScence";

	static readonly Assembly GAME = typeof(MainManager).Assembly;
	static readonly Dictionary<Type, Component> sceneInstances = new Dictionary<Type, Component>();
	static readonly List<GameObject> created = new List<GameObject>();

	// Builds the start scene and registers the static scene that StartManager loads.
	public static StartManager StartGame()
	{
		HeadlessPlayer.RegisterScene(STATIC_SCENE, BuildStaticScene);
		return (StartManager)BuildScene(typeof(StartManager));
	}

	public static void BuildStaticScene()
	{
		BuildScene(typeof(MainManager));
	}

	// Creates the scene's root object, wires it and everything it holds, then activates them all
	// (Awake and OnEnable run after the fields are set, as in Unity).
	static Component BuildScene(Type rootType)
	{
		created.Clear();
		Component root = GetSceneInstance(rootType);
		foreach (GameObject go in created.ToArray()) { go.SetActive(true); }
		created.Clear();
		return root;
	}

	// The root's own fields are the scene's managers, active from the start; the UI panels (the game's UI*
	// scripts) that those hold start closed, as a scene keeps them until the game opens them.
	static Component GetSceneInstance(Type type, int level = 0)
	{
		if (sceneInstances.TryGetValue(type, out Component existing) && existing != null) { return existing; }
		GameObject go = level > 1 && type.Name.StartsWith("UI") ? NewClosedObject(type.Name) : NewObject(type.Name);
		Component c = go.AddComponent(type);
		sceneInstances[type] = c;
		Fill(c, 0, level + 1);
		return c;
	}

	static GameObject NewClosedObject(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static GameObject NewObject(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		created.Add(go);
		return go;
	}

	static bool IsSerialized(FieldInfo f)
	{
		if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) { return false; }
		return f.IsPublic || f.IsDefined(typeof(SerializeField));
	}

	// Gives each serialized field what a scene would: the game's components their one scene instance,
	// engine components, objects and art a blank placeholder, serializable data a new instance.
	static void Fill(object target, int depth, int level)
	{
		for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!IsSerialized(f)) { continue; }
				object current = f.GetValue(target);
				if (current is UnityEngine.Object uo ? uo != null : current != null)
				{
					if (depth < 4 && IsSerializableData(f.FieldType)) { Fill(current, depth + 1, level); }
					continue;
				}
				// A scene assigns objects only where the script asks for them with [SerializeField]; public
				// object fields hold the game's runtime state and start empty.
				if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && !f.IsDefined(typeof(SerializeField))) { continue; }
				object value = ValueFor(f.FieldType, depth, level);
				if (value != null) { f.SetValue(target, value); }
			}
		}
	}

	static bool IsSerializableData(Type t)
	{
		return t.IsClass && t != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsArray
			&& !typeof(IList).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
	}

	static object ValueFor(Type type, int depth, int level)
	{
		if (type == typeof(string)) { return ""; }
		if (type.IsArray) { return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null; }
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) { return Activator.CreateInstance(type); }
		if (typeof(Component).IsAssignableFrom(type))
		{
			if (type.IsAbstract) { return null; }
			if (type.Assembly == GAME) { return GetSceneInstance(type, level); }
			GameObject placeholder = NewObject(type.Name);
			return type == typeof(Transform) ? placeholder.transform : (placeholder.GetComponent(type) ?? placeholder.AddComponent(type));
		}
		if (type == typeof(GameObject)) { return NewObject("GameObject"); }
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			return type.IsAbstract ? null : Activator.CreateInstance(type, true);
		}
		if (depth < 4 && IsSerializableData(type) && !type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
		{
			object data = Activator.CreateInstance(type, true);
			Fill(data, depth + 1, level);
			return data;
		}
		return null;
	}
}
