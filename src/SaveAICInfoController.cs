/*
 * Serializable hospitality counts: an init flag, a maximum NPC count and a count used on leaving
 * the map.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAICInfoController
{
    public bool IsHospitableInit;
    public int NpcsHospitableMax;
    public int NpcsHospitableOnLeaveMap;
}
