/// <summary>
/// The creature job init with an item collector, a status controller id, medicate type and level,
/// and a job type.
/// </summary>
public struct NTS_NpcJobMedicateInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public NTS_ItemContainerCollector NTS_ItemContainerCollector;
	public int NTIdentityIDStatusControllerMedicate;
	public byte MedicateType;
	public int MedicineLevel;
	public byte JobType;
}
