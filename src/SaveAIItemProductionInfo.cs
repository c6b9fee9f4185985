/*
 * Saved production entry; a fresh one has MaxCount2 at -1 and IsInfinity set to true.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class SaveAIItemProductionInfo
{
    public int ItemID;
    public short MaxCount;
    public byte Direction;

    public short MaxCount2 = -1;
    public bool IsInfinity = true;
}
