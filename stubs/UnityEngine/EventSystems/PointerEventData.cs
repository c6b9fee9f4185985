// Stand-in for UnityEngine.EventSystems.PointerEventData: the pointer state handed to the handlers.
// Plain data: which button, where, and what the pointer is over; nothing fills it but its callers.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public enum InputButton
		{
			Left,
			Right,
			Middle
		}

		public InputButton button;
		public Vector2 position;
		public RaycastResult pointerCurrentRaycast;

		public PointerEventData(EventSystem eventSystem)
		{
		}
	}
}
