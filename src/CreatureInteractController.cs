/*
 * Tracks a creature's interaction type and whether its interaction is locked, delegating the lock
 * to a TProgressLock. It also maps text keys to interaction types and types to localized labels.
 */
using UnityEngine;

public class CreatureInteractController : MonoBehaviour
{
    public bool IsOnWayToInteraction;     // not saved
    public bool IsInteracting;     // not saved

    public INTERACT_TYPE InteractType; //* INTERFACE SCRIPTACCESS

    public Creature Creature;     // not saved; Assigned NPC

    public TProgressLock TProgressLockInteract = new TProgressLock(); // interaction status is locked

    public enum INTERACT_TYPE
    {
        DEFAULT,
        COLONIST_REQUEST,
        WANDERER_BARTER,
        TRADER_WEAPONS,
        TRADER_FOOD,
        TRADER_MATERIALS,
        TRADER_SPECIAL,
        TRADER_SUSPICIOUS,
        TRADER_COLONISTS,
        TRADE_ITEM,
        TRADER_ANIMALS,
        TRADER_INSECTS,
    }



    /// <summary>
    /// Upper-cases the key before parsing, so "trader_food" gives TRADER_FOOD. An unknown key, or a
    /// null key that makes ToUpperInvariant throw, falls back to DEFAULT.
    /// </summary>
    public static INTERACT_TYPE GetInteractTypeOfKey(string key)
    {
        try
        {
            return (INTERACT_TYPE)System.Enum.Parse(typeof(INTERACT_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return INTERACT_TYPE.DEFAULT;
        }
    }

    public static string GetInteractTypeMsg(INTERACT_TYPE interactType)
    {
        // Builds the lookup key from the lower-cased enum name, for example
        // ui_ingame_npcinteracttype_trader_food for TRADER_FOOD.
        return LanguageManager.GetEntry("ui_ingame_npcinteracttype_" + interactType.ToString().ToLower());
    }

    public void InitBase(Creature creature)
    {
        Creature = creature;
    }

    public void LoadBase(SaveCreatureInteractController save)
    {
        
    }

    public void SaveBase(SaveCreatureInteractController save)
    {

    }

    public virtual bool IsLocked()
    {
        return TProgressLockInteract.IsLocked();
    }

    public virtual object GetLockObject()
    {
        return TProgressLockInteract.GetReferencedObject();
    }

    /// <summary>
    /// The locked state, the referenced object and the owner ID are all passed to the lock
    /// together.
    /// </summary>
    public virtual void LockInteraction(object referencedObject, bool value, int ownerID)
    {
        TProgressLockInteract.SetLockedNT(referencedObject, value, ownerID);
    }
}
