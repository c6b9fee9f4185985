/*
 * One selectable card-game entry that shows an icon and title and marks itself when its ID matches
 * the component's current game. Its panel colour depends on whether it is selected, enabled and
 * hovered, and pointer enter and exit refresh those colours. A click on an enabled, unselected
 * entry is passed through the UI manager chain to the game panel's ButtonActionSwitchGameSlot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIBCEntertainmentGameSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    public Image imagePanel;

    [SerializeField]
    public Image imageItem;

    [SerializeField]
    public Image imageMark;

    [SerializeField]
    public TextMeshProUGUI textTitle;

    /// <summary>
    /// ID of the card table slot shown here, copied from the definition in ReInit and sent when
    /// switching games.
    /// </summary>
    public int CurrentID;

    public bool IsSelected;

    /// <summary>
    /// Hover state; it changes the colour only when the entry is enabled and not selected.
    /// </summary>
    private bool isPointerIn;

    public bool IsEnabled = true;

    public void ReInit(PSIBuildEntertainmentInfo.PSICardTableSlot psi, int currentID)
	{
        CurrentID = psi.ID;
        // Does not call UpdateSelected, so colours change only when SetEnabled or a pointer event
        // runs; the game panel calls SetEnabled right after ReInit.
        InitFromPSI(psi, currentID);
	}

    private void InitFromPSI(PSIBuildEntertainmentInfo.PSICardTableSlot psi, int currentID)
    {
        imageItem.sprite = psi.SpriteIcon;
        textTitle.text = psi.Title;

        IsSelected = psi.ID == currentID;
        imageMark.enabled = IsSelected;
    }

    public void SetEnabled(bool isEnabled)
    {
        IsEnabled = isEnabled;
        UpdateSelected();
    }

    private void UpdateSelected()
    {
        // Selection takes priority, so a selected entry keeps the normal colour even when it is
        // disabled or hovered.
        if (IsSelected)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            return;
        }

        if (!IsEnabled)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            return;
        }

        // For an enabled, unselected entry, hovering lightens the panel from the 40 default colour
        // to the 45 one.
        if (isPointerIn)
        {            
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_45;
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // Clicking the already selected game or a disabled entry sends nothing.
        if (!IsEnabled || IsSelected)
        {
            return;
        }

        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCEntertainmentPanelScript.UIBCEntertainmentGamePanelScript.ButtonActionSwitchGameSlot(this);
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
