/*
 * Npc clothes change: npc identity, prison-clothes flag, hair set and color, and clothes set.
 */
using UnityEngine;

public struct NTS_NpcClothesSetSetState
{
	public bool IsSetPrisonClothes;
	public int NTIdentityIDNpc;
	public int HairSetID;
	public Color32 HairSetColor;
	public NTS_NpcClothesSetInfo NTS_NpcClothesSetInfo;
}
