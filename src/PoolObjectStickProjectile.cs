/*
 * A pooled projectile that stays attached to a target transform until its despawn timer runs out.
 * ReInitStickTransform stores the pose relative to the target. LateUpdate advances the timer and
 * reapplies that pose every frame. On activation, visibility is decided by comparing the cave
 * transparent layer with the chunk under the object. Only the timer is saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolObjectStickProjectile : PoolObject
{
    [SerializeField]
    public NTTimerCoolDown ntTimerDespawn;

    [SerializeField]
    public List<Renderer> Renderers;

    /// <summary>
    /// Must be public. Used in inspector
    /// </summary>
    public Transform StickTransform;

    // Pose relative to StickTransform, kept while following it.
    public Vector3 LocalStickPosition;
    public Quaternion LocalStickRoattion;

    public PoolObjectStickProjectile()
    {
        ntTimerDespawn = new NTTimerCoolDown(15000);

        LocalStickPosition = Vector3.zero;
        LocalStickRoattion = Quaternion.identity;
    }

    public void Load(SavePoolObjectStickProjectile save)
    {
        // Only the despawn timer is restored; the target and the offsets are not part of the save.
        this.ntTimerDespawn.Load(save.saveNTTimer);
    }

    public SavePoolObjectStickProjectile Save()
    {
        SavePoolObjectStickProjectile save = new SavePoolObjectStickProjectile()
        {
            saveNTTimer = ntTimerDespawn.Save()
        };

        return save;
    }

    public override void ActivateObject()
    {
        this.IsActive = true;
        base.ActivateObject();
        SetVisible(true);
        ResetTransparency();
    }

    public override void DeActivateObject()
    {
        this.IsActive = false;
        base.DeActivateObject();
        this.transform.position = Vector3.zero;
        SetVisible(false);
    }

    private void LateUpdate()
    {
        if (!IsActive)
            return;

        this.ntTimerDespawn.Update();
        if(this.ntTimerDespawn.CheckWithReset())
        {
            this.DeActivateObject();
        }

        // A projectile with no target keeps its current pose and simply waits for the timer.
        if (StickTransform == null)
            return;

        // The offset is turned by the target's current rotation. A target at the origin, turned
        // 180 degrees about y, with an offset of (0,0,1), puts the projectile at (0,0,-1).
        this.transform.position = StickTransform.position + StickTransform.rotation * LocalStickPosition;
        this.transform.rotation = StickTransform.rotation * LocalStickRoattion;
    }

    public void ReInitStickTransform(Transform stickTransform)
    {
        this.StickTransform = stickTransform;
        if(this.StickTransform == null)
        {
            this.LocalStickPosition = Vector3.zero;
            this.LocalStickRoattion = Quaternion.identity;
        }
        else
        {
            // Parenting to the target for a moment gives localPosition and localRotation relative
            // to it, and the old parent is then put back.
            Transform parent = this.transform.parent;
            this.transform.SetParent(stickTransform);
            // Scaling by lossyScale turns the scaled local offset into a world-size one. With a
            // target scale of 3, a local offset of 1 becomes 3.
            this.LocalStickPosition = Vector3.Scale(this.transform.localPosition, stickTransform.lossyScale);
            this.LocalStickRoattion = this.transform.localRotation;
            this.transform.SetParent(parent);
        }
    }

    public override void ResetTransparency()
    {
        TerrainBlock tb = TF.GetTerrainBlockByGlobalPosition(transform.position);
        if (tb == null)
            return;

        int layerIndex = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;

        // Visible when the layer index is at least the chunk's y index minus one. For example,
        // chunk y 2 needs layer 1 or above.
        bool isVisible = layerIndex >= tb.TerrainChunk3Y.TerrainChunkIndex.y - 1;

        SetVisible(isVisible);
    }

    private void SetVisible(bool isVisible)
    {
        foreach (Renderer r in Renderers)
        {
            r.enabled = isVisible;
        }
    }
}
