/*
 * A ScrollRect whose drag handlers have empty bodies, so it scrolls through the inherited OnScroll
 * wheel handling but not by dragging.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIScrollRect : ScrollRect
{
    public override void OnBeginDrag(PointerEventData eventData)
    {
        // DONT
    }

    public override void OnDrag(PointerEventData eventData)
    {
        // DONT
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        // DONT
    }

    public override void OnScroll(PointerEventData data)
    {
        base.OnScroll(data);
    }
}
