/*
 * Drives one slot in the event stack: each frame it advances its timers, moves itself and
 * recolours its panels from the linked event's state. Its x is the newer neighbour's x plus a step
 * scaled by that neighbour's shift-in progress. Its y comes from its own shift-in progress minus a
 * swing and selection dip. Init must run first, since the per-frame update and InitAfter skip
 * their work while AIEvent is null.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIEventSlotPanelScript : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private AnimationCurve animationCurveSwing;
    [SerializeField]
    private CanvasGroup canvasGroupBlink;

    [SerializeField]
    public Image ImageEvent;

    [SerializeField]
    private Image imageCallsign;

    [SerializeField]
    private Image imageMPInvite;
    [SerializeField]
    private Image imageMPQuest;

    [SerializeField]
    private Image imageQuestSuccess;
    [SerializeField]
    private Image imageQuestWasSuccess;

    [SerializeField]
    private Image imageCheckMark;

    [SerializeField]
    private Image imagePanel;
    [SerializeField]
    private Image imagePanel2;

    [SerializeField]
    private TextMeshProUGUI textDebug;

    /// <summary>
    /// This is the newer neighbour, nearer the front of the panel's list, and its position and
    /// shift-in progress set this slot's x. It is null for the newest slot.
    /// </summary>
    public UIEventSlotPanelScript PrevUIEventSlotPanelScript;
    /// <summary>
    /// This is the older neighbour, relinked by the panel when a slot between them is culled.
    /// </summary>
    public UIEventSlotPanelScript LastUIEventSlotPanelScript;
    public AIEvent AIEvent;

    [NonSerialized]
    public SyncTimerOneLoop syncTimerOLNetwork = new SyncTimerOneLoop(0.45f);
    [NonSerialized]
    public SyncTimerOneLoop syncTimerOLSwing = new SyncTimerOneLoop(0.45f);
    /// <summary>
    /// SetShiftIn sets this timer's direction. Its CurrentTime sets this slot's y and the next
    /// older slot's spacing, and IsDead waits for it to reach 0.
    /// </summary>
    [NonSerialized]
    public SyncTimerUpDown syncTimerUDShiftUp = new SyncTimerUpDown(2.2f, 2.2f);
    /// <summary>
    /// Raised while the slot is hovered or selected, and its CurrentTime adds to the downward dip.
    /// </summary>
    [NonSerialized]
    public SyncTimerUpDown syncTimerUDShiftSelected = new SyncTimerUpDown(9f, 9f);

    public bool isShiftIn;
    private Color colorPanel;
    /// <summary>
    /// Set only by SetDestroyed, and IsDead requires it.
    /// </summary>
    private bool isDestroyed;

    [SerializeField]
    private UIDoubleClickListener uiDoubleClickListener;

    /// <summary>
    /// ReInit clears this to NULL, and FAILED or SUCCESSES override every other panel colour in
    /// UpdateSelected.
    /// </summary>
    public AIEvent.REMOVE_REASON RemoveReason;

    private bool isPointerIn;

    public void ReInit()
    {
        this.RemoveReason = AIEvent.REMOVE_REASON.NULL;
    }

    /// <summary>
    /// Hides the MP invite, MP quest and check-mark icons, and InitAfter turns the first two back
    /// on as the event needs.
    /// </summary>
    public void Init(AIEvent aiEvent)
    {
        this.AIEvent = aiEvent;

        this.imageMPInvite.enabled = false;
        this.imageMPQuest.enabled = false;
        this.imageCheckMark.enabled = false;
    }

    public void InitAfter()
    {
        // The invite icon takes precedence, and the quest icon needs a non-null controller with MP
        // selected.
        if (this.AIEvent is AIEventQuest)
        {
            AIEventQuest aiEventQuest = this.AIEvent as AIEventQuest;

            if (aiEventQuest.Type == AIEventQuest.TYPE.MP_INVITE)
            {
                this.imageMPInvite.enabled = true;
            }
            else if (aiEventQuest.AIQuestController != null && aiEventQuest.AIQuestController.IsMPSelected())
            {
                this.imageMPQuest.enabled = true;
            }
        }
    }

    public void SetShiftIn(bool shiftIn)
    {
        this.isShiftIn = shiftIn;
        this.syncTimerUDShiftUp.IsUp = this.isShiftIn;
    }

    public void SetDestroyed()
    {
        this.isDestroyed = true;
    }

    public void UpdateUIEventSlotPanelScript()
    {
        // update Text
        if (this.AIEvent == null)
        {
            // Without an event the slot neither advances its timers nor moves, so it keeps its
            // last position.
            return;
        }

        this.textDebug.enabled = DebugSettings.IS_SHOW_EVENTIDS;
        this.textDebug.text = "id" + this.AIEvent.EventID;

        // update Detect
        if (this.AIEvent.IsMainOwnerIsSeen())
        {
            this.imageCallsign.enabled = false;
            syncTimerOLSwing.UpdateAsyncWithEnd();
        }
        else
        {
            this.imageCallsign.enabled = true;
            syncTimerOLSwing.UpdateAsync();
            syncTimerOLNetwork.UpdateAsync();
        }

        // update Mouse In
        if (this.isPointerIn || MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.IsSelected(this.AIEvent))
        {
            syncTimerUDShiftSelected.IsUp = true;
        }
        else
        {
            syncTimerUDShiftSelected.IsUp = false;
        }

        // This must run before UpdateSelected, which falls back to colorPanel when no override
        // colour applies.
        this.CalcualteColor();

        syncTimerUDShiftUp.UpdateAsync();
        syncTimerUDShiftSelected.UpdateAsync();

        float xbefore = UIEventPanelScript.XSTART;
        float tXbefore = 0f;
        float tY = syncTimerUDShiftUp.CurrentTime;
        // Below 0.6 of shift-in progress there is no vertical offset, and from 0.65 the offset is
        // mapped up to its full value at 1.
        tY = tY < 0.6f ? 0f : MathFunctions.Map0To1(tY, 0.65f, 1f);

        if (this.PrevUIEventSlotPanelScript != null)
        {
            xbefore = this.PrevUIEventSlotPanelScript.rectTransform.anchoredPosition.x;
            tXbefore = this.PrevUIEventSlotPanelScript.syncTimerUDShiftUp.CurrentTime;
            // The neighbour's progress up to 0.65 drives the spacing, and past 0.65 the full XDIST
            // step applies.
            tXbefore = tXbefore <= 0.65f ? MathFunctions.Map0To1(tXbefore, 0, 0.65f) : 1f;
        }

        // For example, a curve value of 0.4 and a selection time of 0.3 give 10 * 0.7 = 7 units
        // down, and any sum over 1 is clamped to 10.
        float tSwingMove = 10f * (this.animationCurveSwing.Evaluate(this.syncTimerOLSwing.CurrentTime) + syncTimerUDShiftSelected.CurrentTime);
        tSwingMove = Mathf.Clamp(tSwingMove, 0f, 10f);

        // With YSTART 20 and YDIST -68, a fully shifted-in slot with no dip sits at y -48, and one
        // not shifted in sits at y 20. A fully shifted-in Prev at x 70 puts this slot at x 140.
        float targetY = UIEventPanelScript.YSTART + UIEventPanelScript.YDIST * tY - tSwingMove;
        float targetX = xbefore + tXbefore * UIEventPanelScript.XDIST;

        this.rectTransform.anchoredPosition = new Vector2(targetX, targetY);

        this.UpdateSelected();
    }

    /// <summary>
    /// The two quest icons are mutually exclusive, and each setter shows one and hides the other.
    /// </summary>
    public void SetQuestSucess()
    {
        this.imageQuestSuccess.enabled = true;
        this.imageQuestWasSuccess.enabled = false;
    }

    public void SetQuestWasSuccess()
    {
        this.imageQuestSuccess.enabled = false;
        this.imageQuestWasSuccess.enabled = true;
    }

    private void CalcualteColor()
    {
        // Lightens the base colour by up to 0.15 per RGB channel, following the swing curve. A
        // curve value of 1 adds 0.15 to each channel, and alpha is unchanged.
        float f = this.animationCurveSwing.Evaluate(this.syncTimerOLSwing.CurrentTime) * 0.15f;
        this.colorPanel = GetColorNormal() + new Color(f, f, f, 0f);
    }

    public bool IsDead()
    {
        // All three must hold: the slot is shifting out, its shift-in time is exactly 0 and it is
        // marked destroyed.
        return !isShiftIn && this.syncTimerUDShiftUp.CurrentTime == 0f && isDestroyed;
    }

    private void UpdateSelected()
    {
        if (this.AIEvent == null)
        {
            return;
        }

        // Colours take priority in this order: remove reason, info-panel selection, hover, then
        // the pulsing colorPanel, which returns early.
        Color targetColor = MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_SELECTED;

        if (this.RemoveReason == AIEvent.REMOVE_REASON.FAILED)
        {
            targetColor = MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_FAILED;
        }
        else if (this.RemoveReason == AIEvent.REMOVE_REASON.SUCCESSES)
        {
            targetColor = MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_SUCCESS;
        }
        else if (MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.IsSelected(this.AIEvent))
        {
            targetColor = this.GetColorSelected();
        }
        else if (this.isPointerIn)
        {
            targetColor = this.GetColorHighLight();
        }
        else
        {
            this.imagePanel.color = colorPanel;
            this.imagePanel2.color = colorPanel;
            return;
        }

        this.imagePanel.color = targetColor;
        this.imagePanel2.color = targetColor;
    }

    /// <summary>
    /// Default and special events share the neutral color; any unlisted color type also falls back to
    /// neutral.
    /// </summary>
    private Color GetColorNormal()
    {
        if (this.AIEvent != null)
        {
            if (this.AIEvent.ItemAIEvent.ColorType == AIEventManager.COLORTYPE.DEFAULT || this.AIEvent.IsSpecialEvent())
            {
                return MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_NORMAL;
            }
            if (this.AIEvent.ItemAIEvent.ColorType == AIEventManager.COLORTYPE.RED)
            {
                return MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_NORMAL_RED;
            }
            if (this.AIEvent.ItemAIEvent.ColorType == AIEventManager.COLORTYPE.YELLOW)
            {
                return MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_NORMAL_YELLOW;
            }
        }

        return MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_NORMAL;
    }

    private Color GetColorHighLight()
    {
        if (this.AIEvent != null)
        {
            if (this.AIEvent.ItemAIEvent.ColorType == AIEventManager.COLORTYPE.DEFAULT || this.AIEvent.IsSpecialEvent())
            {
                return MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_HIGHLIGHT;
            }
            if (this.AIEvent.ItemAIEvent.ColorType == AIEventManager.COLORTYPE.RED)
            {
                return MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_HIGHLIGHT_RED;
            }
            if (this.AIEvent.ItemAIEvent.ColorType == AIEventManager.COLORTYPE.YELLOW)
            {
                return MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_HIGHLIGHT_YELLOW;
            }
        }

        return MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_HIGHLIGHT;
    }

    private Color GetColorSelected()
    {
        if (this.AIEvent != null)
        {
            if (this.AIEvent.ItemAIEvent.ColorType == AIEventManager.COLORTYPE.DEFAULT || this.AIEvent.IsSpecialEvent())
            {
                return MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_SELECTED;
            }
            if (this.AIEvent.ItemAIEvent.ColorType == AIEventManager.COLORTYPE.RED)
            {
                return MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_SELECTED_RED;
            }
            if (this.AIEvent.ItemAIEvent.ColorType == AIEventManager.COLORTYPE.YELLOW)
            {
                return MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_SELECTED_YELLOW;
            }
        }

        return MainManager.Constants.COLOR_AIEVENTINFO_BUTTON_SELECTED;
    }

    private Color GetAIEventSpecialColorNormal()
    {
        return Color.black;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (this.AIEvent == null)
        {
            return;
        }

        // Opens this event in the info panel and recolours the slot now, not on the next frame.
        MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.ReInit(this.AIEvent, true);

        UpdateSelected();
        AIEventManager.UIAIEventOwnerSeenActionClient(AIEvent);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The colour changes at once, and the selection dip follows on the next per-frame update.
        isPointerIn = true;

        UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;

        UpdateSelected();
    }
}
