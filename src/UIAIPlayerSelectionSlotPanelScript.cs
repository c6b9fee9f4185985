/*
 * Draws one AI player entry in the selection list and turns clicks into a pick. ReInit loads the
 * player's title and resets the slot to enabled and unlocked; UpdateFromMPTrading may then disable
 * it, show a lock or mark and fill the progress bar. UpdateSelected derives the panel colour from
 * the enabled flag and hover state, and a left click on an enabled slot goes to the selection
 * panel reached through MainManager.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIAIPlayerSelectionSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image imageItem;
    [SerializeField]
    private Image imageMark;
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private Image imagePanel;
    [SerializeField]
    private Image imageLocked;
    [SerializeField]
    private Image imageBar;

    public int AIPlayerID;
    
    private Action<int> action;

    private bool isPointerIn;
    private bool isEnabled = true;

    public void ReInit(int aiPlayerID, Action<int> action)
    {
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(aiPlayerID);
        this.AIPlayerID = aiPlayerID;
        this.action = action;
        imageItem.sprite = MainManager.Constants.SPRITE_AVATAR_DEFAULT;
        textTitle.text = aiPlayer.Title;
        // Resetting enabled state, lock and bar here keeps a reused slot from showing the previous
        // trading state; the mark is left to SetSelected.
        isEnabled = true;
        imageLocked.enabled = false;
        imageBar.fillAmount = 0;
        UpdateSelected();
    }

    public void SetSelected(bool isSelected)
    {
        imageMark.enabled = isSelected;
    }

    public void ButtonActionItem()
    {
        action(AIPlayerID);
    }

    public void SetEnabled(bool value)
    {
        isEnabled = value;
        UpdateSelected();
    }

    public void UpdateFromMPTrading(float time, bool isExisting, bool isInvalid, bool isWFSV)
    {
        // A running trade time, an invalid table or an existing combo each disable the slot; for
        // example time 0.4, existing and valid shows the mark, hides the lock and fills the bar to
        // 40%, while time -1, not existing and valid leaves it enabled.
        if (time != -1 || isInvalid || isExisting)
        {
            isEnabled = false;
            imageLocked.enabled = isExisting == false || isInvalid == true;
            imageMark.enabled = (isExisting == true && isInvalid == false);
            imageBar.fillAmount = time;
        }
        else
        {
            isEnabled = true;
            imageLocked.enabled = false;
            imageBar.fillAmount = 0;
        }
        // Overrides both branches: the slot is disabled, but its lock, mark and bar stay as set
        // above.
        if(isWFSV)
        {
            isEnabled = false;
        }
        UpdateSelected();
    }

    private void UpdateSelected()
    {
        // A disabled slot keeps the dim colour even while hovered.
        if (!isEnabled)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
            return;
        }

        if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (!isEnabled)
            return;

        if (eventData.button == PointerEventData.InputButton.Left)
        {
            MainManager.UIManager.UIAIPlayerSelectionPanelScript.ButtonActionSlot(AIPlayerID);
        }
        else
        {
            AudioKeys.Play("aui_ui_click00_deep");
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
