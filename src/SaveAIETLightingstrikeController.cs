/// <summary>
/// Saved on/off flag plus two cooldown timers, both created empty with each new instance.
/// </summary>
[System.Serializable]
public class SaveAIETLightingstrikeController
{
    public bool IsActive;

    public SaveNTTimerCoolDown NTTimerNext = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerWait = new SaveNTTimerCoolDown();
}
