/*
 * One selectable row in the quest invite list, naming an AI player. ReInit sets the name and shows
 * the remove icon if the player already takes part, else the add icon. Either mouse button
 * forwards the player to the main quest panel's invite action. Pointer enter and exit track hover,
 * and UpdateSelected picks the row color from IsEnabled and hover.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIQuestMPInviteSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField] Image imagePanel = null;
	[SerializeField] TextMeshProUGUI textTitle = null;
	[SerializeField] Image imageStatusAdd = null;
	[SerializeField] Image imageStatusRemove = null;

	public AIPlayer AIPlayer = null;

	bool isPointerIn = false;
	/// <summary>
	/// Read by ReInit and UpdateSelected; a disabled row gets the dim color and its title border is
	/// turned off.
	/// </summary>
	public bool IsEnabled = true;

	public void ReInit(AIPlayer aiPlayer, bool isExisting)
	{
		this.AIPlayer = aiPlayer;
		
		textTitle.text = aiPlayer.Title;

		// Exactly one of the two status icons is visible.
		imageStatusAdd.enabled = !isExisting;
		imageStatusRemove.enabled = isExisting;

		UITools.SetTextBorderBXEnabled(textTitle, IsEnabled);

		// Applies the panel color immediately so a reused slot doesn't keep colors from its
		// previous state.
		UpdateSelected();
	}

	void ButtonActionSelect()
	{
		MainManager.UIManager.UIQuestMainPanelScript.ButtonActionInvitePlayer(this.AIPlayer);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Left and right clicks do the same thing; other buttons are ignored, and IsEnabled is not
		// checked here.
		if (eventData.button == PointerEventData.InputButton.Left)
		{
			ButtonActionSelect();
		}
		else if (eventData.button == PointerEventData.InputButton.Right)
		{
			ButtonActionSelect();
		}
	}

	void UpdateSelected()
	{
		// Disabled uses the darker color whatever the hover state; enabled adds the highlight
		// factor to the normal color while hovered.
		if (!IsEnabled)
		{
			imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
		}
		else
		{
			if (isPointerIn)
			{
				imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
			}
			else
			{
				imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
			}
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
