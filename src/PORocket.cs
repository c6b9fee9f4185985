/*
 * Flies a rocket in a straight line, testing each frame the segment from its current position to
 * its next position through CombatManager. ReInit stores the flight data and works out a one-time
 * catch-up offset from the spawn timestamp. Update checks the lifetime timer, then Update2 runs
 * TryHit and, only if the rocket is still active, advances the transform. A hit deactivates the
 * rocket and can spawn a radiation explosion and a lingering POProjectileStay at the hit point.
 * Save and Load round-trip direction, pose, next position, dealer, item and timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class PORocket : PoolObject
{
    [SerializeField]
    public TParticleSystem TParicleSystemBurst;

    [SerializeField]
    public List<Renderer> Renderers;

    [SerializeField]
    public NTTimerCoolDown ntTimerCoolDown = new NTTimerCoolDown(5000l);

    Item itemRocket;
    object damageDealer;
    PSIExplosion psiExplosion;
    /// <summary>
    /// The seed goes to TryHitFromRocket on every hit test. It is not saved, so Load leaves
    /// whatever value the pooled object last held.
    /// </summary>
    int seed;

    /// <summary>
    /// Aim info is passed to the hit test. Like the seed, it is not part of the save.
    /// </summary>
    ProjectileAimHitInfo pahi;
    Vector3 direction;
    Vector3 nextPosition;
    /// <summary>
    /// The distance the rocket should already have covered between its spawn timestamp and now. It
    /// is added to one step and then cleared.
    /// </summary>
    Vector3 firstoffSet;

    public override void InitPoolObject(PoolObjectManager.ObjectPool linkedObjectPool)
    {
        base.InitPoolObject(linkedObjectPool);

        this.TParicleSystemBurst.Init();
    }

    public void ReInit(object damageDealer, Item itemRocket, Vector3 position, Vector3 direction, PSIExplosion psiExplosion, long timeStamp, int seed, ProjectileAimHitInfo pahi)
    {
        this.damageDealer = damageDealer;
        this.itemRocket = itemRocket;
        this.direction = direction;
        this.psiExplosion = psiExplosion;
        this.pahi = pahi;
        this.seed = seed;

        this.nextPosition = position;
        // Elapsed game time over 1000 scales the direction. If NTTimeGame is 300 past timeStamp,
        // the offset is direction * 0.3.
        firstoffSet = direction * ((NTTimeManager.NTTimeGame - timeStamp) / 1000f);
        // Calling this here puts the rocket at position straight away, and nextPosition already
        // holds the first step plus the catch-up.
        FixedUpdateTransform();
    }

    public void Load(SavePORocket save)
    {
        this.direction = save.Direction;

        this.transform.position = save.Position;
        this.transform.rotation = save.Rotation;

        this.nextPosition = save.NextPosition;
        this.damageDealer = NTIdentityManager.GetObjectAs<object>(save.DamageDealer);
        this.itemRocket = ItemDataBase.GetItemByID(save.ItemWeapon);
        // The explosion is taken from the item rather than from the save, which needs the item to
        // be an ItemRocket.
        this.psiExplosion = ((ItemRocket)itemRocket).PSIExplosion;

        this.ntTimerCoolDown.Load(save.SaveNTTimer);
    }

    public SavePORocket Save()
    {
        SavePORocket save = new SavePORocket()
        {
            Direction = this.direction,

            Position = this.transform.position,
            Rotation = this.transform.rotation,

            NextPosition = this.nextPosition,
            DamageDealer = NTIdentityManager.GetIDOfObject(damageDealer),
            ItemWeapon = this.itemRocket.PSIItem.ID,

            SaveNTTimer = this.ntTimerCoolDown.Save(),
        };
        return save;
    }

    private void Update()
    {
        if (!IsActive)
            return;

        ntTimerCoolDown.Update();

        if (ntTimerCoolDown.Check())
        {
            // There is no return after deactivating. Update2 checks IsActive itself, so an expired
            // rocket neither hits nor moves.
            DeActivateObject();
           
        }

        Update2();
    }

    private void Update2()
    {
        if (!IsActive)
            return;

        // The hit test runs before the move, so the segment tested is the one the rocket is about
        // to cover.
        TryHit();

        // TryHit may have deactivated the rocket. Moving it now would overwrite the zero position
        // that DeActivateObject just set.
        if (!IsActive)
            return;

        FixedUpdateTransform();
    }

    protected void TryHit()
    {
        List<Collider> lisOfColliderIgnoreds = null;
        // Only an Animal dealer supplies colliders for the ray test to ignore; any other dealer
        // passes null.
        if (damageDealer is Animal)
        {
            lisOfColliderIgnoreds = Creature.TryGetCombatControllerOfCreature(damageDealer).CombatViewController.CollidersdIgnoreRayCast;
        }

        if (CombatManager.TryHitFromRocket(this.transform.position, nextPosition, damageDealer, 1f, psiExplosion, this.seed, pahi, lisOfColliderIgnoreds))
        {
            this.DeActivateObject();

            ItemRocket itemRocket = this.itemRocket as ItemRocket;
            // The as-cast gives null for items that are not an ItemRocket, which skips both
            // spawns. A zero intensity means there is no radiation explosion or lingering source
            // to spawn.
            if (itemRocket != null && itemRocket.AmmoPSIRadiationExplosion.Itensity != 0f)
            {
                // The explosion and the lingering projectile are placed at the hit point and
                // direction that CombatManager exposes after the test.
                RadiationManager.NTSpawnRadiationExplosionServer(itemRocket.AmmoPSIRadiationExplosion, CombatManager.LastRocketHitPoint, damageDealer);
            }

            if (itemRocket != null && itemRocket.AmmoPSIRadiationSource.Itensity != 0f)
            {
                CombatManager.TrySpawnPOProjectileStayServer(this.itemRocket, CombatManager.LastRocketHitPoint, CombatManager.LastRocketHitDirection);
            }
        }
    }

    protected void FixedUpdateTransform()
    {
        transform.position = nextPosition;
        // Moves by the frame's deltaTime since it is called from Update, so the distance over time
        // does not depend on frame rate. The catch-up offset is applied only once.
        nextPosition += direction * Time.deltaTime * NTTimeManager.SPEED_MODIFIER + firstoffSet;
        firstoffSet = Vector3.zero;
        transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
    }

    public override void ActivateObject()
    {
        this.IsActive = true;
        base.ActivateObject();

        ntTimerCoolDown.SetMin();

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
