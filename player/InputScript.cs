// The user's input, read from a plain input file (GAME_INPUT, or the start's second argument): one command a
// line, done in order, each at the frame it is reached; '#' starts a comment. The commands:
//   wait N | until PATH VALUE [MAXFRAMES] | click PATH.Method [ARG...] | type PATH TEXT
//   down BUTTON | up BUTTON | press BUTTON | axis NAME VALUE | point X Y Z | show PATH
// A PATH starts at a static member of a class of the game or the stand-ins (a class name alone, or followed
// by instance members, is the scene's instance of it) and goes through fields, properties and [i] indexes;
// a click's argument is a number, bool, string or enum name, or a PATH where the method takes an object; an
// OnPointer* handler's PointerEventData is the mouse at its position (Left, or the button named).
// A click, and a mouse button's down or press, end a focused input field's focus, as a click elsewhere does in Unity.
// A line that cannot be done is printed with the reason, and the run goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

public static class InputScript
{
	// frames an `until` waits when the line gives no limit
	public const int UNTIL_MAX_FRAMES = 10000;
	const BindingFlags DECLARED = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// one frame of the run (the start adds its screen lines), and whether the run is over
	public static Action RunFrame = HeadlessPlayer.RunFrame;
	public static Func<bool> IsOver = () => HeadlessPlayer.QuitRequested;

	static Dictionary<string, Type> types;

	public static void Run(string path)
	{
		HeadlessPlayer.NewRun();
		foreach (string line in File.ReadAllLines(path))
		{
			if (IsOver()) { return; }
			RunLine(line);
		}
	}

	// Does one line; false when it cannot be done (the reason is printed).
	public static bool RunLine(string line)
	{
		int hash = line.IndexOf('#');
		string text = (hash >= 0 ? line.Substring(0, hash) : line).Trim();
		if (text.Length == 0) { return true; }
		Console.WriteLine("[INPUT] " + text);
		string[] words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			Do(words[0], words.Skip(1).ToArray(), text);
			return true;
		}
		catch (Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
			{
				Debug.LogException(e.InnerException);
				e = e.InnerException;
			}
			Console.WriteLine("[INPUT] cannot do '" + text + "': " + e.Message);
			return false;
		}
	}

	static void Do(string command, string[] a, string text)
	{
		switch (command)
		{
			case "wait": Need(a, 1); Frames(int.Parse(a[0]), null); break;
			case "until": Need(a, 2); Until(a); break;
			case "click": Need(a, 1); TMPro.TMP_InputField.EndFocus(); Click(a[0], a.Skip(1).ToArray()); break;
			case "type": Need(a, 1); TypeText(a[0], Regex.Match(text, @"^type\s+\S+\s?(.*)$").Groups[1].Value); break;
			case "down": Need(a, 1); MouseDown(a[0]); Input.SetButton(string.Join(" ", a), true); break;
			case "up": Need(a, 1); Input.SetButton(string.Join(" ", a), false); break;
			case "press": Need(a, 1); MouseDown(a[0]); Input.PressButton(string.Join(" ", a)); break;
			// an axis name may hold spaces ("Mouse ScrollWheel"): the value is the last word
			case "axis": Need(a, 2); Input.SetAxis(string.Join(" ", a, 0, a.Length - 1), (float)Convert(a[a.Length - 1], typeof(float))); break;
			case "point": Need(a, 3); Point(a.Take(3).Select(s => (float)Convert(s, typeof(float))).ToArray()); break;
			case "show": Need(a, 1); Console.WriteLine("[SHOW] " + a[0] + " = " + Format(Get(a[0]))); break;
			default: throw new ArgumentException("no such command");
		}
	}

	// A mouse button (Fire1..3, Mouse0..6) pressed over the world or a control ends a focused input field's focus, as a
	// click on a button (click) does.
	static void MouseDown(string button)
	{
		if (Regex.IsMatch(button, "^(Fire|Mouse)[0-9]")) { TMPro.TMP_InputField.EndFocus(); }
	}

	static void Need(string[] a, int count)
	{
		if (a.Length < count) { throw new ArgumentException("it wants " + count + " argument(s)"); }
	}

	// Runs frames until done() or n frames have passed or the run is over; true when done.
	static bool Frames(int n, Func<bool> done)
	{
		for (int i = 0; i < n; i++)
		{
			if (done != null && done()) { return true; }
			if (IsOver()) { return false; }
			RunFrame();
		}
		return done == null || done();
	}

	static void Until(string[] a)
	{
		int count = a.Length;
		int max = UNTIL_MAX_FRAMES;
		if (count >= 3 && int.TryParse(a[count - 1], out max)) { count--; }
		else { max = UNTIL_MAX_FRAMES; }
		string want = string.Join(" ", a, 1, count - 1);
		string now = null;
		bool reached = Frames(max, () =>
		{
			try { now = Format(Get(a[0])); }
			catch (Exception e) { now = "(" + (e.InnerException ?? e).Message + ")"; }
			return now == want;
		});
		if (!reached) { Console.WriteLine("[INPUT] until " + a[0] + " " + want + ": not reached after " + max + " frames or the run ended (it is " + now + ")"); }
	}

	// As a button's OnClick: the public method on the object at PATH, picked by argument count (and by the
	// arguments that convert: an argument of an object type is a PATH too).
	static void Click(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		if (dot < 0) { throw new ArgumentException("it wants PATH.Method"); }
		string name = target.Substring(dot + 1);
		object obj = Resolve(target.Substring(0, dot), out Type staticType);
		Type type = obj?.GetType() ?? staticType;
		BindingFlags flags = BindingFlags.Public | BindingFlags.Static | (obj != null ? BindingFlags.Instance : 0);
		string reason = "no public " + type.Name + "." + name + " taking " + args.Length + " argument(s)";
		foreach (MethodInfo method in type.GetMethods(flags).Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length != args.Length))
		{
			ParameterInfo[] ps = method.GetParameters();
			if (ps.Length < args.Length || !ps.Skip(args.Length).All(p => p.IsOptional || p.ParameterType == typeof(PointerEventData))) { continue; }
			object[] values;
			try { values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.ParameterType == typeof(PointerEventData) ? Pointer("Left") : p.DefaultValue).ToArray(); }
			catch (Exception e) { reason = (e.InnerException ?? e).Message; continue; }
			method.Invoke(obj, values);
			return;
		}
		throw new ArgumentException(reason);
	}

	// As typing does: the field's text setter (its listeners run).
	static void TypeText(string path, string text)
	{
		object field = NotNull(Get(path), path);
		PropertyInfo property = field.GetType().GetProperty("text", typeof(string));
		if (property == null || !property.CanWrite) { throw new ArgumentException(path + " has no text to type into"); }
		property.SetValue(field, text);
	}

	// The mouse over a world position, seen through the game's main camera.
	static void Point(float[] p)
	{
		Camera camera = MainManager.MainCamera != null ? MainManager.MainCamera.Camera : null;
		if (camera == null) { throw new ArgumentException("the game has no main camera yet"); }
		Vector3 screen = camera.WorldToScreenPoint(new Vector3(p[0], p[1], p[2]));
		Input.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
	}

	static object Get(string path) => Resolve(path, out _);

	// The value at PATH; a class alone that is no component gives null and the class (its static methods).
	static object Resolve(string path, out Type staticType)
	{
		staticType = null;
		var parts = Regex.Split(path, @"\.(?![^\[]*\])").Select(token => (name: Regex.Replace(token, @"\[.*$", ""),
			keys: Regex.Matches(token, @"\[([^\]]*)\]").Select(m => m.Groups[1].Value).ToList())).ToList();
		int k = parts.Count;
		Type type = null;
		for (; k > 0 && type == null; k--)
		{
			if (parts.Take(k).All(p => p.keys.Count == 0)) { type = FindType(string.Join(".", parts.Take(k).Select(p => p.name))); }
		}
		if (type == null) { throw new ArgumentException("no class named at the start of " + path); }
		k++; // the loop stepped past the class's parts
		object value = null;
		bool isStatic = k < parts.Count && Member(type, parts[k].name, true) != null;
		if (!isStatic)
		{
			if (!typeof(Component).IsAssignableFrom(type))
			{
				if (k < parts.Count) { throw new ArgumentException(type.Name + " has no static " + parts[k].name); }
				staticType = type;
				return null;
			}
			value = HeadlessPlayer.FindInstance(type) ?? throw new ArgumentException("no " + type.Name + " in the scene");
		}
		for (int i = k; i < parts.Count; i++)
		{
			Type owner = isStatic ? type : NotNull(value, string.Join(".", parts.Take(i).Select(p => p.name))).GetType();
			MemberInfo member = Member(owner, parts[i].name, isStatic) ?? throw new ArgumentException("no " + parts[i].name + " on " + owner.Name);
			value = member is FieldInfo field ? field.GetValue(value) : ((PropertyInfo)member).GetValue(value);
			isStatic = false;
			foreach (string key in parts[i].keys) { value = Index(NotNull(value, parts[i].name), key); }
		}
		return value;
	}

	// A field or property (private ones too) of the type or its base classes.
	static MemberInfo Member(Type type, string name, bool isStatic)
	{
		BindingFlags flags = DECLARED | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
		for (Type t = type; t != null; t = t.BaseType)
		{
			MemberInfo member = (MemberInfo)t.GetField(name, flags) ?? t.GetProperties(flags).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
			if (member != null) { return member; }
		}
		return null;
	}

	static object Index(object value, string key)
	{
		if (value is IDictionary dictionary)
		{
			Type keyType = value.GetType().IsGenericType ? value.GetType().GetGenericArguments()[0] : typeof(string);
			object k = Convert(key, keyType);
			if (!dictionary.Contains(k)) { throw new ArgumentException("no key " + key); }
			return dictionary[k];
		}
		int i = int.Parse(key);
		// a multi-dimensional array is stepped through in its own order, as foreach does
		if (value is IList list && !(value is Array array && array.Rank > 1)) { return list[i]; }
		if (value is IEnumerable items) { return items.Cast<object>().ElementAt(i); }
		throw new ArgumentException(value.GetType().Name + " has no [" + key + "]");
	}

	static object NotNull(object value, string what)
	{
		if (value == null || (value is UnityEngine.Object o && o == null)) { throw new ArgumentException(what + " is null"); }
		return value;
	}

	static object Convert(string text, Type type)
	{
		if (type == typeof(string)) { return text; }
		if (type.IsEnum) { return Enum.Parse(type, text, true); }
		if (type == typeof(bool)) { return bool.Parse(text); }
		if (type == typeof(PointerEventData) && Enum.TryParse(text, true, out PointerEventData.InputButton _)) { return Pointer(text); }
		if (type.IsPrimitive) { return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture); }
		object value = Get(text);
		if (value != null && !type.IsInstanceOfType(value)) { throw new ArgumentException(text + " is no " + type.Name); }
		return value;
	}

	// A pointer event (an OnPointer* handler's argument): that mouse button at the mouse's screen position.
	static PointerEventData Pointer(string button)
	{
		return new PointerEventData(null) { button = (PointerEventData.InputButton)Enum.Parse(typeof(PointerEventData.InputButton), button, true), position = Input.mousePosition };
	}

	static string Format(object value)
	{
		if (value == null || (value is UnityEngine.Object o && o == null)) { return "null"; }
		if (value is IFormattable formattable && !(value is Enum)) { return formattable.ToString(null, CultureInfo.InvariantCulture); }
		return value.ToString();
	}

	// Classes by name (Namespace.Name, Name, Outer.Inner or Outer+Inner): the game's first, then the stand-ins'.
	static Type FindType(string name)
	{
		if (types == null)
		{
			types = new Dictionary<string, Type>();
			Assembly game = typeof(MainManager).Assembly;
			var assemblies = new List<Assembly> { game };
			foreach (AssemblyName reference in game.GetReferencedAssemblies())
			{
				if (!Regex.IsMatch(reference.Name, @"^(System|Microsoft|netstandard|mscorlib|Newtonsoft)")) { assemblies.Add(Assembly.Load(reference)); }
			}
			foreach (Assembly assembly in assemblies)
			{
				Type[] all;
				try { all = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in all.Where(t => t.FullName != null))
				{
					string full = t.FullName.Replace('+', '.');
					types.TryAdd(full, t);
					if (t.Namespace != null) { types.TryAdd(full.Substring(t.Namespace.Length + 1), t); }
				}
			}
		}
		return types.TryGetValue(name.Replace('+', '.'), out Type type) ? type : null;
	}
}
