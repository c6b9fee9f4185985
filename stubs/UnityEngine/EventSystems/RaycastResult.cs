// Stand-in for UnityEngine.EventSystems.RaycastResult: one UI hit under the pointer.
// Plain data; the raycasters here find no hits, so only callers fill it.
namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject;
	}
}
