/*
 * Shows one NPC in a science slot: its face, first name and a message built from its science
 * attributes. ReInit stores the NPC, sets the face and name, and builds the message. Unity's
 * Update then rebuilds the science icon and the message every frame from the stored NPC. Both use
 * the same steps, so the text follows job and speed changes. Before ReInit has run, npc is null
 * and Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIScienceScienceNpcSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    UINpcFaceSetPanelScript UINpcFaceSetPanelScript;
    [SerializeField]
    TextMeshProUGUI textCurrentNpcTitle;
    [SerializeField]
    TextMeshProUGUI textCurrentNpcMsg0;
    [SerializeField]
    Image imageScienceType;

    /// <summary>
    /// Set by ReInit; Update reads it every frame and stays idle while it is null.
    /// </summary>
    private Npc npc;

    //
    // methods
    //
    public void ReInit(Npc npc)
    {
        this.npc = npc;

        UINpcFaceSetPanelScript.ReInitFromCreature(npc, false);
        textCurrentNpcTitle.text = npc.CreatureControlInfo.FirstName;

        // The factor stays 1 unless the NPC's current job is science work on a building. The icon
        // is also set only in that case, so otherwise it keeps its previous sprite.
        float speedFactor = 1;
        if (npc.NpcJobController.CurrentJob != null && npc.NpcJobController.CurrentJob is NpcJobMakeScience)
        {
            NpcJobMakeScience npcJobMakeScience = (NpcJobMakeScience)npc.NpcJobController.CurrentJob;
            if (npcJobMakeScience.BuildComponentScience != null)
            {
                imageScienceType.sprite = npcJobMakeScience.BuildComponentScience.ScienceType.SpriteValid;
                // Both lookups use the Dictionary indexer, which throws when the main owner's
                // entry or the science type is missing.
                ScienceFieldProgressInfosTotal scienceFieldProgressInfosTotal = MainManager.ScienceManager.ScienceFieldProgressInfosTotalsDict[NTSettings.MAIN_OWNER_ID];
                SciencePointProgressInfo scienceFieldProgressInfo = scienceFieldProgressInfosTotal.SciencePointProgressInfosDict[npcJobMakeScience.BuildComponentScience.ScienceType];
                // The speed factor is the product of the cross-project and team-project last run
                // speeds; for example 1.25 times 1.0 gives 1.25.
                speedFactor = scienceFieldProgressInfosTotal.AttributeSpeedSpanControllerCrossProject.GetLastRunSpeedEntry() * scienceFieldProgressInfo.AttributeSpeedSpanControllerTeamProject.GetLastRunSpeedEntry();
            }
        }

        string npcAttribute = string.Empty;
        // The factor is appended only when it differs from 1, as a whole percentage; 1.25 gives "
        // (125)". The "##.#" format applies to an int, so no decimal part appears.
        string npcAttributeMsgText = NpcAttributeManager.GetMsgsOfNpcAttributeTotal(npc.NpcAttributeController.NpcAttributeInfos, NpcAttributeManager.ATT_MOD.SCIENCE_RESEARCH_SPEED_GENERAL) + ((speedFactor == 1f) ? string.Empty : " (" + ((int)(100 * speedFactor)).ToString("##.#") + ")");
        // When the NPC has a non-zero general science attribute, the speed line is moved into the
        // output followed by a line break. The second message then holds that attribute's text,
        // giving two lines; otherwise only the speed line is shown.
        if (NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.SCIENCE_COF_GENERAL) != 0)
        {
            npcAttribute += npcAttributeMsgText + "\n";
            npcAttributeMsgText = NpcAttributeManager.GetMsgsOfNpcAttributeTotal(npc.NpcAttributeController.NpcAttributeInfos, NpcAttributeManager.ATT_MOD.SCIENCE_COF_GENERAL);
        }
        npcAttribute += npcAttributeMsgText;

        textCurrentNpcMsg0.text = npcAttribute;
    }

    private void Update()
    {
        if (npc == null)
        {
            return;
        }

        // Repeats ReInit's speed and message steps every frame without redoing the face or name.
        float speedFactor = 1;
        if (npc.NpcJobController.CurrentJob != null && npc.NpcJobController.CurrentJob is NpcJobMakeScience)
        {
            NpcJobMakeScience npcJobMakeScience = (NpcJobMakeScience)npc.NpcJobController.CurrentJob;
            if (npcJobMakeScience.BuildComponentScience != null)
            {
                imageScienceType.sprite = npcJobMakeScience.BuildComponentScience.ScienceType.SpriteValid;
                ScienceFieldProgressInfosTotal scienceFieldProgressInfosTotal = MainManager.ScienceManager.ScienceFieldProgressInfosTotalsDict[NTSettings.MAIN_OWNER_ID];
                SciencePointProgressInfo scienceFieldProgressInfo = scienceFieldProgressInfosTotal.SciencePointProgressInfosDict[npcJobMakeScience.BuildComponentScience.ScienceType];
                speedFactor = scienceFieldProgressInfosTotal.AttributeSpeedSpanControllerCrossProject.GetLastRunSpeedEntry() * scienceFieldProgressInfo.AttributeSpeedSpanControllerTeamProject.GetLastRunSpeedEntry();
            }
        }

        string npcAttribute = string.Empty;
        string npcAttributeMsgText = NpcAttributeManager.GetMsgsOfNpcAttributeTotal(npc.NpcAttributeController.NpcAttributeInfos, NpcAttributeManager.ATT_MOD.SCIENCE_RESEARCH_SPEED_GENERAL) + ((speedFactor == 1f) ? string.Empty : " (" + ((int)(100 * speedFactor)).ToString("##.#") + ")");
        if (NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.SCIENCE_COF_GENERAL) != 0)
        {
            npcAttribute += npcAttributeMsgText + "\n";
            npcAttributeMsgText = NpcAttributeManager.GetMsgsOfNpcAttributeTotal(npc.NpcAttributeController.NpcAttributeInfos, NpcAttributeManager.ATT_MOD.SCIENCE_COF_GENERAL);
        }
        npcAttribute += npcAttributeMsgText;

        textCurrentNpcMsg0.text = npcAttribute;
    }
}
