/// <summary>
/// A structure destruction without explosion or working colonist, replayed by clients from these ids.
/// </summary>
public struct NTS_BUILDSTRUCTURE_DestroyN
{
    public long TimeStamp;

    public byte Type;

    public int NTIdentityIDDamageDealer;

    /// <summary>
    /// The host's identity counter before the destruction, so objects created by it get the same ids.
    /// </summary>
    public int NTIdentiyIDInitCLIENT;

    public int[] NTIdentidyIDs;

    public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;

    public short MaxLength;

    public byte MaxParts;

    public byte PartIndex;
}
