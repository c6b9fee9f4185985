/*
 * Runs an Npc's rocket launcher. A nested RPGShootController cycles through a reload phase and an
 * aim phase in game time and raises IsShot when the scheduled shot is due. On the server, Update
 * turns that flag into an NTS_CombatSpawnRocket message. It spawns the rocket locally through
 * NTSpawnRocket and sends the same message to clients, which spawn it through NTShootRocketClient.
 * NTSpawnRocket also records the shot time and removes one ammo item, which together with
 * EquipAmmo decides whether the rocket model in the holder is shown. CreateRocket keeps itemRocket
 * and its model goRocket in step.
 */
using UnityEngine;

public class WeaponControllerRocketLauncher : EquipmentBase
{
    GameObject goRocket;
    ItemRocket itemRocket;

    [SerializeField] public Transform TransformBulletOutput;
    [SerializeField] public Transform TransformRocketHolder;
    [SerializeField] public TParticleSystem TParticleSystemBurst;
    [SerializeField] protected WeaponAimControllerI WeaponAimController;
    [SerializeField] public TAudioController TAudioController = new TAudioController();

    RPGShootController rpgShootController = new RPGShootController();

    //======================================
    public override void Init(Npc npc, ItemEquipment itemEquipment)
    {
        // The cast requires an ItemWeaponRangeRPG. The weapon starts disarmed, and the shoot
        // controller takes its aim and reload times from the item.
        base.Init(npc, itemEquipment);
        //
        SetArmed(false);
        //
        rpgShootController.Init((ItemWeaponRangeRPG)itemEquipment);
        TParticleSystemBurst.Init();
    }

    public void Load(SaveWeaponRPGController save)
    {
        Load((SaveEquipmentBase)save);
        WeaponAimController.Load(save.WeaponAimController);
        // Applies the aim pose right after loading instead of waiting for the next Update.
        WeaponAimController.UpdateAimController(transform, IsAiming);
        //
        itemRocket = SaveItem.ConvertTo<ItemRocket>(save.ItemRocket);
        //
        rpgShootController.CurrentSeed = save.CurrentSeed;
        // Restores the schedule fields directly. The aim and reload durations come from Init.
        rpgShootController.IsActive = save.IsActive;
        rpgShootController.TimeStampStart = save.TimeStampStart;
        rpgShootController.TimeStampNextShot = save.TimeStampNextShot;
        rpgShootController.TimeStampLastShot = save.TimeStampLastShot;
        //
        TParticleSystemBurst.Load(save.TParticleSystem);
        //
        CreateRocket(itemRocket);
    }

    public SaveWeaponRPGController Save()
    {
        // Stores the rocket item with the schedule so Load can rebuild the rocket model.
        SaveWeaponRPGController save = new SaveWeaponRPGController
        {
            WeaponAimController = WeaponAimController.Save(),
            //
            ItemRocket = SaveItem.ConvertFrom(itemRocket),
            //
            CurrentSeed = rpgShootController.CurrentSeed,
            IsActive = rpgShootController.IsActive,
            TimeStampStart = rpgShootController.TimeStampStart,
            TimeStampNextShot = rpgShootController.TimeStampNextShot,
            TimeStampLastShot = rpgShootController.TimeStampLastShot,
            //
            TParticleSystem = TParticleSystemBurst.Save(),
        };
        //
        Save((SaveEquipmentBase)save);
        return save;
    }

    public override void ReInitAiming(bool isAiming, long timeStamp, int seed)
    {
        // Recomputes the schedule so that reload time already passed since the last shot counts
        // toward the next shot.
        base.ReInitAiming(isAiming, timeStamp, seed);
        //
        rpgShootController.ReInit(isAiming, timeStamp, seed);
    }

    //======================================
    void Update()
    {
        // The aim pose, UI aim value and shoot schedule update every frame, on server and client
        // alike, before any armed or target check.
        WeaponAimController.UpdateAimController(transform, IsAiming);
        //
        Npc.UIIconNpcNamePanelScript.SetAimingValue(rpgShootController.AimingFactor);
        //
        rpgShootController.Update();
        // The holder is hidden when the shoot controller hides the rocket, ammo is empty or the
        // equipment is invisible. It is shown again only when all three allow it. The two checks
        // are exact opposites, so at most one of them toggles per frame.
        if (TransformRocketHolder.gameObject.activeSelf)
        {
            if (rpgShootController.IsRocketVisible == false || Npc.NpcItemUseController.AmmoUseController.IsAmmoEmpty() || EquipmentVisibilityInfo.IsVisible == false)
            {
                TransformRocketHolder.gameObject.SetActive(false);
            }
        }
        if (!TransformRocketHolder.gameObject.activeSelf)
        {
            if (rpgShootController.IsRocketVisible && !Npc.NpcItemUseController.AmmoUseController.IsAmmoEmpty() && EquipmentVisibilityInfo.IsVisible)
            {
                TransformRocketHolder.gameObject.SetActive(true);
            }
        }
        //
        if (!IsArmed || Npc.CreatureCombatController.StatusControllerTarget == null || Npc.NpcItemUseController.AmmoUseController.IsNull()) { return; }
        //
        if (NTSettings.IsServer() == false) { return; } // Client doesn't control weapons
        //
        if (rpgShootController.IsShot)
        {
            // Update also resets this flag at the start of each call.
            rpgShootController.IsShot = false; // Is shot handled
            //
            Vector3 position = TransformBulletOutput.position;
            // The aim leads the target at the launcher's ShootSpeed and is spread by
            // ShootAccuracy. It is then multiplied by ShootSpeed, so Direction holds the direction
            // times that speed.
            Vector3 direction = CombatManager.CalculatePredictedDirection(position, ((ItemWeaponRangeRPG)ItemEquipment).PSIWeaponRPGInfo.ShootSpeed, Npc.CreatureCombatController.StatusControllerTarget);
            direction = CombatManager.CreateGunAccuracyDirection(direction,
                ((ItemWeaponRangeRPG)ItemEquipment).PSIWeaponRPGInfo.ShootAccuracy);
            direction *= ((ItemWeaponRangeRPG)ItemEquipment).PSIWeaponRPGInfo.ShootSpeed;
            //
            NTS_CombatSpawnRocket nts = new NTS_CombatSpawnRocket
            {
                TimeStamp = rpgShootController.TimeStampShot,
                NTIdentityNpc = Npc.NTIdentity.ID,
                Position = position,
                Direction = direction,
                Seed = TRandom.RandomMaxInt(),
                StatusControllerTarget = NTIdentityManager.GetIDOfObject(Npc.CreatureCombatController.StatusControllerTarget.ReferencedObject),
            };
            // The server spawns from the same message it sends, so both sides build the rocket
            // from the same position, direction, seed and time stamp.
            NTSpawnRocket(nts);
            MainManager.NetworkMainManager.NetworkCombatManager.SendCombatSpawnRocketServer(nts);
            // Stopping before playing restarts the burst effect on every shot.
            TParticleSystemBurst.Stop();
            TParticleSystemBurst.Play();
            TAudioController.Fire(((ItemWeaponRangeRPG)ItemEquipment).PSIWeaponRPGInfo.PSIAudioInfoShot, transform.position);
        }
    }

    void NTSpawnRocket(NTS_CombatSpawnRocket nts)
    {
        // Used by both server and client. A pooled rocket is set up from the message, with the
        // target resolved from its network ID. Then the Npc recoils, the last-shot time is
        // recorded for reload display, and one ammo item is used up.
        PORocket poRocket = (PORocket)ProjectileManager.GetPoolObjectRocket(itemRocket.PSIRocket.ProjectileType);
        poRocket.ReInit(Npc, itemRocket, nts.Position, nts.Direction, itemRocket.PSIExplosion, nts.TimeStamp, nts.Seed, 
            ProjectileAimHitInfo.Create(Npc.NpcStatusController, StatusController.GetStatusControllerOfNTIdentityID(nts.StatusControllerTarget)));
        poRocket.ActivateObject();
        Npc.NpcAnimationController.MakeRecoilAction();
        rpgShootController.SetTimeStampLastShot(nts.TimeStamp);
        //
        Npc.NpcItemUseController.RemoveAmmoItemBoth(1);
    }
    public void NTShootRocketClient(NTS_CombatSpawnRocket nts)
    {
        NTSpawnRocket(nts);
    }

    public override void EquipAmmo(ItemUnitResource itemUnitBefore, ItemUnitResource itemUnitAfter, long timeStamp)
    {
        base.EquipAmmo(itemUnitBefore, itemUnitAfter, timeStamp);
        // Equipping ammo stamps the last-shot time, so the reload wait restarts from timeStamp.
        // This affects both rocket visibility while not aiming and the next ReInit.
        rpgShootController.SetTimeStampLastShot(timeStamp);
        //
        if (itemUnitAfter.IsNull()) { return; }
        if (itemUnitAfter.Item == itemRocket) { return; } // Itemrocket stays the same
        CreateRocket((ItemRocket)itemUnitAfter.Item);
    }

    void CreateRocket(ItemRocket item)
    {
        itemRocket = item;
        // The previous model is destroyed before a new one is created. A null item leaves the
        // holder empty.
        DestroyImmediate(goRocket);
        if (itemRocket != null) 
        {
            goRocket = Instantiate(itemRocket.PSIRocket.PrefabRocket, TransformRocketHolder);
        }
    }

    public override void SetVisible(bool isVisible)
    {
        base.SetVisible(isVisible);
    }
    public override void SetAllSpeeds()
    {
        // The burst particles simulate at the global speed modifier.
        TParticleSystemBurst.SetSimulationSpeed(NTTimeManager.SPEED_MODIFIER);
    }
    public override void CalculateAngleToTarget(Vector3 myPosition, Vector3 targetPosition, Vector3 lookDirection)
    {
        WeaponAimController.CalculateAngleToTarget2(myPosition, targetPosition, lookDirection);
    }

    /// <summary>
    /// Splits each cycle into TimeReloading followed by TimeAiming, and the shot falls at the end
    /// of the aim phase. Example: reload 2000 and aim 1000 from start S give shots at S+3000 and
    /// S+6000.
    /// </summary>
    public class RPGShootController
    {
        public int CurrentSeed;
        public bool IsActive;
        public long TimeStampStart;
        public long TimeStampLastShot;
        public long TimeStampNextShot;
        long TimeReloading;
        long TimeAiming;
        long TimeFullCircle;
        public float AimingFactor;
        public bool IsRocketVisible;
        public bool IsShot;
        public long TimeStampShot;

        public void Init(ItemWeaponRangeRPG item)
        {
            TimeAiming = (long) (item.PSIWeaponRPGInfo.AimingTime * 1000);
            TimeReloading = (long)(item.PSIWeaponRPGInfo.ReloadingTime * 1000);
            TimeFullCircle = TimeAiming + TimeReloading;
        }
        public void ReInit(bool isActive, long timeStamp, int seed)
        {
            CurrentSeed = seed;
            IsActive = isActive;
            if (isActive)
            {
                // Backdates the start by the reload time already passed since the last shot,
                // capped at TimeReloading. With reload 2000, aim 1000 and a shot 500 ago, the
                // start is timeStamp-500 and the next shot is at timeStamp+2500. With the last
                // shot 5000 ago, only the aim phase of 1000 remains.
                TimeStampStart = timeStamp - GetReloadTimeSinceLastShoot(timeStamp);
            }
            // When inactive, the previous start is kept and the next shot is recomputed from it.
            TimeStampNextShot = TimeStampStart + TimeFullCircle;
        }
        public void SetTimeStampLastShot(long timeStamp)
        {
            TimeStampLastShot = timeStamp;
        }

        public void Update()
        {
            IsRocketVisible = true;
            AimingFactor = 0;
            IsShot = false;
            if (!IsActive) 
            {
                // While not aiming, the rocket stays hidden until TimeReloading has passed since
                // the last shot.
                if (NTTimeManager.NTTimeGame - TimeStampLastShot < TimeReloading)
                {
                    IsRocketVisible = false;
                }
                return; 
            }
            //
            if (NTTimeManager.NTTimeGame > TimeStampNextShot)
            {
                // At most one shot is raised per call. TimeStampShot keeps the scheduled time for
                // the network message.
                IsShot = true;
                TimeStampShot = TimeStampNextShot;
                TimeStampNextShot += TimeFullCircle;
            }
            //
            long currentTimeDelta = (NTTimeManager.NTTimeGame - TimeStampStart) % TimeFullCircle;
            // In the reload phase the rocket is hidden and the factor is 0. In the aim phase the
            // factor rises from 0 to 1, e.g. 2500 into a cycle of 2000 reload and 1000 aim gives
            // 0.5.
            if (currentTimeDelta < TimeReloading)
            {
                IsRocketVisible = false;
                AimingFactor = 0;
            }
            else
            {
                AimingFactor = (float)(currentTimeDelta - TimeReloading) / (float)TimeAiming;
            }
        }
        long GetReloadTimeSinceLastShoot(long timeStamp)
        {
            long result = timeStamp - TimeStampLastShot;
            if (result < TimeReloading) { return result; }
            return TimeReloading;
        }
    }
}
