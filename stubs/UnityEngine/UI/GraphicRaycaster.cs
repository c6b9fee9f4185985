// Stand-in for UnityEngine.UI.GraphicRaycaster: finds the UI elements under the pointer.
// Finds nothing: no UI is drawn headless, so Raycast adds no result.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : UIBehaviour
	{
		public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
		}
	}
}
