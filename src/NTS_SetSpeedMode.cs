/// <summary>
/// Holds a single SyncTimeManager.SPEEDMODE value and nothing else.
/// </summary>
public struct NTS_SetSpeedMode
{
	public SyncTimeManager.SPEEDMODE SpeedMode;
}
