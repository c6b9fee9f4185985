/// <summary>
/// Saved taming interaction between two creature IDs, with a type and an expiry timer.
/// </summary>
[System.Serializable]
public class SaveAIInteractionTame
{
    public int ID;
    public int Creature0;
    public int Creature1;
    public AITameManager.NTS_TAME_TYPE Type;
    public SaveNTTimerExpire NTTimerFinished = new SaveNTTimerExpire();
}
