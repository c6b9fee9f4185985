using UnityEngine;

public struct NTS_BuildWallInfoTotal
{
	public long TimeStamp;
	public bool IsInstantBuild;
	public int ItemID;
	public int OwnerID;
	public byte Priority;
	public int MaterialID0;
	public int MaterialID1;
	public Vector3 OffSet;
	public BuildComponentBase.ROATATION_TYPE RotationType;
	public NTS_BuildWallInfoSingle[] NTS_BuildWallInfosSingle;
}
