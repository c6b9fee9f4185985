/*
 * Hospital notice board panel with room stats refreshed every frame and two collapsible sections:
 * care plan rows for each diplomacy type and doctor rows for each assigned doctor. Init hides the
 * prefabs, wires up the headers and starts both sections closed. ReInit binds a build component,
 * refreshes the stats, rebuilds both row lists from the owner's AIPlayerMedicalInfo entry and
 * forces layout rebuilds. Rows are pooled: existing rows are reused by index and a new row is made
 * from the prefab only when needed, then shown or hidden to match the section's open flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class UIBCNoticeboardMBPanelScript : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textBedsCount;
    [SerializeField]
    private TextMeshProUGUI textRoomSize;
    [SerializeField]
    private TextMeshProUGUI textRoomBeauty;
    [SerializeField]
    private TextMeshProUGUI textIsRoom;

    [SerializeField]
    private UIBCNoticeBoardMBHeaderPanelScript headerDI;
    [SerializeField]
    private GameObject goHeaderDIIcons;
    [SerializeField]
    private GameObject prefabDI;
    [SerializeField]
    private RectTransform parentDI;
    /// <summary>
    /// Open state of the care plan section. Its rows, its icon row and its trailing element all
    /// follow this flag.
    /// </summary>
    private bool isDIOpen;
    [SerializeField]
    private UIBCNoticeBoardMBHeaderPanelScript headerDS;
    [SerializeField]
    private GameObject prefabDS;
    [SerializeField]
    private RectTransform parentDS;
    private bool isDSOpen;

    [SerializeField]
    private UIButtonCheckMark uiMedicateAllowedByAllied;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonAdd;
    [SerializeField]
    private Transform transformDILast;
    [SerializeField]
    private Transform transformDSLast;
    [SerializeField]
    private RectTransform rectTransformContent;

    public BuildComponentNoticeBoard BuildComponent;
    /// <summary>
    /// Row pools. Rows are reused by index, and rows beyond the current count are hidden rather
    /// than destroyed.
    /// </summary>
    [SerializeField]
    private List<UIBCNoticeboardMBCarePlanSlotPanelScript> uiDISlots = new List<UIBCNoticeboardMBCarePlanSlotPanelScript>();
    [SerializeField]
    private List<UIBCNoticeboardMBDoctorSlotPanelScript> uiDSSlots = new List<UIBCNoticeboardMBDoctorSlotPanelScript>();

    public void Init()
    {
        // The templates are hidden so that only created copies appear in the lists.
        this.prefabDI.gameObject.SetActive(false);
        this.prefabDS.gameObject.SetActive(false);

        this.headerDI.Init(LanguageManager.GetEntry("ui_ingame_bc_menu_noticeboard_mp_medicalplan_title"), ButtonHeaderActionDI);
        this.headerDS.Init(LanguageManager.GetEntry("ui_ingame_bc_menu_noticeboard_mp_doctors_title"), ButtonHeaderActionDS);

        // Both sections start closed. No build component is bound yet, so the slot rebuilds return
        // early and only the header state and layout change.
        this.SetHeaderDIEnabled(false);
        this.SetHeaderDSEnabled(false);
    }

    public void ReInit(BuildComponentNoticeBoard b)
    {
        this.BuildComponent = b;

        this.UpdatePanel();

        this.ReInitSlotsDI();
        this.ReInitSlotsDS();

        // The inner lists are rebuilt before the scroll content, so the content size includes the
        // new rows.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.parentDI);
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.parentDS);
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformContent);
    }

    /// <summary>
    /// Only the stats are refreshed each frame; the rows change only through ReInit or a header
    /// toggle.
    /// </summary>
    void Update()
    {
        this.UpdatePanel();
    }

    private void ReInitSlotsDI()
    {
        if (this.BuildComponent == null)
            return;

        // Every pooled row is hidden first, so rows left over from an earlier, longer list are not
        // shown.
        foreach (UIBCNoticeboardMBCarePlanSlotPanelScript uiSlot in this.uiDISlots)
        {
            uiSlot.gameObject.SetActive(false);
        }

        // Get info and rebuild
        AIPlayerMedicalInfo aiInfo = AIMedicalManager.AIPlayerMedicalInfos[this.BuildComponent.NTIdentity.OwnerID];

        // i counts only rows that are actually used, so skipped types do not take a slot. For
        // example, DEFAULT, MAINPLAYER, HOSTILE, ALLIED fills rows 0 and 1.
        int i = 0;
        foreach (AIPlayerMedicalInfo.AIDiplomacyInfo diInfo in aiInfo.AIDiplomacyInfos)
        {
            AIPlayerManager.DIPLOMACY_TYPE dt = diInfo.DiplomacyType;

            // Default and hostile relations get no row, so the hostile title below is never picked.
            if (dt == AIPlayerManager.DIPLOMACY_TYPE.DEFAULT ||
                dt == AIPlayerManager.DIPLOMACY_TYPE.HOSTILE)
                continue;

            string title = string.Empty;

            if (dt == AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER)
            {
                title = LanguageManager.GetEntry("ui_ingame_bc_menu_noticeboard_mp_diplomacy_mainplayer_title");
            }
            else if (dt == AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL)
            {
                title = LanguageManager.GetEntry("ui_ingame_bc_menu_noticeboard_mp_diplomacy_neutral_title");
            }
            else if (dt == AIPlayerManager.DIPLOMACY_TYPE.ALLIED)
            {
                title = LanguageManager.GetEntry("ui_ingame_bc_menu_noticeboard_mp_diplomacy_allied_title");
            }
            else if (dt == AIPlayerManager.DIPLOMACY_TYPE.HOSTILE)
            {
                title = LanguageManager.GetEntry("ui_ingame_bc_menu_noticeboard_mp_diplomacy_hostile_title");
            }

            // Reuses pooled row i or creates one from prefabDI under parentDI, passing the pool
            // list. The row can be edited only when the board belongs to the main owner.
            UIBCNoticeboardMBCarePlanSlotPanelScript uiSlot = i < this.uiDISlots.Count ? this.uiDISlots[i] : UITools.CreateAndLinkPanelPrefab<UIBCNoticeboardMBCarePlanSlotPanelScript>(this.prefabDI, this.parentDI, this.uiDISlots);
            uiSlot.gameObject.SetActive(this.isDIOpen);
            uiSlot.ReInit(aiInfo, diInfo, title, this.BuildComponent.NTIdentity.IsMainOwner());
            ++i;
        }

        this.uiMedicateAllowedByAllied.SetOn(aiInfo.IsLetAlliedMedicate);
        this.uiMedicateAllowedByAllied.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner());

        // Moves the trailing element after all rows, including newly created ones, and makes it
        // follow the open state.
        this.transformDILast.SetAsLastSibling();
        this.transformDILast.gameObject.SetActive(this.isDIOpen);
    }

    private void ReInitSlotsDS()
    {
        if (this.BuildComponent == null)
            return;

        foreach (UIBCNoticeboardMBDoctorSlotPanelScript uiSlot in this.uiDSSlots)
        {
            uiSlot.gameObject.SetActive(false);
        }

        // Get info and rebuild
        AIPlayerMedicalInfo aiInfo = AIMedicalManager.AIPlayerMedicalInfos[this.BuildComponent.NTIdentity.OwnerID];

        // Makes one row per doctor entry, in list order, with the npc looked up by its id and the
        // entry's enabled flag.
        for (int i = 0; i < aiInfo.AIDoctorInfos.Count; ++i)
        {
            UIBCNoticeboardMBDoctorSlotPanelScript uiSlot = i < this.uiDSSlots.Count ? this.uiDSSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBCNoticeboardMBDoctorSlotPanelScript>(this.prefabDS, this.parentDS, this.uiDSSlots);
            uiSlot.gameObject.SetActive(this.isDSOpen);
            uiSlot.ReInit(NTIdentityManager.GetObjectAs<Npc>(aiInfo.AIDoctorInfos[i].NpcID), aiInfo.AIDoctorInfos[i].IsEnabled);
        }

        this.transformDSLast.SetAsLastSibling();
        this.transformDSLast.gameObject.SetActive(this.isDSOpen);

        // Only the main owner may add doctors.
        this.uiSelectButtonAdd.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner());
    }

    /// <summary>
    /// Without a referenced room, beds, size and beauty show 0. The room check still runs, with the
    /// room possibly null, and decides the yes or no text and its colour.
    /// </summary>
    private void UpdatePanel()
    {
        if (this.BuildComponent == null)
            return;

        if (this.BuildComponent.ReferencedRoom != null)
        {
            // The bed count is looked up by owner id; the referenced room only decides whether it
            // is shown or 0 is shown instead.
            this.textBedsCount.text = NpcExpectationManager.GetCurrentHospitalBedsByRoom(this.BuildComponent.NTIdentity.OwnerID).ToString();
        }
        else
        {
            this.textBedsCount.text = 0 + string.Empty;
        }

        if (this.BuildComponent.ReferencedRoom != null)
        {
            this.textRoomSize.text = this.BuildComponent.ReferencedRoom.TotalRoomInfo.FloorsTotal + "m²";
        }
        else
        {
            this.textRoomSize.text = 0 + string.Empty;
        }

        if (this.BuildComponent.ReferencedRoom != null)
        {
            // With the "0.#" format, 12.0 shows as "12" and 12.4 as "12.4".
            this.textRoomBeauty.text = this.BuildComponent.ReferencedRoom.TotalRoomInfo.TotalBeatuyValue.ToString("0.#");
        }
        else
        {
            this.textRoomBeauty.text = 0 + string.Empty;
        }

        bool isRoomMsg = false;
        UIRoomInfoPanelScript.GetRoomMsg(this.BuildComponent.ReferencedRoom, ref isRoomMsg);

        this.textIsRoom.text = LanguageManager.GetEntry(isRoomMsg ? "ui_general_yes_title" : "ui_general_no_title");
        this.textIsRoom.color = isRoomMsg ? MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
    }

    public void ButtonHeaderActionDI()
    {
        this.SetHeaderDIEnabled(!this.isDIOpen);
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// The flag is set before the rebuild so the rows take the new visibility. The icon row is tied
    /// to the care plan section only.
    /// </summary>
    public void SetHeaderDIEnabled(bool isEnabled)
    {
        this.isDIOpen = isEnabled;
        this.headerDI.SetOpenClosed(this.isDIOpen);
        this.goHeaderDIIcons.SetActive(this.isDIOpen);
        this.ReInitSlotsDI();

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.parentDI);
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformContent);
    }

    public void ButtonHeaderActionDS()
    {
        this.SetHeaderDSEnabled(!this.isDSOpen);
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetHeaderDSEnabled(bool isEnabled)
    {
        this.isDSOpen = isEnabled;
        this.headerDS.SetOpenClosed(this.isDSOpen);
        this.ReInitSlotsDS();

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.parentDS);
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformContent);
    }

    public void ButtonActionLetAlliedMedicate(UIButtonCheckMark u)
    {
        AIMedicalManager.NT_DILetAlliedMedicateClient();
        AudioKeys.Play("aui_ui_checkbox00");
    }

    private void ActionAddDoctor(Npc npc)
    {
        AIMedicalManager.NT_AddDoctorClient(npc);
    }

    /// <summary>
    /// Opens the npc selection list for the main owner's doctors. The chosen npc goes to
    /// ActionAddDoctor, which sends an add request.
    /// </summary>
    public void ButtonActionSelect(int slotIndex)
    {
        MainManager.UIManager.UINpcSelectionPanelScript.ReInit(
            this.ActionAddDoctor, 
            UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL, 
            UINpcSelectionPanelScript.TYPE.DOCTOR, 
            NTSettings.MAIN_OWNER_ID, null);
        AudioKeys.Play("aui_ui_click00");
    }
}
