// Stand-in for Unity's Object: names, Instantiate (copies a GameObject with its children, components and
// their serialized field values, remapping references inside the copy), Destroy/DestroyImmediate and
// Unity's "== null" for destroyed objects; does not load assets or track native memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		int m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextId);
		internal bool m_Destroyed;
		internal bool m_DestroyPending;
		string m_Name = "";

		public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
		public int GetInstanceID() => m_InstanceID;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object exists) => !IsNull(exists);
		public override bool Equals(object other) => other is Object o ? this == o : (other == null && IsNull(this));
		public override int GetHashCode() => m_InstanceID;

		// ---- Instantiate ----
		public static Object Instantiate(Object original) => CloneAny(original, null, false, null);
		public static Object Instantiate(Object original, Transform parent) => CloneAny(original, parent, false, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => CloneAny(original, parent, instantiateInWorldSpace, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => CloneAny(original, null, true, (position, rotation));
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => CloneAny(original, parent, true, (position, rotation));
		public static T Instantiate<T>(T original) where T : Object => (T)CloneAny(original, null, false, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)CloneAny(original, parent, false, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)CloneAny(original, parent, worldPositionStays, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)CloneAny(original, null, true, (position, rotation));
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)CloneAny(original, parent, true, (position, rotation));

		static Object CloneAny(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? pose)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = GameObject.CloneHierarchy(srcGo, map);
			clone.name = srcGo.name + "(Clone)";
			foreach (var pair in map) CopySerializedFields(pair.Key, pair.Value, map);
			Transform t = clone.transform;
			if (pose.HasValue)
			{
				if (parent != null) t.SetParent(parent, true);
				t.position = pose.Value.Item1;
				t.rotation = pose.Value.Item2;
			}
			else if (parent != null) t.SetParent(parent, worldPositionStays);
			clone.AfterClone(map);
			return original is GameObject ? clone : map[original];
		}

		// Copy of a non-hierarchy object (Material, Mesh, ScriptableObject...).
		internal virtual Object CloneObject()
		{
			var copy = (Object)Activator.CreateInstance(GetType(), true);
			CopySerializedFields(this, copy, null);
			return copy;
		}

		// Unity's serialization rule: public or [SerializeField], not static/readonly/[NonSerialized].
		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_FieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> s_CopyCache = new Dictionary<Type, FieldInfo[]>();

		// Serialized fields of a plain [Serializable] class or struct (base classes included).
		internal static FieldInfo[] SerializedFields(Type type)
		{
			lock (s_FieldCache)
			{
				if (s_FieldCache.TryGetValue(type, out var fs)) return fs;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (IsSerializedField(f)) list.Add(f);
				fs = list.ToArray();
				s_FieldCache[type] = fs;
				return fs;
			}
		}

		// Fields Instantiate copies on an Object: the serialized ones of game classes, and every
		// writable field the stand-ins' own classes keep (their state is what Unity would serialize).
		static FieldInfo[] CopiedFields(Type type)
		{
			lock (s_CopyCache)
			{
				if (s_CopyCache.TryGetValue(type, out var fs)) return fs;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				{
					bool engine = IsStandIn(t);
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (engine ? !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) : IsSerializedField(f)) list.Add(f);
				}
				fs = list.ToArray();
				s_CopyCache[type] = fs;
				return fs;
			}
		}

		static readonly HashSet<string> s_StandIns = new HashSet<string> { "UnityEngine", "TextMeshPro" };
		static bool IsStandIn(Type t) => s_StandIns.Contains(t.Assembly.GetName().Name);

		internal static void CopySerializedFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			if (src is Transform || src is GameObject) return;
			foreach (var f in CopiedFields(src.GetType()))
			{
				object v = CopyValue(f.GetValue(src), map, 0, out bool skip);
				if (!skip) f.SetValue(dst, v);
			}
		}

		// Copies one serialized value; skip = the type is one Unity does not serialize (the copy keeps its own).
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth, out bool skip)
		{
			skip = false;
			// A null value is copied as null whatever its type, whereas Unity's serializer fills a
			// null field of a plain [Serializable] class type with a new instance holding default
			// values.
			if (v == null) return null;
			if (v is Object uo) return map != null && map.TryGetValue(uo, out var m) ? m : uo;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (depth > 10) { skip = true; return null; }
			if (v is Array arr)
			{
				Type et = t.GetElementType();
				if (et.IsPrimitive || et.IsEnum || et == typeof(string)) return arr.Clone();
				var na = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++) { object e = CopyValue(arr.GetValue(i), map, depth + 1, out bool s); if (!s) na.SetValue(e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var src = (IList)v;
				var nl = (IList)Activator.CreateInstance(t, src.Count);
				foreach (object e in src) { object c = CopyValue(e, map, depth + 1, out bool s); nl.Add(s ? null : c); }
				return nl;
			}
			if (t.IsValueType)
			{
				if (t.Namespace == "UnityEngine" || t.GetCustomAttribute<SerializableAttribute>() == null) return v;
				object boxed = v;
				foreach (var f in SerializedFields(t)) { object c = CopyValue(f.GetValue(v), map, depth + 1, out bool s); if (!s) f.SetValue(boxed, c); }
				return boxed;
			}
			if (t.GetCustomAttribute<SerializableAttribute>() != null && !(v is Delegate) && !(v is IDictionary)
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object copy = Activator.CreateInstance(t, true);
				foreach (var f in SerializedFields(t)) { object c = CopyValue(f.GetValue(v), map, depth + 1, out bool s); if (!s) f.SetValue(copy, c); }
				return copy;
			}
			skip = true;
			return null;
		}

		// ---- Destroy ----
		// the object goes at the end of the frame, as in Unity
		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj.m_DestroyPending) return;
			obj.m_DestroyPending = true;
			HeadlessPlayer.QueueDestroy(obj);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}
		internal virtual void DestroyNow() { m_Destroyed = true; }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child object here marks its root to survive scene loads, whereas Unity's
			// DontDestroyOnLoad works only on root objects and components on them.
			if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}
	}
}
