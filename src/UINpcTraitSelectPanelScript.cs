/*
 * Runs a trait picker. Init creates one slot per sorted trait info. ReInit marks each slot against
 * the npc's active trait list for the position being edited: it resets them, marks traits held in
 * another position and the one in the edited position, disables conflicts, and locks traits
 * restricted in demo mode. SetInfoPanelAtPosition moves the shared info panel beside a hovered
 * slot and fills it from that slot's flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UINpcTraitSelectPanelScript : MonoBehaviour 
{
    [SerializeField] private GameObject prefabSlot;
    [SerializeField] private Transform parentSlot;
    [SerializeField] public UINpcTraitInfoPanelScript UINpcTraitInfoPanelScript;
    [SerializeField] public RectTransform rectTransformContent;

    private List<UINpcTraitSelectSlotPanelScript> uiSlots = new List<UINpcTraitSelectSlotPanelScript>();
    public int CurrentIndex;

	/// <summary>
	/// Each call appends a full set of slots, so this is meant to run once.
	/// </summary>
	public void Init()
    {
        foreach (NpcTraitInfo npcTraitInfo in NpcTraitManager.NpcTraitInfosSorted)
        {
            UINpcTraitSelectSlotPanelScript uiSlot = UITools.CreateAndLinkPanelPrefab<UINpcTraitSelectSlotPanelScript>(this.prefabSlot, this.parentSlot, uiSlots);
            uiSlot.ReInit(this, npcTraitInfo, 0);
        }

        // The template object is hidden only after cloning.
        prefabSlot.gameObject.SetActive(false);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    public void ReloadRLF()
    {        
        foreach (UINpcTraitSelectSlotPanelScript uiSlot in uiSlots)
        {
            uiSlot.ReloadRLF();
        }
    }

    /// <summary>
    /// activeTraits holds one trait id per position; currentIndex is the position being changed.
    /// </summary>
    public void ReInit(List<int> activeTraits, int currentIndex)
    {
        // The info panel stays hidden until a slot is hovered.
        UINpcTraitInfoPanelScript.CanvasGroup.alpha = 0;
        CurrentIndex = currentIndex;
        this.gameObject.SetActive(true);

        // Every slot is reset first, so marks from a previous ReInit do not carry over.
        foreach (UINpcTraitSelectSlotPanelScript uiSlot in this.uiSlots)
        {
            uiSlot.SetEnabled(true);
            uiSlot.SetSelected(false, false);
            uiSlot.IsConflicting = false;
        }

        foreach (UINpcTraitSelectSlotPanelScript uiSlot in this.uiSlots)
        {
            uiSlot.Index = currentIndex;
            for (int i = 0; i < activeTraits.Count; i++)
            {
                // Ids in other positions and the id in the edited position are marked through
                // different SetSelected arguments. TRAIT_ID_NULL entries are ignored.
                if ((i != currentIndex) && (activeTraits[i] == uiSlot.NpcTraitInfo.ID) && uiSlot.NpcTraitInfo.ID != NpcTraitManager.TRAIT_ID_NULL)
                {
                    uiSlot.SetSelected(true, false);
                }

                if ((i == currentIndex) && (activeTraits[i] == uiSlot.NpcTraitInfo.ID) && uiSlot.NpcTraitInfo.ID != NpcTraitManager.TRAIT_ID_NULL)
                {
                    uiSlot.SetSelected(false, true);
                }
            }
        }

        foreach (UINpcTraitSelectSlotPanelScript uiSlot in this.uiSlots)
        {
            for (int i = 0; i < activeTraits.Count; i++)
            {
				// Trait infos are looked up by id. The edited position's own trait is skipped, so
				// it never blocks its own replacement.
				NpcTraitInfo nf = NpcTraitManager.NpcTraitInfos[activeTraits[i]];
                if ((i != currentIndex) && NpcTraitManager.IsNpcTraitInfoInConflictWith(nf, uiSlot.NpcTraitInfo))
                {
                    uiSlot.SetEnabled(false);
                    uiSlot.IsConflicting = true;
                }
            }
        }

        foreach (UINpcTraitSelectSlotPanelScript uiSlot in this.uiSlots)
        {
            // In demo mode, traits flagged IsLockedByDemo are locked after the other marks.
            if (Settings.IS_DEMOMODE && uiSlot.NpcTraitInfo.IsLockedByDemo)
            {
                uiSlot.SetLocked(true);
            }
        }
    }

    public void SetInfoPanelAtPosition(UINpcTraitSelectSlotPanelScript u, bool isPointerIn)
	{
        // y starts at -53.5, goes down 29 per slot index, and shifts by the content scroll offset.
        // Index 3 with an offset of 40 gives -53.5 - 87 + 40 = -100.5.
        int index = this.uiSlots.IndexOf(u);
        Vector2 p1 = new Vector2(2f, -53.5f);
        p1.y += (index * -29) + rectTransformContent.anchoredPosition.y;
        this.UINpcTraitInfoPanelScript.RectTransform.anchoredPosition = p1;

        // Leaving a slot only sets alpha to 0; the panel text is refreshed only on enter.
        this.UINpcTraitInfoPanelScript.CanvasGroup.alpha = isPointerIn ? 1 : 0;
        if (isPointerIn)
        {
            this.UINpcTraitInfoPanelScript.ReInit(u.NpcTraitInfo.Description, u.NpcTraitInfo.EffectPoints, u.NpcTraitInfo, u.IsThisSelected, u.IsSelected, u.IsConflicting, false, u.IsLocked);
        }
	}

    public void ButtonActionClose()
	{
        this.SetNull();
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Unlike the info panel, the picker hides by deactivating its object.
	/// </summary>
	public void SetNull()
	{
        this.gameObject.SetActive(false);
	}
}
