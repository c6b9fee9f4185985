// Stand-in for Unity's GameObject, Component and Behaviour: component lists, activation (Awake/OnEnable/
// OnDisable fired as in Unity), tag and layer values, lookups and destruction; no scene files, no editor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// every live object in creation order; each knows its node, so a destroy removes it at once
		internal static readonly LinkedList<GameObject> s_All = new LinkedList<GameObject>();
		LinkedListNode<GameObject> m_AllNode;
		bool m_Destroying;
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		internal bool m_IsAsset;
		internal bool m_IsPlaceholder;
		// the Resources path of a placeholder prefab: <path>.<Component>.json there holds that component's designer values
		internal string m_PrefabPath;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
			m_Transform = (Transform)NewComponent(rect ? typeof(RectTransform) : typeof(Transform));
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			m_AllNode = s_All.AddLast(this);
			if (components != null) foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		// a prefab-like object outside every scene: it gets no messages, its copies are live
		internal static GameObject CreateAsset(string name)
		{
			var go = new GameObject(name);
			s_All.Remove(go.m_AllNode);
			go.m_IsAsset = true;
			return go;
		}

		public GameObject gameObject => this;
		public Transform transform => m_Transform;
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => !m_Destroyed && !m_IsAsset && m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Any int is kept. Unity rejects a layer outside 0 to 31 with a logged error.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here. Unity throws for a tag that is not defined in the project's
		/// tag list.
		/// </summary>
		public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }

		/// <summary>
		/// On a destroyed object this only stores the flag, because RefreshActivation returns at
		/// once. Unity throws MissingReferenceException there.
		/// </summary>
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			RefreshActivation(this);
		}

		// Fires Awake/OnEnable or OnDisable on the components whose active state now differs.
		internal static void RefreshActivation(GameObject go)
		{
			if (go.m_Destroyed || MonoBehaviour.s_SuppressMessages > 0) return;
			bool active = go.activeInHierarchy;
			foreach (var c in go.m_Components.ToArray()) UpdateComponent(c, active);
			if (!active) MonoBehaviour.StopCoroutinesOf(go);
			foreach (var child in go.m_Transform.m_Children.ToArray()) if (child.gameObject.m_ActiveSelf) RefreshActivation(child.gameObject);
		}

		static void UpdateComponent(Component c, bool active)
		{
			GameObject go = c.m_GameObject;
			if (c.m_Destroyed || go == null) return;
			if (active)
			{
				if (!go.activeInHierarchy) return;
				if (!c.m_Awoken) { c.m_Awoken = true; (c as MonoBehaviour)?.SendAwake(); }
				if (c is Behaviour b && b.m_Enabled && !c.m_EnableCalled && go.activeInHierarchy && !c.m_Destroyed) { c.m_EnableCalled = true; (c as MonoBehaviour)?.SendMessageNamed(MonoBehaviour.Msg.OnEnable); }
			}
			else if (c.m_EnableCalled)
			{
				c.m_EnableCalled = false;
				(c as MonoBehaviour)?.SendMessageNamed(MonoBehaviour.Msg.OnDisable);
			}
		}

		Component NewComponent(Type type)
		{
			var prev = Component.s_Constructing;
			Component.s_Constructing = this;
			try { return (Component)Activator.CreateInstance(type, true); }
			catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			finally { Component.s_Constructing = prev; }
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		/// <summary>
		/// RequireComponent is honoured below, but DisallowMultipleComponent is not checked. A
		/// second copy of such a component is therefore added where Unity would refuse it.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			if (m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
			{
				if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransform((RectTransform)NewComponent(typeof(RectTransform)));
				return m_Transform;
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			Component c = NewComponent(componentType);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (MonoBehaviour.s_SuppressMessages == 0 && activeInHierarchy) UpdateComponent(c, true);
			return c;
		}

		void ReplaceTransform(RectTransform rt)
		{
			Transform old = m_Transform;
			rt.m_GameObject = this;
			rt.m_Parent = old.m_Parent;
			rt.CopyLocalFrom(old);
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			rt.m_Children.AddRange(old.m_Children);
			foreach (var ch in rt.m_Children) ch.m_Parent = rt;
			old.m_Children.Clear();
			m_Components[m_Components.IndexOf(old)] = rt;
			m_Transform = rt;
			old.m_Destroyed = true;
		}

		/// <summary>
		/// On a destroyed object these return null, because DestroyNow marks every component
		/// destroyed and Supply declines. Unity throws MissingReferenceException instead.
		/// </summary>
		public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t; return (T)(object)Supply(typeof(T)); }
		public Component GetComponent(Type type) { foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c; return Supply(type); }

		// A blank placeholder (a prefab that Resources or a scene gave without content, or a copy of one) holds
		// what the game asks of it: the host's hook adds and wires the component, then its messages run.
		Component Supply(Type type)
		{
			if (!m_IsPlaceholder || m_Destroyed || HeadlessPlayer.SupplyPlaceholderComponent == null || !typeof(Component).IsAssignableFrom(type)) return null;
			Component c;
			MonoBehaviour.s_SuppressMessages++;
			try
			{
				c = HeadlessPlayer.SupplyPlaceholderComponent(this, type);
				if (c != null && m_PrefabPath != null) JsonUtility.FromJsonOverwrite(Resources.LoadText(m_PrefabPath + "." + c.GetType().Name)?.text, c);
			}
			finally { MonoBehaviour.s_SuppressMessages--; }
			if (c != null && activeInHierarchy) RefreshActivation(this);
			return c;
		}
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) l.Add(t); return l.ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy) return default;
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (var ch in m_Transform.m_Children) { T r = ch.gameObject.GetComponentInChildren<T>(includeInactive); if (r != null) return r; }
			return default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); CollectInChildren(l, includeInactive); return l.ToArray(); }
		void CollectInChildren<T>(List<T> l, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) l.Add(t);
			foreach (var ch in m_Transform.m_Children) ch.gameObject.CollectInChildren(l, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				if (t.gameObject.activeInHierarchy) { T r = t.gameObject.GetComponent<T>(); if (r != null) return r; }
			return default;
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			m_Destroying = true;
			foreach (var c in m_Components.ToArray())
			{
				if (c.m_EnableCalled) { c.m_EnableCalled = false; (c as MonoBehaviour)?.SendMessageNamed(MonoBehaviour.Msg.OnDisable); }
			}
			MonoBehaviour.StopCoroutinesOf(this);
			foreach (var c in m_Components.ToArray())
			{
				if (c.m_Awoken && c is MonoBehaviour mb) mb.SendMessageNamed(MonoBehaviour.Msg.OnDestroy);
				c.m_Destroyed = true;
			}
			// the children go after the object's own OnDestroy, as in Unity: a child that it unparents there (the
			// main camera under the player) stays
			foreach (var ch in m_Transform.m_Children.ToArray()) ch.gameObject.DestroyNow();
			m_Transform.m_Children.Clear();
			if (m_Transform.m_Parent != null && !m_Transform.m_Parent.gameObject.m_Destroying) m_Transform.m_Parent.m_Children.Remove(m_Transform);
			m_Transform.m_Parent = null;
			if (m_AllNode.List != null) s_All.Remove(m_AllNode);
			m_Destroyed = true;
		}

		// Instantiate: copies the hierarchy (no messages yet); map holds original -> copy for every object.
		internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			MonoBehaviour.s_SuppressMessages++;
			try { return CloneNode(src, map); }
			finally { MonoBehaviour.s_SuppressMessages--; }
		}
		static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : null);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.m_IsPlaceholder = src.m_IsPlaceholder;
			go.m_PrefabPath = src.m_PrefabPath;
			go.layer = src.layer;
			go.m_Tag = src.m_Tag;
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			go.m_Transform.CopyLocalFrom(src.m_Transform);
			foreach (var c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component nc = go.NewComponent(c.GetType());
				nc.m_GameObject = go;
				if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
				go.m_Components.Add(nc);
				map[c] = nc;
			}
			foreach (var ch in src.m_Transform.m_Children)
			{
				if (ch.gameObject.m_Destroyed) continue;
				GameObject cc = CloneNode(ch.gameObject, map);
				cc.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(cc.m_Transform);
			}
			return go;
		}
		internal void AfterClone(Dictionary<Object, Object> map)
		{
			foreach (var pair in map) if (pair.Value is Component c) c.AfterCopy();
			if (activeInHierarchy) RefreshActivation(this);
		}
	}

	public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

	public class Component : Object
	{
		[ThreadStatic] internal static GameObject s_Constructing;
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_EnableCalled, m_Started;

		// only the component AddComponent makes gets the object; one the script makes with new (in a field
		// initializer, say) has none
		public Component() { m_GameObject = s_Constructing; s_Constructing = null; }

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.m_Transform;
		public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

		// called on each copy once Instantiate has set every field
		internal virtual void AfterCopy() { }

		/// <summary>
		/// No dependency check is made. Unity refuses to remove a component that another
		/// component's RequireComponent needs, but here it is removed.
		/// </summary>
		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			if (this is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			if (m_EnableCalled) { m_EnableCalled = false; (this as MonoBehaviour)?.SendMessageNamed(MonoBehaviour.Msg.OnDisable); }
			if (this is MonoBehaviour mb) { mb.StopAllCoroutines(); if (m_Awoken) mb.SendMessageNamed(MonoBehaviour.Msg.OnDestroy); }
			m_GameObject?.m_Components.Remove(this);
			m_Destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_GameObject == null || m_Destroyed || !m_Awoken || !m_GameObject.activeInHierarchy) return;
				if (value && !m_EnableCalled) { m_EnableCalled = true; (this as MonoBehaviour)?.SendMessageNamed(MonoBehaviour.Msg.OnEnable); }
				else if (!value && m_EnableCalled) { m_EnableCalled = false; (this as MonoBehaviour)?.SendMessageNamed(MonoBehaviour.Msg.OnDisable); }
			}
		}
		public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
	}
}
