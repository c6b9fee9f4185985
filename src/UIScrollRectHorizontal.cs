/*
 * Scrolls a content rect sideways inside a view with the mouse wheel while the pointer is over it.
 * The wheel sets a speed; LateUpdate moves the content by it, clamps it to the view and lets the
 * speed decay, and the scrollbar follows the position every frame. SetFromScrolllBar maps the bar
 * back onto the content.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class UIScrollRectHorizontal : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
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
        if (Speed.x != 0)
        {
            Vector2 position = RectTransformContent.anchoredPosition;

            // Positive speed moves content left, toward its end; example: speed 1000 over a 0.02 s
            // frame moves 20 units.
            position.x -= Speed.x * Time.deltaTime;

            RectTransformContent.anchoredPosition = position;

            ClampContent();
        }

        // Runs every frame, not only while moving, so the bar also follows position changes made
        // elsewhere.
        SetScrollBar();

        // reduce current speed

        Speed.x = Mathf.Lerp(Speed.x, 0, Time.deltaTime * 10);

        // The decay keeps 1 - 10·deltaTime of the speed per frame (about 84% at 60 fps), and Lerp
        // zeroes it at once when deltaTime reaches 0.1. Small remainders snap to zero so the move
        // step is skipped.
        if (Mathf.Abs(Speed.x) < 0.01f)
        {
            Speed.x = 0;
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
            Speed.x = MainInputManager.RAW_MOUSEWHEEL_AXIES_THIS_FRAME * 10000 * ScrollSpeed;
        }
    }

    public void ClampContent()
    {
        Vector2 currentPos = RectTransformContent.anchoredPosition;

        Vector2 viewSize = new Vector2(RectTransformView.rect.width, RectTransformView.rect.height);

        Vector2 contentSize = RectTransformContent.sizeDelta;

        // Content no wider than the view is pinned at x 0.
        if (contentSize.x <= viewSize.x)
        {
            currentPos.x = 0;

            RectTransformContent.anchoredPosition = currentPos;

            return;
        }

        if (currentPos.x > 0)
        {
            currentPos.x = 0;
        }

        // Example: content 1000 in a view of 400 keeps x between -600 and 0.
        if (currentPos.x < -(contentSize.x - viewSize.x))
        {
            currentPos.x = -(contentSize.x - viewSize.x);
        }

        RectTransformContent.anchoredPosition = currentPos;
    }

    public void SetScrollBar()
    {
        Vector2 currentPos = RectTransformContent.anchoredPosition;

        Vector2 viewSize = new Vector2(RectTransformView.rect.width, RectTransformView.rect.height);

        Vector2 contentSize = RectTransformContent.sizeDelta;

        // Example: x -300 with content 1000 and view 400 gives 0.5; when content equals view width
        // the bar is treated as being at the start.
        float range = contentSize.x - viewSize.x;
        float fac = range != 0 ? currentPos.x / -range : 0;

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
        // Not clamped here; example: bar value 0.25 gives factor 0.75 and x -450 for content 1000
        // in a view of 400.
        currentPos.x = -(RectTransformContent.sizeDelta.x - viewSize.x) * fac;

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
