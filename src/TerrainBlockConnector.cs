/// <summary>
/// Pairs a terrain block with a build component connector type.
/// </summary>
public struct TerrainBlockConnector
{
	public TerrainBlock TerrainBlock;

	public BuildComponentBase.CONNECTOR_TYPE ConnectorType;
}
