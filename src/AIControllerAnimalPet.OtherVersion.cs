/*
 * Sets up and drives a controller for one animal. The three init methods decide whether server
 * ticks do anything: only InitFromAnimal sets IsTamed to true. Save stores the linked players,
 * nest, alpha and item as IDs, and Load resolves those IDs back to objects. A tamed server tick
 * first stamps the time, then searches a target path, then sends a WATCH update for the alpha.
 * Every IF_ServerMakeMe* event in this class falls back to the parameterless STATESET_DefendBoth.
 */
using UnityEngine;
/// <summary>
/// Controller for a single tamed or caged animal. It only runs server updates while IsTamed is set.
/// </summary>
public class AIControllerAnimalPet : AIControllerBase {
    public AIPlayer AIPlayerThis;
    public BuildComponentNest NestAINest;
    public bool IsTamed;

    public AIControllerAnimalPet() {
        // Both STATESET_DefendBoth overloads in this class pass this range to SetANController.
        BUILD_JOB_PLACE_RANGE = 20;
    }

    #region GeneralInit
    /// <summary>
    /// The move target is set up only if the controller is already in DEFEND.
    /// </summary>
    public void InitFromAIBase(AIPlayer aiPlayerThis, AIPlayer aiPlayerTarget, Animal animal, ItemCreature item, TerrainBlock tTarget) {

        AIPlayerThis = aiPlayerThis;
        AIPlayerTarget = aiPlayerTarget;
        CreatureAlpha = null;
        ItemAnimal = item as ItemAnimal;
        IsTamed = false;
        switch (StateType) {
            case STATE.DEFEND:
                SetControllerMoveTargetFresh(tTarget);
                SetControllerMoveTargetInstant();
                break;
        }
        // CreatureAlpha was just cleared, so there is no alpha block to build enemy stone info
        // from.
        StoneInfo = new AIStoneCreateInfo();
        StoneInfo.InitAsEmpty();
    }
    public void InitFromAnimal(AIPlayer aiPlayerThis, Animal animal) {
        AIPlayerThis = aiPlayerThis;
        CreatureAlpha = null;
        ItemAnimal = animal.ItemCreature as ItemAnimal;
        // Only this init enables UpdateServer. It leaves AIPlayerTarget, StoneInfo and the move
        // target unchanged.
        IsTamed = true;
    }
    public void InitFromAnimalForCage(Animal animal) {
        CreatureAlpha = null;
        ItemAnimal = animal.ItemCreature as ItemAnimal;
        IsTamed = false;
        // ItemAnimal must be set before InitAsCage runs. IsTamed stays false, so this controller
        // never runs server ticks.
        InitAsCage();
    }
    #endregion


    #region Save/Load
    /// <summary>
    /// Throws if NestAINest or AIPlayerTarget is null.
    /// </summary>
    public SaveAIControllerAnimalPet Save() {
        // References are stored as IDs. An absent alpha is written as 0, and StateType is narrowed
        // to a byte.
        SaveAIControllerAnimalPet save = new SaveAIControllerAnimalPet() {
            ControllerID = ID,
            AIPlayerThisID = AIPlayerThis.ID,
            NestAINestNTID = NestAINest.NTIdentity.ID,
            AIPlayerTargetID = AIPlayerTarget.ID,
            CreatureAlphaNTID = CreatureAlpha == null ? 0 : CreatureAlpha.NTIdentity.ID,
            StateType = (byte)StateType,
            ItemAnimalID = ItemAnimal.PSIItem.ID,
            IsTamed = IsTamed,
        };
        return save;
    }
    public void Load(SaveAIControllerAnimalPet save) {
        ID = save.ControllerID;
        AIPlayerThis = AIPlayerManager.GetAIPlayer(save.AIPlayerThisID);
        NestAINest = NTIdentityManager.GetObjectAs<BuildComponentNest>(save.NestAINestNTID);
        AIPlayerTarget = AIPlayerManager.GetAIPlayer(save.AIPlayerTargetID);
        CreatureAlpha = NTIdentityManager.GetObjectAs<Creature>(save.CreatureAlphaNTID);
        // Reverses the byte cast that Save applied to StateType.
        StateType = (STATE)save.StateType;
        ItemAnimal = ItemDataBase.GetItemByID<ItemCreature>(save.ItemAnimalID) as ItemAnimal;
        IsTamed = save.IsTamed;
        // Needs a loaded alpha creature. If the alpha is missing, the stone info starts empty.
        if (CreatureAlpha == null) {
            StoneInfo = new AIStoneCreateInfo();
            StoneInfo.InitAsEmpty();
        } else {
            // Enemy stone info is rebuilt from the block the alpha stands on now, not from saved
            // data.
            StoneInfo = GetStoneInfoEnemy(CreatureAlpha.AnimalMoveController.GetTerrainBlockCurrent());
        }
    }
    #endregion

    #region Update Stuff
    public override void UpdateClient() {

    }
    public override void UpdateServer() {
        if (!IsTamed) {
            return;
        }
        if (StateType == STATE.LEAVEMAP) {
            return;
        }
        // The update is skipped until the interval has passed strictly.
        if (TimeStampUpdate + GetUpdateRateMove() >= NTTimeManager.NTTimeGame) {
            return;
        }
        UpdateHerdTimeStamps();
        // The time is stamped before the path search. An early return below therefore still waits
        // a full interval. For example, at rate 500 and time 1501, the next tick can run only
        // after 2001.
        TimeStampUpdate = NTTimeManager.NTTimeGame;
        // The path search writes its command block into TerrainBlockCommand through the out
        // parameter.
        SearchNewTargetPath(out TerrainBlockCommand);
        if (GetTerrainBlockTarget() == null) {
            return;
        }
        // A busy, moving animal gets no new command until the wait time after its last move
        // command has strictly passed.
        if (StateType == STATE.MOVE && !IsIdle()) {
            if (TimeStampLastCommandMove + GetWaitTimeAfterLastMove() >= NTTimeManager.NTTimeGame) {
                return;
            }
        }
        NTAIUpdateAnimalController(CreatureAlpha, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 2);
    }
    #endregion
    #region GeneralStatesAndEvents
    protected override void IF_LeaveMap() {
        // A controller already in the defend updater is not reset a second time.
        if (!isStateUpdaterDefend) {
            STATESET_DefendBoth();
        }
    }
    protected override void IF_ServerMakeMeIdle() {
        STATESET_DefendBoth();
    }
    protected override void IF_ServerMakeMeCommandTerrainBlockTarget() {
        STATESET_DefendBoth();
    }
    protected override void IF_ServerMakeMeMoveAndAttack() {
        STATESET_DefendBoth();
    }
    protected override void IF_ServerMakeMePatrol() {
        STATESET_DefendBoth();
    }
    protected override void IF_ServerMakeMeGrandWayCall() {
        STATESET_DefendBoth();
    }
    protected override void IF_ServerMakeMeAttackPathCall() {
        STATESET_DefendBoth();
    }
    protected override void IF_ServerMakeMeGrandWayOnly() {
        STATESET_DefendBoth();
    }
    protected override void IF_ServerMakeMoveAndAttackOnly() {
        STATESET_DefendBoth();
    }

    /// <summary>
    /// Network path: the timestamp and random value come from the message, so all machines match.
    /// </summary>
    public void STATESET_DefendBoth(NTS_AIUpdateAnimalPet nts) {
        // The message's timestamp and random value are written after the state is set, so those
        // are the values that remain.
        this.STATESET_DefendBoth((STATE)nts.State);
        StateUpdater.TimeStampLastStateUpdate = nts.TimeStamp;
        StateUpdater.RandomCreated = nts.RandomCreated;
    }
    public void STATESET_DefendBoth(STATE state) {
        // This overload leaves StateUpdater's timestamp and random value as they were. Callers
        // that need them must set them, as the network overload does.
        SetANController(state, MODE_TYPE.GRANDWAY, 20, new Vector2(0.5f, 1f), true, BUILD_JOB_PLACE_RANGE);
        isStateUpdaterDefend = true;
        Log.Writeln("STATESET_DefendNormal: " + state);
    }
    public STATE GetAnimalQuestState() {
        return StateType;
    }

    /// <summary>
    /// Unlike the STATE overload, this does not set isStateUpdaterDefend, so IF_LeaveMap may call
    /// it again.
    /// </summary>
    public override void STATESET_DefendBoth() {
        SetANController(STATE.DEFEND, MODE_TYPE.GRANDWAY, 20, new Vector2(0.5f, 1f), true, BUILD_JOB_PLACE_RANGE);
        StateUpdater.TimeStampLastStateUpdate = NTTimeManager.NTTimeGame;
        // A fresh local timestamp and random value restart the state updater for this machine
        // only.
        StateUpdater.RandomCreated = TRandom.CreateRandomFloat01();
    }
    #endregion
}
