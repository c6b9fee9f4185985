// Stand-in for UnityEngine.UI.Image: keeps its sprite and fill amount (0..1) for the game to read back.
// Draws nothing.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		private float m_FillAmount = 1f;

		public Sprite sprite;

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}
}
