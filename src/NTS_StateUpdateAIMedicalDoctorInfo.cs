/// <summary>
/// Pairs an npc identity with an IsEnabled flag; it is the element of
/// NTS_StateUpdateAIMedicalManagerDI arrays.
/// </summary>
public struct NTS_StateUpdateAIMedicalDoctorInfo
{
	public int NTIDNpc;

	public bool IsEnabled;
}
