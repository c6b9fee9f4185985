/// <summary>
/// Saved rain flag and two cooldown timers, each timer created with the instance.
/// </summary>
[System.Serializable]
public class SaveAIETShortCircuitController
{
    public bool IsRaining;
    public SaveNTTimerCoolDown NTTimerNext = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerWait = new SaveNTTimerCoolDown();
}
