/*
 * Drives a name-and-room-info panel placed over an NPC's bed slot. ReInit links a slot and its
 * sleep position. Update then refreshes the panel whenever it runs, handing prison beds to
 * UpdateAsPrisonCell. For a bed shared by two NPCs, the slot with Index 1 hides its own panel and
 * the other slot shows both names at the midpoint between them. CreateRoomInfo merges the room
 * expectations of one or more NPCs by keeping the largest value of each. Room info lines are
 * coloured as invalid wherever the current value is below the wanted one.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class UIIconNpcAssignedPanelScript : MonoBehaviour
{
	// World point the icon follows on screen.
	public Vector3 LinkedPosition;

	/// <summary>
	/// Room values merged across every sleeper passed to CreateRoomInfo; each field holds the
	/// largest value seen.
	/// </summary>
	private class RoomInfo
	{
		public int currentRoomSize;

		public int wantedRoomSize;

		public float currentRoomBeauty;

		public float wantedRoomBeauty;

		public float currentRoomDemoralization;

		public float currentRoomEntertainment;

		public int currentWindows;

		public int wantedWindows;

		public List<RoomFurnitureInfo> roomFurnitureInfos;
	}

	/// <summary>
	/// One furniture type's present count against the largest count any sleeper wants.
	/// </summary>
	private class RoomFurnitureInfo
	{
		public BuildingManager.FURNITURE_TYPE furnitureType;

		public int currentCount;

		public int wantedCount;
	}

	[SerializeField]
	public CanvasGroup CanvasGroup;

	[SerializeField]
	public RectTransform RectTransform;

	[SerializeField]
	public TextMeshProUGUI TextName;

	[SerializeField]
	public Image ImageHealth;

	public BedNpcSlot NpcBedSlot;

	[SerializeField]
	public RectTransform rectTextName;

	[SerializeField]
	public Image imageInfo;

	[SerializeField]
	public RectTransform rectTransformInfo;

	[SerializeField]
	public TextMeshProUGUI textInfo;

	[SerializeField]
	private CanvasGroup canvasGroupInfo;

	[SerializeField]
	private Image imageFade;

	[SerializeField]
	private Image imageFade2;

	/// <summary>
	/// Lower limit on the name panel's width; longer names widen the panel instead.
	/// </summary>
	[SerializeField]
	private float xMinSizeNamePanel = 95f;

	/// <summary>
	/// Padding added under the info text's height when sizing the info panel.
	/// </summary>
	[SerializeField]
	private float yAdd = 10f;

	/// <summary>
	/// Only links the slot and sets an initial position; everything shown is drawn later by Update.
	/// </summary>
	public void ReInit(BedNpcSlot bedslot)
	{
		NpcBedSlot = bedslot;
		LinkedPosition = bedslot.TransformSleepPosition.position;
	}

	public void Update()
	{
		// The prison path needs a referenced NPC and a build component before it can read the bed
		// type.
		if (NpcBedSlot != null && NpcBedSlot.ReferencedNpc != null && NpcBedSlot.BuildComponent != null && NpcBedSlot.BuildComponent.Type == BuildComponentBed.BED_TYPE.PRISON)
		{
			UpdateAsPrisonCell();
		}
		else
		{
			// Without a slot, an NPC or assign mode ON, this returns and leaves whatever was drawn
			// last.
			if (!(NpcBedSlot != null) || !(NpcBedSlot.ReferencedNpc != null) || Settings.NPCASSIGN_MODE != Settings.NPCASSIGNMODE.ON)
			{
				return;
			}
			TextName.text = NpcBedSlot.ReferencedNpc.CreatureControlInfo.FirstName;
			// aIPlayer owns the bed and sleeperOwner owns the NPC; both colours are their
			// name-panel colour brightened by 0.05 on each RGB channel.
			AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(NpcBedSlot.BuildComponent.NTIdentity.OwnerID);
			AIPlayer sleeperOwner = AIPlayerManager.GetAIPlayer(NpcBedSlot.ReferencedNpc.NTIdentity.OwnerID);
			ImageHealth.color = sleeperOwner.AIPlayerMaterialContainer.MCs.ColorNamePanels + new Color(0.05f, 0.05f, 0.05f);
			imageInfo.color = aIPlayer.AIPlayerMaterialContainer.MCs.ColorNamePanels + new Color(0.05f, 0.05f, 0.05f);
			LinkedPosition = NpcBedSlot.TransformSleepPosition.position;
			// The layout is rebuilt so sizeDelta reflects the new name before its width is read.
			LayoutRebuilder.ForceRebuildLayoutImmediate(TextName.rectTransform);
			// Width is clamped from below, e.g. a name 80 wide gives a panel 95 wide, while one
			// 120 wide gives 120.
			if (TextName.rectTransform.sizeDelta.x > xMinSizeNamePanel)
			{
				rectTextName.sizeDelta = new Vector2(TextName.rectTransform.sizeDelta.x, rectTextName.sizeDelta.y);
			}
			else
			{
				rectTextName.sizeDelta = new Vector2(xMinSizeNamePanel, rectTextName.sizeDelta.y);
			}
			// The fade images are reset here and turned back on only for a shared bed whose
			// occupants have different owners.
			imageFade.enabled = false;
			imageFade2.enabled = false;
			if (rectTransformInfo != null && textInfo != null)
			{
				canvasGroupInfo.alpha = 1f;
				BedNpcSlot bedNpcSlot = null;
				// Searches for another occupant of the same bed; if several match, the last one
				// found is used.
				if (NpcBedSlot.BuildComponent.BedSlots.Count > 1)
				{
					foreach (BedNpcSlot bedSlot in NpcBedSlot.BuildComponent.BedSlots)
					{
						if (bedSlot.ReferencedNpc != null && bedSlot.ReferencedNpc != NpcBedSlot.ReferencedNpc)
						{
							bedNpcSlot = bedSlot;
						}
					}
				}
				RoomInfo roomInfo = null;
				if (bedNpcSlot != null)
				{
					Npc npc;
					Npc npc2;
					// Only the slot that is not Index 1 draws a shared bed, so the pair gets a
					// single panel.
					if (NpcBedSlot.Index == 1)
					{
						CanvasGroup.alpha = 0f;
						return;
					}
					roomInfo = CreateRoomInfo(NpcBedSlot.ReferencedNpc, bedNpcSlot.ReferencedNpc);
					// The panel sits halfway between the two sleep positions.
					LinkedPosition = (NpcBedSlot.TransformSleepPosition.position + bedNpcSlot.TransformSleepPosition.position) / 2f;
					if (NpcBedSlot.ReferencedNpc.NTIdentity.OwnerID == bedNpcSlot.ReferencedNpc.NTIdentity.OwnerID)
					{
						npc = NpcBedSlot.ReferencedNpc;
						npc2 = bedNpcSlot.ReferencedNpc;
						imageFade.enabled = false;
						imageFade2.enabled = false;
					}
					else if (NpcBedSlot.ReferencedNpc.NTIdentity.OwnerID == NpcBedSlot.BuildComponent.NTIdentity.OwnerID)
					{
						// This NPC belongs to the bed's owner, so its name comes first and the
						// fades take the other occupant's owner colour.
						npc = NpcBedSlot.ReferencedNpc;
						npc2 = bedNpcSlot.ReferencedNpc;
						imageFade.enabled = true;
						imageFade2.enabled = true;
						sleeperOwner = AIPlayerManager.GetAIPlayer(npc.NTIdentity.OwnerID);
						AIPlayer secondSleeperOwner = AIPlayerManager.GetAIPlayer(npc2.NTIdentity.OwnerID);
						ImageHealth.color = sleeperOwner.AIPlayerMaterialContainer.MCs.ColorNamePanels + new Color(0.05f, 0.05f, 0.05f);
						imageFade.color = secondSleeperOwner.AIPlayerMaterialContainer.MCs.ColorNamePanels + new Color(0.05f, 0.05f, 0.05f);
						imageFade2.color = secondSleeperOwner.AIPlayerMaterialContainer.MCs.ColorNamePanels + new Color(0.05f, 0.05f, 0.05f);
					}
					else
					{
						// Otherwise the other occupant is listed first and the fades take this
						// NPC's owner colour.
						npc = bedNpcSlot.ReferencedNpc;
						npc2 = NpcBedSlot.ReferencedNpc;
						imageFade.enabled = true;
						imageFade2.enabled = true;
						sleeperOwner = AIPlayerManager.GetAIPlayer(npc.NTIdentity.OwnerID);
						AIPlayer secondSleeperOwner = AIPlayerManager.GetAIPlayer(npc2.NTIdentity.OwnerID);
						ImageHealth.color = sleeperOwner.AIPlayerMaterialContainer.MCs.ColorNamePanels + new Color(0.05f, 0.05f, 0.05f);
						imageFade.color = secondSleeperOwner.AIPlayerMaterialContainer.MCs.ColorNamePanels + new Color(0.05f, 0.05f, 0.05f);
						imageFade2.color = secondSleeperOwner.AIPlayerMaterialContainer.MCs.ColorNamePanels + new Color(0.05f, 0.05f, 0.05f);
					}
					// The second name is measured on its own so imageFade matches its width before
					// the combined "A & B" text is set.
					TextName.text = npc2.CreatureControlInfo.FirstName;
					LayoutRebuilder.ForceRebuildLayoutImmediate(TextName.rectTransform);
					imageFade.rectTransform.sizeDelta = new Vector2(TextName.rectTransform.sizeDelta.x, imageFade.rectTransform.sizeDelta.y);
					TextName.text = npc.CreatureControlInfo.FirstName + " & " + npc2.CreatureControlInfo.FirstName;
					LayoutRebuilder.ForceRebuildLayoutImmediate(TextName.rectTransform);
					if (TextName.rectTransform.sizeDelta.x > xMinSizeNamePanel)
					{
						rectTextName.sizeDelta = new Vector2(TextName.rectTransform.sizeDelta.x, rectTextName.sizeDelta.y);
					}
					else
					{
						rectTextName.sizeDelta = new Vector2(xMinSizeNamePanel, rectTextName.sizeDelta.y);
					}
					// The room info is hidden when neither occupant belongs to the main owner.
					if (NpcBedSlot.ReferencedNpc.NTIdentity.OwnerID != NTSettings.MAIN_OWNER_ID && bedNpcSlot.ReferencedNpc.NTIdentity.OwnerID != NTSettings.MAIN_OWNER_ID)
					{
						canvasGroupInfo.alpha = 0f;
					}
				}
				else
				{
					// With a single occupant, the info shows only that NPC's expectations.
					roomInfo = CreateRoomInfo(NpcBedSlot.ReferencedNpc);
				}
				// E.g. a room of 12 where 16 is wanted reads "12 / 16m²" and is coloured invalid.
				string roomSizeLine = LanguageManager.GetEntry("ui_ingame_roominfo_roomsize_title") + " " + roomInfo.currentRoomSize + " / " + roomInfo.wantedRoomSize + "m²";
				if (roomInfo.currentRoomSize < roomInfo.wantedRoomSize)
				{
					roomSizeLine = LanguageManager.ColorText(roomSizeLine, MainManager.Constants.COLOR_TEXT_GENERAL_INVALID, true);
				}
				// The "#0.#" format keeps at most one decimal, e.g. 2.56 shows as "2.6" and 4.0 as
				// "4".
				string beautyLine = LanguageManager.GetEntry("ui_ingame_roominfo_beautyfactor_title") + " " + roomInfo.currentRoomBeauty.ToString("#0.#") + " / " + roomInfo.wantedRoomBeauty.ToString("#0.#");
				if (roomInfo.currentRoomBeauty < roomInfo.wantedRoomBeauty)
				{
					beautyLine = LanguageManager.ColorText(beautyLine, MainManager.Constants.COLOR_TEXT_GENERAL_INVALID, true);
				}
				string roomInfoText = roomSizeLine + "\n" + beautyLine;
				// Adds one line per furniture type that a sleeper expects, coloured invalid when
				// the room has fewer than wanted.
				for (int i = 0; i < roomInfo.roomFurnitureInfos.Count; i++)
				{
					int wantedCount = roomInfo.roomFurnitureInfos[i].wantedCount;
					int currentCount = roomInfo.roomFurnitureInfos[i].currentCount;
					string furnitureLine = BuildingManager.GetNameOfFurnitureType(roomInfo.roomFurnitureInfos[i].furnitureType) + ": " + currentCount + " / " + wantedCount;
					if (currentCount < wantedCount)
					{
						furnitureLine = LanguageManager.ColorText(furnitureLine, MainManager.Constants.COLOR_TEXT_GENERAL_INVALID, true);
					}
					roomInfoText = roomInfoText + "\n" + furnitureLine;
				}
				// The windows line appears only when some trait wants at least one window.
				if (roomInfo.wantedWindows != 0)
				{
					string windowsLine = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_info_room_windows", roomInfo.currentWindows.ToString("#0.#") + " / " + roomInfo.wantedWindows.ToString("#0.#"));
					if (roomInfo.currentWindows < roomInfo.wantedWindows)
					{
						windowsLine = LanguageManager.ColorText(windowsLine, MainManager.Constants.COLOR_TEXT_GENERAL_INVALID, true);
					}
					roomInfoText = roomInfoText + "\n" + windowsLine;
				}
				textInfo.text = roomInfoText;
				// The layout is rebuilt so the text height is current; the panel height is then
				// text height plus yAdd, e.g. 120 + 10 = 130.
				LayoutRebuilder.ForceRebuildLayoutImmediate(textInfo.rectTransform);
				rectTransformInfo.sizeDelta = new Vector2(rectTransformInfo.sizeDelta.x, textInfo.rectTransform.sizeDelta.y + yAdd);
			}
		}
	}

	/// <summary>
	/// Prison variant: the bed owner's prisoner colour goes on ImageHealth and the prisoner's owner
	/// colour goes on imageInfo. The info lists only current room values, with no wanted values and
	/// no invalid colouring.
	/// </summary>
	private void UpdateAsPrisonCell()
	{
		if (NpcBedSlot != null && NpcBedSlot.ReferencedNpc != null && Settings.NPCASSIGN_MODE == Settings.NPCASSIGNMODE.ON)
		{
			TextName.text = NpcBedSlot.ReferencedNpc.CreatureControlInfo.FirstName;
			AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(NpcBedSlot.BuildComponent.NTIdentity.OwnerID);
			AIPlayer prisonerOwner = AIPlayerManager.GetAIPlayer(NpcBedSlot.ReferencedNpc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID());
			ImageHealth.color = aIPlayer.AIPlayerMaterialContainer.MCs.ColorNamePanelsPrisoner + new Color(0.05f, 0.05f, 0.05f);
			imageInfo.color = prisonerOwner.AIPlayerMaterialContainer.MCs.ColorNamePanels + new Color(0.05f, 0.05f, 0.05f);
			LinkedPosition = NpcBedSlot.TransformSleepPosition.position;
			LayoutRebuilder.ForceRebuildLayoutImmediate(TextName.rectTransform);
			if (TextName.rectTransform.sizeDelta.x > xMinSizeNamePanel)
			{
				rectTextName.sizeDelta = new Vector2(TextName.rectTransform.sizeDelta.x, rectTextName.sizeDelta.y);
			}
			else
			{
				rectTextName.sizeDelta = new Vector2(xMinSizeNamePanel, rectTextName.sizeDelta.y);
			}
			imageFade.enabled = false;
			imageFade2.enabled = false;
			if (rectTransformInfo != null && textInfo != null)
			{
				canvasGroupInfo.alpha = 1f;
				BedNpcSlot bedNpcSlot = null;
				if (NpcBedSlot.BuildComponent.BedSlots.Count > 1)
				{
					foreach (BedNpcSlot bedSlot in NpcBedSlot.BuildComponent.BedSlots)
					{
						if (bedSlot.ReferencedNpc != null && bedSlot.ReferencedNpc != NpcBedSlot.ReferencedNpc)
						{
							bedNpcSlot = bedSlot;
						}
					}
				}
				// Only this prisoner's room values are used, even when the cell holds others.
				RoomInfo roomInfo = CreateRoomInfo(NpcBedSlot.ReferencedNpc);
				string roomSizeLine = LanguageManager.GetEntry("ui_ingame_roominfo_roomsize_title") + " " + roomInfo.currentRoomSize + "m²";
				string beautyLine = LanguageManager.GetEntry("ui_ingame_roominfo_beautyfactor_title") + " " + roomInfo.currentRoomBeauty.ToString("#0.#");
				string demoralizationLine = LanguageManager.GetEntry("ui_ingame_roominfo_demoralizefactor_title") + " " + roomInfo.currentRoomDemoralization.ToString("#0.#");
				string entertainmentLine = LanguageManager.GetEntry("ui_ingame_roominfo_roomentertainment_title") + " " + roomInfo.currentRoomEntertainment.ToString("#0.#");
				string roomInfoText = roomSizeLine + "\n" + beautyLine + "\n" + demoralizationLine + "\n" + entertainmentLine;
				textInfo.text = roomInfoText;
				LayoutRebuilder.ForceRebuildLayoutImmediate(textInfo.rectTransform);
				rectTransformInfo.sizeDelta = new Vector2(rectTransformInfo.sizeDelta.x, textInfo.rectTransform.sizeDelta.y + yAdd);
			}
		}
	}

	/// <summary>
	/// Merging starts from zeros, so negative values never show and an empty call returns zeros and
	/// no furniture. For two NPCs whose room sizes are 10 and 14, the result holds 14.
	/// </summary>
	private static RoomInfo CreateRoomInfo(params Npc[] npcs)
	{
		RoomInfo roomInfo = new RoomInfo
		{
			roomFurnitureInfos = new List<RoomFurnitureInfo>()
		};
		foreach (Npc npc in npcs)
		{
			int currentRoomSize = npc.NpcAttributeController.NpcExpectationController.GetCurrentRoomSize();
			int wantRoomSize = npc.NpcAttributeController.NpcExpectationController.GetWantRoomSize();
			float currentRoomBeauty = npc.NpcAttributeController.NpcExpectationController.GetCurrentRoomBeauty();
			float wantRoomBeauty = npc.NpcAttributeController.NpcExpectationController.GetWantRoomBeauty();
			float currentRoomDemoralization = npc.NpcAttributeController.NpcExpectationController.GetCurrentRoomDemoralization();
			float currentRoomEnterainmentAllPlayers = npc.NpcAttributeController.NpcExpectationController.GetCurrentRoomEnterainmentAllPlayers();
			if (currentRoomSize > roomInfo.currentRoomSize)
			{
				roomInfo.currentRoomSize = currentRoomSize;
			}
			if (wantRoomSize > roomInfo.wantedRoomSize)
			{
				roomInfo.wantedRoomSize = wantRoomSize;
			}
			if (currentRoomBeauty > roomInfo.currentRoomBeauty)
			{
				roomInfo.currentRoomBeauty = currentRoomBeauty;
			}
			if (wantRoomBeauty > roomInfo.wantedRoomBeauty)
			{
				roomInfo.wantedRoomBeauty = wantRoomBeauty;
			}
			if (currentRoomDemoralization > roomInfo.currentRoomDemoralization)
			{
				roomInfo.currentRoomDemoralization = currentRoomDemoralization;
			}
			if (currentRoomEnterainmentAllPlayers > roomInfo.currentRoomEntertainment)
			{
				roomInfo.currentRoomEntertainment = currentRoomEnterainmentAllPlayers;
			}
			// Expectations with furniture type NULL are skipped. Each other type gets one shared
			// entry whose wanted and current counts are the largest found across all the NPCs.
			foreach (NpcExpectationInfoContainer npcExpectationInfo in npc.NpcAttributeController.NpcExpectationInfos)
			{
				if (npcExpectationInfo.FurnitureType == BuildingManager.FURNITURE_TYPE.NULL)
				{
					continue;
				}
				RoomFurnitureInfo roomFurnitureInfo = null;
				foreach (RoomFurnitureInfo existingFurnitureInfo in roomInfo.roomFurnitureInfos)
				{
					if (existingFurnitureInfo.furnitureType == npcExpectationInfo.FurnitureType)
					{
						roomFurnitureInfo = existingFurnitureInfo;
					}
				}
				if (roomFurnitureInfo == null)
				{
					roomFurnitureInfo = new RoomFurnitureInfo
					{
						furnitureType = npcExpectationInfo.FurnitureType
					};
					roomInfo.roomFurnitureInfos.Add(roomFurnitureInfo);
				}
				int constructionsCount = npcExpectationInfo.ConstructionsCount;
				int currentRoomFurnitureCount = NpcExpectationManager.GetCurrentRoomFurnitureCount(npc, roomFurnitureInfo.furnitureType);
				if (roomFurnitureInfo.wantedCount < constructionsCount)
				{
					roomFurnitureInfo.wantedCount = constructionsCount;
				}
				if (roomFurnitureInfo.currentCount < currentRoomFurnitureCount)
				{
					roomFurnitureInfo.currentCount = currentRoomFurnitureCount;
				}
			}
			// The current window count is sampled only when a trait raises wantedWindows, so an
			// NPC whose traits want no more windows than the max so far adds no current count.
			foreach (NpcTraitInfo npcTraitInfo in npc.NpcAttributeController.NpcTraitInfos)
			{
				if (npcTraitInfo.NpcTraitRoomInfo.WantedWindows > roomInfo.wantedWindows)
				{
					roomInfo.wantedWindows = npcTraitInfo.NpcTraitRoomInfo.WantedWindows;
					int roomCurrentWindows = NpcTraitManager.GetRoomCurrentWindows(npc);
					if (roomCurrentWindows > roomInfo.currentWindows)
					{
						roomInfo.currentWindows = roomCurrentWindows;
					}
				}
			}
		}
		return roomInfo;
	}

	/// <summary>
	/// With no linked slot this returns false; otherwise the slot's IsLinked decides.
	/// </summary>
	public bool IsVisible()
	{
		if (NpcBedSlot != null)
		{
			return NpcBedSlot.IsLinked();
		}
		return false;
	}
}
