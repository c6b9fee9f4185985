// Stand-in for UnityEngine.UI.GridLayoutGroup: keeps its cell size.
// Places no children.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class GridLayoutGroup : UIBehaviour
	{
		public Vector2 cellSize;
	}
}
