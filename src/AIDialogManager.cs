/*
 * Defines the dialog enums, maps text keys onto them, and holds the loaded AIDialogContainer
 * objects by key. Each Get...OfKey method upper-cases the key and parses it by member name,
 * falling back to the NULL member. ACTION_TYPE values are cast to and from a byte in
 * NTS_AIEventInteractionAction, so inserting or reordering members changes which action a sent
 * byte names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AIDialogManager
{
    public enum ACTION_TYPE
    {
        NULL, STOP_INTERACTION, ASSIGN_COLONIST, DENY_COLONIST, REM, REM_NAME, REM_COLONY, REMOVE_ITEM_ZONE, BARTER_ACTION, BARTER_RANDOM_ACTION, QUIT_EVENT, BARTER_SKILL_ACTION
    }

    //Every Answer will has the chance to set an Answer condition, so the right Color, role and vali gets set
    public enum ANSWER_CONDITION_TYPE 
    {

        //Condition types don´t  need to be in exact order, but index 0 must be NULL, can´t  be cast otherwise, cause NALL = 0, default value is 0?
        NULL, REM_NAME, REM_COLONY, COLONY_NAME_EXISTS, SAME_FIRST_NAME, IS_AIPLAYER_TARGET, IS_HAVE_QUEST
    }

    public enum ANSWER_COLOR_TYPE 
    {
        NULL, GREEN, RED, BARTER, DRUNKEN_WANDERER, TRADE, QUEST
    }

    //If answer has a different field type, and result the same action, it will be processed the same way
    public enum FIELD_ACTION_TYPE
    {
        NULL, BARTER, BARTER_RANDOM, BARTER_SKILL
    }

    public enum TEXT_REPLACE_TYPE
    {
        NULL, NAME_INTERACTOR, NAME_INTERACTOR_FULL, NAME_TARGET, NAME_TARGET_FULL, NAME_COLONY_INTERACTOR, NAME_COLONY_TARGET, ITEMS_ZONE,
        BARTER_GET_INTERACTOR, BARTER_GET_TARGET, BARTER_LAST_ITEM_INTERACTOR, BARTER_LAST_ITEM_TARGET, NAME_TRADER, SKILL_NAME, SKILL_VALUE_NEXT_INTERACTOR, SKILL_ITEMS_ZONE
    }

    /// <summary>
    /// Filled only through LoadAIDialogContainer, keyed by each container's KeyThis; lookups here
    /// are case-sensitive, unlike the enum key parsing.
    /// </summary>
    public static Dictionary<string, AIDialogContainer> AIDialogContainers = new Dictionary<string, AIDialogContainer>();

    public static AIDialogManager.ANSWER_CONDITION_TYPE GetAnswerConditionTypeOfKey(string key)
    {
        try
        {
            // Example: "is_have_quest" becomes IS_HAVE_QUEST. An unknown name or a null key
            // throws, and the bare catch turns that into NULL. Enum.Parse also accepts a digit
            // string, so "3" yields the member with value 3.
            return (AIDialogManager.ANSWER_CONDITION_TYPE)Enum.Parse(typeof(AIDialogManager.ANSWER_CONDITION_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return AIDialogManager.ANSWER_CONDITION_TYPE.NULL;
        }
    }
    public static AIDialogManager.ANSWER_COLOR_TYPE GetAnswerColorTypeOfKey(string key)
    {
        try
        {
            return (AIDialogManager.ANSWER_COLOR_TYPE)Enum.Parse(typeof(AIDialogManager.ANSWER_COLOR_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return AIDialogManager.ANSWER_COLOR_TYPE.NULL;
        }
    }

    public static AIDialogManager.TEXT_REPLACE_TYPE GetTRTOfKey(string key)
    {
        try
        {
            return (AIDialogManager.TEXT_REPLACE_TYPE)Enum.Parse(typeof(AIDialogManager.TEXT_REPLACE_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return AIDialogManager.TEXT_REPLACE_TYPE.NULL;
        }
    }

    public static AIDialogManager.ACTION_TYPE GetActionTypeOfKey(string key)
    {
        try
        {
            return (AIDialogManager.ACTION_TYPE)Enum.Parse(typeof(AIDialogManager.ACTION_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return AIDialogManager.ACTION_TYPE.NULL;
        }
    }

    public static AIDialogManager.FIELD_ACTION_TYPE GetFieldActionTypeOfKey(string key)
    {
        try
        {
            return (AIDialogManager.FIELD_ACTION_TYPE)Enum.Parse(typeof(AIDialogManager.FIELD_ACTION_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return AIDialogManager.FIELD_ACTION_TYPE.NULL;
        }
    }

    public static void LoadAIDialogContainer(AIDialogContainer ad)
    {
        // Dictionary.Add throws on a KeyThis that is already loaded, so each container key can be
        // loaded only once.
        AIDialogContainers.Add(ad.KeyThis, ad);
        
    }
    

    public static bool IsAIDialogExisting(string key)
    {
        return AIDialogContainers.ContainsKey(key);
    }
}
