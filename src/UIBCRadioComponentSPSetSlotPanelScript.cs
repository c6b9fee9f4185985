/*
 * One option row in the setup panel's list, with a checkbox. Its stored index is its position in
 * that list. The checkbox and clicks on the row both go to the setup panel's ButtonActionSlot with
 * that index. That call toggles the shared selection and redraws every row through ReInit, which
 * reads the checkbox state back from AIPlayerRadioMessageInfoCurrent.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBCRadioComponentSPSetSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image imageItem;
    [SerializeField] private Image imagePanel;
    [SerializeField] private TextMeshProUGUI textTitle;

    [SerializeField] private UIButtonCheckMark uiButtonCheckMark;

    private AIRadioMessageInfo.AIRadioMessageOption aiInfo;

    private int index;
    private bool isPointerIn;

    public void ReInit(AIRadioMessageInfo.AIRadioMessageOption aiInfo, int index)
    {
        this.aiInfo = aiInfo;
        this.index = index;

        imageItem.sprite = aiInfo.Sprite;
        textTitle.text = aiInfo.Title;

        UpdateSelected();

        // The down action is assigned again on each ReInit, and the checkbox state is set from the
        // shared selection rather than from any local flag.
        uiButtonCheckMark.SetActionDown(ButtonActionCheckBox);
        uiButtonCheckMark.SetOn(AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.ContainsSlotSelectedIndex(index));
    }

    private void ButtonActionCheckBox(UIButtonCheckMark u)
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCRadioComponentPanelScript.UIBCRadioComponentSPPanelScript.UIBCRadioComponentSPSetPanelScript.ButtonActionSlot(index);

        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CHECKBOX00);
    }

    /// <summary>
    /// Left and right clicks both toggle the option, and other buttons are ignored. The null
    /// argument is never read by the handler.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            ButtonActionCheckBox(null);
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            ButtonActionCheckBox(null);
        }
    }

    /// <summary>
    /// Both branches use the same colour, so hovering does not change the panel.
    /// </summary>
    private void UpdateSelected()
    {
        if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_25;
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
