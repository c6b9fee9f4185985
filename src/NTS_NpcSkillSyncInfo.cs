/*
 * Plain value struct whose Null() result marks "no NPC" with identity ID -1, leaving the other
 * fields at 0.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public struct NTS_NpcSkillSyncInfo
{
    public int NTIdentityIDNpc;
    public byte Type;
    public int Value;

    public static NTS_NpcSkillSyncInfo Null() { return new NTS_NpcSkillSyncInfo() { NTIdentityIDNpc = -1 }; }
}
