/*
 * Drives a group of creatures on the server for an animal quest or a nest. It is set up either
 * from quest creation data or from a single animal, and both paths end in the defend state. Each
 * server tick passes several time gates, may search a new job, refreshes the target path and then
 * sends a watch command led by the alpha creature. Save and Load turn object references into
 * network and terrain-block IDs and resolve them back, so NestAINest, both AI players and
 * ItemAnimal must be set before Save runs.
 */
using System.Collections.Generic;
using UnityEngine;


public class AIControllerAnimalQuest : AIControllerBase {
    public TYPE Type = TYPE.NEST;
    public AIPlayer AIPlayerThis;
    public BuildComponentNest NestAINest;
    public int AIInfoIndex;
    public int AIQuestControllerID;
    public int StoneSeed;
    public List<Creature> Creatures = new List<Creature>();

    /// <summary>
    /// BUILD_JOB_PLACE_RANGE set here is the range STATESET_DefendBoth passes on.
    /// </summary>
    public AIControllerAnimalQuest() {
        BUILD_JOB_PLACE_RANGE = 20;
        MODE = MODE_TYPE.GRANDWAY;
    }

    #region GeneralInit
    /// <summary>
    /// Only the NEST type sets a move target, both the fresh and the instant one, at tTarget; any
    /// other type leaves the move target as it was. The enemy stone info is always taken from
    /// tTarget, and a new network random seed is drawn for each call.
    /// </summary>
    public void Init(TYPE type, AIPlayer aiPlayerThis, AIPlayer aiPlayerTarget, AIQuestController aiQuestController, AIAnimalQuestCreateInfoContainer aiInfoContainer, int aiInfoIndex, ItemCreature itemCreature, TerrainBlock tTarget, int seed) {
        Type = type;
        AIPlayerThis = aiPlayerThis;
        AIQuestControllerID = aiQuestController.ID;
        AIPlayerTarget = aiPlayerTarget;
        AIInfoIndex = aiInfoIndex;
        CreatureAlpha = null;
        ItemAnimal = itemCreature as ItemAnimal;
        switch (type) {
            case TYPE.NEST:
                SetControllerMoveTargetFresh(tTarget);
                SetControllerMoveTargetInstant();
                break;
        }
        StoneInfo = GetStoneInfoEnemy(tTarget);
        StoneSeed = TRandom.GetRandomSeedNetwork();
        STATESET_WantDefend();
    }
    /// <summary>
    /// A controller built from one animal belongs to no quest, so both IDs are -1, and its stone
    /// info is initialised as empty instead of being derived from a target block.
    /// </summary>
    public void InitFromAnimal(AIPlayer aiPlayerThis, AIPlayer aiPlayerTarget, Animal animal) {
        Type = TYPE.NEST;
        AIPlayerThis = aiPlayerThis;
        AIQuestControllerID = -1;
        AIPlayerTarget = aiPlayerTarget;
        AIInfoIndex = -1;
        CreatureAlpha = null;
        ItemAnimal = animal.ItemCreature as ItemAnimal;
        StoneInfo = new AIStoneCreateInfo();
        StoneInfo.InitAsEmpty();
        STATESET_WantDefend();
    }
    #endregion

    #region Get AIInfo
    public AIQuestController GetAIQuestController() {
        return AIAnimalManager.GetAIControllerAs<AIQuestController>(this.AIQuestControllerID);
    }
    /// <summary>
    /// The container is found through the owning quest controller's nest quest key, so that quest
    /// controller must still be registered under AIQuestControllerID.
    /// </summary>
    public AIAnimalQuestCreateInfoContainer GetAIInfoContainer() {
        return NpcCreationManager.GetAIAnimalQuestCreateInfoContainerByKey(GetAIQuestController().AIQuestInfoTypeQuestItemNest.AnimalQuestKey);
    }
    public AIAnimalQuestCreateInfo GetAIInfo() {
        // AIInfoIndex selects the entry inside that container.
        return GetAIInfoContainer().AIAnimalQuestCreateInfos[AIInfoIndex];
    }
    #endregion

    #region Save/Load
    public SaveAIControllerAnimalQuest Save() {
        SaveAIControllerAnimalQuest save = new SaveAIControllerAnimalQuest() {
            ControllerID = ID,
            TypeSave = (byte)GetTypeForSave(Type),
            AIPlayerThisID = AIPlayerThis.ID,
            NestAINestNTID = NestAINest.NTIdentity.ID,
            AIInfoIndex = AIInfoIndex,
            AIQuestControllerID = AIQuestControllerID,
            AIPlayerTargetID = AIPlayerTarget.ID,
            CreatureAlphaNTID = CreatureAlpha == null ? 0 : CreatureAlpha.NTIdentity.ID,
            StateType = (byte)StateType,
            ItemAnimalID = ItemAnimal.PSIItem.ID,
            TerrainBlockTargetIDs = GetTerrainBlockTargetIDs(),
            MoveTarget = TerrainPathNavigator.Convert(defaultMoveTarget),
            EquipmentScore = StoneInfo.EquipmentScore,
            StoneSeed = StoneSeed,
            CreatureNTIDs = new List<int>(),
            BuildComponentNTIDs = Buildings.GetBuildComponentNTIDsAll(),
            StateUpdater = StateUpdater.Convert(),
        };
        // Creatures are stored only by network ID, and Load looks each one up again.
        foreach (Creature creature in Creatures) {
            save.CreatureNTIDs.Add(creature.NTIdentity.ID);
        }

        save.TimeStampLastCreatureDeath = TimeStampLastCreatureDeath;
        save.CalledTimes = CalledTimes;
        save.SearchedTargetPath = new List<int>();
        // Empty slots of the fixed-size path array are skipped, so only the filled blocks are
        // written, in order.
        if (searchedTargetPath != null) {
            for (int i = 0; i < searchedTargetPath.Length; i++) {
                if (searchedTargetPath[i] == null) {
                    continue;
                }
                save.SearchedTargetPath.Add(searchedTargetPath[i].TerrainBlockIndex);
            }
        }
        save.TimeStampUpdate = TimeStampUpdate;
        save.DefaultMoveTargetFreshMove = TerrainPathNavigator.ConvertTo(pathNavigatorFreshMove);
        save.DefaultMoveTargetFreshInstant = TerrainPathNavigator.ConvertTo(pathNavigatorFreshInstant);
        return save;
    }
    /// <summary>
    /// Converts the nest's chosen action blocks into terrain indices; Load hands the same blocks
    /// back to the nest through UpdateModelTerrainBlocksForNpcActionDo.
    /// </summary>
    private List<int> GetTerrainBlockTargetIDs() {
        List<int> blocks = new List<int>();
        List<TerrainBlock> blocksTemp = NestAINest.GetRandomTerrainBlocksForNpcActionDo();
        foreach (TerrainBlock terrainBlock in blocksTemp) {
            blocks.Add(terrainBlock.TerrainBlockIndex);
        }
        return blocks;
    }
    public void Load(SaveAIControllerAnimalQuest save) {
        ID = save.ControllerID;
        Type = GetTypeFromSave((byte)save.TypeSave);
        TimeStampLastCreatureDeath = save.TimeStampLastCreatureDeath;
        CalledTimes = save.CalledTimes;
        // The path array is rebuilt at the fixed length AIC_tSearchLimit and filled from the front
        // with the saved indices.
        searchedTargetPath = new TerrainBlock[AIC_tSearchLimit];
        TerrainPathNavigatorInit tpNavInit = TerrainPathNavigator.Convert(save.MoveTarget);
        tpNavInit.TerrainIndicies = save.SearchedTargetPath;
        int index = 0;
        foreach (int terrainIndex in tpNavInit.TerrainIndicies) {
            searchedTargetPath[index] = TF.GetTerrainBlockAtIndex(terrainIndex);
            index++;
        }
        if (index != 0) {
            Log.Writeln(Log.ERROR, "No target path was set while load nest ai-controller. " + Type.ToString() + " " + ID);
        }
        TimeStampUpdate = save.TimeStampUpdate;
        pathNavigatorFreshMove = TerrainPathNavigator.Convert(save.DefaultMoveTargetFreshMove);
        pathNavigatorFreshInstant = TerrainPathNavigator.Convert(save.DefaultMoveTargetFreshInstant);
        AIPlayerThis = AIPlayerManager.GetAIPlayer(save.AIPlayerThisID);
        // NestAINest has to be resolved here, because the last step of Load calls into it.
        NestAINest = NTIdentityManager.GetObjectAs<BuildComponentNest>(save.NestAINestNTID);
        AIInfoIndex = save.AIInfoIndex;
        AIQuestControllerID = save.AIQuestControllerID;
        AIPlayerTarget = AIPlayerManager.GetAIPlayer(save.AIPlayerTargetID);
        CreatureAlpha = NTIdentityManager.GetObjectAs<Creature>(save.CreatureAlphaNTID);
        StateType = (STATE)save.StateType;
        ItemAnimal = ItemDataBase.GetItemByID<ItemCreature>(save.ItemAnimalID) as ItemAnimal;

        // When a creature ID cannot be resolved, loading stops at this point, and every field
        // after it keeps its unloaded value.
        foreach (int creatureNTID in save.CreatureNTIDs) {
            Creature creature = NTIdentityManager.GetObjectAs<Creature>(creatureNTID);
            if (creature != null) {
                Creatures.Add(creature);
            } else {
                Log.Writeln(Log.ERROR, "No creature was found while load nest ai-controller. " + Type.ToString() + " " + ID);
                return;
            }
        }
        StoneInfo.EquipmentScore = save.EquipmentScore;
        StoneSeed = save.StoneSeed;
        // Saved build components are cast to BuildComponentNest as they are added.
        foreach (int bcNTID in save.BuildComponentNTIDs) {
            BuildComponent bc = NTIdentityManager.GetObjectAs<BuildComponent>(bcNTID);
            if (bc != null) {
                BuildComponentNestList.Add(bc as BuildComponentNest);
            } else {
                Log.Writeln(Log.ERROR, "No BuildComponent was found while load nest ai-controller. " + Type.ToString() + " " + ID);
                return;
            }
        }
        StateUpdater.ConvertTo(save.StateUpdater);
        List<TerrainBlock> targetTerrainBlocks = new List<TerrainBlock>();
        foreach (int blockTermID in save.TerrainBlockTargetIDs) {
            targetTerrainBlocks.Add(TF.GetTerrainBlockAtIndex(blockTermID));
        }
        // Restores the nest's target blocks from the indices written by GetTerrainBlockTargetIDs.
        NestAINest.UpdateModelTerrainBlocksForNpcActionDo(targetTerrainBlocks);
    }
    #endregion
    #region Update Stuff

    public override void UpdateClient() {

    }
    /// <summary>
    /// The update runs only after it passes every gate in turn: the controller is not leaving the
    /// map, 3000 time units have passed since the last creature died, and the move update interval
    /// has passed since the last update.
    /// </summary>
    public override void UpdateServer() {
        if (StateType == STATE.LEAVEMAP) {
            return;
        }
        if (TimeStampLastCreatureDeath + 3000 > NTTimeManager.NTTimeGame) {
            return;
        }
        // Update when TimeStampUpdate plus the move rate is at or below the game time. For
        // example, with a rate of 500 and TimeStampUpdate at 1000, the update runs from a game
        // time of 1500 onward.
        if (!(TimeStampUpdate + GetUpdateRateMove() <= NTTimeManager.NTTimeGame)) {
            return;
        }
        bool searchNewJob = false;
        TimeStampUpdate = NTTimeManager.NTTimeGame;
        // An idle group searches a new job only while the target player's debug state is CONTINUE,
        // and then at most once per 6000 time units since the last search.
        if (IsIdle() && AIPlayerTarget.DEBUG_TYPE == AIPlayer.DEBUG_TYPE_STATE.CONTINUE) {
            if (TimeStampLastSearchNewJob + 6000 < NTTimeManager.NTTimeGame) {
                searchNewJob = true;
                Log.Writeln("UpdateServer: IDLE - " + Creatures.Count + " | PlayerNameThis: " + AIPlayerThis.PlayerName + " | PlayNameTarget: " + " | NestPlacementID: " + NestAINest.TerrainBlock.TerrainBlockIndex + " | " + AIPlayerTarget.PlayerName + "(" + AIPlayerTarget.OwnerID + ")");
            }
        }
        // A search is also forced once 25000 time units have passed since the last one, whether
        // the group is idle or not. For example, a last search at 10000 forces another at any game
        // time above 35000.
        if(TimeStampLastSearchNewJob + 25000 < NTTimeManager.NTTimeGame) {
            searchNewJob = true;
        }
        if (searchNewJob) {
            SearchNewJobForServer();
        }
        if (isUpdateFreshWayEveryTime) {
            if (TimeStampLastSendUpdateMoveToEndPosCheck + AIC_timeStampLastSendUpdateMoveToEndPosDelay < NTTimeManager.NTTimeGame) {
                SearchNewMovePathFreshReallyToEnd();
            }
        }
        // When no target block results from the search, the tick ends before any command is sent.
        SearchNewTargetPath(out TerrainBlockCommand);
        if (GetTerrainBlockTarget() == null) {
            return;
        }
        // While moving and busy, no new command is sent until the wait time after the last move
        // command has passed.
        if (StateType == STATE.MOVE && !IsIdle()) {
            if (TimeStampLastCommandMove + GetWaitTimeAfterLastMove() >= NTTimeManager.NTTimeGame) {
                return;
            }
        }
        // Logs a move command that is older than 6000 time units; it does not change what gets
        // sent.
        if (TimeStampLastCommandMove + 6000 < NTTimeManager.NTTimeGame) {
            Log.Writeln("GetTerrainBlockTarget: Streched | " + GetTerrainBlockTarget() + " " + GetPathTPNav());
        }
        // The command is addressed through CreatureAlpha, which can be null after Init.
        NTAIUpdateAnimalController(CreatureAlpha, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 2);
    }

    #endregion

    #region GeneralStatesAndEvents
    #region Updates
    /// <summary>
    /// The server's mode requests map onto two states: GRANDWAY, command and idle requests become
    /// defend, and attack requests become attack. The patrol request does nothing.
    /// </summary>
    protected override void IF_ServerMakeMeIdle() {
        STATESET_WantDefend();
    }
    /// <summary>
    /// The isStateUpdaterDefend flag, which STATESET_DefendBoth sets, limits this switch to the
    /// first leave-map call.
    /// </summary>
    protected override void IF_LeaveMap() {
        if (!isStateUpdaterDefend) {
            STATESET_DefendBoth();
        }
    }
    protected override void IF_ServerMakeMeMoveAndAttack() {
        STATESET_WantAttack();
    }
    protected override void IF_ServerMakeMeCommandTerrainBlockTarget() {
        STATESET_WantDefend();
    }
    protected override void IF_ServerMakeMePatrol() {

    }
    protected override void IF_ServerMakeMeGrandWayCall() {
        STATESET_WantDefend();
    }
    protected override void IF_ServerMakeMeAttackPathCall() {
        STATESET_WantAttack();
    }
    protected override void IF_ServerMakeMeGrandWayOnly() {
        STATESET_WantDefend();
    }
    protected override void IF_ServerMakeMoveAndAttackOnly() {
        STATESET_WantAttack();
    }
    #endregion
    public STATE GetAnimalQuestState() {
        return StateType;
    }
    public void SetModeLeaveMap() {
        STATESET_LeaveMap();
    }
    /// <summary>
    /// Switches to DEFEND on the GRANDWAY mode using the controller's build job range. It records
    /// the game time and a fresh random value from 0 to 1 in StateUpdater, which Save stores
    /// through StateUpdater.Convert.
    /// </summary>
    public override void STATESET_DefendBoth() {
        SetANController(STATE.DEFEND, MODE_TYPE.GRANDWAY, 20, new Vector2(0.5f, 1f), true, BUILD_JOB_PLACE_RANGE);
        isStateUpdaterDefend = true;
        StateUpdater.TimeStampLastStateUpdate = NTTimeManager.NTTimeGame;
        StateUpdater.RandomCreated = TRandom.CreateRandomFloat01();
    }
    #endregion
}
