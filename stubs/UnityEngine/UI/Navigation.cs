// Stand-in for UnityEngine.UI.Navigation: how a control is reached by keys or controller.
// Kept only as a value; nothing navigates.
namespace UnityEngine.UI
{
	public struct Navigation
	{
		public enum Mode
		{
			None,
			Automatic
		}

		public Mode mode;
	}
}
