/*
 * Coordinates building, material replacement, repair and destruction of building components and
 * terrain objects, running each step on the server and replaying it on clients from a network
 * message. Server entry points roll for a construction failure, apply the change locally, then
 * send a message with identity IDs, the game time and the server's next identity ID, so the client
 * can resolve the same objects and hand out matching IDs while replaying. The Destroy entry points
 * all funnel into one pass: they fill the shared once lists and mode fields, then
 * DestroyFromOnceLists runs DestroyStructure to spread the removal to dependent blocks,
 * components, jobs, plants and item drops, followed by DestroyStructurePost, mesh and AI updates
 * and finally SendNTSToClients. All lists and mode fields are static and shared, so a pass has to
 * finish before another begins, and each mode set by an entry point is put back to its default
 * afterwards.
 */
using System.Collections.Generic;

public static class BuildStructureManager
{
    /// <summary>
    /// Game time used by every destroy call in a pass. The server sets it at the start of
    /// DestroyFromOnceLists and a client sets it from the received message just before replaying,
    /// so both sides stamp the same value.
    /// </summary>
    private static long TIMESTAMP = 0;
    /// <summary>
    /// Server identity ID counter captured at the start of a destroy pass and sent as
    /// NTIdentiyIDInitCLIENT; clients load it with SetNTIdentityID_CLIENT before replaying, so
    /// objects created during the pass get the same IDs on both sides.
    /// </summary>
    private static int NTIDENTITYINDEX = 0;
    //
    private static DESTROYMODE DESTROY_MODE = DESTROYMODE.NORMAL;
    /// <summary>
    /// Selects how DestroyStructureAfter removes plants: BURN_PLANTS hands them all to
    /// NTBurnPlants, DEFAULT destroys them one by one. Also sent as Type in the N message.
    /// </summary>
    private static TYPENORMAL TYPE_NORMAL = TYPENORMAL.DEFAULT;
    /// <summary>
    /// DESTROY_BC makes DestroyStructure drop part of each target component's build materials; it
    /// is sent as Type in the S message so the client replays the same drop.
    /// </summary>
    private static TYPESKILL TYPE_SKILL = TYPESKILL.DEFAULT;
    /// <summary>
    /// Forwarded unchanged in the explosion message and reset to true after each explosion pass.
    /// </summary>
    private static bool IS_SPAWN_EXPLOSION = true;
    
    //public
    public static NTS_NpcSkillSyncInfo NTS_NPC_SKILL_SYNC_INFO;
    /// <summary>
    /// Owner given to materials dropped by an NPC destroy job and written to the component's
    /// DestroyOwnerIDSpecial; it is -2 whenever no such job is being run or replayed.
    /// </summary>
    public static int NPC_NEW_OWNER_ID = -2;

    //lists tmp
    private static List<BuildComponent> buildComponentsBuild = new List<BuildComponent>();
    /// <summary>
    /// Built components that were the source of a move completed by this build; they are destroyed
    /// only after the build message has been sent.
    /// </summary>
    private static List<BuildComponent> buildComponentsToDestroyMove = new List<BuildComponent>();
    /// <summary>
    /// Blocks holding a zone slot whose zone tile a new build should remove, filled in
    /// CheckDestructionAfterBuild.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksCreateBuildComponentCheckZone = new List<TerrainBlock>();
    /// <summary>
    /// Jobs to remove after a build or a replace. Filled through AddTerrainJobToDestroyBuild and by
    /// the replace steps; the replace steps clear it first, so earlier queued jobs are dropped
    /// there.
    /// </summary>
    private static List<TerrainJobBase> terrainJobsToDestroyBuild = new List<TerrainJobBase>();
    /// <summary>
    /// Plants queued through AddTerrainPlantToDestroyBuild; they are destroyed in the next
    /// CheckDestructionAfterBuild.
    /// </summary>
    private static List<TerrainPlant> terrainPlantsToDestroyBuild = new List<TerrainPlant>();
    /// <summary>
    /// Containers handed to the item respawn after a replace; cleared at the start of each replace
    /// step.
    /// </summary>
    private static List<ItemContainer> itemContainersReplaceBuild = new List<ItemContainer>();


 
    //once lists
    private static List<TerrainBlock> onceListTerrainBlock = new List<TerrainBlock>();
    /// <summary>
    /// The once lists hold only the direct targets of one destroy pass. They are what gets sent to
    /// clients, while everything found by the cascade lands in the work lists further down.
    /// </summary>
    private static List<BuildComponentBase> onceListBuildComponentsBase = new List<BuildComponentBase>();
    private static List<TerrainTree> onceListTerrainTrees = new List<TerrainTree>();
    private static List<TerrainRock> onceListTerrainRocks = new List<TerrainRock>();
    private static List<TerrainPlant> onceListTerrainPlants = new List<TerrainPlant>();
    private static List<TerrainJobBase> onceListTerrainJobs = new List<TerrainJobBase>();
    private static List<TerrainBlock> onceListTerrainZones = new List<TerrainBlock>();
    /// <summary>
    /// NPC whose job started the current destroy pass; while it is set SendNTSToClients sends the S
    /// message, and afterwards it is removed from the job finish controller.
    /// </summary>
    private static Npc NPC_DOING_JOB = null;
    /// <summary>
    /// Sound played for the NPC of the current pass and sent in the S message; NULL plays nothing.
    /// </summary>
    public static NpcEffectController.TYPE NPC_SOUND_TYPE = NpcEffectController.TYPE.NULL;

    //workinlists
    private static List<TerrainBlock> terrainBlocksDestroyed = new List<TerrainBlock>();
    /// <summary>
    /// Components destroyed without construction handling. The cascade checks append here while
    /// this list is walked by index, so components added late are still processed in the same pass.
    /// </summary>
    private static List<BuildComponentBase> buildComponentsDestroyedNormal = new List<BuildComponentBase>();
    /// <summary>
    /// Construction floors and walls are removed through BuildConstructionManager first, which can
    /// report further components that depend on them.
    /// </summary>
    private static List<BuildComponentBase> buildComponentsDestroyedConstructionFloor = new List<BuildComponentBase>();
    private static List<BuildComponentBase> buildComponentsDestroyedConstructionWalls = new List<BuildComponentBase>();
    /// <summary>
    /// Components that BuildConstructionManager reports as losing their support when a terrain
    /// block is removed.
    /// </summary>
    private static List<BuildComponentBase> buildComponentsDestroyedMineBlock = new List<BuildComponentBase>();
    /// <summary>
    /// Blocks whose zone tile should go; entries that still have a nav level are dropped in
    /// DestroyStructureAfter before the tiles are removed.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksDestroyedTerrainZones = new List<TerrainBlock>();
    private static List<TerrainTree> terrainTreesToDestroy = new List<TerrainTree>();
    private static List<TerrainPlant> terrainPlantsToDestroy = new List<TerrainPlant>();
    private static List<TerrainRock> terrainRocksToDestroy = new List<TerrainRock>();
    private static List<TerrainJobBase> terrainJobsToDestroy = new List<TerrainJobBase>();
    /// <summary>
    /// Containers to respawn after a pass; entries on blocks that still have a nav level are
    /// dropped before respawning.
    /// </summary>
    private static List<ItemContainer> itemContainersRespawn = new List<ItemContainer>();
    /// <summary>
    /// Item drops collected through AddItemUnitSpawn and handed to ItemCreator at the end of a
    /// destroy or replace step; cleared at the start of each.
    /// </summary>
    private static List<ItemUnitDestroySpawn> itemUnitsSpawn = new List<ItemUnitDestroySpawn>();
    /// <summary>
    /// Collects the components that BuildConstructionManager.RemoveBuildComponent also takes down,
    /// so each is removed only once.
    /// </summary>
    private static List<BuildComponentBase> bss = new List<BuildComponentBase>();
    /// <summary>
    /// Both counters feed only the debug log written at the end of a pass.
    /// </summary>
    private static int buildComponentsPreDestroyedCount = 0;
    private static int buildComponentsDestroyedCount = 0;
    /// <summary>
    /// Reused result list of GetPSIItemUnitsIfDestroy.
    /// </summary>
    private static List<PSIItemUnit> psiItemUnitsDestroy = new List<PSIItemUnit>();


    public static void Init()
    {
    }
    public static void Load()
    {

    }

    /// <summary>
    /// Returns false when a creature stands on any block the pending component will occupy.
    /// Foundations and on-wall components skip the check by exact type match. Blocks are walked in
    /// order and NPCs before animals, so the first blocking creature decides; an empty block list
    /// returns true.
    /// </summary>
    public static bool IsBuildBuildComponentValid(BuildComponentPre bc)
    {
        if (bc.GetType() == typeof(BuildComponentPreFoundation) || bc.GetType() == typeof(BuildComponentPreOnWall))
        {
            return true;
        }
        //check for creatures blocking..
        foreach (TerrainBlock tb in bc.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            foreach (Npc npc in NpcManager.Npcs)
            {
                BUILDBLOCKTYPE buildBlockType = CheckCreatureBlockingBuildComponentPre(npc, tb);
                if (buildBlockType != BUILDBLOCKTYPE.NULL)
                {
                    if (buildBlockType == BUILDBLOCKTYPE.SEND_AWAY)
                    {
                        // A creature whose path ends in this column is sent elsewhere; the build
                        // is still refused on this call and can pass on a later check.
                        TryCreateJobGoAwayBuildComponentPre(npc);
                    }
                    return false;
                }
            }
            foreach (Animal animal in NpcManager.Animals)
            {
                BUILDBLOCKTYPE buildBlockType = CheckCreatureBlockingBuildComponentPre(animal, tb);
                if (buildBlockType != BUILDBLOCKTYPE.NULL)
                {
                    if (buildBlockType == BUILDBLOCKTYPE.SEND_AWAY)
                    {
                        TryCreateJobGoAwayBuildComponentPre(animal);
                    }
                    return false;
                }
            }
        }


        return true;
    }
    /// <summary>
    /// Picks another terrain block reachable from the creature's current block and issues a go-to
    /// job to it, in WATCH mode when the creature is in combat and NORMAL mode otherwise. The job
    /// is sent through the network job manager only when the job select info is valid.
    /// </summary>
    private static void TryCreateJobGoAwayBuildComponentPre(Creature creature)
    {
        CreatureCombatController combatController = Creature.TryGetCombatControllerOfCreature(creature);
        MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
        TerrainBlock targetTB = null;
        //get a blockaway
        AIPathManager.SearchNewTargetTerrainPath(moveController.GetCurrentTerrainBlock(), ref targetTB, moveController.TPNL, 5);
        if (targetTB == null || targetTB == moveController.GetCurrentTerrainBlock())
        {
            Log.Writeln("Cannot send NpcAway");
        }
        JobSelectInfo jobSelect = CreatureJobGoToTerrainBlock.CreateJobSelectInfo(creature, targetTB, combatController.IsInCombatState ? CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH : CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL, (byte)CreatureJobGoToTerrainBlock.JOBTYPE_NPC.DEFAULT, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);
        if (!jobSelect.IsInvalid())
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelect.NTS, false);
        }
    }


    /// <summary>
    /// Classifies one creature against one block. Only blocks in the creature's own x,z column
    /// count, and only the creature's block and the two above it, so a creature at height y blocks
    /// targets at y, y+1 and y+2. A blocking creature with no recorded path target waits; one whose
    /// last path target lies in the same column as the block is sent away; every other blocking
    /// case waits.
    /// </summary>
    private static BUILDBLOCKTYPE CheckCreatureBlockingBuildComponentPre(Creature creature, TerrainBlock terrainBlock)
    {
        MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);

        TerrainBlock tbCreature = moveController.GetCurrentTerrainBlock();
        // Example: a creature at index (4, 10, 7) and a target at (4, 11, 7) pass this column
        // test; a target at (5, 11, 7) returns NULL at once.
        if(tbCreature.TerrainBlockIndex.x != terrainBlock.TerrainBlockIndex.x || tbCreature.TerrainBlockIndex.z != terrainBlock.TerrainBlockIndex.z)
        {
            return BUILDBLOCKTYPE.NULL;
        }

        TerrainBlock tbCreatureTop01 = TF.TerrainBlockTopBlock(tbCreature);
        TerrainBlock tbCreatureTop02 = TF.TerrainBlockTopBlock(tbCreatureTop01);
        if (tbCreature == terrainBlock || tbCreatureTop01 == terrainBlock || tbCreatureTop02 == terrainBlock)
        {
            CreatureJobController cjc = Creature.TryGetCreatureJobController(creature);

            if (cjc.CurrentJob != null
                && cjc.CurrentJob.TerrainPathNavigator != null
                )
            {
                if(cjc.CurrentJob.TerrainPathNavigator.LastTerrainBlockTargetAIPath == null)
                {
                    return BUILDBLOCKTYPE.WAIT;
                }
                
                else if (cjc.CurrentJob.TerrainPathNavigator.LastTerrainBlockTargetAIPath.TerrainBlockIndex.x == terrainBlock.TerrainBlockIndex.x
                && cjc.CurrentJob.TerrainPathNavigator.LastTerrainBlockTargetAIPath.TerrainBlockIndex.z == terrainBlock.TerrainBlockIndex.z)
                {
                    return BUILDBLOCKTYPE.SEND_AWAY;
                }
            }
            return BUILDBLOCKTYPE.WAIT;
        }

        return BUILDBLOCKTYPE.NULL;
    }

    /// <summary>
    /// Server entry for a material replace. The attempt fails when a uniform value in [0,1) is
    /// below the job's final fail value, which already includes the NPC's construction fail factor;
    /// with a fail value of 0.2, a roll of 0.15 fails and 0.5 succeeds. NPCs hostile to the main
    /// owner never fail. Returns false only when the attempt failed and the jobs were reset.
    /// </summary>
    public static bool TryReplaceBuildComponentsServer(TerrainJobReplaceBuildComponent terrainJobIndicator, List<TerrainJobReplaceBuildComponent> terrainJobs, Npc npc)
    {
        float factor = NpcAttributeManager.GetNpcConstructionFailFactor(npc, terrainJobIndicator.ItemBuildComponentReplace.PSIBuildFailInfo);
        if (UnityEngine.Random.Range(0f, 1f) < terrainJobIndicator.NTProgressFailController.GetFinalFailValueServer(terrainJobIndicator.NTProgressController, factor))
        {
            if (!AIF.IsAIControllerHostileToAIPlayerID(npc, NTSettings.MAIN_OWNER_ID))
            {
                ReplaceBuildComponentFailServer(terrainJobs, npc, factor);
                return false;
            }
        }

        ReplaceBuildComponentServer(terrainJobs, npc);
        return true;
    }
    /// <summary>
    /// Performs a replace on the server and mirrors it to clients. Each job's component receives
    /// its new material and the job is destroyed afterwards; the message carries the job IDs in
    /// list order, the starting identity ID and the skill gains, and is sent before the jobs are
    /// destroyed and items spawned, the same order the client follows.
    /// </summary>
    private static void ReplaceBuildComponentServer(List<TerrainJobReplaceBuildComponent> terrainJobs, Npc npc)
    {
        // Start from empty shared lists so only this replace's jobs, drops and containers are
        // handled.
        terrainJobsToDestroyBuild.Clear();
        itemUnitsSpawn.Clear();
        itemContainersReplaceBuild.Clear();

        NTS_BuildBuildComponent nts;
        nts = new NTS_BuildBuildComponent();
        nts.Type = 1; //replace..
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        // One slot per job, in list order; the client resolves each ID back to its job.
        nts.NTIdentidyIDsPre = new int[terrainJobs.Count];
        // A replace creates no new components, so no new identities are sent.
        nts.NTS_NTIdentities = new NTS_NTIdentity[0];
        nts.NTS_MoveBuildComponentInfo = NTS_MoveBuildComponentInfo.Null();
        // The identity counter before any object of this step exists, so the client can start
        // counting from the same value.
        nts.NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER();

        for (int i = 0; i < terrainJobs.Count; i++)
        {
            TerrainJobReplaceBuildComponent t = terrainJobs[i];
            nts.NTIdentidyIDsPre[i] = t.NTIdentity.ID;

            //build....
            t.ExecuteReplaceMaterial();
            // Zeroing the job's material slots means a later drop pass over this job, as in
            // CheckTerrainJobReplaceBuildComponentItemSpawn, finds nothing to drop.
            t.BCIB.SetAllZero();
            ReplaceBuildComponent(t.BuildComponent, t.ItemBuildComponentReplace, NTTimeManager.NTTimeGame);
            terrainJobsToDestroyBuild.Add(t);
        }
        nts.NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_ReplaceBuildComponentServer(npc, terrainJobs); //skills up..
        int sequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildBuildComponent(nts, sequenzID);

        //effects
        if (npc != null)
        {
            npc.NpcEffectController.PlayAudioDirect(NpcEffectController.TYPE.BUILD);
        }

        // Jobs are destroyed after the send; their IDs were already copied into the message.
        foreach (TerrainJobReplaceBuildComponent t in terrainJobsToDestroyBuild)
        {
            TerrainJobManager.DestroyTerrainJobServer(t);
        }


        //spawn them now..
        ItemCreator.ItemContainerActionAfterBuildDestroy(itemUnitsSpawn, itemContainersReplaceBuild, NTTimeManager.NTTimeGame);

        //mesh update
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        // Geometry and AI map points are refreshed once for the whole batch rather than per job.
        AIMapPointStructureManager.ExecuteUpdate();


        terrainJobsToDestroyBuild.Clear();
        itemUnitsSpawn.Clear();
    }
    /// <summary>
    /// Dispatches the replace to the concrete component type. The first successful cast wins, and a
    /// component of any type not listed here is left unchanged.
    /// </summary>
    private static void ReplaceBuildComponent(BuildComponent buildComponent, ItemBuildComponent itemReplace, long timeStamp)
    {
        if (buildComponent as BuildComponentFoundation)
        {
            BuildComponentFoundation bc = (BuildComponentFoundation)buildComponent;
            bc.ReplaceBuildComponent(itemReplace, timeStamp);
        }
        else if (buildComponent as BuildComponentRoof)
        {
            BuildComponentRoof bc = (BuildComponentRoof)buildComponent;
            bc.ReplaceBuildComponent(itemReplace, timeStamp);
        }
        else if (buildComponent as BuildComponentWall)
        {
            BuildComponentWall bc = (BuildComponentWall)buildComponent;
            bc.ReplaceBuildComponent(itemReplace, timeStamp);
        }
        else if (buildComponent as BuildComponentWindowFrame)
        {
            BuildComponentWindowFrame bc = (BuildComponentWindowFrame)buildComponent;
            bc.ReplaceBuildComponent(itemReplace, timeStamp);
        }
        else if (buildComponent as BuildComponentDoorFrame)
        {
            BuildComponentDoorFrame bc = (BuildComponentDoorFrame)buildComponent;
            bc.ReplaceBuildComponent(itemReplace, timeStamp);
        }
        else if (buildComponent as BuildComponentStair)
        {
            BuildComponentStair bc = (BuildComponentStair)buildComponent;
            bc.ReplaceBuildComponent(itemReplace, timeStamp);
        }
        else if (buildComponent as BuildComponentChimney)
        {
            BuildComponentChimney bc = (BuildComponentChimney)buildComponent;
            bc.ReplaceBuildComponent(itemReplace, timeStamp);
        }
    }
    /// <summary>
    /// Client replay of ReplaceBuildComponentServer. It sets the identity counter to the server's
    /// value, resolves each job by ID and repeats the same per-job steps, then applies the server's
    /// skill gains and plays the build sound for the NPC named in the skill info if that NPC is
    /// known locally.
    /// </summary>
    public static void ReplaceBuildComponentClient(NTS_BuildBuildComponent nts)
    {
        terrainJobsToDestroyBuild.Clear();
        itemUnitsSpawn.Clear();
        itemContainersReplaceBuild.Clear();

        // Set before any step that may create objects, so their IDs match the ones the server
        // handed out.
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);
        //build..
        for (int i = 0; i < nts.NTIdentidyIDsPre.Length; i++)
        {
            TerrainJobReplaceBuildComponent t = NTIdentityManager.GetObjectAs<TerrainJobReplaceBuildComponent>(nts.NTIdentidyIDsPre[i]);
            t.ExecuteReplaceMaterial();
            t.BCIB.SetAllZero();
            ReplaceBuildComponent(t.BuildComponent, t.ItemBuildComponentReplace, NTTimeManager.NTTimeGame);
            terrainJobsToDestroyBuild.Add(t);
        }

        foreach (TerrainJobReplaceBuildComponent t in terrainJobsToDestroyBuild)
        {
            TerrainJobManager.DestroyTerrainJobServer(t);
        }
        //spawn them now..
        ItemCreator.ItemContainerActionAfterBuildDestroy(itemUnitsSpawn, itemContainersReplaceBuild, nts.TimeStamp);

        //mesh update
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIMapPointStructureManager.ExecuteUpdate();

        // Skill gains computed by the server are applied here instead of being recomputed.
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcSkillSyncInfo.NTIdentityIDNpc);
        if (npc != null)
        {
            npc.NpcEffectController.PlayAudioDirect(NpcEffectController.TYPE.BUILD);
        }
        //
        terrainJobsToDestroyBuild.Clear();
        itemUnitsSpawn.Clear();
    }

    /// <summary>
    /// Sends a failed replace: every job ID in list order plus construction skill gains, after the
    /// shared reset and log step has run locally.
    /// </summary>
    private static void ReplaceBuildComponentFailServer(List<TerrainJobReplaceBuildComponent> terrainJobs, Npc npc, float failFactor)
    {
        NTS_BuildBuildComponentFail nts;
        nts = new NTS_BuildBuildComponentFail();
        nts.Type = 1; //replace..
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentidyIDsPre = new int[terrainJobs.Count];
        for (int i = 0; i < terrainJobs.Count; i++)
        {
            nts.NTIdentidyIDsPre[i] = terrainJobs[i].NTIdentity.ID;
        }

        // Even a failed attempt yields construction skill; the number of jobs is passed along with
        // it.
        nts.NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_DefaultServer(npc, NpcAttributeManager.SKILL_TYPE.CONSTRUCTION, terrainJobs.Count);

        ReplaceBuildComponentFailDestroyNPC(nts);

        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildBuildComponentFail(nts);
    }
    /// <summary>
    /// Client side of a failed replace: the same reset and log step, then the server's skill gains.
    /// </summary>
    public static void ReplaceBuildComponentFailClient(NTS_BuildBuildComponentFail nts)
    {
        ReplaceBuildComponentFailDestroyNPC(nts);
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
    }
    /// <summary>
    /// Resets each job named in the message from its failed state. The failure message is logged
    /// only when the NPC is found locally and belongs to the main owner.
    /// </summary>
    private static void ReplaceBuildComponentFailDestroyNPC(NTS_BuildBuildComponentFail nts)
    {
        var npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcSkillSyncInfo.NTIdentityIDNpc);
        foreach (var i in nts.NTIdentidyIDsPre)
        {
            var tj = NTIdentityManager.GetObjectAs<TerrainJobReplaceBuildComponent>(i);
            tj.ResetFromFail();
            if (npc != null && npc.NTIdentity.IsMainOwner())
            {
                LogInfo.AddMsgBuildFailed(tj);
            }
        }
    }

    /// <summary>
    /// Animal overload: there is no fail roll, no NPC and never a move, so the whole list is always
    /// built and true is returned.
    /// </summary>
    public static bool TryBuildBuildComponentsServer(BuildComponentPre buildComponentIndicator, List<BuildComponentPre> buildComponentPre, Animal animal)
    {
        BuildBuildComponentServer(buildComponentPre, null, false);
        return true;
    }
    /// <summary>
    /// NPC overload with the same fail rule as TryReplaceBuildComponentsServer; moving furniture
    /// never fails. The fail value is read from the indicator, while the whole list is built or
    /// reset together.
    /// </summary>
    public static bool TryBuildBuildComponentsServer(BuildComponentPre buildComponentIndicator, List<BuildComponentPre> buildComponentPre, Npc npc, bool isMoveFurniture)
    {
        float factor = NpcAttributeManager.GetNpcConstructionFailFactor(npc, buildComponentIndicator.ItemBuildComponent.PSIBuildFailInfo);
        if (UnityEngine.Random.Range(0f, 1f) < buildComponentIndicator.NTProgressFailController.GetFinalFailValueServer(buildComponentIndicator.NTProgressController, factor))
        {
            if (!AIF.IsAIControllerHostileToAIPlayerID(npc, NTSettings.MAIN_OWNER_ID) && !isMoveFurniture)
            {
                BuildBuildComponentFailServer(buildComponentPre, npc, factor);
                return false;
            }
        }
        BuildBuildComponentServer(buildComponentPre, npc, isMoveFurniture);
        return true;
    }
    /// <summary>
    /// Server build of a batch of pending components. Each one is turned into a built component;
    /// when it is the destination of a move, the move info goes into the message, the pending part
    /// is unlinked, and the move's source component is destroyed only after the build message has
    /// gone out. After building, the zone, plant and job cleanup runs, skills, meshes and power
    /// state are refreshed, and new doors and gathering points trigger their own follow-up checks.
    /// </summary>
    private static void BuildBuildComponentServer(List<BuildComponentPre> buildComponentsPre, Npc npc, bool isMoveFurniture)
    {
        NTS_BuildBuildComponent nts;
        nts = new NTS_BuildBuildComponent();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentidyIDsPre = new int[buildComponentsPre.Count];
        // One identity entry per pending component, in the same order as NTIdentidyIDsPre.
        nts.NTS_NTIdentities = new NTS_NTIdentity[buildComponentsPre.Count];
        nts.NTS_MoveBuildComponentInfo = NTS_MoveBuildComponentInfo.Null();

        buildComponentsBuild.Clear();
        buildComponentsToDestroyMove.Clear();

        for (int i = 0; i < buildComponentsPre.Count; i++)
        {
            BuildMoveManager.BuildMoveInfo buildMoveInfo = BuildMoveManager.GetBuildMoveInfo(buildComponentsPre[i]);
            if (buildMoveInfo != null)
            {
                buildComponentsToDestroyMove.Add(buildMoveInfo.BuildComponent);
                nts.NTS_MoveBuildComponentInfo = BuildMoveManager.CreateNTS_MoveBuildComponentInfo(buildMoveInfo);
                BuildMoveManager.UnlinkBuildComponentPre(buildComponentsPre[i]);
            }

            nts.NTIdentidyIDsPre[i] = buildComponentsPre[i].NTIdentity.ID;
            // Each entry starts with the pending component's owner and is completed by
            // BuildBuildComponent through ref, so the client can build with the same identities.
            nts.NTS_NTIdentities[i] = new NTS_NTIdentity {OwnerID = buildComponentsPre[i].NTIdentity.OwnerID};

            BuildComponent build = MainManager.BuildingManager.BuildBuildComponent(buildComponentsPre[i], ref nts.NTS_NTIdentities[i], nts.TimeStamp);
            buildComponentsBuild.Add(build);
            BuildMoveManager.TryUpdateNTS_MoveBuildComponentInfo(build, nts.NTS_MoveBuildComponentInfo, nts.TimeStamp);
        }

        //DestroyStructure
        CheckDestructionAfterBuild(buildComponentsBuild, nts.TimeStamp, npc);

        // Skill gains depend on the components actually built, so they are computed after the
        // loop.
        nts.NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_BuildComponentServer(npc, buildComponentsBuild, isMoveFurniture); //skills up..



        //mesh update
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();


        int sequenzID = NTSequenzedControllerGeneral.CreateSequenzID();
        // Power system changes are recomputed on the server and embedded in the message, so
        // clients take the server's state instead of recalculating it.
        nts.NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(true);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildBuildComponent(nts, sequenzID);

        //eco power managing
        //send power systems..
        MainManager.BuildingManager.BuildPowerManager.ExectueJobUpdate();

        NpcJobManager.CheckPathsAfterBuildValidServer();

        //aimappoint build
        AIMapPointStructureManager.ExecuteUpdate();

        //Audio
        if (npc != null)
        {
            npc.NpcEffectController.PlayAudioDirect(NpcEffectController.TYPE.BUILD);
        }

        
        // The source of a move is removed through an ordinary destroy pass, which sends its own
        // destroy message after the build message.
        if (buildComponentsToDestroyMove.Count != 0)
        {
            DestroyBuildComponentsServer(buildComponentsToDestroyMove);
        }

        foreach (BuildComponent b in buildComponentsBuild)
        {
            // A new door triggers a path recheck for its TPNL; a new gathering point resets its
            // owner's gathering point blocks.
            if(b as BuildComponentDoor)
            {
                NpcJobManager.CheckPathsTPNLValidServer(uint.MaxValue, ((BuildComponentDoor)b).TPNL);
            }
            else if (b as BuildComponentGatheringPoint)
            {
                AICF.TryResetTerrainBlocksGatheringPoint(b.NTIdentity.OwnerID);
            }
        }
    }
    /// <summary>
    /// Client replay of a build. Pending components are resolved by ID in the server's order and
    /// built with the server's identities and timestamp; moved sources are unlinked here, while the
    /// server destroys them through its own destroy pass. Power state is taken from the message
    /// instead of being recomputed.
    /// </summary>
    public static void BuildBuildComponentClient(NTS_BuildBuildComponent nts)
    {
        buildComponentsBuild.Clear();
        buildComponentsToDestroyMove.Clear();


        for (int i = 0; i < nts.NTIdentidyIDsPre.Length; i++)
        {
            BuildComponentPre bcp = NTIdentityManager.GetObjectAs<BuildComponentPre>(nts.NTIdentidyIDsPre[i]);

            BuildMoveManager.BuildMoveInfo buildMoveInfo = BuildMoveManager.GetBuildMoveInfo(bcp);
            if (buildMoveInfo != null)
            {
                buildComponentsToDestroyMove.Add(buildMoveInfo.BuildComponent);
                BuildMoveManager.UnlinkBuildComponentPre(bcp);
            }

            BuildComponent build = MainManager.BuildingManager.BuildBuildComponent(bcp, ref nts.NTS_NTIdentities[i], nts.TimeStamp);
            buildComponentsBuild.Add(build);
            BuildMoveManager.TryUpdateNTS_MoveBuildComponentInfo(build, nts.NTS_MoveBuildComponentInfo, nts.TimeStamp);
        }

        //DestroyStructure
        CheckDestructionAfterBuild(buildComponentsBuild, nts.TimeStamp, null);

        // Skill gains are taken from the server rather than recomputed.
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);

        //mesh update
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();

        //power recheck after main build..
        MainManager.BuildingManager.BuildPowerManager.NTSetPowerSystemsStateFromNTS(nts.NTS_PowerSystemStateChanges);


        //aimappoint build
        AIMapPointStructureManager.ExecuteUpdate();

        //Audio
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcSkillSyncInfo.NTIdentityIDNpc);
        // The build sound plays only when the NPC named in the skill info exists locally.
        if (npc != null)
        {
            npc.NpcEffectController.PlayAudioDirect(NpcEffectController.TYPE.BUILD);
        }
    }
    /// <summary>
    /// Sends a failed build for pending components, mirroring ReplaceBuildComponentFailServer: IDs
    /// in list order, construction skill gains, local reset, then the send.
    /// </summary>
    private static void BuildBuildComponentFailServer(List<BuildComponentPre> buildComponentsPre, Npc npc, float failFactor)
    {
        NTS_BuildBuildComponentFail nts;
        nts = new NTS_BuildBuildComponentFail();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentidyIDsPre = new int[buildComponentsPre.Count];
        for (int i = 0; i < buildComponentsPre.Count; i++)
        {
            nts.NTIdentidyIDsPre[i] = buildComponentsPre[i].NTIdentity.ID;
        }

        nts.NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_DefaultServer(npc, NpcAttributeManager.SKILL_TYPE.CONSTRUCTION, buildComponentsPre.Count);

        NTFailAction(nts);

        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildBuildComponentFail(nts);
    }
    /// <summary>
    /// Client side of a failed build: the shared reset and log step, then the server's skill gains.
    /// </summary>
    public static void BuildBuildComponentFailClient(NTS_BuildBuildComponentFail nts)
    {
        NTFailAction(nts);
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
    }
    /// <summary>
    /// Resets each pending component named in the message; the failure is logged only for an NPC of
    /// the main owner that exists locally.
    /// </summary>
    private static void NTFailAction(NTS_BuildBuildComponentFail nts)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcSkillSyncInfo.NTIdentityIDNpc);
        foreach (int id in nts.NTIdentidyIDsPre)
        {
            BuildComponentPre bc = NTIdentityManager.GetObjectAs<BuildComponentPre>(id);
            bc.ResetFromFail();

            if (npc != null && npc.NTIdentity.IsMainOwner())
            {
                LogInfo.AddMsgBuildFailed(bc);
            }
        }
    }

    //=============================================================================

    public static void NTRepairBuildComponentServer(Creature creature, BuildComponent b)
    {
        // Server repair: skill gains are computed for the creature cast to an NPC, which is null
        // when it is not one; the repair is applied locally and then sent.
        NTS_RepairBuildComponent nts = new NTS_RepairBuildComponent();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentidyID = b.NTIdentity.ID;
        nts.NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_RepairComponentServer(creature as Npc, b);

        NTRepairBuildComponent(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendRepairBuildComponentServer(nts);
    }
    /// <summary>
    /// Client side of a repair: the same shared step, then the server's skill gains.
    /// </summary>
    public static void NTRepairBuildComponentClient(NTS_RepairBuildComponent nts)
    {
        NTRepairBuildComponent(nts);
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
    }
    /// <summary>
    /// Shared by server and client. A component no longer found by its ID is skipped; otherwise it
    /// is marked repaired at the message time and its burnt material is reset.
    /// </summary>
    public static void NTRepairBuildComponent(NTS_RepairBuildComponent nts)
    {
        BuildComponent b = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentidyID);
        if (b != null)
        {
            b.BCR.NTSetRepaired(nts.TimeStamp);
            b.BCM.BCMBurnController.TrySetMaterialNormal();
        }
    }

    /// <summary>
    /// Server clean: only the burnt material is reset, with no skill gains involved, and the same
    /// step is sent to clients.
    /// </summary>
    public static void NTCleanBuildComponentServer(Creature creature, BuildComponent b)
    {
        NTS_CleanBuildComponent nts = new NTS_CleanBuildComponent();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentidyID = b.NTIdentity.ID;

        NTCleanBuildComponent(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendCleanBuildComponentServer(nts);
    }
    public static void NTCleanBuildComponentClient(NTS_CleanBuildComponent nts)
    {
        NTCleanBuildComponent(nts);
    }
    public static void NTCleanBuildComponent(NTS_CleanBuildComponent nts)
    {
        BuildComponent b = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentidyID);
        if (b != null)
        {
            b.BCM.BCMBurnController.TrySetMaterialNormal();
        }
    }

    //=============================================================================
    public static void CheckDestructionAfterBuild_INSTANTBUILD(BuildComponent buildComponent, long timeStamp)
    {
        // Single-component wrapper that passes no NPC to the cleanup.
        List<BuildComponent> lst = new List<BuildComponent>();
        lst.Add(buildComponent);
        CheckDestructionAfterBuild(lst, timeStamp, null);
    }

    /// <summary>
    /// Cleans up after components are built. It collects the blocks they occupy and the block under
    /// each, decides which of those lose their zone tile, destroys plants and jobs queued through
    /// the Add methods below, logs a summary and removes the zone tiles. It returns early when
    /// nothing needs removing; otherwise, on the server only, it revalidates all jobs and runs the
    /// job finish controller.
    /// </summary>
    private static void CheckDestructionAfterBuild(List<BuildComponent> buildComponents, long timeStamp, Npc npc)
    {
        onceListTerrainBlock.Clear();
        terrainBlocksCreateBuildComponentCheckZone.Clear();

        //get all tbs
        foreach (BuildComponent b in buildComponents)
        {
            foreach (TerrainBlock tb in b.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
            {
                // Each affected block and the block under it are gathered once; the Contains
                // checks keep the list free of repeats.
                TerrainBlock tbB = TF.TerrainBlockBottomBlock(tb);
                if (tb != null)
                {
                    if (!onceListTerrainBlock.Contains(tb))
                    {
                        onceListTerrainBlock.Add(tb);
                    }
                }
                    
                if (tbB != null)
                {
                    if (!onceListTerrainBlock.Contains(tbB))
                    {
                        onceListTerrainBlock.Add(tbB);
                    }
                }
            }
            foreach (TerrainBlock tb in onceListTerrainBlock)
            {
                // Blocks without any zone slot need no zone handling.
                TerrainZoneSlot tzs = MainManager.TerrainZoneManager.GetAnyTerrainZoneSlotOnTerrainBlock(tb);

                if (tzs == null)
                {
                    continue;
                }

                // The connector type of whatever stands on top of the zone block decides below
                // whether the zone tile survives.
                BuildComponentBase.CONNECTOR_TYPE ct = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(TF.TerrainBlockTopBlock(tb), null);

                // An item zone survives when its block is still navigable and the piece on top is
                // not furniture, a path-only piece or an animal cage; otherwise the tile is queued
                // for removal. A block without a nav level always loses its tile.
                if (tzs is TerrainZoneItemSlot)
                {
                    if (tb.TerrainNavLevel != null 
                        && ct != BuildComponentBase.CONNECTOR_TYPE.FURNITURE 
                        && ct != BuildComponentBase.CONNECTOR_TYPE.PATH_ONLY
                        && ct != BuildComponentBase.CONNECTOR_TYPE.ANIMAL_CAGE
                        )
                    {
                        continue;
                    }
                }
                else if (tzs is TerrainZonePlantSlot)
                {
                    // A plant zone follows the same rule, except that building a construction
                    // floor always removes it; the test uses the component of the current outer
                    // iteration.
                    if (tb.TerrainNavLevel != null 
                        && !(b is BuildComponentConstructionFloor)
                        && ct != BuildComponentBase.CONNECTOR_TYPE.FURNITURE 
                        && ct != BuildComponentBase.CONNECTOR_TYPE.PATH_ONLY
                        && ct != BuildComponentBase.CONNECTOR_TYPE.ANIMAL_CAGE
                        )
                    {
                        continue;
                    }
                }
                // Any other slot type is always queued for removal.
                terrainBlocksCreateBuildComponentCheckZone.Add(tb);
            }
        }



        // Queued plants and jobs are destroyed before the early return, so they are handled even
        // when no zone tile changes.
        foreach (TerrainPlant tp in terrainPlantsToDestroyBuild)
        {
            TerrainPlantManager.DestroyTerrainPlantServer(tp, null, timeStamp);
        }
        foreach (TerrainJobBase tjb in terrainJobsToDestroyBuild)
        {
            TerrainJobManager.DestroyTerrainJobServer(tjb);
        }

        //debug
        int cutPlant = 0;
        // Counted only for the log below.
        foreach (TerrainJobBase tjb in terrainJobsToDestroyBuild)
        {
            if ((tjb as TerrainJobCutPlant) != null)
            {
                cutPlant++;
            }
        }

        // Nothing queued and no zone tile to remove: the log, the zone removal and the job checks
        // are skipped.
        if (terrainPlantsToDestroyBuild.Count == 0 && terrainJobsToDestroyBuild.Count == 0 && terrainBlocksCreateBuildComponentCheckZone.Count == 0)
        {
            return;
        }

        //debug
        string destroyedInfo = "Destroyed:\n";
        if (terrainPlantsToDestroyBuild.Count != 0)
        {
            destroyedInfo += "- TerrainPlants: " + terrainPlantsToDestroyBuild.Count + "\n";
        }
        if (cutPlant != 0)
        {
            destroyedInfo += "- TerrainJobCutPlant: " + cutPlant + "\n";
        }
        // Zone tiles are removed through one NTS built from the collected blocks and stamped with
        // the build time.
        NTS_TerrainZoneInfoTotal nts = NTS_TerrainZoneInfoTotal.ConvertFromStructureManager(terrainBlocksCreateBuildComponentCheckZone, timeStamp);
        if (nts.TerrainBlockIndices.Length != 0)
        {
            destroyedInfo += "- TerrainZoneTiles: " + nts.TerrainBlockIndices.Length + "\n";
        }
        Log.Writeln(Log.INFO, destroyedInfo);

        //onces..
        MainManager.TerrainZoneManager.BSMRemoveTerrainZone(ref nts);
        // Clearing here leaves the shared lists empty for the next build.
        onceListTerrainBlock.Clear();
        terrainBlocksCreateBuildComponentCheckZone.Clear();
        terrainJobsToDestroyBuild.Clear();
        terrainPlantsToDestroyBuild.Clear();

        //Job check..
        if (NTSettings.IsServer()) 
        {
            // Job revalidation and the finish controller run only on the server.
            NpcJobManager.CheckAllJobsValidServer();
            NpcJobFinishController controller = NpcJobManager.NpcJobFinishControllerServer;
            controller.RemoveCreature(npc);
            NpcJobManager.ExecuteNpcJobFinishControllerServer();
        }
    }

    //--------------------------
    public static void AddTerrainPlantToDestroyBuild(TerrainPlant terrainPlant)
    {
        // Duplicates are ignored; the plant is destroyed in the next CheckDestructionAfterBuild.
        if (!terrainPlantsToDestroyBuild.Contains(terrainPlant))
        {
            terrainPlantsToDestroyBuild.Add(terrainPlant);
        }
    }
    public static void AddTerrainJobToDestroyBuild(TerrainJobBase terrainJob)
    {
        // Duplicates are ignored; queued jobs are destroyed in the next
        // CheckDestructionAfterBuild, and a replace step clears the list before using it.
        if(!terrainJobsToDestroyBuild.Contains(terrainJob))
        {
            terrainJobsToDestroyBuild.Add(terrainJob);
        }
    }

    //---------------------------
    private static void ClearOnceLists()
    {
        // Empties all seven once lists; every destroy entry point calls this before filling them,
        // so a pass only sees its own targets.
        onceListTerrainBlock.Clear();
        onceListBuildComponentsBase.Clear();
        onceListTerrainTrees.Clear();
        onceListTerrainPlants.Clear();
        onceListTerrainRocks.Clear();
        onceListTerrainJobs.Clear();
        onceListTerrainZones.Clear();
    }

    //---------------------------
    public static void DestroyBuildComponentPreServer(BuildComponentPre buildComponentPre)
    {
        //Server
        ClearOnceLists();
        // Each destroy entry point has the same shape: clear the once lists, add the targets, run
        // DestroyFromOnceLists.
        onceListBuildComponentsBase.Add(buildComponentPre);
        DestroyFromOnceLists();
    }

    /// <summary>
    /// Several pending components destroyed in a single pass and sent as one message.
    /// </summary>
    public static void DestroyBuildComponentsPreServer(List<BuildComponentPre> buildComponentsPre)
    {
        //Server
        ClearOnceLists();
        foreach (BuildComponentPre b in buildComponentsPre)
        {
            onceListBuildComponentsBase.Add(b);
        }
        DestroyFromOnceLists();
    }
    /// <summary>
    /// Several built components destroyed in a single pass; also used for the sources of completed
    /// moves.
    /// </summary>
    public static void DestroyBuildComponentsServer(List<BuildComponent> buildComponents)
    {
        //Server
        ClearOnceLists();
        foreach (BuildComponent b in buildComponents)
        {
            onceListBuildComponentsBase.Add(b);
        }
        DestroyFromOnceLists();
    }

    public static void DestroyBuildComponentServer(BuildComponent buildComponent)
    {
        //Server
        ClearOnceLists();
        onceListBuildComponentsBase.Add(buildComponent);
        DestroyFromOnceLists();
    }

    /// <summary>
    /// Pending and built components can be mixed in one pass; DestroyStructure tells them apart
    /// later.
    /// </summary>
    public static void DestroyBuildComponentsAndPresServer(List<BuildComponentPre> buildComponentsPre, List<BuildComponent> buildComponents)
    {
        //Server
        ClearOnceLists();
        foreach (BuildComponentPre bcp in buildComponentsPre)
        {
            onceListBuildComponentsBase.Add(bcp);
        }
        foreach (BuildComponent bc in buildComponents)
        {
            onceListBuildComponentsBase.Add(bc);
        }
        DestroyFromOnceLists();
    }

    /// <summary>
    /// Mined or removed blocks: anything standing on or attached to them is found by the cascade in
    /// DestroyStructure.
    /// </summary>
    public static void DestroyTerrainBlocksServer(List<TerrainBlock> terrainBlocks)
    {
        //Server
        ClearOnceLists();
        foreach (TerrainBlock t in terrainBlocks)
        {
            onceListTerrainBlock.Add(t);
        }
        DestroyFromOnceLists();
    }

    public static void DestroyTerrainBlocksServer(TerrainBlock terrainBlock)
    {
        //Server
        ClearOnceLists();
        onceListTerrainBlock.Add(terrainBlock);
        DestroyFromOnceLists();
    }

    /// <summary>
    /// A single job removed through a full pass, so clients receive its removal as well.
    /// </summary>
    public static void DestroyTerrainJobServer( TerrainJobBase terrainJob)
    {
        //Server
        ClearOnceLists();
        onceListTerrainJobs.Add(terrainJob);
        DestroyFromOnceLists();
    }
    public static void DestroyTerrainJobsServer(List<TerrainJobBase> terrainJobs)
    {
        //Server
        ClearOnceLists();
        foreach (TerrainJobBase t in terrainJobs)
        {
            onceListTerrainJobs.Add(t);
        }
        DestroyFromOnceLists();
    }
    /// <summary>
    /// Trees removed this way are sent to clients in the same message as any cascaded changes.
    /// </summary>
    public static void DestroyTerrainTreeServer(TerrainTree terrainTree)
    {
        //Server
        ClearOnceLists();
        onceListTerrainTrees.Add(terrainTree);
        DestroyFromOnceLists();
    }
    public static void DestroyTerrainTreesServer(List<TerrainTree> terrainTrees)
    {
        //Server
        ClearOnceLists();
        foreach (TerrainTree terrainTree in terrainTrees)
        {
            onceListTerrainTrees.Add(terrainTree);
        }
        DestroyFromOnceLists();
    }
    public static void DestroyTerrainBlocksFromNpcJobServer(Npc npc, List<TerrainBlock> terrainBlocks)
    {
        // NPC_DOING_JOB is set only for the duration of the pass, which makes SendNTSToClients
        // send the S message and releases this NPC from the job finish controller.
        NPC_DOING_JOB = npc;
        //Server
        ClearOnceLists();
        foreach (TerrainBlock t in terrainBlocks)
        {
            onceListTerrainBlock.Add(t);
        }
        DestroyFromOnceLists();
        NPC_DOING_JOB = null;
    }
    public static void DestroyTerrainTreesFromNpcJobServer(Npc npc, TerrainTree terrainTree)
    {
        NPC_DOING_JOB = npc;
        //Server
        ClearOnceLists();
        onceListTerrainTrees.Add(terrainTree);
        DestroyFromOnceLists();
        NPC_DOING_JOB = null;
    }
    public static void DestroyTerrainRocksFromNpcJobServer(Npc npc, TerrainRock terrainRock)
    {
        NPC_DOING_JOB = npc;
        //Server
        ClearOnceLists();
        onceListTerrainRocks.Add(terrainRock);
        DestroyFromOnceLists();
        NPC_DOING_JOB = null;
    }
    public static void DestroyTerrainPlantsFromNpcJobServer(Npc npc, TerrainPlant terrainPlant)
    {
        NPC_DOING_JOB = npc;
        // The harvest sound is set for this pass only; it is played for the NPC and sent in the S
        // message.
        NPC_SOUND_TYPE = NpcEffectController.TYPE.PLANT_HARVEST;
        //Server
        ClearOnceLists();
        onceListTerrainPlants.Add(terrainPlant);
        DestroyFromOnceLists();
        NPC_SOUND_TYPE = NpcEffectController.TYPE.NULL;
        NPC_DOING_JOB = null;
    }
    public static void DestroyTerrainPlantsServer(TerrainPlant terrainPlant, TYPENORMAL type)
    {
        // type picks burning over plain destruction in DestroyStructureAfter and is sent in the N
        // message; it returns to DEFAULT afterwards.
        TYPE_NORMAL = type;
        //Server
        ClearOnceLists();
        onceListTerrainPlants.Add(terrainPlant);
        DestroyFromOnceLists();
        TYPE_NORMAL = TYPENORMAL.DEFAULT;
    }
    public static void DestroyTerrainPlantsServer(List<TerrainPlant> terrainPlants, TYPENORMAL type)
    {
        TYPE_NORMAL = type;
        //Server
        ClearOnceLists();
        foreach (TerrainPlant t in terrainPlants)
        {
            onceListTerrainPlants.Add(t);
        }
        DestroyFromOnceLists();
        TYPE_NORMAL = TYPENORMAL.DEFAULT;
    }
    public static void DestroyBuildComponentNpcJobServer(Npc npc, BuildComponent buildComponent)
    {
        // NPC destroy job: DESTROY_BC makes the component drop part of its materials, owned by the
        // NPC's owner through NPC_NEW_OWNER_ID, and the destroy sound is played and sent. All four
        // fields are restored in reverse order after the pass.
        NPC_DOING_JOB = npc;
        NPC_SOUND_TYPE = NpcEffectController.TYPE.DESTROY_BUILD;
        TYPE_SKILL = TYPESKILL.DESTROY_BC;
        NPC_NEW_OWNER_ID = npc.NTIdentity.OwnerID;
        //Server
        ClearOnceLists();
        onceListBuildComponentsBase.Add(buildComponent);
        DestroyFromOnceLists();
        NPC_NEW_OWNER_ID = -2;
        TYPE_SKILL = TYPESKILL.DEFAULT;
        NPC_SOUND_TYPE = NpcEffectController.TYPE.NULL;
        NPC_DOING_JOB = null;
    }
    public static void DestroyBuildComponentsFromExplosionServer(List<BuildComponent> buildComponents, List<TerrainTree> terrainTrees, bool isSpawnExplosion = true)
    {
        // Explosion pass over components and trees; the E message also carries the explosion
        // position, effect, damage info and the IS_SPAWN_EXPLOSION flag. Both fields return to
        // NORMAL and true after the pass.
        DESTROY_MODE = DESTROYMODE.EXPLOSION;
        IS_SPAWN_EXPLOSION = isSpawnExplosion;
        //Server
        ClearOnceLists();
        foreach (BuildComponent buildComponent in buildComponents)
        {
            onceListBuildComponentsBase.Add(buildComponent);
        }
        foreach (TerrainTree terrainTree in terrainTrees)
        {
            onceListTerrainTrees.Add(terrainTree);
        }
        DestroyFromOnceLists();
        DESTROY_MODE = DESTROYMODE.NORMAL;
        IS_SPAWN_EXPLOSION = true;
    }
    //----------------------------
    public static void NTDestroyClient(NTS_BUILDSTRUCTURE_DestroyS nts)
    {
        //Client
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcSkillSyncInfo.NTIdentityIDNpc);
        // Replays an NPC job destroy: the skill type and the owner of dropped materials are
        // restored from the message, with -2 when the NPC is not known here, so DestroyStructure
        // drops the same items as on the server. The server's power state is applied afterwards.
        TYPE_SKILL = (TYPESKILL)nts.Type;
        NPC_NEW_OWNER_ID = npc != null ? npc.NTIdentity.OwnerID : -2;

        ClearOnceLists();
        NTDestroyClient(nts.NTIdentiyIDInitCLIENT, ref nts.NTIdentidyIDs, nts.TimeStamp, nts.NTS_NpcSkillSyncInfo.NTIdentityIDNpc, nts.SoundType);
        MainManager.BuildingManager.BuildPowerManager.NTSetPowerSystemsStateFromNTS(nts.NTS_PowerSystemStateChanges);

        NPC_NEW_OWNER_ID = -2;
        TYPE_SKILL = TYPESKILL.DEFAULT;
    }
    /// <summary>
    /// Replays an explosion with no NPC and no sound, then applies the server's power state.
    /// </summary>
    public static void NTDestroyClient(NTS_BUILDSTRUCTURE_DestroyE nts)
    {
        //Client
        ClearOnceLists();
        NTDestroyClient(nts.NTIdentiyIDInitCLIENT, ref nts.NTIdentidyIDs, nts.TimeStamp, -1, (byte)NpcEffectController.TYPE.NULL);
        MainManager.BuildingManager.BuildPowerManager.NTSetPowerSystemsStateFromNTS(nts.NTS_PowerSystemStateChanges);
    }
    /// <summary>
    /// Replays a normal destroy: the plant mode and the damage dealer are set for the duration of
    /// the pass, so plants burn or die and dealer-dependent calls see the same dealer as on the
    /// server.
    /// </summary>
    public static void NTDestroyClient(NTS_BUILDSTRUCTURE_DestroyN nts)
    {
        //Client
        TYPE_NORMAL = (TYPENORMAL)nts.Type;
        ClearOnceLists();
        CombatManager.BUILDSTRUCTURE_DAMAGEDEALER = NTIdentityManager.GetObjectAs<object>(nts.NTIdentityIDDamageDealer);
        NTDestroyClient(nts.NTIdentiyIDInitCLIENT, ref nts.NTIdentidyIDs, nts.TimeStamp, -1, (byte)NpcEffectController.TYPE.NULL);
        CombatManager.BUILDSTRUCTURE_DAMAGEDEALER = null;
        MainManager.BuildingManager.BuildPowerManager.NTSetPowerSystemsStateFromNTS(nts.NTS_PowerSystemStateChanges);
        TYPE_NORMAL = TYPENORMAL.DEFAULT;
    }
    /// <summary>
    /// Splits the received IDs back into the once lists, first by the terrain block ID range and
    /// then by runtime type. An ID with no object is logged and skipped, and an object of any other
    /// type is ignored. The server's starting identity ID is restored right before the pass, so
    /// objects created during it get the same IDs as on the server.
    /// </summary>
    private static void NTDestroyClient(int ntIDentityIndex, ref int[] NTIdentidyIDs, long timeStamp, int npcID, byte soundType)
    {
        ClearOnceLists();
        for (int i = 0; i < NTIdentidyIDs.Length; i++)
        {
            if (NTIdentityManager.IsTerrainBlockIDInRange(NTIdentidyIDs[i]))
            {
                onceListTerrainBlock.Add(NTIdentityManager.GetObjectAs<TerrainBlock>(NTIdentidyIDs[i]));
            }
            else
            {
                object obj = NTIdentityManager.GetObjectAs<object>(NTIdentidyIDs[i]);
                if (obj == null)
                {
                    Log.Writeln(Log.NTERR, "ID in destruction manager not existing! - impossible");
                }
                else if (obj is BuildComponentBase)
                {
                    onceListBuildComponentsBase.Add((BuildComponentBase)obj);
                }
                else if (obj is TerrainJobBase)
                {
                    onceListTerrainJobs.Add((TerrainJobBase)obj);
                }
                else if (obj is TerrainTree)
                {
                    onceListTerrainTrees.Add((TerrainTree)obj);
                }
                else if (obj is TerrainPlant)
                {
                    onceListTerrainPlants.Add((TerrainPlant)obj);
                }
                else if (obj is TerrainRock)
                {
                    onceListTerrainRocks.Add((TerrainRock)obj);
                }
            }
        }
        TryPlaySound(npcID, soundType);

        //Client
        TIMESTAMP = timeStamp;
        NTIdentityManager.SetNTIdentityID_CLIENT(ntIDentityIndex);
        DestroyFromOnceLists();
    }

    /// <summary>
    /// Plays the given sound type for the NPC with the given ID; NULL or an NPC not found locally
    /// plays nothing. The N and E replays pass -1 and NULL, so they never play a sound here.
    /// </summary>
    private static void TryPlaySound(int npcID, byte soundType)
    {
        NpcEffectController.TYPE type = (NpcEffectController.TYPE)soundType;
        if (type == NpcEffectController.TYPE.NULL)
        {
            return;
        }

        Npc npc = NTIdentityManager.GetObjectAs<Npc>(npcID);

        if (npc == null)
        {
            return;
        }

        npc.NpcEffectController.PlayAudioDirect(type);
    }

    /// <summary>
    /// Shared tail of every destroy entry point. Only the server captures the identity counter and
    /// game time here; a client keeps the values it took from the message just before.
    /// </summary>
    private static void DestroyFromOnceLists()
    {
        Log.Writeln(Log.INFO, "BuildSturctureManager called:");
        if (NTSettings.IsServer())
        {
            NTIDENTITYINDEX = NTIdentityManager.GetNTIdentityID_SERVER();
            TIMESTAMP = NTTimeManager.NTTimeGame;
        }
        DestroyFromLists(onceListTerrainBlock, onceListBuildComponentsBase, onceListTerrainZones, onceListTerrainTrees, onceListTerrainPlants, onceListTerrainRocks, onceListTerrainJobs);
    }

    /// <summary>
    /// Order of a pass: cascade and destroy, post-destroy checks, one mesh and AI map update, the
    /// network message, then the animal cage step. Only the direct targets are sent, so each client
    /// recomputes the cascade itself by running the same DestroyStructure.
    /// </summary>
    private static void DestroyFromLists(List<TerrainBlock> terrainBlocks, List<BuildComponentBase> buildComponentsBase, List<TerrainBlock> terrainBlocksZones, List<TerrainTree> terrainTrees, List<TerrainPlant> terrainPlants, List<TerrainRock> terrainRocks, List<TerrainJobBase> terrainJobBases)
    {
        DestroyStructure(terrainBlocks, buildComponentsBase, terrainBlocksZones, terrainTrees, terrainPlants, terrainRocks, terrainJobBases);
        DestroyStructurePost();

        //mesh update
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIMapPointStructureManager.ExecuteUpdate();

        //network
        SendNTSToClients(terrainBlocks, buildComponentsBase, terrainTrees, terrainPlants, terrainRocks, terrainJobBases);

        // Runs at the end of every pass, on both sides.
        AITameManager.ExecuteAnimalCageDestroyAfterServer();
    }

    /// <summary>
    /// Server only. Builds one ID array in a fixed order (blocks, components, trees, plants, rocks,
    /// jobs) and picks the message: E for an explosion pass, N when no NPC job drove the pass, S
    /// otherwise. Each variant embeds freshly rechecked power system states, and the NPC of the
    /// pass is released from the job finish controller at the end.
    /// </summary>
    private static void SendNTSToClients(List<TerrainBlock> terrainBlocks, List<BuildComponentBase> buildComponentsBase, List<TerrainTree> terrainTrees, List<TerrainPlant> terrainPlants, List<TerrainRock> terrainRocks, List<TerrainJobBase> terrainJobBases)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }
        // Example: 2 blocks, 1 component and 1 tree give length 4, with the blocks at 0 and 1, the
        // component at 2 and the tree at 3; the client sorts them again by ID range and type, not
        // by position.
        int[] NTIdentidyIDs = new int[terrainBlocks.Count + buildComponentsBase.Count + terrainTrees.Count + terrainPlants.Count + terrainRocks.Count + terrainJobBases.Count];
        int index = 0;
        foreach (TerrainBlock tb in terrainBlocks)
        {
            // Block IDs come from the identity manager rather than from an NTIdentity field.
            NTIdentidyIDs[index++] = NTIdentityManager.GetTerrainBlockNTID(tb);
        }
        foreach (BuildComponentBase bcb in buildComponentsBase)
        {
            NTIdentidyIDs[index++] = bcb.NTIdentity.ID;
        }
        foreach (TerrainTree tree in terrainTrees)
        {
            NTIdentidyIDs[index++] = tree.NTIdentity.ID;
        }
        foreach (TerrainPlant plant in terrainPlants)
        {
            NTIdentidyIDs[index++] = plant.NTIdentity.ID;
        }
        foreach (TerrainRock r in terrainRocks)
        {
            NTIdentidyIDs[index++] = r.NTIdentity.ID;
        }
        foreach (TerrainJobBase job in terrainJobBases)
        {
            NTIdentidyIDs[index++] = job.NTIdentity.ID;
        }

        if (DESTROY_MODE == DESTROYMODE.EXPLOSION)
        {
            NTS_BUILDSTRUCTURE_DestroyE nts_e = new NTS_BUILDSTRUCTURE_DestroyE
            {
                NTIdentiyIDInitCLIENT = NTIDENTITYINDEX,
                NTIdentityIDDamageDealer = NTIdentityManager.GetIDOfObject(CombatManager.BUILDSTRUCTURE_DAMAGEDEALER),
                NTIdentidyIDs = NTIdentidyIDs,
                TimeStamp = TIMESTAMP,
                ExplosionPosition = CombatManager.GetExplosionPosition(),
                ExplosionEffectID = CombatManager.GetExplosionID(),
                IsSpawnExplosion = IS_SPAWN_EXPLOSION,
                NTS_BuildComponentDamageWTs = CombatManager.GetBuildComponentDamageInfos(),
                NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(false)
            };
            MainManager.NetworkMainManager.NetworkDestroyManager.SendNTMS_BUILDSTRUCTURE_DestroyE_Server(nts_e);
        }
        else
        {
            if (NPC_DOING_JOB == null)
            {
                NTS_BUILDSTRUCTURE_DestroyN nts_n = new NTS_BUILDSTRUCTURE_DestroyN
                {
                    NTIdentiyIDInitCLIENT = NTIDENTITYINDEX,
                    NTIdentityIDDamageDealer = NTIdentityManager.GetIDOfObject(CombatManager.BUILDSTRUCTURE_DAMAGEDEALER),
                    Type = (byte)TYPE_NORMAL,
                    NTIdentidyIDs = NTIdentidyIDs,
                    TimeStamp = TIMESTAMP,
                    NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(false)
                };
                MainManager.NetworkMainManager.NetworkDestroyManager.SendNTMS_BUILDSTRUCTURE_DestroyN(nts_n);
            }
            else
            {
                NTS_BUILDSTRUCTURE_DestroyS nts_s = new NTS_BUILDSTRUCTURE_DestroyS
                {
                    SoundType = (byte)NPC_SOUND_TYPE,
                    NTIdentiyIDInitCLIENT = NTIDENTITYINDEX,
                    Type = (byte)TYPE_SKILL,
                    NTIdentidyIDs = NTIdentidyIDs,
                    NTS_NpcSkillSyncInfo = NTS_NPC_SKILL_SYNC_INFO,
                    TimeStamp = TIMESTAMP,
                    NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(false)
                };
                MainManager.NetworkMainManager.NetworkDestroyManager.SendNTMS_BUILDSTRUCTURE_DestroyS(nts_s);

                // The server plays the NPC's sound locally with the same values the clients
                // receive.
                TryPlaySound(nts_s.NTS_NpcSkillSyncInfo.NTIdentityIDNpc, nts_s.SoundType);
            }


        }
        // Runs after every pass, whether or not an NPC drove it.
        NpcJobFinishController controller = NpcJobManager.NpcJobFinishControllerServer;
        controller.RemoveCreature(NPC_DOING_JOB);
        NpcJobManager.ExecuteNpcJobFinishController(controller);
    }

    private static void TryExecuteAITameActionsAfter()
    {

    }

    public static void AddItemUnitSpawn(ItemUnitResource itemUnit, TerrainBlock terrainBlock, int ownerID)
    {
        // Queues an item drop at a block for an owner. Entries are consumed by ItemCreator at the
        // end of the current destroy or replace step and cleared when the next one begins.
        itemUnitsSpawn.Add(new ItemUnitDestroySpawn { TerrainBlock = terrainBlock, ItemUnit = itemUnit, OwnerID = ownerID });
    }

    //-------------------------------------------------------------
    private static void DestroyStructure(List<TerrainBlock> terrainBlocks, List<BuildComponentBase> buildComponentsBase, List<TerrainBlock> terrainBlocksZones, List<TerrainTree> terrainTrees, List<TerrainPlant> terrainPlants, List<TerrainRock> terrainRocks, List<TerrainJobBase> terrainJobs)
    {
        //clear lists..
        buildComponentsDestroyedNormal.Clear();
        // Core of a destroy pass, shared by server and client. It copies the targets into work
        // lists, removes terrain blocks (which reports components losing their support), sorts all
        // components into floors, walls and others, lets BuildConstructionManager take down
        // construction pieces and their dependents, and destroys each group while checking what
        // rested on it. It ends by queuing the jobs tied to removed trees, plants, rocks and
        // blocks; the jobs, trees, rocks and plants themselves are destroyed later in
        // DestroyStructureAfter.
        buildComponentsDestroyedMineBlock.Clear();
        buildComponentsDestroyedConstructionFloor.Clear();
        buildComponentsDestroyedConstructionWalls.Clear();
        terrainBlocksDestroyed.Clear();
        terrainBlocksDestroyedTerrainZones.Clear();
        terrainTreesToDestroy.Clear();
        terrainPlantsToDestroy.Clear();
        terrainRocksToDestroy.Clear();
        terrainJobsToDestroy.Clear();
        itemContainersRespawn.Clear();
        itemUnitsSpawn.Clear();
        //
        buildComponentsPreDestroyedCount = 0;
        buildComponentsDestroyedCount = 0;

        // Material drops are computed before anything is destroyed, while each component's health
        // can still be read.
        if (TYPE_SKILL == TYPESKILL.DESTROY_BC) 
        {
            CheckBuildComonentDestroyItemSpawn(buildComponentsBase);
        }

        foreach (TerrainTree t in terrainTrees)
        {
            terrainTreesToDestroy.Add(t);
        }
        foreach (TerrainPlant t in terrainPlants)
        {
            terrainPlantsToDestroy.Add(t);
        }
        foreach (TerrainRock t in terrainRocks)
        {
            terrainRocksToDestroy.Add(t);
        }
        foreach (TerrainJobBase t in terrainJobs)
        {
            terrainJobsToDestroy.Add(t);
        }

        //set them up..
        foreach (TerrainBlock t in terrainBlocks)
        {
            // Setup runs for every block before any block is destroyed, so the zone, container,
            // tree, rock and plant lookups still see intact terrain.
            MainManager.BuildingManager.BuildConstructionManager.RemoveTerrainBlock(t, buildComponentsDestroyedMineBlock);
            terrainBlocksDestroyed.Add(t);
            CheckTerrainZoneSlotDestroyed(t);
            CheckItemContainerRespawn(t);
            CheckTerrainTreeDestroyed(t);
            CheckTerrainRockDestroyed(t);
            CheckTerrainPlantDestroyed(t);
        }
        //destroy them..
        foreach (TerrainBlock t in terrainBlocksDestroyed)
        {
            // Then each block is removed, and the cable, floor and mesh checks look at its
            // neighbourhood without it.
            MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockViszualizer(t, TerrainMineManager.TYPE.MINE);
            TF.DestroyTerrainBlock(t, true);
            CheckDestroyPowerCableTerrainBlock(t);
            CheckDestroyOverFloor(t);
            CheckTerrainMeshUpdateLayer(t);
        }
        // Components that lost their support are sorted the same way as the direct targets.
        foreach (BuildComponentBase t in buildComponentsDestroyedMineBlock)
        {
            if (t as BuildComponentConstructionFloor || t as BuildComponentPreConstructionFloor)
            {
                buildComponentsDestroyedConstructionFloor.Add(t);
            }
            else if (t as BuildComponentConstructionWall || t as BuildComponentPreConstructionWall)
            {
                buildComponentsDestroyedConstructionWalls.Add(t);
            }
            else
            {
                buildComponentsDestroyedNormal.Add(t);
            }
        }

        foreach (BuildComponentBase t in buildComponentsBase)
        {
            if (t as BuildComponentConstructionFloor || t as BuildComponentPreConstructionFloor)
            {
                buildComponentsDestroyedConstructionFloor.Add(t);
            }
            else if (t as BuildComponentConstructionWall || t as BuildComponentPreConstructionWall)
            {
                buildComponentsDestroyedConstructionWalls.Add(t);
            }
            else
            {
                buildComponentsDestroyedNormal.Add(t);
            }
        }

        //construction..
        bss.Clear();
        // A floor already taken down as part of another piece's removal is skipped, so
        // RemoveBuildComponent runs once per piece.
        for (int ia = 0; ia < buildComponentsDestroyedConstructionFloor.Count; ia++)
        {
            BuildComponentBase bcb = buildComponentsDestroyedConstructionFloor[ia];
            if (bss.Contains(bcb))
            {
                continue;
            }

            MainManager.BuildingManager.BuildConstructionManager.RemoveBuildComponent(bcb, bss);
        }

        for (int ib = 0; ib < buildComponentsDestroyedConstructionWalls.Count; ib++)
        {
            BuildComponentBase bcb = buildComponentsDestroyedConstructionWalls[ib];
            if (bss.Contains(bcb))
            {
                continue;
            }
            MainManager.BuildingManager.BuildConstructionManager.RemoveBuildComponent(bcb, bss);
        }

        // Pieces taken down by construction removal join the floor or wall list if missing there,
        // so they get the same item drops and follow-up checks.
        foreach (BuildComponentBase t in bss)
        {
            if (t as BuildComponentConstructionFloor || t as BuildComponentPreConstructionFloor)
            {
                if (!buildComponentsDestroyedConstructionFloor.Contains(t))
                {
                    buildComponentsDestroyedConstructionFloor.Add(t);
                }
            }
            if (t as BuildComponentConstructionWall || t as BuildComponentPreConstructionWall)
            {
                if (!buildComponentsDestroyedConstructionWalls.Contains(t))
                {
                    buildComponentsDestroyedConstructionWalls.Add(t);
                }
            }
        }

        // Floors: drops from pending materials, repair materials and machine content, then the
        // destroy call, then checks for what stood on or next to the floor; these checks only add
        // to the normal list.
        for (int ic = 0; ic < buildComponentsDestroyedConstructionFloor.Count; ic++)
        {
            BuildComponentBase bcb = buildComponentsDestroyedConstructionFloor[ic];
            // The block is read before the destroy call so the follow-up checks still have it.
            TerrainBlock tb = bcb.TerrainBlock;
            CheckBuildComponentPreItemSpawn(bcb);
            CheckBuildComponentRepairItemSpawn(bcb);
            CheckBuildComponentBCMItemSpawn(bcb);
            DestroyActionBuildComponentBase(bcb);

            CheckDestroyOverFloor(tb);
            CheckDestroyBattlements(tb);
            CheckDestroyPowerCableFloor(tb);
            CheckTerrainZoneSlotDestroyed(tb);
            CheckItemContainerRespawn(tb);
            FireManager.TryRemoveFireBlock(tb);
        }
        // Walls: after each is destroyed, door frames, windows, wall slot pieces, upward cables
        // and on-wall pieces around it are queued into the normal list.
        for (int ic = 0; ic < buildComponentsDestroyedConstructionWalls.Count; ic++)
        {
            BuildComponentBase bcb = buildComponentsDestroyedConstructionWalls[ic];
            TerrainBlock tb = bcb.TerrainBlock;
            CheckBuildComponentPreItemSpawn(bcb);
            CheckBuildComponentRepairItemSpawn(bcb);
            CheckBuildComponentBCMItemSpawn(bcb);
            DestroyActionBuildComponentBase(bcb);

            CheckDestroyDoorFramePre(tb);
            CheckDestroyDoorFrame(tb);
            CheckDestroyWindow(tb);
            CheckDestroyWallSlotComponent(tb);
            CheckDestroyPowerCableUp(tb);
            CheckDestroyOnWallPre(tb);
            CheckDestroyOnWall(tb);
        }

        // Normal components last. The loop re-reads Count, so pieces queued by the floor and wall
        // checks and by the fence door and door checks below are processed in the same loop; each
        // check skips components already queued.
        for (int id = 0; id < buildComponentsDestroyedNormal.Count; id++)
        {
            BuildComponentBase bcb = buildComponentsDestroyedNormal[id];
            TerrainBlock tb = bcb.TerrainBlock;
            CheckDestroyMoveBuildComponent(bcb);
            CheckBuildComponentPreItemSpawn(bcb);
            CheckBuildComponentRepairItemSpawn(bcb);
            CheckBuildComponentBCMItemSpawn(bcb);
            CheckTerrainZoneSlotDestroyedStair(bcb);
            CheckItemContainerRespawnStair(bcb);
            DestroyActionBuildComponentBase(bcb);

            CheckDestroyFenceDoor(tb);
            CheckDestroyDoor(tb);
        }

        // Extra zone blocks handed in by the caller are checked last.
        foreach (TerrainBlock tb in terrainBlocksZones)
        {
            CheckTerrainZoneSlotDestroyed(tb);
        }
        

        // Existing cut and mine jobs on removed trees, plants, rocks and blocks are queued for
        // removal; a mine job on a removed block is kept while it still reports itself valid.
        for (int ia = 0; ia < terrainTreesToDestroy.Count; ia++)
        {
            TerrainJobCutTree tj = TerrainJobManager.CheckIfTerrainJobsCutTreeAlreadyExists(terrainTreesToDestroy[ia]);
            if (tj != null)
            {
                terrainJobsToDestroy.Add(tj);
            }
        }
        for (int ia = 0; ia < terrainPlantsToDestroy.Count; ia++)
        {
            TerrainJobCutPlant tj = TerrainJobManager.CheckIfTerrainJobsCutPlantAlreadyExists(terrainPlantsToDestroy[ia]);
            if (tj != null)
            {
                terrainJobsToDestroy.Add(tj);
            }
        }
        for (int ib = 0; ib < terrainRocksToDestroy.Count; ib++)
        {
            // A rock's mine job is looked up on the block above the rock's block.
            TerrainJobMineBlock tj = TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExistsOnlyOnBlockROCK(TF.TerrainBlockTopBlock(terrainRocksToDestroy[ib].TerrainBlock));
            if (tj != null)
            {
                terrainJobsToDestroy.Add(tj);
            }
        }
        for (int ic = 0; ic < terrainBlocksDestroyed.Count; ic++)
        {
            TerrainJobMineBlock tj = TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExistsOnlyOnBlock(terrainBlocksDestroyed[ic]);
            if (tj != null && !tj.IsStillValid())
            {
                terrainJobsToDestroy.Add(tj);
            }
        }
        // A replace job being removed drops the materials already delivered to its slots.
        foreach (TerrainJobBase tj in terrainJobsToDestroy)
        {
            CheckTerrainJobReplaceBuildComponentItemSpawn(tj);
        }
    }

    /// <summary>
    /// The server runs extra job checks after the shared step; a client runs only the shared step.
    /// </summary>
    private static void DestroyStructurePost()
    {
        if (NTSettings.IsServer())
        {
            DestroyStructurePostServer();
        }
        else
        {
            DestroyStucturePostClient();
        }
    }

    private static void DestroyStructurePostServer()
    {
        // The four job checks share the server's finish controller and run only after all objects
        // of the pass are gone.
        DestroyStructureAfter();
        NpcJobFinishController controller = NpcJobManager.NpcJobFinishControllerServer;
        NpcJobManager.CheckAllJobsFallBed(controller);
        NpcJobManager.CheckAllJobsFalling(controller);
        NpcJobManager.CheckAllJobsValid(controller);
        NpcJobManager.CheckAllPathsValid(controller);
    }
    private static void DestroyStucturePostClient()
    {
        DestroyStructureAfter();
    }
    private static void DestroyStructureAfter()
    {
        // The ground under a destroyed block (it and the HUMANWALKHEIGHT blocks below) gets its
        // navigation level checked again, so a dug-out floor can be walked on.
        foreach (TerrainBlock tb in terrainBlocksDestroyed)
        {
            TerrainBlock t = tb;
            for (int i = 0; i < Settings.HUMANWALKHEIGHT + 1 && t != null; i++)
            {
                TerrainNavigationManager.ReCheckTerrainBlockNavLevel(t);
                t = TF.TerrainBlockBottomBlock(t);
            }
        }
        // A zone block that still has a nav level keeps its zone; RemoveAt(i--) steps back so the
        // next entry is not skipped.
        for (int i = 0; i < terrainBlocksDestroyedTerrainZones.Count; i++)
        {
            if (terrainBlocksDestroyedTerrainZones[i].TerrainNavLevel != null)//stuffs still active..
            {
                terrainBlocksDestroyedTerrainZones.RemoveAt(i--);
            }
        }
        // Same rule for containers: only those on blocks that lost navigation are respawned.
        for (int i = 0; i < itemContainersRespawn.Count; i++)
        {
            if (itemContainersRespawn[i].TerrainBlock.TerrainNavLevel != null)//stuff still active..
            {
                itemContainersRespawn.RemoveAt(i--);
            }
        }
        //
        for (int i = 0; i < terrainJobsToDestroy.Count; i++)
        {
            // Queued jobs, trees and rocks are destroyed only now, after navigation has been
            // rechecked.
            TerrainJobManager.DestroyTerrainJobServer(terrainJobsToDestroy[i]);
        }
        for (int i = 0; i < terrainTreesToDestroy.Count; i++)
        {
            MainManager.TerrainManager.TerrainTreeManager.DestroyTerrainTreeServer(terrainTreesToDestroy[i]);
        }
        for (int i = 0; i < terrainRocksToDestroy.Count; i++)
        {
            TerrainRockManager.DestroyTerrainRockServer(terrainRocksToDestroy[i]);
        }
        // BURN_PLANTS hands all plants to burning in one call; otherwise each plant is destroyed
        // with the current damage dealer and pass time.
        if (TYPE_NORMAL == TYPENORMAL.BURN_PLANTS)
        {   
            TerrainPlantManager.NTBurnPlants(terrainPlantsToDestroy, TIMESTAMP);
        }
        else
        {
            for (int i = 0; i < terrainPlantsToDestroy.Count; i++)
            {
                TerrainPlantManager.DestroyTerrainPlantServer(terrainPlantsToDestroy[i], CombatManager.BUILDSTRUCTURE_DAMAGEDEALER, TIMESTAMP);
            }
        }
        //

        int cntJobsTreeCut = 0;
        // Job counts feed only the debug log below.
        int cntJobsPlantCut = 0;
        int cntJobsHunt = 0;
        int cntJobsMineBlock = 0;
        int cntJobsDestroyBC = 0;
        int cntJobsReplaceMat = 0;
        for (int j = 0; j < terrainJobsToDestroy.Count; j++)
        {
            if (terrainJobsToDestroy[j] is TerrainJobCutTree)
            {
                cntJobsTreeCut++;
            }
            if (terrainJobsToDestroy[j] is TerrainJobCutPlant)
            {
                cntJobsPlantCut++;
            }
            if (terrainJobsToDestroy[j] is TerrainJobHuntAnimal)
            {
                cntJobsHunt++;
            }
            if (terrainJobsToDestroy[j] is TerrainJobMineBlock)
            {
                cntJobsMineBlock++;
            }
            if (terrainJobsToDestroy[j] is TerrainJobDestroyBuildComponent)
            {
                cntJobsDestroyBC++;
            }
            if (terrainJobsToDestroy[j] is TerrainJobReplaceBuildComponent)
            {
                cntJobsReplaceMat++;
            }
        }




        //debug
        string destroyedInfo = "Destroyed:\n";
        if (terrainBlocksDestroyed.Count != 0)
        {
            destroyedInfo += "- TerrainBlocks: " + terrainBlocksDestroyed.Count + "\n";
        }
        if (buildComponentsPreDestroyedCount != 0)
        {
            destroyedInfo += "- BuildComponentsPre: " + buildComponentsPreDestroyedCount + "\n";
        }
        if (buildComponentsDestroyedCount != 0)
        {
            destroyedInfo += "- BuildComponents: " + buildComponentsDestroyedCount + "\n";
        }
        if (terrainTreesToDestroy.Count != 0)
        {
            destroyedInfo += "- TerrainTrees: " + terrainTreesToDestroy.Count + "\n";
        }
        if (terrainPlantsToDestroy.Count != 0)
        {
            destroyedInfo += "- TerrainPlants: " + terrainPlantsToDestroy.Count + "\n";
        }
        if (terrainRocksToDestroy.Count != 0)
        {
            destroyedInfo += "- TerrainRocks: " + terrainRocksToDestroy.Count + "\n";
        }
        if(cntJobsTreeCut != 0)
        {
            destroyedInfo += "- TerrainJobCutTree: " + cntJobsTreeCut + "\n";
        }
        if (cntJobsPlantCut != 0)
        {
            destroyedInfo += "- TerrainJobCutPlant: " + cntJobsPlantCut + "\n";
        }
        if (cntJobsHunt != 0)
        {
            destroyedInfo += "- TerrainJobHuntAnimal: " + cntJobsHunt + "\n";
        }
        if (cntJobsMineBlock != 0)
        {
            destroyedInfo += "- TerrainJobMineBlock: " + cntJobsMineBlock + "\n";
        }
        if (cntJobsDestroyBC != 0)
        {
            destroyedInfo += "- TerrainJobDestroyBuildComponent: " + cntJobsDestroyBC + "\n";
        }
        if (cntJobsReplaceMat != 0)
        {
            destroyedInfo += "- TerrainJobReplaceMaterial: " + cntJobsReplaceMat + "\n";
        }

        // Zone tiles are removed through one NTS built from the remaining zone blocks at the pass
        // time.
        NTS_TerrainZoneInfoTotal nts = NTS_TerrainZoneInfoTotal.ConvertFromStructureManager(terrainBlocksDestroyedTerrainZones, TIMESTAMP);
        if (nts.TerrainBlockIndices.Length != 0)
        {
            destroyedInfo += "- TerrainZoneTiles: " + nts.TerrainBlockIndices.Length + "\n";
        }
        Log.Writeln(Log.INFO, destroyedInfo);

        //-----
        MainManager.TerrainZoneManager.BSMRemoveTerrainZone(ref nts);
        // Items and containers are spawned after all removal, then CombatManager applies build
        // component damage with the pass time and dealer.
        ItemCreator.ItemContainerActionAfterBuildDestroy(itemUnitsSpawn, itemContainersRespawn, TIMESTAMP);
        CombatManager.DamageBuildComponents(TIMESTAMP, CombatManager.BUILDSTRUCTURE_DAMAGEDEALER);
    }
    /// <summary>
    /// Cancels any job tied to the component, then destroys it through the pending or the built
    /// path; only the built path takes the timestamp and dealer, and each path bumps its own log
    /// counter.
    /// </summary>
    private static void DestroyActionBuildComponentBase(BuildComponentBase buildComponentBase)
    {
        CheckIfTerrainJobToCancelExists(buildComponentBase);
        if (buildComponentBase as BuildComponentPre)
        {
            buildComponentsPreDestroyedCount++;
            MainManager.BuildingManager.BuildPreManager.DestroyBuildComponentPre((BuildComponentPre)buildComponentBase);
        }
        else
        {
            buildComponentsDestroyedCount++;
            MainManager.BuildingManager.DestroyBuildComponentWithOutCheck((BuildComponent)buildComponentBase, TIMESTAMP, CombatManager.BUILDSTRUCTURE_DAMAGEDEALER);
        }
    }

    /// <summary>
    /// After a block is removed, foundations and power cables on it and on its four side
    /// neighbours, plus the cable on its top, rebuild their shape; a component on the block above
    /// rebuilds as furniture.
    /// </summary>
    private static void CheckTerrainMeshUpdateLayer(TerrainBlock terrainBlock)
    {
        BuildComponentBase bcbThis = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(terrainBlock);
        BuildComponentBase bcbF = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockFrontBlock(terrainBlock));
        BuildComponentBase bcbR = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockRightBlock(terrainBlock));
        BuildComponentBase bcbB = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockBackBlock(terrainBlock));
        BuildComponentBase bcbL = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockLeftBlock(terrainBlock));

        CheckTerrainMeshUpdateLayer(bcbThis);
        CheckTerrainMeshUpdateLayer(bcbF);
        CheckTerrainMeshUpdateLayer(bcbR);
        CheckTerrainMeshUpdateLayer(bcbB);
        CheckTerrainMeshUpdateLayer(bcbL);

        BuildComponentBase bcb = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(terrainBlock, BuildingManager.DIRECTION_TYPE.TOP);
        CheckTerrainMeshUpdateLayer(bcb);

        BuildComponentBase bctop = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockTopBlock(terrainBlock));
        if(bctop is BuildComponent)
        {
            ((BuildComponent)bctop).RecreateFromRemoveTerrainBlockFurniture();
        }
        if (bctop is BuildComponentPre)
        {
            ((BuildComponentPre)bctop).RecreateFromRemoveTerrainBlockFurniture();
        }
    }

    /// <summary>
    /// Only foundations and power cables, pending or built, rebuild; null or any other type does
    /// nothing.
    /// </summary>
    private static void CheckTerrainMeshUpdateLayer(BuildComponentBase b)
    {
        if (b is BuildComponentFoundation)
        {
            ((BuildComponentFoundation)b).RecreateFromRemoveTerrainBlock();
        }
        if (b is BuildComponentPreFoundation)
        {
            ((BuildComponentPreFoundation)b).RecreateFromRemoveTerrainBlock();
        }
        if (b is BuildComponentPowerCable)
        {
            ((BuildComponentPowerCable)b).RecreateFromRemoveTerrainBlock();
        }
        if (b is BuildComponentPrePowerCable)
        {
            ((BuildComponentPrePowerCable)b).RecreateFromRemoveTerrainBlock();
        }
    }

    /// <summary>
    /// Queues the block for zone removal when any zone slot sits on it.
    /// </summary>
    private static void CheckTerrainZoneSlotDestroyed(TerrainBlock terrainBlock)
    {
        TerrainZoneSlot tzs = MainManager.TerrainZoneManager.GetAnyTerrainZoneSlotOnTerrainBlock(terrainBlock);
        if(tzs == null)
        {
            return;
        }
        terrainBlocksDestroyedTerrainZones.Add(terrainBlock);
    }
    /// <summary>
    /// A stair covers several blocks, and each of them is checked for a zone slot.
    /// </summary>
    private static void CheckTerrainZoneSlotDestroyedStair(BuildComponentBase buildComponent)
    {
        if (!(buildComponent as BuildComponentStair))
        {
            return;
        }
        foreach (TerrainBlock tb in buildComponent.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            CheckTerrainZoneSlotDestroyed(tb);
        }
    }
    /// <summary>
    /// A tree standing on top of the removed block is queued once.
    /// </summary>
    private static void CheckTerrainTreeDestroyed(TerrainBlock terrainBlock)
    {
        TerrainTree terrainTree = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<TerrainTree>(TF.TerrainBlockTopBlock(terrainBlock));
        if (terrainTree == null)
        {
            return;
        }
        if(!terrainTreesToDestroy.Contains(terrainTree))
        {
            terrainTreesToDestroy.Add(terrainTree);
        }
    }
    /// <summary>
    /// A rock on top of the removed block is queued once.
    /// </summary>
    private static void CheckTerrainRockDestroyed(TerrainBlock terrainBlock)
    {
        TerrainRock r = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<TerrainRock>(TF.TerrainBlockTopBlock(terrainBlock));
        if (r == null)
        {
            return;
        }
        if (!terrainRocksToDestroy.Contains(r))
        {
            terrainRocksToDestroy.Add(r);
        }
    }
    /// <summary>
    /// The plant is looked up through the block's chunk, on the block itself rather than the one
    /// above.
    /// </summary>
    private static void CheckTerrainPlantDestroyed(TerrainBlock terrainBlock)
    {
        TerrainPlant r = terrainBlock.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(terrainBlock);
        if (r == null)
        {
            return;
        }
        if (!terrainPlantsToDestroy.Contains(r))
        {
            terrainPlantsToDestroy.Add(r);
        }
    }
    

    /// <summary>
    /// Materials already delivered to a pending component drop at its block for its owner; empty
    /// slots are skipped.
    /// </summary>
    private static void CheckBuildComponentPreItemSpawn(BuildComponentBase b)
    {
        if (!(b as BuildComponentPre))
        {
            return;
        }
        BuildComponentPre bcp = (BuildComponentPre)b;
        foreach (BCIBSlot s in bcp.BCIB.BCIBSlots)
        {
            if (s.ItemUnitResource.IsNullOrZero())
            {
                continue;
            }
            AddItemUnitSpawn(s.ItemUnitResource, bcp.TerrainBlock, bcp.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// A removed replace job drops the materials delivered to it at its component's block, for the
    /// job's owner.
    /// </summary>
    private static void CheckTerrainJobReplaceBuildComponentItemSpawn(TerrainJobBase t)
    {
        if (!(t is TerrainJobReplaceBuildComponent))
        {
            return;
        }
        TerrainJobReplaceBuildComponent tp = (TerrainJobReplaceBuildComponent)t;
        foreach (BCIBSlot s in tp.BCIB.BCIBSlots)
        {
            if (s.ItemUnitResource.IsNullOrZero())
            {
                continue;
            }
            AddItemUnitSpawn(s.ItemUnitResource, tp.BuildComponent.TerrainBlock, tp.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Materials held for a repair of a built component drop as well.
    /// </summary>
    private static void CheckBuildComponentRepairItemSpawn(BuildComponentBase b)
    {
        if (!(b as BuildComponent))
        {
            return;
        }
        BuildComponent bc = (BuildComponent)b;
        foreach (BCIBSlot s in bc.BCR.BCIB.BCIBSlots)
        {
            if (s.ItemUnitResource.IsNullOrZero())
            {
                continue;
            }
            AddItemUnitSpawn(s.ItemUnitResource, bc.TerrainBlock, bc.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Runs only in DESTROY_BC passes, over the direct targets.
    /// </summary>
    private static void CheckBuildComonentDestroyItemSpawn(List<BuildComponentBase> bs)
    {
        foreach(BuildComponentBase bcb in bs)
        {
            CheckBuildComonentDestroyItemSpawn(bcb);
        }
    }
    /// <summary>
    /// Drops the fuel, AI quest reward items and other reward items of a built component; empty
    /// units are skipped throughout.
    /// </summary>
    private static void CheckBuildComponentBCMItemSpawn(BuildComponentBase b)
    {
        if (!(b as BuildComponent))
        {
            return;
        }
        BuildComponent bc = (BuildComponent)b;
        foreach (BCMProduceController bcmp in bc.BCM.BCMProduceControllers)
        {
        }
        TrySpawnAIQuestItems(bc);
        foreach (BCMFuelController bcmp in bc.BCM.BCMFuelControllers)
        {
            ItemUnitResource itemUnit = bcmp.GetItemUnitResource();
            if (itemUnit.IsNullOrZero())
            {
                continue;
            }
            AddItemUnitSpawn(itemUnit, bc.TerrainBlock, bc.NTIdentity.OwnerID);
        }
        if(bc.BCM.BCMRewardController != null)
        {
            foreach (ItemUnitResource itemUnit in bc.BCM.BCMRewardController.ItemUnits)
            {
                if (itemUnit.IsNullOrZero())
                {
                    continue;
                }
                // Quest items were already dropped by TrySpawnAIQuestItems with a different owner.
                if(ItemFunctions.IsItemUnitAIQuestItem(itemUnit))
                {
                    continue;
                }

                int ownerID = bc.NTIdentity.OwnerID;
                // A reward tied to an AI quest controller goes to the quest's main taker when the
                // controller is found; otherwise it keeps the component's owner.
                if (itemUnit.Status.RelatedControllerType == (byte)ItemFunctions.ITEM_RELATEDCONTROLLER_TYPE.AIQUEST_CONTROLLER)
                {
                    AIQuestController aqc = AIQuestManager.GetAIQuestControllerByID(itemUnit.Status.RelatedControllerTypeID);
                    if (aqc != null)
                    {
                        ownerID = aqc.GetMainQuestTaker();
                    }
                }

                AddItemUnitSpawn(itemUnit, bc.TerrainBlock, ownerID);
            }
        }
    }
    /// <summary>
    /// Drops each AI quest item among the rewards, owned by the AI player ID read from that item.
    /// </summary>
    private static void TrySpawnAIQuestItems(BuildComponent b)
    {
        if(b.BCM.BCMRewardController == null)
        {
            return;
        }
        int aiPlayerIDFound = -1;
        foreach (ItemUnitResource itemUnit in b.BCM.BCMRewardController.ItemUnits)
        {
            if (itemUnit.IsNullOrZero())
            {
                continue;
            }
            if (!ItemFunctions.IsItemUnitAIQuestItem(itemUnit))
            {
                continue;
            }
            aiPlayerIDFound = ItemFunctions.GetAIQuestItemAIPlayerID(itemUnit);
            AddItemUnitSpawn(itemUnit, b.TerrainBlock, aiPlayerIDFound);
        }
    }

    /// <summary>
    /// Previews the materials a build component would return at the given factor. Each required
    /// count is multiplied and truncated, and zero results are left out: factor 0.5 turns 5 into 2
    /// and 1 into nothing. The list is reused on the next call, so copy it to keep it; anything
    /// that is not a built component yields an empty list.
    /// </summary>
    public static List<PSIItemUnit> GetPSIItemUnitsIfDestroy(BuildComponentBase b, float factor)
    {
        psiItemUnitsDestroy.Clear();
        if (!(b as BuildComponent))
        {
            return psiItemUnitsDestroy;
        }
        BuildComponent bc = (BuildComponent)b;
        List<PSIItemUnit> psis = bc.ItemBuildComponent.PSIBuildInfo.RequiredItemUnits;
        foreach (PSIItemUnit ps in psis)
        {
            int cnt = (int)(factor * ps.Count);
            if (cnt <= 0)
            {
                continue;
            }
            PSIItemUnit psi = ps.GetCopy();
            psi.Count = cnt;
            psiItemUnitsDestroy.Add(psi);
        }
        return psiItemUnitsDestroy;
    }

    /// <summary>
    /// Drops part of the build materials of a component destroyed by an NPC job, owned by
    /// NPC_NEW_OWNER_ID. The share is half the health fraction: at health 0.8 the factor is 0.4, so
    /// 10 required units give 4 and 2 units give 0, which is skipped.
    /// </summary>
    private static void CheckBuildComonentDestroyItemSpawn(BuildComponentBase b)
    {
        if (!(b as BuildComponent))
        {
            return;
        }
        BuildComponent bc = (BuildComponent)b;
        // The component records the new owner before it is destroyed.
        bc.BCI.DestroyOwnerIDSpecial = NPC_NEW_OWNER_ID;
        float factor = bc.BCR.GetHealthValue01() * 0.5f;
        List<PSIItemUnit> psis = bc.ItemBuildComponent.PSIBuildInfo.RequiredItemUnits;
        foreach (PSIItemUnit ps in psis)
        {
            int cnt = (int)(factor * ps.Count);
            if (cnt <= 0)
            {
                continue;
            }
            AddItemUnitSpawn(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(ps.IDItem), cnt, null, default(ItemUnitResource.StatusX)), bc.TerrainBlock, NPC_NEW_OWNER_ID);
        }
    }

    /// <summary>
    /// Queues the container on the block for respawn; DestroyStructureAfter keeps it only if the
    /// block lost its nav level.
    /// </summary>
    private static void CheckItemContainerRespawn(TerrainBlock terrainBlock)
    {
        ItemContainer itemContainer = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(terrainBlock);
        if (itemContainer == null)
        {
            return;
        }
        itemContainersRespawn.Add(itemContainer);
    }
    private static void CheckItemContainerRespawnStair(BuildComponentBase buildComponent)
    {
        if (!(buildComponent as BuildComponentStair))
        {
            return;
        }
        foreach (TerrainBlock tb in buildComponent.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            CheckItemContainerRespawn(tb);
        }
    }

    /// <summary>
    /// Checks the component on the block above a removed floor or block: a piece of the
    /// IsConnectorOfRight kind goes when the floor connector is no longer valid, and an on-roof
    /// piece goes always.
    /// </summary>
    private static void CheckDestroyOverFloor(TerrainBlock terrainBlock)
    {
        TerrainBlock tbT = TF.TerrainBlockTopBlock(terrainBlock);
        BuildComponentBase.CONNECTOR_TYPE ct = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(tbT, null);
        BuildComponentBase bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(tbT);
        if (bc == null)
        {
            return;
        }
        if (BMF.IsConnectorOfRight(ct) && !BMF.IsValidFloorBlockConnector(tbT) && !buildComponentsDestroyedNormal.Contains(bc))
        {
            buildComponentsDestroyedNormal.Add(bc);
        }
        else if (ct == BuildComponentBase.CONNECTOR_TYPE.ON_ROOF && !buildComponentsDestroyedNormal.Contains(bc))
        {
            buildComponentsDestroyedNormal.Add(bc);
        }
    }

    /// <summary>
    /// A battlement on a neighbour of the block above counts only when its rotation faces this
    /// block: front needs 180, right 270, back 0 and left 90 degrees.
    /// </summary>
    private static void CheckDestroyBattlements(TerrainBlock terrainBlock)
    {
        TerrainBlock tbT = TF.TerrainBlockTopBlock(terrainBlock);
        TerrainBlock tbF = TF.TerrainBlockFrontBlock(tbT);
        TerrainBlock tbR = TF.TerrainBlockRightBlock(tbT);
        TerrainBlock tbB = TF.TerrainBlockBackBlock(tbT);
        TerrainBlock tbL = TF.TerrainBlockLeftBlock(tbT);

        BuildComponentBase bcf = BMF.GetBuildComponentBaseBattlementAt(tbF, BuildComponentBase.ROATATION_TYPE.DEG_180);
        BuildComponentBase bcr = BMF.GetBuildComponentBaseBattlementAt(tbR, BuildComponentBase.ROATATION_TYPE.DEG_270);
        BuildComponentBase bcb = BMF.GetBuildComponentBaseBattlementAt(tbB, BuildComponentBase.ROATATION_TYPE.DEG_0);
        BuildComponentBase bcl = BMF.GetBuildComponentBaseBattlementAt(tbL, BuildComponentBase.ROATATION_TYPE.DEG_90);

        if (bcf != null && !buildComponentsDestroyedNormal.Contains(bcf))
        {
            buildComponentsDestroyedNormal.Add(bcf);
        }
        if (bcr != null && !buildComponentsDestroyedNormal.Contains(bcr))
        {
            buildComponentsDestroyedNormal.Add(bcr);
        }
        if (bcb != null && !buildComponentsDestroyedNormal.Contains(bcb))
        {
            buildComponentsDestroyedNormal.Add(bcb);
        }
        if (bcl != null && !buildComponentsDestroyedNormal.Contains(bcl))
        {
            buildComponentsDestroyedNormal.Add(bcl);
        }
    }

    /// <summary>
    /// The cable lying on top of a removed floor goes, pending or built, when the block is no
    /// longer a valid cable floor.
    /// </summary>
    private static void CheckDestroyPowerCableFloor(TerrainBlock terrainBlock)
    {
        BuildComponentPrePowerCable bcp =  MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.TOP));
        BuildComponentPowerCable bc = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.TOP));
        if (bcp != null && !BMF.IsValidFloorBlockPowerCable(terrainBlock) && !buildComponentsDestroyedNormal.Contains(bcp))
        {
            buildComponentsDestroyedNormal.Add(bcp);
        }
        if (bc != null && !BMF.IsValidFloorBlockPowerCable(terrainBlock) && !buildComponentsDestroyedNormal.Contains(bc))
        {
            buildComponentsDestroyedNormal.Add(bc);
        }
    }

    /// <summary>
    /// On a removed terrain block the top cable goes only if the block is no longer walkable, while
    /// cables on its right, left, front and back faces go always.
    /// </summary>
    private static void CheckDestroyPowerCableTerrainBlock(TerrainBlock terrainBlock)
    {
        //top
        BuildComponentPrePowerCable bcp = MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.TOP));
        BuildComponentPowerCable bc = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.TOP));
        if (bcp != null && !terrainBlock.IsWalkable && !buildComponentsDestroyedNormal.Contains(bcp))
        {
            buildComponentsDestroyedNormal.Add(bcp);
        }
        if (bc != null && !terrainBlock.IsWalkable && !buildComponentsDestroyedNormal.Contains(bc))
        {
            buildComponentsDestroyedNormal.Add(bc);
        }
        //other
        BuildComponentPrePowerCable bcpR = MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.RIGHT));
        BuildComponentPowerCable bcR = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.RIGHT));
        BuildComponentPrePowerCable bcpL = MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.LEFT));
        BuildComponentPowerCable bcL = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.LEFT));
        BuildComponentPrePowerCable bcpF = MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.FRONT));
        BuildComponentPowerCable bcF = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.FRONT));
        BuildComponentPrePowerCable bcpB = MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.BACK));
        BuildComponentPowerCable bcB = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.BACK));
        if (bcpR != null && !buildComponentsDestroyedNormal.Contains(bcpR))
        {
            buildComponentsDestroyedNormal.Add(bcpR);
        }
        if (bcR != null && !buildComponentsDestroyedNormal.Contains(bcR))
        {
            buildComponentsDestroyedNormal.Add(bcR);
        }
        if (bcpL != null && !buildComponentsDestroyedNormal.Contains(bcpL))
        {
            buildComponentsDestroyedNormal.Add(bcpL);
        }
        if (bcL != null && !buildComponentsDestroyedNormal.Contains(bcL))
        {
            buildComponentsDestroyedNormal.Add(bcL);
        }
        if (bcpF != null && !buildComponentsDestroyedNormal.Contains(bcpF))
        {
            buildComponentsDestroyedNormal.Add(bcpF);
        }
        if (bcF != null && !buildComponentsDestroyedNormal.Contains(bcF))
        {
            buildComponentsDestroyedNormal.Add(bcF);
        }
        if (bcpB != null && !buildComponentsDestroyedNormal.Contains(bcpB))
        {
            buildComponentsDestroyedNormal.Add(bcpB);
        }
        if (bcB != null && !buildComponentsDestroyedNormal.Contains(bcB))
        {
            buildComponentsDestroyedNormal.Add(bcB);
        }
    }

    /// <summary>
    /// The SPECIAL0 cable of a removed wall goes with the wall, pending or built.
    /// </summary>
    private static void CheckDestroyPowerCableUp(TerrainBlock terrainBlock)
    {
        BuildComponentPrePowerCable bcp = MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.SPECIAL0));
        BuildComponentPowerCable bc = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(BMF.GetPCKey(terrainBlock, BuildingManager.DIRECTION_TYPE.SPECIAL0));
        if (bcp != null && !buildComponentsDestroyedNormal.Contains(bcp))
        {
            buildComponentsDestroyedNormal.Add(bcp);
        }
        if (bc != null && !buildComponentsDestroyedNormal.Contains(bc))
        {
            buildComponentsDestroyedNormal.Add(bc);
        }
    }

    /// <summary>
    /// Checks fence doors on the four side neighbours of a removed component's block.
    /// </summary>
    private static void CheckDestroyFenceDoor(TerrainBlock terrainBlock)
    {
        BuildComponentBase f = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockFrontBlock(terrainBlock));
        BuildComponentBase r = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockRightBlock(terrainBlock));
        BuildComponentBase b = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockBackBlock(terrainBlock));
        BuildComponentBase l = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockLeftBlock(terrainBlock));

        CheckFenceDoor2(f);
        CheckFenceDoor2(r);
        CheckFenceDoor2(b);
        CheckFenceDoor2(l);
    }
    /// <summary>
    /// Matches only the exact fence door types; such a door goes when the block it opens onto holds
    /// no component.
    /// </summary>
    private static void CheckFenceDoor2(BuildComponentBase buildComponentBase)
    {
        if (buildComponentBase == null)
        {
            return;
        }
        TerrainBlock frontTB = null;
        if (buildComponentBase.GetType() == typeof(BuildComponentFenceDoor))
        {
            frontTB = ((BuildComponentFenceDoor)buildComponentBase).TerrainBlockFront;
        }
        if (buildComponentBase.GetType() == typeof(BuildComponentPreFenceDoor))
        {
            frontTB = ((BuildComponentPreFenceDoor)buildComponentBase).TerrainBlockFront;
        }
        if (frontTB == null)
        {
            return;
        }
        BuildComponentBase frontBC = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(frontTB);
        if (frontBC == null && !buildComponentsDestroyedNormal.Contains(buildComponentBase))
        {
            buildComponentsDestroyedNormal.Add(buildComponentBase);
        }
    }

    /// <summary>
    /// A door on the block goes when the block above holds no door frame, pending or built.
    /// </summary>
    private static void CheckDestroyDoor(TerrainBlock terrainBlock)
    {
        BuildComponentBase bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(terrainBlock);

        if (bc != null)
        {
            if (bc.GetType() == typeof(BuildComponentDoor) || bc.GetType() == typeof(BuildComponentPreDoor))
            {
                BuildComponentBase tt = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockTopBlock(terrainBlock));
                if (!(tt as BuildComponentDoorFrame) && !(tt as BuildComponentPreDoorFrame))
                {
                    if (!buildComponentsDestroyedNormal.Contains(bc))
                    {
                        buildComponentsDestroyedNormal.Add(bc);
                    }
                }
            }
        }
    }
    /// <summary>
    /// A window on the block above a removed wall goes with it, matched by exact type.
    /// </summary>
    private static void CheckDestroyWindow(TerrainBlock terrainBlock)
    {
        BuildComponentBase bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockTopBlock(terrainBlock));

        if (bc != null)
        {
            if (bc.GetType() == typeof(BuildComponentWindow) || bc.GetType() == typeof(BuildComponentPreWindow))
            {
                if (!buildComponentsDestroyedNormal.Contains(bc))
                {
                    buildComponentsDestroyedNormal.Add(bc);
                }
            }
        }
    }
    /// <summary>
    /// A built component being moved takes its pending destination with it; a pending component is
    /// unlinked from the move manager.
    /// </summary>
    private static void CheckDestroyMoveBuildComponent(BuildComponentBase bs)
    {
        if (bs is BuildComponent)
        {
            BuildComponentPre bcp = BuildMoveManager.GetBuildMoveBuildComponentPreDestroy(bs);
            if (bcp != null && !buildComponentsDestroyedNormal.Contains(bcp))
            {
                buildComponentsDestroyedNormal.Add(bcp);
            }
        }
        else if (bs is BuildComponentPre)
        {
            BuildMoveManager.UnlinkBuildComponentPre(bs as BuildComponentPre);
        }
    }

    /// <summary>
    /// Wall slot pieces above the removed wall go with it; the is test also matches subclasses.
    /// </summary>
    private static void CheckDestroyWallSlotComponent(TerrainBlock terrainBlock)
    {
        BuildComponentBase bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockTopBlock(terrainBlock));

        if (bc != null)
        {
            if (bc is BuildComponentWallSlotComponent || bc is BuildComponentPreWallSlotComponent)
            {
                if (!buildComponentsDestroyedNormal.Contains(bc))
                {
                    buildComponentsDestroyedNormal.Add(bc);
                }
            }
        }
    }

    /// <summary>
    /// Pending door frames on top of the four neighbours go when no side neighbour of their own
    /// block holds a wall or window frame.
    /// </summary>
    private static void CheckDestroyDoorFramePre(TerrainBlock terrainBlock)
    {
        BuildComponentPre bcapF = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(TF.TerrainBlockTopBlock(TF.TerrainBlockFrontBlock(terrainBlock)));
        BuildComponentPre bcapR = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(TF.TerrainBlockTopBlock(TF.TerrainBlockRightBlock(terrainBlock)));
        BuildComponentPre bcapB = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(TF.TerrainBlockTopBlock(TF.TerrainBlockBackBlock(terrainBlock)));
        BuildComponentPre bcapL = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(TF.TerrainBlockTopBlock(TF.TerrainBlockLeftBlock(terrainBlock)));
        if (bcapF != null && bcapF.GetType() == typeof(BuildComponentPreDoorFrame) && !IsDoorFramePreAlreadyValid(bcapF.TerrainBlock) && !buildComponentsDestroyedNormal.Contains(bcapF))
        {
            buildComponentsDestroyedNormal.Add(bcapF);
        }
        if (bcapR != null && bcapR.GetType() == typeof(BuildComponentPreDoorFrame) && !IsDoorFramePreAlreadyValid(bcapR.TerrainBlock) && !buildComponentsDestroyedNormal.Contains(bcapR))
        {
            buildComponentsDestroyedNormal.Add(bcapR);
        }
        if (bcapB != null && bcapB.GetType() == typeof(BuildComponentPreDoorFrame) && !IsDoorFramePreAlreadyValid(bcapB.TerrainBlock) && !buildComponentsDestroyedNormal.Contains(bcapB))
        {
            buildComponentsDestroyedNormal.Add(bcapB);
        }
        if (bcapL != null && bcapL.GetType() == typeof(BuildComponentPreDoorFrame) && !IsDoorFramePreAlreadyValid(bcapL.TerrainBlock) && !buildComponentsDestroyedNormal.Contains(bcapL))
        {
            buildComponentsDestroyedNormal.Add(bcapL);
        }
    }
    /// <summary>
    /// True when any side neighbour is a wall or window frame, built or pending, by exact type.
    /// </summary>
    private static bool IsDoorFramePreAlreadyValid(TerrainBlock terrainBlock)
    {
        BuildComponentBase bF = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockFrontBlock(terrainBlock));
        BuildComponentBase bR = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockRightBlock(terrainBlock));
        BuildComponentBase bB = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockBackBlock(terrainBlock));
        BuildComponentBase bL = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockLeftBlock(terrainBlock));
        bool hasWallFront = bF != null && (bF.GetType() == typeof(BuildComponentWall) || bF.GetType() == typeof(BuildComponentWindowFrame) || bF.GetType() == typeof(BuildComponentPreWall) || bF.GetType() == typeof(BuildComponentPreWindowFrame));
        bool hasWallRight = bR != null && (bR.GetType() == typeof(BuildComponentWall) || bR.GetType() == typeof(BuildComponentWindowFrame) || bR.GetType() == typeof(BuildComponentPreWall) || bR.GetType() == typeof(BuildComponentPreWindowFrame));
        bool hasWallBack = bB != null && (bB.GetType() == typeof(BuildComponentWall) || bB.GetType() == typeof(BuildComponentWindowFrame) || bB.GetType() == typeof(BuildComponentPreWall) || bB.GetType() == typeof(BuildComponentPreWindowFrame));
        bool hasWallLeft = bL != null && (bL.GetType() == typeof(BuildComponentWall) || bL.GetType() == typeof(BuildComponentWindowFrame) || bL.GetType() == typeof(BuildComponentPreWall) || bL.GetType() == typeof(BuildComponentPreWindowFrame));

        return hasWallFront || hasWallRight || hasWallBack || hasWallLeft;
    }

    /// <summary>
    /// Pending on-wall pieces above the four neighbours go when their rotation faces this block,
    /// with the same mapping as the battlements.
    /// </summary>
    private static void CheckDestroyOnWallPre(TerrainBlock terrainBlock)
    {
        BuildComponentPre bcapF = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(TF.TerrainBlockTopBlock(TF.TerrainBlockFrontBlock(terrainBlock)));
        BuildComponentPre bcapR = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(TF.TerrainBlockTopBlock(TF.TerrainBlockRightBlock(terrainBlock)));
        BuildComponentPre bcapB = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(TF.TerrainBlockTopBlock(TF.TerrainBlockBackBlock(terrainBlock)));
        BuildComponentPre bcapL = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(TF.TerrainBlockTopBlock(TF.TerrainBlockLeftBlock(terrainBlock)));

        if (bcapF is BuildComponentPreOnWall && bcapF.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180 && !buildComponentsDestroyedNormal.Contains(bcapF))
        {
            buildComponentsDestroyedNormal.Add(bcapF);
        }
        if (bcapR is BuildComponentPreOnWall && bcapR.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270 && !buildComponentsDestroyedNormal.Contains(bcapR))
        {
            buildComponentsDestroyedNormal.Add(bcapR);
        }
        if (bcapB is BuildComponentPreOnWall && bcapB.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_0 && !buildComponentsDestroyedNormal.Contains(bcapB))
        {
            buildComponentsDestroyedNormal.Add(bcapB);
        }
        if (bcapL is BuildComponentPreOnWall && bcapL.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90 && !buildComponentsDestroyedNormal.Contains(bcapL))
        {
            buildComponentsDestroyedNormal.Add(bcapL);
        }
    }
    /// <summary>
    /// Built counterpart of CheckDestroyOnWallPre, with the same rotation mapping.
    /// </summary>
    private static void CheckDestroyOnWall(TerrainBlock terrainBlock)
    {
        BuildComponent bcapF = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(TF.TerrainBlockFrontBlock(terrainBlock)));
        BuildComponent bcapR = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(TF.TerrainBlockRightBlock(terrainBlock)));
        BuildComponent bcapB = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(TF.TerrainBlockBackBlock(terrainBlock)));
        BuildComponent bcapL = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(TF.TerrainBlockLeftBlock(terrainBlock)));

        if (bcapF is BuildComponentOnWall && bcapF.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180 && !buildComponentsDestroyedNormal.Contains(bcapF))
        {
            buildComponentsDestroyedNormal.Add(bcapF);
        }
        if (bcapR is BuildComponentOnWall && bcapR.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270 && !buildComponentsDestroyedNormal.Contains(bcapR))
        {
            buildComponentsDestroyedNormal.Add(bcapR);
        }
        if (bcapB is BuildComponentOnWall && bcapB.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_0 && !buildComponentsDestroyedNormal.Contains(bcapB))
        {
            buildComponentsDestroyedNormal.Add(bcapB);
        }
        if (bcapL is BuildComponentOnWall && bcapL.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90 && !buildComponentsDestroyedNormal.Contains(bcapL))
        {
            buildComponentsDestroyedNormal.Add(bcapL);
        }
    }


    /// <summary>
    /// Built door frames follow the same rule as CheckDestroyDoorFramePre, but only built walls and
    /// window frames keep them.
    /// </summary>
    private static void CheckDestroyDoorFrame(TerrainBlock terrainBlock)
    {
        BuildComponent bcapF = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(TF.TerrainBlockFrontBlock(terrainBlock)));
        BuildComponent bcapR = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(TF.TerrainBlockRightBlock(terrainBlock)));
        BuildComponent bcapB = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(TF.TerrainBlockBackBlock(terrainBlock)));
        BuildComponent bcapL = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(TF.TerrainBlockLeftBlock(terrainBlock)));
        if (bcapF != null && bcapF.GetType() == typeof(BuildComponentDoorFrame) && !IsDoorFrameAlreadyValid(bcapF.TerrainBlock) && !buildComponentsDestroyedNormal.Contains(bcapF))
        {
            buildComponentsDestroyedNormal.Add(bcapF);
        }
        if (bcapR != null && bcapR.GetType() == typeof(BuildComponentDoorFrame) && !IsDoorFrameAlreadyValid(bcapR.TerrainBlock) && !buildComponentsDestroyedNormal.Contains(bcapR))
        {
            buildComponentsDestroyedNormal.Add(bcapR);
        }
        if (bcapB != null && bcapB.GetType() == typeof(BuildComponentDoorFrame) && !IsDoorFrameAlreadyValid(bcapB.TerrainBlock) && !buildComponentsDestroyedNormal.Contains(bcapB))
        {
            buildComponentsDestroyedNormal.Add(bcapB);
        }
        if (bcapL != null && bcapL.GetType() == typeof(BuildComponentDoorFrame) && !IsDoorFrameAlreadyValid(bcapL.TerrainBlock) && !buildComponentsDestroyedNormal.Contains(bcapL))
        {
            buildComponentsDestroyedNormal.Add(bcapL);
        }
    }
    /// <summary>
    /// Pending walls and window frames do not count here, unlike in IsDoorFramePreAlreadyValid.
    /// </summary>
    private static bool IsDoorFrameAlreadyValid(TerrainBlock terrainBlock)
    {
        BuildComponent bF = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockFrontBlock(terrainBlock));
        BuildComponent bR = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockRightBlock(terrainBlock));
        BuildComponent bB = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockBackBlock(terrainBlock));
        BuildComponent bL = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockLeftBlock(terrainBlock));
        bool hasWallFront = bF != null && (bF.GetType() == typeof(BuildComponentWall) || bF.GetType() == typeof(BuildComponentWindowFrame));
        bool hasWallRight = bR != null && (bR.GetType() == typeof(BuildComponentWall) || bR.GetType() == typeof(BuildComponentWindowFrame));
        bool hasWallBack = bB != null && (bB.GetType() == typeof(BuildComponentWall) || bB.GetType() == typeof(BuildComponentWindowFrame));
        bool hasWallLeft = bL != null && (bL.GetType() == typeof(BuildComponentWall) || bL.GetType() == typeof(BuildComponentWindowFrame));

        return hasWallFront || hasWallRight || hasWallBack || hasWallLeft;
    }


    /// <summary>
    /// Queues the job tied to a component for removal in DestroyStructureAfter; an entry added
    /// outside a pass is cleared when the next pass starts.
    /// </summary>
    public static void CheckIfTerrainJobToCancelExists(BuildComponentBase buildComponentBase)
    {
        TerrainJobBase tjBase = TerrainJobManager.CheckIfTerrainJobBuildComponentAlreadyExists(buildComponentBase);
        if (tjBase != null)
        {
            terrainJobsToDestroy.Add(tjBase);
        }
    }

    /// <summary>
    /// One queued item drop: the block where it appears, the items, and the owner ID they are
    /// spawned for.
    /// </summary>
    public struct ItemUnitDestroySpawn
    {
        public TerrainBlock TerrainBlock;
        public ItemUnitResource ItemUnit;
        public int OwnerID;
    }

    /// <summary>
    /// Destroy mode of the current pass; EXPLOSION selects the E message.
    /// </summary>
    public enum DESTROYMODE {NORMAL = 0, WITH_NPC_SKILL = 1, EXPLOSION = 2};

    /// <summary>
    /// Result of the creature check: NULL means no block, WAIT refuses the build, SEND_AWAY refuses
    /// it and sends the creature off.
    /// </summary>
    private enum BUILDBLOCKTYPE { NULL, WAIT, SEND_AWAY, IS_AS_ITEM }

    /// <summary>
    /// Plant handling of a normal pass, sent as a byte in the N message.
    /// </summary>
    public enum TYPENORMAL {DEFAULT = 0, BURN_PLANTS = 1}

    /// <summary>
    /// Skill type of an NPC job pass, sent as a byte in the S message; DESTROY_BC enables the
    /// material drops.
    /// </summary>
    public enum TYPESKILL {DEFAULT = 0, DESTROY_BC = 1 };
}
