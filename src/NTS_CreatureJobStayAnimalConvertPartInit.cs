/// <summary>
/// Holds one creature identity, spelled NTItentidyIDCreature, and nothing else.
/// </summary>
public struct NTS_CreatureJobStayAnimalConvertPartInit
{
	public int NTItentidyIDCreature;
}
