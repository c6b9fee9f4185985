/*
 * Save records for melee combat. The job keeps its progress state, target, trust action and three
 * sub-objects created with it. SaveCombatHuntController stores the hunt state that the range,
 * melee and interact records each hold.
 */
using System;

[Serializable]
public class SaveNpcJobCombatMelee : SaveNpcJob
{
    public CreatureJobCombatMelee.PROGESSSTATE ProgressState;

    public CreatureJobCombatMelee.TYPE Type;
    public CreatureJobCombatMelee.JOB_TYPE JobType;

    public AITameManager.TRUST_ACTION_TYPE TrustActionType;

    public bool IsExecute;
    public int NTIdentiyTarget;

    public SaveNTTimerCoolDown ntTimerAfterAOE = new SaveNTTimerCoolDown ();
    public SaveCombatHuntController SaveCombatHuntController = new SaveCombatHuntController();

    public SaveNTTimerCoolDown NTTimerDestroyItemContainer = new SaveNTTimerCoolDown();
}

[Serializable]
public class SaveCombatHuntController : SaveNpcJob
{
    public int TerrainBlockTargetLast;
    public bool IsTriggered;
    public bool IsBlocked;
}
