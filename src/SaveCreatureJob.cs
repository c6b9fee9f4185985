/*
 * Serializable job snapshots for creatures. SaveJobBase holds the fields every saved job shares,
 * and each subclass adds one job's progress state, targets and timers. SaveCreatureJobContainer
 * keeps one instance per job kind and uses IsNull to find the active one.
 */
using System;

[Serializable]
public class SaveJobBase
{
    /// <summary>
    /// Defaults to true, so a new record reads as empty; SaveCreatureJobContainer.GetSaveNpcJob
    /// skips any slot whose IsNull is still true.
    /// </summary>
    public bool IsNull = true;

    public SaveJobNTTimeSynchronizer SaveJobNTTimeSynchronizer;
    public SaveTerrainPathNavigator SaveTerrainPathNavigator;
    public int TerrainPathTargetsReached;
}

[Serializable]
public class SaveCreatureJob : SaveJobBase
{
}

[Serializable]
public class SaveCreatureJobGoToTerrainBlock : SaveCreatureJob
{
    public CreatureJobGoToTerrainBlock.PROGESSSTATE ProgressState;
    /// <summary>
    /// Starts at -1 rather than 0, so an unset record holds -1 here.
    /// </summary>
    public int ReferencedObject = -1;
    public float WaitTime;
    public SaveNTTimerCoolDown NTTimerCD;
    public byte Type;
    public byte JobType;

    public AITameManager.TRUST_ACTION_TYPE TrustActionType;

    public bool IsAvoidFire;
}

[Serializable]
public class SaveCreatureJobStay : SaveNpcJob
{
    public CreatureJobStay.PROGESSSTATE ProgressState;
    public int SaveNTIdentityBuildComponent;
    public byte Type;
    public byte ForceType;
    public byte JobType;
    public byte CheckType;
    public int SlotIndex;
}

[Serializable]
public class SaveCreatureJobConsume : SaveNpcJob
{
    public CreatureJobConsume.CHECK_TYPE CheckType;
    public CreatureJobConsume.PROGESSSTATE ProgressState;

    public SaveItemContainerCollector SaveItemContainerCollector;
    public SaveNTTimerCoolDown NTTimer = new SaveNTTimerCoolDown();

    public byte Type;
    public byte JobType;

    public AITameManager.TRUST_ACTION_TYPE TrustActionType;

    public int ItemConsumableID;

    public int BuildComponentID;
    public int SlotIndex;
    public int UnitsInUse;
}

[Serializable]
public class SaveCreatureJobOffState : SaveCreatureJob
{
    public CreatureJobOffState.PROGESSSTATE ProgressState;

    public CreatureJobOffState.TYPE Type;
    public int BuildComponentBedID;
    /// <summary>
    /// Starts at -1, unlike the SlotIndex fields of the stay and consume records, which start at 0.
    /// </summary>
    public int SlotIndex = -1;
}

[Serializable]
public class SaveCreatureJobInteract : SaveCreatureJob
{
    public CreatureJobInteract.PROGESSSTATE ProgressState;
    public CreatureJobInteract.TYPE Type;
    public CreatureJobInteract.SUB_TYPE SubType;
    public int InteractObject;
    public int EventID;
    public bool IsInteractor;
    public int BuildComponentInteractionID;
    /// <summary>
    /// Created with the record, so a fresh interact record already has its own hunt controller
    /// object.
    /// </summary>
    public SaveCombatHuntController SaveCombatHuntController = new SaveCombatHuntController();
}
