/*
 * Plays a particle impact effect that can follow a moving target, and deactivates itself once the
 * particle system reports it has stopped. ReInitStickTransform records the effect's pose relative
 * to the target, and LateUpdate reapplies that pose every frame, so the effect stays attached
 * without being parented. With no target, the effect stays where it was placed.
 */
using UnityEngine;

public class POStickImpact : PoolObject
{
    [SerializeField]
    protected TParticleSystem TParticleSystem;

    /// <summary>
    /// Must be public. Used in inspector
    /// </summary>
    public Transform StickTransform;

    // Pose relative to StickTransform, kept while following it.
    public Vector3 LocalStickPosition;
    public Quaternion LocalStickRoattion;

    public POStickImpact()
    {
        LocalStickPosition = Vector3.zero;
        LocalStickRoattion = Quaternion.identity;
    }

    public override void InitPoolObject(PoolObjectManager.ObjectPool linkedObjectPool)
    {
        base.InitPoolObject(linkedObjectPool);
        this.TParticleSystem.Init();
    }

    public override void ActivateObject()
    {
        this.IsActive = true;
        base.ActivateObject();
        this.TParticleSystem.Stop();
        this.TParticleSystem.Play();
        SetVisible(true);
    }

    public override void DeActivateObject()
    {
        this.IsActive = false;
        base.DeActivateObject();
        this.TParticleSystem.Stop();
        this.transform.position = Vector3.zero;
        SetVisible(false);
    }

    /// <summary>
    /// LateUpdate runs after all Update calls in the frame, so the target pose read here already
    /// includes that frame's movement.
    /// </summary>
    private void LateUpdate()
    {
        if (!IsActive)
            return;

        if(this.TParticleSystem.IsStopped())
        {
            DeActivateObject();
        }

        if (StickTransform == null)
            return;

        // The stored offset is turned by the target's current rotation. An offset of (0,0,1) on a
        // target yawed 90 degrees ends up one unit along world x from the target.
        this.transform.position = StickTransform.position + StickTransform.rotation * LocalStickPosition;
        this.transform.rotation = StickTransform.rotation * LocalStickRoattion;
    }

    public override void SetAllSpeeds(float speed)
    {
        base.SetAllSpeeds(speed);
        this.TParticleSystem.SetSimulationSpeed(speed);
    }

    public void ReInitStickTransform(Transform stickTransform)
    {
        this.StickTransform = stickTransform;
        if (this.StickTransform == null)
        {
            this.LocalStickPosition = Vector3.zero;
            this.LocalStickRoattion = Quaternion.identity;
        }
        else
        {
            // Parenting to the target for a moment lets Unity work out localPosition and
            // localRotation relative to it. The old parent is put back afterwards, so the
            // hierarchy is unchanged.
            Transform parent = this.transform.parent;
            this.transform.SetParent(stickTransform);
            // localPosition is in the target's scaled space, so it is multiplied by lossyScale to
            // give the world-size offset that LateUpdate rotates. With a scale of 2, a local
            // offset of 0.5 becomes 1.
            this.LocalStickPosition = Vector3.Scale(this.transform.localPosition, stickTransform.lossyScale);
            this.LocalStickRoattion = this.transform.localRotation;
            this.transform.SetParent(parent);
        }
    }

    private void SetVisible(bool isVisible)
    {
        this.TParticleSystem.SetVisible(isVisible);
    }
}
