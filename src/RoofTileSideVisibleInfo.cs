/// <summary>
/// Four visibility flags for a roof side tile, suffixed F, B, R and L.
/// </summary>
public struct RoofTileSideVisibleInfo
{
	public bool IsVisibleF;

	public bool IsVisibleB;

	public bool IsVisibleR;

	public bool IsVisibleL;
}
