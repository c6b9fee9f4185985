/*
 * Attached to a UI element, this listener waits while the pointer rests on it for a delay chosen
 * by Settings.TOOLTIP_MODE. It then fills the shared UIToolTipPanelScript once, with a left text
 * and an optional right text built according to their MODE. Entering the element resets the timer,
 * and leaving it also clears the panel. A click or a mouse move can clear the panel and restart
 * the wait, depending on the flags. isActive stops the tooltip from being triggered again until
 * one of these resets.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class UIToolTopPanelListener : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    /// <summary>
    /// Offset passed with rectTransformLink when the shared tooltip panel is positioned.
    /// </summary>
    [SerializeField] private Vector2 offsetLink;

    /// <summary>
    /// Selects how a side's text is produced. The ITEM_* and QUEST_REWARD_ITEM modes are read only
    /// for the left side; the right side handles only TEXT, LANGUAGE_TEXT and OUT_FUNC and is
    /// otherwise empty.
    /// </summary>
    public enum MODE
    {
        NULL,
        TEXT,
        LANGUAGE_TEXT,
        OUT_FUNC,
        ITEM_UNIT_PANEL,
        ITEM_SLOT_PANEL,
        QUEST_REWARD_ITEM,
    }

    /// <summary>
    /// Any value other than NULL wraps the left text in COLOR_KEY_TEXT coloring.
    /// </summary>
    public enum COLORMODE
    {
        COLOR_TEXT,
        NULL,
    }

    public enum TEXT_REPLACEMODE
    {
        NULL,
        LANGUAGE_ENTRIES,
    }

    // Unity Inspector
    //===========================================
    // Settings
    [SerializeField] private float XOffSet = 50f;
    [SerializeField] private float minSizeX = 175f;
    [SerializeField] private float maxSizeX = 300f;
    /// <summary>
    /// If left unset, it is filled with this object's own RectTransform on the first trigger.
    /// </summary>
    [SerializeField] public RectTransform rectTransformLink;
    [SerializeField] private UIToolTipPanelScript.PANEL_MODE panelMode;
    [SerializeField] private UIToolTipPanelScript.SIZE_MODE sizeMode;
    [SerializeField] private UIToolTipPanelScript.ALIGNMENT_MODE alignmentMode;
    [SerializeField] public bool IsResetOnClick;
    [SerializeField] public bool IsResetOnMouseMove;

    [Space]
    [SerializeField] private MODE modeLeft = MODE.LANGUAGE_TEXT;
    [SerializeField] private COLORMODE colorModeLeft = COLORMODE.NULL;
    [SerializeField] private string msgLeft;

    [Space]
    [SerializeField] private MODE modeRight = MODE.NULL;
    [SerializeField] private string msgRight;

    [Space]
    [SerializeField] public TEXT_REPLACEMODE textReplaceMode = TEXT_REPLACEMODE.NULL;
    /// <summary>
    /// Each key is resolved through LanguageManager and the results are substituted into both
    /// texts.
    /// </summary>
    [SerializeField] private List<string> textReplaceEntries = new List<string>();

    // ItemUnitPanelTest
    [Space]
    [SerializeField] private UIItemUnitPanelScript itemUnitPanelScript;

    // ItemSlotPanelTest
    [Space]
    [SerializeField] private UIItemSlotPanelScript itemSlotPanelScript;

    // QuestRewardItemPanelTest
    [Space]
    [SerializeField] private UIQuestRewardItemSlotPanelScript questRewardPanel;
    //===========================================

    private float currentTime;
    private bool isPointerIn;
    /// <summary>
    /// True from a successful Trigger until ResetThings, which stops Update from counting and
    /// triggering again.
    /// </summary>
    private bool isActive;

    private Func<string> outFuncLeft;
    private Func<string> outFuncRight;

    /// <summary>
    /// Used only by OUT_FUNC modes; a null function leaves that side empty.
    /// </summary>
    public void SetOutFuncs(Func<string> sFL, Func<string> sFR)
    {
        outFuncLeft = sFL;
        outFuncRight = sFR;
    }

    /// <summary>
    /// Clears the shared panel and the timer; if the pointer is still inside, the tooltip shows
    /// again after a new delay.
    /// </summary>
    public void ResetToZero()
    {
        this.ResetThings();
        MainManager.UIManager.UIToolTipPanelScript.ReInitNull();
    }

    private void Update()
    {
        if (Settings.TOOLTIP_MODE == Settings.TOOLTIPMODE.OFF)
        {
            return;
        }

        // No counting happens while the pointer is outside or the tooltip is already showing.
        if (!isPointerIn || isActive)
        {
            return;
        }

        // The reset comes before the time is added, so while the mouse keeps moving the timer
        // never gets beyond one frame's delta and the tooltip waits until the pointer rests.
        if (IsResetOnMouseMove && UIManager.IS_MOUSE_MOVED)
        {
            ResetToZero();
        }

        this.currentTime += Time.deltaTime;

        // The delays are 1 s for S1, 0.75 s for S2, 0.55 s for S3 and 0.45 s for S4.
        if (Settings.TOOLTIP_MODE == Settings.TOOLTIPMODE.S1 && this.currentTime >= 1f)
        {
            Trigger();
        }

        if (Settings.TOOLTIP_MODE == Settings.TOOLTIPMODE.S2 && this.currentTime >= 0.75f)
        {
            Trigger();
        }

        if (Settings.TOOLTIP_MODE == Settings.TOOLTIPMODE.S3 && this.currentTime >= 0.55f)
        {
            Trigger();
        }

        if (Settings.TOOLTIP_MODE == Settings.TOOLTIPMODE.S4 && this.currentTime >= 0.45f)
        {
            Trigger();
        }
    }

    private void Trigger()
    {
        if (Settings.TOOLTIP_MODE == Settings.TOOLTIPMODE.OFF)
        {
            return;
        }
        // An item mode without a panel or item returns before isActive is set, so Update retries
        // Trigger every frame while the pointer stays inside.
        if (modeLeft == MODE.ITEM_UNIT_PANEL)
        {
            if (itemUnitPanelScript == null || itemUnitPanelScript.Item == null)
            {
                return;
            }
        }
        if (modeLeft == MODE.ITEM_SLOT_PANEL)
        {
            if (itemSlotPanelScript == null || itemSlotPanelScript.Item == null)
            {
                return;
            }
        }
        if (modeLeft == MODE.QUEST_REWARD_ITEM)
        {
            if (questRewardPanel == null || questRewardPanel.Item == null)
            {
                return;
            }
        }

        this.isActive = true;

        if (this.rectTransformLink == null)
        {
            this.rectTransformLink = this.GetComponent<RectTransform>();
        }
        // Written to the shared panel on each trigger, because another listener may have set a
        // different offset.
        MainManager.UIManager.UIToolTipPanelScript.xOffSet = this.XOffSet;
        MainManager.UIManager.UIToolTipPanelScript.SetAtPosition(this.rectTransformLink, this.offsetLink);

        string left = string.Empty;

        if (modeLeft == MODE.TEXT)
        {
            left = msgLeft;
        }
        if (modeLeft == MODE.LANGUAGE_TEXT)
        {
            if (colorModeLeft == COLORMODE.NULL)
            {
                left = LanguageManager.GetEntry(msgLeft);
            }
            else
            {
                left = LanguageManager.ReplaceColors(LanguageManager.GetEntry(msgLeft), true, MainManager.Constants.COLOR_KEY_TEXT);
            }
        }
        if (modeLeft == MODE.OUT_FUNC && outFuncLeft != null)
        {
            left = outFuncLeft();
        }
        if (modeLeft == MODE.ITEM_UNIT_PANEL && itemUnitPanelScript != null)
        {
            // The item title is bolded; in color mode it is also wrapped in a color tag holding
            // COLOR_KEY_TEXT as an RGBA hex string.
            string l = itemUnitPanelScript.Item == null ? string.Empty : "<b>" + itemUnitPanelScript.Item.PSIItem.Title + "</b>";

            if (colorModeLeft == COLORMODE.NULL)
            {
                left = l;
            }
            else
            {
                left = "<color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">" + l + "</color>";
            }
        }
        if (modeLeft == MODE.ITEM_SLOT_PANEL && itemSlotPanelScript != null)
        {
            string l = itemSlotPanelScript.Item == null ? string.Empty : "<b>" + itemSlotPanelScript.Item.PSIItem.Title + "</b>";

            if (colorModeLeft == COLORMODE.NULL)
            {
                left = l;
            }
            else
            {
                left = "<color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">" + l + "</color>";
            }
        }
        if (modeLeft == MODE.QUEST_REWARD_ITEM && questRewardPanel != null)
        {
            string l = questRewardPanel.Item == null ? string.Empty : "<b>" + questRewardPanel.Item.PSIItem.Title + "</b>";

            if (colorModeLeft == COLORMODE.NULL)
            {
                left = l;
            }
            else
            {
                left = "<color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">" + l + "</color>";
            }
        }

        string right = string.Empty;

        if (modeRight == MODE.TEXT)
        {
            right = msgRight;
        }
        if (modeRight == MODE.LANGUAGE_TEXT)
        {
            // The right side is never colored; colorModeLeft affects only the left text.
            right = LanguageManager.GetEntry(msgRight);
        }
        if (modeRight == MODE.OUT_FUNC && outFuncRight != null)
        {
            right = outFuncRight();
        }

        // The same resolved list is substituted into both sides.
        if (textReplaceMode == TEXT_REPLACEMODE.LANGUAGE_ENTRIES)
        {
            List<string> list = new List<string>();
            foreach (string entry in this.textReplaceEntries)
            {
                list.Add(LanguageManager.GetEntry(entry));
            }
            left = LanguageManager.ReplaceValues(left, list.ToArray());
            right = LanguageManager.ReplaceValues(right, list.ToArray());
        }

        // A right mode of NULL uses the single-text overload; any other right mode uses the
        // two-text one, even when the right text is empty.
        if (modeRight == MODE.NULL)
        {
            MainManager.UIManager.UIToolTipPanelScript.ReInit(this.panelMode, this.sizeMode, this.alignmentMode, this.maxSizeX, left, this.minSizeX);
        }
        else
        {
            MainManager.UIManager.UIToolTipPanelScript.ReInit(this.panelMode, this.sizeMode, this.alignmentMode, this.maxSizeX, left, right, this.minSizeX);
        }
    }

    public void ResetMsgLeftKey(string key)
    {
        // Only the key changes; the new text appears at the next trigger.
        this.msgLeft = key;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        // Resetting on entry makes the delay count from the moment the pointer arrives.
        ResetThings();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        ResetThings();
        // Leaving also clears the shared panel, so a tooltip shown by this listener does not stay
        // open.
        MainManager.UIManager.UIToolTipPanelScript.ReInitNull();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only when IsResetOnClick is set does a click clear the tooltip and restart the wait.
        if (IsResetOnClick)
        {
            ResetToZero();
        }
    }

    /// <summary>
    /// Clears the triggered flag and the timer but leaves isPointerIn and the shared panel as they
    /// are.
    /// </summary>
    private void ResetThings()
    {
        isActive = false;
        currentTime = 0;
    }
}
