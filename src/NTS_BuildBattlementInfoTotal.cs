using UnityEngine;

public struct NTS_BuildBattlementInfoTotal
{
	public long TimeStamp;
	public bool IsInstantBuild;
	public int ItemID;
	public int OwnerID;
	public byte Priority;
	public Vector3 OffSet;
	public BuildComponentBase.ROATATION_TYPE RotationType;
	public NTS_BuildBattlementInfoSingle[] NTS_BuildBattlementInfosSingle;
}
