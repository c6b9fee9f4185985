// Local only: hands a creature's new path init to its job controller; never sent.
public struct NTS_NpcJobRecalculatePath
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
}
