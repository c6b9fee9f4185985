/// <summary>
/// Pairs a terrain block with a reactor component connector type.
/// </summary>
public struct TerrainBlockReactorConnector
{
	public TerrainBlock TerrainBlock;

	public BuildComponentReactorComponent.REACTOR_CONNECTOR_TYPE ConnectorType;
}
