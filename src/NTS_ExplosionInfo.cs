/*
 * Pairs an owner ID with an item ID; Null() returns the zeroed default value.
 */
using UnityEngine;

public struct NTS_ExplosionInfo
{
    public int OwnerID;
    public int ItemID;


    public static NTS_ExplosionInfo Null()
    {
        return new NTS_ExplosionInfo();
    }
}
