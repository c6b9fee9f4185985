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
	// a prefab's own parts: one instance a type within each prefab, none shared with the scene or other prefabs
	static Dictionary<Type, Component> prefabInstances;
	static readonly List<GameObject> created = new List<GameObject>();
	// the placeholder being given a component: what its fields get comes alive with it, not with the scene
	static GameObject host;
	// the placeholder is a world object's prefab (not a UI one)
	static bool worldPrefab;
	static int assetCount;
	// the object whose fields are being filled: what they get is made as its child, as a scene holds parts
	static GameObject owner;
	static readonly HashSet<Type> building = new HashSet<Type>();
	// objects that hold a part of the scene (a component and what it is wired with): asked for a game
	// component they lack, they have none; only a blank prefab (a GameObject field, a loaded one, a copy) takes one
	static readonly HashSet<GameObject> parts = new HashSet<GameObject>();
	// the kinds of the parts that sit on a world prefab's root object beside its kind: they tell nothing of its kind
	static readonly HashSet<Type> rootParts = new HashSet<Type>();
	// the kinds of world prefabs: those the scene's prefab fields name (prefabTerrainRock, the designer's table)
	// with their parts, and those given so far (the first game component asked of each)
	static List<Type> worldKinds;

	static List<Type> WorldKinds()
	{
		if (worldKinds != null) { return worldKinds; }
		worldKinds = new List<Type>();
		foreach (Type t in GAME.GetTypes())
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.FieldType != typeof(GameObject) || !f.Name.StartsWith("prefab", StringComparison.OrdinalIgnoreCase)) { continue; }
				string key = PrefabKey(f.Name);
				Type kind = PREFAB_KINDS.TryGetValue(key, out string named) ? GAME.GetType(named)
					: Array.Find(GAME.GetTypes(), k => typeof(Component).IsAssignableFrom(k) && !IsUIScript(k) && k.Name.Equals(key, StringComparison.OrdinalIgnoreCase));
				if (kind != null && !worldKinds.Contains(kind)) { worldKinds.Add(kind); }
			}
		}
		// and their own parts (a tree's TerrainTreeStatusController)
		foreach (Type kind in worldKinds.ToArray())
		{
			for (Type t = kind; t != null && t.Assembly == GAME; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f) && f.FieldType.Assembly == GAME && typeof(Component).IsAssignableFrom(f.FieldType) && !IsUIScript(f.FieldType) && !worldKinds.Contains(f.FieldType)) { worldKinds.Add(f.FieldType); }
				}
			}
		}
		return worldKinds;
	}

	// Builds the start scene and registers the static scene that StartManager loads.
	public static StartManager StartGame()
	{
		HeadlessPlayer.RegisterScene(STATIC_SCENE, BuildStaticScene);
		HeadlessPlayer.SupplyPlaceholderComponent = SupplyComponent;
		return (StartManager)BuildScene(typeof(StartManager));
	}

	public static void BuildStaticScene()
	{
		BuildScene(typeof(MainManager));
		// the game view's panel that tells the pointer is over the world: in the scene, though no field names it
		BuildScene(typeof(UIGameClickAllowedPanel));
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
		if ((prefabInstances ?? sceneInstances).TryGetValue(type, out Component existing) && existing != null) { return existing; }
		// a world prefab's part that names the prefab's kind (a creature's controller its Creature) holds the prefab's own
		if (host != null && worldPrefab && host.GetComponents<Component>() is Component[] own && Array.Find(own, c => type.IsInstanceOfType(c)) is Component kind) { return kind; }
		return NewInstance(type, level);
	}

	// One more instance (an element of a designer's list is its own object, not the scene's one instance).
	static Component NewInstance(Type type, int level)
	{
		// a world prefab's own parts sit on its root object: the game asks the prefab's object for them
		// (GetComponent<Player>(), a plant's collider for its TerrainPlant) and moves the object by their transform
		bool onRoot = host != null && worldPrefab && !IsUIScript(type);
		GameObject go = onRoot ? host : level > 2 && type.Name.StartsWith("UI") && !OPEN_PANELS.Contains(type.Name) ? NewClosedObject(type.Name) : NewObject(type.Name);
		if (!onRoot) { parts.Add(go); }
		Component c = go.AddComponent(type);
		if (onRoot) { rootParts.Add(type); }
		if (!(prefabInstances ?? sceneInstances).ContainsKey(type)) { (prefabInstances ?? sceneInstances)[type] = c; }
		FillPart(c, type, level + 1);
		return c;
	}

	// the held panels that the game never opens: open in the scene (the top bar's temperature slot)
	static readonly HashSet<string> OPEN_PANELS = new HashSet<string> { "UITopSlotTemperaturePanelScript" };

	static void FillPart(Component c, Type type, int level)
	{
		GameObject outer = owner;
		owner = c.gameObject;
		building.Add(type);
		try { Fill(c, 0, level); if (SCENE_DATA.TryGetValue(type.Name, out string sceneJson)) { JsonUtility.FromJsonOverwrite(sceneJson, c); } }
		finally { building.Remove(type); owner = outer; }
	}

	// A blank placeholder (each object the scene builder makes is one) asked for a component gets it:
	// an engine one blank, a game one wired the way the scene's are.
	static Component SupplyComponent(GameObject go, Type type)
	{
		if (type.Assembly != GAME) { return type.IsAbstract ? null : AsInPrefab(go.AddComponent(type)); }
		if (parts.Contains(go) || (!IsUIScript(type) && IsOtherKind(go, type))) { return null; }
		// a cover's listener sits only beside its cover controller (a battlement's, a fence's, which Init wires): another hit
		// collider (a plant, a creature, a turret) has none
		if (type.Name == "BuildComponentCoverListener" && !Array.Exists(go.GetComponents<Component>(), c => c.GetType().Name == "BuildComponentCoverController")) { return null; }
		// an item model's status listener is added by its container when the item is a combat target (TrySetupCombatLayer), never held
		if (type.Name == "StatusControllerHitListener" && Array.Exists(go.GetComponents<Component>(), c => c.GetType().Name == "ItemHitListener")) { return null; }
		// a world object with its kind and colliders, asked by a ray's hit (on it or a child collider) for another
		// world object's kind (a plant for a TerrainRock, a tree for a BuildComponentPre), has none
		bool hasKind = Array.Exists(go.GetComponents<Component>(), c => c.GetType().Assembly == GAME);
		if (hasKind && WorldKinds().Exists(k => type.IsAssignableFrom(k)) && go.GetComponentsInChildren<Collider>(true).Length > 0) { return null; }
		if (!hasKind && !IsUIScript(type) && !WorldKinds().Contains(type)) { worldKinds.Add(type); }
		type = KindNamed(type, go.name);
		if (type == null) { return null; }
		GameObject outer = host;
		bool outerWorld = worldPrefab;
		Dictionary<Type, Component> outerParts = prefabInstances;
		host = go;
		worldPrefab = !IsUIScript(type);
		if (outer == null) { prefabInstances = new Dictionary<Type, Component>(); }
		try
		{
			Component c = go.AddComponent(type);
			if (!prefabInstances.ContainsKey(type)) { prefabInstances[type] = c; }
			FillPart(c, type, 2);
			// a plant's colliders lie on the plants' own layer
			if (type.Name == "TerrainPlant") { foreach (Collider collider in go.GetComponentsInChildren<Collider>(true)) { collider.gameObject.layer = PLANT_LAYER; } }
			return c;
		}
		finally { host = outer; worldPrefab = outerWorld; prefabInstances = outerParts; }
	}

	// An engine part as a scene or prefab holds it: a renderer has its (blank) material, a mesh collider its
	// (blank) mesh, the placeholder that Resources gives for art.
	static Component AsInPrefab(Component c)
	{
		if (c is Renderer r && r.sharedMaterial == null) { r.sharedMaterial = (Material)ValueFor(typeof(Material), 0, 0, c.gameObject.name); }
		if (c is MeshCollider m && m.sharedMesh == null && !templates.Contains(c.gameObject) && !(host != null && templates.Contains(host))) { m.sharedMesh = Resources.Load<Mesh>(c.gameObject.name); }
		return c;
	}

	// the plants' layer: no project settings name one (Settings names none), so a user layer of its own
	static readonly int PLANT_LAYER = LayerMask.NameToLayer("PlantLayer");

	// a prefab that a scene's field holds is an asset in Unity, out of the world: here it is a blank object of
	// the scene, so its colliders keep no shape (a ray never meets the prefab itself)
	static readonly HashSet<GameObject> templates = new HashSet<GameObject>();

	// A placeholder is named after the field that holds it, and a prefab named after a kind holds that kind
	// (prefabListComponent holds a UIShowListComponent where the game asks for its base UIShowComponentBase).
	static Type KindNamed(Type type, string name)
	{
		string key = PrefabKey(name);
		if (PREFAB_KINDS.TryGetValue(key, out string kind) && GAME.GetType(kind) is Type k && type.IsAssignableFrom(k)) { return k; }
		Type named = key.Length < 3 ? null : Array.Find(GAME.GetTypes(), t => type.IsAssignableFrom(t) && !t.IsAbstract && t != type
			&& t.Name.EndsWith(key, StringComparison.OrdinalIgnoreCase));
		return named ?? (type.IsAbstract ? null : type);
	}

	static string PrefabKey(string name)
	{
		string key = name.Replace("(Clone)", "").Trim();
		return key.StartsWith("prefab", StringComparison.OrdinalIgnoreCase) ? key.Substring("prefab".Length) : key;
	}

	// The kinds of the building prefabs that BuildWallManager's fields (and the build JSON) hold: the designer's
	// choice, which their names don't tell.
	static readonly Dictionary<string, string> PREFAB_KINDS = new Dictionary<string, string>
	{
		{ "Floor00BC", "BuildComponentFoundation" }, { "Floor00BCPre", "BuildComponentPreFoundation" },
		{ "Wall00BC", "BuildComponentWall" }, { "Wall00BCPre", "BuildComponentPreWall" },
		{ "Wall00WFBC", "BuildComponentWindowFrame" }, { "Wall00WFBCPre", "BuildComponentPreWindowFrame" },
		{ "Wall00DFBC", "BuildComponentDoorFrame" }, { "Wall00DFBCPre", "BuildComponentPreDoorFrame" },
		{ "RoofBC", "BuildComponentRoof" }, { "RoofBCPre", "BuildComponentPreRoof" },
		{ "PowerCableBC", "BuildComponentPowerCable" }, { "PowerCableBCPre", "BuildComponentPrePowerCable" },
		// the stairs' prefabs are named Wall...: their items are stairs
		{ "WallStraight00FreeBC", "BuildComponentStair" }, { "WallStraight00FreeBCPre", "BuildComponentPreStair" },
		{ "WallStraight00FullBC", "BuildComponentStair" }, { "WallStraight00FullBCPre", "BuildComponentPreStair" },
		{ "WallRight00FullBC", "BuildComponentStair" }, { "WallRight00FullBCPre", "BuildComponentPreStair" },
		{ "WallLeft00FullBC", "BuildComponentStair" }, { "WallLeft00FullBCPre", "BuildComponentPreStair" },
		{ "ChimneyBC", "BuildComponentChimney" }, { "ChimneyBCPre", "BuildComponentPreChimney" },
		// the fences' and battlements' blueprints that their JSON names
		{ "fence_wood_pre", "BuildComponentPreFence" }, { "fencedoor_wood_pre", "BuildComponentPreFenceDoor" },
		{ "battlement_wood_pre", "BuildComponentPreBattlement" },
	};

	// A world prefab is one kind: asked for a narrower kind, or another kind of the same family (a deep drill of a
	// workbench's blueprint, both blueprints), than the one it holds or its name tells, it has none.
	static bool IsOtherKind(GameObject go, Type type)
	{
		string key = PrefabKey(go.name);
		List<Type> kinds = new List<Type>();
		foreach (Component c in go.GetComponents<Component>()) { if (c.GetType().Assembly == GAME && !rootParts.Contains(c.GetType())) { kinds.Add(c.GetType()); } }
		if (PREFAB_KINDS.TryGetValue(key, out string kind) && GAME.GetType(kind) is Type k) { kinds.Add(k); }
		else if (key.Length >= 3) { kinds.AddRange(Array.FindAll(GAME.GetTypes(), t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.Name.EndsWith(key, StringComparison.OrdinalIgnoreCase))); }
		if (kinds.Exists(t => type.IsAssignableFrom(t))) { return false; }
		return kinds.Exists(t => t.IsAssignableFrom(type) || SameFamily(t, type));
	}

	static bool SameFamily(Type a, Type b)
	{
		for (Type t = a.BaseType; t != null && t.Assembly == GAME; t = t.BaseType) { if (t.IsAssignableFrom(b)) { return true; } }
		return false;
	}

	static GameObject NewClosedObject(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		HeadlessPlayer.MarkPlaceholder(go);
		if (owner != null) { go.transform.SetParent(owner.transform, false); }
		return go;
	}

	static GameObject NewObject(string name)
	{
		GameObject go = new GameObject(name);
		HeadlessPlayer.MarkPlaceholder(go);
		if (owner != null) { go.transform.SetParent(owner.transform, false); }
		if (host != null) { return go; }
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
				if (!IsSerialized(f) || IsMadeFromPrefab(t, f) || IsBlankFootprintPart(t, f)) { continue; }
				object current = f.GetValue(target);
				// a designer's layer mask (the layers a raycast sees) sees every layer: no project settings name them; the plants' layer is
				// LAYERMASK_PLANTS alone and stays out of the combat masks (the game adds LAYERMASK_PLANTS to them where shots meet plants)
				// and of the build, roof and colonist-command masks (a plant before a block would turn the pointed block to the air in front of it)
				if (current is LayerMask mask && mask.value == 0) { f.SetValue(target, (LayerMask)(f.Name == "LAYERMASK_PLANTS" ? 1 << PLANT_LAYER : f.Name.StartsWith("LAYERMASK_COMBAT") || f.Name.StartsWith("LAYERMASK_PLAYER_BUILD") || f.Name == "LAYERMASK_PLAYER_ROOF" || f.Name == "LAYERMASK_PLAYER_NPC_COMMAND" ? ~(1 << PLANT_LAYER) : ~0)); continue; }
				// a component the script made with new has no object (Unity counts it null): the field is one
				// the scene sets, public or not
				bool detached = current is Component part && part.gameObject == null;
				if (!detached && (current is UnityEngine.Object uo ? uo != null : current != null))
				{
					if (!(current is UnityEngine.Object) && PrefabData(target.GetType(), f.Name) is string own) { f.SetValue(target, JsonUtility.FromJson(own, f.FieldType)); continue; }
					if (depth < 4 && IsSerializableData(f.FieldType)) { Fill(current, depth + 1, level); }
					// the scene's list stands in place of the script's empty initial one
					if (!(current is IList items) || items.Count > 0) { continue; }
					current = null;
				}
				if (!detached && IsRuntimeField(f, level)) { continue; }
				// the designer's data of a world prefab's kind (a blueprint's footprint): as its prefab holds it
				if (PrefabData(target.GetType(), f.Name) is string json) { f.SetValue(target, JsonUtility.FromJson(json, f.FieldType)); continue; }
				if (DESIGNER_KEYS.TryGetValue(t.Name + "." + f.Name, out string[] keys)) { f.SetValue(target, new List<string>(keys)); continue; }
				if (DESIGNER_POINTS.TryGetValue(t.Name + "." + f.Name, out Vector3Int[] points)) { f.SetValue(target, points.Clone()); continue; }
				if (DESIGNER_COLORS.TryGetValue(t.Name + "." + f.Name, out Color32[] colors)) { f.SetValue(target, new List<Color32>(colors)); continue; }
				if (t.Name + "." + f.Name == ZONE_TILE_MESH) { f.SetValue(target, ZoneTileQuad()); continue; }
				int length = DESIGNER_LIST_LENGTHS.TryGetValue(t.Name + "." + f.Name, out int designerLength) ? designerLength : DESIGNER_LIST_LENGTH;
				object value = IsOwnPanel(target, f.FieldType) ? NewInstance(f.FieldType, level) : OnHolder(target, f, level) ?? ValueFor(f.FieldType, depth, level, f.Name, length);
				if (value != null) { f.SetValue(target, value); }
				// a menu that its holder is moved into (the settings window's in-game and main menus) is an object of its own, beside the holder
				if (value is Transform menu && f.Name.EndsWith("Menu")) { menu.SetParent(owner.transform.parent, false); }
				if (value is MeshCollider top && Array.IndexOf(FLOOR_COLLIDERS, t.Name + "." + f.Name) >= 0) { top.sharedMesh = ZoneTileQuad(1f); }
				if (value is Transform point && host != null && Array.Find(host.GetComponents<Component>(), c => DESIGNER_AIM_POINTS.ContainsKey(c.GetType().Name + "." + t.Name + "." + f.Name)) is Component aimed) { point.localPosition = DESIGNER_AIM_POINTS[aimed.GetType().Name + "." + t.Name + "." + f.Name]; }
				if (value is Component panel && DESIGNER_VALUES.TryGetValue(t.Name + "." + f.Name, out var designer)) { SetDesignerValue(panel, designer.field, designer.value); }
				if (value is Transform content && f.Name.StartsWith("Content") && DESIGNER_LEADING_CHILDREN.TryGetValue(t.Name, out int leading))
				{
					for (int i = 0; i < leading; i++) { NewObject("Header").transform.SetParent(content, false); }
				}
			}
		}
	}

	// A blueprint prefab's footprint (TerrainBlockBuildInfo) is the designer's drawing of that one prefab: a blank one
	// takes its own block, makes no joints (a blank connector would be of no kind, which no rule accepts), and a
	// piece of a building or a fence (a floor, wall, roof, fence, battlement, cable) has no block where a
	// colonist uses it.
	static bool IsBlankFootprintPart(Type data, FieldInfo f)
	{
		if (data.Name != "TerrainBlockBuildInfo" || host == null) { return false; }
		Component blueprint = Array.Find(host.GetComponents<Component>(), c => c.GetType().Name.StartsWith("BuildComponentPre"));
		if (blueprint == null) { return false; }
		return f.Name.EndsWith("ConnectorInfos") || (IsShell(blueprint.GetType()) && f.Name.Contains("NpcJob"));
	}

	static bool IsShell(Type blueprint)
	{
		bool shell = false;
		for (Type b = blueprint; b != null; b = b.BaseType)
		{
			shell |= Array.Exists(new[] { "BuildComponentPreConstruction", "BuildComponentPreFence", "BuildComponentPreBattlement", "BuildComponentPrePowerCable", "BuildComponentPreStair" }, b.Name.StartsWith);
		}
		return shell;
	}

	// A world prefab's engine parts (a collider, a mesh filter...) sit on the object of the part that holds them,
	// as the game asks a hit collider's object for it (TerrainPlant, ItemHitListener); a part with several
	// fields of one type (a tree's trunk and leafs colliders) holds each on its own child object, and a list of
	// them is the holder's own one. The game's hit listeners sit on the prefab's collider objects (a hit's
	// collider is asked for its listener): one on each, none without colliders.
	static object OnHolder(object target, FieldInfo f, int level)
	{
		if (host == null || !worldPrefab || !(target is Component holder)) { return null; }
		Type element = ElementType(f.FieldType);
		bool list = element != f.FieldType;
		if (element.Assembly == GAME && list && element.Name.EndsWith("HitListener") && typeof(Component).IsAssignableFrom(element) && !element.IsAbstract)
		{
			IList listeners = f.FieldType.IsArray ? (IList)new List<Component>() : (IList)Activator.CreateInstance(f.FieldType);
			// a building's colliders are its model's, which no field names: a blank building, and its blueprint, has one (a unit
			// box), so a click finds it (its status controller's listener)
			if (holder.GetType().Name.StartsWith("BuildComponentStatusController") && host.GetComponentsInChildren<Collider>(true).Length == 0) { AsInPrefab(host.AddComponent<MeshCollider>()); }
			foreach (Collider collider in host.GetComponentsInChildren<Collider>(true))
			{
				Component listener = collider.gameObject.AddComponent(element);
				FillPart(listener, element, level);
				listeners.Add(listener);
			}
			if (!f.FieldType.IsArray) { return listeners; }
			Array array = Array.CreateInstance(element, listeners.Count);
			listeners.CopyTo(array, 0);
			return array;
		}
		if (element.Assembly == GAME || !typeof(Component).IsAssignableFrom(element) || element == typeof(Transform) || typeof(Transform).IsAssignableFrom(element)) { return null; }
		// Unity's Collider is abstract: a model's collider is the stand-in's one kind, a MeshCollider
		Type concrete = element == typeof(Collider) ? typeof(MeshCollider) : element.IsAbstract ? Array.Find(element.Assembly.GetTypes(), t => element.IsAssignableFrom(t) && !t.IsAbstract) : element;
		if (concrete == null) { return null; }
		if (!list && Array.FindAll(f.DeclaringType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), g => IsSerialized(g) && ElementType(g.FieldType) == element).Length > 1) { return null; }
		Component own = holder.gameObject.GetComponent(concrete) ?? AsInPrefab(holder.gameObject.AddComponent(concrete));
		if (!list) { return own; }
		Array one = Array.CreateInstance(element, 1);
		one.SetValue(own, 0);
		if (f.FieldType.IsArray) { return one; }
		IList items = (IList)Activator.CreateInstance(f.FieldType);
		items.Add(own);
		return items;
	}

	// The designer's values that the game reads and never sets, by holder and field (and a path below it):
	// each of the three ready panels is its own object with its own step; each top-bar button its own kind.
	static readonly Dictionary<string, (string field, string value)> DESIGNER_VALUES = new Dictionary<string, (string, string)>
	{
		{ "UINetworkPanelScript.UINetworkReadyPanelScript", ("Type", "READY_NETWORK") },
		{ "UINewGamePanelScript.UINewGameReadyPanelScript", ("Type", "READY_CREATE") },
		{ "UISaveLoadPanelScript.UISaveLoadReadyPanelScript", ("Type", "READY_LOAD") },
		// the volume sliders run from 0 to 100 (the panel shows Settings.AUDIO_* * 100)
		{ "UISettingsAudioPanelScript.SliderAudioMaster", ("Slider.maxValue", "100") },
		{ "UISettingsAudioPanelScript.SliderAudioMusicMainMenu", ("Slider.maxValue", "100") },
		{ "UISettingsAudioPanelScript.SliderAudioEffects", ("Slider.maxValue", "100") },
		{ "UISettingsAudioPanelScript.SliderAudioAmbient", ("Slider.maxValue", "100") },
		{ "UISettingsAudioPanelScript.SliderAudioMusicIngame", ("Slider.maxValue", "100") },
		// the controls' and graphics' sliders run from 0 to twice their setting's default (a camera angle to 90 degrees, the
		// camera's 90 - angle); the depth of field and night light keep 0 to 1
		{ "UISettingsControlsPanelScript.SliderMoveSpeed", ("Slider.maxValue", "49") },
		{ "UISettingsControlsPanelScript.SliderMouseIntensityRotation", ("Slider.maxValue", "2") },
		{ "UISettingsControlsPanelScript.SliderMouseIntensityZoom", ("Slider.maxValue", "2") },
		{ "UISettingsControlsPanelScript.SliderPlayerCamActionRotationSpeed", ("Slider.maxValue", "60") },
		{ "UISettingsControlsPanelScript.SliderCamAngleMin", ("Slider.maxValue", "90") },
		{ "UISettingsControlsPanelScript.SliderCamAngleMax", ("Slider.maxValue", "90") },
		{ "UISettingsGraphicsPanelScript.SliderShadowPlane", ("Slider.maxValue", "360") },
		{ "UISettingsGraphicsPanelScript.SliderPlantViewRange", ("Slider.maxValue", "300") },
		{ "UISettingsGraphicsPanelScript.SliderGrassViewRange", ("Slider.maxValue", "300") },
		// the top bar's layer and view buttons: one kind each
		{ "UITopActionsPanelScript.UILayerPanelBuild", ("Mode", "BUILD") },
		{ "UITopActionsPanelScript.UIViewPanelBuildHelper", ("Mode", "BUILDHELPER") },
		{ "UITopActionsPanelScript.UIViewPanelNpcAssign", ("Mode", "NPCASSIGN") },
		{ "UITopActionsPanelScript.UIViewPanelTreeTransparent", ("Mode", "TREE_TRANSPARENT") },
	};

	// The designer's data that a world prefab's kind (or a base kind) holds, by kind and field, as JSON: the blueprint footprint of a
	// one-block object (the block it takes and stands on, the block beside it where colonists build and use it,
	// turnable with Q); without it a blank blueprint takes twelve blocks of no connector kind and is never valid.
	// A generator's or a battery's block is a power connector (over the cable below it).
	static readonly Dictionary<string, string> PREFAB_DATA = new Dictionary<string, string>
	{
		{ "BuildComponentPre.TerrainBlockBuildInfo", Footprint(4) },
		// a door stands under a wall's door frame, in the doorway: it blocks no block (the block under it stays walkable,
		// passed by the door's pass mask)
		{ "BuildComponentPreDoor.TerrainBlockBuildInfo", Footprint(8, false) },
		{ "BuildComponentPrePowerGenerator.TerrainBlockBuildInfo", Footprint(6) },
		// an animal cage is walked into: its job spots are the cage's own block (where a lured animal stands), the block in
		// front (its control) and the one beside that (its feed slot), as BuildComponentAnimalCage's TERRAINBLOCK_DO_INDEX_* read them
		{ "BuildComponentPreAnimalCage.TerrainBlockBuildInfo", "{\"IsRotateEnabled\":true,"
			+ "\"TerrainBlockConnectorInfos\":[{\"TerrainBlockConnectorIndex\":{\"x\":0,\"y\":0,\"z\":0},\"ConnectorType\":4}],"
			+ "\"TerrainBlocksNpcBuild\":[{\"x\":0,\"y\":-1,\"z\":-1}],\"TerrainDirectionNpcBuild\":[{\"x\":0,\"y\":0,\"z\":1}],"
			+ "\"TerrainBlocksNpcJob\":[{\"x\":0,\"y\":-1,\"z\":0},{\"x\":0,\"y\":-1,\"z\":-1},{\"x\":1,\"y\":-1,\"z\":-1}],"
			+ "\"TerrainDirectionNpcJob\":[{\"x\":0,\"y\":0,\"z\":-1},{\"x\":0,\"y\":0,\"z\":1},{\"x\":0,\"y\":0,\"z\":1}]}" },
		{ "BuildComponentPrePowerStorage.TerrainBlockBuildInfo", Footprint(6) },
		// a stair climbs one storey (three blocks) in three steps straight ahead, each a block colonists walk on; its top step is
		// the upper floor's block (a stair-top joint, where a floor of that storey would lie): colonists build it from the block in front of its foot
		{ "BuildComponentPreStair.TerrainBlockBuildInfo", "{\"IsRotateEnabled\":true,"
			+ "\"TerrainBlocksWalkable\":[{\"x\":0,\"y\":0,\"z\":0},{\"x\":0,\"y\":1,\"z\":1},{\"x\":0,\"y\":2,\"z\":2}],"
			+ "\"TerrainBlocksBlocked\":[{\"x\":0,\"y\":0,\"z\":0},{\"x\":0,\"y\":1,\"z\":1},{\"x\":0,\"y\":2,\"z\":2}],"
			+ "\"TerrainBlockConnectorInfos\":[{\"TerrainBlockConnectorIndex\":{\"x\":0,\"y\":2,\"z\":2},\"ConnectorType\":21}],"
			+ "\"TerrainBlocksNpcBuild\":[{\"x\":0,\"y\":-1,\"z\":-1}],\"TerrainDirectionNpcBuild\":[{\"x\":0,\"y\":0,\"z\":1}]}" },
		// a cable takes no block: colonists build it from the four blocks beside it
		// a wall stands two blocks high (a roof lies on the storey's top block above it): it takes its block and the one above
		// (its foot joins the floor below: a foundation-to-wall block over the floor's foundation block, which a door frame beside it needs)
		{ "BuildComponentPreWall.TerrainBlockBuildInfo", "{\"DefinedBlockedArea\":[{\"x\":0,\"y\":0,\"z\":0}],\"DefinedConnectorArea\":[{\"x\":0,\"y\":0,\"z\":0}],\"TerrainBlocksWalkable\":[{\"x\":0,\"y\":0,\"z\":0}],"
			+ "\"TerrainBlocksBlocked\":[{\"x\":0,\"y\":0,\"z\":0},{\"x\":0,\"y\":1,\"z\":0}],\"TerrainBlockConnectorInfos\":[{\"TerrainBlockConnectorIndex\":{\"x\":0,\"y\":0,\"z\":0},\"ConnectorType\":2}],"
			+ "\"TerrainBlocksNpcBuild\":[{\"x\":0,\"y\":0,\"z\":0}],\"TerrainDirectionNpcBuild\":[{\"x\":0,\"y\":0,\"z\":0}]}" },
		{ "BuildComponentPreFoundation.TerrainBlockBuildInfo", "{\"DefinedBlockedArea\":[{\"x\":0,\"y\":0,\"z\":0}],\"DefinedConnectorArea\":[{\"x\":0,\"y\":0,\"z\":0}],\"TerrainBlocksWalkable\":[{\"x\":0,\"y\":0,\"z\":0}],"
			+ "\"TerrainBlocksBlocked\":[{\"x\":0,\"y\":0,\"z\":0}],\"TerrainBlockConnectorInfos\":[{\"TerrainBlockConnectorIndex\":{\"x\":0,\"y\":0,\"z\":0},\"ConnectorType\":1}],"
			+ "\"TerrainBlocksNpcBuild\":[{\"x\":0,\"y\":0,\"z\":0}],\"TerrainDirectionNpcBuild\":[{\"x\":0,\"y\":0,\"z\":0}]}" },
		// a door frame is a wall's gap: its joint is the block above the doorway (a door-frame block, which a door under it needs),
		// and colonists walk through the doorway under it; they build it from the doorway's floor or beside it
		{ "BuildComponentPreDoorFrame.TerrainBlockBuildInfo", "{\"IsRotateEnabled\":true,"
			+ "\"TerrainBlockConnectorInfos\":[{\"TerrainBlockConnectorIndex\":{\"x\":0,\"y\":1,\"z\":0},\"ConnectorType\":7}],"
			+ "\"TerrainBlocksNpcBuild\":[{\"x\":0,\"y\":-1,\"z\":0},{\"x\":0,\"y\":-1,\"z\":1},{\"x\":0,\"y\":-1,\"z\":-1},{\"x\":1,\"y\":-1,\"z\":0},{\"x\":-1,\"y\":-1,\"z\":0}],"
			+ "\"TerrainDirectionNpcBuild\":[{\"x\":0,\"y\":0,\"z\":1},{\"x\":0,\"y\":0,\"z\":-1},{\"x\":0,\"y\":0,\"z\":1},{\"x\":-1,\"y\":0,\"z\":0},{\"x\":1,\"y\":0,\"z\":0}]}" },
		// a roof tile's block is a roof connector (a chimney stands beside it); a chimney's block is a chimney connector;
		// each is built from its own block, as a wall is
		{ "BuildComponentPreRoof.TerrainBlockBuildInfo", "{\"TerrainBlocksBlocked\":[{\"x\":0,\"y\":0,\"z\":0}],\"TerrainBlockConnectorInfos\":[{\"TerrainBlockConnectorIndex\":{\"x\":0,\"y\":0,\"z\":0},\"ConnectorType\":9}],"
			+ "\"TerrainBlocksNpcBuild\":[{\"x\":0,\"y\":0,\"z\":0}],\"TerrainDirectionNpcBuild\":[{\"x\":0,\"y\":0,\"z\":0}]}" },
		{ "BuildComponentPreChimney.TerrainBlockBuildInfo", "{\"TerrainBlocksBlocked\":[{\"x\":0,\"y\":0,\"z\":0}],\"TerrainBlockConnectorInfos\":[{\"TerrainBlockConnectorIndex\":{\"x\":0,\"y\":0,\"z\":0},\"ConnectorType\":12}],"
			+ "\"TerrainBlocksNpcBuild\":[{\"x\":0,\"y\":0,\"z\":0}],\"TerrainDirectionNpcBuild\":[{\"x\":0,\"y\":0,\"z\":0}]}" },
		// every roof tile is one plain slope: its front edge the bottom (B), its back edge the top (T), its right and
		// left edges rising and falling along them (SU, SD); the default turns of its parts
		{ "RoofTileSideInfo.RoofTileSideS", "{\"RoofTileSidePartF\":{\"SideTileType\":6,\"RotationType\":180},\"RoofTileSidePartB\":{\"SideTileType\":5,\"RotationType\":0},"
			+ "\"RoofTileSidePartR\":{\"SideTileType\":3,\"RotationType\":270},\"RoofTileSidePartL\":{\"SideTileType\":4,\"RotationType\":90}}" },
		// a battlement takes no block of the footprint: BuildBattlementsManager lists it on its own block and the one below
		{ "BuildComponentPreBattlement.TerrainBlockBuildInfo", "{}" },
		// a fence takes its block (no step: colonists walk round it); its block is a fence joint, which a fence door beside it needs
		{ "BuildComponentPreFence.TerrainBlockBuildInfo", "{\"TerrainBlocksBlocked\":[{\"x\":0,\"y\":0,\"z\":0}],\"TerrainBlockConnectorInfos\":[{\"TerrainBlockConnectorIndex\":{\"x\":0,\"y\":0,\"z\":0},\"ConnectorType\":16}]}" },
		// a fence door hangs in a fence's line on the fence in front of it (turned with Q): it blocks no block, as a door, passed by its pass mask
		{ "BuildComponentPreFenceDoor.TerrainBlockBuildInfo", "{\"IsRotateEnabled\":true,\"TerrainBlockConnectorInfos\":[{\"TerrainBlockConnectorIndex\":{\"x\":0,\"y\":0,\"z\":0},\"ConnectorType\":17}]}" },
		// a fallen tree's trunk lies on the block above its ground block; colonists cut it from the ground in front of it
		{ "TerrainTree.TerrainBlockBuildInfoFallen", "{\"TerrainBlocksBlocked\":[{\"x\":0,\"y\":0,\"z\":0}],\"TerrainBlocksNpcJob\":[{\"x\":0,\"y\":-1,\"z\":-1}],\"TerrainDirectionNpcJob\":[{\"x\":0,\"y\":0,\"z\":1}]}" },
		{ "BuildComponentPrePowerCable.TerrainBlockBuildInfo", "{\"TerrainBlocksNpcBuild\":[{\"x\":1,\"y\":0,\"z\":0},{\"x\":-1,\"y\":0,\"z\":0},{\"x\":0,\"y\":0,\"z\":1},{\"x\":0,\"y\":0,\"z\":-1}],"
			+ "\"TerrainDirectionNpcBuild\":[{\"x\":-1,\"y\":0,\"z\":0},{\"x\":1,\"y\":0,\"z\":0},{\"x\":0,\"y\":0,\"z\":-1},{\"x\":0,\"y\":0,\"z\":1}]}" },
	};

	// an object's kind without a row of its own has its base kind's (a colony stone's is a one-block object's); a
	// piece of a building or a fence has only its own row
	static string PrefabData(Type kind, string field)
	{
		for (Type t = kind; t != null && t.Assembly == GAME; t = IsShell(kind) ? null : t.BaseType) { if (PREFAB_DATA.TryGetValue(t.Name + "." + field, out string json)) { return json; } }
		return null;
	}

	static string Footprint(int connectorType, bool blocked = true)
	{
		return "{\"IsRotateEnabled\":true," + (blocked ? "\"TerrainBlocksBlocked\":[{\"x\":0,\"y\":0,\"z\":0}]," : "")
			+ "\"TerrainBlockConnectorInfos\":[{\"TerrainBlockConnectorIndex\":{\"x\":0,\"y\":0,\"z\":0},\"ConnectorType\":" + connectorType + "}],"
			+ "\"TerrainBlocksNpcBuild\":[{\"x\":0,\"y\":-1,\"z\":-1}],\"TerrainDirectionNpcBuild\":[{\"x\":0,\"y\":0,\"z\":1}],"
			+ "\"TerrainBlocksNpcJob\":[{\"x\":0,\"y\":-1,\"z\":-1}],\"TerrainDirectionNpcJob\":[{\"x\":0,\"y\":0,\"z\":1}]}";
	}

	// The designer's data of a scene part, as JSON over the blank one: the clothes sets; the world page's hill kinds for each map size (the
	// first, the default, has none: a flat map) and the ranges its sliders and a received map's values keep to.
	static readonly Dictionary<string, string> SCENE_DATA = new Dictionary<string, string>
	{
		{ "TerrainMapManager", TerrainPresets() },
		// a clothes set: the shirt (the T slot that NpcMainManager gives its colonists), no garment in its two clothing slots
		// (-1 is none, as its head and shoes have)
		{ "NpcClothesSet", "{\"ItemID0\":-1,\"ItemID1\":15000,\"ItemID2\":-1}" },
	};

	static string TerrainPresets()
	{
		const string HILLS = "[{},"
			+ "{\"HillDensity\":1,\"HillRange\":2,\"HillThicknessIterations\":3,\"HillThicknessFactor\":0.45,\"HillHeight\":1,\"HillHeightFactor\":0.2,\"HillFragmentIterations\":4,\"HillFragmentFactor\":0.5,\"HillEdgeSmoothIterations\":6,\"HillSmoothIterations\":5},"
			+ "{\"HillDensity\":2,\"HillRange\":2,\"HillThicknessIterations\":9,\"HillThicknessFactor\":0.45,\"HillHeight\":2,\"HillHeightFactor\":0.2,\"HillFragmentIterations\":4,\"HillFragmentFactor\":0.5,\"HillEdgeSmoothIterations\":6,\"HillSmoothIterations\":5},"
			+ "{\"HillDensity\":4,\"HillRange\":3,\"HillThicknessIterations\":9,\"HillThicknessFactor\":0.45,\"HillHeight\":3,\"HillHeightFactor\":0.3,\"HillFragmentIterations\":4,\"HillFragmentFactor\":0.5,\"HillEdgeSmoothIterations\":6,\"HillSmoothIterations\":5}]";
		const string BORDERS = "{\"HillDensityBorder\":{\"x\":0,\"y\":10},\"HillRangeBorder\":{\"x\":0,\"y\":10},\"HillThicknessIterationsBorder\":{\"x\":0,\"y\":20},"
			+ "\"HillThicknessFactorBorder\":{\"x\":0,\"y\":1},\"HillHeightBorder\":{\"x\":0,\"y\":7},\"HillHeightFactorBorder\":{\"x\":0,\"y\":1},\"HillFragmentIterationsBorder\":{\"x\":0,\"y\":10},"
			+ "\"HillFragmentFactorBorder\":{\"x\":0,\"y\":1},\"HillEdgeSmoothIterationsBorder\":{\"x\":0,\"y\":10},\"HillSmoothIterationsBorder\":{\"x\":0,\"y\":10},"
			+ "\"CliffDensityBorder\":{\"x\":0,\"y\":30},\"CliffRangeBorder\":{\"x\":0,\"y\":20},\"CliffSmoothIterationsBorder\":{\"x\":0,\"y\":10},"
			+ "\"ResourceChunkDensityBorder\":{\"x\":0,\"y\":30},\"ResourceChunkRangeBorder\":{\"x\":0,\"y\":10},\"ResourceChunkThicknessIterationsBorder\":{\"x\":0,\"y\":5},"
			+ "\"ResourceGroundDensityBorder\":{\"x\":0,\"y\":150},\"ResourceGroundRangeBorder\":{\"x\":0,\"y\":40},\"ResourceGroundThicknessIterationsBorder\":{\"x\":0,\"y\":5},"
			+ "\"ResourceMineralDensityBorder\":{\"x\":0,\"y\":30},\"ResourceMineralRangeBorder\":{\"x\":0,\"y\":10},\"ResourceMineralThicknessIterationsBorder\":{\"x\":0,\"y\":5}}";
		List<string> sizes = new List<string>();
		foreach (string size in new[] { "128", "192", "256", "384" })
		{
			sizes.Add("\"TerrainMapStandardHillInfos" + size + "\":" + HILLS + ",\"TerrainMapValueBorderInfo" + size + "\":" + BORDERS);
		}
		return "{" + string.Join(",", sizes) + "}";
	}

	// The designer's lists that the game reads as they stand: the squad menu has a slot for each of the six squads
	// that AISquadManager gives a player; the lightning strike's sounds are keys of sfx.json.
	// The top bar's colonist and pet sections hold the designer's leading children (a header each) ahead of the rows,
	// which the panels' uiTopIndexMod counts.
	static readonly Dictionary<string, int> DESIGNER_LEADING_CHILDREN = new Dictionary<string, int>
	{
		{ "UITopWorkPanelScript", 1 },
		{ "UITopPetPanelScript", 2 },
	};

	static readonly Dictionary<string, int> DESIGNER_LIST_LENGTHS = new Dictionary<string, int>
	{
		{ "UISquadMenuPanelScript.uiSquadSlots", 6 },
		// the space program's crew seats: every seat must be filled for the launch
		{ "SPNpcsInfo.SPNpcSlots", 2 },
		// the build data's one bed is a single bed: one sleeper's slot (a double bed has two, IsDoubleBed)
		{ "BuildComponentBed.BedSlots", 1 },
	};

	// The designer's points by holder and field: a roof side's connector heights (left, middle, right) by side type,
	// from SB on (a bottom edge 0, a top edge 2, one roof height step higher)
	static readonly Dictionary<string, Vector3Int[]> DESIGNER_POINTS = new Dictionary<string, Vector3Int[]>
	{
		{ "BuildRoofManager.SIDETILETYPE_CONNECTORPOINTS", new[] { new Vector3Int(0, 0, 0), new Vector3Int(0, 1, 2), new Vector3Int(0, 1, 2), new Vector3Int(2, 1, 0), new Vector3Int(2, 2, 2), new Vector3Int(0, 0, 0) } },
	};

	// The designer's aim points by world prefab's kind, holder and field: a turret's muzzle at its gun's height, as its eye (turrets.json's AimPosition), so its
	// shots and view pass over what lies on the ground (an item, a downed colonist) to a raider's feet
	static readonly Dictionary<string, Vector3> DESIGNER_AIM_POINTS = new Dictionary<string, Vector3>
	{
		{ "BuildComponentTurret.TBulletOutput.TransformOutput", new Vector3(0f, 1.5f, 0f) },
	};

	// A zone tile's mesh (the roof zone over a room's walls, which the mouse points at to lay a roof) is the designer's
	// one flat 1 x 1 quad, centred on the block's bottom middle, facing up.
	const string ZONE_TILE_MESH = "MeshPlanesInfoZoneTile.MeshTop";
	// a floor's collider, and its blueprint's, is its block's top face (the floor object stands on its block's bottom middle), where the
	// mouse points at an upper floor (a battlement's drag along its edge) and at a floor's blueprint (its panel)
	static readonly string[] FLOOR_COLLIDERS = { "BuildComponentFoundation.Collider", "BuildComponentPreFoundation.Collider" };

	static Mesh ZoneTileQuad(float y = 0f)
	{
		Mesh quad = new Mesh { name = "ZoneTileQuad" };
		quad.vertices = new[] { new Vector3(-0.5f, y, -0.5f), new Vector3(-0.5f, y, 0.5f), new Vector3(0.5f, y, 0.5f), new Vector3(0.5f, y, -0.5f) };
		quad.normals = new[] { Vector3.up, Vector3.up, Vector3.up, Vector3.up };
		quad.uv = new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
		quad.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		return quad;
	}

	// The designer's palettes: the colonists' hair colours (black, browns, blond, red, grey), opaque
	static readonly Color32[] HAIR_COLORS = { new Color32(30, 25, 20, 255), new Color32(85, 55, 35, 255), new Color32(140, 95, 55, 255),
		new Color32(220, 190, 120, 255), new Color32(170, 70, 35, 255), new Color32(150, 150, 150, 255) };
	static readonly Dictionary<string, Color32[]> DESIGNER_COLORS = new Dictionary<string, Color32[]>
	{
		{ "NpcCustomizationManager.HairColorsDefault", HAIR_COLORS },
		{ "NpcCustomizationManager.HairColors", HAIR_COLORS },
	};

	static readonly Dictionary<string, string[]> DESIGNER_KEYS = new Dictionary<string, string[]>
	{
		{ "LightningStrikeManager.AudioClipKeysLightningStrike", new[] { "au_lightning_strike00" } },
	};

	// Sets the field or property at a dotted path below the object (an enum by name, a number by value).
	static void SetDesignerValue(object target, string path, string value)
	{
		const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		string[] names = path.Split('.');
		for (int i = 0; i < names.Length - 1; i++)
		{
			target = target.GetType().GetField(names[i], ANY)?.GetValue(target) ?? target.GetType().GetProperty(names[i], ANY).GetValue(target);
		}
		FieldInfo field = target.GetType().GetField(names[names.Length - 1], ANY);
		PropertyInfo property = field == null ? target.GetType().GetProperty(names[names.Length - 1], ANY) : null;
		Type type = field?.FieldType ?? property.PropertyType;
		object converted = type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		if (field != null) { field.SetValue(target, converted); } else { property.SetValue(target, converted); }
	}

	// A UI panel that a panel holds, or a data container inside a panel holds (a statistics section's title row), is that
	// holder's own object, unless a manager (a scene part that is not a UI script) holds that kind too: then all share the
	// scene's one instance; a panel that holds one of the panels it is part of holds that one.
	static HashSet<Type> managerHeldPanels;

	static bool IsOwnPanel(object holder, Type type)
	{
		bool inPanel = IsUIScript(holder.GetType()) || !(holder is Component) && owner != null && Array.Exists(owner.GetComponents<Component>(), c => IsUIScript(c.GetType()));
		if (!inPanel || !IsUIScript(type) || type.IsAbstract || building.Contains(type)) { return false; }
		if (managerHeldPanels == null)
		{
			managerHeldPanels = new HashSet<Type>();
			HashSet<Type> seen = new HashSet<Type>();
			Queue<Type> managers = new Queue<Type>(new[] { typeof(MainManager), typeof(StartManager) });
			while (managers.Count > 0)
			{
				Type m = managers.Dequeue();
				if (!seen.Add(m)) { continue; }
				for (Type b = m; b != null && b.Assembly == GAME; b = b.BaseType)
				{
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Type e = ElementType(f.FieldType);
						if (IsUIScript(e)) { managerHeldPanels.Add(e); }
						else if (e.Assembly == GAME && typeof(Component).IsAssignableFrom(e)) { managers.Enqueue(e); }
					}
				}
			}
		}
		return !managerHeldPanels.Contains(type);
	}

	// A list of the game's components that the game makes from its holder's prefab (prefabScienceSlot makes
	// the UIWSScienceSlotPanelScript elements of its list; prefabUIDictionary, past its UI prefix, the
	// UIItemProductionDictionaryPanelScript ones) is the game's own: the scene leaves it empty.
	static bool IsMadeFromPrefab(Type holder, FieldInfo list)
	{
		Type element = ElementType(list.FieldType);
		if (element == list.FieldType || element.Assembly != GAME) { return false; }
		return Array.Exists(holder.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), f => f.FieldType == typeof(GameObject) && f.Name.StartsWith("prefab", StringComparison.OrdinalIgnoreCase)
			&& f.Name.Length > 6 && element.Name.IndexOf(f.Name.Substring(f.Name.Length > 8 && f.Name.StartsWith("prefabUI") ? 8 : 6), StringComparison.OrdinalIgnoreCase) >= 0);
	}

	// A public component or GameObject field (or list of them) without [SerializeField] holds the game's runtime
	// state and starts empty, except: the root's and the managers' own single fields (level 1 and 2: their parts
	// in the scene), a UI script (part of the scene's canvas, while world objects come from prefabs at run
	// time) and an engine control's public fields (its inspector's); on a world object's prefab a UI script
	// too is runtime state. Art (a material, a sprite...) is the
	// designer's, public or not.
	static bool IsRuntimeField(FieldInfo f, int level)
	{
		Type element = ElementType(f.FieldType);
		// on a world object's prefab a public list of plain data without [SerializeField] (a creature's traits, a
		// nest's slots) is runtime state too: the game adds to it
		if (worldPrefab && element != f.FieldType && !IsSceneObject(element) && !f.IsDefined(typeof(SerializeField)) && f.DeclaringType.Assembly == GAME) { return true; }
		if (!IsSceneObject(element) || f.IsDefined(typeof(SerializeField)) || f.DeclaringType.Assembly != GAME) { return false; }
		// a bone that a prefab's serializable data names (an item holder's Transform) is the designer's
		if (f.FieldType == typeof(Transform) && !typeof(Component).IsAssignableFrom(f.DeclaringType)) { return false; }
		// a world object's prefab holds no part of the scene's canvas: the game links its UI at run time; its data's
		// references to the game's objects (a bed slot's sleeper) the game sets at run time too
		if (worldPrefab && (IsUIScript(element) || element.Assembly == GAME && !typeof(Component).IsAssignableFrom(f.DeclaringType))) { return true; }
		return !IsUIScript(f.FieldType) && !(level <= 2 && element == f.FieldType);
	}

	// A designer's list in a scene (presets, colours, prefabs, art) is never empty where the game picks from it
	// by index (presets by choice, one panel per skill type...): each such list gets as many blank elements as
	// the game's kinds that index them (11 skill types, the most), each its own object. Lists of plain values
	// are the game's own numbers and start empty.
	const int DESIGNER_LIST_LENGTH = 12;

	static bool IsDesignerElement(Type t)
	{
		if (t.IsPrimitive || t.IsEnum || t == typeof(string) || building.Contains(t)) { return false; }
		if (typeof(UnityEngine.Object).IsAssignableFrom(t)) { return !t.IsAbstract; }
		// data the game makes only from a part (a particle system's sub-systems, made from its particle systems) is none of the designer's
		return t.IsValueType ? t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false)
			: IsSerializableData(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
	}

	static object ElementFor(Type t, int depth, int level)
	{
		if (t.IsValueType) { return Activator.CreateInstance(t); }
		return ValueFor(t, typeof(Component).IsAssignableFrom(t) ? -1 : depth + 1, level);
	}

	static bool IsUIScript(Type t)
	{
		return t.Assembly == GAME && typeof(Component).IsAssignableFrom(t) && t.Name.StartsWith("UI");
	}

	static Type ElementType(Type t)
	{
		if (t.IsArray) { return t.GetElementType(); }
		return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t;
	}

	static bool IsSceneObject(Type t)
	{
		return typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || t == typeof(UnityEngine.Object);
	}

	static bool IsSerializableData(Type t)
	{
		return t.IsClass && t != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsArray
			&& !typeof(IList).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
	}

	static object ValueFor(Type type, int depth, int level, string name = null, int length = DESIGNER_LIST_LENGTH)
	{
		if (type == typeof(string)) { return ""; }
		if (type.IsArray)
		{
			if (type.GetArrayRank() != 1) { return null; }
			Array array = Array.CreateInstance(type.GetElementType(), IsDesignerElement(type.GetElementType()) ? length : 0);
			for (int i = 0; i < array.Length; i++) { array.SetValue(ElementFor(type.GetElementType(), depth, level), i); }
			return array;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			IList list = (IList)Activator.CreateInstance(type);
			Type element = type.GetGenericArguments()[0];
			for (int i = 0; IsDesignerElement(element) && i < length; i++) { list.Add(ElementFor(element, depth, level)); }
			return list;
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			if (type.Assembly == GAME) { return type.IsAbstract ? null : depth < 0 ? NewInstance(type, level) : GetSceneInstance(type, level); }
			// an engine control's parts (an input field's text, a graphic) are engine placeholders too; an
			// abstract engine type gets the first concrete one of its kind
			Type concrete = type.IsAbstract ? Array.Find(type.Assembly.GetTypes(), t => type.IsAssignableFrom(t) && !t.IsAbstract) : type;
			if (concrete == null || building.Contains(concrete)) { return null; }
			GameObject placeholder = NewObject(concrete.Name);
			parts.Add(placeholder);
			if (concrete == typeof(Transform)) { return placeholder.transform; }
			Component part = placeholder.GetComponent(concrete) ?? AsInPrefab(placeholder.AddComponent(concrete));
			FillPart(part, concrete, level);
			return part;
		}
		if (type == typeof(GameObject))
		{
			GameObject blank = NewObject(name ?? "GameObject");
			if (host != null) { parts.Add(blank); } else { templates.Add(blank); }
			return blank;
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			// each asset of a scene is its own file with its own name
			if (type.IsAbstract) { return null; }
			UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
			asset.name = (name ?? type.Name) + "_" + (++assetCount);
			return asset;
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
