/// <summary>
/// One object to destroy, named by its network identity; the host stamps the game time.
/// </summary>
public struct NTS_DestroyByNTIdentityID
{
    public long TimeStamp;

    public int NTIdentityID;
}
