/*
 * Base MonoBehaviour for a placed build component. It holds the item definition, network identity,
 * host terrain block, rotation, an NPC progress lock and an optional linked AI controller, and it
 * collects the terrain blocks the placement touched. Lock queries pass through to the
 * TProgressLock, and GetCurrentNpcJob reads the job of whichever Npc holds that lock. The NPC
 * build-site lookup comes in layers: the float overloads call the Vector3 overloads and turn the
 * chosen direction into a Y yaw. The Vector3 overloads walk the recorded job actions in distance
 * order and return the first reachable walkable block, preferring one not covered by a pre-build
 * component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuildComponentBase : MonoBehaviour
{
    /// <summary>
    /// NULL marks a terrain block that is not a connector; CheckIsFoundation relies on that value.
    /// </summary>
    public enum CONNECTOR_TYPE
    {
        NULL,
        FOUNDATION,
        FOUNDATION_TO_WALL,
        WALL_TO_ROOF,
        FURNITURE,
        CRENELATION,
        POWER_CONNECTOR,
        DOOR_FRAME,
        DOOR,
        ROOF,
        WINDOW_FRAME,
        WINDOW,
        CHIMNEY,

        WALL_SLOT,

        POWER_CONNECTOR_WALL_SLOT,

        DEEP_DRILLING,

        FENCE,
        FENCE_DOOR,

        AIR_BLOCK,

        ON_ROOF,

        WALL_DECORATION,

        STAIR_TOP,

        PATH_ONLY,
        ANIMAL_CAGE,

        BATTLEMENT_BLOCK,
    }

    /// <summary>
    /// Each value equals its angle in degrees, so casting gives the angle directly, e.g.
    /// (int)DEG_270 is 270.
    /// </summary>
    public enum ROATATION_TYPE
        {
        DEG_0 = 0,
        DEG_90 = 90,
        DEG_180 = 180,
        DEG_270 = 270,
    }

    public ItemBuildComponent ItemBuildComponent;
    public NTIdentity NTIdentity = new NTIdentity();
    public TerrainBlock TerrainBlock;
    public ROATATION_TYPE RotationType;
    /// <summary>
    /// Shared lock that IsLocked, SetLockedNT and GetLockedObject all go through.
    /// </summary>
    public TProgressLock ProgressLockInNpcProgress = new TProgressLock();
    public AIControllerBase LinkedAIController;

    /// <summary>
    /// Placement results: TerrainBlocksAffected feeds CheckIsFoundation, and
    /// TerrainBlockNpcJobActionsBuild feeds the NPC build-site search.
    /// </summary>
    public TerrainBlockBuildResultInfo TerrainBlockBuildResultInfo = new TerrainBlockBuildResultInfo();
    /// <summary>
    /// The Contains check keeps the affected list free of duplicates, at the cost of a linear scan
    /// per add.
    /// </summary>
    public virtual void AddTerrainBlockAffected(TerrainBlock terrainBlock)
    {
        if (!TerrainBlockBuildResultInfo.TerrainBlocksAffected.Contains(terrainBlock))
        {
            TerrainBlockBuildResultInfo.TerrainBlocksAffected.Add(terrainBlock);
        }
    }
    /// <summary>
    /// Does nothing in the base class; subclasses override it, and the transparent controller calls
    /// it from SetIsFoundation.
    /// </summary>
    public virtual void ResetTransparency()
    {

    }

    public virtual string GetName()
    {
        // The level suffix is added only when a linked AI controller reports a level other than
        // Crafting.CONST_NO_LEVEL. ToHtmlStringRGBA returns eight hex digits without '#', hence
        // the literal "#". The result is the title followed by a color tag wrapping the localized
        // level text.
        if(LinkedAIController != null && LinkedAIController.GetLevel() != Crafting.CONST_NO_LEVEL)
        {
            string colorHex = ColorUtility.ToHtmlStringRGBA(AIPlayerManager.GetAIPlayer(NTIdentity.OwnerID).AIPlayerMaterialContainer.MCs.ColorText);
            return ItemBuildComponent.PSIItem.Title + "<color=#" + colorHex + ">" + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[] { LanguageManager.GetEntry("ui_ingame_bcmain_title_level") + " " + LinkedAIController.GetLevel() }) +  "</color>";
        }
        return ItemBuildComponent.PSIItem.Title;
    }
    public virtual bool IsLocked()
    {
        return ProgressLockInNpcProgress.IsLocked();
    }
    public virtual void SetLockedNT(object referencedObject, bool isLock, int ownerID)
    {
        ProgressLockInNpcProgress.SetLockedNT(referencedObject, isLock, ownerID);
    }
    public virtual object GetLockedObject()
    {
        return ProgressLockInNpcProgress.GetReferencedObject();
    }
    public virtual JobBase GetCurrentNpcJob()
    {
        // The cast gives null for a missing lock object or for one that is not an Npc, so only an
        // Npc holder yields a job.
        if(GetLockedObject() as Npc)
        {
            Npc npc = (Npc)GetLockedObject();
            return npc.NpcJobController.CurrentJob;
        }
        return null;
    }
    /// <summary>
    /// Returns true when there are no affected blocks or none is a connector. Returns false as soon
    /// as any connector block has an inactive block beneath it.
    /// </summary>
    public bool CheckIsFoundation()
    {
        foreach(TerrainBlock tb in TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            CONNECTOR_TYPE connectorType = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(tb);
            if(connectorType != CONNECTOR_TYPE.NULL)
            {
                TerrainBlock tbB = TF.TerrainBlockBottomBlock(tb);
                if (!tbB.IsActive)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Same FireManager query as GetBlockedByFireBlock, differing only in the flag passed (false
    /// here, true there).
    /// </summary>
    public virtual FireBlock IsBlockedByFireBlock()
    {
       return FireManager.GetBuildComponentBlockingFireBlock(this, false);
    }
    public virtual FireBlock GetBlockedByFireBlock()
    {
        return FireManager.GetBuildComponentBlockingFireBlock(this, true);
    }

    /// <summary>
    /// The creature must have a move controller, since its current block and TPNL are read without
    /// a null check; the search then runs through the virtual float overload.
    /// </summary>
    public virtual TerrainBlock GetValidTerrainBlockForNpcBuild(Creature creature, ref float endRotation, Func<TerrainBlock, bool> tfValidFunction = null, HashSet<TerrainNavLevel> invalidTerrainNavLevels = null)
    {
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        return GetValidTerrainBlockForNpcBuild(mc.GetCurrentTerrainBlock(), mc.TPNL, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }
    /// <summary>
    /// Converts the direction vector to a yaw, e.g. (1,0,0) gives 90 and (0,0,1) gives 0. If no
    /// block is found, endRotation is left unchanged and null is returned.
    /// </summary>
    public virtual TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref float endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels = null)
    {
        Vector3 endRot = Vector3.zero;
        TerrainBlock tbValid = GetValidTerrainBlockForNpcBuild(terrainBlockStart, tpnl, ref endRot, tfValidFunction, invalidTerrainNavLevels);
        if (tbValid != null)
        {
            endRotation = Quaternion.LookRotation(endRot, Vector3.up).eulerAngles.y;
            return tbValid;
        }
        return null;
    }
    /// <summary>
    /// Same conversion as above, but over the filter-free search, which subclass overrides of the
    /// filtered search do not replace.
    /// </summary>
    public virtual TerrainBlock GetValidTerrainBlockForNpcBuildBase(TerrainBlock terrainBlockStart, uint tpnl, ref float endRotation, HashSet<TerrainNavLevel> invalidTerrainNavLevels = null)
    {
        Vector3 endRot = Vector3.zero;
        TerrainBlock tbValid = GetValidTerrainBlockForNpcBuildBase(terrainBlockStart, tpnl, ref endRot, invalidTerrainNavLevels);
        if (tbValid != null)
        {
            endRotation = Quaternion.LookRotation(endRot, Vector3.up).eulerAngles.y;
            return tbValid;
        }
        return null;
    }
    public virtual TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        TerrainBlock tb1 = null;
        TerrainBlock uncoveredBlock = null;

        // TDistanceSearch is shared static state, so it is cleared first and then holds only this
        // component's job actions.
        TDistanceSearch.Clear();
        for (int i = 0; i < TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild.Count; i++)
        {
            if(TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild[i].TerrainBlock == null)
            {
                continue;
            }
            // Actions whose stair-top-resolved block has no nav level are never added. The action
            // itself is stored as the member's object so it can be recovered after the search.
            TerrainBlock tb = TF.GetTerrainBlockIfStairTop(TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild[i].TerrainBlock);
            if (tb == null || tb.TerrainNavLevel == null)
            {
                continue;
            }

            TDistanceSearch.Add(TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild[i], tb.TerrainBlockIndex, 0);
        }
        // The loop below walks TDistanceMembers in the order SearchSL leaves them, so the first
        // entry that passes every check wins.
        TDistanceSearch.SearchSL(terrainBlockStart.TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D, false);

        foreach (TDistanceMember tdist in TDistanceSearch.TDistanceMembers)
        {
            TerrainBlocKNpcJobAction tbJob = (TerrainBlocKNpcJobAction)tdist.ReferencedObject;
            if (tbJob == null)
            {
                continue;
            }


            // The block is resolved again because the member stores the job action, not the
            // resolved block.
            TerrainBlock tb = TF.GetTerrainBlockIfStairTop(tbJob.TerrainBlock);
            if (tb == null)
            {
                continue;
            }

            if (!tb.IsWalkable)
            {
                continue;
            }

            if (tfValidFunction != null)
            {
                bool tfValid = tfValidFunction(tb);
                if (!tfValid)
                {
                    continue;
                }
            }

            if (invalidTerrainNavLevels != null)
            {
                TerrainNavLevel highestNavLevel = TerrainNavigationManager.GetHighestTerrainNavLevel(tb.TerrainNavLevel);
                if (highestNavLevel != null && invalidTerrainNavLevels.Contains(highestNavLevel))
                {
                    // We tried that before, NavLevel already invalid.
                    continue;
                }
            }

            // A failed path adds the block's highest nav level to the caller's set, so later
            // candidates on that level, and later calls sharing the set, skip the path query.
            bool isPathValid = TerrainPathManager.IsTerrainPathValidOnly(terrainBlockStart, tb, tpnl);
            if (!isPathValid)
            {
                if (invalidTerrainNavLevels != null)
                {
                    TerrainNavLevel tnl = TerrainNavigationManager.GetHighestTerrainNavLevel(tb.TerrainNavLevel);
                    if (tnl != null)
                    {
                        invalidTerrainNavLevels.Add(tnl);
                    }
                }
                continue;
            }

            // The first reachable candidate is kept with its rotation as a fallback in case every
            // candidate turns out to be covered.
            if (tb1 == null)
            {
                tb1 = tb;
                endRotation = tbJob.EndRotation;
            }

            // A candidate whose top block carries a pre-build component is treated as covered, and
            // the search moves on to the next one.
            BuildComponentPre bcpre = MainManager.TerrainBlockInfoDataBase.IsBlockByAnyBuildComponentPre(TF.TerrainBlockTopBlock(tb));
            if (bcpre != null)
            {
                continue;
            }

            uncoveredBlock = tb;
            // endRotation is overwritten here, so it always matches the returned block, uncoveredBlock or the
            // tb1 fallback.
            endRotation = tbJob.EndRotation;
            break;
        }

        // Returns null when no candidate was reachable at all.
        if (uncoveredBlock != null)
        {
            return uncoveredBlock;
        }
        else
        {
            return tb1;
        }
    }
    /// <summary>
    /// Non-virtual twin of the filtered search without tfValidFunction, so calls from this class
    /// always run this distance search.
    /// </summary>
    public TerrainBlock GetValidTerrainBlockForNpcBuildBase(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        TerrainBlock tb1 = null;
        TerrainBlock uncoveredBlock = null;

        TDistanceSearch.Clear();
        for (int i = 0; i < TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild.Count; i++)
        {
            if (TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild[i].TerrainBlock == null)
            {
                continue;
            }
            TerrainBlock tb = TF.GetTerrainBlockIfStairTop(TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild[i].TerrainBlock);
            if (tb == null || tb.TerrainNavLevel == null)
            {
                continue;
            }

            TDistanceSearch.Add(TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild[i], tb.TerrainBlockIndex, 0);
        }
        // Same shared static search as above; clearing it first is what keeps other components'
        // entries out.
        TDistanceSearch.SearchSL(terrainBlockStart.TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D, false);

        foreach (TDistanceMember tdist in TDistanceSearch.TDistanceMembers)
        {
            TerrainBlocKNpcJobAction tbJob = (TerrainBlocKNpcJobAction)tdist.ReferencedObject;
            if (tbJob == null)
            {
                continue;
            }

            TerrainBlock tb = TF.GetTerrainBlockIfStairTop(tbJob.TerrainBlock);
            if (tb == null)
            {
                continue;
            }

            if (!tb.IsWalkable)
            {
                continue;
            }

            if (invalidTerrainNavLevels != null)
            {
                TerrainNavLevel highestNavLevel = TerrainNavigationManager.GetHighestTerrainNavLevel(tb.TerrainNavLevel);
                if (highestNavLevel != null && invalidTerrainNavLevels.Contains(highestNavLevel))
                {
                    // We tried that before, NavLevel already invalid.
                    continue;
                }
            }

            bool isPathValid = TerrainPathManager.IsTerrainPathValidOnly(terrainBlockStart, tb, tpnl);
            if (!isPathValid)
            {
                if (invalidTerrainNavLevels != null)
                {
                    TerrainNavLevel tnl = TerrainNavigationManager.GetHighestTerrainNavLevel(tb.TerrainNavLevel);
                    if (tnl != null)
                    {
                        invalidTerrainNavLevels.Add(tnl);
                    }
                }
                continue;
            }

            if (tb1 == null)
            {
                tb1 = tb;
                endRotation = tbJob.EndRotation;
            }

            // As in the filtered version, a covered candidate is passed over and only the tb1
            // fallback keeps it.
            BuildComponentPre bcpre = MainManager.TerrainBlockInfoDataBase.IsBlockByAnyBuildComponentPre(TF.TerrainBlockTopBlock(tb));
            if (bcpre != null)
            {
                continue;
            }

            uncoveredBlock = tb;
            endRotation = tbJob.EndRotation;
            break;
        }

        if (uncoveredBlock != null)
        {
            return uncoveredBlock;
        }
        else
        {
            return tb1;
        }
    }
}
