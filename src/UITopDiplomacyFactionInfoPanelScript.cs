/*
 * Fills a faction detail panel for the faction chosen through TryReInitOpen or ReInit. It shows
 * the name, description, banner, diplomacy status and two scrolling lists, one of relation entries
 * and one of consequence entries. Both lists reuse pooled slot panels, create new ones from
 * prefabs only when more rows are needed, and size each row and then the scroll content to fit the
 * text. A slot-info panel opens when a slot is clicked. The inThisFrame flag, cleared in Update,
 * lets a hover reopen that panel right after a pointer-out closed it. Init must run first so the
 * prefabs and the info panel are hidden.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UITopDiplomacyFactionInfoPanelScript
/// </summary>
public class UITopDiplomacyFactionInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIFactionBannerPanelScript UIFactionBannerPanel;
    [SerializeField]
    private TextMeshProUGUI textName;
    [SerializeField]
    private TextMeshProUGUI textDiplomacyStatus;
    [SerializeField]
    private TextMeshProUGUI textDescription;

    public AIFactionController AIFactionController;

    [SerializeField]
    private List<UITopDiplomacyFactionRelationSlotPanelScript> uiFRSlots = new List<UITopDiplomacyFactionRelationSlotPanelScript>();
    [SerializeField]
    private GameObject prefabFRSlot;
    [SerializeField]
    private RectTransform parentFRSlot;
    [SerializeField]
    private RectTransform contentFRSlot;

    [SerializeField]
    private List<UITopDiplomacyFactionConsequenceSlotPanelScript> uiFRCSlots = new List<UITopDiplomacyFactionConsequenceSlotPanelScript>();
    [SerializeField]
    private GameObject prefabFRCSlot;
    [SerializeField]
    private RectTransform parentFRCSlot;
    [SerializeField]
    private RectTransform contentFRCSlot;

    [SerializeField]
    private UITopDiplomacyFactionInfoSlotInfoPanelScript UITopDiplomacyFactionInfoSlotInfoPanelScript;

    /// <summary>
    /// Entry counts from the previous refresh. When a count changes, every pooled row is hidden and
    /// the used ones are reactivated. For example, going from 5 entries to 3 hides all five rows
    /// and shows the first three again. An unchanged count leaves active states alone.
    /// </summary>
    private int lastFRCount = 0;
    private int lastFRCCount = 0;

    /// <summary>
    /// Set when a pointer-out closes a visible info panel. It stays set until the next Update of
    /// this panel.
    /// </summary>
    private bool inThisFrame = false;

    public void Init()
    {
        // The template objects are hidden so they never appear as rows themselves.
        prefabFRSlot.gameObject.SetActive(false);
        prefabFRCSlot.gameObject.SetActive(false);
        this.UITopDiplomacyFactionInfoSlotInfoPanelScript.SetNull();
    }

    public void TryReInitOpen(int aiPlayerIDTo, int aiPlayerIDFrom)
    {
        if (this.AIFactionController != null && !this.AIFactionController.IsNull())
        {
            // Refreshes only when a faction is already shown and its owner ID equals aiPlayerIDTo;
            // otherwise nothing happens.
            if (this.AIFactionController.AIPlayer.OwnerID == aiPlayerIDTo)
            {
                ReInit(this.AIFactionController);
            }
        }
    }

    public void TryReInitOpen(AIFactionController aiFactionController)
    {
        if (aiFactionController != null && !aiFactionController.IsNull())
        {
            ReInit(aiFactionController);
        }
    }


    public void ReInit(AIFactionController aiFactionController)
    {
        // Stored first, because the lines below and both slot refreshers read this field.
        this.AIFactionController = aiFactionController;

        textName.text = aiFactionController.AIFactionInfoContainer.AIFactionInfoGeneral.Title;
        textDescription.text = aiFactionController.AIFactionInfoContainer.AIFactionInfoGeneral.Description;

        UIFactionBannerPanel.ReInit(aiFactionController, NTSettings.MAIN_OWNER_ID);

        AIPlayerManager.DIPLOMACY_TYPE dipType = AIPlayerManager.GetDiplomacyType(this.AIFactionController.AIPlayer.OwnerID, NTSettings.MAIN_OWNER_ID);
        textDiplomacyStatus.text = AIPlayerManager.GetColoredMsgDiplomacy(dipType, string.Empty, string.Empty);

        // For player-controlled factions, the general title and description are replaced. The
        // description text depends on whether the owner is MAIN_OWNER_ID.
        if (this.AIFactionController.AIPlayer.IsPlayer)
        {
            textName.text = this.AIFactionController.AIPlayer.Title;
            textDescription.text = LanguageManager.GetEntry(this.AIFactionController.AIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID ? "aifaction_aiplayer_you_desc" : "aifaction_aiplayer_other_desc");
        }

        ReInitFRSlots();
        ReInitFRCSlots();
    }

    public void ReInitFRSlots()
    {
        if (this.AIFactionController == null)
        {
            return;
        }

        // These structs are read throughout the loop. DestroyFRInfoStructs releases them only
        // afterwards, so that call must stay after the loop.
        List<FRInfoStruct> iFRInfoStructs = AIFactionManager.CreateFRInfoStructs(this.AIFactionController, NTSettings.MAIN_OWNER_ID);

        bool newFRs = !(lastFRCount == iFRInfoStructs.Count);
        lastFRCount = iFRInfoStructs.Count;

        if (newFRs)
        {
            foreach (UITopDiplomacyFactionRelationSlotPanelScript uiFRSlot in uiFRSlots)
            {
                uiFRSlot.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < iFRInfoStructs.Count; i++)
        {
            UITopDiplomacyFactionRelationSlotPanelScript uiFRSlot = i < uiFRSlots.Count ? uiFRSlots[i] : UITools.CreateAndLinkPanelPrefab<UITopDiplomacyFactionRelationSlotPanelScript>(prefabFRSlot, parentFRSlot, uiFRSlots);
            // Even indices get the alternate stripe, so rows 0, 2, 4 share one colour.
            uiFRSlot.is2 = (i % 2 == 0);

            if (newFRs)
            {
                uiFRSlot.gameObject.SetActive(true);
            }

            FRInfoStruct rFRInfoStruct = iFRInfoStructs[i];

            ItemFR iFR = rFRInfoStruct.ItemFR;
            string msg = string.Empty;
            Color color = Color.black;

            // Entries with ID 200 or 201 fill their title template with the total value as
            // currency. Special and expire entries use the struct's name instead. In each case
            // more than one merged entry appends a times suffix; for example, 3 entries add the
            // suffix with "3". Any other entry type keeps an empty message and black text.
            if (iFR.ID == 201 || iFR.ID == 200)
            {
                msg = LanguageManager.ReplaceValues(iFR.Title, new[] { AITradeManager.ConvertToCurrencyString(rFRInfoStruct.TotalValueInt) }) + ((rFRInfoStruct.FRs.Count > 1) ? LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new[] { rFRInfoStruct.FRs.Count + string.Empty }) : string.Empty);
                color = MoodManager.GetMoodColor(rFRInfoStruct.GetTotalDiplomacyValue());
            }
            else if (iFR is ItemFRSpecial)
            {
                msg = rFRInfoStruct.GetName() + ((rFRInfoStruct.FRs.Count > 1) ? LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new[] { rFRInfoStruct.FRs.Count + string.Empty }) : string.Empty);
                color = MoodManager.GetMoodColor(rFRInfoStruct.GetTotalDiplomacyValue());
            }
            else if (iFR is ItemFRExpire)
            {
                msg = rFRInfoStruct.GetName() + ((rFRInfoStruct.FRs.Count > 1) ? LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new[] { rFRInfoStruct.FRs.Count + string.Empty }) : string.Empty);
                color = MoodManager.GetMoodColor(rFRInfoStruct.GetTotalDiplomacyValue());
            }

            uiFRSlot.AIFactionController = this.AIFactionController;
            uiFRSlot.ItemFR = iFR;

            uiFRSlot.TextTitle.text = msg;
            uiFRSlot.TextTitle.color = color;

            // Passed by ref so MoodManager can write into the slot's text field directly.
            MoodManager.CreateMoodText(ref uiFRSlot.TextDiplomacyValue, rFRInfoStruct.GetTotalDiplomacyValue());

            uiFRSlot.TextTime.text = "10m";
            uiFRSlot.TextTime.color = color;

            // The text rect is rebuilt first so its height is current. That height is copied to
            // the row, and then the row itself is rebuilt. Reordering these steps would size the
            // row from a stale height.
            LayoutRebuilder.ForceRebuildLayoutImmediate(uiFRSlot.RectTransformText);
            uiFRSlot.RectTransformThis.sizeDelta = new Vector2(uiFRSlot.RectTransformThis.sizeDelta.x, uiFRSlot.RectTransformText.sizeDelta.y);

            LayoutRebuilder.ForceRebuildLayoutImmediate(uiFRSlot.RectTransformThis);
        }
        AIFactionManager.DestroyFRInfoStructs();

        // After all rows, the parent is rebuilt and its height is copied to the scroll content, so
        // the scroll range matches the visible rows.
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentFRSlot);
        contentFRSlot.sizeDelta = new Vector2(contentFRSlot.sizeDelta.x, parentFRSlot.sizeDelta.y);
    }

    public void ReInitFRCSlots()
    {
        if (this.AIFactionController == null)
        {
            return;
        }

        // Same pooling and sizing as the relation list, using the sorted consequence entries. Each
        // row's colour comes from the entry's Value.
        List<FRCBase> iFRCBases = AIFactionManager.CreateFRCBasesSorted(this.AIFactionController, NTSettings.MAIN_OWNER_ID);

        bool newFRs = !(lastFRCCount == iFRCBases.Count);
        lastFRCCount = iFRCBases.Count;

        if (newFRs)
        {
            foreach (UITopDiplomacyFactionConsequenceSlotPanelScript uiFRSlot in uiFRCSlots)
            {
                uiFRSlot.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < iFRCBases.Count; i++)
        {
            UITopDiplomacyFactionConsequenceSlotPanelScript uiFRSlot = i < uiFRCSlots.Count ? uiFRCSlots[i] : UITools.CreateAndLinkPanelPrefab<UITopDiplomacyFactionConsequenceSlotPanelScript>(prefabFRCSlot, parentFRCSlot, uiFRCSlots);
            uiFRSlot.is2 = (i % 2 == 0);

            if (newFRs)
            {
                uiFRSlot.gameObject.SetActive(true);
            }

            FRCBase rFRCBase = iFRCBases[i];
            Color color = MoodManager.GetMoodColor(rFRCBase.Value);

            uiFRSlot.TextTitle.text = AIFactionManager.GetFRCMsg(rFRCBase);
            uiFRSlot.TextTitle.color = color;

            LayoutRebuilder.ForceRebuildLayoutImmediate(uiFRSlot.RectTransformText);
            uiFRSlot.RectTransformThis.sizeDelta = new Vector2(uiFRSlot.RectTransformThis.sizeDelta.x, uiFRSlot.RectTransformText.sizeDelta.y);

            LayoutRebuilder.ForceRebuildLayoutImmediate(uiFRSlot.RectTransformThis);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(parentFRCSlot);
        contentFRCSlot.sizeDelta = new Vector2(contentFRCSlot.sizeDelta.x, parentFRCSlot.sizeDelta.y);
    }

    private void Update()
    {
        // Clears the pointer-out flag once per frame, so it only bridges moves that happen within
        // a single frame.
        inThisFrame = false;
    }

    public void ButtonActionSMSlot(UITopDiplomacyFactionRelationSlotPanelScript u)
    {
        // A click always opens the info panel for that slot.
        this.UITopDiplomacyFactionInfoSlotInfoPanelScript.ReInit(u.AIFactionController, u.ItemFR);
    }

    public void ButtonActionSMSlotPointerIn(UITopDiplomacyFactionRelationSlotPanelScript u)
    {
        // Hover only reopens the info panel when a pointer-out closed a visible one before the
        // flag was cleared. This keeps the panel open while the pointer moves straight from slot
        // to slot.
        if (inThisFrame)
        {
            this.UITopDiplomacyFactionInfoSlotInfoPanelScript.ReInit(u.AIFactionController, u.ItemFR);
        }
    }

    public void ButtonActionSMSlotPointerOut()
    {
        // The flag is raised only if the info panel was actually open; the panel is then closed
        // either way.
        if (this.UITopDiplomacyFactionInfoSlotInfoPanelScript.isActive)
        {
            inThisFrame = true;
        }
        this.UITopDiplomacyFactionInfoSlotInfoPanelScript.SetNull();
    }
}
