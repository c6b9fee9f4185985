/*
 * Drives one NPC's conversation over a shared AIDialogContainer graph. It lists the answers the
 * current field offers, runs the chosen answer's actions to move to a new field, and builds the
 * localized text shown for fields and answers. Init or Load binds the controller to a container by
 * key. GetAIDialogAnswers filters answers through CheckCondition and adds per-option barter
 * answers that it writes into the shared container. ExecuteDialogAnswer sends each action to the
 * NPC's interact controller and moves CurrentAIDialogField, while CreateAIDialogText fills
 * placeholders through GetReplaceMsg. The remembrance flags, refreshed by ReCheckState, choose
 * text variants and conditions, and two cooldowns polled by Update report through IsWFSA and IsDW.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIDialogController
{

    /// <summary>
    /// Shared by every controller: GetAIDialogAnswers clears, refills and returns this one list, so
    /// a caller's result is overwritten by the next call from any controller and must be read
    /// before then.
    /// </summary>
    private static List<AIDialogAnswer> aiDialogAnswers = new List<AIDialogAnswer>();
    /// <summary>
    /// Scratch list of placeholder values for CreateAIDialogText, shared by all controllers and
    /// cleared at the start of each call.
    /// </summary>
    private static List<string> textValues = new List<string>();

    public int AIPlayerIDTarget;
    public int EventID;
    public Npc LinkedNpc;
    public AIDialogContainer AIDialogContainer;
    public AIDialogField CurrentAIDialogField;
    /// <summary>
    /// Set when an action flagged IsWFSA runs and cleared only through SetWFSA; while true,
    /// ExecuteDialogAction skips every action.
    /// </summary>
    private bool isWFSA = false;
    /// <summary>
    /// Pending flags for the two cooldowns below; Update advances a timer only while its flag is
    /// set, and clears the flag once that timer's Check passes.
    /// </summary>
    private bool syncCheckWFSA = false;
    private bool syncCheckDW = false;
    public bool IsRem = false;
    public bool IsRemName = false;
    public bool IsRemColony = false;

    private SyncTimerCoolDown syncTimerWFSA = new SyncTimerCoolDown(0.5f);
    private SyncTimerCoolDown syncTimerDW = new SyncTimerCoolDown(0.05f);


    /// <summary>
    /// Binds to the container registered under key and starts at its start field; unlike Load, the
    /// dictionary indexer throws KeyNotFoundException when key is not registered. EventID is left
    /// unchanged.
    /// </summary>
    public void Init(Npc npc, string key, int aiIDTarget)
    {
        LinkedNpc = npc;
        AIDialogContainer = AIDialogManager.AIDialogContainers[key];
        CurrentAIDialogField = AIDialogContainer.AIDialogFieldStart;
        AIPlayerIDTarget = aiIDTarget;
    }

    /// <summary>
    /// Restores what Save wrote, with the owner ID passed through NTSettings.GetLoadMappedOwnerID
    /// rather than used raw. The current field is not saved, so a found key always restarts at the
    /// start field; an unknown key leaves AIDialogContainer null, so IsNull reports true.
    /// </summary>
    public void Load(Npc npc, SaveAIDialogController save)
    {
        LinkedNpc = npc;
        EventID = save.EventID;
        IsRem = save.IsRem;
        IsRemName = save.IsRemName;
        IsRemColony = save.IsRemColony;
        AIPlayerIDTarget = NTSettings.GetLoadMappedOwnerID(save.AIPlayerIDTarget);
        if (!AIDialogManager.AIDialogContainers.ContainsKey(save.Key))
        {
            return;
        }

        AIDialogContainer = AIDialogManager.AIDialogContainers[save.Key];
        CurrentAIDialogField = AIDialogContainer.AIDialogFieldStart;
    }

    /// <summary>
    /// Stores only the container key, event ID, target and flags, not the current field; an unbound
    /// controller is saved under the literal key "null".
    /// </summary>
    public SaveAIDialogController Save()
    {
        SaveAIDialogController save = new SaveAIDialogController
        {
            Key = AIDialogContainer == null ? "null" : AIDialogContainer.KeyThis,
            EventID = EventID,
            AIPlayerIDTarget = AIPlayerIDTarget,
            IsRem = IsRem,
            IsRemName = IsRemName,
            IsRemColony = IsRemColony
        };
        return save;
    }

    /// <summary>
    /// Returns to the start field and refreshes the remembrance flags; does nothing for an unbound
    /// controller.
    /// </summary>
    public void Reset()
    {
        if (IsNull())
        {
            return;
        }

        CurrentAIDialogField = AIDialogContainer.AIDialogFieldStart;
        ReCheckState();
    }

    /// <summary>
    /// Unbinds the controller so IsNull is true; the remembrance flags, AIPlayerIDTarget and
    /// cooldown flags keep their values.
    /// </summary>
    public void SetNull()
    {
        EventID = -1;
        LinkedNpc = null;
        AIDialogContainer = null;
        CurrentAIDialogField = null;
    }

    public bool IsNull()
    {
        return AIDialogContainer == null;
    }

    /// <summary>
    /// Polls both cooldowns on each call; when one finishes, its flag drops and the dialog panel's
    /// ResetAllEnabled is called for this controller. IsDW turns false at that moment, and IsWFSA
    /// does too once the WFSA flag itself is off.
    /// </summary>
    public void Update()
    {
        if (syncCheckWFSA)
        {
            syncTimerWFSA.UpdateAsync();
            if (syncTimerWFSA.Check())
            {
                syncCheckWFSA = false;


                MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.UIEventInfoInteractionPanelScript.UIDialogPanelScript.ResetAllEnabled(this);
            }
        }

        if (syncCheckDW)
        {
            syncTimerDW.UpdateAsync();
            if (syncTimerDW.Check())
            {
                syncCheckDW = false;

                MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.UIEventInfoInteractionPanelScript.UIDialogPanelScript.ResetAllEnabled(this);
            }
        }

    }

    /// <summary>
    /// True while the WFSA flag set by an action stays on or its cooldown is still running.
    /// </summary>
    public bool IsWFSA()
    {
        return isWFSA || syncCheckWFSA;
    }

    public bool IsDW()
    {
        return syncCheckDW;
    }

    public void SetWFSA(bool isWFSA)
    {
        this.isWFSA = isWFSA;
    }

    /// <summary>
    /// Builds the answers in two parts. First come the current field's own answer keys, kept only
    /// if CheckCondition passes. Then, for the three barter field types, one generated answer is
    /// added per barter option whose Count is above zero. Generated barter answers are not passed
    /// through CheckCondition.
    /// </summary>
    public List<AIDialogAnswer> GetAIDialogAnswers()
    {
        aiDialogAnswers.Clear();

        foreach (string keyField in CurrentAIDialogField.AIDialogAnswers)
        {
            AIDialogAnswer aiDialogAnswer = AIDialogContainer.AIDialogAnswers[keyField];
            if (!CheckCondition(aiDialogAnswer))
            {
                continue;
            }
            aiDialogAnswers.Add(aiDialogAnswer);
        }

        // The field's ActionString names the template answer. Clone keys are the template key plus
        // the option index, so option 3 of template key K is answer K3. Zero-count options are
        // skipped but keep their index, so a key always maps to the same option position.
        if (CurrentAIDialogField.ActionType == AIDialogManager.FIELD_ACTION_TYPE.BARTER)
        {
            AIDialogAnswer aiDialogAnswerTemplate = AIDialogContainer.AIDialogAnswers[CurrentAIDialogField.ActionString];
            for (int i = 0; i < LinkedNpc.NpcTradeController.NpcBarterOptions.Count; i++)
            {
                if (LinkedNpc.NpcTradeController.NpcBarterOptions[i].Count <= 0)
                {
                    continue;
                }

                string keyField = aiDialogAnswerTemplate.KeyThis + i;
                if (!AIDialogContainer.AIDialogAnswers.ContainsKey(keyField))
                {
                    // Clones are created once and stay in the shared container; later calls reuse
                    // them and overwrite their values below.
                    CreateAIDialogAnswerCopy(aiDialogAnswerTemplate, i);
                }
                int idItem = LinkedNpc.NpcTradeController.NpcBarterOptions[i].ID;
                AIDialogAnswer aiDialogAnswer = AIDialogContainer.AIDialogAnswers[keyField];
                // The template text must hold at least two ActionValues; for plain barter, both
                // carry the item ID and become placeholder values in CreateAIDialogText.
                aiDialogAnswer.AIDialogText.ActionValues[0] = idItem;
                aiDialogAnswer.AIDialogText.ActionValues[1] = idItem;
                aiDialogAnswer.AddCount = LinkedNpc.NpcTradeController.NpcBarterOptions[i].Count;

                // The clone's action keys point at the action copies registered for it in
                // CreateAIDialogAnswerCopy; their ActionValue is set to this option's item ID for
                // ExecuteDialogAction and the validity checks.
                foreach (string keyAction in aiDialogAnswer.AIDialogActions)
                {
                    AIDialogAction aiDialogAction = AIDialogContainer.AIDialogActions[keyAction];
                    aiDialogAction.ActionValue = idItem;
                }
                aiDialogAnswers.Add(aiDialogAnswer);
            }
        }

        // Same as plain barter but over the random barter options.
        if (CurrentAIDialogField.ActionType == AIDialogManager.FIELD_ACTION_TYPE.BARTER_RANDOM)
        {
            AIDialogAnswer aiDialogAnswerTemplate = AIDialogContainer.AIDialogAnswers[CurrentAIDialogField.ActionString];
            for (int i = 0; i < LinkedNpc.NpcTradeController.NpcBarterOptionsRandom.Count; i++)
            {
                if (LinkedNpc.NpcTradeController.NpcBarterOptionsRandom[i].Count <= 0)
                {
                    continue;
                }

                string keyField = aiDialogAnswerTemplate.KeyThis + i;
                if (!AIDialogContainer.AIDialogAnswers.ContainsKey(keyField))
                {
                    CreateAIDialogAnswerCopy(aiDialogAnswerTemplate, i);
                }
                int idItem = LinkedNpc.NpcTradeController.NpcBarterOptionsRandom[i].ID;
                int actionValue = LinkedNpc.NpcTradeController.NpcBarterOptionsRandom[i].ActionValue;
                AIDialogAnswer aiDialogAnswer = AIDialogContainer.AIDialogAnswers[keyField];
                aiDialogAnswer.AIDialogText.ActionValues[0] = idItem;
                // Random barter shows the item ID as the first value and the option's own
                // ActionValue as the second.
                aiDialogAnswer.AIDialogText.ActionValues[1] = actionValue;
                aiDialogAnswer.AddCount = LinkedNpc.NpcTradeController.NpcBarterOptionsRandom[i].Count;

                foreach (string keyAction in aiDialogAnswer.AIDialogActions)
                {
                    AIDialogAction aiDialogAction = AIDialogContainer.AIDialogActions[keyAction];
                    aiDialogAction.ActionValue = idItem;
                }
                aiDialogAnswers.Add(aiDialogAnswer);
            }
        }

        // Same as the other barter types but over the skill barter options.
        if (CurrentAIDialogField.ActionType == AIDialogManager.FIELD_ACTION_TYPE.BARTER_SKILL)
        {
            AIDialogAnswer aiDialogAnswerTemplate =  AIDialogContainer.AIDialogAnswers[CurrentAIDialogField.ActionString];
            for (int i = 0; i < LinkedNpc.NpcTradeController.NpcBarterOptionsSkill.Count; i++)
            {
                if (LinkedNpc.NpcTradeController.NpcBarterOptionsSkill[i].Count <= 0)
                {
                    continue;
                }

                string keyField = aiDialogAnswerTemplate.KeyThis + i;
                if (!AIDialogContainer.AIDialogAnswers.ContainsKey(keyField))
                {
                    CreateAIDialogAnswerCopy(aiDialogAnswerTemplate, i);
                }
                // Skill barter feeds the option's ActionValue, the skill type, into all three text
                // values and into the actions, so the template text must hold at least three
                // ActionValues.
                int skillType = LinkedNpc.NpcTradeController.NpcBarterOptionsSkill[i].ActionValue;
                int val1 = LinkedNpc.NpcTradeController.NpcBarterOptionsSkill[i].ActionValue;
                int val2 = LinkedNpc.NpcTradeController.NpcBarterOptionsSkill[i].ActionValue;
                AIDialogAnswer aiDialogAnswer = AIDialogContainer.AIDialogAnswers[keyField];
                aiDialogAnswer.AIDialogText.ActionValues[0] = skillType;
                aiDialogAnswer.AIDialogText.ActionValues[1] = val1;
                aiDialogAnswer.AIDialogText.ActionValues[2] = val2;
                aiDialogAnswer.AddCount = LinkedNpc.NpcTradeController.NpcBarterOptionsSkill[i].Count;

                foreach (string keyAction in aiDialogAnswer.AIDialogActions)
                {
                    AIDialogAction aiDialogAction = AIDialogContainer.AIDialogActions[keyAction];
                    aiDialogAction.ActionValue = skillType;
                }
                aiDialogAnswers.Add(aiDialogAnswer);
            }
        }

        return aiDialogAnswers;
    }

    /// <summary>
    /// Registers a clone of answer a under its key plus index, together with suffixed clones of
    /// each of its actions, and rebuilds the clone's action key list from those new keys.
    /// Dictionary.Add throws if a suffixed answer or action key already exists, which is why
    /// callers check the answer key first.
    /// </summary>
    private void CreateAIDialogAnswerCopy(AIDialogAnswer a, int index)
    {
        AIDialogAnswer copy = a.Copy();
        copy.KeyThis = copy.KeyThis + index;
        copy.AIDialogActions.Clear();

        foreach (string actionKey in a.AIDialogActions)
        {
            AIDialogAction actionAPIA = AIDialogContainer.AIDialogActions[actionKey].Copy();
            actionAPIA.KeyThis = actionAPIA.KeyThis + index;
            AIDialogContainer.AIDialogActions.Add(actionAPIA.KeyThis, actionAPIA);
            copy.AIDialogActions.Add(actionAPIA.KeyThis);
        }

        AIDialogContainer.AIDialogAnswers.Add(copy.KeyThis, copy);
    }

    /// <summary>
    /// All conditions must pass. An answer with no conditions passes even without a lock object;
    /// otherwise the object this NPC is locked onto must be an Npc, or the answer is hidden. Most
    /// types compare a bool with BValue, so BValue false demands the opposite: REM_NAME with BValue
    /// false shows the answer only while the name is not remembered. IS_AIPLAYER_TARGET and
    /// IS_HAVE_QUEST ignore BValue.
    /// </summary>
    private bool CheckCondition(AIDialogAnswer aiDialogAnswer)
    {
        if (aiDialogAnswer.AIDialogConditions.Count == 0)
        {
            return true;
        }


        Npc npc = LinkedNpc.NpcInteractController.GetLockObject() as Npc;
        if (npc == null)
        {
            return false;
        }

        foreach (string keyField in aiDialogAnswer.AIDialogConditions)
        {
            AIDialogCondition aiDialogCond = AIDialogContainer.AIDialogConditions[keyField];
            if (aiDialogCond.ConditionType == AIDialogManager.ANSWER_CONDITION_TYPE.REM_NAME)
            {
                if (IsRemName != aiDialogCond.BValue)
                {
                    return false;
                }

            }

            if (aiDialogCond.ConditionType == AIDialogManager.ANSWER_CONDITION_TYPE.REM_COLONY)
            {
                if (IsRemColony != aiDialogCond.BValue)
                {
                    return false;
                }

            }

            if (aiDialogCond.ConditionType == AIDialogManager.ANSWER_CONDITION_TYPE.COLONY_NAME_EXISTS)
            {
                // Passes when "the locked NPC's owner has a non-empty colony name" equals BValue.
                if (!string.IsNullOrEmpty(AIPlayerManager.GetAIPlayer(npc.NTIdentity.OwnerID).AIPlayerSettings.ColonyName) != aiDialogCond.BValue)
                {
                    return false;
                }

            }

            if (aiDialogCond.ConditionType == AIDialogManager.ANSWER_CONDITION_TYPE.SAME_FIRST_NAME)
            {
                if ((LinkedNpc.CreatureControlInfo.FirstName == npc.CreatureControlInfo.FirstName) != aiDialogCond.BValue)
                {
                    return false;
                }

            }

            if (aiDialogCond.ConditionType == AIDialogManager.ANSWER_CONDITION_TYPE.IS_AIPLAYER_TARGET)
            {
                // Passes only when this NPC has an AIController whose target is the locked NPC's
                // owner.
                if (LinkedNpc.AIController == null || LinkedNpc.AIController.GetAIPlayerIDTarget() != npc.NTIdentity.OwnerID)
                {
                    return false;
                }
            }

            if (aiDialogCond.ConditionType == AIDialogManager.ANSWER_CONDITION_TYPE.IS_HAVE_QUEST)
            {
                if (LinkedNpc.AIController == null || !LinkedNpc.NpcQuestController.IsHaveQuest())
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Runs the answer's actions in list order, then refreshes the remembrance flags, so the next
    /// text and condition checks use the state after the actions.
    /// </summary>
    public void ExecuteDialogAnswer(AIDialogAnswer aiDialogAnswer, UIDialogPanelScript u)
    {
        foreach (string value in aiDialogAnswer.AIDialogActions)
        {
            AIDialogAction aiDialogAction = AIDialogContainer.AIDialogActions[value];
            ExecuteDialogAction(aiDialogAction, u);
        }

        ReCheckState();
    }

    /// <summary>
    /// Skipped when there is no linked NPC or while the WFSA flag is on, so once an IsWFSA action
    /// runs, later actions of the same answer do nothing until SetWFSA(false).
    /// </summary>
    private void ExecuteDialogAction(AIDialogAction aiDialogAction, UIDialogPanelScript u)
    {
        if (LinkedNpc == null || isWFSA)
        {
            return;
        }

        // The DW cooldown restarts on every action that runs, the WFSA one only for IsWFSA
        // actions; both are set before the client call.
        syncCheckDW = true;
        syncTimerDW.SetMin();

        if (aiDialogAction.IsWFSA)
        {
            syncCheckWFSA = true;
            syncTimerWFSA.SetMin();
            isWFSA = true;
        }

        // ActionValue is passed as both value arguments.
        LinkedNpc.NpcInteractController.DialogActionOnClient(this, aiDialogAction.ActionType, aiDialogAction.ActionValue, aiDialogAction.ActionValue);


        // A closing action returns before the field change at the end, so CurrentAIDialogField
        // stays on the field that offered it.
        if (aiDialogAction.IsCloseMenu)
        {
            if (u != null)
            {
                u.ClosePanel();
            }
            return;
        }
        else
        {
            if (aiDialogAction.IsOpenSkillMenuTarget)
            {
                MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.UIEventInfoInteractionPanelScript.UIDialogPanelScript.UITradeNpcInfoPanelScript.ReInitDialog(LinkedNpc);
            }
            else
            {
                MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.UIEventInfoInteractionPanelScript.UIDialogPanelScript.SetSkillInfoNull();
            }
        }



        // Trade and quest menus are reinitialized with the interaction event looked up by EventID.
        if (aiDialogAction.IsOpenTradeMenu)
        {
            MainManager.UIManager.UITradeMainPanelScript.ReInitTrader(AIEventManager.GetAIEventByID(EventID) as AIEventInteraction);
        }

        if (aiDialogAction.IsOpenQuestMenu)
        {
            MainManager.UIManager.UIQuestMainPanelScript.ReInitNpc(AIEventManager.GetAIEventByID(EventID) as AIEventInteraction);
        }



        // Moves to the action's target field; KeyField must exist in the container or the indexer
        // throws.
        CurrentAIDialogField = AIDialogContainer.AIDialogFields[aiDialogAction.KeyField];
    }

    /// <summary>
    /// Picks one text variant, localizes it and fills its placeholders. The remembered-name list
    /// takes priority over the remembered list, which takes priority over the plain list; each is
    /// used only when its flag is set and the list is non-empty. The remembered-name variant gets
    /// the interactor's name as its first value, which shifts the TRT values one place: with two
    /// TRTs the values are [name, TRT0, TRT1].
    /// </summary>
    public string CreateAIDialogText(AIEventInteraction aiEvent, AIDialogText aiDialogText, bool isFieldValid)
    {
        textValues.Clear();

        string text = null;
        if (IsRemName && aiDialogText.KeysTextRemName.Count != 0)
        {
            text = LanguageManager.GetEntry(GetBySeed<string>(aiDialogText.KeysTextRemName));
            textValues.Add(GetReplaceMsg(aiEvent, AIDialogManager.TEXT_REPLACE_TYPE.NAME_INTERACTOR, -1, isFieldValid));
        }
        else if (IsRem && aiDialogText.KeysTextRem.Count != 0)
        {
            text = LanguageManager.GetEntry(GetBySeed<string>(aiDialogText.KeysTextRem));
        }
        else
        {
            text = LanguageManager.GetEntry(GetBySeed<string>(aiDialogText.KeysText));
        }

        // A missing localization entry shows as "-".
        if (text == null)
        {
            return "-";
        }

        for (int i = 0; i < aiDialogText.TRTs.Count; i++)
        {
            // Each TRT takes the ActionValue at its own index, or -1 when ActionValues is shorter;
            // three TRTs with two ActionValues give the third one -1.
            textValues.Add(GetReplaceMsg(aiEvent, aiDialogText.TRTs[i], i < aiDialogText.ActionValues.Count ? aiDialogText.ActionValues[i] : -1, isFieldValid));
        }


        text = LanguageManager.ReplaceValues(text, textValues.ToArray());
        return text;
    }

    /// <summary>
    /// Resolves one placeholder. Name types fall through to the end and are wrapped in bold. Item,
    /// barter and skill-cost types return early with bold, color-tagged text, or "-" when the
    /// target has no linked event or no barter info. The key color (COLOR_LM_RED for
    /// BARTER_GET_TARGET) marks a usable answer and the disabled color an unusable one. An unknown
    /// type yields an empty bold pair, and no interactor yields an empty string.
    /// </summary>
    private string GetReplaceMsg(AIEventInteraction aiEvent, AIDialogManager.TEXT_REPLACE_TYPE trt, int actionValue, bool isFieldValid)
    {
        Npc npcAI = GetInteractorNpc();
        Npc target = GetTargetNpc();
        if (npcAI == null)
        {
            return string.Empty;
        }

        string res = string.Empty;



        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.NAME_INTERACTOR)
        {
            res = aiEvent.NpcInteractor.CreatureControlInfo.FirstName;
        }

        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.NAME_INTERACTOR_FULL)
        {
            res = aiEvent.NpcInteractor.CreatureControlInfo.GetFullName();
        }

        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.NAME_TARGET)
        {
            res = aiEvent.NpcTarget.CreatureControlInfo.FirstName;
        }

        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.NAME_TARGET_FULL)
        {
            res = aiEvent.NpcTarget.CreatureControlInfo.GetFullName();
        }

        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.NAME_COLONY_INTERACTOR)
        {
            res = AIPlayerManager.AIPlayers[aiEvent.NpcInteractor.NTIdentity.OwnerID].AIPlayerSettings.ColonyName;
        }

        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.NAME_COLONY_TARGET)
        {
            res = AIPlayerManager.AIPlayers[aiEvent.NpcTarget.NTIdentity.OwnerID].AIPlayerSettings.ColonyName;
        }

        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.NAME_TRADER)
        {
            res = CreatureInteractController.GetInteractTypeMsg(aiEvent.NpcTarget.NpcInteractController.InteractType);
        }


        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.ITEMS_ZONE)
        {
            AIEvent linkedEvent = aiEvent.NpcTarget.NpcInteractController.GetLinkedEvent();
            if (linkedEvent == null)
            {
                return "-";
            }

            // ITEMS_ZONE and BARTER_GET_TARGET show the first barter item struct; the answer
            // counts as usable only when IsZoneRemoveValid accepts that count for the interactor's
            // owner and isFieldValid holds.
            AITradeBarter.AITradeBarterItemInfo icb = AIDF.GetBarterGetTargetInfo(target, actionValue, npcAI.NTIdentity.OwnerID);
            if (icb == null)
            {
                return "-";
            }

            PSIItemUnit psiItemUnit = icb.AITradeBarterItemStructs[0].PSIItemUnit;

            ItemResource itemBase = ItemDataBase.GetItemByID<ItemResource>(psiItemUnit.IDItem);
            res = "(" + psiItemUnit.Count + " " + itemBase.PSIItem.Title + ")";

            bool isZoneValid = ItemContainerManager.IsZoneRemoveValid(itemBase, psiItemUnit.Count, npcAI.NTIdentity.OwnerID);
            if (isZoneValid && isFieldValid)
            {
                res = "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">" + res + "</color></b>";
            }
            else
            { 
                res = "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED) + ">" + res + "</color></b>";
            }

            return res;
        }



        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.BARTER_GET_TARGET)
        {
            AIEvent linkedEvent = aiEvent.NpcTarget.NpcInteractController.GetLinkedEvent();
            if (linkedEvent == null)
            {
                return "-";
            }

            AITradeBarter.AITradeBarterItemInfo icb = AIDF.GetBarterGetTargetInfo(target, actionValue, npcAI.NTIdentity.OwnerID);
            if (icb == null)
            {
                return "-";
            }

            PSIItemUnit psiItemUnit = icb.AITradeBarterItemStructs[0].PSIItemUnit;

            ItemResource itemBase = ItemDataBase.GetItemByID<ItemResource>(psiItemUnit.IDItem);
            res = psiItemUnit.Count + " " + itemBase.PSIItem.Title;


            bool isZoneValid = ItemContainerManager.IsZoneRemoveValid(itemBase, psiItemUnit.Count, npcAI.NTIdentity.OwnerID);
            if (isZoneValid && isFieldValid)
            {
                res = "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_LM_RED) + ">" + res + "</color></b>";
            }
            else
            {
                res = "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED) + ">" + res + "</color></b>";
            }

            return res;
        }

        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.BARTER_GET_INTERACTOR)
        {
            AIEvent linkedEvent = aiEvent.NpcTarget.NpcInteractController.GetLinkedEvent();
            if (linkedEvent == null)
            {
                return "-";
            }

            AITradeBarter.AITradeBarterItemInfo icb = AIDF.GetBarterGetInteractorInfo(target, actionValue, npcAI.NTIdentity.OwnerID);
            if (icb == null)
            {
                return "-";
            }

            PSIItemUnit psiItemUnit = icb.AITradeBarterItemStructs[0].PSIItemUnit;

            ItemResource itemBase = ItemDataBase.GetItemByID<ItemResource>(psiItemUnit.IDItem);
            // The shown count is the item count adjusted by GetBarterCountByCharismAndFaction for
            // this pair of NPCs; only isFieldValid decides the color here.
            int countByChar = AITradeManager.GetBarterCountByCharismAndFaction(aiEvent.NpcInteractor, aiEvent.NpcTarget, psiItemUnit.Count);
            res = countByChar + " " + itemBase.PSIItem.Title;

            if (isFieldValid)
            {
                res = "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">" + res + "</color></b>";
            }
            else
            {
                res = "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED) + ">" + res + "</color></b>";
            }

            return res;
        }

        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.BARTER_LAST_ITEM_INTERACTOR || trt == AIDialogManager.TEXT_REPLACE_TYPE.BARTER_LAST_ITEM_TARGET)
        {
            AIEvent linkedEvent = aiEvent.NpcTarget.NpcInteractController.GetLinkedEvent();
            if (linkedEvent == null)
            {
                return "-";
            }

            ItemUnitResource iur = trt == AIDialogManager.TEXT_REPLACE_TYPE.BARTER_LAST_ITEM_INTERACTOR ?
                aiEvent.NpcInteractor.NpcTradeController.LastItemUnitTradedBarter : aiEvent.NpcTarget.NpcTradeController.LastItemUnitTradedBarter;

            // An empty last-traded unit shows as "x".
            res = iur.IsNull() ? "x" : (iur.Count + " " + iur.Item.PSIItem.Title);

            if (isFieldValid)
            {
                res = "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">" + res + "</color></b>";
            }
            else
            {
                res = "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED) + ">" + res + "</color></b>";
            }

            return res;
        }



        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.SKILL_NAME)
        {
            AIEvent linkedEvent = aiEvent.NpcTarget.NpcInteractController.GetLinkedEvent();
            if (linkedEvent == null)
            {
                return "-";
            }

            // actionValue is cast to a skill type. SKILL_NAME and SKILL_VALUE_NEXT_INTERACTOR do
            // not return here and fall through to the final bold wrap, so the latter ends up
            // inside two bold tags.
            NpcAttributeManager.SKILL_TYPE st = (NpcAttributeManager.SKILL_TYPE)actionValue;
            res = NpcAttributeManager.GetNameOfSkillType(st);
        }

        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.SKILL_VALUE_NEXT_INTERACTOR)
        {
            AIEvent linkedEvent = aiEvent.NpcTarget.NpcInteractController.GetLinkedEvent();
            if (linkedEvent == null)
            {
                return "-";
            }

            NpcAttributeManager.SKILL_TYPE st = (NpcAttributeManager.SKILL_TYPE)actionValue;
            if (!npcAI.NpcAttributeController.SkillValues.ContainsKey(st))
            {
                return "-";
            }

            int curVal = npcAI.NpcAttributeController.SkillValues[st].Level;
            if (curVal == NpcAttributeManager.MAX_SKILL_LEVEL)
            {
                res = LanguageManager.GetEntry("aidialog_mysteriouswanderer_answer_give0_max");
            }
            else
            {
                // Shows the next level, so level 4 shows 5; at MAX_SKILL_LEVEL the localized max
                // entry is shown instead.
                res = (curVal + 1).ToString();
            }

            if (isFieldValid)
            {
                res = "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">" + res + "</color></b>";
            }
            else
            {
                res = "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED) + ">" + res + "</color></b>";
            }
        }

        if (trt == AIDialogManager.TEXT_REPLACE_TYPE.SKILL_ITEMS_ZONE)
        {
            AIEvent linkedEvent = aiEvent.NpcTarget.NpcInteractController.GetLinkedEvent();
            if (linkedEvent == null)
            {
                return "-";
            }

            AITradeBarter.AITradeBarterItemInfo icb = AIDF.GetBarterGetTargetInfo(target, actionValue, npcAI.NTIdentity.OwnerID);
            if (icb == null)
            {
                return "-";
            }

            // The shown count is the training cost for this skill from GetCostOfTrainSkill, not
            // the barter item's count; only the item type comes from the barter info.
            int costWillPayInteractor = AITradeManager.GetCostOfTrainSkill(npcAI, (NpcAttributeManager.SKILL_TYPE)actionValue);

            PSIItemUnit psiItemUnit = icb.AITradeBarterItemStructs[0].PSIItemUnit.GetCopy();
            psiItemUnit.Count = costWillPayInteractor;

            ItemResource itemBase = ItemDataBase.GetItemByID<ItemResource>(psiItemUnit.IDItem);
            res = "(" + psiItemUnit.Count + " " + itemBase.PSIItem.Title + ")";

            bool isZoneValid = ItemContainerManager.IsZoneRemoveValid(itemBase, psiItemUnit.Count, npcAI.NTIdentity.OwnerID);
            if (isZoneValid && isFieldValid)
            {
                res = "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">" + res + "</color></b>";
            }
            else
            {
                res = "<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED) + ">" + res + "</color></b>";
            }

            return res;
        }

        return "<b>" + res + "</b>";
    }

    /// <summary>
    /// Checks only the barter action types of the answer; because CheckAIAnswerValid returns true
    /// for every other type, the result matches IsAIAnswerValid.
    /// </summary>
    public bool IsAIAnswerValidItemZone(AIEventInteraction aiEvent, AIDialogAnswer aiDialogAnswer)
    {
        for (int i = 0; i < aiDialogAnswer.AIDialogActions.Count; i++)
        {
            AIDialogAction aiDialogAction = AIDialogContainer.AIDialogActions[aiDialogAnswer.AIDialogActions[i]];
            if (aiDialogAction.ActionType == AIDialogManager.ACTION_TYPE.BARTER_ACTION)
            {
                if (!CheckAIAnswerValid(aiEvent, aiDialogAction))
                {
                    return false;
                }
            }

            if (aiDialogAction.ActionType == AIDialogManager.ACTION_TYPE.BARTER_RANDOM_ACTION)
            {
                if (!CheckAIAnswerValid(aiEvent, aiDialogAction))
                {
                    return false;
                }
            }

            if (aiDialogAction.ActionType == AIDialogManager.ACTION_TYPE.BARTER_SKILL_ACTION)
            {
                if (!CheckAIAnswerValid(aiEvent, aiDialogAction))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// True only when every action of the answer passes CheckAIAnswerValid; an answer with no
    /// actions is valid.
    /// </summary>
    public bool IsAIAnswerValid(AIEventInteraction aiEvent, AIDialogAnswer aiDialogAnswer)
    {
        for (int i = 0; i < aiDialogAnswer.AIDialogActions.Count; i++)
        {
            AIDialogAction aiDialogAction = AIDialogContainer.AIDialogActions[aiDialogAnswer.AIDialogActions[i]];
            if (!CheckAIAnswerValid(aiEvent, aiDialogAction))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// For the three barter types, this requires a linked event on the target, a known interactor
    /// and barter info for ActionValue, and the interactor's owner must be able to remove the item
    /// count from its zone. For skill barter the count is the training cost, and the skill must
    /// also be below MAX_SKILL_LEVEL. Any other action type is valid.
    /// </summary>
    private bool CheckAIAnswerValid(AIEventInteraction aiEvent, AIDialogAction aiDialogAction)
    {
        if (aiDialogAction.ActionType == AIDialogManager.ACTION_TYPE.BARTER_ACTION)
        {
            Npc npcAI = GetInteractorNpc();
            Npc target = GetTargetNpc();
            AIEvent linkedEvent = aiEvent.NpcTarget.NpcInteractController.GetLinkedEvent();
            if (linkedEvent == null || npcAI == null)
            {
                return false;
            }

            AITradeBarter.AITradeBarterItemInfo icb = AIDF.GetBarterGetTargetInfo(target, aiDialogAction.ActionValue, npcAI.NTIdentity.OwnerID);
            if (icb == null)
            {
                return false;
            }

            PSIItemUnit psiItemUnit = icb.AITradeBarterItemStructs[0].PSIItemUnit;
            ItemResource itemBase = ItemDataBase.GetItemByID<ItemResource>(psiItemUnit.IDItem);
            bool isZoneValid = ItemContainerManager.IsZoneRemoveValid(itemBase, psiItemUnit.Count, npcAI.NTIdentity.OwnerID);

            return isZoneValid;
        }

        if (aiDialogAction.ActionType == AIDialogManager.ACTION_TYPE.BARTER_RANDOM_ACTION)
        {
            Npc npcAI = GetInteractorNpc();
            Npc target = GetTargetNpc();
            AIEvent linkedEvent = aiEvent.NpcTarget.NpcInteractController.GetLinkedEvent();
            if (linkedEvent == null || npcAI == null)
            {
                return false;
            }

            AITradeBarter.AITradeBarterItemInfo icb = AIDF.GetBarterGetTargetInfo(target, aiDialogAction.ActionValue, npcAI.NTIdentity.OwnerID);
            if (icb == null)
            {
                return false;
            }

            PSIItemUnit psiItemUnit = icb.AITradeBarterItemStructs[0].PSIItemUnit;
            ItemResource itemBase = ItemDataBase.GetItemByID<ItemResource>(psiItemUnit.IDItem);
            bool isZoneValid = ItemContainerManager.IsZoneRemoveValid(itemBase, psiItemUnit.Count, npcAI.NTIdentity.OwnerID);

            return isZoneValid;
        }

        if (aiDialogAction.ActionType == AIDialogManager.ACTION_TYPE.BARTER_SKILL_ACTION)
        {
            Npc npcAI = GetInteractorNpc();
            Npc target = GetTargetNpc();
            AIEvent linkedEvent = aiEvent.NpcTarget.NpcInteractController.GetLinkedEvent();
            if (linkedEvent == null || npcAI == null)
            {
                return false;
            }

            AITradeBarter.AITradeBarterItemInfo icb = AIDF.GetBarterGetTargetInfo(target, aiDialogAction.ActionValue, npcAI.NTIdentity.OwnerID);
            if (icb == null)
            {
                return false;
            }

            int costWillPayInteractor = AITradeManager.GetCostOfTrainSkill(npcAI, (NpcAttributeManager.SKILL_TYPE)aiDialogAction.ActionValue);

            PSIItemUnit psiItemUnit = icb.AITradeBarterItemStructs[0].PSIItemUnit.GetCopy();
            psiItemUnit.Count = costWillPayInteractor;


            ItemResource itemBase = ItemDataBase.GetItemByID<ItemResource>(psiItemUnit.IDItem);
            bool isZoneValid = ItemContainerManager.IsZoneRemoveValid(itemBase, psiItemUnit.Count, npcAI.NTIdentity.OwnerID);
            if (!isZoneValid)
            {
                return false;
            }

            NpcAttributeManager.SKILL_TYPE skType = (NpcAttributeManager.SKILL_TYPE)aiDialogAction.ActionValue;
            // The indexer requires the interactor to already hold this skill type.
            int curVal = npcAI.NpcAttributeController.SkillValues[skType].Level;

            isZoneValid = curVal < NpcAttributeManager.MAX_SKILL_LEVEL;


            return isZoneValid;
        }

        return true;
    }

    /// <summary>
    /// Picks a list entry with TRandom seeded by the linked NPC's ID, then calls RestoreState; an
    /// empty KeysText list still reaches GetRandomValueOfList.
    /// </summary>
    private T GetBySeed<T>(List<T> list)
    {
        TRandom.InitState(LinkedNpc.NTIdentity.ID);
        T tVal = TRandom.GetRandomValueOfList(list);
        TRandom.RestoreState();

        return tVal;
    }


    /// <summary>
    /// Reloads the three remembrance flags from what the linked NPC remembers about the Npc it is
    /// locked onto; with no Npc lock object, the flags keep their old values.
    /// </summary>
    public void ReCheckState()
    {
        Npc target = LinkedNpc.NpcInteractController.GetLockObject() as Npc;
        if (target == null)
        {
            return;
        }

        IsRem = LinkedNpc.NpcInteractController.IsRememberNpc(target);
        IsRemName = LinkedNpc.NpcInteractController.IsRememberNpcName(target);
        IsRemColony = LinkedNpc.NpcInteractController.IsRememberNpcColony(target);
    }

    /// <summary>
    /// Interactor of the event with ID EventID, or null when that event is not an
    /// AIEventInteraction.
    /// </summary>
    public Npc GetInteractorNpc()
    {
        AIEventInteraction aiEvent = AIEventManager.GetAIEventByID(EventID) as AIEventInteraction;
        if (aiEvent == null)
        {
            return null;
        }

        Npc npcAI = aiEvent.NpcInteractor;
        return npcAI;
    }

    /// <summary>
    /// Target of the same event, with the same null rule.
    /// </summary>
    public Npc GetTargetNpc()
    {
        AIEventInteraction aiEvent = AIEventManager.GetAIEventByID(EventID) as AIEventInteraction;
        if (aiEvent == null)
        {
            return null;
        }

        Npc npcAI = aiEvent.NpcTarget;
        return npcAI;
    }
}
