using UnityEngine;

public struct NTS_BuildPowerCableInfoTotal
{
	public long TimeStamp;
	public bool IsInstantBuild;
	public int OwnerID;
	public byte Priority;
	public BuildingManager.DIRECTION_TYPE DirectionType;
	public Vector3 OffSet;
	public BuildComponentPowerCable.TYPE Type;
	public NTS_BuildPowerCableInfoSingle[] NTS_BuildPowerCableInfosSingle;
	public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;
}
