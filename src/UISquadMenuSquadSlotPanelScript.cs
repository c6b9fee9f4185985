/*
 * One row of the squad menu. It shows the squad's name and creature count, and greys out the text
 * when the squad is inactive. Its buttons send select, save, clear and rename requests to
 * ModeChangeManager and AISquadManager. ReInit resets IsSelected to false, so the owning panel
 * calls SetSelected after every ReInit to restore the highlight.
 */
using UnityEngine;
using TMPro;

public class UISquadMenuSquadSlotPanelScript : MonoBehaviour
{
	[SerializeField] public TextMeshProUGUI textTitle;
	[SerializeField] public TextMeshProUGUI textCount;
	[SerializeField] public TextMeshProUGUI textKey;
	[SerializeField] public UIMainSelectButtonPanelScript uiButtonSelect;
	[SerializeField] public UIMainSelectButtonPanelScript uiButtonSave;
	[SerializeField] public UIMainSelectButtonPanelScript uiButtonDelete;
	[SerializeField] public UIMainSelectButtonPanelScript uiButtonRename;

	public AISquad AISquad;
	public bool IsSelected;

	public void ReInit(AISquad aiSquad)
	{
		// The selection is cleared here. UISquadMenuPanelScript.ReInitAfter sets it again right
		// after filling the slots.
		IsSelected = false;
		AISquad = aiSquad;

		textTitle.text = AISquad.Name;
		textCount.text = AISquad.Creatures.Count.ToString();

		ReInitButtons();

		textTitle.color = aiSquad.IsActive() ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
		textCount.color = aiSquad.IsActive() ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
		textKey.color = aiSquad.IsActive() ? MainManager.Constants.COLOR_KEY_TEXT : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
	}

	public void SetSelected(bool isSelected)
	{
		this.IsSelected = isSelected;
		ReInitButtons();
	}

	private void ReInitButtons()
	{
		uiButtonSelect.SetEnabled(AISquad.IsActive());
		uiButtonDelete.SetEnabled(AISquad.IsActive());
		// Save is enabled only when some creature is selected and this squad is not already the
		// current selection. Selecting exactly this squad's creatures therefore disables Save.
		uiButtonSave.SetEnabled(MainManager.MainPlayer.PlayerSquadController.IsAnyCreatureSelected() && !IsSelected);

		uiButtonSelect.SetSelected(IsSelected);
	}

	public void ButtonActionSelect()
	{
		MainManager.ModeChangeManager.SetModeSquadMenu(AISquad.Creatures);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionSave()
	{
		AISquadManager.NTSaveSquadClient(this.AISquad, MainManager.MainPlayer.PlayerSquadController.CurrentCreatures);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionClear()
	{
		AISquadManager.NTClearSquadClient(this.AISquad);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionEdit()
	{
		// Opens the shared name-change panel filled in with the current name. It is given
		// NTChangeNameSquadClient and this squad to apply the new name.
		MainManager.UIManager.UISquadMenuPanelScript.UINameChangePanelScript.ReInitFix(AISquadManager.NTChangeNameSquadClient, this.AISquad, UIManager.POSITION_SQUADMENU_NAME, this.AISquad.Name);
		AudioKeys.Play("aui_ui_click00");
	}
}
