// Stand-in for UnityEngine.UI.Scrollbar: a position kept within 0..1.
// No dragging or drawing.
namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		private float m_Value;

		public float value
		{
			get { return m_Value; }
			set { m_Value = Mathf.Clamp01(value); }
		}
	}
}
