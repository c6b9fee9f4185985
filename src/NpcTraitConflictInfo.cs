/// <summary>
/// Holds two trait infos that are recorded as conflicting with each other.
/// </summary>
public class NpcTraitConflictInfo
{
    public NpcTraitInfo NpcTradeInfoConflict0;
    public NpcTraitInfo NpcTradeInfoConflict1;
}
