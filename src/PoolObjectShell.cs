/*
 * A physics-driven pooled object with a despawn timer. Activation switches on the rigidbody, its
 * collisions and the collider, and starts the timer. Deactivation makes the body kinematic and
 * turns collisions off, so a pooled object stays out of the physics world. Visibility comes from
 * comparing the cave transparent layer with the terrain chunk under the object. Save and Load
 * restore the pose, the timer and both rigidbody velocities.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolObjectShell : PoolObject
{
    [SerializeField]
    public List<Renderer> Renderers;

    [SerializeField]
    public Rigidbody RigidBody;

    [SerializeField]
    public Collider Collider;

    [SerializeField]
    public NTTimerCoolDown ntTimerDespawn = new NTTimerCoolDown(5000);

    public override void InitPoolObject(PoolObjectManager.ObjectPool linkedObjectPool)
    {
        base.InitPoolObject(linkedObjectPool);
    }

    public void Load(SavePOShell save)
    {
        transform.position = save.Position;
        transform.rotation = save.Rotation;

        ntTimerDespawn.Load(save.SaveNTTimer);

        // Restoring both velocities lets a loaded object carry on moving as it was when saved.
        RigidBody.velocity = save.RBVelocity;
        RigidBody.angularVelocity = save.RBAngularVelocity;
    }

    public SavePOShell Save()
    {
        return new SavePOShell()
        {
            Position = this.transform.position,
            Rotation = this.transform.rotation,
            SaveNTTimer = ntTimerDespawn.Save(),
            RBVelocity = RigidBody.velocity,
            RBAngularVelocity = RigidBody.angularVelocity
        };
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
    }

    public override void ActivateObject()
    {
        this.IsActive = true;
        base.ActivateObject();
        SetVisible(true);

        RigidBody.isKinematic = false;
        RigidBody.detectCollisions = true;
        Collider.enabled = true;

        ntTimerDespawn.SetMin();

        // This runs after SetVisible(true), so the layer test has the final say on whether the
        // object is shown.
        ResetTransparency();
    }

    public override void DeActivateObject()
    {
        this.IsActive = false;
        base.DeActivateObject();
        SetVisible(false);

        RigidBody.isKinematic = true;
        RigidBody.detectCollisions = false;
        Collider.enabled = false;

        this.transform.position = Vector3.zero;
    }

    public override void ResetTransparency()
    {
        TerrainBlock tb = TF.GetTerrainBlockByGlobalPosition(transform.position);
        // With no terrain block at the position, visibility is left as it was.
        if (tb == null)
            return;

        int layerIndex = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;

        // The object is visible when the layer index is at least one below the chunk's y index.
        // For a chunk at y 5, layer 4 or higher shows it.
        bool isVisible = layerIndex >= tb.TerrainChunk3Y.TerrainChunkIndex.y - 1;

        SetVisible(isVisible);
    }

    private void SetVisible(bool isVisible)
    {
        foreach(Renderer r in Renderers)
        {
            r.enabled = isVisible;
        }
    }
}
