/*
 * Receives drag events for one slider handle and forwards begin, drag and end events, tagged with
 * the ID given in Init, to the owning UIDoubleRangeSlider. While the slider's IsEnabled is false,
 * every event is dropped, so no drag can start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDoubleRangeSliderHandle : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IEventSystemHandler
{
    [SerializeField]
    public RectTransform RectTransform;

    [SerializeField]
    public Image ImageHandle;

    [SerializeField]
    public Image ImageHandleInner;

    public UIDoubleRangeSlider UIDoubleRangeSlider;

    private int handleID;

    public UIDoubleRangeSliderHandle()
    {
    }

    /// <summary>
    /// Called by the slider's Init. The ID selects which end of the range this handle drives.
    /// </summary>
    public void Init(UIDoubleRangeSlider uiDoubleRangeSlider, int handleID)
	{
		this.UIDoubleRangeSlider = uiDoubleRangeSlider;
        this.handleID = handleID;
    }

    public void OnBeginDrag(PointerEventData eventData)
	{
		if (!this.UIDoubleRangeSlider.IsEnabled)
		{
			return;
		}
		this.UIDoubleRangeSlider.OnBeginDrag(eventData, this.handleID);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!this.UIDoubleRangeSlider.IsEnabled)
		{
			return;
		}
		this.UIDoubleRangeSlider.OnDrag(eventData, this.handleID);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (!this.UIDoubleRangeSlider.IsEnabled)
		{
			return;
		}
		this.UIDoubleRangeSlider.OnEndDrag(eventData, this.handleID);
	}
}
