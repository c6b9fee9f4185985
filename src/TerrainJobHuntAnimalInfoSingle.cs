/// <summary>
/// Pairs an animal with a validity flag for hunting.
/// </summary>
public struct TerrainJobHuntAnimalInfoSingle
{
	public Animal Animal;

	public bool IsValid;
}
