/*
 * Squad menu panel that, while visible, refreshes the main owner's squad slots on every frame. It
 * also highlights the slot whose squad matches the creatures the player has currently selected.
 * Init hides the panel, and ReInit shows it and refreshes at once. Closing the panel resets the
 * player's interact mode and clears the current mode.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UISquadMenuPanelScript : MonoBehaviour
{
	[SerializeField] public UIShiftHider uiShiftHider;
	[SerializeField] public TextMeshProUGUI textCustomSquad;
	[SerializeField] private GameObject goControlButtons;
	[SerializeField] private RectTransform rectTrandformPanel;
	[SerializeField] public UINameChangePanelScript UINameChangePanelScript;
	[SerializeField] public RectTransform rectTransformRelation;

	[SerializeField] private List<UISquadMenuSquadSlotPanelScript> uiSquadSlots = new List<UISquadMenuSquadSlotPanelScript>();

	[SerializeField] private float heightDefault = 380f;
	[SerializeField] private float heightNpcPanel = 40f;
	[SerializeField] private int heightAddAtNpcSlotCount = 3;

	public void Init()
	{
		SetNull();
	}

	public void ReInit()
	{
		uiShiftHider.SetActive(true);
		ReInitUpdate();
	}

	/// <summary>
	/// The per-frame rebuild keeps the counts and the selection current without needing change
	/// events.
	/// </summary>
	private void Update()
	{
		if (!uiShiftHider.IS_ACTIVE)
		{
			return;
		}

		ReInitUpdate();
	}

	private void ReInitAfter()
	{
		// Finds the squad made up of the player's currently selected creatures. Only the slot
		// holding that squad is marked selected.
		AISquad currSquad = AISquadManager.AIPlayerSquadControllers[NTSettings.MAIN_OWNER_ID].GetAISquadByCreatures(MainManager.MainPlayer.PlayerSquadController.CurrentCreatures);

		foreach (UISquadMenuSquadSlotPanelScript squadSlot in uiSquadSlots)
		{
			squadSlot.SetSelected(squadSlot.AISquad == currSquad);
		}
	}

	public void ReInitSquads()
	{
		if (MainManager.MainPlayer == null)
		{
			return;
		}

		ReInitSquadSlots();
		ReInitAfter();
	}

	private void ReInitUpdate() 
	{
		if (MainManager.MainPlayer == null)
		{
			return;
		}

		ReInitSquadSlots();
		ReInitAfter();
	}

	private void ReInitSquadSlots()
	{
		// Returns without changes if the main owner has no squad controller.
		AIPlayerSquadController playerSquadController = AISquadManager.GetAIPlayerSquadControllerByID(NTSettings.MAIN_OWNER_ID);

		if (playerSquadController == null)
		{
			return;
		}

		// Fills as many slots as there are both slots and squads. With 5 slots and 3 squads, slots
		// 3 and 4 are left as they were.
		for (int i = 0; i < uiSquadSlots.Count && i < playerSquadController.AISquads.Count; i++)
		{
			uiSquadSlots[i].ReInit(playerSquadController.AISquads[i]);
		}
	}

	public void ButtonActionSetCombatModeAllTrue()
	{
		MainManager.MainPlayer.PlayerSquadController.SetAllCreaturesCombatMode(true);
	}

	public void ButtonActionSetCombatModeAllFalse()
	{
		MainManager.MainPlayer.PlayerSquadController.SetAllCreaturesCombatMode(false);
	}

	/// <summary>
	/// The interact mode is reset only when a player exists, but the mode is cleared either way.
	/// </summary>
	public void ButtonActionClose()
	{
		if (MainManager.MainPlayer != null)
		{
			MainManager.MainPlayer.PlayerInteractController.SetMode(PlayerInteractController.MODE.NORMAL);
		}

		MainManager.ModeChangeManager.SetModeNull();
		AudioKeys.Play("aui_ui_click00");
	}

	public void SetNull()
	{
		uiShiftHider.SetActive(false);
		UINameChangePanelScript.SetNull();
	}

	private void LateUpdate()
	{
		
	}
}
