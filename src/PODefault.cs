/*
 * Pooled particle effect that restarts its particle system on activation and, checking each frame,
 * returns itself to the pool once the system has stopped.
 */
using UnityEngine;

public class PODefault : PoolObject
{
    [SerializeField]
    protected TParticleSystem TParticleSystem;

    public override void InitPoolObject(PoolObjectManager.ObjectPool linkedObjectPool)
    {
        base.InitPoolObject(linkedObjectPool);

        TParticleSystem.Init();
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsActive)
            return;

        if (TParticleSystem.IsStopped())
        {
            DeActivateObject();
            return;
        }
    }

    public override void ActivateObject()
    {
        IsActive = true;
        base.ActivateObject();

        // Stop followed by Play restarts the effect from the beginning, even if it was still
        // running from an earlier use.
        TParticleSystem.Stop();
        TParticleSystem.Play();

        SetVisible(true);
    }

    /// <summary>
    /// Unlike ActivateObject, this neither restarts nor shows the particle system.
    /// </summary>
    public override void ActivateObjectFromLoad()
    {
        IsActive = true;
        base.ActivateObjectFromLoad();
    }

    public override void DeActivateObject()
    {
        IsActive = false;
        base.DeActivateObject();
        TParticleSystem.Stop();//should allready stoped but just to be sure
        // The deactivated instance is parked at the world origin.
        transform.position = Vector3.zero;

        SetVisible(false);
    }

    public override void SetAllSpeeds(float speed)
    {
        base.SetAllSpeeds(speed);
        TParticleSystem.SetSimulationSpeed(speed);
    }

    private void SetVisible(bool isVisible)
    {
        TParticleSystem.SetVisible(isVisible);
    }
}
