/*
 * Terrain job menu with four tool buttons: cut tree, mine blocks, cut plant and hunt animal. A
 * click only requests the matching PlayerTerrainJobManager mode from ModeChangeManager and plays
 * the click sound; it does not change the highlight. The highlight is set separately. Callers
 * first call SetAllUISelectButtonsSelectedFalse and then one of the Set…Selected methods, so a
 * single button stays highlighted. SetActive shows or hides the menu.
 */
using UnityEngine;

public class UITerrainJobMenuPanelScript : MonoBehaviour
{
	[SerializeField] public UIShiftHider uiShiftHider;
	[SerializeField] public UIMainSelectButtonPanelScript UIButtonSelectCutTree;
	[SerializeField] public UIMainSelectButtonPanelScript UIButtonSelectMineBlocks;
	[SerializeField] public UIMainSelectButtonPanelScript UIButtonSelectCutPlant;
	[SerializeField] public UIMainSelectButtonPanelScript UIButtonSelectHuntAnimal;

	/// <summary>
	/// Clears the highlight on all four buttons. None of the Set…Selected methods clears the
	/// others, so call this one first.
	/// </summary>
	public void SetAllUISelectButtonsSelectedFalse()
	{
		UIButtonSelectCutTree.SetSelected(false);
		UIButtonSelectMineBlocks.SetSelected(false);
		UIButtonSelectCutPlant.SetSelected(false);
		UIButtonSelectHuntAnimal.SetSelected(false);
	}

	public void SetUIButtonSelectCutTreeSelected()
	{
		UIButtonSelectCutTree.SetSelected(true);
	}

	public void SetUIButtonSelectMineBlocksBlockSelected()
	{
		UIButtonSelectMineBlocks.SetSelected(true);
	}

	public void SetUIButtonSelectCutPlantSelected()
	{
		UIButtonSelectCutPlant.SetSelected(true);
	}

	public void SetUIButtonSelectHuntAnimalSelected()
	{
		UIButtonSelectHuntAnimal.SetSelected(true);
	}

	/// <summary>
	/// Each mode handler leaves the highlight alone; it changes only after ModeChangeManager
	/// responds.
	/// </summary>
	public void ButtonActionModeCutTree()
	{
		MainManager.ModeChangeManager.SetModeTerrainJobMenuMode(PlayerTerrainJobManager.MODE.CUT_TREE);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionModeMineBlocks()
	{
		MainManager.ModeChangeManager.SetModeTerrainJobMenuMode(PlayerTerrainJobManager.MODE.MINE_TERRRAINBLOCKS);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionModeCutPlant()
	{
		MainManager.ModeChangeManager.SetModeTerrainJobMenuMode(PlayerTerrainJobManager.MODE.CUT_PLANT);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionModeHuntAnimal()
	{
		MainManager.ModeChangeManager.SetModeTerrainJobMenuMode(PlayerTerrainJobManager.MODE.HUNT_ANIMAL);
		AudioKeys.Play("aui_ui_click00");
	}

	public void SetActive(bool isActive)
	{
		uiShiftHider.SetActive(isActive);
	}
}
