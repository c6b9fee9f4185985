/// <summary>
/// Pairs a terrain block with two connector build components and a search-mark flag.
/// </summary>
public class RoomConnector
{
	public TerrainBlock TerrainBlock;
	public BuildComponentBase BuildComponentConnector;
	public BuildComponentBase BuildComponentConnectorClosed;
	public bool IsMarkedSearch;
	
	public RoomConnector() { }
}
