/*
 * Places a lingering projectile at a fixed pose and registers it with RadiationManager as a
 * radiation source for a limited time. ReInit, for a new spawn, or Load, for a restore, fills in
 * the rocket item, the damage dealer and the despawn timer, then adds the source. Save stores the
 * dealer and the item as IDs. Each frame the timer is advanced, and once it reports expiry
 * DeActivateObject hides the renderers and lights and removes the radiation source.
 */
using System.Collections.Generic;
using UnityEngine;

public class POProjectileStay : PoolObject
{
    Item itemRocket;
    object damageDealer;

    [SerializeField]
    public List<Renderer> Renderers;

    [SerializeField]
    public List<Light> Lights;

    /// <summary>
    /// One handle is reused across every spawn and passed to both AddRadiationSource and
    /// RemoveRadiationSource, so each add must be matched by a later deactivation.
    /// </summary>
    RadiationSourceInfo radiationSourceInfo = new RadiationSourceInfo();

    NTTimerCoolDown ntTimerDespawn = new NTTimerCoolDown(5000);

    public void ReInit(object damageDealer, Item itemRocket, Vector3 position, Quaternion rotation, long timeStamp)
    {
        this.itemRocket = itemRocket;
        this.damageDealer = damageDealer;

        transform.position = position;
        transform.rotation = rotation;

        // The radiation source's Time is multiplied by 1000 for the timer, so a Time of 2.5
        // becomes 2500. The cast requires itemRocket to be an ItemRocket; any other Item throws
        // InvalidCastException.
        ntTimerDespawn.ReInit(timeStamp, NTTimeManager.NTTimeGame, (long)(((ItemRocket)itemRocket).AmmoPSIRadiationSource.Time * 1000));

        RadiationManager.AddRadiationSource(radiationSourceInfo, 
                                            ((ItemRocket)itemRocket).AmmoPSIRadiationSource,
                                            this.transform.position, 
                                            NTIdentityManager.GetOwnerIDOfObject(damageDealer),
                                            null);
    }

    public void Load(SavePOProjectileStay save)
    {
        itemRocket = ItemDataBase.GetItemByID(save.ItemRocket);

        transform.position = save.Position;
        transform.rotation = save.Rotation;

        // The dealer is turned back from its saved ID into a plain object, and its owner ID then
        // feeds the restored radiation source below.
        damageDealer = NTIdentityManager.GetObjectAs<object>(save.DamageDealer);

        ntTimerDespawn.Load(save.SaveNTTimer);

        RadiationManager.AddRadiationSource(radiationSourceInfo,
                                            ((ItemRocket)itemRocket).AmmoPSIRadiationSource,
                                            this.transform.position,
                                            NTIdentityManager.GetOwnerIDOfObject(damageDealer),
                                            null);
    }

    public SavePOProjectileStay Save()
    {
        SavePOProjectileStay save = new SavePOProjectileStay()
        {
            Position = this.transform.position,
            Rotation = this.transform.rotation,

            DamageDealer = NTIdentityManager.GetIDOfObject(damageDealer),
            ItemRocket = this.itemRocket.PSIItem.ID,

            SaveNTTimer = this.ntTimerDespawn.Save(),
        };

       return save;
    }

    /// <summary>
    /// Runs the same expiry step as Update, for callers that drive the projectile themselves.
    /// </summary>
    public void UpdateProjectile()
    {
        if (!IsActive)
            return;

        ntTimerDespawn.Update();

        if (ntTimerDespawn.Check())
        {
            DeActivateObject();
        }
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

        ntTimerDespawn.SetMin();

        SetVisible(true);
    }

    public override void DeActivateObject()
    {
        this.IsActive = false;
        base.DeActivateObject();
        this.transform.position = Vector3.zero;
        this.transform.position = Vector3.zero;
        SetVisible(false);

        // Removing the source here is what ends the radiation effect. It runs on every
        // deactivation, including timer expiry.
        RadiationManager.RemoveRadiationSource(this.radiationSourceInfo);
    }

    private void SetVisible(bool isVisible)
    {
        foreach (Renderer r in Renderers)
        {
            r.enabled = isVisible;
        }

        foreach (Light l in Lights)
        {
            l.enabled = isVisible;
        }
    }
}
