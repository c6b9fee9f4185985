/*
 * Drives a throw weapon held by an Npc: the nested ThrowShootController times repeating aim cycles
 * with game timestamps, queues one shot timestamp per finished cycle and reports aim progress.
 * Every peer runs aiming, visibility and the cycle update each frame. Only the server, when armed
 * and with a target, takes queued shots, computes a flight path to the target's predicted
 * position, spawns the throw itself and sends the same data to clients. Clients replay that data
 * through NTShootThrowClient, which uses the same NTSpawnThrow path with the server's seed. After
 * a throw the held item stays hidden for the item's invisible time.
 */
using UnityEngine;

public class WeaponControllerThrow : EquipmentBase {

    [SerializeField]
    public TBulletOutput TBulletOutput;
    [SerializeField]
    public TParticleSystem TParticleSystemFlame;

    #region models

    [SerializeField]
    protected WeaponAimControllerI WeaponAimController;

    #endregion

    [SerializeField]
    public TAudioController TAudioController = new TAudioController();

    public Vector2 MaxShootAngles;
    public Vector2 MaxShootRange;
    // Throw speed = x + distance * y + height above the thrower * z.
    public Vector3 ShootSpeedValues;

    public WeaponControllerThrow() {
        MaxShootAngles = new Vector2(25, 45);
       MaxShootRange = new Vector2(10, 80);
        ShootSpeedValues = new Vector3(10, 0.2f, 0.2f);
    }

    public ThrowShootController throwShootController = new ThrowShootController();

    [SerializeField]
    protected float FlamesSpeed = 3.5f; //100f/BulletSpeed(29.5) = 3.40677;

    /// <summary>
    /// The cast throws if the equipment is not an ItemWeaponRangeThrow. The flame is added to the
    /// visibility info so it follows the equipment's visibility.
    /// </summary>
    public override void Init(Npc npc, ItemEquipment itemEquipment) {
        base.Init(npc, itemEquipment);
        SetArmed(false);

        TParticleSystemFlame.Init();

        throwShootController.Init(npc, (ItemWeaponRangeThrow)itemEquipment);
        this.EquipmentVisibilityInfo.AddTParticleSystem(TParticleSystemFlame);

    }

    /// <summary>
    /// Runs base state first, then aim, then flame. Init runs before Load so the particle system is
    /// set up before saved state goes onto it.
    /// </summary>
    public void Load(SaveWeaponThrowController save) {
        Load((SaveEquipmentBase)save);
        WeaponAimController.Load(save.WeaponAimController);

        TParticleSystemFlame.Init();
        TParticleSystemFlame.Load(save.TParticleSystemFlame);
        throwShootController.Load(save);
        this.EquipmentVisibilityInfo.AddTParticleSystem(TParticleSystemFlame);
    }

    public SaveWeaponThrowController Save() {
        var save = new SaveWeaponThrowController();
        save.WeaponAimController = WeaponAimController.Save();
        save.TParticleSystemFlame = TParticleSystemFlame.Save(false);
        throwShootController.Save(save);
        Save(save);

        return save;
    }
    
    /// <summary>
    /// Each aim restart gives the shot controller a new start time and seed, which clears any
    /// queued shots.
    /// </summary>
    public override void ReInitAiming(bool isAiming, long timeStamp, int seed) {
        base.ReInitAiming(isAiming, timeStamp, seed);
        throwShootController.ReInit(isAiming, timeStamp, seed);
    }

    /// <summary>
    /// The flame plays only while aiming.
    /// </summary>
    public override void SetAiming(bool isAiming) {
        base.SetAiming(isAiming);

        if (isAiming) {
            TParticleSystemFlame.Play();
        } else {
            TParticleSystemFlame.Stop();
        }
    }

    //CLIENT
    public void NTSetNpcAmmoFuelInfoClient(NTS_CombatSetNpcAmmoUseControllerFuelInfo nts) {
        NTSetNpcAmmoFuelInfo(nts);
    }

    /// <summary>
    /// Passes the fuel ammo state and its timestamp to the Npc's item-use controller.
    /// </summary>
    private void NTSetNpcAmmoFuelInfo(NTS_CombatSetNpcAmmoUseControllerFuelInfo nts) {
        Npc.NpcItemUseController.SetFuelAmmo(nts.IsActive, nts.TimeStamp);
    }

    /// <summary>
    /// Aim tracking, the aiming bar, visibility and the shot timer run on every peer. Everything
    /// after the armed check is server only.
    /// </summary>
    private void Update() {
        WeaponAimController.UpdateAimController(transform, IsAiming); //SERVER / CLIENT - must stay here , client needs too
        Npc.UIIconNpcNamePanelScript.SetAimingValue(throwShootController.AimingFactor);

        CheckThrowVisibleOutside();
        throwShootController.Update();

        if (!IsArmed) {
            return;
        }

        //SERVER

        if (Npc.CreatureCombatController.StatusControllerTarget == null) {
            return;
        }
        if (!NTSettings.IsServer()) {
            return;
        }
        // Only one queued shot is handled per frame, and later ones wait. The shot is removed
        // before the flight path check, so an invalid path drops it.
        if (throwShootController.ShotInfos.Count > 0) {
            long timeStamp = throwShootController.ShotInfos[0].TimeStamp;
            throwShootController.ShotInfos.RemoveAt(0);

            Vector3 predictedTargetPostion = CombatManager.CalculatePredictedTargetPosition(
                Npc.NpcStatusController.GetAimMiddlePosition(), 9f, Npc.CreatureCombatController.StatusControllerTarget, 0.9f);

            BuildComponentArtillery.FLIGHT_PATH_VALID flightPathValid = BuildComponentArtillery.FLIGHT_PATH_VALID.VALID;

            TFlightPath flightPath = CombatManager.RecalculateFlightPathThrow(Npc, predictedTargetPostion, this, 
                ref flightPathValid);

            if (flightPathValid != BuildComponentArtillery.FLIGHT_PATH_VALID.VALID) {
                return;
            }

            NTS_CombatSpawnThrow weaponRangeImpulseShotData = new NTS_CombatSpawnThrow {
                NTIdentityNpc = Npc.NTIdentity.ID,
                TimeStamp = timeStamp,
                NTS_FlightPath = TFlightPath.NTS_FlightPath.ConvertFrom(flightPath),
                Seed = TRandom.GetRandomSeedNetwork(),
                //This has to be zero, rest is server sided
                Accuracy = 0
            };

            NTSpawnThrow(weaponRangeImpulseShotData);
            MainManager.NetworkMainManager.NetworkCombatManager.SendCombatSpawnThrowServer(weaponRangeImpulseShotData);
        }
    }

    /// <summary>
    /// Calls SetVisibleOutside only when the current state differs from the controller's flag, not
    /// every frame.
    /// </summary>
    private void CheckThrowVisibleOutside() {
        if (EquipmentVisibilityInfo.IsVisibleOutside && !throwShootController.IsThrowVisible) {
            EquipmentVisibilityInfo.SetVisibleOutside(false);
        }
        if (!EquipmentVisibilityInfo.IsVisibleOutside && throwShootController.IsThrowVisible) {
            EquipmentVisibilityInfo.SetVisibleOutside(true);
        }
    }

    /// <summary>
    /// Seeding TRandom from the message gives server and clients the same random results for this
    /// throw, and the previous random state comes back afterwards. The projectile starts with the
    /// time already passed since the shot timestamp plus the item's offset in milliseconds, e.g.
    /// 100 ms of delay and an offset of 0.5 s give 600. One throw item is then taken from the Npc.
    /// </summary>
    private void NTSpawnThrow(NTS_CombatSpawnThrow nts) {
        TRandom.SaveStateAndInitNew(ref nts.Seed);
        throwShootController.SetThrowInvisibleTimeStamp(nts.TimeStamp);
        CheckThrowVisibleOutside();

        ItemWeaponRangeThrow  itemWeaponRangeThrow = ItemEquipment as ItemWeaponRangeThrow;
        TFlightPath flightPath = TFlightPath.NTS_FlightPath.ConvertTo(nts.NTS_FlightPath);
        var proAimhitinfo = ProjectileAimHitInfo.Create(Npc);
        var ga = (PoolObjectProjectileCurve)ProjectileManager.GetPoolObjectArtilleryProjectile(itemWeaponRangeThrow.PSIWeaponThrowInfo.ProjectileType);
        ga.ReInit(Npc, itemWeaponRangeThrow, flightPath, itemWeaponRangeThrow.PSIExplosion, 
                              nts.TimeStamp, (NTTimeManager.NTTimeGame - nts.TimeStamp) + (long)(itemWeaponRangeThrow.PSIWeaponThrowInfo.ThrowPositionOffsetTime *1000f),
                            proAimhitinfo, 
                            Npc.CreatureCombatController.CombatViewController.CollidersdIgnoreRayCast);
        ga.ActivateObject();

        //Simulate fly for 1.5 sec, cause we were already flying closer to target
        ga.TParicleSystemBurst.SimulateTime(1.5f);
        TRandom.RestoreState();
        TAudioController.Fire(((ItemWeaponRangeThrow)ItemEquipment).PSIWeaponThrowInfo.PSIAudioInfoThrow, transform.position, true);
        Npc.NpcItemUseController.RemoveThrow(1, nts.TimeStamp);
    }

    //CLIENT
    public void NTShootThrowClient(NTS_CombatSpawnThrow nts) {
        NTSpawnThrow(nts);
    }

    public override void SetVisible(bool isVisible) {
        base.SetVisible(isVisible);
    }

    /// <summary>
    /// Keeps the flame's playback speed tied to the network time speed modifier.
    /// </summary>
    public override void SetAllSpeeds() {  //NTTime, CombatTime
        TParticleSystemFlame.SetSimulationSpeed(NTTimeManager.SPEED_MODIFIER);
    }
    #region weaponaimingcontroller

    public override void CalculateAngleToTarget(
        Vector3 myPosition, Vector3 targetPosition, Vector3 lookDirection) {
        WeaponAimController.CalculateAngleToTarget2(myPosition, targetPosition, lookDirection);
    }

    #endregion


    /// <summary>
    /// Keeps all aim timing in game-time milliseconds. A cycle of length TimeFullCircle starts at
    /// TimeStampStart, and each time the game time passes TimeStampNextShot one ShotInfo is queued
    /// for the weapon to take.
    /// </summary>
    public class ThrowShootController {

        public Npc Npc;
        public Animal Animal;

        /// <summary>
        /// Item aiming time in milliseconds before attribute scaling.
        /// </summary>
        private long aimingTimeStatic;

        public int CurrentSeed = 0;

        public bool IsActive = false;

        public long TimeStampStart = 0;
        public long TimeStampNextShot = 0;
        private long TimeAiming = 0;
        private long TimeFullCircle = 0;
        private int AdditionalBursts = 0;
        private long TimeBetweenBursts = 0;

        /// <summary>
        /// Shots fired so far in the current burst; it only matters when AdditionalBursts is
        /// non-zero.
        /// </summary>
        public int BulletInBurstCount = 0;

        /// <summary>
        /// Ranges from 0 to 1 as aiming moves through the current cycle, and is 0 when inactive.
        /// </summary>
        public float AimingFactor = 0;

        public bool IsThrowVisible = true;
        private long TimeThrowInvisible = 0;
        private long TimeStampThrowVisible = 0;

        public struct ShotInfo {
            public long TimeStamp;
        }

        public System.Collections.Generic.List<ShotInfo> ShotInfos = new System.Collections.Generic.List<ShotInfo>();

        public ThrowShootController() {
        }

        /// <summary>
        /// Bursts are set to zero here, so a full cycle equals the scaled aiming time. Item times
        /// in seconds become milliseconds.
        /// </summary>
        public void Init(Npc npc, ItemWeaponRangeThrow item) {
            this.Npc = npc;
            aimingTimeStatic = (long)(item.PSIWeaponThrowInfo.AimingTime * 1000);

            AdditionalBursts = 0;
            TimeBetweenBursts = 0;
            ResetAiming();
            TimeFullCircle = TimeAiming + AdditionalBursts * TimeBetweenBursts;

            TimeThrowInvisible = (long)(item.PSIWeaponThrowInfo.InvisibleTime * 1000);
        }

        public void Load(SaveWeaponThrowController save) {
            CurrentSeed = save.CurrentSeed;
            IsActive = save.IsActive;
            TimeStampStart = save.TimeStampStart;
            TimeStampNextShot = save.TimeStampNextShot;
            BulletInBurstCount = save.BulletInBurstCount;
            TimeAiming = save.TimeAiming;
            TimeFullCircle = save.TimeFullCircle;

            IsThrowVisible = save.IsThrowVisible;
            TimeThrowInvisible = save.TimeThrowInvisible;
            TimeStampThrowVisible = save.TimeStampThrowVisible;
        }

        public void Save(SaveWeaponThrowController save) {

            save.CurrentSeed = CurrentSeed;

            save.IsActive = IsActive;
            save.TimeStampStart = TimeStampStart;
            save.TimeStampNextShot = TimeStampNextShot;
            save.BulletInBurstCount = BulletInBurstCount;
            save.TimeAiming = TimeAiming;
            save.TimeFullCircle = TimeFullCircle;

            save.IsThrowVisible = IsThrowVisible;
            save.TimeThrowInvisible = TimeThrowInvisible;
            save.TimeStampThrowVisible = TimeStampThrowVisible;
        }

        /// <summary>
        /// ResetAiming sets the scaled TimeAiming and also overwrites TimeStampStart, so
        /// TimeStampStart is assigned after it. The first shot then falls TimeAiming after the
        /// given timestamp.
        /// </summary>
        public void ReInit(bool isActive, long timeStamp, int seed) {
            TimeAiming = aimingTimeStatic;
            CurrentSeed = seed;
            IsActive = isActive;
            ResetAiming();
            TimeStampStart = timeStamp;
            TimeStampNextShot = TimeStampStart + TimeAiming;
            BulletInBurstCount = 0;
            TimeFullCircle = TimeAiming + AdditionalBursts * TimeBetweenBursts;

            ShotInfos.Clear();
        }

        /// <summary>
        /// Scales the aiming time by the owner's range weapon speed attribute, e.g. 2000 ms times
        /// 0.75 gives 1500 ms. With no owner the time stays unscaled.
        /// </summary>
        private void ResetAiming() {
            TimeStampStart = TimeStampNextShot;
            if (Npc != null) {
                TimeAiming = (long)(aimingTimeStatic * Npc.NpcAttributeController.AttributeRangeWeaponSpeed);
            } else if (Animal != null) {
                TimeAiming = (long)(aimingTimeStatic * Animal.AnimalAttributeController.AttributeRangeWeaponSpeed);
            } else {
                TimeAiming = aimingTimeStatic;
            }
            TimeFullCircle = TimeAiming + AdditionalBursts * TimeBetweenBursts;
        }

        /// <summary>
        /// The held throw item becomes visible again TimeThrowInvisible milliseconds after the shot
        /// timestamp.
        /// </summary>
        public void SetThrowInvisibleTimeStamp(long timeStamp) {
            TimeStampThrowVisible = timeStamp + TimeThrowInvisible;
            IsThrowVisible = false;
        }

        public void Update() {

            AimingFactor = 0;

            IsThrowVisible = NTTimeManager.NTTimeGame >= TimeStampThrowVisible;

            if (!IsActive) {
                return;
            }

            // Queues at most ten shots per call, so a long stall catches up over a few frames. The
            // strict comparison queues a shot only once game time has passed its timestamp.
            for (int i = 0; i < 10; i++) {

                if (NTTimeManager.NTTimeGame > TimeStampNextShot) {
                    ShotInfos.Add(new ShotInfo { TimeStamp = TimeStampNextShot});

                    // With bursts, AdditionalBursts extra shots follow at TimeBetweenBursts
                    // spacing before the next aiming wait. Without bursts each shot moves the next
                    // one a full cycle later.
                    if (AdditionalBursts != 0) {
                        if (BulletInBurstCount == AdditionalBursts) {
                            TimeStampNextShot += TimeAiming;
                            BulletInBurstCount = 0;
                        } else {
                            BulletInBurstCount++;

                            TimeStampNextShot += TimeBetweenBursts;
                        }
                    } else {
                        TimeStampNextShot += TimeFullCircle;
                    }
                } else {
                    break;
                }
            }

            // Position within the current cycle, e.g. start 10000, now 12000 and a 1500 ms cycle
            // give a rest of 500 and a factor of about 0.33.
            long timeRest = ((NTTimeManager.NTTimeGame - TimeStampStart) % TimeFullCircle);
            if (timeRest >= TimeAiming) {
                AimingFactor = 1;
            } else {
                AimingFactor = (((float)(timeRest)) / TimeAiming);
            }
        }
    }
    
}
