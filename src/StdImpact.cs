/*
 * A pooled impact effect using Unity's ParticleSystem. It plays on activation and deactivates
 * itself on the first Update in which the system reports isStopped.
 */
using UnityEngine;

public class StdImpact : PoolObject {

    [SerializeField]
    protected ParticleSystem ParticleSystem;

    private void Update()
    {
        if (!IsActive)
            return;

        if(this.ParticleSystem.isStopped)
        {
            DeActivateObject();
        }
    }

    public override void ActivateObject()
    {
        // The GameObject is switched on before playing and switched off last, so it stays inactive
        // while pooled.
        base.gameObject.SetActive(true);
        base.ActivateObject();
        this.ParticleSystem.Stop();
        this.ParticleSystem.Play();
        IsActive = true;
    }

    public override void DeActivateObject()
    {
        base.DeActivateObject();
        this.ParticleSystem.Stop();
        IsActive = false;
        base.gameObject.SetActive(false);
    }
}
