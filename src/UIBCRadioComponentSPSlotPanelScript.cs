/*
 * A row in the list of radio calls, showing a call's sprite and title with either its price or its
 * arrival countdown. ReInit picks the mode from IsCallDone. A finished call shows the check mark
 * and the time left on NTTimerArrive, while a pending call shows FullPrice and the outstanding
 * icon. Update refreshes the countdown every frame, but only in the finished mode. A left click
 * opens the info menu for the call.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBCRadioComponentSPSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image imageItem;
    [SerializeField] private Image imagePanel;
    [SerializeField] private TextMeshProUGUI textTitle;
    [SerializeField] private TextMeshProUGUI textInfo;
    [SerializeField] private Image imageOutstanding;
    [SerializeField] private Image imageMark;

    private AIRadioMessageManager.AIPlayerRadioMessageInfo aiInfo;

    private bool isPointerIn;

    /// <summary>
    /// aiPlayerID is not read here.
    /// </summary>
    public void ReInit(AIRadioMessageManager.AIPlayerRadioMessageInfo aiInfo, int aiPlayerID)
    {
        this.aiInfo = aiInfo;
        
        imageItem.sprite = aiInfo.AIRadioMessageInfo.Sprite;
        textTitle.text = aiInfo.AIRadioMessageInfo.Title;

        UpdateSelected();

        // Both icons are cleared first, so exactly one of them shows after the branch below.
        imageOutstanding.enabled = false;
        imageMark.enabled = false;
        if (aiInfo.IsCallDone)
        {
            textInfo.text = NTTimeManager.ConvertToCoolMappedValue(aiInfo.NTTimerArrive.GetTimeLeftFloat());
            imageMark.enabled = true;
        }
        else
        {
            textInfo.text = AITradeManager.ConvertToCurrencyString(aiInfo.FullPrice);
            imageOutstanding.enabled = true;
        }
    }

    private void Update()
    {
        // IsCallDone is read again every frame. A call that finishes after ReInit gets its
        // countdown text updated here, but its icons stay as they were until the next ReInit.
        if (aiInfo == null || !aiInfo.IsCallDone)
        {
            return;
        }

        textInfo.text = NTTimeManager.ConvertToCoolMappedValue(aiInfo.NTTimerArrive.GetTimeLeftFloat());
    }

    /// <summary>
    /// A right click is accepted but does nothing and plays no sound.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCRadioComponentPanelScript.UIBCRadioComponentSPPanelScript.ButtonActionInfoMenu(aiInfo);

            AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
        }
    }

    private void UpdateSelected()
    {
        if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_25 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_25;
        }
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
