/*
 * Sets up a placed building piece and answers where creatures may stand to use, build or attack
 * it. The caller runs InitBuildComponent first: it links the item data, starts the modules (BCI,
 * BCM, BCR and the status controller) and turns the prefab's terrain-block offsets into real
 * blocks rotated by RotationType. Later it calls InitBuildComponentAfterDict to settle the
 * foundation flag and visibility. The lookup methods read those block lists: some filter and
 * path-check them, some shuffle them, some take the first usable entry. Most other members are
 * virtual hooks that return false or zero, or do nothing, until a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BuildComponent : BuildComponentBase
{
    /// <summary>
    /// Kind of a build message (sent as a byte): a new component placed, or an existing one replaced.
    /// </summary>
    public enum TYPE { BUILDING, REPLACE }
    /// <summary>
    /// Effect kinds a module can report; NULL is the value returned for keys that can't be parsed.
    /// </summary>
    public enum BC_EFFECT_TYPE { NULL, CRAFTSPEED, COOKSPEED, RESEARCHSPEED, POWERGENERATION, BATTERYCAPACITY, SHORTCIRCUITRISK, NON_FUNCTIONAL, NOT_USABLE }
    /// <summary>
    /// Upper-cases the key and parses it as an enum name, so "craftspeed" gives CRAFTSPEED. A null
    /// key, or a name that doesn't match, is caught and gives NULL. Enum.Parse also takes numeric
    /// strings, so "2" gives COOKSPEED.
    /// </summary>
    public static BC_EFFECT_TYPE GetBCEffectTypeOfKey(string key)
    {
        try
        {
            return (BC_EFFECT_TYPE)Enum.Parse(typeof(BC_EFFECT_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return BC_EFFECT_TYPE.NULL;
        }
    }

    /// <summary>
    /// Builds a language key from the lower-cased enum name, e.g. CRAFTSPEED looks up
    /// "ui_ingame_bcmeffecttype_craftspeed".
    /// </summary>
    public static string GetMsgByDamageEffect(BC_EFFECT_TYPE bcEffectType)
    {
        return LanguageManager.GetEntry("ui_ingame_bcmeffecttype_" + bcEffectType.ToString().ToLower());
    }


    public BuildComponentStatusController BuildComponentStatusController { get; set; }
    public TMaterial TMaterial { get; set; }
    [SerializeField] public BuildComponentTransparentConroller BuildComponentTransparentConroller;

    [SerializeField] public BCI BCI;
    public BCM BCM = new BCM();
    public BCR BCR = new BCR();
    public BuildStructure ReferencedBuildStructure;
    public float DistanceCheckSearch;
    public Room ReferencedRoom { get; private set; }

    public enum CONSTRUCTION_MATERIAL { UNDEFINED, WOOD }
    public enum FENCE_MATERIAL { UNDEFINED, WOOD, STONE, BARBEDWIRE }
    public enum WALL_MATERIAL { WOOD, STONE }

    /// <summary>
    /// Same parse-and-fallback pattern as GetBCEffectTypeOfKey: "wood" gives WOOD, and a null or
    /// unknown key gives UNDEFINED.
    /// </summary>
    public static CONSTRUCTION_MATERIAL GetConstructionMaterialOfKey(string key)
    {
        try
        {
            return (CONSTRUCTION_MATERIAL)Enum.Parse(typeof(CONSTRUCTION_MATERIAL), key.ToUpperInvariant());
        }
        catch
        {
            return CONSTRUCTION_MATERIAL.UNDEFINED;
        }
    }
    /// <summary>
    /// Same pattern for fences: "barbedwire" gives BARBEDWIRE, and anything that can't be parsed
    /// gives UNDEFINED.
    /// </summary>
    public static FENCE_MATERIAL GetFenceMaterialOfKey(string key)
    {
        try
        {
            return (FENCE_MATERIAL)Enum.Parse(typeof(FENCE_MATERIAL), key.ToUpperInvariant());
        }
        catch
        {
            return FENCE_MATERIAL.UNDEFINED;
        }
    }

    /// <summary>
    /// Empty hook for subclasses; nothing in this class calls it.
    /// </summary>
    public virtual void InitBuildComponentBefore()
    {
    }
    public void InitBuildComponent(ItemBuildComponent itemBuildComponent, long timeStamp)
    {
        // Set first, because ReInitHealth below reads the saved health through this property.
        this.ItemBuildComponent = itemBuildComponent;
        BCI.Init(this);

        // A status controller is optional; when it is missing, health setup is skipped and
        // DestroyBuildComponent skips its flag too.
        BuildComponentStatusController = GetComponent<BuildComponentStatusController>();
        TMaterial = GetComponent<TMaterial>();

        if (BuildComponentStatusController != null)
        {
            BuildComponentStatusController.Init(this, 0);
            // Init starts the health from 0, then this call restores the health stored in the
            // item's build status.
            BuildComponentStatusController.ReInitHealth(ItemBuildComponent.PSIBuildStatus.Health);
        }
        BCM.Init(this);

        // Repair state starts from the stored repair-invalid time, measured against the given time
        // stamp.
        BCR.Init(this, itemBuildComponent.PSIBuildRepairInfo.RepairInvalidTime, timeStamp);

        //InitBuildComponent TBBRI
        BuildComponentPre BC_Pre = itemBuildComponent.PSIBuildGeneral.PrefabBuildComponentPre.GetComponent<BuildComponentPre>();
        // The block and direction lists are read in pairs, and the loop stops at the shorter list.
        // Each offset is rotated by RotationType and added to this component's own block index to
        // reach a neighbouring block. The result is not null-checked, so a null block can enter
        // the Build list; the getters below skip those entries.
        for (int i = 0; i < BC_Pre.TerrainBlockBuildInfo.TerrainBlocksNpcBuild.Count && i < BC_Pre.TerrainBlockBuildInfo.TerrainDirectionNpcBuild.Count; i++)
        {
            TerrainBlock tb = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(BC_Pre.TerrainBlockBuildInfo.TerrainBlocksNpcBuild[i], RotationType) + TerrainBlock.TerrainBlockIndex);
            // The stand direction is rotated along with the block, so a worker turned to face the
            // piece still faces it after the piece is rotated.
            Vector3 targetRotation = BuildingManager.GetRotatetTerrainBlockIndex(BC_Pre.TerrainBlockBuildInfo.TerrainDirectionNpcBuild[i], RotationType);
            TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild.Add(new TerrainBlocKNpcJobAction
            {
                TerrainBlock = tb,
                EndRotation = targetRotation,
            });
        }
        // Fills the "Do" list, the places where creatures use the finished piece. Pairing and null
        // handling are the same as for the Build list above.
        for (int i = 0; i < BC_Pre.TerrainBlockBuildInfo.TerrainBlocksNpcJob.Count && i < BC_Pre.TerrainBlockBuildInfo.TerrainDirectionNpcJob.Count; i++)
        {
            TerrainBlock tb = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(BC_Pre.TerrainBlockBuildInfo.TerrainBlocksNpcJob[i], RotationType) + TerrainBlock.TerrainBlockIndex);
            Vector3 targetRotation = BuildingManager.GetRotatetTerrainBlockPosition(BC_Pre.TerrainBlockBuildInfo.TerrainDirectionNpcJob[i], RotationType);
            TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo.Add(new TerrainBlocKNpcJobAction
            {
                TerrainBlock = tb,
                EndRotation = targetRotation,
            });
        }
        // Connector blocks are added without a null check.
        for (int i = 0; i < BC_Pre.TerrainBlockBuildInfo.TerrainBlockConnectorInfos.Count; i++)
        {
            TerrainBlock tb = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(BC_Pre.TerrainBlockBuildInfo.TerrainBlockConnectorInfos[i].TerrainBlockConnectorIndex, RotationType) + TerrainBlock.TerrainBlockIndex);
            TerrainBlockBuildResultInfo.TerrainBlockStairConnector.Add(tb);
        }
        // Unlike the other lists, Special0 leaves out offsets that land on no block.
        for (int i = 0; i < BC_Pre.TerrainBlockBuildInfo.TerrainBlocksSpecial0.Count; i++)
        {
            TerrainBlock tb = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(BC_Pre.TerrainBlockBuildInfo.TerrainBlocksSpecial0[i], RotationType) + TerrainBlock.TerrainBlockIndex);
            if (tb == null) continue;
            TerrainBlockBuildResultInfo.TerrainBlocksSpecial0.Add(tb);
        }

        // The material-manager setup runs before Init, so Init works with whatever materials it
        // provided.
        BuildComponentTransparentConroller.TryInitFromMaterialManager(this);
        BuildComponentTransparentConroller.Init(this, gameObject, TerrainBlock, false);
    }
    public void InitBuildComponentAfterDict()
    {
        // Whether this piece counts as a foundation is set before ResetTransparency, which applies
        // the visibility rules.
        BuildComponentTransparentConroller.SetIsFoundation(CheckIsFoundation());

        ResetTransparency();
    }

    /// <summary>
    /// The virtual blocker checks that follow all default to false, or to zero for the explosion
    /// value; subclasses override them to block jobs, moving, repair or destruction.
    /// </summary>
    public virtual bool IsDestroyJobControllerBlocked()
    {
        return false;
    }

    public virtual bool IsMoveComponentBlocked()
    {
        return false;
    }


    public virtual bool IsDestroyStatusControllerBlocked()
    {
        return false;
    }

    public virtual bool IsRepairBlocked()
    {
        return false;
    }

    public virtual bool IsTooHotForDestroyJob()
    {
        return false;
    }

    public virtual int GetExplosionPowerValue()
    {
        return 0;
    }


    /// <summary>
    /// Swaps in the burned material; SetMaterialNormal brings back the saved materials.
    /// </summary>
    public virtual void SetMaterialBurned(Material mB)
    {
        BuildComponentTransparentConroller.ReInitNewMaterials(mB);
    }
    public virtual void SetMaterialNormal()
    {
        BuildComponentTransparentConroller.ReInitMaterialsNormalSaved();
    }

    /// <summary>
    /// Re-checks the foundation flag after a furniture block is taken away, since that can change
    /// whether this piece counts as one.
    /// </summary>
    public virtual void RecreateFromRemoveTerrainBlockFurniture()
    {
        BuildComponentTransparentConroller.SetIsFoundation(CheckIsFoundation());
    }

    public virtual void SetReferencedRoom(Room room, long timeStamp)
    {
        ReferencedRoom = room;
    }

    /// <summary>
    /// Clears the room no matter which room is passed in.
    /// </summary>
    public virtual void SetReferencedRoomNull(Room room, long timeStamp)
    {
        ReferencedRoom = null;
    }

    public bool IsInUse;
    public virtual void SetInUseColonist(bool isInUse, long timeStamp)
    {
        // The flag is stored here and also passed to BCM, so its modules can react to colonist
        // use.
        IsInUse = isInUse;
        BCM.TrySetIsInUseColonist(isInUse, timeStamp);
    }

    public virtual void OnForbidChangeAction(BCMForbidController bcm, long timeStamp)
    {

    }

    public virtual void OnBCMFuelChangeAction(BCMFuelController bcm)
    {
    }

    public virtual void OnBCMFuelRodChangeAction(BCMFuelRodController bcm, ItemUnitResource itemUnit, bool isClear, long timeStamp)
    {

    }

    /// <summary>
    /// When power changes, the owner's global defence state is checked again for this component.
    /// </summary>
    public virtual void OnBCMPowerChangeAction(long timeStamp)
    {
        MoodFunctions.CheckGlobalDefenceBuildComponents(NTIdentity.OwnerID, this, false);
    }
    public virtual void OnBCMEffectRepairChangeAction(long timeStamp)
    {

    }

    public virtual void OnAddItem(ItemUnitResource itemUnit)
    {
    }

    public virtual void OnRemoveItem(ItemUnitResource itemUnit, long timeStamp)
    {
    }

    /// <summary>
    /// Default allows the use; an override that returns false declines it.
    /// </summary>
    public virtual bool OnSetInColonistItemUseActionFromBCM(BCMEffectBase b)
    {
        return true;
    }

    /// <summary>
    /// Foundations are skipped, and so are pieces that remove neither grass nor plants. Each
    /// affected block is handled through its bottom block. Removing clears grass and plants as
    /// flagged, but adding only restores grass: plants are not put back.
    /// </summary>
    public void MakeTerrainPlantsAction(bool add)
    {
        if (this is BuildComponentFoundation)
            return;

        if (!ItemBuildComponent.PSIBuildBlockInfo.IsRemovingPlants && !ItemBuildComponent.PSIBuildBlockInfo.IsRemovingGrass)
            return;

        foreach (TerrainBlock t in TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            TerrainBlock tForGrassCheck = TF.TerrainBlockBottomBlock(t);
            if (!add)
            {
                if (ItemBuildComponent.PSIBuildBlockInfo.IsRemovingGrass)
                    TerrainGrassManager.TryRemoveTerrainGrassBuildComponent(tForGrassCheck);
                if (ItemBuildComponent.PSIBuildBlockInfo.IsRemovingPlants)
                    TerrainPlantManager.TryRemoveTerrainPlantBuildComponent(tForGrassCheck);
            }
            else
            {
                if (ItemBuildComponent.PSIBuildBlockInfo.IsRemovingGrass)
                    TerrainGrassManager.TryAddTerrainGrassBuildComponent(tForGrassCheck);
            }
        }
    }

    /// <summary>
    /// Flags the status controller as destroyed last, after the modules and the player registry are
    /// torn down; the flag is skipped when no status controller exists, which InitBuildComponent
    /// allows.
    /// </summary>
    public virtual void DestroyBuildComponent(long timeStamp)
    {
        BCI.DestroyBCI();
        BCM.DestroyBCM();
        PlayerBuildComponentController.TryDestroyBuildComponent(this);
        if (BuildComponentStatusController != null)
            BuildComponentStatusController.IsDestroyed = true;
    }
    /// <summary>
    /// Range-checked lookup into the Do list with no path check. Out of range, it returns null and
    /// leaves endRotation as it was. Otherwise the stand direction becomes a yaw, so (1,0,0) gives
    /// 90 and (0,0,1) gives 0.
    /// </summary>
    public TerrainBlock GetValidTerrainBlockForNpcJobActionDoAtIndexNOPATHCHECK(int index, ref float endRotation)
    {
        if (index < 0 || index >= TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo.Count)
            return null;

        endRotation = Quaternion.LookRotation(TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[index].EndRotation, Vector3.up).eulerAngles.y;
        return TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[index].TerrainBlock;
    }
    /// <summary>
    /// Float wrapper over the path-checked overload. endRotation only changes when a block is
    /// found.
    /// </summary>
    public TerrainBlock GetValidTerrainBlockForNpcJobActionDoAtIndex(MoveController moveController, int index, ref float endRotation)
    {
        Vector3 endRotationVector = Vector3.zero;
        TerrainBlock tb = GetValidTerrainBlockForNpcJobActionDoAtIndex(moveController, index, ref endRotationVector);
        if (tb != null)
        {
            endRotation = Quaternion.LookRotation(endRotationVector, Vector3.up).eulerAngles.y;
            return tb;
        }
        return null;
    }
    /// <summary>
    /// endRotation is zeroed first, so a caller sees a zero vector on failure. The entry counts
    /// only if a path exists from the mover's current block, using its TPNL.
    /// </summary>
    public virtual TerrainBlock GetValidTerrainBlockForNpcJobActionDoAtIndex(MoveController moveController, int index, ref Vector3 endRotation)
    {
        endRotation = Vector3.zero;
        if (index < 0 || index >= TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo.Count)
            return null;

        TerrainBlocKNpcJobAction t = TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[index];
        if (!TerrainPathManager.IsTerrainPathValidOnly(moveController.GetCurrentTerrainBlock(), t.TerrainBlock, moveController.TPNL))
            return null;


        endRotation = t.EndRotation;
        return t.TerrainBlock;
    }
    /// <summary>
    /// Same search as the overloads below, with the direction thrown away.
    /// </summary>
    public TerrainBlock GetValidTerrainBlockForNpcJobActionDo(MoveController moveController)
    {
        Vector3 endRotation = Vector3.zero;
        TerrainBlock tb = GetValidTerrainBlockForNpcJobActionDo(moveController, ref endRotation);
        return tb;
    }

    public TerrainBlock GetValidTerrainBlockForNpcJobActionDo(Npc npc, ref Vector3 endRotation)
    {
        return GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRotation);
    }
    public TerrainBlock GetValidTerrainBlockForNpcJobActionDo(MoveController moveController, ref float endRotation)
    {
        Vector3 endRotationVector = Vector3.zero;
        TerrainBlock tb = GetValidTerrainBlockForNpcJobActionDo(moveController, ref endRotationVector);
        if (tb != null)
        {
            endRotation = Quaternion.LookRotation(endRotationVector, Vector3.up).eulerAngles.y;
            return tb;
        }
        return null;
    }

    /// <summary>
    /// Clears the search and adds only Do entries whose block exists and has a nav level. It then
    /// searches from the mover's position in 3D and walks the results in order, returning the first
    /// one reachable by path. It returns null when nothing is reachable.
    /// </summary>
    public virtual TerrainBlock GetValidTerrainBlockForNpcJobActionDo(MoveController moveController, ref Vector3 endRotation)
    {
        endRotation = Vector3.zero;
        TDistanceSearch.Clear();
        foreach (TerrainBlocKNpcJobAction t in TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo)
        {
            if (t.TerrainBlock == null || t.TerrainBlock.TerrainNavLevel == null) continue;
            TDistanceSearch.Add(t, TF.GetTerrainBlockGlobalPosition(t.TerrainBlock));
        }
        List<TDistanceMember> ls = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(moveController.GetCurrentTerrainBlock()), TDistanceSearch.MODE.SEARCH_3D, false);

        foreach (TDistanceMember t in ls)
        {
            TerrainBlocKNpcJobAction tb = (TerrainBlocKNpcJobAction)t.ReferencedObject;

            if (!TerrainPathManager.IsTerrainPathValidOnly(moveController.GetCurrentTerrainBlock(), tb.TerrainBlock, moveController.TPNL))
                continue;

            endRotation = tb.EndRotation;
            return tb.TerrainBlock;
        }
        return null;
    }
    /// <summary>
    /// First usable Do block, with no path or distance check.
    /// </summary>
    public virtual TerrainBlock GetFirstTerrainBlockForNpcActionDo()
    {
        foreach (TerrainBlocKNpcJobAction t in TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo)
        {
            if (t.TerrainBlock == null || t.TerrainBlock.TerrainNavLevel == null) continue;
            return t.TerrainBlock;
        }
        return null;
    }

    /// <summary>
    /// Shared buffer for both random lookups. The list they return is this same instance, so the
    /// next call to either one overwrites what a caller is holding.
    /// </summary>
    List<TerrainBlock> terrainBlocksSearch = new List<TerrainBlock>();


    /// <summary>
    /// Shuffled usable Do blocks; a caller can try them in turn.
    /// </summary>
    public virtual List<TerrainBlock> GetRandomTerrainBlocksForNpcActionDo()
    {
        terrainBlocksSearch.Clear();
        foreach (TerrainBlocKNpcJobAction t in TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo)
        {
            if (t.TerrainBlock == null || t.TerrainBlock.TerrainNavLevel == null) continue;
            terrainBlocksSearch.Add(t.TerrainBlock);
        }
        TRandom.ShuffleListRandom(terrainBlocksSearch);
        return terrainBlocksSearch;
    }
    
    /// <summary>
    /// Random pick from the Build list; null when no usable block exists.
    /// </summary>
    public virtual TerrainBlock GetRandomTerrainBlockForNpcActionAttack()
    {
        List<TerrainBlock> li =GetRandomTerrainBlocksForNpcActionAttack();
        if (li.Count == 0)
            return null;
        return li[0];
    }

    /// <summary>
    /// Attack spots come from the Build list, not the Do list, using the same null and nav-level
    /// filter.
    /// </summary>
    public virtual List<TerrainBlock> GetRandomTerrainBlocksForNpcActionAttack()
    {
        terrainBlocksSearch.Clear();
        foreach (TerrainBlocKNpcJobAction t in TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild)
        {
            if (t.TerrainBlock == null || t.TerrainBlock.TerrainNavLevel == null) continue;
            terrainBlocksSearch.Add(t.TerrainBlock);
        }
        TRandom.ShuffleListRandom(terrainBlocksSearch);
        return terrainBlocksSearch;
    }

    /// <summary>
    /// After the controller resets, BCI and BCM copy its visibility so their parts show or hide
    /// with the piece.
    /// </summary>
    public override void ResetTransparency()
    {
        BuildComponentTransparentConroller.ResetTransparency();
        BCI.SetVisible(BuildComponentTransparentConroller.IsVisible);
        BCM.SetVisible(BuildComponentTransparentConroller.IsVisible);
    }


    /// <summary>
    /// Attackers reuse the Build-list search through the creature's move controller, with an
    /// optional extra filter.
    /// </summary>
    public virtual TerrainBlock GetValidTerrainBlockForAttack(Creature creature, ref float endRotation, Func<TerrainBlock, bool> tfValidFunction)
    {
        return GetValidTerrainBlockForNpcJobActionBuild(Creature.TryGetMoveControllerOfCreature(creature), ref endRotation, tfValidFunction);
    }
    public virtual TerrainBlock GetValidTerrainBlockForNpcJobActionBuild(Npc npc, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction = null)
    {
        return GetValidTerrainBlockForNpcJobActionBuild(npc.NpcMoveController, ref endRotation, tfValidFunction);
    }
    public virtual TerrainBlock GetValidTerrainBlockForNpcJobActionBuild(MoveController moveController, ref float endRotation, Func<TerrainBlock, bool> tfValidFunction = null)
    {
        Vector3 endRotationVector = Vector3.zero;
        TerrainBlock tb = GetValidTerrainBlockForNpcJobActionBuild(moveController, ref endRotationVector, tfValidFunction);
        if (tb != null)
        {
            endRotation = Quaternion.LookRotation(endRotationVector, Vector3.up).eulerAngles.y;
            return tb;
        }
        return null;
    }

    /// <summary>
    /// Skips entries that are null or have no nav level, spots where another creature's path ends,
    /// blocks already taken by a squad NPC job, and blocks the optional predicate rejects. It then
    /// searches from the mover's position and returns the first spot in the results that has a
    /// valid path.
    /// </summary>
    public virtual TerrainBlock GetValidTerrainBlockForNpcJobActionBuild(MoveController moveController, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction = null)
    {
        endRotation = Vector3.zero;
        TDistanceSearch.Clear();
        foreach (TerrainBlocKNpcJobAction t in TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild)
        {
            if (t.TerrainBlock == null || t.TerrainBlock.TerrainNavLevel == null || AIPathManager.IsTerrainPathEndusedNotMySelf(moveController.Creature, t.TerrainBlock) || AISquadManager.IsTerrainBlockUsedNpcJob(t.TerrainBlock) || (tfValidFunction != null && !tfValidFunction(t.TerrainBlock))) continue;

            TDistanceSearch.Add(t, TF.GetTerrainBlockGlobalPosition(t.TerrainBlock));
        }
        List<TDistanceMember> ls = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(moveController.GetCurrentTerrainBlock()), TDistanceSearch.MODE.SEARCH_3D, false);

        foreach (TDistanceMember t in ls)
        {
            TerrainBlocKNpcJobAction tb = (TerrainBlocKNpcJobAction)t.ReferencedObject;

            if (!TerrainPathManager.IsTerrainPathValidOnly(moveController.GetCurrentTerrainBlock(), tb.TerrainBlock, moveController.TPNL))
                continue;

            endRotation = tb.EndRotation;
            return tb.TerrainBlock;
        }
        return null;
    }

    /// <summary>
    /// Items spawn on the first usable Do block; if there is none, they spawn on the component's
    /// own block.
    /// </summary>
    public virtual TerrainBlock GetTerrainBlockItemSpawn()
    {
        foreach (TerrainBlocKNpcJobAction t in TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo)
        {
            if (t.TerrainBlock != null && t.TerrainBlock.TerrainNavLevel != null) return t.TerrainBlock;
        }
        return TerrainBlock;
    }

    /// <summary>
    /// Speed changes are passed to the modules through BCM.
    /// </summary>
    public virtual void SetAllSpeeds(float speedModifier)
    {
        BCM.SetBCMEffectSpeeds(speedModifier);
    }


    /// <summary>
    /// No defence contribution unless a subclass overrides this.
    /// </summary>
    public virtual float GetGlobalDefenceFactor()
    {
        return 0f;
    }

    public virtual void NTSetStateServer()
    {

    }

    /// <summary>
    /// Default false; a subclass overrides this to report that its state needs updating.
    /// </summary>
    public virtual bool IsStateUpdateRequired()
    {
        return false;
    }
}
