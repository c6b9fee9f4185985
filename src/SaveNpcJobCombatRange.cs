/*
 * Save record for ranged combat: progress, target identity, types, trust action, a fire-avoid flag
 * and its own hunt controller.
 */
using System;

[Serializable]
public class SaveNpcJobCombatRange : SaveNpcJob
{
    public NpcJobCombatRange.PROGESSSTATE ProgressState;

    public int NTIdentiyTarget;

    public NpcJobCombatRange.TYPE Type;
    public NpcJobCombatRange.JOB_TYPE JobType;

    public AITameManager.TRUST_ACTION_TYPE TrustActionType;

    public bool IsAvoidFire;

    public SaveCombatHuntController SaveCombatHuntController = new SaveCombatHuntController();
}
