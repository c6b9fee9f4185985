/*
 * Shows a noticeboard's prison section as two collapsible groups, one for the owner's prisoners
 * and one for the owner's guards. Init hides the row templates and starts both groups closed.
 * ReInit binds a BuildComponentNoticeBoard, rebuilds both row lists from
 * AIPrisonManager.AIPlayerPrisonInfos for that component's owner, and forces a layout rebuild.
 * Rows are pooled: existing panels are reused, new ones are created from the prefab when the info
 * list is longer, and extra panels stay hidden. Toggling a header flips its open flag and rebuilds
 * that group, while Update refreshes the morale text of visible prisoner rows every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIBCNoticeboardPBPanelScript : MonoBehaviour
{
    [SerializeField] private UIBCNoticeBoardMBHeaderPanelScript headerPR;
    [SerializeField] private GameObject goHeaderPRIcons;
    [SerializeField] private GameObject prefabPR;
    [SerializeField] private RectTransform parentPR;
    /// <summary>
    /// Decides whether prisoner rows become active when the list is rebuilt; isGUOpen does the same
    /// for the guard rows and the trailing add entry.
    /// </summary>
    bool isPROpen = false;

    [SerializeField] private UIBCNoticeBoardMBHeaderPanelScript headerGU;
    [SerializeField] private GameObject prefabGU;
    [SerializeField] private RectTransform parentGU;
    bool isGUOpen = false;
    
    [SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonAdd;
    /// <summary>
    /// This entry is kept after every guard row, including newly created ones, and is shown only
    /// while the guard group is open.
    /// </summary>
    [SerializeField] private Transform transformGULast;

    [SerializeField] private RectTransform rectTransformContent;

    public BuildComponentNoticeBoard BuildComponent;

    /// <summary>
    /// Row pools: index i reuses an existing panel, and an index past the end gets a new panel from
    /// the prefab, created with the pool list passed in.
    /// </summary>
    [SerializeField] private List<UIBCNoticeboardPBPrisonerSlotPanelScript> uiPSRlots = new List<UIBCNoticeboardPBPrisonerSlotPanelScript>();
    [SerializeField] private List<UIBCNoticeboardPBGuardSlotPanelScript> uiGUSlots = new List<UIBCNoticeboardPBGuardSlotPanelScript>();

    public void Init()
    {
        // Hiding the prefabs keeps the template objects from appearing as extra rows.
        this.prefabPR.gameObject.SetActive(false);
        this.prefabGU.gameObject.SetActive(false);
        headerPR.Init(LanguageManager.GetEntry("ui_ingame_bc_menu_noticeboard_pb_prisoners_title"), ButtonHeaderActionPR);
        headerGU.Init(LanguageManager.GetEntry("ui_ingame_bc_menu_noticeboard_pb_guards_title"), ButtonHeaderActionGU);
        // Both groups start closed; the ReInitSlots calls these trigger return early because no
        // build component is bound yet.
        SetHeaderPREnabled(false); 
        SetHeaderGUEnabled(false);
    }

    public void ReInit(BuildComponentNoticeBoard b)
    {
        this.BuildComponent = b;
        UpdatePanel();

        ReInitSlotsPR();
        ReInitSlotsGU();
        UpdatePanels();

        // Inner lists are rebuilt before the scroll content, so the content size uses their final
        // heights.
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentPR);
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentGU);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    private void Update()
    {
        UpdatePanels();
    }

    public void UpdatePanels()
    {
        foreach (UIBCNoticeboardPBPrisonerSlotPanelScript slot in uiPSRlots)
        {
            // Rows in a closed group or past the current prisoner count are inactive, so their
            // morale is not recomputed.
            if (slot.gameObject.activeSelf)
            {
                slot.UpdateMorale();
            }
        }
    }


    private void ReInitSlotsPR()
    {
        if (this.BuildComponent == null)
        {
            return;
        }

        // Hiding every pooled row first means any rows beyond the current prisoner count stay
        // hidden after the loop.
        foreach (UIBCNoticeboardPBPrisonerSlotPanelScript slot in uiPSRlots)
        {
            slot.gameObject.SetActive(false);
        }

        AIPlayerPrisonInfo aiPlayerPrisonInfo = AIPrisonManager.AIPlayerPrisonInfos[this.BuildComponent.NTIdentity.OwnerID];

        int counter = 0;
        foreach (AIPlayerPrisonInfo.AIPrisonerInfo aiInfo in aiPlayerPrisonInfo.AIPrisonerInfos)
        {
            // Example: with two pooled rows and three prisoners, the first two rows are reused and
            // a third is created under parentPR.
            UIBCNoticeboardPBPrisonerSlotPanelScript slot = (counter < uiPSRlots.Count ? uiPSRlots[counter] : UITools.CreateAndLinkPanelPrefab<UIBCNoticeboardPBPrisonerSlotPanelScript>(prefabPR, parentPR, uiPSRlots));
            slot.gameObject.SetActive(isPROpen);
            // The Npc is looked up by id from the prisoner info; the prisoner row handles a null
            // Npc by showing "-" as its morale.
            slot.ReInit(aiInfo, NTIdentityManager.GetObjectAs<Npc>(aiInfo.NpcID), this.BuildComponent.NTIdentity.OwnerID);
            counter++;
        }
    }

    private void ReInitSlotsGU()
    {
        if (this.BuildComponent == null)
        {
            return;
        }

        foreach (UIBCNoticeboardPBGuardSlotPanelScript slot in uiGUSlots)
        {
            slot.gameObject.SetActive(false);
        }

        AIPlayerPrisonInfo aiPlayerPrisonInfo = AIPrisonManager.AIPlayerPrisonInfos[this.BuildComponent.NTIdentity.OwnerID];

        int counter = 0;
        foreach (AIPlayerPrisonInfo.AIGuardInfo aiInfo in aiPlayerPrisonInfo.AIGuardInfos)
        {
            UIBCNoticeboardPBGuardSlotPanelScript slot = (counter < uiGUSlots.Count ? uiGUSlots[counter] : UITools.CreateAndLinkPanelPrefab<UIBCNoticeboardPBGuardSlotPanelScript>(prefabGU, parentGU, uiGUSlots));
            slot.gameObject.SetActive(isGUOpen);
            slot.ReInit(NTIdentityManager.GetObjectAs<Npc>(aiInfo.NpcID), aiInfo.IsEnabled);
            counter++;
        }

        // Moving the add entry to the end keeps it below any guard rows created just before.
        transformGULast.SetAsLastSibling();
        transformGULast.gameObject.SetActive(isGUOpen);

        // Only the main owner can add guards; other players see the list read-only.
        uiSelectButtonAdd.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner());
    }

    private void UpdatePanel()
    {
        if (this.BuildComponent == null)
        {
            return;
        }
    }

    public void ButtonHeaderActionPR()
    {
        SetHeaderPREnabled(!isPROpen);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
    }

    public void SetHeaderPREnabled(bool isEnabled)
    {
        isPROpen = isEnabled;
        headerPR.SetOpenClosed(isPROpen);
        // The prisoner header's extra icons are visible only while that group is open.
        goHeaderPRIcons.SetActive(isPROpen);
        ReInitSlotsPR();
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentPR);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    public void ButtonHeaderActionGU()
    {
        SetHeaderGUEnabled(!isGUOpen);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
    }

    public void SetHeaderGUEnabled(bool isEnabled)
    {
        isGUOpen = isEnabled;
        headerGU.SetOpenClosed(isGUOpen);
        // Rebuilding on each toggle applies the new open flag to every row and refreshes their
        // data at the same time.
        ReInitSlotsGU();
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentGU);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    /// <summary>
    /// Callback for the NPC selection panel opened by ButtonActionSelect; it receives the chosen
    /// Npc.
    /// </summary>
    private void ActionAddGuard(Npc npc)
    {
        AIPrisonManager.NT_AddGuardClient(npc);
        
    }

    public void ButtonActionSelect(int slotIndex)
    {
        // The selection panel is limited to prison-guard candidates of the main owner, and
        // ActionAddGuard sends the chosen Npc.
        MainManager.UIManager.UINpcSelectionPanelScript.ReInit(ActionAddGuard, UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL, UINpcSelectionPanelScript.TYPE.PRISON_GUARD, NTSettings.MAIN_OWNER_ID, null);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
    }
}
