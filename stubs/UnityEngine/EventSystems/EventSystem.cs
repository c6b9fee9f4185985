// Stand-in for UnityEngine.EventSystems.EventSystem: the scene's input event dispatcher.
// Reads no device and sends no events (no pointer exists headless).
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
	}
}
