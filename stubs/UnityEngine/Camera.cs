// Stand-in for Unity's Camera, Screen, Input and Cursor: a perspective (or orthographic) projection over a
// fixed 1920x1080 screen; no device: no key, button or axis is ever pressed and the mouse stays still.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		internal static readonly List<Camera> s_Cameras = new List<Camera>();
		public Camera() { s_Cameras.Add(this); }
		public static Camera main { get { foreach (var c in s_Cameras) if (c && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c; return null; } }
		public static Camera current => main;
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

		// pixels per unit at distance 1 (perspective) or per world unit (orthographic)
		float Scale => orthographic ? pixelHeight / (2f * orthographicSize) : pixelHeight / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float s = Scale;
			if (orthographic) return new Vector3(pixelWidth / 2f + v.x * s, pixelHeight / 2f + v.y * s, v.z);
			if (Mathf.Abs(v.z) < 1E-6f) v.z = 1E-6f;
			return new Vector3(pixelWidth / 2f + v.x * s / v.z, pixelHeight / 2f + v.y * s / v.z, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 position) { Vector3 p = WorldToScreenPoint(position); return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float s = Scale;
			float x = (position.x - pixelWidth / 2f) / s, y = (position.y - pixelHeight / 2f) / s;
			Vector3 local = orthographic ? new Vector3(x, y, position.z) : new Vector3(x * position.z, y * position.z, position.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 ViewportToWorldPoint(Vector3 position) => ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
		public Ray ScreenPointToRay(Vector3 position)
		{
			float s = Scale;
			float x = (position.x - pixelWidth / 2f) / s, y = (position.y - pixelHeight / 2f) / s;
			if (orthographic) return new Ray(transform.position + transform.rotation * new Vector3(x, y, nearClipPlane), transform.forward);
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
		}
		public Ray ViewportPointToRay(Vector3 position) => ScreenPointToRay(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
		// draws into targetTexture in Unity; nothing is drawn here
		public void Render() { }

		internal override void DestroyNow() { s_Cameras.Remove(this); base.DestroyNow(); }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
		public static RenderTexture active { get; set; }
		public bool Create() => true;
		public void Release() { }
	}

	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
		public static float dpi => 96f;
		public static bool fullScreen { get; set; } = true;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		public static Vector2 mouseScrollDelta => Vector2.zero;
		public static bool anyKey => false;
		public static bool anyKeyDown => false;
		public static string inputString => "";
		public static bool GetKey(KeyCode key) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetKeyUp(KeyCode key) => false;
		public static bool GetKey(string name) => false;
		public static bool GetKeyDown(string name) => false;
		public static bool GetKeyUp(string name) => false;
		public static bool GetButton(string buttonName) => false;
		public static bool GetButtonDown(string buttonName) => false;
		public static bool GetButtonUp(string buttonName) => false;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static float GetAxis(string axisName) => 0f;
		public static float GetAxisRaw(string axisName) => 0f;
	}

	public enum CursorLockMode { None, Locked, Confined }
	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
		public static Texture2D Texture { get; private set; }
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Texture = texture; }
	}
}
