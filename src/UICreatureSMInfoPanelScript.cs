/*
 * Shows a detail panel for one mood effect of a creature: its title, mood value, expiry time and a
 * reason line, sized to fit its text. The public ReInit stores the creature's status controller
 * and the effect item, makes the panel visible and draws it at once. While the panel is active,
 * Update then refreshes the shared SMInfoStruct through MoodManager every frame and redraws, so
 * the values stay current. SetNull hides the panel and stops the refresh. The private ReInit picks
 * the reason text from the item ID and the cause type of the first stacked effect, then resizes
 * the panel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UICreatureSMInfoPanelScript : MonoBehaviour {

	[SerializeField]
	private CanvasGroup canvasGroup;

	[SerializeField]
	private RectTransform rectTransform;
    [SerializeField]
    private RectTransform rectTransformTextTitle;
    [SerializeField]
    private RectTransform rectTransformTextReason;

    [SerializeField]
	private TextMeshProUGUI textTitle;
	[SerializeField]
	private TextMeshProUGUI textValue;
	[SerializeField]
	private Image imageMood;

    [SerializeField]
    private TextMeshProUGUI textExpiresTitle;
    [SerializeField]
    private TextMeshProUGUI textExpiresValue;

    [SerializeField]
    private TextMeshProUGUI textReason;

    /// <summary>
    /// Hiding only sets alpha to zero, so this component keeps running; this flag is what stops
    /// Update from refreshing a hidden panel.
    /// </summary>
    public bool isActive = false;

	public CreatureStatusController CreatureStatusController;
	public ItemSM ItemSM;

	/// <summary>
	/// The same instance is handed to MoodManager each frame and is then checked and displayed,
	/// instead of building a new one per refresh.
	/// </summary>
	public SMInfoStruct SMInfoStruct = new SMInfoStruct();

    /// <summary>
    /// Extra height added to the measured text heights: 80 when no reason line is shown, 95 when it
    /// is. With a 30 high title and no reason, the panel becomes 30 + 0 + 80 = 110 high.
    /// </summary>
    [SerializeField]
    private float yOffSetNormal = 80;
    [SerializeField]
    private float yOffSetReason = 95;

    /// <summary>
    /// The flag and both fields are set before Update is called, because Update returns early
    /// without a controller or while inactive. In the wrong order the panel would stay blank until
    /// the next frame.
    /// </summary>
    public void ReInit(CreatureStatusController statusController, ItemSM item)
    {
        canvasGroup.alpha = 1f;
        isActive = true;

        this.CreatureStatusController = statusController;
        this.ItemSM = item;

        Update();
    }

    /// <summary>
    /// The controller and item stay stored, so a later ReInit overwrites them and nothing has to be
    /// cleared here.
    /// </summary>
    public void SetNull()
    {
        canvasGroup.alpha = 0f;
        isActive = false;
    }

    private void Update()
    {
        // Runs every frame, but does nothing while the panel is hidden or no creature is set.
        if(CreatureStatusController == null || isActive == false)
        {
            return;
        }

        //collect info struct |emperor's new clothes:taken from overview panel|

        MoodManager.RecreateSpecialSMInfoStruct(CreatureStatusController, ItemSM, SMInfoStruct);

        // If the effect has gone away, the struct comes back empty and the last drawn text stays
        // on the panel.
        if (SMInfoStruct.IsNull())
        {
            return;
        }

        //show it :P
        ReInit(SMInfoStruct);
    }

    private void ReInit(SMInfoStruct s)
    {
        //init reasons etc.
        float height = 0f;

        // Stacked effects get a count suffix: three stacked effects show "Name (x3)", while one
        // shows just the name.
        string title = s.GetName() + (s.SMs.Count > 1 ? " (x" + s.SMs.Count + ")" : string.Empty);
        textTitle.color = MoodManager.GetMoodColor(s.GetTotalMood());

        //insert object name instead of "[NPCOBJECT1]"
        Npc creature = CreatureStatusController.ReferencedObject as Npc;
        ItemSM itemSM = s.ItemSM;
        // For item IDs 537, 540 and 214 the title is rebuilt from the bare name with the partner's
        // relationship name filled in, so these titles lose the count suffix.
        if (creature != null && itemSM.ID == 537)
        {
            title = LanguageManager.ReplaceValues(s.GetName(), creature.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveRelationShipName());
        }
        if (creature != null && itemSM.ID == 540)
        {
            title = LanguageManager.ReplaceValues(s.GetName(), creature.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveRelationShipName());
        }
        if (creature != null && itemSM.ID == 214)
        {
            title = LanguageManager.ReplaceValues(s.GetName(), creature.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveRelationShipName());
        }

        // The icon and the number both use the summed mood of all stacked effects, as do the
        // colours set below.
        MoodManager.CreateMoodEffect(ref imageMood, ref textValue, s.GetTotalMood());

        textExpiresTitle.color = MoodManager.GetMoodColor(s.GetTotalMood());
        textExpiresValue.color = MoodManager.GetMoodColor(s.GetTotalMood());

        textReason.color = MoodManager.GetMoodColor(s.GetTotalMood());

        // A maximum expiry of 0 is shown as "-". Any other value is turned into display text by
        // NTTimeManager.
        if (s.GetMaxTimeExpire() == 0)
        {
            textExpiresValue.text = "-";
        }
        else
        {
            textExpiresValue.text = NTTimeManager.ConvertToCoolMappedValue(s.GetMaxTimeExpire());
        }

        // The reason is hidden by default and only shown by a branch that finds something to say.
        // Its enabled state also chooses the height offset at the end.
        textReason.enabled = false;

        // The reason comes only from the first stacked effect, and this ID is read from that
        // effect's Item, not from s.ItemSM.
        int itemID = s.SMs[0].Item.ID;


        // Item 13 has a fixed reason text and needs no cause lookup.
        if (itemID == 13)
        {
            textReason.enabled = true;
            textReason.text = LanguageManager.GetEntry("ui_ingame_smpanel_sm_reason_colonydefence");
        }
        else if (s.SMs[0].CauseObjectType == SMBase.CAUSEOBJECTTYPE.TRAIT)
        {
            // A trait cause is looked up by its CauseObjectID. If no trait is found, the reason
            // stays hidden.
            NpcTraitInfo npcTraitInfo = NpcTraitManager.GetNpcTraitInfoByID(s.SMs[0].CauseObjectID);

            if (npcTraitInfo != null)
            {
                textReason.enabled = true;
                textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_reason_trait", new string[] { npcTraitInfo.Title });


                // For items 502, 503 and 535, the trait line is replaced by a "current / wanted"
                // line such as "2.0 / 5.0", and the trait line is then added after a blank line.
                if (itemID == 502 || itemID == 503)
                {
                    NpcTraitController npcTraitContoller = Creature.TryGetNpcTraitController(CreatureStatusController.ReferencedObject);
                    string values = npcTraitContoller.CurrentMedicalSupplies.ToString("0.0") + " / " + npcTraitContoller.WantMedicalSupplies.ToString("0.0");

                    textReason.enabled = true;
                    textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_info_supplyvalue", new string[] { values });

                    //add trait info, too
                    textReason.text += "\n\n" + LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_reason_trait", new string[] { npcTraitInfo.Title });
                }
                else if (itemID == 535)
                {
                    NpcTraitController npcTraitContoller = Creature.TryGetNpcTraitController(CreatureStatusController.ReferencedObject);
                    string values = NpcTraitManager.GetRoomCurrentWindows(npcTraitContoller.Npc) + " / " + NpcTraitManager.GetRoomWantedWindows(npcTraitContoller.Npc);

                    textReason.enabled = true;
                    textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_info_room_windows", new string[] { values });

                    textReason.text += "\n\n" + LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_reason_trait", new string[] { npcTraitInfo.Title });
                }
            }
        }
        else if (s.SMs[0].CauseObjectType == SMBase.CAUSEOBJECTTYPE.EXPECTATION)
        {
            // The "as" cast can give null. The attribute controller is only needed by the last
            // fallback branch, which checks it.
            NpcAttributeController attributeController = Creature.TryGetCreatureAttributeController(CreatureStatusController.ReferencedObject) as NpcAttributeController;

            NpcExpectationController expectationController = Creature.TryGetNpcExpectationController(CreatureStatusController.ReferencedObject);

            //display this here, cause: extremly dirty sm value hack ^^
            if (itemID == 511 || itemID == 512)
            {
                string values = expectationController.GetCurrentRoomSize().ToString() + " / " + expectationController.GetWantRoomSize().ToString() + Settings.CreateSqaureMeteEnd();
                textReason.enabled = true;
                textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_info_roomsize", new string[] { values });
            }
            else if (itemID == 513 || itemID == 514)
            {
                string values = expectationController.GetCurrentRoomBeauty().ToString("0.0") + " / " + expectationController.GetWantRoomBeauty().ToString("0.0");
                textReason.enabled = true;
                textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_info_roombeauty", new string[] { values });
            }
            else if (itemID == 522)
            {
                string values = expectationController.GetCurrentCommunityRoomSize().ToString() + " / " + expectationController.GetWantCommunityRoomSize().ToString() + Settings.CreateSqaureMeteEnd();
                textReason.enabled = true;
                textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_info_roomsize", new string[] { values });
            }
            else if (itemID == 523)
            {
                string values = expectationController.GetCurrentCommunityRoomBeauty().ToString("0.0") + " / " + expectationController.GetWantCommunityRoomBeauty().ToString("0.0");
                textReason.enabled = true;
                textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_info_roombeauty", new string[] { values });
            }
            else if (itemID == 524)
            {
                string values = expectationController.GetCurrentCommunityRoomEntertainment().ToString("0.0") + " / " + expectationController.GetWantCommunityRoomEntertainment().ToString("0.0");
                textReason.enabled = true;
                textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_info_roomentertainment", new string[] { values });
            }
            else if (itemID == 525)
            {
                string values = expectationController.GetCurrentCommunityRoomItems().ToString() + " / " + expectationController.GetWantCommunityRoomItems().ToString();
                textReason.enabled = true;
                textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_info_roomentertainmentitems", new string[] { values });
            }
            else if (itemID == 528)
            {
                string values = expectationController.GetCurrentHospitalRoomSize().ToString() + " / " + expectationController.GetWantHospitalRoomSize().ToString() + Settings.CreateSqaureMeteEnd();
                textReason.enabled = true;
                textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_info_roomsize", new string[] { values });
            }
            else if (itemID == 529)
            {
                string values = expectationController.GetCurrentHospitalRoomBeauty().ToString("0.0") + " / " + expectationController.GetWantHospitalRoomBeauty().ToString("0.0");
                textReason.enabled = true;
                textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_info_roombeauty", new string[] { values });
            }
            else if (itemID == 531)
            {
                string values = expectationController.GetCurrentHospitalRoomBeds().ToString() + " / " + expectationController.GetWantHospitalRoomBeds().ToString();
                textReason.enabled = true;
                textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_info_roomhospitalbeds", new string[] { values });
            }
            else if (attributeController != null)
            {
                // For any other expectation, the expectation info is found by cause ID. Furniture
                // expectations get a generic text, and the others get the expectation's own title.
                NpcExpectationInfoContainer nic = attributeController.GetNpcExpectationInfoByID(s.SMs[0].CauseObjectID);

                if (nic != null)
                {
                    if (nic.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMFURNITURE)
                    {
                        textReason.enabled = true;
                        textReason.text = LanguageManager.GetEntry("ui_ingame_smpanel_sm_reason_from_expectations");
                    }
                    else
                    {
                        textReason.enabled = true;
                        textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_reason_expectation", new string[] { NpcExpectationManager.CreateNpcExpectionInfoTitle((nic as NpcExpectationInfoContainer), null) });
                    }
                }
            }
        }
        else if (s.SMs[0].CauseObjectType == SMBase.CAUSEOBJECTTYPE.SE)
        {
            // An SE cause is looked up as an item by cause ID. If no item is found, no reason is
            // shown.
            ItemSE itemSE = ItemDataBase.GetItemSEByID(s.SMs[0].CauseObjectID);

            if(itemSE != null)
            {
                textReason.enabled = true;
                textReason.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_smpanel_sm_reason_se", new string[] { itemSE.Title });
            }
        }

        // The title is assigned after all the branches, so the ID-based name replacements above
        // take effect.
        textTitle.text = title;

        // The text layouts are rebuilt first, so the sizeDelta values read below match the new
        // text in this frame rather than the previous layout.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformTextTitle);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformTextReason);

        // The panel height is the title height plus the reason height. A hidden reason may still
        // add its measured height.
        height = rectTransformTextTitle.sizeDelta.y + rectTransformTextReason.sizeDelta.y;

        if (!textReason.enabled)
        {
            height += yOffSetNormal;
        }
        else
        {
            height += yOffSetReason;
        }

        // Only the height changes; the width set in the layout is kept. The final rebuild applies
        // the new size at once.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
    }

}
