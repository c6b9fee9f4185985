// Stand-in for UnityEngine.UI.LayoutRebuilder: rebuilds a layout at once.
// Computes no layout: sizes and positions stay as set.
namespace UnityEngine.UI
{
	public class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}
}
