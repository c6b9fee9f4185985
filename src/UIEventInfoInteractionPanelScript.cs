/*
 * Fills a negotiation panel for the two NPCs of an interaction event, the target and the
 * interactor, with portraits, full names, and bracketed diplomacy labels colored by their owners'
 * standing toward the main owner. The interactor side also lists its CHARISM_TALK attribute
 * modifiers. ReInit stores the event, sets both sides and hands the event and a dialog controller
 * to the dialog panel. TryReInitNpc and TryReInitFactionRelation read that stored event later, so
 * they do nothing until ReInit has run. The static helper turns a percentage into a bold, colored,
 * signed rich-text line.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

//
// Класс для панели взаимодействия нпс при переговорах
//
public class UIEventInfoInteractionPanelScript : MonoBehaviour {

    [SerializeField]
    private Image imageBackTarget;
    [SerializeField]
    public UINpcFaceSetPanelScript uiNpcFaceTarget;
    [SerializeField]
    public TextMeshProUGUI textNpcTarget;
    [SerializeField]
    public TextMeshProUGUI textNpcTargetDiplomacy;
    [SerializeField]
    public TextMeshProUGUI textNpcTargetCharism;

    [SerializeField]
    private Image imageBackInteractor;
    [SerializeField]
    public UINpcFaceSetPanelScript uiNpcFaceInteractor;
    [SerializeField]
    public TextMeshProUGUI textNpcInteractor;
    [SerializeField]
    public TextMeshProUGUI textNpcInteractorDiplomacy;
    [SerializeField]
    public TextMeshProUGUI textNpcInteractorFractionReleation;
    [SerializeField]
    public TextMeshProUGUI textNpcInteractorCharism;

    // Ссылка на панель диалогов
    public UIDialogPanelScript UIDialogPanelScript;

    /// <summary>
    /// Event shown by the panel. It is null until the first ReInit, and the later refresh methods
    /// return early while it is null.
    /// </summary>
    public AIEventInteraction AIEvent;

    //
    // ПУБЛИЧЕКИЕ МЕТОДЫ
    //

    // Метод реинициализирует данные об игроках
    public void ReInit(AIEventInteraction aiEvent){

        // Stored first so later calls to TryReInitNpc and TryReInitFactionRelation work on the
        // same pair of NPCs.
        AIEvent = aiEvent;
        
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiEvent.NpcTarget.NTIdentity.OwnerID);
        imageBackTarget.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        uiNpcFaceTarget.ReInitFromCreature(aiEvent.NpcTarget, false);
        textNpcTarget.text = aiEvent.NpcTarget.CreatureControlInfo.GetFullName();
        // The diplomacy type comes from the main owner paired with the target's owner, so the
        // label shows the main owner's relation to that NPC rather than the relation between the
        // two NPCs.
        textNpcTargetDiplomacy.text = "[" + AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, aiPlayerTarget.OwnerID)) + "]";
        textNpcTargetDiplomacy.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, aiPlayerTarget.OwnerID));
        // Only the interactor shows charisma modifiers, so any text left from an earlier event is
        // cleared here.
        textNpcTargetCharism.text = string.Empty;

        AIPlayer aiPlayerInteractor = AIPlayerManager.GetAIPlayer(aiEvent.NpcInteractor.NTIdentity.OwnerID);
        imageBackInteractor.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        uiNpcFaceInteractor.ReInitFromCreature(aiEvent.NpcInteractor, false);
        textNpcInteractor.text = aiEvent.NpcInteractor.CreatureControlInfo.GetFullName();
        textNpcInteractorDiplomacy.text = "[" + AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, aiPlayerInteractor.OwnerID)) + "]";
        textNpcInteractorDiplomacy.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, aiPlayerInteractor.OwnerID));
        // The two true flags are passed through unchanged to NpcAttributeManager, which combines
        // the interactor's attribute infos that carry the CHARISM_TALK modifier into one string.
        textNpcInteractorCharism.text = NpcAttributeManager.GetMsgsOfNpcAttributeInfosCombined(aiEvent.NpcInteractor.NpcAttributeController.NpcAttributeInfos, NpcAttributeManager.ATT_MOD.CHARISM_TALK, true, true);
        // The controller is taken from the target's interact controller, and AIDF picks the dialog
        // id from the interactor and target in that order. Unlike TryReInitNpc, this step restarts
        // the dialog panel.
        UIDialogPanelScript.ReInitMain( aiEvent, 
                                        aiEvent.NpcTarget.NpcInteractController.GetAIDialogController(AIDF.GetRightDialogInteractionID(aiEvent.NpcInteractor, aiEvent.NpcTarget), true) );
    }

    // Метод пытается обновить данные игрока
    public void TryReInitNpc(Creature creature){

        // Skips the refresh unless the creature is one of the two participants of the stored
        // event. Creatures are compared by reference.
        if (AIEvent == null || (AIEvent.NpcTarget != creature && AIEvent.NpcInteractor != creature))
            return;

        // Repeats the field setup of ReInit for both sides but leaves the dialog panel untouched,
        // so a running dialog keeps its state.
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(AIEvent.NpcTarget.NTIdentity.OwnerID);
        imageBackTarget.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        uiNpcFaceTarget.ReInitFromCreature(AIEvent.NpcTarget, false);
        textNpcTarget.text = AIEvent.NpcTarget.CreatureControlInfo.GetFullName();
        textNpcTargetDiplomacy.text = "[" + AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, aiPlayerTarget.OwnerID)) + "]";
        textNpcTargetDiplomacy.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, aiPlayerTarget.OwnerID));
        textNpcTargetCharism.text = string.Empty;

        AIPlayer aiPlayerInteractor = AIPlayerManager.GetAIPlayer(AIEvent.NpcInteractor.NTIdentity.OwnerID);
        imageBackInteractor.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        uiNpcFaceInteractor.ReInitFromCreature(AIEvent.NpcInteractor, false);
        textNpcInteractor.text = AIEvent.NpcInteractor.CreatureControlInfo.GetFullName();
        textNpcInteractorDiplomacy.text = "[" + AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, aiPlayerInteractor.OwnerID)) + "]";
        textNpcInteractorDiplomacy.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, aiPlayerInteractor.OwnerID));
        textNpcInteractorCharism.text = NpcAttributeManager.GetMsgsOfNpcAttributeInfosCombined(AIEvent.NpcInteractor.NpcAttributeController.NpcAttributeInfos, NpcAttributeManager.ATT_MOD.CHARISM_TALK, true, true);
    }

    public void TryReInitFactionRelation(AIDialogController aiDialogController){

        // Hidden first so that every early return, and every non-barter action, leaves the faction
        // line invisible.
        textNpcInteractorFractionReleation.enabled = false; // disable

        if (aiDialogController == null || aiDialogController.CurrentAIDialogField == null || AIEvent == null || AIEvent.NpcInteractor == null || AIEvent.NpcTarget == null)
            return;

        // Only the three barter action types show the faction discount line.
        if ( aiDialogController.CurrentAIDialogField.ActionType == AIDialogManager.FIELD_ACTION_TYPE.BARTER ||
             aiDialogController.CurrentAIDialogField.ActionType == AIDialogManager.FIELD_ACTION_TYPE.BARTER_RANDOM ||
             aiDialogController.CurrentAIDialogField.ActionType == AIDialogManager.FIELD_ACTION_TYPE.BARTER_SKILL ){
            
            textNpcInteractorFractionReleation.enabled = true; // enable

             decimal bartInfluencesDicountMod = AIFactionManager.GetBarterInfluencesDicountMod(AIEvent.NpcInteractor, AIEvent.NpcTarget.NTIdentity.OwnerID, 1.0f);
             // The modifier is rounded to two decimals, and the helper's "0.#" format then shows
             // at most one. For example, 3.456 becomes 3.46 and is shown as "+3.5%". Passing true
             // keeps the sign as given.
             string msg = CreateColorMsgFromValue(Decimal.Round(bartInfluencesDicountMod * 1, 2), true);
             textNpcInteractorFractionReleation.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_interactmenu_from_faction", new string[]{msg});
        }
    }
    // Создает цветное сообщение со знаком минус или плюс
    public static string CreateColorMsgFromValue(decimal value, bool isSell){

        string colorValueNegative = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);
        string colorValuePositive = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
        string colorValueZero = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED);

        // The sign of the raw value picks the color, while valueFinal, negated when isSell is
        // false, gives the printed sign. For example, value 5 with isSell false is printed as
        // "-5%" in the color used for positive input. Zero is printed as "+0%". Each result ends
        // with a newline.
        decimal valueFinal = isSell? value: -value;
        if (value > 0)
            return "<b><color=#"+colorValueNegative+">" +  (valueFinal < 0? string.Empty: "+") + valueFinal.ToString("0.#") + "%</color></b>\n";
        else if (value < 0)
            return "<b><color=#"+colorValuePositive+">" +  (valueFinal < 0? string.Empty: "+") + valueFinal.ToString("0.#") + "%</color></b>\n";
        else
            return "<b><color=#"+colorValueZero+">" +  (valueFinal < 0? string.Empty: "+") + valueFinal.ToString("0.#") + "%</color></b>\n";
    }
}
