/*
 * One selectable card in a column of scenario choices. ReInit fills in the text, resizes the card
 * to the message height plus HEIGHT, stores the index and callback, and clears the mark. A click
 * calls the callback with the stored index unless the card is locked. SetMarked, SetLocked and
 * pointer enter or exit each redraw through UpdateSelected, where locked takes priority over
 * marked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Events;

public class UINewGameScenarioSlotPanelScript : MonoBehaviour ,
    IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private RectTransform rectTransform = null;
    [SerializeField]
    private Image imagePanel = null;
    [SerializeField]
    private Image imageMark = null;
    [SerializeField]
    private Image imageLocked = null;
    [SerializeField]
    private TextMeshProUGUI textTitle = null;
    [SerializeField]
    private TextMeshProUGUI textDesc = null;
    [SerializeField]
    private RectTransform rectTransformMsg = null;
    /// <summary>
    /// Fixed height added to the measured message block; for example, a message of 80 plus 50 gives
    /// a card of 130.
    /// </summary>
    [SerializeField]
    private float HEIGHT = 50;
    [SerializeField]
    private List<Image> imagesLines = null;

    /// <summary>
    /// Set only in ReInit. OnPointerClick invokes it, so ReInit must run before the card can be
    /// clicked.
    /// </summary>
    private Action<int> buttonAction;
    private int index;
    public bool IsMarked = false;
    public bool IsLocked = false;
    protected bool isPointerIn = false;

    public void ReInit(string title, string desc, Action<int> buttonAction, int index)
    {
        textTitle.text = title;
        textDesc.text = desc;

        // The message is rebuilt first so its sizeDelta reflects the new text before the card
        // height is derived from it. The card is then rebuilt at that height.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformMsg);
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransformMsg.sizeDelta.y + HEIGHT);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);

        this.index = index;
        this.buttonAction = buttonAction;
        SetMarked(false);
    }

    public void SetMarked(bool isMarked)
    {
        IsMarked = isMarked;
        UpdateSelected();
    }

    public void SetLocked(bool isLocked)
    {
        IsLocked = isLocked;
        UpdateSelected();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Locked cards ignore clicks, so the callback never runs for them.
        if (IsLocked)
        {
            return;
        }
        buttonAction(index);
    }

    /// <summary>
    /// Both icons are hidden first, then one state is drawn. A card that is both locked and marked
    /// shows only the lock icon and locked colors.
    /// </summary>
    public void UpdateSelected()
    {
        if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_BACKGROUND_GENERAL;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_BACKGROUND_GENERAL;
        }

        imageMark.enabled = false;
        imageLocked.enabled = false;

        if (IsLocked)
        {
            imageLocked.enabled = true;
            foreach (Image imageLine in imagesLines)
            {
                imageLine.color = MainManager.Constants.COLOR_MAINMENU_SCENARIO_BORDER_LOCKED;
            }
            textTitle.color = MainManager.Constants.COLOR_MAINMENU_SCENARIO_TEXT_LOCKED;
            textDesc.color = MainManager.Constants.COLOR_MAINMENU_SCENARIO_TEXT_LOCKED;
        }
        else if (IsMarked)
        {
            imageMark.enabled = true;
            foreach (Image imageLine in imagesLines)
            {
                imageLine.color = MainManager.Constants.COLOR_MAINMENU_SCENARIO_BORDER_ENABLED;
            }
            textTitle.color = MainManager.Constants.COLOR_MAINMENU_SCENARIO_TEXT_ENABLED;
            textDesc.color = MainManager.Constants.COLOR_MAINMENU_SCENARIO_TEXT_ENABLED;
        }
        else
        {
            foreach (Image imageLine in imagesLines)
            {
                imageLine.color = MainManager.Constants.COLOR_MAINMENU_SCENARIO_BORDER_DISABLED;
            }
            textTitle.color = MainManager.Constants.COLOR_MAINMENU_SCENARIO_TEXT_DISABLED;
            textDesc.color = MainManager.Constants.COLOR_MAINMENU_SCENARIO_TEXT_DISABLED;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Pointer enter and exit only record the pointer state and redraw.
        isPointerIn = true;
        UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();
    }

}
