/// <summary>
/// Eight visibility flags for a roof over tile, suffixed F, FR, R, BR, B, BL, L and FL.
/// </summary>
public struct RoofTileOverVisibleInfo
{
	public bool IsVisibleF;

	public bool IsVisibleFR;

	public bool IsVisibleR;

	public bool IsVisibleBR;

	public bool IsVisibleB;

	public bool IsVisibleBL;

	public bool IsVisibleL;

	public bool IsVisibleFL;
}
