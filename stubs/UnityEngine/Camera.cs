// Stand-in for Unity's Camera, Screen, Input and Cursor: a perspective projection over a fixed
// 1920x1080 screen; no device: no key or button is ever pressed, no axis moves, the mouse stays still.
using System;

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
		public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		public static bool GetKey(KeyCode key) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetButton(string buttonName) => false;
		public static bool GetButtonDown(string buttonName) => false;
		public static bool GetButtonUp(string buttonName) => false;
		public static float GetAxisRaw(string axisName) => 0f;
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
