/// <summary>
/// Abstract member base with no state; only subclasses can construct it.
/// </summary>
public abstract class TLinkedListMember {

    protected TLinkedListMember() { }
}
