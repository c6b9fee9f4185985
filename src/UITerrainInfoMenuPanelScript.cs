/*
 * Terrain info menu with three mode buttons: normal, room and MP control. Each button handler sets
 * the player's interact mode and then calls ModeChangeManager.SetModeTerrainInfoMenu. ReInit
 * highlights the button for the current mode and opens the matching info panel. Update refreshes
 * the normal or room info on every frame while the menu is visible. Every handler does nothing
 * when there is no main player.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITerrainInfoMenuPanelScript : MonoBehaviour
{
	[SerializeField] public UIShiftHider uiShiftHider;
	[SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonNormal;
	[SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonRoom;
	[SerializeField] public UIMainSelectButtonPanelScript uiSelectButtonMPControl;

	public void Init()
	{
		
	}

	public void ReInit()
	{
		if (MainManager.MainPlayer == null)
		{
			return;
		}

		// Clearing all three buttons first means exactly one ends up highlighted.
		SetAllButtonsSelectedFalse();

		if (MainManager.MainPlayer.PlayerInteractController.Mode == PlayerInteractController.MODE.ROOM)
		{
			uiSelectButtonRoom.SetSelected(true);
			// The room panel opens with a null room. Update then passes
			// PlayerInteractController.Room on every frame.
			MainManager.UIManager.UIRoomInfoPanelScript.ReInit(null, this, new UnityEngine.Vector2(251f, -591f));
			// Set for room and MP control modes only; nothing in this class sets it back to false.
			Settings.IS_IN_TERRAIN_INFO_MENU = true;
		}
		else if(MainManager.MainPlayer.PlayerInteractController.Mode == PlayerInteractController.MODE.MP_CONTROL)
		{
			uiSelectButtonMPControl.SetSelected(true);
			MainManager.UIManager.UIMPControlPanelScript.ReInit();
			Settings.IS_IN_TERRAIN_INFO_MENU = true;
		}
		else
		{
			uiSelectButtonNormal.SetSelected(true);
			// Normal mode starts with a title and one empty line. Update replaces the text with
			// InfoMsg on every frame.
			MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(LanguageManager.GetEntry("ui_main_action_terrainjobs_cuttree_button_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, new string[] { string.Empty });
		}

		// Runs after whichever mode branch was taken.
		MainManager.BuildingManager.BuildRoomManager.ResetRoomZoneVisibility();
	}

	private void SetAllButtonsSelectedFalse()
	{
		uiSelectButtonNormal.SetSelected(false);
		uiSelectButtonRoom.SetSelected(false);
		uiSelectButtonMPControl.SetSelected(false);
	}

	public void ButtonActionTypeNormal()
	{
		if (MainManager.MainPlayer == null)
		{
			return;
		}

		MainManager.MainPlayer.PlayerInteractController.SetMode(PlayerInteractController.MODE.NORMAL);
		MainManager.ModeChangeManager.SetModeTerrainInfoMenu(true);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionTypeRoof()
	{
		if (MainManager.MainPlayer == null)
		{
			return;
		}

		MainManager.MainPlayer.PlayerInteractController.SetMode(PlayerInteractController.MODE.ROOM);
		MainManager.ModeChangeManager.SetModeTerrainInfoMenu(true);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionTypeMPControl()
	{
		if (MainManager.MainPlayer == null)
		{
			return;
		}

		MainManager.MainPlayer.PlayerInteractController.SetMode(PlayerInteractController.MODE.MP_CONTROL);
		MainManager.ModeChangeManager.SetModeTerrainInfoMenu(true);
		AudioKeys.Play("aui_ui_click00");
	}

	private void Update()
	{
		if (!uiShiftHider.IS_ACTIVE || MainManager.MainPlayer == null)
		{
			return;
		}

		// MP control has no per-frame refresh here; its panel is set up only in ReInit.
		if(MainManager.MainPlayer.PlayerInteractController.Mode == PlayerInteractController.MODE.NORMAL)
		{
			MainManager.UIManager.UIContructionInfoPanelScript.ReInitTerrainInfo(LanguageManager.GetEntry("ui_main_action_terraininfo_information_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, new string[] { PlayerInteractController.InfoMsg });
		}
		else if (MainManager.MainPlayer.PlayerInteractController.Mode == PlayerInteractController.MODE.ROOM)
		{
			MainManager.UIManager.UIRoomInfoPanelScript.ReInit(PlayerInteractController.Room, this, new UnityEngine.Vector2(251f, -591f));
		}

	}

	public void SetActive(bool isActive)
	{
		uiShiftHider.SetActive(isActive);
	}
}
