// Stand-in for UnityEngine.UI.ContentSizeFitter: keeps its fit mode.
// Resizes nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode
		{
			Unconstrained,
			PreferredSize
		}

		public FitMode horizontalFit;
	}
}
