using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Save instance od pool object manager
/// </summary>
[Serializable]
public class SavePoolObjectManager
{
    /// <summary>
    /// The save pool object projeciles
    /// </summary>
    public List<SavePOProjectile> SavePOProjectilesBullet = new List<SavePOProjectile>();

    /// <summary>
    /// The save pool object projeciles arrow
    /// </summary>
    public List<SavePOProjectile> SavePOProjectilesArrow = new List<SavePOProjectile>();

    /// <summary>
    /// The save pool object projeciles
    /// </summary>
    public List<SavePOProjectileStay> SavePOProjectilesStay = new List<SavePOProjectileStay>();

    /// <summary>
    /// The save pool object stick projeciles
    /// </summary>
    public List<SavePoolObjectStickProjectile> SavePoolObjectStickProjectiles = new List<SavePoolObjectStickProjectile>();

    /// <summary>
    /// The save pool object projeciles weapon
    /// </summary>
    public List<SavePORocket> SavePORockets = new List<SavePORocket>();

    /// <summary>
    /// The save pool object artillery projeciles weapon
    /// </summary>
    public List<SavePOArtilleryProjectile> SavePOArtilleryProjectiles = new List<SavePOArtilleryProjectile>();

    /// <summary>
    /// The save pool object shell
    /// </summary>
    public List<SavePOShell> SavePOShells = new List<SavePOShell>();

    /// <summary>
    /// The save pool object explosion
    /// </summary>
    public List<SavePOExplosion> SavePOExplosions = new List<SavePOExplosion>();

    /// <summary>
    /// The save pool object explosion
    /// </summary>
    public List<SavePOFlame> SavePOFlames = new List<SavePOFlame>();
    /// <summary>
    /// The save pool object fire
    /// </summary>
    public List<SavePOFire> SavePOFires = new List<SavePOFire>();
    /// <summary>
    /// The save pool object tree burning
    /// </summary>
    public List<SavePOTreeBurning> SavePOTreeBurnings = new List<SavePOTreeBurning>();
    /// <summary>
    /// The save pool object volcano chunk
    /// </summary>
    public List<SavePOVolcanoChunk> SavePOVolcanoChunks = new List<SavePOVolcanoChunk>();
}

/// <summary>
/// save instance of pool object projectile
/// </summary>
[Serializable]
public class SavePOProjectile
{
    public Vector3 Direction;
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 NextPosition;
    public Vector3 HitPosition;
    /// <summary>
    /// The key
    /// </summary>
    public string Key;
    /// <summary>
    /// The flight distance
    /// </summary>
    public float FlightDistance;
    /// <summary>
    /// The is hit
    /// </summary>
    public bool IsHit;
    /// <summary>
    /// The maximum distance
    /// </summary>
    public float MaxDistance;
    /// <summary>
    /// The damage dealer
    /// </summary>
    public int DamageDealer;
    /// <summary>
    /// The seed
    /// </summary>
    public int Seed;
    /// <summary>
    /// The item rocket
    /// </summary>
    public int ItemRocket;
    /// <summary>
    /// The save nttimer
    /// </summary>
    public SaveNTTimerCoolDown SaveNTTimer;
    /// <summary>
    /// BULLET OR ARROW
    /// </summary>
    public string projectileType;
}
/// <summary>
/// save instance of a flame
/// </summary>
[Serializable]
public class SavePOFlame
{
    public Vector3 Direction;
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 NextPosition;
    public Vector3 StartPosition;
    /// <summary>
    /// The key
    /// </summary>
    public string Key;
    /// <summary>
    /// The speed
    /// </summary>
    public float Speed;
    /// <summary>
    /// The flight distance
    /// </summary>
    public float FlightDistance;
    /// <summary>
    /// The maximum distance
    /// </summary>
    public float MaxDistance;
    /// <summary>
    /// The damage dealer
    /// </summary>
    public int DamageDealer;
    /// <summary>
    /// The seed
    /// </summary>
    public int Seed;
    /// <summary>
    /// The item rocket
    /// </summary>
    public int ItemRocket;
    /// <summary>
    /// The save nttimer
    /// </summary>
    public SaveNTTimerCoolDown SaveNTTimer;
}
/// <summary>
/// save instance of fire
/// </summary>
[Serializable]
public class SavePOFire
{
    public Vector3 StartScale;
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 Scale;
    /// <summary>
    /// The key
    /// </summary>
    public string Key;
    /// <summary>
    /// The save tparticle system
    /// </summary>
    public SaveTParticleSystem SaveTParticleSystem = new SaveTParticleSystem();
    /// <summary>
    /// The is waiting for real deactivate
    /// </summary>
    public bool IsWaitingForRealDeactivate;
    /// <summary>
    /// The nttimer real deactivate
    /// </summary>
    public SaveNTTimerCoolDown NTTimerRealDeactivate = new SaveNTTimerCoolDown();

    /// <summary>
    /// The current scale factor
    /// </summary>
    public float CurrentScaleFactor = 1f;

    /// <summary>
    /// The referenced object identifier
    /// </summary>
    public int ReferencedObjectID = -1;
}
/// <summary>
/// save instance of a burning tree
/// </summary>
[Serializable]
public class SavePOTreeBurning
{
    /// <summary>
    /// The key
    /// </summary>
    public string Key;
    /// <summary>
    /// The terrain tree identifier
    /// </summary>
    public int TerrainTreeID = -1;
}

/// <summary>
/// save instance of pool object projectile stay
/// </summary>
[Serializable]
public class SavePOProjectileStay
{
    public Vector3 Position;
    public Quaternion Rotation;
    /// <summary>
    /// The key
    /// </summary>
    public string Key;
    /// <summary>
    /// The damage dealer
    /// </summary>
    public int DamageDealer;
    /// <summary>
    /// The item rocket
    /// </summary>
    public int ItemRocket;
    /// <summary>
    /// The save nttimer
    /// </summary>
    public SaveNTTimerCoolDown SaveNTTimer;
}
/// <summary>
/// save instance of a rocket
/// </summary>
[Serializable]
public class SavePORocket
{
    public Vector3 Direction;
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 NextPosition;
    /// <summary>
    /// The key
    /// </summary>
    public string Key;
    /// <summary>
    /// The save nttimer
    /// </summary>
    public SaveNTTimerCoolDown SaveNTTimer;
    /// <summary>
    /// The damage dealer
    /// </summary>
    public int DamageDealer;
    /// <summary>
    /// The weapon identifier
    /// </summary>
    public int ItemWeapon;
}
/// <summary>
/// save instance of an artillery projectile
/// </summary>
[Serializable]
public class SavePOArtilleryProjectile
{
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 NextPosition;
    /// <summary>
    /// The key
    /// </summary>
    public string Key;
    /// <summary>
    /// The save flight path
    /// </summary>
    public SaveFlightPath SaveFlightPath;
    /// <summary>
    /// The save nttimer
    /// </summary>
    public SaveNTTimerCoolDown SaveNTTimer;
    /// <summary>
    /// The save nttimer count
    /// </summary>
    public SaveNTTimerCount SaveNTTimerCount;
    /// <summary>
    /// The damage dealer
    /// </summary>
    public int DamageDealer;
    /// <summary>
    /// The weapon identifier
    /// </summary>
    public int ItemWeapon;
}
/// <summary>
/// save instance of volcano chunk
/// </summary>
[Serializable]
public class SavePOVolcanoChunk
{
    public Vector3 Direction;
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 NextPosition;
    /// <summary>
    /// The key
    /// </summary>
    public string Key;

    /// <summary>
    /// The save nttimer
    /// </summary>
    public SaveNTTimerCoolDown SaveNTTimer;
    /// <summary>
    /// The tparicle system burst
    /// </summary>
    public SaveTParticleSystem TParicleSystemBurst;
    /// <summary>
    /// The ev event identifier
    /// </summary>
    public int evEventID;
    /// <summary>
    /// The ev controller identifier
    /// </summary>
    public int evControllerID;
    /// <summary>
    /// The seed
    /// </summary>
    public int seed;
    /// <summary>
    /// The type
    /// </summary>
    public EVEventVolcano.VolcanoChunkSpawnController.TYPE type;

    /// <summary>
    /// The has hit
    /// </summary>
    public bool hasHit;
}
/// <summary>
/// save instance of pool object shell
/// </summary>
[Serializable]
public class SavePOShell
{
    public Vector3 Position;
    public Quaternion Rotation;
    public Vector3 RBVelocity;
    public Vector3 RBAngularVelocity;
    /// <summary>
    /// The key
    /// </summary>
    public string Key;
    /// <summary>
    /// The save nttimer
    /// </summary>
    public SaveNTTimerCoolDown SaveNTTimer;
}
/// <summary>
/// save instance of pool object explosion
/// </summary>
[Serializable]
public class SavePOExplosion
{
    public Vector3 Position;
    /// <summary>
    /// The key
    /// </summary>
    public int Key;
    /// <summary>
    /// The t particle system
    /// </summary>
    public SaveTParticleSystem TParticleSystem;
}

/// <summary>
/// save instance of pool object stickprojectile
/// </summary>
[Serializable]
public class SavePoolObjectStickProjectile
{
    /// <summary>
    /// The save nttimer
    /// </summary>
    public SaveNTTimerCoolDown saveNTTimer;
}
