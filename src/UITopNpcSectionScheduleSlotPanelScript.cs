/*
 * Shows one NPC's 24-hour schedule as a strip of coloured hour images and reacts to the pointer
 * over it. Init stores the NPC and owning main panel and fills HourImages up to 24 entries. While
 * the pointer is inside, Update turns the mouse x position into an hour index each frame, sends
 * that index to the shared schedule info panel and recolours the strip. Enter and exit set
 * isPointerIn and show or clear the info panel. A press passes the current hour and the mouse
 * button to the main panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UITopNpcSectionScheduleSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    [SerializeField]
    public Image ImagePanel;
    [SerializeField]
    public List<Image> HourImages;

    public UITopNpcSectionMainPanelScript UITopNpcSectionMainPanelScript;

    private int index;
    private Npc npc;

    public void Init(UITopNpcSectionMainPanelScript u, Npc npc)
    {
        this.npc = npc;
        this.UITopNpcSectionMainPanelScript = u;

        // The loop tests HourImages.Count, not i, so it adds images only until the list holds 24.
        // Images already assigned in the inspector count toward that total, and a list of 24 or
        // more gets nothing added.
        for (int i = 0; HourImages.Count < 24; i++)
        {
            GameObject go = new GameObject();
            // The images are parented here so they share this panel's layout.
            go.transform.parent = this.transform;
            Image img = go.AddComponent<Image>();
            // Raycasts stay off the hour images so pointer events reach this panel's own handlers,
            // which pick the hour from the mouse x position.
            img.raycastTarget = false;
            img.rectTransform.localScale = new Vector3(1, 1, 1);
            HourImages.Add(img);
        }

        
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
    }

    bool isPointerIn;

    private void Update()
    {
        // Nothing is tracked or recoloured while the pointer is outside.
        if (!isPointerIn) return;
        
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, null, out Vector2 localPoint);
        // The normalised x value is 0 at the left edge of the rect and 1 at the right edge.
        Vector2 normalized = Rect.PointToNormalized(rectTransform.rect, localPoint);

        // Hour index example: normalized.x 0.5 with 24 images gives (int)(12.0) = 12. The right
        // edge gives 24, which the clamp limits to 23.
        index = Mathf.Clamp((int)((normalized.x) * HourImages.Count), 0, 24 - 1);

        MainManager.UIManager.UITopMainPanelScript.UITopNpcSectionScheduleInfoPanelScript.SetIndex(index, npc);

        UpdateImages();
    }

    public void UpdateImages()
    {
        if (npc == null) return;
        for (int i = 0; i < HourImages.Count; i++)
        {
            // HourTypes is read at the same position as each image, so it needs at least
            // HourImages.Count entries. A type outside these four cases leaves that image's colour
            // unchanged.
            switch (this.npc.NpcStatusController.StatusScheduleController.HourTypes[i])
            {
                case StatusScheduleController.HOUR_TYPE.SLEEP:
                    // Only the hovered hour gets the highlight colour, and only while the pointer
                    // is inside.
                    HourImages[i].color = (index == i && isPointerIn)? MainManager.Constants.COLOR_SCHEDULE_HOUR_SLOT_SLEEP_HIGHLIGHT : MainManager.Constants.COLOR_SCHEDULE_HOUR_SLOT_SLEEP;
                    break;
                case StatusScheduleController.HOUR_TYPE.WORK:
                    HourImages[i].color = (index == i && isPointerIn) ? MainManager.Constants.COLOR_SCHEDULE_HOUR_SLOT_WORK_HIGHLIGHT : MainManager.Constants.COLOR_SCHEDULE_HOUR_SLOT_WORK;
                    break;
                case StatusScheduleController.HOUR_TYPE.EAT:
                    HourImages[i].color = (index == i && isPointerIn) ? MainManager.Constants.COLOR_SCHEDULE_HOUR_SLOT_EAT_HIGHLIGHT : MainManager.Constants.COLOR_SCHEDULE_HOUR_SLOT_EAT;
                    break;
                case StatusScheduleController.HOUR_TYPE.FREETIME:
                    HourImages[i].color = (index == i && isPointerIn) ? MainManager.Constants.COLOR_SCHEDULE_HOUR_SLOT_FREETIME_HIGHLIGHT : MainManager.Constants.COLOR_SCHEDULE_HOUR_SLOT_FREETIME;
                    break;
            }
        }
    }

    [SerializeField]
    public RectTransform rectTransform;
    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        // Update runs at once so index is computed before ReInit passes it to the info panel.
        Update();
        // The info panel is placed at this slot's position converted by UIManager.GetUIPosition.
        MainManager.UIManager.UITopMainPanelScript.UITopNpcSectionScheduleInfoPanelScript.ReInit(UIManager.GetUIPosition(rectTransform.position), index, npc);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        // Repaints without the highlight because isPointerIn is now false.
        UpdateImages();
        MainManager.UIManager.UITopMainPanelScript.UITopNpcSectionScheduleInfoPanelScript.SetNull();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A right-button press is sent as 1 and any other button as 0, together with the hour last
        // computed in Update.
        this.UITopNpcSectionMainPanelScript.ButtonActionScheduleHourSlot(index, eventData.button == PointerEventData.InputButton.Right ? 1 : 0);
    }
}
