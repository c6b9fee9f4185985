/// <summary>
/// Pairs a roof base tile type with a base height type.
/// </summary>
public struct RoofConnectorInfo
{
	public RoofTileBaseInfo.BASETILETYPE BASETILETYPE;

	public RoofTileBaseInfo.BASEHEIGHTTYPE BaseHeightType;
}
