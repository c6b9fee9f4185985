/*
 * Save record for crafting at a build component. It stores two cooldown timers created up front,
 * the progress state and the component identity. It also keeps the type bytes, the job ID and a
 * player-command flag.
 */
using System;

[Serializable]
public class SaveNpcJobCraft : SaveNpcJob
{
    public SaveNTTimerCoolDown NTTimerAction = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerCheckLeaveEntertainment = new SaveNTTimerCoolDown();
    public NpcJobBuildComponentAction.PROGESSSTATE ProgressState;
    public SaveNTIdentity SaveNTIdentityBuildComponent;
    public byte Type;
    public byte CheckType;
    public int JobID;
    public bool IsPlayerCommand;
}
