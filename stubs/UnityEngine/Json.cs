// Stand-in for Unity's JsonUtility, on System.Text.Json: Unity's rules (public and [SerializeField] fields
// of [Serializable] types, nested classes, arrays and List<T>, enums as numbers; no properties, no
// dictionaries, no polymorphism; FromJson keeps field initialisers for keys the JSON lacks, and creates
// a nested [Serializable] class that is left null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const int MaxDepth = 10;

		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			Type t = obj.GetType();
			if (t.IsPrimitive || t.IsEnum || obj is string || t.IsArray || obj is IList) return "{}";
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true }))
				WriteObject(w, obj, t, 0);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (type == null) throw new ArgumentNullException(nameof(type));
			if (type.IsAbstract || type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsArray || typeof(IList).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			if (typeof(Object).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			object obj = New(type);
			using (var doc = Parse(json)) obj = ReadInto(doc.RootElement, obj, type, 0);
			return obj;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
			Type t = objectToOverwrite.GetType();
			if (t.IsValueType) throw new ArgumentException("Cannot overwrite a value type: it is passed by value.");
			using (var doc = Parse(json)) ReadInto(doc.RootElement, objectToOverwrite, t, 0);
		}

		static JsonDocument Parse(string json)
		{
			try { return JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip, MaxDepth = 256 }); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}

		// ---- which fields and types Unity serializes ----
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] Fields(Type type)
		{
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out var fs)) return fs;
				var chain = new List<Type>();
				for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object) && t != typeof(Component)
					&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
				var list = new List<FieldInfo>();
				foreach (Type t in chain)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Object.IsSerializedField(f) && IsSerializableType(f.FieldType, true)) list.Add(f);
				fs = list.ToArray();
				s_Fields[type] = fs;
				return fs;
			}
		}

		static bool IsSerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
			if (IsEngineValue(t)) return true;
			if (t.IsGenericTypeDefinition || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}
		static bool IsEngineValue(Type t) => t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Vector2Int) || t == typeof(Vector3Int)
			|| t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Color32) || t == typeof(Rect) || t == typeof(Bounds) || t == typeof(LayerMask) || t == typeof(Matrix4x4);

		// ---- writing ----
		static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
		{
			w.WriteStartObject();
			if (obj != null)
				foreach (var f in Fields(t))
				{
					w.WritePropertyName(f.Name);
					WriteValue(w, f.GetValue(obj), f.FieldType, depth);
				}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
			if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
			if (t.IsPrimitive) { WritePrimitive(w, v); return; }
			if (typeof(Object).IsAssignableFrom(t))
			{
				w.WriteStartObject();
				w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0);
				w.WriteEndObject();
				return;
			}
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				w.WriteStartArray();
				if (v != null) foreach (object e in (IList)v) WriteValue(w, e, et, depth + 1);
				w.WriteEndArray();
				return;
			}
			if (t == typeof(Rect))
			{
				var r = (Rect)v;
				w.WriteStartObject();
				w.WriteString("serializedVersion", "2");
				w.WritePropertyName("x"); WriteFloat(w, r.x); w.WritePropertyName("y"); WriteFloat(w, r.y);
				w.WritePropertyName("width"); WriteFloat(w, r.width); w.WritePropertyName("height"); WriteFloat(w, r.height);
				w.WriteEndObject();
				return;
			}
			if (t == typeof(LayerMask))
			{
				w.WriteStartObject();
				w.WriteString("serializedVersion", "2");
				w.WriteNumber("m_Bits", (uint)((LayerMask)v).value);
				w.WriteEndObject();
				return;
			}
			if (depth >= MaxDepth) { w.WriteStartObject(); w.WriteEndObject(); return; }
			if (v == null && !t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				v = Activator.CreateInstance(t, true);
			WriteObject(w, v, t, depth + 1);
		}

		static void WritePrimitive(Utf8JsonWriter w, object v)
		{
			switch (v)
			{
				case bool b: w.WriteBooleanValue(b); break;
				case float f: WriteFloat(w, f); break;
				case double d: if (double.IsFinite(d)) w.WriteNumberValue(d); else w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture)); break;
				case char c: w.WriteNumberValue((int)c); break;
				case ulong ul: w.WriteNumberValue(ul); break;
				default: w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); break;
			}
		}
		static void WriteFloat(Utf8JsonWriter w, float f)
		{
			if (float.IsFinite(f)) w.WriteNumberValue(f);
			else w.WriteStringValue(f.ToString(CultureInfo.InvariantCulture));
		}

		// ---- reading ----
		static object ReadInto(JsonElement e, object obj, Type t, int depth)
		{
			if (e.ValueKind != JsonValueKind.Object) return obj;
			if (t == typeof(Rect))
			{
				var r = (Rect)obj;
				foreach (var p in e.EnumerateObject())
					switch (p.Name) { case "x": r.x = (float)Num(p.Value, r.x); break; case "y": r.y = (float)Num(p.Value, r.y); break; case "width": r.width = (float)Num(p.Value, r.width); break; case "height": r.height = (float)Num(p.Value, r.height); break; }
				return r;
			}
			if (t == typeof(LayerMask))
			{
				var m = (LayerMask)obj;
				if (e.TryGetProperty("m_Bits", out var bits)) m.value = (int)(long)Num(bits, m.value);
				return m;
			}
			foreach (var f in Fields(t))
			{
				if (!e.TryGetProperty(f.Name, out var pv)) { CreateMissing(obj, f, depth); continue; }
				object cur = f.GetValue(obj);
				if (TryRead(pv, f.FieldType, cur, depth, out object nv)) f.SetValue(obj, nv);
			}
			return obj;
		}

		// Unity's serializer holds no null for a nested [Serializable] class: one the JSON lacks is created
		// (its own nested classes too, to the depth limit).
		static void CreateMissing(object obj, FieldInfo f, int depth)
		{
			Type ft = f.FieldType;
			if (depth >= MaxDepth || ft.IsValueType || ft == typeof(string) || ft.IsArray || typeof(IList).IsAssignableFrom(ft) || typeof(Object).IsAssignableFrom(ft) || IsEngineValue(ft)) return;
			if (f.GetValue(obj) != null) return;
			object created = New(ft);
			foreach (var nf in Fields(ft)) CreateMissing(created, nf, depth + 1);
			f.SetValue(obj, created);
		}

		static bool TryRead(JsonElement e, Type t, object current, int depth, out object value)
		{
			value = null;
			try
			{
				if (t == typeof(string))
				{
					if (e.ValueKind == JsonValueKind.String) { value = e.GetString(); return true; }
					if (e.ValueKind == JsonValueKind.Number || e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) { value = e.GetRawText(); return true; }
					return false;
				}
				if (t == typeof(bool))
				{
					if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) { value = e.GetBoolean(); return true; }
					if (e.ValueKind == JsonValueKind.Number) { value = e.GetDouble() != 0; return true; }
					return false;
				}
				if (t.IsEnum)
				{
					if (e.ValueKind != JsonValueKind.Number) return false;
					value = Enum.ToObject(t, (long)e.GetDouble());
					return true;
				}
				if (t.IsPrimitive)
				{
					if (e.ValueKind != JsonValueKind.Number && e.ValueKind != JsonValueKind.String) return false;
					double d = Num(e, double.NaN);
					if (e.ValueKind == JsonValueKind.String && double.IsNaN(d) && e.GetString() != "NaN") return false;
					if (t == typeof(float)) value = (float)d;
					else if (t == typeof(double)) value = d;
					else if (t == typeof(long) && e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out long l)) value = l;
					else if (t == typeof(ulong) && e.ValueKind == JsonValueKind.Number && e.TryGetUInt64(out ulong ul)) value = ul;
					else if (t == typeof(char)) value = (char)(long)d;
					else value = Convert.ChangeType((long)d, t, CultureInfo.InvariantCulture);
					return true;
				}
				if (typeof(Object).IsAssignableFrom(t)) return false;
				if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					if (e.ValueKind != JsonValueKind.Array) return false;
					Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
					var items = new List<object>();
					foreach (var item in e.EnumerateArray())
					{
						object fresh = et.IsValueType ? Activator.CreateInstance(et) : null;
						if (!et.IsValueType && !et.IsPrimitive && et != typeof(string) && !typeof(Object).IsAssignableFrom(et)) fresh = New(et);
						items.Add(TryRead(item, et, fresh, depth + 1, out object iv) ? iv : fresh);
					}
					if (t.IsArray)
					{
						var arr = Array.CreateInstance(et, items.Count);
						for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
						value = arr;
					}
					else
					{
						var list = (IList)Activator.CreateInstance(t, items.Count);
						foreach (var it in items) list.Add(it);
						value = list;
					}
					return true;
				}
				if (e.ValueKind != JsonValueKind.Object || depth >= MaxDepth) return false;
				object target = current ?? New(t);
				value = ReadInto(e, target, t, depth + 1);
				return true;
			}
			catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException || ex is InvalidOperationException)
			{
				return false;
			}
		}

		static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		static double Num(JsonElement e, double fallback)
		{
			if (e.ValueKind == JsonValueKind.Number) return e.GetDouble();
			if (e.ValueKind == JsonValueKind.String && double.TryParse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
			return fallback;
		}
	}
}
