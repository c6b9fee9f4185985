/// <summary>
/// Objects every client destroys, named by their network identities.
/// </summary>
public struct NTS_DestroyByNTIdentidyIDs
{
    public long TimeStamp;

    public int[] NTIdentidyIDs;
}
