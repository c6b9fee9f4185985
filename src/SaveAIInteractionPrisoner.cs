/// <summary>
/// Saved prisoner interaction between two NPC IDs, with a type and an expiry timer.
/// </summary>
[System.Serializable]
public class SaveAIInteractionPrisoner
{
    public int ID;
    public int Npc0;
    public int Npc1;
    public AIPrisonManager.NTS_PRISONER_TYPE Type;
    public SaveNTTimerExpire NTTimerFinished = new SaveNTTimerExpire();
}
