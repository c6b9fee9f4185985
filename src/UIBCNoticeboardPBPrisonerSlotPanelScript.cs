/*
 * Shows one prisoner row: face, name, a morale line with trend arrows, and toggle checkmarks for
 * medicating, feeding and four interaction types. ReInit stores the Npc and the prison owner's id,
 * copies the prisoner controller's flags into the checkmarks, and enables them only for the main
 * owner. Join and Break Will also require that the prisoner's will is not broken. UpdateMorale
 * runs from ReInit and, while the row is active, every frame from the noticeboard panel. Each
 * button sends NT_SwitchAIPrisonerIsStuffClient with the owner id, the Npc, three flags selecting
 * medicate, feed or interaction, and an interaction type.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIBCNoticeboardPBPrisonerSlotPanelScript : MonoBehaviour
{
    [SerializeField] private UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;
    [SerializeField] private TextMeshProUGUI textNpcName;
    [SerializeField] private TextMeshProUGUI textNpcMorale;

    [SerializeField] private UIButtonCheckMark uiButtonMedicate;
    [SerializeField] private UIButtonCheckMark uiButtonFood;
    [SerializeField] private UIButtonCheckMark uiButtonInteractLetFree;
    [SerializeField] private UIButtonCheckMark uiButtonInteractJoin;
    [SerializeField] private UIButtonCheckMark uiButtonInteractBreakWill;
    [SerializeField] private UIButtonCheckMark uiButtonExecute;

    [SerializeField] private Image imageMoraleUp;
    [SerializeField] private Image imageMoraleDown;

    public Npc Npc = null;
    /// <summary>
    /// This is the owner of the prison holding the prisoner, as passed in by the noticeboard. It
    /// decides whether the row is editable and is sent with every request.
    /// </summary>
    public int AIPlayerIDOwnerPrisoner;
    
    public void ReInit(AIPlayerPrisonInfo.AIPrisonerInfo aiInfo, Npc npc, int aiPlayerIDOwnerPrisoner)
    {
        this.Npc = npc;
        AIPlayerIDOwnerPrisoner = aiPlayerIDOwnerPrisoner;
        uiNpcFaceSetPanelScript.ReInitFromCreature(npc, false);
        if (this.Npc != null)
        {
            textNpcName.text = npc.CreatureControlInfo.FirstName;

            uiButtonMedicate.SetOn(this.Npc.NpcPrisonerController.IsToMedicate);
            uiButtonFood.SetOn(this.Npc.NpcPrisonerController.IsToFeed);
            // Only one of the four interaction checkmarks can be on, because each compares the
            // single InteractType value.
            uiButtonInteractLetFree.SetOn(this.Npc.NpcPrisonerController.InteractType == AIPrisonManager.INTERACT_TYPE.LETFREE);
            uiButtonInteractJoin.SetOn(this.Npc.NpcPrisonerController.InteractType == AIPrisonManager.INTERACT_TYPE.JOIN);
            uiButtonInteractBreakWill.SetOn(this.Npc.NpcPrisonerController.InteractType == AIPrisonManager.INTERACT_TYPE.BREAKWILL);
            uiButtonExecute.SetOn(this.Npc.NpcPrisonerController.InteractType == AIPrisonManager.INTERACT_TYPE.EXECUTE);

            UpdateMorale();

            uiButtonMedicate.SetEnabled(aiPlayerIDOwnerPrisoner == NTSettings.MAIN_OWNER_ID);
            uiButtonFood.SetEnabled(aiPlayerIDOwnerPrisoner == NTSettings.MAIN_OWNER_ID);
            uiButtonInteractLetFree.SetEnabled(aiPlayerIDOwnerPrisoner == NTSettings.MAIN_OWNER_ID);
            uiButtonExecute.SetEnabled(aiPlayerIDOwnerPrisoner == NTSettings.MAIN_OWNER_ID);
            // Once the will is broken, Join and Break Will can no longer be chosen, while Let Free
            // and Execute stay available to the owner.
            uiButtonInteractJoin.SetEnabled(aiPlayerIDOwnerPrisoner == NTSettings.MAIN_OWNER_ID && !npc.NpcPrisonerController.IsWillBroken());
            uiButtonInteractBreakWill.SetEnabled(aiPlayerIDOwnerPrisoner == NTSettings.MAIN_OWNER_ID && !npc.NpcPrisonerController.IsWillBroken());
        }
    }

    public void UpdateMorale()
    {
        if (this.Npc == null)
        {
            // With no Npc the arrows keep their previous state; only the text is replaced.
            textNpcMorale.text = "-";
            return;
        }

        imageMoraleUp.enabled = false;
        imageMoraleDown.enabled = false;

        string colorHexPositive = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);
        string colorHexNegative = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);

        // The cast truncates, so 49.9 shows as "49" in the negative colour; any value from 50 up
        // uses the positive colour.
        string moraleTxt = ((int)this.Npc.NpcPrisonerController.CurrentMorale).ToString();
        if (this.Npc.NpcPrisonerController.CurrentMorale < 50f)
        {
            moraleTxt = "<color=#" + colorHexNegative + ">" + moraleTxt + "</color>";
        }
        else
        {
            moraleTxt = "<color=#" + colorHexPositive + ">" + moraleTxt + "</color>";
        }

        // A broken will forces the daily trend to 0, which shows as "0.0" with neither arrow.
        decimal factor = AIPrisonManager.GetFinalMoralPerDayFactor(this.Npc);
        if (this.Npc.NpcPrisonerController.IsWillBroken())
        {
            factor = 0;
        }
        // The sign and arrows follow the unrounded factor, so 0.04 shows as "+0.0" with the up
        // arrow, and -0.5 shows as "-0.5" with the down arrow.
        string factorTxt = factor.ToString("0.0");
        if(factor > 0)
        {
            factorTxt = "+" + factorTxt;
        }
        
        if (factor > 0)
        {
            imageMoraleUp.enabled = true;
            
        }
        if (factor < 0)
        {
            imageMoraleDown.enabled = true;
        }

        // Both pieces are substituted into the localized template in order: current morale first,
        // then the daily change.
        string t = LanguageManager.GetEntryAndReplaceValues("ui_ingame_bc_menu_noticeboard_pb_prisoners_morale_msg", new string[] { moraleTxt, factorTxt });
        textNpcMorale.text = t;
    }

    public void ButtonActionMedicate(UIButtonCheckMark u)
    {
        // The first flag selects medication and the interaction type is NULL; the feed button sets
        // only the second flag instead.
        AIPrisonManager.NT_SwitchAIPrisonerIsStuffClient(AIPlayerIDOwnerPrisoner, Npc, true, false, false, AIPrisonManager.INTERACT_TYPE.NULL);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CHECKBOX00);
    }

    public void ButtonActionFood(UIButtonCheckMark u)
    {
        AIPrisonManager.NT_SwitchAIPrisonerIsStuffClient(AIPlayerIDOwnerPrisoner, Npc, false, true, false, AIPrisonManager.INTERACT_TYPE.NULL);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CHECKBOX00);
    }

    public void ButtonActionLetFree(UIButtonCheckMark u)
    {
        // The third flag marks an interaction change, and the type picks which one: LETFREE here,
        // JOIN, BREAKWILL or EXECUTE below.
        AIPrisonManager.NT_SwitchAIPrisonerIsStuffClient(AIPlayerIDOwnerPrisoner, Npc, false, false, true, AIPrisonManager.INTERACT_TYPE.LETFREE);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CHECKBOX00);
    }

    public void ButtonActionJoin(UIButtonCheckMark u)
    {
        AIPrisonManager.NT_SwitchAIPrisonerIsStuffClient(AIPlayerIDOwnerPrisoner, Npc, false, false, true, AIPrisonManager.INTERACT_TYPE.JOIN);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CHECKBOX00);
    }

    public void ButtonActionBreakWill(UIButtonCheckMark u)
    {
        AIPrisonManager.NT_SwitchAIPrisonerIsStuffClient(AIPlayerIDOwnerPrisoner, Npc, false, false, true, AIPrisonManager.INTERACT_TYPE.BREAKWILL);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CHECKBOX00);
    }

    public void ButtonActionExecute(UIButtonCheckMark u)
    {
        AIPrisonManager.NT_SwitchAIPrisonerIsStuffClient(AIPlayerIDOwnerPrisoner, Npc, false, false, true, AIPrisonManager.INTERACT_TYPE.EXECUTE);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CHECKBOX00);
    }

    public void ButtonActionInfo()
    {
        // Opens the prisoner info panel for this row's Npc at the prison menu position.
        MainManager.UIManager.UIPrisonerInfoPanelScript.ReInit(Npc, UIManager.POSITION_BUILDCOMPONENTMENU_PRISON, -1f);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
    }
}
