/*
 * Fields for one spawned plant: timestamp, identity, block and item ids, rotation, scale, object
 * index, grow time and skill info.
 */
using UnityEngine;

public struct NTS_TerrainPlantSpawn
{
	public long TimeStamp;
	public NTS_NTIdentity NTS_NTIdentity;
	public int TerrainBlockID;
	public int ItemID;
	public float YRotataion;
	public Vector3 ScaleFactor;
	public int PlantObjectIndex;
	public float GrowTime;
	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
}
