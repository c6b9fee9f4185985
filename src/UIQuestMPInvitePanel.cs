/*
 * Shows a list of the other AI players for a quest so each can be invited or removed. ReInit opens
 * the panel, stores the quest, and refills slots from a pool: every pooled slot is hidden, then
 * one slot per player is reused or created from the prefab and filled. After the slots are laid
 * out, the panel height is set to the slot container height plus yAdd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestMPInvitePanel : MonoBehaviour
{
	[SerializeField] UIShiftHider uiShiftHider = null;

	[SerializeField] GameObject prefabSlot = null;
	[SerializeField] RectTransform parentSlots = null;

	[SerializeField] RectTransform rectTransformPanel = null;

	public AIQuestController AIQuestController = null;

	// ----------

	[SerializeField] List<UIQuestMPInviteSlotPanelScript> uiSlots = new List<UIQuestMPInviteSlotPanelScript>();
	/// <summary>
	/// Extra panel height added below the slot container, covering content outside it.
	/// </summary>
	[SerializeField] float yAdd = 35f;

	// ----------

	public void Init()
	{
		// Keeps the template itself hidden; slots in use are activated one by one in ReInitSlots.
		prefabSlot.gameObject.SetActive(false);

		SetNull();
	}

	public void ReInit(AIQuestController aiQuestController)
	{
		uiShiftHider.SetActive(true);

		this.AIQuestController = aiQuestController;
		
		ReInitSlots();
	}

	void ReInitSlots()
	{
		// Hiding all first means slots left over from a longer earlier list stay hidden.
		foreach (UIQuestMPInviteSlotPanelScript uiSlot in uiSlots)
		{
			uiSlot.gameObject.SetActive(false);
		}

		List<int> allPlayerIDs = AIPlayerManager.GetAllAIPlayerIDs();
		// The main owner is taken out so only other players are offered.
		allPlayerIDs.Remove(NTSettings.MAIN_OWNER_ID);

		for (int i = 0; i < allPlayerIDs.Count; i++)
		{
			// Slots past the pooled count come from the prefab helper, which is given uiSlots as
			// well.
			UIQuestMPInviteSlotPanelScript uiQuestMPInviteSlotPanelScript = i < uiSlots.Count ? uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UIQuestMPInviteSlotPanelScript>(prefabSlot, parentSlots, uiSlots);
			uiQuestMPInviteSlotPanelScript.gameObject.SetActive(true);
			// A player already in QuestTakers is passed as existing, which makes the slot show the
			// remove icon.
			uiQuestMPInviteSlotPanelScript.ReInit(AIPlayerManager.GetAIPlayer(allPlayerIDs[i]), this.AIQuestController.QuestTakers.Contains(allPlayerIDs[i]));
		}

		// Forces layout now so parentSlots.sizeDelta already reflects the new slots; for example a
		// 200 high container gives a panel height of 200 + 35 = 235.
		LayoutRebuilder.ForceRebuildLayoutImmediate(parentSlots);
		this.rectTransformPanel.sizeDelta = new Vector2(rectTransformPanel.sizeDelta.x, parentSlots.sizeDelta.y + yAdd);
	}
	
	public void SetNull()
	{
		uiShiftHider.SetActive(false);
	}

	public void ButtonActionClose()
	{
		SetNull();
		AudioKeys.Play("aui_ui_click00");
	}
}
