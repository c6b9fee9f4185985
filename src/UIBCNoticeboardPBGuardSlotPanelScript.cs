/*
 * Shows one prison guard row: the guard's face, first name, a prison-guard skill tag, a trait
 * icon, three job sub-section slots, and controls to enable or remove the guard. ReInit fills the
 * whole row from an Npc and an enabled flag passed in by the noticeboard panel, and it must run
 * before any button handler because they all act on the stored Npc. Clicks on a slot come back
 * through ButtonActionJobButton. That handler turns the slot into an index and asks the Npc's job
 * controller to raise or lower that sub-section's priority. The enable and remove buttons send
 * requests through AIPrisonManager. Every control here is interactive only when the Npc belongs to
 * the main owner.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class UIBCNoticeboardPBGuardSlotPanelScript : MonoBehaviour
{
    [SerializeField] private UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;

    [SerializeField] private TextMeshProUGUI textNpcName;
    [SerializeField] private TextMeshProUGUI textNpcSkill;
    [SerializeField] private Image imageTrait;

    [SerializeField] private UIButtonCheckMark uiButtonCheckMarkIsEnabled;
    [SerializeField] private UIMainSelectButtonPanelScript uiButtonRemove;
    
    public Npc Npc = null;


    /// <summary>
    /// Expected to hold at least three slots, where slot i shows NpcJobSubSectionsPrisonGuard[i];
    /// with fewer, the List indexer in ReInit throws ArgumentOutOfRangeException.
    /// </summary>
    [SerializeField] public List<UITopNpcSectionJobsSlotPanelScript> uiSlots = new List<UITopNpcSectionJobsSlotPanelScript>();


    public void ReInit(Npc npc, bool isEnabled)
    {
        this.Npc = npc;
        // The face panel is reset before the null check, so it also runs for a null Npc; with
        // null, the name and skill texts keep whatever an earlier call set.
        uiNpcFaceSetPanelScript.ReInitFromCreature(npc, false);
        if(this.Npc != null)
        {
            textNpcName.text = npc.CreatureControlInfo.FirstName;
            uiButtonCheckMarkIsEnabled.SetOn(isEnabled);

            List<NpcAttributeController.NpcSkill> skills = NpcJobManager.GetNpcSkillsForNpcJobSection(npc, NpcJobManager.NPCJOB_SECTION.PRISONGUARD);
            List<NpcTraitInfo> traits = NpcJobManager.GetNpcTraitsForNpcJobSection(npc, NpcJobManager.NPCJOB_SECTION.PRISONGUARD);

            string colorHexDisabled = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED);
            string colorHexLow = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_JOBSECTION_SKILLLOW);
            string colorHexMid = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_JOBSECTION_SKILLMID);

            // Builds the skill line as rich text: a grey inactive tag when the guard is disabled,
            // then the level of the first skill only. For example, level 3 appears in the low
            // colour as "[3]", while level 5 or more uses the mid colour.
            string skillTotal = (isEnabled ? string.Empty : "<b><color=#" + colorHexDisabled + ">[" + LanguageManager.GetEntry("ui_ingame_bc_menu_noticeboard_mp_doctors_inactive_title") + "]</color></b>");
            if (skills.Count > 0)
            {
                skillTotal += "<b><color=#" + (skills[0].Level < 5 ? colorHexLow : colorHexMid) + ">[" + skills[0].Level + "]</color></b>";
            }
            textNpcSkill.text = skillTotal;

            // The trait icon only signals that at least one prison-guard trait exists; it does not
            // show which trait.
            imageTrait.enabled = traits.Count != 0;

            uiSlots[0].InitSub(npc, npc.NpcJobController.NpcJobSubSectionsPrisonGuard[0], npc.NpcJobController.JobSelectionType, ButtonActionJobButton);
            uiSlots[1].InitSub(npc, npc.NpcJobController.NpcJobSubSectionsPrisonGuard[1], npc.NpcJobController.JobSelectionType, ButtonActionJobButton);
            uiSlots[2].InitSub(npc, npc.NpcJobController.NpcJobSubSectionsPrisonGuard[2], npc.NpcJobController.JobSelectionType, ButtonActionJobButton);

            // Ownership gates interaction: for a guard owned by someone else, the row still shows
            // its data, but the checkbox, remove button and all three slots are disabled.
            uiButtonCheckMarkIsEnabled.SetEnabled(npc.NTIdentity.IsMainOwner());
            uiButtonRemove.SetEnabled(npc.NTIdentity.IsMainOwner());
            uiSlots[0].SetEnabled(npc.NTIdentity.IsMainOwner());
            uiSlots[1].SetEnabled(npc.NTIdentity.IsMainOwner());
            uiSlots[2].SetEnabled(npc.NTIdentity.IsMainOwner());
        }
    }

    private void ButtonActionJobButton(UITopNpcSectionJobsSlotPanelScript u, int value)
    {
        // The slot is found by its position in uiSlots, so the list order must match the
        // sub-section order used in ReInit.
        int index = this.uiSlots.IndexOf(u);
        // A value of 0 means up (+1 priority with the up sound) and any other value means down (-1
        // with the down sound). BY_IS_ON and BY_PRIORITY handle this the same way, and other
        // selection types do nothing.
        if (this.Npc.NpcJobController.JobSelectionType == NpcJobManager.JOB_SELECTION_TYPE.BY_IS_ON)
        {
            this.Npc.NpcJobController.NTChangeJobSubSectionPrisonGuardPriorityAtIndex(index, value == 0 ? 1 : -1);
            if (value == 0)
            {
                AudioKeys.Play(AudioKeys.AUKEY_INGAME_COM_JOBUP);
            }
            else
            {
                AudioKeys.Play(AudioKeys.AUKEY_INGAME_COM_JOBDOWN);
            }
        }
        else if (this.Npc.NpcJobController.JobSelectionType == NpcJobManager.JOB_SELECTION_TYPE.BY_PRIORITY)
        {
            this.Npc.NpcJobController.NTChangeJobSubSectionPrisonGuardPriorityAtIndex(index, value == 0 ? 1 : -1);
            if (value == 0)
            {
                AudioKeys.Play(AudioKeys.AUKEY_INGAME_COM_JOBUP);
            }
            else
            {
                AudioKeys.Play(AudioKeys.AUKEY_INGAME_COM_JOBDOWN);
            }
        }
    }

    public void ButtonActionEnabled(UIButtonCheckMark u)
    {
        // Only sends the request; the checkmark's shown state comes from the isEnabled flag given
        // to ReInit.
        AIPrisonManager.NT_SetEnabledGuardClient(this.Npc);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CHECKBOX00);
    }

    public void ButtonActionRemove()
    {
        AIPrisonManager.NT_RemoveGuardClient(this.Npc);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
    }

}
