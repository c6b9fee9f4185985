/*
 * Drives one message slot. ReInit fills it with text and an optional log entry, restarts its fade
 * timer and marks it active. UpdateInfo fades it each frame as the timer runs down, and the owning
 * list calls IsFinishedAndActive to decide when to retire it. Its background panel mirrors its
 * alpha, height and hover color, and a click asks LogInfo to go to the entry's target, playing a
 * sound when that succeeds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIIngameInfoMsgMenuSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] Image imagePanel;
    [SerializeField] public TextMeshProUGUI textMsg;
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] RectTransform rectTransformText;
    [SerializeField] public RectTransform rectTransformImage;

    [SerializeField] public SyncTimerCoolDown ntTimerCD = new SyncTimerCoolDown(5);

    /// <summary>
    /// Height of the text after the last layout rebuild; the parent list sums these values to size
    /// its scroll content.
    /// </summary>
    public float SizeY;
    bool isActive;
    public UIIngameInfoMsgMenuSlotBackPanelScript uiBack;

    public LogInfo.LIBase LI = null;
    bool isPointerIn = false;

    public void Init(UIIngameInfoMsgMenuSlotBackPanelScript uiBack)
    {
        this.uiBack = uiBack;
    }

    public void ReInit(string msg, LogInfo.LIBase li = null)
    {
        ntTimerCD.SetMin();
        canvasGroup.alpha = 1;
        uiBack.CanvasGroup.alpha = canvasGroup.alpha;

        LI = li;

        ReInitMsg(msg);

        isActive = true;
    }



    public void ReInitMsg(string msg)
    {
        textMsg.text = msg;

        // The rebuild must come first so that sizeDelta.y reflects the new text rather than the
        // previous one.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformText);

        SizeY = rectTransformText.sizeDelta.y;
        rectTransformImage.sizeDelta = new Vector2(rectTransformImage.sizeDelta.x, SizeY);
        uiBack.RectTransform.sizeDelta = new Vector2(rectTransformImage.sizeDelta.x, SizeY);
    }


    public void UpdateInfo()
    {
        ntTimerCD.UpdateOnlyPlayAndStop();
        // CanvasGroup alpha is limited to 0..1, so the slot stays opaque until time left drops
        // below about 0.27 (1/3.65) and then fades linearly; e.g. 0.137 left gives alpha 0.5.
        canvasGroup.alpha = ntTimerCD.GetTimeLeft() * 3.65f;
        uiBack.CanvasGroup.alpha = canvasGroup.alpha;
    }

    /// <summary>
    /// Puts the timer at its minimum and hides the slot; used for freshly created, still empty
    /// slots.
    /// </summary>
    public void SetFinsihed()
    {
        ntTimerCD.SetMin();
        canvasGroup.alpha = 0;
        uiBack.CanvasGroup.alpha = canvasGroup.alpha;
    }

    public void DeactivatePanel()
    {
        isActive = false;
    }

    public bool IsActivated() => isActive;

    /// <summary>
    /// True only for a slot holding a message whose timer has run out; idle slots are ignored.
    /// </summary>
    public bool IsFinishedAndActive() => ntTimerCD.Check() && isActive;

    /// <summary>
    /// Hover color goes on the background panel's image, not on this slot's own image.
    /// </summary>
    void UpdateSelected()
    {
        if (isPointerIn == true)
        {
            if (uiBack != null)
                uiBack.ImagePanel.color = MainManager.Constants.COLOR_LOGINFO_BUTTON_HIGHLIGHT;
        }
        else
        {
            if (uiBack != null)
                uiBack.ImagePanel.color = MainManager.Constants.COLOR_LOGINFO_BUTTON_NORMAL;
        }
    }

    void TryGoToPosition()
    {
        bool succ = LogInfo.TryGoToTargetPositionFromLI(LI);
        if (succ == true)
        {
			AudioKeys.Play("aui_ingame_gototarget");
		}
    }

    /// <summary>
    /// Refreshes the hover color before attempting the jump to the entry's target.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        UpdateSelected();

        TryGoToPosition();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();
    }

}
