/// <summary>
/// Four visibility flags for a roof base tile, suffixed F, B, R and L.
/// </summary>
public struct RoofTileBaseVisibleInfo
{
	public bool IsVisibleF;

	public bool IsVisibleB;

	public bool IsVisibleR;

	public bool IsVisibleL;
}
