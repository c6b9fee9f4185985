/*
 * One doctor row on the hospital notice board. It shows the npc's face and first name, a tag text
 * with an inactive marker and the doctor skill level, a trait icon, an enabled check mark, a
 * remove button and three job sub-section slots. ReInit fills the row from an Npc, and all of it
 * except the face set runs only when the npc is not null. The button handlers send client requests
 * through AIMedicalManager or through the npc's job controller.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class UIBCNoticeboardMBDoctorSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    private UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;
    [SerializeField]
    private TextMeshProUGUI textNpcName;
    [SerializeField]
    private TextMeshProUGUI textNpcSkill;
    [SerializeField]
    private Image imageTrait;
    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkIsEnabled;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonRemove;

    public Npc Npc;
    [SerializeField]
    public List<UITopNpcSectionJobsSlotPanelScript> uiSlots = new List<UITopNpcSectionJobsSlotPanelScript>();

    public void ReInit(Npc npc, bool isEnabled)
    {
        this.Npc = npc;

        // Runs before the null check, so the face set is reset even for a null npc.
        this.uiNpcFaceSetPanelScript.ReInitFromCreature(npc, false);

        if (this.Npc != null)
        {
            this.textNpcName.text = npc.CreatureControlInfo.FirstName;
            this.uiButtonCheckMarkIsEnabled.SetOn(isEnabled);

            List<NpcAttributeController.NpcSkill> skillList = NpcJobManager.GetNpcSkillsForNpcJobSection(npc, NpcJobManager.NPCJOB_SECTION.DOCTOR);
            List<NpcTraitInfo> traitList = NpcJobManager.GetNpcTraitsForNpcJobSection(npc, NpcJobManager.NPCJOB_SECTION.DOCTOR);

            string htmlColDis = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED);
            string htmlColMin = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_JOBSECTION_SKILLLOW);
            string htmlColMid = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_JOBSECTION_SKILLMID);

            // An inactive doctor gets a bold, bracketed tag in the disabled colour; an active
            // doctor gets an empty prefix. Only the first skill in the list is shown: a level
            // below 5 uses the low colour and 5 or more the mid colour, so level 3 shows as "[3]"
            // in the low colour. With no skills only the prefix is shown.
            string skillInactive = isEnabled ? string.Empty : "<b><color=#" + htmlColDis + ">" + "[" + LanguageManager.GetEntry("ui_ingame_bc_menu_noticeboard_mp_doctors_inactive_title") + "]" + "</color></b>";
            string skillString = skillList.Count == 0 ? skillInactive : skillInactive + "<b><color=#" + (skillList[0].Level < 5 ? htmlColMin : htmlColMid) + ">" + "[" + skillList[0].Level + "]" + "</color></b>";
            this.textNpcSkill.text = skillString;
            // The trait icon appears when the npc has at least one doctor trait.
            this.imageTrait.enabled = !(traitList.Count == 0);

            // Areas
            this.uiSlots[0].InitSub(npc, npc.NpcJobController.NpcJobSubSectionsDoctor[0], npc.NpcJobController.JobSelectionType, this.ButtonActionJobButton);
            this.uiSlots[1].InitSub(npc, npc.NpcJobController.NpcJobSubSectionsDoctor[1], npc.NpcJobController.JobSelectionType, this.ButtonActionJobButton);
            this.uiSlots[2].InitSub(npc, npc.NpcJobController.NpcJobSubSectionsDoctor[2], npc.NpcJobController.JobSelectionType, this.ButtonActionJobButton);

            // Buttons
            this.uiButtonCheckMarkIsEnabled.SetEnabled(npc.NTIdentity.IsMainOwner());
            // The check mark, the remove button and the three slots are enabled only when the
            // local side is the npc's main owner.
            this.uiButtonRemove.SetEnabled(npc.NTIdentity.IsMainOwner());
            this.uiSlots[0].SetEnabled(npc.NTIdentity.IsMainOwner());
            this.uiSlots[1].SetEnabled(npc.NTIdentity.IsMainOwner());
            this.uiSlots[2].SetEnabled(npc.NTIdentity.IsMainOwner());
        }
    }

    /// <summary>
    /// Finds the clicked slot's index in uiSlots and changes that sub-section's priority: a value
    /// of 0 raises it by 1 and any other value lowers it by 1, with the matching sound. Both
    /// selection types make the same call, and any other selection type does nothing.
    /// </summary>
    private void ButtonActionJobButton(UITopNpcSectionJobsSlotPanelScript u, int value)
    {
        int index = this.uiSlots.IndexOf(u);

        if (this.Npc.NpcJobController.JobSelectionType == NpcJobManager.JOB_SELECTION_TYPE.BY_IS_ON)
        {
            this.Npc.NpcJobController.NTChangeJobSubSectionDoctorPriorityAtIndex(index, value == 0 ? 1 : -1);

            if (value == 0)
            {
                AudioKeys.Play("aui_ingame_com_jobup");
            }
            else
            {
                AudioKeys.Play("aui_ingame_com_jobdown");
            }
        }
        else if (this.Npc.NpcJobController.JobSelectionType == NpcJobManager.JOB_SELECTION_TYPE.BY_PRIORITY)
        {
            this.Npc.NpcJobController.NTChangeJobSubSectionDoctorPriorityAtIndex(index, value == 0 ? 1 : -1);

            if (value == 0)
            {
                AudioKeys.Play("aui_ingame_com_jobup");
            }
            else
            {
                AudioKeys.Play("aui_ingame_com_jobdown");
            }
        }
    }

    public void ButtonActionEnabled(UIButtonCheckMark u)
    {
        AIMedicalManager.NT_SetEnabledDoctorClient(this.Npc);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionRemove()
    {
        // Sends a remove request for this doctor. The row itself is rebuilt only when the panel is
        // re-initialised.
        AIMedicalManager.NT_RemoveDoctorClient(this.Npc);
        AudioKeys.Play("aui_ui_click00");
    }
}
