/*
 * Shows the building-component menu panel for the player's current grave: either one NPC slot or a
 * message naming the creature already buried. ReInit reads the grave from the player's
 * build-component controller and stores it in BuildComponentGrave, so it must run before any
 * button action. Select buttons record a slot index, then open the NPC selection panel with
 * ActionLinkNpc as the callback. Remove buttons send a null NPC for their slot straight away.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class UIBuildComponentGravePanelScript : MonoBehaviour
{
	#region Inspector

	[Serializable]
	private class NpcGraveSlot
	{
		[SerializeField] private GameObject goThis = null;
		[SerializeField] private UINpcFaceSetPanelScript uiNpcFaceSetPanelScript = null;
		[SerializeField] private TextMeshProUGUI textNpcName = null;
		[SerializeField] private TextMeshProUGUI textNpcDiplomacyType = null;
		[SerializeField] private UIMainSelectButtonPanelScript UISelectButtonRemove = null;
		[SerializeField] private UIMainSelectButtonPanelScript UISelectButtonSelect = null;

		/// <summary>
		/// An empty slot clears the face, name and diplomacy text and leaves only Select enabled. A
		/// filled slot shows the NPC's first name and enables both buttons.
		/// </summary>
		public void ReInit(BuildComponentGrave b, Npc npc)
		{
			if (npc == null)
			{
				uiNpcFaceSetPanelScript.ReInitFromCreature(null, false);
				textNpcName.text = "";
				UISelectButtonRemove.SetEnabled(false);
				UISelectButtonSelect.SetEnabled(true);
				if (textNpcDiplomacyType != null)
					textNpcDiplomacyType.text = "";
			}
			else
			{
				uiNpcFaceSetPanelScript.ReInitFromCreature(npc, false);
				textNpcName.text = npc.CreatureControlInfo.FirstName;
				UISelectButtonRemove.SetEnabled(true);
				UISelectButtonSelect.SetEnabled(true);
				if (textNpcDiplomacyType != null)
				{
					// The diplomacy label is shown only for NPCs of another owner, in parentheses
					// and colored by the same diplomacy type.
					if (npc.NTIdentity.OwnerID != NTSettings.MAIN_OWNER_ID)
					{
						textNpcDiplomacyType.text = "(" + AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, npc.NTIdentity.OwnerID)) + ")";
						textNpcDiplomacyType.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, npc.NTIdentity.OwnerID));
					}
					else
					{
						textNpcDiplomacyType.text = "";
					}
				}
			}

			// Runs after both branches, so for a grave the main owner does not own, both buttons
			// end up disabled whatever the slot holds.
			if (b != null && !b.NTIdentity.IsMainOwner())
			{
				UISelectButtonRemove.SetEnabled(false);
				UISelectButtonSelect.SetEnabled(false);
			}
		}

		public void SetVisible(bool isVisible)
		{
			goThis.SetActive(isVisible);
		}
	}

	[SerializeField] private NpcGraveSlot npcGraveSlot = null;
	[SerializeField] private TextMeshProUGUI textBurried = null;

	#endregion

	#region General

	public void Init()
	{

	}

	public void ReInit()
	{
		// With no current grave this returns early, and the previous grave reference and display
		// stay as they were.
		if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentGrave == null)
			return;

		BuildComponentGrave = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentGrave;

		if (!BuildComponentGrave.IsCreatureBurried)
		{
			npcGraveSlot.SetVisible(true);
			textBurried.enabled = false;
			// Zero slots hides the panel made visible just above. Exactly one slot fills it from
			// slot 0.
			if (BuildComponentGrave.GraveNpcSlots.Count == 0)
				npcGraveSlot.SetVisible(false);
			if (BuildComponentGrave.GraveNpcSlots.Count == 1)
			{
				npcGraveSlot.SetVisible(true);
				npcGraveSlot.ReInit(BuildComponentGrave, BuildComponentGrave.GraveNpcSlots[0].ReferencedNpc);
			}
		}
		else
		{
			npcGraveSlot.SetVisible(false);
			textBurried.enabled = true;
			// Puts the buried creature's name into the localized burial message.
			textBurried.text = LanguageManager.ReplaceValues(LanguageManager.GetEntry("ui_ingame_bc_menu_grave_msg_burried"), new string[] { BuildComponentGrave.NameBurriedCreature });
		}

	}

	#endregion

	#region button actions
	/// <summary>
	/// Read by ActionLinkNpc when the selection panel calls back later, so each button sets it
	/// first.
	/// </summary>
	public int CurrentSlotIndex;
	public BuildComponentGrave BuildComponentGrave;
	private void ActionLinkNpc(Npc npc)
	{
		BuildComponentGrave.SendLinkNpc(npc, CurrentSlotIndex);
	}
	public void ButtonActionSelect0()
	{
		CurrentSlotIndex = 0;
		MainManager.UIManager.UINpcSelectionPanelScript.ReInit(ActionLinkNpc, UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL, UINpcSelectionPanelScript.TYPE.GRAVE, NTSettings.MAIN_OWNER_ID, BuildComponentGrave);
		AudioKeys.Play("aui_ui_click00");
	}
	public void ButtonActionSelect1()
	{
		CurrentSlotIndex = 1;
		MainManager.UIManager.UINpcSelectionPanelScript.ReInit(ActionLinkNpc, UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL, UINpcSelectionPanelScript.TYPE.GRAVE, NTSettings.MAIN_OWNER_ID, BuildComponentGrave);
		AudioKeys.Play("aui_ui_click00");
	}
	public void ButtonActionRemove0()
	{
		CurrentSlotIndex = 0;
		// A null NPC asks the grave to unlink whatever is in the chosen slot.
		ActionLinkNpc(null);
		AudioKeys.Play("aui_ui_click00");
	}
	public void ButtonActionRemove1()
	{
		CurrentSlotIndex = 1;
		ActionLinkNpc(null);
		AudioKeys.Play("aui_ui_click00");
	}
	#endregion
}
