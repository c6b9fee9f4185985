/*
 * Pooled flame projectile. ReInit places it and sets its path. Each fixed step it tests the
 * segment from its current position to its next one for a hit through CombatManager, then moves.
 * It deactivates on a hit, on reaching its maximum distance, or when the despawn timer expires.
 * Save and Load persist its motion and timer, and Load rebuilds the combat data from the weapon
 * item.
 */
using UnityEngine;

public class POFlame : PoolObject
{
    [SerializeField]
    private float speed = 2f;
    private float maxDistance = 25f;
    private float flightDistance;
    private Item itemWeapon;
    private object damageDealer;
    private int seed;
    private ProjectileAimHitInfo pahi;
    private Vector3 direction;
    private Vector3 nextPosition;
    private Vector3 startPosition;
    private Vector3 firstoffSet;

    public CombatInfoFlame CombatInfoFlame = new CombatInfoFlame();

    private bool isMaxDistanceReached;

    private NTTimerCoolDown ntTimerDespawn = new NTTimerCoolDown(5000);

    public POFlame()
    {
    }

    public void ReInit(object damageDealer, Item itemWeapon, Vector3 position, Vector3 direction, int seed, float maxDistance, float speed, long timeStamp, ProjectileAimHitInfo pahi = null)    //needs to be called before activation
    {
        this.seed = seed;
        this.damageDealer = damageDealer;
        this.itemWeapon = itemWeapon;
        this.direction = direction;
        // The stored limit is one unit shorter than the requested range.
        this.maxDistance = maxDistance - 1;
        this.pahi = pahi;
        this.speed = speed;

        nextPosition = position;
        startPosition = position;

        // Catch-up offset for the first step: direction × speed × (game time since timeStamp) /
        // 1000. With speed 2 and a difference of 500, the first step goes direction × 1 further.
        firstoffSet = direction * speed * ((NTTimeManager.NTTimeGame - timeStamp) / 1000f);
        isMaxDistanceReached = false;

        // Places the flame at the start and computes the first nextPosition, so the first TryHit
        // has a segment to test.
        FixedUpdateTransform();

    }


    public void Load(SavePOFlame save)
    {
        direction = save.Direction;

        transform.position = save.Position;
        transform.rotation = save.Rotation;
        nextPosition = save.NextPosition;
        flightDistance = save.FlightDistance;
        maxDistance = save.MaxDistance;
        seed = save.Seed;
        damageDealer = NTIdentityManager.GetObjectAs<object>(save.DamageDealer);


        itemWeapon = ItemDataBase.GetItemByID(save.ItemRocket);
        // The combat data is not saved. It is rebuilt from the weapon item.
        CombatInfoFlame = new CombatInfoFlame();
        CombatInfoFlame = CombatInfoFlame.LoadFromItem(itemWeapon);

        ntTimerDespawn.Load(save.SaveNTTimer);

        speed = save.Speed;

        startPosition = save.StartPosition;
    }

    public SavePOFlame Save()
    {
        SavePOFlame savePOFlame = new SavePOFlame()
        {
            Direction = direction,
            Position = transform.position,
            Rotation = transform.rotation,
            NextPosition = nextPosition,
            Speed = speed,
            FlightDistance = flightDistance,
            MaxDistance = maxDistance,
            Seed = seed,
            DamageDealer = NTIdentityManager.GetIDOfObject(damageDealer),
            ItemRocket = itemWeapon.PSIItem.ID,
            SaveNTTimer = ntTimerDespawn.Save(),
            StartPosition = startPosition
        };

        return savePOFlame;
    }


    //needed for overtime spawn
    public void UpdateProjectile()
    {
        // Advances the same despawn timer as Update, for callers that step the projectile
        // themselves.
        if (!IsActive)
            return;

        ntTimerDespawn.Update();
        if (ntTimerDespawn.Check())
            DeActivateObject();




    }

    // Update is called once per frame
    void Update()
    {
        if (!IsActive)
            return;

        ntTimerDespawn.Update();
        if (ntTimerDespawn.Check())
            DeActivateObject();
    }

    private void FixedUpdate()
    {
        if (!IsActive)
            return;

        // The step about to be taken is tested before moving, so a hit stops the flame before it
        // passes through.
        TryHit();

        // A successful TryHit deactivates the flame through SetHit.
        if (!IsActive) //was ded after hit
            return;

        // The clipped final segment was already hit-tested above, so the flame can still hit
        // something at the end of its range.
        if (isMaxDistanceReached)
        {
            DeActivateObject();
            return;//no moving anymore
        }

        FixedUpdateTransform();
    }

    protected void TryHit()
    {
        if (CombatManager.TryHitStatusControllerFromFlame(transform.position, nextPosition, CombatInfoFlame, damageDealer, seed, out RaycastHit hittestNode, pahi: pahi))
        {
            SetHit(hittestNode.point);
        }
    }

    public void SetHit(Vector3 position)
    {

        DeActivateObject();
    }

    protected void FixedUpdateTransform()
    {
        transform.position = nextPosition;
        // The catch-up offset is added on the first step only and then cleared.
        nextPosition += direction * Time.fixedDeltaTime * NTTimeManager.SPEED_MODIFIER * speed + firstoffSet;
        firstoffSet = Vector3.zero;
        transform.rotation = Quaternion.LookRotation(direction, Vector3.up);

        // Measured from the start position, so for a unit direction the overshoot is pulled back
        // exactly. With a limit of 24 and a distance of 24.6, nextPosition moves back by 0.6.
        float flightDistance = (startPosition - nextPosition).magnitude;
        if (flightDistance > maxDistance)
        {
            nextPosition -= direction * (flightDistance - maxDistance);
            isMaxDistanceReached = true;
        }
    }


    public override void ActivateObject()
    {
        IsActive = true;
        base.ActivateObject();
        // Each activation restarts the despawn timer.
        ntTimerDespawn.SetMin();
        SetVisible(true);
    }

    public override void DeActivateObject()
    {
        IsActive = false;
        base.DeActivateObject();
        transform.position = Vector3.zero;
        flightDistance = 0;

        SetVisible(false);
    }

    private void SetVisible(bool isVisible)
    {

    }


}
