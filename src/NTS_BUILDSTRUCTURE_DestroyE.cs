using UnityEngine;

/// <summary>
/// A structure destruction by an explosion: destroyed ids, damaged components and the explosion to spawn.
/// </summary>
public struct NTS_BUILDSTRUCTURE_DestroyE
{
    public long TimeStamp;

    public int NTIdentityIDDamageDealer;

    public Vector3 ExplosionPosition;

    public int ExplosionEffectID;

    public float FireSpawnRange;

    public Vector2 FirePower;

    public float FireIgniteTime;

    public bool IsSpawnExplosion;

    public int NTIdentiyIDInitCLIENT;

    public int[] NTIdentidyIDs;

    public NTS_BuildComponentDamageWT[] NTS_BuildComponentDamageWTs;

    public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;

    public short MaxLengthDestroyed;

    public short MaxLengthDamaged;

    public byte PartIndex;
}
