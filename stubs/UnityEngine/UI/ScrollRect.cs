// Stand-in for UnityEngine.UI.ScrollRect: keeps the vertical scroll position (0 bottom, 1 top), shared with its scrollbar.
// Moves no content: drags and wheel scrolls do nothing (no pointer headless) and no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		private float m_VerticalNormalizedPosition = 1f;

		public Scrollbar verticalScrollbar;

		public float verticalNormalizedPosition
		{
			get { return verticalScrollbar != null ? verticalScrollbar.value : m_VerticalNormalizedPosition; }
			set
			{
				m_VerticalNormalizedPosition = Mathf.Clamp01(value);
				if (verticalScrollbar != null)
				{
					verticalScrollbar.value = m_VerticalNormalizedPosition;
				}
			}
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}

		public virtual void OnScroll(PointerEventData data)
		{
		}
	}
}
