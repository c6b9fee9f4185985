// Stand-in for Unity's UI host objects (Canvas, CanvasGroup, CanvasRenderer, RectTransformUtility):
// they keep the values the game sets and do the screen-to-rectangle maths; nothing is drawn.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour { }

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public sealed class CanvasRenderer : Component
	{
		float m_Alpha = 1f;
		public void SetAlpha(float alpha) => m_Alpha = alpha;
		public float GetAlpha() => m_Alpha;
	}

	public static class RectTransformUtility
	{
		// screen point to the rectangle's local plane (overlay canvases use screen space directly)
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 world;
			if (cam == null) world = screenPoint;
			else
			{
				Ray ray = cam.ScreenPointToRay(screenPoint);
				var plane = new Plane(rect.rotation * Vector3.back, rect.position);
				if (!plane.Raycast(ray, out float enter)) return false;
				world = ray.GetPoint(enter);
			}
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
			=> ScreenPointToLocalPointInRectangle(rect, screenPoint, null, out Vector2 local) && rect.rect.Contains(local);
	}
}
