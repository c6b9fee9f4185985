/*
 * Keeps a per-creature record of an AI state stored as an int, plus terrain block and build
 * component targets, in a dictionary keyed by the creature. The generic methods box the caller's
 * state through object to and from int, so T must be int or an enum backed by int, or the cast
 * throws InvalidCastException. Reads and writes use the dictionary indexer and throw
 * KeyNotFoundException for a creature without an entry, so callers check HasEntry or add it first.
 * Save writes each record with creature and targets as identity IDs; Load rebuilds them and skips
 * creatures that no longer resolve.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class AICCreatureStateController
{
    public Dictionary<Creature, AICCreatureStateInfo> AICCreatureStateInfos = new Dictionary<Creature, AICCreatureStateInfo>();
    

    public void Load(SaveAICCreatureStateController save)
    {
        foreach(SaveAICCreatureStateInfo aICCreatureStateInfoSave in save.AICCreatureStateInfos)
        {
            AICCreatureStateInfo aICCreatureStateInfo = new AICCreatureStateInfo();
            aICCreatureStateInfo.Load(aICCreatureStateInfoSave);
            if (aICCreatureStateInfo.Creature == null) continue;
            // Load adds without clearing, so loading into a dictionary that already holds one of
            // these creatures throws.
            AICCreatureStateInfos.Add(aICCreatureStateInfo.Creature, aICCreatureStateInfo);
        }

    }

    public SaveAICCreatureStateController Save()
    {
        SaveAICCreatureStateController save = new SaveAICCreatureStateController();
        foreach (KeyValuePair<Creature, AICCreatureStateInfo> kvp in AICCreatureStateInfos)
        {
            save.AICCreatureStateInfos.Add(kvp.Value.Save());
        }

        return save;
    }

    public void AddEntry<T>(Creature creature, T state)
    {
        // Dictionary.Add throws on a creature that already has an entry; use ChangeState to update
        // it.
        AICCreatureStateInfos.Add(creature, new AICCreatureStateInfo() { Creature = creature, State = (int)(object)state });
    }

    public void RemoveEntry(Creature creature)
    {
        AICCreatureStateInfos.Remove(creature);
    }

    public bool HasEntry(Creature creature)
    {
        // The null check is needed because ContainsKey throws ArgumentNullException for a null
        // key.
        if (creature == null) return false;
        return AICCreatureStateInfos.ContainsKey(creature);
    }

    public void ChangeState<T>(Creature creature, T state)
    {
        AICCreatureStateInfos[creature].State = (int)(object)state;
    }

    /// <summary>
    /// Overwrites every entry with the same state, for example to send a whole group into one
    /// state.
    /// </summary>
    public void ChangeAllStates<T>(T state)
    {
        foreach (KeyValuePair<Creature, AICCreatureStateInfo> kvp in AICCreatureStateInfos)
        {
            kvp.Value.State = (int)(object)state;
        }
    }

    public T GetState<T>(Creature creature)
    {
        return (T)(object)AICCreatureStateInfos[creature].State;
    }

    public void SetTerrainBlockTarget(Creature creature, TerrainBlock terrainBlock)
    {
        AICCreatureStateInfos[creature].TerrainBlockTarget = terrainBlock;
    }

    public TerrainBlock GetTerrainBlockTarget(Creature creature)
    {
        return AICCreatureStateInfos[creature].TerrainBlockTarget;
    }

    public void SetTerrainBlockCheck(Creature creature, TerrainBlock terrainBlock)
    {
        AICCreatureStateInfos[creature].TerrainBlockCheck = terrainBlock;
    }

    public TerrainBlock GetTerrainBlockCheck(Creature creature)
    {
        return AICCreatureStateInfos[creature].TerrainBlockCheck;
    }

    public void SetTerrainBlockLeave(Creature creature, TerrainBlock terrainBlock)
    {
        AICCreatureStateInfos[creature].TerrainBlockLeave = terrainBlock;
    }

    public TerrainBlock GetTerrainBlockLeave(Creature creature)
    {
        return AICCreatureStateInfos[creature].TerrainBlockLeave;
    }

    public void SetBuildComponentTarget(Creature creature, BuildComponent buildComponent)
    {
        AICCreatureStateInfos[creature].BuildComponentTarget = buildComponent;
    }

    public BuildComponent GetBuildComponentTarget(Creature creature)
    {
        return AICCreatureStateInfos[creature].BuildComponentTarget;
    }

    /// <summary>
    /// Points target, check and leave at the same block in one call.
    /// </summary>
    public void SetTerrainBlocksAll(Creature creature, TerrainBlock terrainBlock)
    {
        SetTerrainBlockTarget(creature, terrainBlock);
        SetTerrainBlockCheck(creature, terrainBlock);
        SetTerrainBlockLeave(creature, terrainBlock);
    }
}

/// <summary>
/// One creature's record; State is the int form of whatever enum the owning AI uses.
/// </summary>
public class AICCreatureStateInfo
{
    public Creature Creature;
    public int State;
    public TerrainBlock TerrainBlockTarget;
    public TerrainBlock TerrainBlockCheck;
    public TerrainBlock TerrainBlockLeave;
    public BuildComponent BuildComponentTarget;

    public void Load(SaveAICCreatureStateInfo save)
    {
        Creature = NTIdentityManager.GetObjectAs<Creature>(save.CreatureID);
        State = save.State;
        TerrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTarget);
        TerrainBlockCheck = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockCheck);
        TerrainBlockLeave = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockLeave);
        BuildComponentTarget = NTIdentityManager.GetObjectAs<BuildComponent>(save.BuildComponentTarget);
    }

    public SaveAICCreatureStateInfo Save()
    {
        SaveAICCreatureStateInfo save = new SaveAICCreatureStateInfo();
        // Assumes Creature is set; Load only keeps records whose creature resolved.
        save.CreatureID = Creature.NTIdentity.ID;
        save.State = State;
        save.TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockTarget);
        save.TerrainBlockCheck = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockCheck);
        save.TerrainBlockLeave = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockLeave);
        // -1 stands for no build component.
        save.BuildComponentTarget = BuildComponentTarget == null ? -1 : BuildComponentTarget.NTIdentity.ID;
        return save;
    }
}
