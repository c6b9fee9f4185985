/// <summary>
/// Wraps one NTS_ItemContainersRespawn and one NTS_ItemContainersSpawn value together.
/// </summary>
public struct NTS_ItemContainerSpawnAfterDestroy
{
	public NTS_ItemContainersRespawn NTS_ItemContainersRespawn;

	public NTS_ItemContainersSpawn NTS_ItemContainersSpawn;
}
