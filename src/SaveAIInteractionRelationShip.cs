/// <summary>
/// Saved relationship interaction between two NPC IDs, with a triggered flag, a type and two
/// cooldown timers, one for finish and one for action.
/// </summary>
[System.Serializable]
public class SaveAIInteractionRelationShip
{
    public int ID;
    public int Npc0;
    public int Npc1;
    public bool IsActionTriggered;
    public AIRelationShipManager.NTS_RS_TYPE Type;
    public SaveNTTimerCoolDown NTTimerFinish = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown NTTimerAction = new SaveNTTimerCoolDown();
}
