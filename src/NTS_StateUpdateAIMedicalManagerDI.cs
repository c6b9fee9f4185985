/// <summary>
/// Holds an allied medication flag plus arrays of NTS_StateUpdateAIMedicalManagerDIInfo and
/// NTS_StateUpdateAIMedicalDoctorInfo entries.
/// </summary>
public struct NTS_StateUpdateAIMedicalManagerDI
{
	public bool IsAllowedMedicateAllied;

	public NTS_StateUpdateAIMedicalManagerDIInfo[] NTS_StateUpdateAIMedicalManagerDIInfos;

	public NTS_StateUpdateAIMedicalDoctorInfo[] NTS_StateUpdateAIMedicalDoctorInfos;
}
