/*
 * Main status sync for one creature: status state, spawned containers, skill sync, killer and
 * container rotation.
 */
using UnityEngine;

public struct NTS_CreatureMainStatusUpdate
{
	public int NTIdentityIDCreature;
	public NTS_CreatureStatusState NTS_CreatureStatusState;
	public NTS_ItemContainersSpawn NTS_ItemContainersSpawn;
	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
	public int NTIdentityIDKiller;
	public Vector3 ItemContainerRotation;
}
