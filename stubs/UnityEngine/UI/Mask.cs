// Stand-in for UnityEngine.UI.Mask: a component that clips its children to its graphic.
// Clips nothing; only its enabled flag is kept.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
	}
}
