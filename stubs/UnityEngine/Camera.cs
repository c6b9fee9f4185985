// Stand-in for Unity's Camera, Screen, Input and Cursor: a perspective projection over a fixed
// 1920x1080 screen. No device: Input answers what the host sets (the player's input file): buttons and keys
// go down and up at the start of a frame (one change a button a frame), axes hold the value last set, the
// mouse stays where it was put (the screen's centre at first). Cursor draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }
		int PixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		int PixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

		// pixels per unit at distance 1
		float Scale => PixelHeight / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float s = Scale, z = Mathf.Abs(v.z) < 1E-6f ? 1E-6f : v.z;
			return new Vector3(PixelWidth / 2f + v.x * s / z, PixelHeight / 2f + v.y * s / z, v.z);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			float s = Scale;
			return new Ray(transform.position, transform.rotation * new Vector3((position.x - PixelWidth / 2f) / s, (position.y - PixelHeight / 2f) / s, 1f));
		}
		// draws into targetTexture in Unity; nothing is drawn here
		public void Render() { }
	}

	public class RenderTexture : Texture
	{
		internal RenderTexture() : this(Screen.width, Screen.height, 24) { }
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
		public static RenderTexture active { get; set; }
	}

	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
	}

	public enum KeyCode { None = 0, UpArrow = 273, DownArrow = 274 }

	public static class Input
	{
		static readonly HashSet<string> s_Held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static readonly HashSet<string> s_Down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static readonly HashSet<string> s_Up = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static readonly List<(string name, bool down)> s_Pending = new List<(string, bool)>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Vector3 s_Mouse = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

		public static Vector3 mousePosition => s_Mouse;
		// a key is the button of its KeyCode's name
		public static bool GetKey(KeyCode key) => GetButton(key.ToString());
		public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
		public static bool GetButton(string buttonName) => s_Held.Contains(buttonName);
		public static bool GetButtonDown(string buttonName) => s_Down.Contains(buttonName);
		public static bool GetButtonUp(string buttonName) => s_Up.Contains(buttonName);
		public static float GetAxisRaw(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;

		// the host's device: a button or key goes down or up at the start of the next frame
		public static void SetButton(string name, bool down) => s_Pending.Add((name, down));
		// down in the next frame, up in the one after
		public static void PressButton(string name) { SetButton(name, true); SetButton(name, false); }
		public static void SetAxis(string name, float value) => s_Axes[name] = value;
		public static void SetMousePosition(Vector3 position) => s_Mouse = position;

		// HeadlessPlayer's frame start: last frame's downs and ups are over; the pending changes happen
		internal static void NextFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			var changed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			var later = new List<(string, bool)>();
			foreach (var (name, down) in s_Pending)
			{
				if (changed.Contains(name)) { later.Add((name, down)); continue; }
				if (down == s_Held.Contains(name)) continue;
				changed.Add(name);
				if (down) { s_Held.Add(name); s_Down.Add(name); }
				else { s_Held.Remove(name); s_Up.Add(name); }
			}
			s_Pending.Clear();
			s_Pending.AddRange(later);
		}
	}

	public enum CursorLockMode { None, Locked, Confined }
	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
		// the headless host shows no cursor image
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}
}
