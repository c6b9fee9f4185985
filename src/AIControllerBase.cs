/*
 * Abstract base for AI controllers that subclasses override. Most hooks (members, loot, damage,
 * building, plants, prisoners, evolution, destruction) do nothing or return a fixed value such as
 * null, false, -1 or -2. The base itself keeps an ID and a TPNL value, copied to and from a
 * SaveAIController by Save and Load. The only concrete behaviour is despawning creatures that
 * leave the map or unhatch, and looking up localized member-type names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AIControllerBase
{
    /// <summary>
    /// Static, so one list is shared by every controller instance; nothing in this class reads or
    /// writes it.
    /// </summary>
    protected static List<int> creatureSpawnIdsDontForgetClearAtBegin = new List<int>();
    /// <summary>
    /// One static list returned by the default GetAIPlayerIDsHostileTo, so all controllers that do
    /// not override it hand out the same instance.
    /// </summary>
    private static List<int> aiPlayerIdsHostileTo = new List<int>();

    /// <summary>
    /// Each value's lower-cased name becomes the suffix of the language key built in
    /// GetTypeNamebyType.
    /// </summary>
    public enum MEMBER_TYPE
    {
        NONE,
        ALPHA,
        BETA
    }

    protected AIControllerBase()
    {

    }

    public static string GetTypeNamebyType(MEMBER_TYPE type)
    {
        // For example, ALPHA gives the key ui_ingame_creature_menu_general_grouptype_alpha, which
        // is then looked up in LanguageManager.
        string key = "ui_ingame_creature_menu_general_grouptype_" + type.ToString().ToLower();
        return LanguageManager.GetEntry(key);
    }

    public virtual AINpcGroupCreateInfo GetAIGroupCreateInfo()
    {
        return null;
    }

    public virtual int GetAIPlayerIDTarget()
    {
        // Both player-ID getters return -2 unless a subclass overrides them.
        return -2;
    }

    public virtual int GetAIPlayerIDThis()
    {
        return -2;
    }

    public int ID { get; private set; }

    /// <summary>
    /// Set only by Load; InitID leaves it untouched, so a controller that is never loaded keeps the
    /// default 0.
    /// </summary>
    public uint TPNL { get; private set; }
    public void InitID(int id)
    {
        ID = id;
    }

    /// <summary>
    /// Protected, so only subclasses restore state; it reads the same two fields that Save writes,
    /// so a save and load round trip keeps ID and TPNL.
    /// </summary>
    protected void Load(SaveAIController save)
    {
        ID = save.ID;
        TPNL = save.TPNL;
    }

    public void Save(SaveAIController save)
    {
        save.ID = ID;
        save.TPNL = TPNL;
    }

    public virtual void AddMember(object referencedObject)
    {

    }

    public virtual void OnStartLootServer(object referencedObject, long timeStamp)
    {

    }

    public virtual void SeachNewJobForServer(object referencedObject)
    {

    }

    public virtual string GetAnimalAlphaAttachement(Creature creature)
    {
        return string.Empty;
    }

    public virtual bool IsAlpha(Creature creature)
    {
        return false;
    }

    public virtual string GetTypeName(Creature creature)
    {
        return GetTypeNamebyType(MEMBER_TYPE.NONE);
    }

    public virtual void RemoveSomething(object removeObject, long timetamp)
    {

    }

    public virtual void AddDamageDealerInfoCreatue(object attackObject, int aiPlayerIDDamageDealer, float damage)
    {

    }

    public virtual void AddKillInfoCreatue(object attackObject, int aiPlayerIDDamageDealer)
    {

    }

    public virtual void AddTookEquipementInfoCreatue(int aiPlayerIDDamageDealer)
    {

    }

    /// <summary>
    /// Returns false for anything that is not a Creature, or when AIF rejects the despawn, and logs
    /// a warning in the rejected case. Otherwise it requests a LEAVED_MAP despawn and returns true.
    /// </summary>
    public virtual bool OnLeaveMapServerZ(object removeObject)
    {
        Creature animal = removeObject as Creature;
        if (animal == null)
        {
            return false;
        }
        if (AIF.IsLeaveMapDespawnValid((Creature)removeObject))
        {
            AINpcManager.NT_AIDespawnCreatureServer((Creature)removeObject, AINpcManager.DESPAWN_TYPE.LEAVED_MAP);
            return true;
        }
        Log.Writeln(Log.WARN, "Cannot Leave Map: " + animal.CreatureControlInfo.GetFullName());
        return false;
    }

    /// <summary>
    /// Uses the same check and the same LEAVED_MAP despawn type as OnLeaveMapServerZ; only the
    /// warning text differs.
    /// </summary>
    public virtual bool OnUnHatchServerZ(object removeObject)
    {
        Creature animal = removeObject as Creature;
        if (animal == null)
        {
            return false;
        }
        if (AIF.IsLeaveMapDespawnValid((Creature)removeObject))
        {
            AINpcManager.NT_AIDespawnCreatureServer((Creature)removeObject, AINpcManager.DESPAWN_TYPE.LEAVED_MAP);
            return true;
        }
        Log.Writeln(Log.WARN, "Cannot Unhatch: " + animal.CreatureControlInfo.GetFullName());
        return false;
    }

    public virtual string GetName()
    {
        return Settings.UNKNOWN;
    }

    public virtual object GetLogInfoObject()
    {
        return null;
    }



    public virtual List<int> GetCreatureInitIDList()
    {
        return null;
    }

    public virtual bool IsDestoyed()
    {
        return false;
    }

    public virtual bool IsNTInitServer()
    {
        return false;
    }

    public virtual void OnImmobilizeCreature(Creature creature, long timeStamp)
    {

    }

    public virtual void OnSetAliveCreature(Creature creature, long timeStamp)
    {

    }


    public virtual void Destroy(long timeStamp)
    {

    }

    public virtual void DestroyAfterRemove(long timeStamp)
    {

    }

    public virtual void Evolve(int index, long timeStamp, int seed)
    {

    }

    public virtual int GetLevel()
    {
        return -1;
    }

    public virtual void OnRemoveBuildComponentAction(BuildComponent buildComponent, long timeStamp)
    {

    }

    public virtual void OnAddBuildComponentAction(BuildComponentPre buildComponentPre, BuildComponent buildComponent, long timeStamp)
    {

    }

    public virtual void OnDestroyPlantAction(TerrainPlant terrainPlant, object damageDealer, long timeStamp)
    {
    }

    public virtual void AddAIControllerHostileIDs(List<int> aiPlayerIDs)
    {

    }

    public virtual bool CheckIfAIControllerHostile(int aiPlayerID)
    {

        // By default no player counts as hostile, and AddAIControllerHostileIDs ignores its input,
        // so this stays false unless both are overridden.
        return false;
    }

    public virtual void TryMakeImprisonedMemberAction(object imprisonedObject, int aiPlayerIDPrisonerOwnerID)
    {

    }

    /// <summary>
    /// Returns the shared static list itself, not a copy, so a caller that changes it changes it
    /// for every non-overriding controller.
    /// </summary>
    public virtual List<int> GetAIPlayerIDsHostileTo()
    {
        return aiPlayerIdsHostileTo;
    }

    public virtual bool IsPet()
    {
        return false;
    }

}
