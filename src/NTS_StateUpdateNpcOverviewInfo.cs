/// <summary>
/// Holds NpcID, MarkerSpriteID and MarkerColorID, three integer fields.
/// </summary>
public struct NTS_StateUpdateNpcOverviewInfo
{
	public int NpcID;

	public int MarkerSpriteID;

	public int MarkerColorID;
}
