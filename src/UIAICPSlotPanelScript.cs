/*
 * Drives one clickable slot in the AICP panel, which acts as a copy, reset-to-default or paste
 * action for the AICP mode stored in Mode. ReInit must run before clicks take effect, because it
 * stores the owning panel and works out from the global AICPF.Mode whether the slot is enabled,
 * selected and what its title says. Pointer enter and exit only track hover and recolor the
 * background. A click on an enabled slot is passed back to the owning panel through
 * ButtonActionSlot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIAICPSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{

    [SerializeField]
    private Image imagePanel;
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private Image imageSelected;
    [SerializeField]
    private Image imageReset;
    [SerializeField]
    public bool IsCopy;
    [SerializeField]
    public bool IsSetToDefault;
    [SerializeField]
    public AICPF.MODE Mode;

    public UIAICPPanelScript UIAICPPanelScript;


    private bool isPointerIn;
    public bool IsEnabled = true;

    public void ReInit(UIAICPPanelScript u)
    {
        UIAICPPanelScript = u;

        // Copy and reset slots are always enabled. A paste slot is enabled only when the global
        // AICPF.Mode equals this slot's Mode.
        IsEnabled = IsCopy || IsSetToDefault || AICPF.Mode == Mode;

        // The selected marker shows only on a paste slot whose mode is the active one, so it never
        // appears on copy or reset slots.
        imageSelected.enabled = !IsCopy && !IsSetToDefault && AICPF.Mode == Mode;
        imageReset.enabled = IsSetToDefault;
        if (IsCopy)
        {
            // The localization key is the action prefix plus the lowercased enum name of Mode. A
            // copy slot looks up ui_ingame_aicp_copy_ followed by that name.
            textTitle.text = LanguageManager.GetEntry("ui_ingame_aicp_copy_" + Mode.ToString().ToLower());
        }
        else if (IsSetToDefault)
        {
            textTitle.text = LanguageManager.GetEntry("ui_ingame_aicp_reset_" + Mode.ToString().ToLower());
        }
        else
        {
            textTitle.text = LanguageManager.GetEntry("ui_ingame_aicp_paste_" + Mode.ToString().ToLower());
        }
        UITools.SetTextBorderBXEnabled(textTitle, IsEnabled);

        // Refreshes the background color straight away, because enabled state may have changed
        // while the hover flag stayed the same.
        UpdateSelected();
    }

    private void ButtonActionSelect()
    {
        // Disabled slots swallow clicks, so the owning panel only ever gets enabled slots.
        if (!IsEnabled)
        {
            return;
        }
        UIAICPPanelScript.ButtonActionSlot(this);
    }



    #region IPointerClickHandler

    public void OnPointerClick(PointerEventData eventData)
    {
        // Left and right buttons both trigger the same action. Any other button, such as middle,
        // does nothing.
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            ButtonActionSelect();
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            ButtonActionSelect();
        }
    }
    #endregion

    private void UpdateSelected()
    {
        // Disabled state takes priority over hover, so a hovered disabled slot keeps the dim
        // color.
        if (!IsEnabled)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
        } 
        else if (isPointerIn)
        {
            // Hover adds the highlight factor to each channel of the base color.
            imagePanel.color =
                MainManager.Constants.COLOR_PANEL_DEFAULT_40 +
                MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
        }
        else
        {
            imagePanel.color =
                MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
    }
    #region IPointerEnterHandler

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        UpdateSelected();
    }
    #endregion

    #region IPointerExitHandler

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();
    }

    #endregion


}
