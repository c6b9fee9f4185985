/*
 * Lets the main owner choose which card game an entertainment build component's table runs, with
 * one slot for each card table entry in the item's definition. ReInit stores the component,
 * rebuilds the slots with the current game marked, and shows an info text when switching is not
 * possible. A slot click comes back through ButtonActionSwitchGameSlot, which sends the chosen ID
 * with the network update call. Init hides the slot template.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class UIBCEntertainmentGamePanelScript : MonoBehaviour
{
	public BuildComponentEntertainment BuildComponentEntertainment;

    [SerializeField]
	private GameObject prefabUIGameSlot;

	[SerializeField]
	private Transform parentUIGameSlot;

	[SerializeField]
	public TextMeshProUGUI textCantSwitchGame;

	private List<UIBCEntertainmentGameSlotPanelScript> uiGameSlots = new List<UIBCEntertainmentGameSlotPanelScript>();

    public void Init()
    {
		prefabUIGameSlot.gameObject.SetActive(false);
    }

    public void ReInit(BuildComponentEntertainment buildComponent)
    {   
        BuildComponentEntertainment = buildComponent;

		if (BuildComponentEntertainment == null)
        {
            return;
        }

        ReInitSlots(BuildComponentEntertainment);
		
		// The info text is hidden by default and the two checks below may turn it on. If both
		// checks match, the blocked message wins because it is written last.
		textCantSwitchGame.enabled = false;
		// This message appears only for the main owner during active play, and only when the table
		// has more than one game.
		if (buildComponent.NTIdentity.IsMainOwner() && buildComponent.IsInActivePlay() && buildComponent.CardGameController.ItemBuildComponentEntertainment.PSIBuildEntertainmentInfo.PSICardTableSlots.Count > 1)
		{
			textCantSwitchGame.enabled = true;
			textCantSwitchGame.text = LanguageManager.GetEntry("ui_ingame_bc_menu_entertainment_infomsg_no_change_active_play");
		}

		if (buildComponent.GameEventController.IsEntertainmentBlocked())
		{
			textCantSwitchGame.enabled = true;
			// The blocked message includes the remaining block time, formatted by
			// ConvertToCoolMappedValue.
			textCantSwitchGame.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_bc_menu_entertainment_infomsg_entertainment_blocked", new string[]{NTTimeManager.ConvertToCoolMappedValue(buildComponent.GameEventController.GetBlockedTime())});
		}
	}

	private void ReInitSlots(BuildComponentEntertainment buildComponent)
	{
		// Hides all pooled slots, so slots beyond this table's count stay hidden.
		foreach (UIBCEntertainmentGameSlotPanelScript u in uiGameSlots)
		{
			u.gameObject.SetActive(false);
		}


		for (int i = 0; i < buildComponent.CardGameController.ItemBuildComponentEntertainment.PSIBuildEntertainmentInfo.PSICardTableSlots.Count; i++)
		{
			var u = i < uiGameSlots.Count ? uiGameSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBCEntertainmentGameSlotPanelScript>(prefabUIGameSlot, parentUIGameSlot, uiGameSlots );
			u.gameObject.SetActive(true);
			u.ReInit(buildComponent.CardGameController.ItemBuildComponentEntertainment.PSIBuildEntertainmentInfo.PSICardTableSlots[i], buildComponent.CardGameController.CurrentCardGameIndex);

			// A slot is clickable only for the main owner, outside active play, and while
			// entertainment is not blocked; SetEnabled also refreshes the slot's colours.
			u.SetEnabled(buildComponent.NTIdentity.IsMainOwner() && !buildComponent.IsInActivePlay() && !buildComponent.GameEventController.IsEntertainmentBlocked());
		}
	}

	public void ButtonActionSwitchGameSlot(UIBCEntertainmentGameSlotPanelScript u)
    {
        if (BuildComponentEntertainment == null)
        {
            return;
        }

		// Sends only the slot's ID; the selection mark changes only when ReInit runs again.
		BuildComponentEntertainment.NTSendBuildComponentEntertainmentUpdateClient(u.CurrentID);
		AudioKeys.Play("aui_ui_click00");
	}
}
