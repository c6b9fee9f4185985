using UnityEngine;

public struct NTS_BuildFenceInfoTotal
{
	public long TimeStamp;
	public bool IsInstantBuild;
	public int ItemID;
	public int OwnerID;
	public byte Priority;
	public Vector3 OffSet;
	public BuildComponentBase.ROATATION_TYPE RotationType;
	public NTS_BuildFenceInfoSingle[] NTS_BuildFenceInfoSingles;
}
