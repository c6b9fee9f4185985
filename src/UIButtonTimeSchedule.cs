/*
 * Renders a 24-hour schedule as two rows of colored cells, one for the current slot values and one
 * for the wanted values, coloring each cell from a color list indexed by the slot's value. Init
 * builds the cells once, and ReInit binds a schedule, a callback and whether editing is allowed,
 * then redraws. While the pointer is over the control, Update maps the mouse x position to an hour
 * index, highlights that hour and shows it in the info panel. A press reports the hovered hour to
 * the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class UIButtonTimeSchedule : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    [SerializeField]
    public Image ImagePanel;
    [SerializeField]
    public RectTransform rectTransform;
    [SerializeField]
    public RectTransform rectTransformWant;

    [SerializeField]
    public List<Image> HourImages;
    [SerializeField]
    public List<Image> HourImagesWant;

    [SerializeField]
    public List<Color> ColorsNormal;
    [SerializeField]
    public List<Color> ColorsHighlight;
    [SerializeField]
    public List<Color> ColorsNormalOtherPlayer;

    [SerializeField]
    public UIButtonTimeScheduleInfo UIButtonTimeScheduleInfo;

    int index;

    public Tools.WantTimeSchedule WantTimeSchedule;

    public Action<int, int> action;

    bool isPointerIn;

    bool isEnabled = true;

    public void Init()
    {
        // Creates one cell per hour in each row; the lists must start empty so that list positions
        // match hours 0 to 23, and raycasting is turned off on the cells.
        for (int i = 0; i < 24; i++)
        {
            GameObject go = new GameObject();
            go.transform.SetParent(transform);
            Image image = go.AddComponent<Image>();
            image.raycastTarget = false;
            image.rectTransform.localScale = new Vector3(1, 1, 1);
            HourImages.Add(image);

            GameObject goWant = new GameObject();
            goWant.transform.SetParent(rectTransformWant);
            Image imageWant = goWant.AddComponent<Image>();
            imageWant.raycastTarget = false;
            imageWant.rectTransform.localScale = new Vector3(1, 1, 1);
            HourImagesWant.Add(imageWant);

        }
    }

    public void ReInit(Tools.WantTimeSchedule wantTimeSchedule, Action<int, int> action, bool isEnabled)
    {
        this.action = action;

        this.isEnabled = isEnabled;

        WantTimeSchedule = wantTimeSchedule;

        UpdateImages();
    }

    void Update()
    {
        if (!isPointerIn)
        {
            return;
        }

        if (WantTimeSchedule == null)
        {
            return;
        }

        Vector2 localPoint;
        // Passing a null camera fits a screen-space overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, null, out localPoint);
        Vector2 normalizedPoint = Rect.PointToNormalized(rectTransform.rect, localPoint);
        // The position across the rect picks the slot: with 24 slots an x of 0.5 gives 12, and an
        // x of 1.0 gives 24, which is clamped to 23.
        index = Mathf.Clamp((int)(normalizedPoint.x * WantTimeSchedule.CurrentTimeSlots.Count), 0, WantTimeSchedule.CurrentTimeSlots.Count - 1);

        UIButtonTimeScheduleInfo.SetIndex(index, WantTimeSchedule.CurrentTimeSlots[index]);

        UpdateImages();
    }

    public void UpdateImages()
    {
        if (WantTimeSchedule == null)
        {
            return;
        }

        if (!isEnabled)
        {
            // Read-only mode uses ColorsNormalOtherPlayer with no hover highlight. Slot values
            // index the color lists directly, so each must lie within their range, and both slot
            // lists need at least HourImages.Count entries.
            for (var i = 0; i < HourImages.Count; i++)
            {
                int wantValue = WantTimeSchedule.WantTimeSlots[i];
                HourImagesWant[i].color = index == i && isPointerIn ? ColorsNormalOtherPlayer[wantValue] : ColorsNormalOtherPlayer[wantValue];

                int value = WantTimeSchedule.CurrentTimeSlots[i];
                HourImages[i].color = index == i && isPointerIn ? ColorsNormalOtherPlayer[value] : ColorsNormalOtherPlayer[value];
            }
        }
        else
        {
            for (var i = 0; i < HourImages.Count; i++)
            {
                int wantValue = WantTimeSchedule.WantTimeSlots[i];
                HourImagesWant[i].color = index == i && isPointerIn ? ColorsHighlight[wantValue] : ColorsNormal[wantValue];


                int value = WantTimeSchedule.CurrentTimeSlots[i];
                HourImages[i].color = index == i && isPointerIn ? ColorsHighlight[value] : ColorsNormal[value];

            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        // Runs Update directly so that index is computed before the info panel reads it.
        Update();
        UIButtonTimeScheduleInfo.ReInit(index, WantTimeSchedule.CurrentTimeSlots[index]);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateImages();
        UIButtonTimeScheduleInfo.SetNull();

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isEnabled)
        {
            return;
        }

        if (action != null)
        {
            // The right button passes -1 and any other button passes +1, together with the hovered
            // hour.
            action(index, eventData.button == PointerEventData.InputButton.Right ? -1 : 1);
        }


        AudioKeys.Play("aui_ui_slider00");
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {


    }

    public void SetNull()
    {
        UIButtonTimeScheduleInfo.SetNull();
    }
}
