/*
 * Scrolls a content rect up and down inside a view with the mouse wheel while the pointer is over
 * it. The wheel sets a speed; LateUpdate moves the content by it, clamps it to the view and lets
 * the speed decay, and the scrollbar follows the position every frame. SetFromScrolllBar maps the
 * bar back onto the content.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class UIScrollRectVertical : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    // Scroll speed from the mouse wheel, slowing down each frame.
    protected Vector2 Speed;

    [SerializeField]
    protected RectTransform RectTransformView;

    [SerializeField]
    protected RectTransform RectTransformContent;

    [SerializeField]
    protected Scrollbar Scrollbar;

    [SerializeField]
    protected float ScrollSpeed = 1;

    protected bool IsCurserIn;

    public void LateUpdate()
    {
        if (Speed.y != 0)
        {
            Vector2 position = RectTransformContent.anchoredPosition;

            // Positive speed lowers y toward 0, the start of the content; example: speed 1000 over
            // a 0.02 s frame moves 20 units.
            position.y -= Speed.y * Time.deltaTime;

            RectTransformContent.anchoredPosition = position;

            ClampContent();
        }

        // Runs every frame, not only while moving, so the bar also follows position changes made
        // elsewhere.
        SetScrollBar();

        // reduce current speed

        Speed.y = Mathf.Lerp(Speed.y, 0, Time.deltaTime * 10);

        // The decay keeps 1 - 10·deltaTime of the speed per frame (about 84% at 60 fps), and Lerp
        // zeroes it at once when deltaTime reaches 0.1. Small remainders snap to zero so the move
        // step is skipped.
        if (Mathf.Abs(Speed.y) < 0.01f)
        {
            Speed.y = 0;
        }

        // do nothing if not entered view

        if (!IsCurserIn)
        {
            return;
        }

        // get new speed from mouse

        if (MainInputManager.RAW_MOUSEWHEEL_AXIES_THIS_FRAME != 0)
        {
            // Read after the move, so new wheel input takes effect next frame; example: wheel 0.1
            // with ScrollSpeed 1 gives 1000 units per second.
            Speed.y = MainInputManager.RAW_MOUSEWHEEL_AXIES_THIS_FRAME * 10000 * ScrollSpeed;
        }
    }

    public void ClampContent()
    {
        Vector2 currentPos = RectTransformContent.anchoredPosition;

        Vector2 viewSize = new Vector2(RectTransformView.rect.width, RectTransformView.rect.height);

        Vector2 contentSize = RectTransformContent.sizeDelta;

        // Content no taller than the view is pinned at y 0.
        if (contentSize.y <= viewSize.y)
        {
            currentPos.y = 0;

            RectTransformContent.anchoredPosition = currentPos;

            return;
        }

        if (currentPos.y < 0)
        {
            currentPos.y = 0;
        }

        // Example: content 1000 in a view of 400 keeps y between 0 and 600.
        if (currentPos.y > contentSize.y - viewSize.y)
        {
            currentPos.y = contentSize.y - viewSize.y;
        }

        RectTransformContent.anchoredPosition = currentPos;
    }

    public void SetScrollBar()
    {
        Vector2 currentPos = RectTransformContent.anchoredPosition;

        Vector2 viewSize = new Vector2(RectTransformView.rect.width, RectTransformView.rect.height);

        Vector2 contentSize = RectTransformContent.sizeDelta;

        // Example: y 150 with content 1000 and view 400 gives 0.25, so the bar shows 0.75; when
        // content equals view height the bar is treated as being at the top.
        float range = contentSize.y - viewSize.y;
        float fac = range != 0 ? currentPos.y / range : 0;

        if (Scrollbar != null)
        {
            Scrollbar.value = 1 - fac;
        }
    }

    public void SetFromScrolllBar()
    {
        float fac = 1 - Scrollbar.value;

        Vector2 currentPos = RectTransformContent.anchoredPosition;
        Vector2 viewSize = new Vector2(RectTransformView.rect.width, RectTransformView.rect.height);
        // Not clamped here; example: bar value 0.25 gives factor 0.75 and y 450 for content 1000
        // in a view of 400.
        currentPos.y = (RectTransformContent.sizeDelta.y - viewSize.y) * fac;

        RectTransformContent.anchoredPosition = currentPos;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        IsCurserIn = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IsCurserIn = false;
    }
}
