// Stand-in for UnityEngine.UI.RectMask2D: a component that clips its children to its rectangle.
// Clips nothing; only its enabled flag is kept.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class RectMask2D : UIBehaviour
	{
	}
}
