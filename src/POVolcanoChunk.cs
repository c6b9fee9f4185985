/*
 * Moves a volcano chunk in a straight line each frame and tests the segment it is about to cover
 * through EnvironmentEventManager, tagged with its event and controller IDs. ReInit sets a
 * one-time catch-up offset from the spawn timestamp, and Update2 runs the hit test before each
 * move. After a hit, the burst particles stop, no further hit tests run and the chill-out timer
 * starts advancing. The chunk is deactivated when either that timer or the overall despawn timer
 * expires. Save and Load cover the flight state, the hit flag, the IDs, the seed, the type and the
 * particle system.
 */
using UnityEngine;
using System.Collections.Generic;

public class POVolcanoChunk : PoolObject
{
    [SerializeField]
    public TParticleSystem TParicleSystemBurst;

    [SerializeField]
    public List<Renderer> Renderers;

    [SerializeField]
    public NTTimerCoolDown ntTimerDespawn = new NTTimerCoolDown(30000l);

    /// <summary>
    /// This timer is advanced only while hasHit is true.
    /// </summary>
    [SerializeField]
    public NTTimerCoolDown ntTimerChillOut = new NTTimerCoolDown(15000);

    int evEventID;
    int evControllerID;
    int seed;
    EVEventVolcano.VolcanoChunkSpawnController.TYPE type;
    /// <summary>
    /// Once set, TryHit returns at once, but the chunk keeps moving until a timer deactivates it.
    /// </summary>
    bool hasHit;
    Vector3 direction;
    Vector3 nextPosition;
    Vector3 firstoffSet;

    public override void InitPoolObject(PoolObjectManager.ObjectPool linkedObjectPool)
    {
        base.InitPoolObject(linkedObjectPool);

        this.TParicleSystemBurst.Init();
    }

    public void ReInit(Vector3 position, Vector3 direction, int evEventID, int evControllerID, long timeStamp, int seed, EVEventVolcano.VolcanoChunkSpawnController.TYPE type)
    {
        this.direction = direction;
        this.evEventID = evEventID;
        this.evControllerID = evControllerID;
        this.seed = seed;
        this.type = type;

        this.nextPosition = position;
        // Elapsed game time over 1000 scales the direction. A spawn 500 past its timestamp gives
        // an offset of direction * 0.5, which is applied in the first step only.
        firstoffSet = direction * ((NTTimeManager.NTTimeGame - timeStamp) / 1000f);
        FixedUpdateTransform();
    }

    public void Load(SavePOVolcanoChunk save)
    {
        this.direction = save.Direction;

        this.transform.position = save.Position;
        this.transform.rotation = save.Rotation;

        this.nextPosition = save.NextPosition;
        this.ntTimerDespawn.Load(save.SaveNTTimer);

        // The particle system is initialised again here before its saved state is applied.
        this.TParicleSystemBurst.Init();

        this.TParicleSystemBurst.Load(save.TParicleSystemBurst);

        this.evControllerID = save.evControllerID;
        this.evEventID = save.evEventID;
        this.hasHit = save.hasHit;
        this.seed = save.seed;
        this.type = save.type;
    }

    public SavePOVolcanoChunk Save()
    {
        SavePOVolcanoChunk save = new SavePOVolcanoChunk()
        {
            Direction = this.direction,

            Position = this.transform.position,
            Rotation = this.transform.rotation,

            NextPosition = this.nextPosition,

            SaveNTTimer = this.ntTimerDespawn.Save(),

            TParicleSystemBurst = this.TParicleSystemBurst.Save(false),

            evControllerID = this.evControllerID,
            evEventID = this.evEventID,
            hasHit = this.hasHit,
            seed = this.seed,
            type = this.type,
        };
        return save;
    }

    private void Update()
    {
        if (!IsActive)
            return;

        ntTimerDespawn.Update();

        if (ntTimerDespawn.Check())
        {
            DeActivateObject();
        }

        // The chill-out timer is advanced only after a hit, so a chunk that never hits lasts until
        // the despawn timer ends it.
        if(this.hasHit)
        {
            this.ntTimerChillOut.Update();

            if (ntTimerChillOut.Check())
            {
                DeActivateObject();
            }
        }

        Update2();
    }

    private void Update2()
    {
        // Either timer in Update may have deactivated the chunk; this stops it from hitting or
        // moving afterwards.
        if (!IsActive)
            return;

        TryHit();

        if (!IsActive)
            return;

        FixedUpdateTransform();
    }

    protected void TryHit()
    {
        if (this.hasHit)
            return;

        if (EnvironmentEventManager.TryHitAnythingFromVolcanoChunk(this.transform.position, nextPosition, this.evEventID, this.evControllerID, this.seed, type))
        {
            this.TParicleSystemBurst.Stop();
            this.hasHit = true;
            // Stopping the burst and starting the chill-out marks the chunk as spent while it
            // keeps travelling.
            this.ntTimerChillOut.SetMin();
        }
    }

    protected void FixedUpdateTransform()
    {
        transform.position = nextPosition;
        // Each step adds the direction scaled by deltaTime and SPEED_MODIFIER, plus the catch-up
        // offset on the first call after ReInit only.
        nextPosition += direction * Time.deltaTime * NTTimeManager.SPEED_MODIFIER + firstoffSet;
        firstoffSet = Vector3.zero;
        transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
    }

    public override void ActivateObject()
    {
        this.IsActive = true;
        base.ActivateObject();

        this.ntTimerDespawn.SetMin();
        this.ntTimerChillOut.SetMin();
        // hasHit is cleared on every activation, so a reused chunk can hit again.
        this.hasHit = false;

        this.TParicleSystemBurst.Stop();
        this.TParicleSystemBurst.Play();

        this.SetVisible(true);
    }

    public override void DeActivateObject()
    {
        this.IsActive = false;
        base.DeActivateObject();
        this.transform.position = Vector3.zero;
        this.TParicleSystemBurst.Stop();
        this.SetVisible(false);
    }

    public override void SetAllSpeeds(float speed)
    {
        TParicleSystemBurst.SetSimulationSpeed(speed);
        base.SetAllSpeeds(speed);
    }

    private void SetVisible(bool isVisible)
    {
        TParicleSystemBurst.SetVisible(isVisible);

        foreach (Renderer r in Renderers)
        {
            r.enabled = isVisible;
        }
    }
}
