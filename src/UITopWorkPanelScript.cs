/*
 * Builds and orders one row of panels per NPC in a top work overview, spread over eight column
 * containers: a main panel plus seven section panels (general, weapons, jobs, mood, tools, combat,
 * schedule). A row stays aligned across the section columns because every one of its seven section
 * panels is given the same sibling index. Reordering a row moves all seven, then writes each row's
 * position back into Npc.UITopPanelIndex and queues a client-to-server state update; received
 * updates only set that index on the NPCs. Toggle buttons wired in Init shift whole section
 * columns in or out. The rest resizes the scroll area for the NPC count and repositions the back
 * panel each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITopWorkPanelScript : MonoBehaviour
{
    [SerializeField]
    public GameObject PrefabUITopNpcSectionMainPanel;
    [SerializeField]
    public Transform ContentUITopNpcSectionMainPanel;
    [SerializeField]
    public GameObject PrefabUITopNpcSectionGeneralPanel;
    [SerializeField]
    public Transform ContentUITopNpcSectionGeneralPanel;
    [SerializeField]
    public GameObject PrefabUITopNpcSectionWeaponsPanel;
    [SerializeField]
    public Transform ContentUITopNpcSectionWeaponsPanel;
    [SerializeField]
    public GameObject PrefabUITopNpcSectionJobsPanel;
    [SerializeField]
    public Transform ContentUITopNpcSectionJobsPanel;
    [SerializeField]
    public GameObject PrefabUITopNpcSectionModifiersPanel;
    [SerializeField]
    public Transform ContentUITopNpcSectionModifiersPanel;
    [SerializeField]
    public GameObject PrefabUITopNpcSectionMoodPanel;
    [SerializeField]
    public Transform ContentUITopNpcSectionMoodPanel;
    [SerializeField]
    public GameObject PrefabUITopNpcSectionCombatPanel;
    [SerializeField]
    public Transform ContentUITopNpcSectionCombatPanel;
    [SerializeField]
    public GameObject PrefabUITopNpcSectionToolsPanel;
    [SerializeField]
    public Transform ContentUITopNpcSectionToolsPanel;
    /// <summary>
    /// Main panels in creation order, not display order; the display order lives in the sibling
    /// indices of the section panels.
    /// </summary>
    public List<UITopNpcSectionMainPanelScript> UITopNpcSectionMainPanelScripts = new List<UITopNpcSectionMainPanelScript>();
    [SerializeField]
    public UIShiftPanelScript UiShiftPanelScriptNpcWeaponSection;
    [SerializeField]
    public UIShiftPanelScript UiShiftPanelScriptNpcJobSection;
    [SerializeField]
    public UIShiftPanelScript UiShiftPanelScriptNpcModifiersSection;
    [SerializeField]
    public UIShiftPanelScript UiShiftPanelScriptNpcMoodSection;
    [SerializeField]
    public UIShiftPanelScript UiShiftPanelScriptNpcCombatSection;
    [SerializeField]
    public UIShiftPanelScript UiShiftPanelScriptNpcToolsSection;
    [SerializeField]
    public UIShiftPanelScript UiShiftPanelScriptPetToolsSection;
    [SerializeField]
    public UIShiftPanelScript UiShiftPanelScriptPetCombatSection;
    [SerializeField]
    public UIButtonSwitch UIButtonSwitchTools;
    [SerializeField]
    public UIButtonSwitch UIButtonSwitchCombat;
    [SerializeField]
    public UIButtonSwitch UIButtonSwitchMood;
    [SerializeField]
    public UIButtonSwitch UIButtonSwitchModifiers;
    [SerializeField]
    public UIButtonSwitch UIButtonSwitchJobs;
    [SerializeField]
    public UIButtonSwitch UIButtonSwitchWeapons;
    [SerializeField]
    public UIButtonSwitch UIButtonSwitchPetOverviewMode;
    [SerializeField]
    public RectTransform RectTransformContentScrollRect;
    [SerializeField]
    public RectTransform RectTransformContentScrollView;
    [SerializeField]
    public RectTransform RectTransformBackPanel;
    [SerializeField]
    public RectTransform RectTransformBackPanelParent;
    [SerializeField]
    public UIScrollRectVertical uiScrollRectVertical;
    [SerializeField]
    private RectTransform rectLineVertical;
    /// <summary>
    /// Row heights used by RecalculateScrollRectContentHeight: one header height plus one row
    /// height per NPC.
    /// </summary>
    public static float START_PANEL_HEIGHT = 69;
    public static float PANELHEIGHT = 53;
    /// <summary>
    /// ResetOnOverViewModeChange picks between these: 12 visible rows when pet overview mode is on,
    /// 15 when it is off.
    /// </summary>
    public const int MAX_COLONISTS_OFF = 15;
    public const int MAX_COLONISTS_ON = 12;
    /// <summary>
    /// Full visible panel height, recomputed by RecalculateScrollRectContentHeight.
    /// </summary>
    public float SizeY;
    /// <summary>
    /// Static, so one value is shared by every instance; a change only shows up at the next
    /// RecalculateScrollRectContentHeight.
    /// </summary>
    public static int MAX_COLONISTS = MAX_COLONISTS_OFF;
    /// <summary>
    /// SetModeNull collapses a section only while its flag here is false.
    /// </summary>
    private bool uiPanelLockedWeapons = true;
    private bool uiPanelLockedJobs = true;
    private bool uiPanelLockedSchedule = true;
    private bool uiPanelLockedMood = true;
    /// <summary>
    /// Offset between a sibling index and the stored top index. With 1, the row at sibling index 1
    /// is UITopPanelIndex 0, so the first child of each section container is never treated as an
    /// NPC row.
    /// </summary>
    public int uiTopIndexMod = 1;

    /// <summary>
    /// Wires the toggle callbacks and syncs the switches to the current section state. Mood,
    /// modifiers, jobs and weapons react on pointer down, while tools, combat and pet overview
    /// react on click. A switch is on when its section is not shifted in, the same convention the
    /// toggle handlers keep.
    /// </summary>
    public void Init()
    {
        UIButtonSwitchMood.ActionOnPointerDown = ButtonActionUITopNpcSectionMood;
        UIButtonSwitchModifiers.ActionOnPointerDown = ButtonActionUITopNpcSectionModifiers;
        UIButtonSwitchJobs.ActionOnPointerDown = ButtonActionUITopNpcSectionJobs;
        UIButtonSwitchWeapons.ActionOnPointerDown = ButtonActionUITopNpcSectionWeapons;
        UIButtonSwitchTools.ActionOnPointerClick = ButtonActionUITopNpcSectionTools;
        UIButtonSwitchCombat.ActionOnPointerClick = ButtonActionUITopNpcSectionCombat;
        UIButtonSwitchPetOverviewMode.ActionOnPointerClick = ButtonActionUITopNpcPetOverviewMode;
        UIButtonSwitchMood.SetOnOff(!UiShiftPanelScriptNpcMoodSection.UIShiftInfo.IsShiftIn);
        UIButtonSwitchModifiers.SetOnOff(!UiShiftPanelScriptNpcModifiersSection.UIShiftInfo.IsShiftIn);
        UIButtonSwitchJobs.SetOnOff(!UiShiftPanelScriptNpcJobSection.UIShiftInfo.IsShiftIn);
        UIButtonSwitchWeapons.SetOnOff(!UiShiftPanelScriptNpcWeaponSection.UIShiftInfo.IsShiftIn);
        UIButtonSwitchTools.SetOnOff(!UiShiftPanelScriptNpcToolsSection.UIShiftInfo.IsShiftIn);
        UIButtonSwitchCombat.SetOnOff(!UiShiftPanelScriptNpcCombatSection.UIShiftInfo.IsShiftIn);
        // The pet overview switch follows the global setting rather than a shift panel.
        UIButtonSwitchPetOverviewMode.SetOnOff(Settings.PET_C_OVERVIEW_MODE == Settings.PET_OVERVIEW_MODE.ON);
    }

    /// <summary>
    /// Each main panel clears its own content before its GameObject is destroyed immediately; the
    /// list is cleared after the loop so the loop never sees a changed collection.
    /// </summary>
    public void DestroyAll()
    {
        foreach (UITopNpcSectionMainPanelScript u in UITopNpcSectionMainPanelScripts)
        {
            u.DestroyAll();
            DestroyImmediate(u.gameObject);
        }
        UITopNpcSectionMainPanelScripts.Clear();
    }

    /// <summary>
    /// Creates a full row for one NPC. Only the main panel is registered in
    /// UITopNpcSectionMainPanelScripts (the section panels get null instead of a list), so later
    /// code reaches the section panels only through the main panel's references. The section panels
    /// are linked to the main panel first, then the NPC is bound, and the top main panel is told a
    /// creature was added.
    /// </summary>
    public UITopNpcSectionMainPanelScript InitUITopWorkSlotPanelScript(Npc npc)
    {
        UITopNpcSectionMainPanelScript uitopNpcSectionMainPanelScript = UITools.CreateAndLinkPanelPrefab<UITopNpcSectionMainPanelScript>(PrefabUITopNpcSectionMainPanel, ContentUITopNpcSectionMainPanel, UITopNpcSectionMainPanelScripts);
        UITopNpcSectionGeneralPanelScript uitopNpcSectionGeneralPanelScript = UITools.CreateAndLinkPanelPrefab<UITopNpcSectionGeneralPanelScript>(PrefabUITopNpcSectionGeneralPanel, ContentUITopNpcSectionGeneralPanel, null);
        UITopNpcSectionWeaponPanelScript uitopNpcSectionWeaponPanelScript = UITools.CreateAndLinkPanelPrefab<UITopNpcSectionWeaponPanelScript>(PrefabUITopNpcSectionWeaponsPanel, ContentUITopNpcSectionWeaponsPanel, null);
        UITopNpcSectionJobsPanelScript uitopNpcSectionJobsPanelScript = UITools.CreateAndLinkPanelPrefab<UITopNpcSectionJobsPanelScript>(PrefabUITopNpcSectionJobsPanel, ContentUITopNpcSectionJobsPanel, null);
        UITopNpcSectionMoodPanelScript uiTopNpcSectionMoodPanelScript = UITools.CreateAndLinkPanelPrefab<UITopNpcSectionMoodPanelScript>(PrefabUITopNpcSectionMoodPanel, ContentUITopNpcSectionMoodPanel, null);
        UITopNpcSectionToolsPanelScript uiTopNpcSectionToolsPanelScript = UITools.CreateAndLinkPanelPrefab<UITopNpcSectionToolsPanelScript>(PrefabUITopNpcSectionToolsPanel, ContentUITopNpcSectionToolsPanel, null);
        UITopNpcSectionCombatPanelScript uiTopNpcSectionCombatPanelScript = UITools.CreateAndLinkPanelPrefab<UITopNpcSectionCombatPanelScript>(PrefabUITopNpcSectionCombatPanel, ContentUITopNpcSectionCombatPanel, null);
        // The schedule section is built from the modifiers prefab and container, so the modifiers
        // switch is the one that shows or hides it.
        UITopNpcSectionSchedulePanelScript uiTopNpcSectionSchedulePanelScript = UITools.CreateAndLinkPanelPrefab<UITopNpcSectionSchedulePanelScript>(PrefabUITopNpcSectionModifiersPanel, ContentUITopNpcSectionModifiersPanel, null);
        uitopNpcSectionGeneralPanelScript.gameObject.SetActive(true);
        uitopNpcSectionWeaponPanelScript.gameObject.SetActive(true);
        uitopNpcSectionJobsPanelScript.gameObject.SetActive(true);
        uiTopNpcSectionMoodPanelScript.gameObject.SetActive(true);
        uiTopNpcSectionToolsPanelScript.gameObject.SetActive(true);
        uiTopNpcSectionCombatPanelScript.gameObject.SetActive(true);
        uiTopNpcSectionSchedulePanelScript.gameObject.SetActive(true);
        uitopNpcSectionMainPanelScript.ReInit(uitopNpcSectionGeneralPanelScript, uitopNpcSectionWeaponPanelScript, uitopNpcSectionJobsPanelScript, uiTopNpcSectionMoodPanelScript, uiTopNpcSectionSchedulePanelScript, uiTopNpcSectionCombatPanelScript, uiTopNpcSectionToolsPanelScript);
        uitopNpcSectionMainPanelScript.ReInit(npc);
        MainManager.UIManager.UITopMainPanelScript.ReInitOnAnyCreatureAddRemove();
        return uitopNpcSectionMainPanelScript;
    }

    /// <summary>
    /// Removes the first row bound to this NPC. SetActive(false) hides it at once because Unity's
    /// Destroy only takes effect at the end of the frame. The break stops the loop after RemoveAt
    /// has shifted the later entries down. If no row matches, nothing is removed, but the top main
    /// panel is still notified.
    /// </summary>
    public void RemoveNpc(Npc npc)
    {
        for (int n = 0; n < UITopNpcSectionMainPanelScripts.Count; n++)
        {
            if (UITopNpcSectionMainPanelScripts[n].Npc == npc)
            {
                UITopNpcSectionMainPanelScripts[n].gameObject.SetActive(false);
                Destroy(UITopNpcSectionMainPanelScripts[n].UITopNpcSectionGeneralPanelScript.gameObject);
                Destroy(UITopNpcSectionMainPanelScripts[n].UITopNpcSectionWeaponsPanelScript.gameObject);
                Destroy(UITopNpcSectionMainPanelScripts[n].UITopNpcSectionJobsPanelScript.gameObject);
                Destroy(UITopNpcSectionMainPanelScripts[n].UITopNpcSectionSchedulePanelScript.gameObject);
                Destroy(UITopNpcSectionMainPanelScripts[n].UITopNpcSectionMoodPanelScript.gameObject);
                Destroy(UITopNpcSectionMainPanelScripts[n].UITopNpcSectionCombatPanelScript.gameObject);
                Destroy(UITopNpcSectionMainPanelScripts[n].UITopNpcSectionToolsPanelScript.gameObject);
                Destroy(UITopNpcSectionMainPanelScripts[n].gameObject);
                UITopNpcSectionMainPanelScripts.RemoveAt(n);
                break;
            }
        }
        MainManager.UIManager.UITopMainPanelScript.ReInitOnAnyCreatureAddRemove();
    }

    /// <summary>
    /// Restores the saved row order after loading. Rows with a saved index are sorted ascending,
    /// and rows with -1 follow in list order. Example: A=2, B=-1, C=0 gives C, A, B at sibling
    /// indices 1, 2, 3, so gaps in saved indices are closed up. List.Sort is not stable, so rows
    /// that share an index may land in either order.
    /// </summary>
    public void TrySwitchNpcsOnLoad()
    {
        List<UITopNpcSectionMainPanelScript> list = new List<UITopNpcSectionMainPanelScript>();
        for (int i = 0; i < UITopNpcSectionMainPanelScripts.Count; i++)
        {
            if (UITopNpcSectionMainPanelScripts[i].Npc.UITopPanelIndex != -1)
            {
                list.Add(UITopNpcSectionMainPanelScripts[i]);
            }
        }
        list.Sort((UITopNpcSectionMainPanelScript x, UITopNpcSectionMainPanelScript y) =>
        {
            return x.Npc.UITopPanelIndex.CompareTo(y.Npc.UITopPanelIndex);
        });
        for (int i = 0; i < UITopNpcSectionMainPanelScripts.Count; i++)
        {
            if (UITopNpcSectionMainPanelScripts[i].Npc.UITopPanelIndex == -1)
            {
                list.Add(UITopNpcSectionMainPanelScripts[i]);
            }
        }
        // Placing the rows front to back at i + uiTopIndexMod means each SetSiblingIndex only
        // pushes not-yet-placed rows further down.
        for (int i = 0; i < list.Count; i++)
        {
            SwitchNpc(list[i], i + uiTopIndexMod);
        }
        for (int i = 0; i < UITopNpcSectionMainPanelScripts.Count; i++)
        {
            UITopNpcSectionMainPanelScripts[i].ResetDebugTopIndex();
        }
        // Runs after all moves, so the up and down buttons see final positions.
        // Npc.UITopPanelIndex is not rewritten here and nothing is sent.
        for (int i = 0; i < UITopNpcSectionMainPanelScripts.Count; i++)
        {
            UITopNpcSectionMainPanelScripts[i].ResetDebugTopIndex();
            UITopNpcSectionMainPanelScripts[i].RecheckSwitchButtons();
        }
    }

    /// <summary>
    /// Gives the same sibling index to the row's panel in each of the seven section containers,
    /// which keeps the row aligned across columns; Unity shifts the other children to make room.
    /// </summary>
    private void SwitchNpc(UITopNpcSectionMainPanelScript u, int index)
    {
        u.UITopNpcSectionGeneralPanelScript.transform.SetSiblingIndex(index);
        u.UITopNpcSectionWeaponsPanelScript.transform.SetSiblingIndex(index);
        u.UITopNpcSectionJobsPanelScript.transform.SetSiblingIndex(index);
        u.UITopNpcSectionSchedulePanelScript.transform.SetSiblingIndex(index);
        u.UITopNpcSectionMoodPanelScript.transform.SetSiblingIndex(index);
        u.UITopNpcSectionCombatPanelScript.transform.SetSiblingIndex(index);
        u.UITopNpcSectionToolsPanelScript.transform.SetSiblingIndex(index);
    }

    /// <summary>
    /// Moves a row one place up (value -1) or down (value 1) and returns false at the edge.
    /// Example: 5 children with uiTopIndexMod 1 give 4 rows, indices 0 to 3, so moving down from 3
    /// fails. Any other value moves nothing but still rechecks, sends and returns true.
    /// </summary>
    public bool TrySwitchNpc(UITopNpcSectionMainPanelScript u, int value)
    {
        // The general panel stands in for the whole row because SwitchNpc keeps all seven columns
        // at the same sibling index.
        int index = u.UITopNpcSectionGeneralPanelScript.transform.GetSiblingIndex() - uiTopIndexMod;
        int childCount = u.UITopNpcSectionGeneralPanelScript.transform.parent.childCount - uiTopIndexMod;
        if (value == -1)
        {
            if (index == 0)
            {
                return false;
            }
            SwitchNpc(u, index - 1 + uiTopIndexMod);
        }
        if (value == 1)
        {
            if (index >= childCount - 1)
            {
                return false;
            }
            SwitchNpc(u, index + 1 + uiTopIndexMod);
        }
        RecheckAndSendStateUpdate();
        return true;
    }

    /// <summary>
    /// Copies each row's display position back into its NPC, refreshes the row's debug index and
    /// switch buttons, then queues one update holding every row.
    /// </summary>
    public void RecheckAndSendStateUpdate()
    {
        for (int i = 0; i < UITopNpcSectionMainPanelScripts.Count; i++)
        {
            UITopNpcSectionMainPanelScripts[i].Npc.UITopPanelIndex = UITopNpcSectionMainPanelScripts[i].UITopNpcSectionGeneralPanelScript.transform.GetSiblingIndex() - uiTopIndexMod;
            UITopNpcSectionMainPanelScripts[i].ResetDebugTopIndex();
            UITopNpcSectionMainPanelScripts[i].RecheckSwitchButtons();
        }
        SendNTStateUpdateClient();
    }

    /// <summary>
    /// Builds two parallel arrays in list order, so entry i of the ID array pairs with entry i of
    /// the index array.
    /// </summary>
    private void SendNTStateUpdateClient()
    {
        NTS_StateUpdateUITopPanelIndices nts = new NTS_StateUpdateUITopPanelIndices
        {
            Type = (int)NetworkType.CLIENT_TO_SERVER,
            NTidentitdyIDsIDs = new int[UITopNpcSectionMainPanelScripts.Count],
            UITopIndices = new int[UITopNpcSectionMainPanelScripts.Count],
        };
        for (int i = 0; i < UITopNpcSectionMainPanelScripts.Count; i++)
        {
            nts.NTidentitdyIDsIDs[i] = UITopNpcSectionMainPanelScripts[i].Npc.NTIdentity.ID;
            nts.UITopIndices[i] = UITopNpcSectionMainPanelScripts[i].Npc.UITopPanelIndex;
        }
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateControllerUITopPanelIndicesNpcs.AddStateUpdate((int)NetworkType.CLIENT_TO_SERVER, nts);
    }

    /// <summary>
    /// Applies indices received over the network to the NPCs only; the panels are not reordered
    /// here. IDs that resolve to no Npc are skipped, and UITopIndices must be at least as long as
    /// the ID array.
    /// </summary>
    public void NTStateUpdate(NTS_StateUpdateUITopPanelIndices nts)
    {
        for (int i = 0; i < nts.NTidentitdyIDsIDs.Length; i++)
        {
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTidentitdyIDsIDs[i]);
            if (npc != null)
            {
                npc.UITopPanelIndex = nts.UITopIndices[i];
            }
        }
    }

    /// <summary>
    /// Shows or hides the debug top index on every row.
    /// </summary>
    public void SetUITopPanelIndicesEnabled(bool isEnabled)
    {
        for (int i = 0; i < UITopNpcSectionMainPanelScripts.Count; i++)
        {
            UITopNpcSectionMainPanelScripts[i].EnableDebugTopIndex(isEnabled);
        }
    }

    /// <summary>
    /// Example with 20 NPCs and MAX_COLONISTS 15: SizeY = 69 + 53*15 = 864, scroll content = 53*20
    /// = 1060, localSizeY = 795, empty area = 0, view height 795. With 4 NPCs: SizeY = 281,
    /// localSizeY = 212, empty area = 388, view height 600. The view is therefore never shorter
    /// than 600 once it fits in that height.
    /// </summary>
    public void RecalculateScrollRectContentHeight()
    {
        // Counts NpcManager.NpcsMainPlayer, not the panel list, so both must agree for the heights
        // to match the rows.
        SizeY = START_PANEL_HEIGHT + PANELHEIGHT * Mathf.Clamp(NpcManager.NpcsMainPlayer.Count, 0, MAX_COLONISTS);
        RectTransformContentScrollRect.sizeDelta = new Vector2(RectTransformContentScrollRect.sizeDelta.x, PANELHEIGHT * NpcManager.NpcsMainPlayer.Count);
        rectLineVertical.sizeDelta = new Vector2(rectLineVertical.sizeDelta.x, SizeY);
        float localSizeY = SizeY - START_PANEL_HEIGHT;
        float emptyAreaY = Mathf.Clamp(600 - localSizeY, 0, 600);
        RectTransformContentScrollView.sizeDelta = new Vector2(RectTransformContentScrollView.sizeDelta.x, localSizeY + emptyAreaY);
        // Called after the resize so the scroll position is clamped to the new content bounds.
        uiScrollRectVertical.ClampContent();
    }

    /// <summary>
    /// Clears every highlight and then marks the given NPC's row; null only clears them.
    /// </summary>
    public void SetNpcSelected(Npc npc)
    {
        foreach (UITopNpcSectionMainPanelScript uitopNpcSectionMainPanelScript in UITopNpcSectionMainPanelScripts)
        {
            uitopNpcSectionMainPanelScript.SetIsSelected(false);
        }
        if (npc != null && npc.UITopNpcSectionMainPanelScript != null)
        {
            npc.UITopNpcSectionMainPanelScript.SetIsSelected(true);
        }
    }

    /// <summary>
    /// Creatures that are not Npc, or that have no row, are skipped after all highlights are
    /// cleared.
    /// </summary>
    public void SetNpcMultiSelected(List<Creature> creatures)
    {
        foreach (UITopNpcSectionMainPanelScript uitopNpcSectionMainPanelScript in UITopNpcSectionMainPanelScripts)
        {
            uitopNpcSectionMainPanelScript.SetIsSelected(false);
        }
        foreach (Creature creature in creatures)
        {
            Npc npc = creature as Npc;
            if (npc != null && npc.UITopNpcSectionMainPanelScript != null)
            {
                npc.UITopNpcSectionMainPanelScript.SetIsSelected(true);
            }
        }
    }

    [SerializeField]
    private float XBorderFactor = -2045;
    /// <summary>
    /// Maps the parent's screen x to the ICON_RECT width and offsets it. Example: parent x 960,
    /// screen width 1920 and rect width 1920 give 0.5 * 1920 = 960, then 960 + (-2045 - 0) = -1085.
    /// Nothing moves until the main scene reports loaded.
    /// </summary>
    public void LateUpdate()
    {
        if (MainManager.IS_MAIN_LOADED == false)
        {
            return;
        }
        float borderOffset = XBorderFactor;
        Vector2 backPanelPosition = RectTransformBackPanel.anchoredPosition;
        backPanelPosition.x = RectTransformBackPanelParent.position.x;
        backPanelPosition.x = backPanelPosition.x / Screen.width;
        backPanelPosition.x = backPanelPosition.x * UIIconsOverviewPanel.ICON_RECT.rect.width;
        // A rect wider than 1920 moves the panel further left by the extra width.
        backPanelPosition.x = backPanelPosition.x + (borderOffset - (UIIconsOverviewPanel.ICON_RECT.rect.width - 1920));
        RectTransformBackPanel.anchoredPosition = backPanelPosition;
    }

    /// <summary>
    /// Shifts in each unlocked section and turns its switch off; locked sections keep their state,
    /// and tools and combat are never touched here.
    /// </summary>
    public void SetModeNull()
    {
        if (uiPanelLockedWeapons == false)
        {
            UiShiftPanelScriptNpcWeaponSection.UIShiftInfo.IsShiftIn = true;
            UIButtonSwitchWeapons.SetOnOff(false);
        }
        if (uiPanelLockedJobs == false)
        {
            UiShiftPanelScriptNpcJobSection.UIShiftInfo.IsShiftIn = true;
            UIButtonSwitchJobs.SetOnOff(false);
        }
        if (uiPanelLockedSchedule == false)
        {
            UiShiftPanelScriptNpcModifiersSection.UIShiftInfo.IsShiftIn = true;
            UIButtonSwitchModifiers.SetOnOff(false);
        }
        if (uiPanelLockedMood == false)
        {
            UiShiftPanelScriptNpcMoodSection.UIShiftInfo.IsShiftIn = true;
            UIButtonSwitchMood.SetOnOff(false);
        }
    }

    /// <summary>
    /// Each section toggle flips IsShiftIn and sets the switch to its inverse. The shiftin sound
    /// plays when the section becomes not shifted in, and the shiftout sound plays otherwise.
    /// </summary>
    public void ButtonActionUITopNpcSectionWeapons(UIButton uiButton)
    {
        UiShiftPanelScriptNpcWeaponSection.UIShiftInfo.IsShiftIn = !UiShiftPanelScriptNpcWeaponSection.UIShiftInfo.IsShiftIn;
        UIButtonSwitchWeapons.SetOnOff(!UiShiftPanelScriptNpcWeaponSection.UIShiftInfo.IsShiftIn);
        if (UiShiftPanelScriptNpcWeaponSection.UIShiftInfo.IsShiftIn == false)
        {
            AudioKeys.Play("aui_ingame_com_shiftin");
        }
        else
        {
            AudioKeys.Play("aui_ingame_com_shiftout");
        }
    }

    public void ButtonActionUITopNpcSectionJobs(UIButton uiButton)
    {
        UiShiftPanelScriptNpcJobSection.UIShiftInfo.IsShiftIn = !UiShiftPanelScriptNpcJobSection.UIShiftInfo.IsShiftIn;
        UIButtonSwitchJobs.SetOnOff(!UiShiftPanelScriptNpcJobSection.UIShiftInfo.IsShiftIn);
        if (UiShiftPanelScriptNpcJobSection.UIShiftInfo.IsShiftIn == false)
        {
            AudioKeys.Play("aui_ingame_com_shiftin");
        }
        else
        {
            AudioKeys.Play("aui_ingame_com_shiftout");
        }
    }

    public void ButtonActionUITopNpcSectionModifiers(UIButton uiButton)
    {
        UiShiftPanelScriptNpcModifiersSection.UIShiftInfo.IsShiftIn = !UiShiftPanelScriptNpcModifiersSection.UIShiftInfo.IsShiftIn;
        UIButtonSwitchModifiers.SetOnOff(!UiShiftPanelScriptNpcModifiersSection.UIShiftInfo.IsShiftIn);
        if (UiShiftPanelScriptNpcModifiersSection.UIShiftInfo.IsShiftIn == false)
        {
            AudioKeys.Play("aui_ingame_com_shiftin");
        }
        else
        {
            AudioKeys.Play("aui_ingame_com_shiftout");
        }
    }

    public void ButtonActionUITopNpcSectionMood(UIButton uiButton)
    {
        UiShiftPanelScriptNpcMoodSection.UIShiftInfo.IsShiftIn = !UiShiftPanelScriptNpcMoodSection.UIShiftInfo.IsShiftIn;
        UIButtonSwitchMood.SetOnOff(!UiShiftPanelScriptNpcMoodSection.UIShiftInfo.IsShiftIn);
        if (UiShiftPanelScriptNpcMoodSection.UIShiftInfo.IsShiftIn == false)
        {
            AudioKeys.Play("aui_ingame_com_shiftin");
        }
        else
        {
            AudioKeys.Play("aui_ingame_com_shiftout");
        }
    }

    public void ButtonActionUITopNpcSectionCombat(UIButton uiButton)
    {
        UiShiftPanelScriptNpcCombatSection.UIShiftInfo.IsShiftIn = !UiShiftPanelScriptNpcCombatSection.UIShiftInfo.IsShiftIn;
        UIButtonSwitchCombat.SetOnOff(!UiShiftPanelScriptNpcCombatSection.UIShiftInfo.IsShiftIn);
        // The pet combat column copies the NPC combat state, so both columns move together.
        UiShiftPanelScriptPetCombatSection.UIShiftInfo.IsShiftIn = UiShiftPanelScriptNpcCombatSection.UIShiftInfo.IsShiftIn;
        if (UiShiftPanelScriptNpcCombatSection.UIShiftInfo.IsShiftIn == false)
        {
            AudioKeys.Play("aui_ingame_com_shiftin");
        }
        else
        {
            AudioKeys.Play("aui_ingame_com_shiftout");
        }
    }

    public void ButtonActionUITopNpcSectionTools(UIButton uiButton)
    {
        UiShiftPanelScriptNpcToolsSection.UIShiftInfo.IsShiftIn = !UiShiftPanelScriptNpcToolsSection.UIShiftInfo.IsShiftIn;
        UIButtonSwitchTools.SetOnOff(!UiShiftPanelScriptNpcToolsSection.UIShiftInfo.IsShiftIn);
        // The pet tools column follows the NPC tools state in the same way.
        UiShiftPanelScriptPetToolsSection.UIShiftInfo.IsShiftIn = UiShiftPanelScriptNpcToolsSection.UIShiftInfo.IsShiftIn;
        if (UiShiftPanelScriptNpcToolsSection.UIShiftInfo.IsShiftIn == false)
        {
            AudioKeys.Play("aui_ingame_com_shiftin");
        }
        else
        {
            AudioKeys.Play("aui_ingame_com_shiftout");
        }
    }

    /// <summary>
    /// Flips the global pet overview setting and syncs its switch. It then calls
    /// ResetOnOverViewModeChange on the top main panel script; the shiftin sound plays when the
    /// mode becomes OFF.
    /// </summary>
    public void ButtonActionUITopNpcPetOverviewMode(UIButton uiButton)
    {
        Settings.PET_C_OVERVIEW_MODE = Settings.PET_C_OVERVIEW_MODE == Settings.PET_OVERVIEW_MODE.ON ? Settings.PET_OVERVIEW_MODE.OFF : Settings.PET_OVERVIEW_MODE.ON;
        UIButtonSwitchPetOverviewMode.SetOnOff(Settings.PET_C_OVERVIEW_MODE == Settings.PET_OVERVIEW_MODE.ON);
        MainManager.UIManager.UITopMainPanelScript.ResetOnOverViewModeChange();
        if (Settings.PET_C_OVERVIEW_MODE == Settings.PET_OVERVIEW_MODE.OFF)
        {
            AudioKeys.Play("aui_ingame_com_shiftin");
        }
        else
        {
            AudioKeys.Play("aui_ingame_com_shiftout");
        }
    }

    /// <summary>
    /// Only updates the shared row cap; the heights change at the next
    /// RecalculateScrollRectContentHeight.
    /// </summary>
    public void ResetOnOverViewModeChange()
    {
        if(Settings.PET_C_OVERVIEW_MODE == Settings.PET_OVERVIEW_MODE.ON)
        {
            MAX_COLONISTS = MAX_COLONISTS_ON;
        }
        else
        {
            MAX_COLONISTS = MAX_COLONISTS_OFF;
        }
    }
}
