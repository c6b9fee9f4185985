// Stand-in for UnityEngine.UI.Graphic: the base of drawn UI elements; keeps colour, material and raycast flag.
// Draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : UIBehaviour
	{
		private Color m_Color = Color.white;
		private Material m_Material;

		public bool raycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		// With none assigned, the element gets its own blank material, as the engine's default would be.
		public virtual Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
				}
				return m_Material;
			}
			set { m_Material = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}
}
