/*
 * Shows a scrolling list of in-game log messages from a reusable pool of slot panels, each paired
 * with a background panel under a separate parent. UpdateMsg gives the next free slot a message
 * and raises the target height WantYPos by that slot's height. Each LateUpdate refreshes every
 * slot's fade, retires the front slot once its timer has finished, and eases CurrentYPos toward
 * WantYPos so the list slides. Active slots sit at the front of uiTextsUpdate and retired ones are
 * rotated to the end for reuse. Init pre-creates five slots, and more are added only when every
 * slot is in use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIIngameInfoMsgMenuPanelScript : MonoBehaviour
{
    public static float LINE_MULTIPLIER = 20f;
    public const float TEXT_PANEL_SIZE = 26f;

    [SerializeField] GameObject prefabTextMsg;
    [SerializeField] Transform parentTextMsg;

    [SerializeField] GameObject prefabTextBack;
    [SerializeField] Transform parentTextBack;

    [SerializeField] RectTransform rectTransformContent;
    [SerializeField] ScrollRect scrollRect;
    [SerializeField] RectTransform rectTransformMsgs;
    [SerializeField] RectTransform rectTransformMsgsBackMask;
    [SerializeField] RectTransform rectTransformMsgsBack;
    /// <summary>
    /// Number of slots in use; the next message goes into uiTextsUpdate[currentPanelIndex], so
    /// indices 0 to currentPanelIndex - 1 are the active ones.
    /// </summary>
    [SerializeField] int currentPanelIndex;

    /// <summary>
    /// Slot pool in display order: active slots first, idle ones after them.
    /// </summary>
    [SerializeField] List<UIIngameInfoMsgMenuSlotPanelScript> uiTextsUpdate = new List<UIIngameInfoMsgMenuSlotPanelScript>();

    /// <summary>
    /// Its current value sets the alpha of both scroll canvas groups, so it fades the scroll area
    /// in or out.
    /// </summary>
    [SerializeField] public NTTimerUpDown ntTimerCD = new NTTimerUpDown(2, 2, NTTimerUpDown.MODE.NULL);
    [SerializeField] CanvasGroup canvasGroupScroll;
    [SerializeField] CanvasGroup canvasGroupScrollBack;

    /// <summary>
    /// WantYPos is the summed SizeY of the active slots and becomes the content height; CurrentYPos
    /// is the animated offset that climbs toward it.
    /// </summary>
    float WantYPos = 0;
    float CurrentYPos = 0;
    public void Init()
    {
		for (int i = 0; i < 5; i++)
			AddNewPanel();
    }

    /// <summary>
    /// Destroys every slot together with its background panel, then resets counters and hides the
    /// scroll area; with the list empty, the next message creates a fresh slot.
    /// </summary>
    public void DestroyAll()
    {
		foreach (var item in uiTextsUpdate)
		{
			GameObject.Destroy(item.uiBack.gameObject);
			GameObject.Destroy(item.gameObject);
		}
		uiTextsUpdate.Clear();

		currentPanelIndex = 0;
		canvasGroupScroll.alpha = 0;
		canvasGroupScrollBack.alpha = 0;
		WantYPos = 0;
		CurrentYPos = 0;
		RebuildPanel();
	}

    void AddNewPanel()
    {
		// The message panel goes under parentTextMsg and its background under parentTextBack;
		// SetFinsihed below leaves the new slot invisible with its timer at the minimum until a
		// message fills it.
		var panel = UITools.CreateAndLinkPanelPrefab(prefabTextMsg, parentTextMsg, uiTextsUpdate);

		var backPanelGO = Instantiate(prefabTextBack, parentTextBack);

        panel.gameObject.SetActive(true);
        panel.Init(backPanelGO.GetComponent<UIIngameInfoMsgMenuSlotBackPanelScript>());
        backPanelGO.gameObject.SetActive(true);

        panel.SetFinsihed();
    }

    private void LateUpdate()
    {
        //Timers update

        UpdateTexts();
        UpdatePositions();
    }

    void UpdateTexts()
    {
        for (int i = 0; i < uiTextsUpdate.Count; i++)
            uiTextsUpdate[i].UpdateInfo();

        // Only the front slot, the oldest, is examined because the loop always breaks after one
        // pass, so at most one expired slot is retired per frame.
        for (int i = 0; i < uiTextsUpdate.Count; i++)
        {
            if (uiTextsUpdate[i].IsFinishedAndActive())
            {
                RemovePanel(0);
                i--;
            }
            break;
        }

        ntTimerCD.UpdateASync();

        canvasGroupScroll.alpha = ntTimerCD.GetCurrentValue();
        canvasGroupScrollBack.alpha = ntTimerCD.GetCurrentValue();

    }

    void RemovePanel(int index)
	{
		// Both heights drop by the same amount, so their gap is unchanged and the removal starts
		// no new slide animation.
		currentPanelIndex -= 1;
        WantYPos -= uiTextsUpdate[index].SizeY;
        CurrentYPos -= uiTextsUpdate[index].SizeY;

        DeactivatePanel(index);

		RebuildPanel();
    }

    void DeactivatePanel(int index)
    {
        // Always takes the front slot and rotates the list left by one; e.g. [A,B,C,D,E] with A
        // expired becomes [B,C,D,E,A], keeping active slots contiguous at the front.
        var uiStruct = uiTextsUpdate[0];

        for (int i = 0; i < uiTextsUpdate.Count - 1; i++)
        {
            uiTextsUpdate[i] = uiTextsUpdate[i + 1];
        }
        uiTextsUpdate[uiTextsUpdate.Count - 1] = uiStruct;

        uiStruct.DeactivatePanel();
        // Moving both transforms last among their siblings keeps the on-screen layout order
        // matching the list order.
        uiStruct.transform.SetAsLastSibling();
        uiStruct.uiBack.transform.SetAsLastSibling();

		LogInfo.TryRemoveLI(uiStruct.LI);
	}

	void RebuildPanel()
    {
        UpdatePositions();

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformMsgs);

        // The content height follows the summed message height so the scroll view covers exactly
        // the active messages.
        rectTransformContent.sizeDelta = new Vector2(rectTransformContent.sizeDelta.x, WantYPos);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);

        // The scroll area fades in only while the total message height exceeds 130.
        ntTimerCD.SetOnOff(WantYPos > 130);

        // Setting the scrollbar to 0 and then 1 before restoring it makes it register value
        // changes after the resize, while the position ends where it was.
        var value = scrollRect.verticalScrollbar.value;
        scrollRect.verticalScrollbar.value = 0;
        scrollRect.verticalScrollbar.value = 1;
        scrollRect.verticalScrollbar.value = value;
    }

    void UpdatePositions()
    {
        // Rises at 240 units per second and stays within 0 and WantYPos; e.g. a new 26-high
        // message with deltaTime 0.05 advances 12, 24, then clamps at 26 on the third frame.
        CurrentYPos = Mathf.Clamp(CurrentYPos + Time.deltaTime * 240, 0, WantYPos);

        // This y is provisional: it is replaced below by the back panel's y plus the scroll
        // content's y, while the mask takes the negated content offset.
        rectTransformMsgs.anchoredPosition = new Vector2(rectTransformMsgs.anchoredPosition.x, CurrentYPos);
        rectTransformMsgsBack.anchoredPosition = new Vector2(rectTransformMsgs.anchoredPosition.x, CurrentYPos);
        rectTransformMsgsBackMask.anchoredPosition = new Vector2(rectTransformMsgsBackMask.anchoredPosition.x, -rectTransformContent.anchoredPosition.y);
        rectTransformMsgs.anchoredPosition = new Vector2(rectTransformMsgs.anchoredPosition.x, rectTransformMsgsBack.anchoredPosition.y + rectTransformContent.anchoredPosition.y);
    }

    void UpdateMsg(string msg, LogInfo.LIBase li = null)
    {
        // Grows the pool only when every slot is already in use.
        if (currentPanelIndex == uiTextsUpdate.Count)
        {
            AddNewPanel();
        }

        var uiStruct = uiTextsUpdate[currentPanelIndex];
        currentPanelIndex++;

        uiStruct.ReInit(msg, li);
        WantYPos += uiStruct.SizeY;

        RebuildPanel();
    }

    #region PUBLIC UPDATES
    public void AddTextMsg(string msg)
    {
        UpdateMsg(msg);
    }

    public void AddTextMsgStacked(LogInfo.LIBase li)
    {
        // If an active slot already shows this log entry, its text is replaced in place and
        // WantYPos is corrected by the height change; e.g. a change from 26 to 46 adds 20. The
        // timer and order stay as they were, and no rebuild runs here.
        for (int i = 0; i < uiTextsUpdate.Count; i++)
        {
            if (uiTextsUpdate[i].IsActivated() && uiTextsUpdate[i].LI == li)
            {
                WantYPos -= uiTextsUpdate[i].SizeY;
                uiTextsUpdate[i].ReInitMsg(li.Msg);
                WantYPos += uiTextsUpdate[i].SizeY;
                return;
            }
        }

        UpdateMsg(li.Msg, li);
    }

    public void AddTextMsg(LogInfo.LIBase li)
    {
        UpdateMsg(li.Msg, li);
    }

    /// <summary>
    /// Counts active slots from the newest backward: 0 is the most recent message, 1 the one
    /// before, and -1 means the entry is not shown.
    /// </summary>
    public int GetLIPosition(LogInfo.LIBase li)
    {
        int pos = 0;

        for (int i = uiTextsUpdate.Count - 1; i >= 0; i--)
        {
            if (uiTextsUpdate[i].IsActivated() == false)
                continue;

            if (uiTextsUpdate[i].IsActivated() == true && uiTextsUpdate[i].LI == li)
            {
                return pos;
            }
            pos++;
        }

        return -1;
    }

    #endregion PUBLIC UPDATES
}
