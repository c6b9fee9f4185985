/// <summary>
/// Payload part of the client's player settings message; transport is in the other part.
/// </summary>
public partial class NTMC_PlayerSettingsUpdate
{
    public NTS_PlayerSettingsUpdate NTS_PlayerSettingsUpdate;
}
