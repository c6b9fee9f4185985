/// <summary>
/// Base for pooled objects; TPool.GiveBackT calls Clear before storing one.
/// </summary>
public abstract class TPoolMember {

    public abstract void Clear();

}
