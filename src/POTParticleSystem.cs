/*
 * A pooled wrapper for a TParticleSystem. It plays the system on activation and deactivates itself
 * on the first Update in which the system reports it has stopped.
 */
using UnityEngine;

public class POTParticleSystem : PoolObject
{
    [SerializeField]
    protected TParticleSystem TParticleSystem;

    public override void InitPoolObject(PoolObjectManager.ObjectPool linkedObjectPool)
    {
        base.InitPoolObject(linkedObjectPool);
        this.TParticleSystem.Init();
    }

    void Update()
    {
        if (!IsActive)
            return;
        
        if(this.TParticleSystem.IsStopped())
        {
            DeActivateObject();
        }
    }

    public override void ActivateObject()
    {
        // The GameObject is switched on before the base activation and the particle restart, and
        // switched off last on deactivation, so it stays inactive while pooled.
        base.gameObject.SetActive(true);
        base.ActivateObject();
        this.TParticleSystem.Stop();
        this.TParticleSystem.Play();
        IsActive = true;
    }

    public override void DeActivateObject()
    {
        base.DeActivateObject();
        this.TParticleSystem.Stop();
        IsActive = false;
        base.gameObject.SetActive(false);
    }

    public override void SetAllSpeeds(float speed)
    {
        base.SetAllSpeeds(speed);
        this.TParticleSystem.SetSimulationSpeed(speed);
    }
}
