/*
 * Drives a gun held by an Npc. A nested GunShootController turns game time into a queue of
 * scheduled shots: an aim phase, then optional burst shots. The component's Update takes one
 * queued shot per frame. For each bullet of a shot it first tries a direct hit through
 * CombatManager, and spawns a pooled bullet only when that fails. It then fires the shell, muzzle,
 * light, transform-shift and audio effects. Shot randomness comes from a seed kept in the shoot
 * controller, and ReInitAiming supplies it. Save and Load pair the sub-controllers by list index.
 * TLightMuzzleFlash and TAudioController are small serializable helpers for the flash light and
 * the shot sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponControllerPistol : EquipmentBase
{
    /// <summary>
    /// Poses the weapon toward the target every frame and is stored with the weapon's save data.
    /// </summary>
    [SerializeField] protected WeaponAimControllerI WeaponAimController;

    [SerializeField] public TBulletOutput TBulletOutput;
    /// <summary>
    /// Each shell output is triggered on every shot and polled in Update to eject a pooled shell.
    /// </summary>
    [SerializeField] public List<TShellOutput> TShellOutputs = new List<TShellOutput>();
    /// <summary>
    /// Save appends entries in the order of these lists and Load reads them back by index, so the
    /// order and length of these lists must match between saving and loading.
    /// </summary>
    [SerializeField] public List<TransformShiftController> TransformShiftControllersOnShot = new List<TransformShiftController>();
    [SerializeField] public List<TParticleSystem> TParticleSystemMuzzleFlashsOnShot = new List<TParticleSystem>();
    [SerializeField] public List<TLightMuzzleFlash> TLightMuzzleFlashsOnShot = new List<TLightMuzzleFlash>();
    [SerializeField] public TAudioController TAudioController = new TAudioController();

    /// <summary>
    /// Owns the shot timing and seed. Init configures it, and this must happen before Load or
    /// ReInitAiming use it.
    /// </summary>
    GunShootController gunShootController = new GunShootController();

    //======================================
    public override void Init(Npc npc, ItemEquipment itemEquipment)
    {
        // The cast requires the equipped item to be an ItemWeaponRangeGun. Starting disarmed also
        // rewinds the shell and transform-shift outputs through SetArmed.
        base.Init(npc, itemEquipment);
        //
        SetArmed(false);
        //
        gunShootController.Init(npc, (ItemWeaponRangeGun)itemEquipment);
        //
        foreach (var TParticleSystemMuzzleFlashOnShot in TParticleSystemMuzzleFlashsOnShot)
        {
            // Each muzzle-flash system is registered with the equipment's visibility info and
            // prewarmed before any shot plays it.
            TParticleSystemMuzzleFlashOnShot.Init();
            EquipmentVisibilityInfo.AddTParticleSystem(TParticleSystemMuzzleFlashOnShot);
            TParticleSystemMuzzleFlashOnShot.PreWarm();
        }
    }

    public override void ReInitAiming(bool isAiming, long timeStamp, int seed)
    {
        // Restarts the shot schedule from the given time stamp and seed. With isAiming false the
        // controller stays inactive and queues no shots.
        base.ReInitAiming(isAiming, timeStamp, seed);
        //
        gunShootController.ReInit(isAiming, timeStamp, seed);
    }

    public void Load(SaveWeaponGunController save)
    {
        // Base equipment state is restored first, then each part from the matching save entry.
        // Each save list must hold at least as many entries as this weapon has components, or the
        // indexer throws.
        Load((SaveEquipmentBase)save);
        //
        WeaponAimController.Load(save.WeaponAimController);
        //
        for (int i = 0; i < TransformShiftControllersOnShot.Count; i++)
        {
            TransformShiftControllersOnShot[i].Load(save.TransformShiftControllers[i]);
        }
        for (int i = 0; i < TLightMuzzleFlashsOnShot.Count; i++)
        {
            TLightMuzzleFlashsOnShot[i].Load(save.WeaponLightMuzzleFlashs[i]);
        }
        for (int i = 0; i < TParticleSystemMuzzleFlashsOnShot.Count; i++)
        {
            TParticleSystemMuzzleFlashsOnShot[i].Load(save.TParticleSystems[i]);
        }
        //
        gunShootController.Load(save.SaveWeaponGunShootController);
    }

    public SaveWeaponGunController Save()
    {
        // Sub-controller states are written in the same order that Load reads them back by index.
        // The base equipment fields are filled in last on the same object.
        SaveWeaponGunController save = new SaveWeaponGunController
        {
            WeaponAimController = WeaponAimController.Save(),
            SaveWeaponGunShootController = gunShootController.Save(),
        };
        //
        foreach (var TransformShiftController in TransformShiftControllersOnShot)
        {
            save.TransformShiftControllers.Add(TransformShiftController.Save());
        }
        foreach (var WeaponLightMuzzleFlash in TLightMuzzleFlashsOnShot)
        {
            save.WeaponLightMuzzleFlashs.Add(WeaponLightMuzzleFlash.Save());
        }
        foreach (var TParticleSystemMuzzleFlashOnShot in TParticleSystemMuzzleFlashsOnShot)
        {
            save.TParticleSystems.Add(TParticleSystemMuzzleFlashOnShot.Save());
        }
        //
        Save((SaveEquipmentBase)save);
        return save;
    }

    public override void SetArmed(bool isArmed)
    {
        // Every change of armed state resets each shell output and transform-shift controller
        // through ResetT.
        base.SetArmed(isArmed);
        //
        foreach (var TShellOutput in TShellOutputs)
        {
            TShellOutput.ResetT();
        }
        foreach (var TransformShiftController in TransformShiftControllersOnShot)
        {
            TransformShiftController.ResetT();
        }
    }

    //======================================
    void Update()
    {
        // Effect timers advance and the aim pose updates every frame, even while unarmed or
        // without a target, so flashes and shifts can run out after shooting stops.
        foreach (var TShellOutput in TShellOutputs)
        {
            TShellOutput.UpdateT();
        }
        foreach (var TransformShiftController in TransformShiftControllersOnShot)
        {
            TransformShiftController.UpdateT();
        }
        foreach (var TLightMuzzleFlash in TLightMuzzleFlashsOnShot)
        {
            TLightMuzzleFlash.UpdateT();
        }
        //
        WeaponAimController.UpdateAimController(transform, IsAiming);
        //
        Npc.UIIconNpcNamePanelScript.SetAimingValue(gunShootController.AimingFactor);
        //
        if (!IsArmed || Npc.CreatureCombatController.StatusControllerTarget == null) { return; }
        //
        gunShootController.Update();
        // Only one queued shot is taken per frame. Any others are fired on following frames, each
        // keeping its own scheduled time stamp.
        if (gunShootController.ShotInfos.Count > 0)
        {
            // The scheduled time, not the current time, is kept and passed to a spawned bullet.
            long timeStampOriginal = gunShootController.ShotInfos[0].TimeStamp;
            gunShootController.ShotInfos.RemoveAt(0);
            //
            PSIWeaponGunInfo psi = ((ItemWeaponRangeGun)ItemEquipment).PSIWeaponGunInfo;
            // Each shot resolves BulletsPerShot bullets, and each one gets its own hit check or
            // pooled bullet.
            for (int i = 0; i < psi.BulletsPerShot; i++)
            {
                // TRandom switches to the state held in CurrentSeed, which is passed by ref so the
                // call can update it. The bullet seed is then drawn, and the earlier state is
                // restored after the bullet. This keeps bullet randomness tied to the seed given
                // to ReInit.
                TRandom.SaveStateAndInitNew(ref gunShootController.CurrentSeed);
                int seed = TRandom.RandomMaxInt();
                //
                CombatInfoRange combatInfoRange = Npc.CreatureCombatController.CombatInfoRangeFinal.GetCopy();
                ProjectileAimHitInfo projectileAimHitInfo = ProjectileAimHitInfo.Create(Npc);
                RaycastHit result;
                // The direct hit check runs from TransformOutputPreCheck to TransformOutput with
                // the per-bullet seed. When it returns true, no bullet object is spawned.
                bool hitResult = CombatManager.TryHitStatusControllerFromProjectile(TBulletOutput.TransformOutputPreCheck.position, TBulletOutput.TransformOutput.position, combatInfoRange, PoolObjectProjectile.PROJECTILE_TYPE.BULLET_9MM, Npc, seed, out result,
                    psi.ProjectileType,
                    projectileAimHitInfo
                    , true);
                if (hitResult == false) // Spawn Bullet if no status controller hit
                {
                    PoolObjectProjectile poBullet = (PoolObjectProjectile)ProjectileManager.GetPoolObjectBullet(psi.ProjectileType);
                    Vector3 position = TBulletOutput.TransformOutput.position;
                    // The aim leads the target using the pooled bullet's speed.
                    // CreateGunAccuracyDirection then spreads it by the weapon's accuracy
                    // multiplied by the Npc's accuracy attribute.
                    Vector3 direction = CombatManager.CalculatePredictedDirection(position, poBullet.speed, Npc.CreatureCombatController.StatusControllerTarget);
                    direction = CombatManager.CreateGunAccuracyDirection(direction,
                        psi.ShootAccuracy * Npc.NpcAttributeController.AttributeRangeWeaponAccuracy);
                    // The bullet takes a fresh TRandom draw as its own seed and a travel limit 10
                    // beyond the weapon's maximum range, e.g. RangeMax 50 gives 60.
                    poBullet.ReInit(Npc, ItemEquipment, position, direction, TRandom.RandomMaxInt(), maxDistance: ((ItemWeaponRangeGun)ItemEquipment).PSICombatInfoRange.RangeMax + 10, timeStampOriginal, psi.ProjectileType, projectileAimHitInfo);
                    poBullet.CombatInfo = combatInfoRange;
                    poBullet.ActivateObject();
                }
                // Returns TRandom to the state saved for this bullet before the next bullet or
                // later code draws from it.
                TRandom.RestoreState();
            }
            //
            foreach (var TShellOutput in TShellOutputs)
            {
                TShellOutput.Trigger();
            }
            // Every muzzle system is stopped before any is played again, so each shot restarts the
            // flash even while the previous one is still playing.
            foreach (var TParticleSystemMuzzleFlashOnShot in TParticleSystemMuzzleFlashsOnShot)
            {
                TParticleSystemMuzzleFlashOnShot.Stop();
            }
            foreach (var TParticleSystemMuzzleFlashOnShot in TParticleSystemMuzzleFlashsOnShot)
            {
                TParticleSystemMuzzleFlashOnShot.Play();
            }
            foreach (var TransformShiftController in TransformShiftControllersOnShot)
            {
                TransformShiftController.Trigger();
            }
            foreach (var TLightMuzzleFlash in TLightMuzzleFlashsOnShot)
            {
                TLightMuzzleFlash.Trigger();
            }
            TAudioController.Fire(((ItemWeaponRangeGun)ItemEquipment).PSIWeaponGunInfo.PSIAudioInfoShot, transform.position);
        }
        // Shell outputs are polled on every armed frame with a target, whether or not a shot fired
        // this frame. Each output that reports IsTriggered ejects one pooled shell.
        foreach (var TShellOutput in TShellOutputs)
        {
            if (TShellOutput.IsTriggered())
            {
                PSIWeaponShellInfo psi = ((ItemWeaponRangeGun)ItemEquipment).PSIWeaponShellInfo;
                PoolObjectShell poShell = (PoolObjectShell)ProjectileManager.GetPoolObjectShell(psi.ShellType);
                poShell.transform.position = TShellOutput.TransformOutput.position;
                // Launch velocity is the output's forward axis passed through
                // CreateGunAccuracyDirection with ShellSpeed, scaled by a random factor between
                // ShellSpreadFactor.x and .y. These shell draws use UnityEngine.Random, not the
                // seeded TRandom.
                poShell.RigidBody.velocity = CombatManager.CreateGunAccuracyDirection(TShellOutput.TransformOutput.forward, psi.ShellSpeed)
                    * Random.Range(psi.ShellSpreadFactor.x, psi.ShellSpreadFactor.y);
                poShell.RigidBody.angularVelocity = Random.insideUnitSphere * psi.ShellAngularVelocity;
                poShell.ActivateObject();
            }
        }
    }
    public override void SetAllSpeeds()
    {
        foreach (var TParticleSystemMuzzleFlashOnShot in TParticleSystemMuzzleFlashsOnShot)
        {
            // Muzzle flashes simulate at the global speed modifier, so they follow the game speed.
            TParticleSystemMuzzleFlashOnShot.SetSimulationSpeed(NTTimeManager.SPEED_MODIFIER);
        }
    }
    public override void CalculateAngleToTarget(Vector3 myPosition, Vector3 targetPosition, Vector3 lookDirection)
    {
        WeaponAimController.CalculateAngleToTarget2(myPosition, targetPosition, lookDirection);
    }

    /// <summary>
    /// Schedules shots in the integer time units of NTTimeGame. After an aim phase of TimeAiming it
    /// queues a shot, then AdditionalBursts more spaced TimeBetweenBursts apart, then aims again.
    /// Example: aim 500 with two additional bursts 100 apart gives TimeFullCircle 700. Shots fall
    /// at 500, 600 and 700 after the start, then at 1200, 1300 and 1400.
    /// </summary>
    public class GunShootController
    {
        /// <summary>
        /// Unscaled aim time from the item. ResetAiming multiplies it by the owner's weapon speed
        /// attribute to get TimeAiming.
        /// </summary>
        long aimingTimeStatic;
        /// <summary>
        /// Seed for per-bullet randomness. ReInit sets it, and the pistol's shot loop updates it
        /// through TRandom.
        /// </summary>
        public int CurrentSeed;
        public bool IsActive;
        public long TimeStampStart;
        public long TimeStampNextShot;
        long TimeAiming;
        long TimeFullCircle;
        int AdditionalBursts;
        long TimeBetweenBursts;
        /// <summary>
        /// Shots already fired in the current burst. Once it equals AdditionalBursts, the next gap
        /// is a full aim phase.
        /// </summary>
        public int BulletInBurstCount;
        /// <summary>
        /// Progress of the aim phase from 0 to 1. It is recomputed on each Update and is 0 while
        /// inactive.
        /// </summary>
        public float AimingFactor;

        public Npc Npc;
        /// <summary>
        /// ResetAiming checks Npc first, then Animal, to pick the attribute that scales aiming.
        /// With neither set, as after the turret Init, the unscaled time applies.
        /// </summary>
        public Animal Animal;

        /// <summary>
        /// Shots that are due but not yet taken by the owner, oldest first. ReInit clears this
        /// list.
        /// </summary>
        public List<ShotInfo> ShotInfos = new List<ShotInfo>();

        //======================================
        public void Init(Npc npc, ItemWeaponRangeGun item)
        {
            Npc = npc;
            // Item times are multiplied by 1000 into the integer units of the timestamps.
            // ResetAiming then applies the Npc attribute, and TimeFullCircle is recomputed from
            // the scaled value.
            aimingTimeStatic = (long)(item.PSIWeaponGunInfo.AimingTime * 1000);
            AdditionalBursts = item.PSIWeaponGunInfo.AdditionalBursts;
            TimeBetweenBursts = (long)(item.PSIWeaponGunInfo.TimeBetweenBursts * 1000);
            ResetAiming();
            TimeFullCircle = TimeAiming + AdditionalBursts * TimeBetweenBursts;
        }
        /// <summary>
        /// Same setup as the Npc gun overload, reading a minigun item instead.
        /// </summary>
        public void Init(Npc npc, ItemWeaponRangeMiniGun item)
        {
            Npc = npc;
            aimingTimeStatic = (long)(item.PSIWeaponGunInfo.AimingTime * 1000);
            AdditionalBursts = item.PSIWeaponGunInfo.AdditionalBursts;
            TimeBetweenBursts = (long)(item.PSIWeaponGunInfo.TimeBetweenBursts * 1000);
            ResetAiming();
            TimeFullCircle = TimeAiming + AdditionalBursts * TimeBetweenBursts;
        }
        public void Init(Animal animal)
        {
            // Animal is stored before delegating, so a later ResetAiming scales by the animal's
            // attribute. The creature Init itself leaves TimeAiming unscaled.
            Animal = animal;
            Init(animal.ItemCreature);
        }
        public void Init(ItemBuildComponentTurret item)
        {
            // This setup sets no owner, so aiming stays at the item's time even after ReInit.
            TimeAiming = (long)(item.PSIWeaponGunInfo.AimingTime * 1000);
            AdditionalBursts = item.PSIWeaponGunInfo.AdditionalBursts;
            TimeBetweenBursts = (long)(item.PSIWeaponGunInfo.TimeBetweenBursts * 1000);
            TimeFullCircle = TimeAiming + AdditionalBursts * TimeBetweenBursts;
            aimingTimeStatic = TimeAiming;
        }
        public void Init(ItemCreature item)
        {
            // A creature with a valid rocket attack uses the RPG aim time with no bursts, so
            // TimeFullCircle equals TimeAiming. Otherwise its gun info supplies the aim and burst
            // values.
            if (item.PSICreatureCombatInfo.IsRangeRocketAttackValid)
            {
                TimeAiming = (long)(item.PSICreatureCombatInfo.PSIWeaponRPGInfo.AimingTime * 1000);
                AdditionalBursts = 0;
                TimeBetweenBursts = 0;
                TimeFullCircle = TimeAiming + AdditionalBursts * TimeBetweenBursts;
                aimingTimeStatic = TimeAiming;
            } else
            {
                TimeAiming = (long)(item.PSICreatureCombatInfo.PSIWeaponGunInfo.AimingTime * 1000);
                AdditionalBursts = item.PSICreatureCombatInfo.PSIWeaponGunInfo.AdditionalBursts;
                TimeBetweenBursts = (long)(item.PSICreatureCombatInfo.PSIWeaponGunInfo.TimeBetweenBursts * 1000);
                TimeFullCircle = TimeAiming + AdditionalBursts * TimeBetweenBursts;
                aimingTimeStatic = TimeAiming;
            }
        }
        public void Load(SaveWeaponGunShootController save)
        {
            // Only the running schedule is restored. aimingTimeStatic, AdditionalBursts and
            // TimeBetweenBursts come from Init, and ShotInfos is not touched.
            CurrentSeed = save.CurrentSeed;
            IsActive = save.IsActive;
            TimeStampStart = save.TimeStampStart;
            TimeStampNextShot = save.TimeStampNextShot;
            BulletInBurstCount = save.BulletInBurstCount;
            TimeAiming = save.TimeAiming;
            TimeFullCircle = save.TimeFullCircle;
        }
        public SaveWeaponGunShootController Save()
        {
            return new SaveWeaponGunShootController
            {
                CurrentSeed = CurrentSeed,
                IsActive = IsActive,
                TimeStampStart = TimeStampStart,
                TimeStampNextShot = TimeStampNextShot,
                BulletInBurstCount = BulletInBurstCount,
                TimeAiming = TimeAiming,
                TimeFullCircle = TimeFullCircle,
            };
        }

        public void ReInit(bool isActive, long timeStamp, int seed)
        {
            // TimeAiming is reset to the base and rescaled by ResetAiming. The first shot is then
            // set one aim phase after timeStamp, e.g. timeStamp 10000 with aim 500 gives a first
            // shot at 10500.
            TimeAiming = aimingTimeStatic;
            CurrentSeed = seed;
            IsActive = isActive;
            ResetAiming();
            TimeStampStart = timeStamp;
            TimeStampNextShot = TimeStampStart + TimeAiming;
            BulletInBurstCount = 0;
            TimeFullCircle = TimeAiming + AdditionalBursts * TimeBetweenBursts;
            // Drops any shots still pending from the previous engagement.
            ShotInfos.Clear();
        }
        void ResetAiming()
        {
            // Starts a new cycle at the next scheduled shot. ReInit overwrites this start with its
            // own time stamp.
            TimeStampStart = TimeStampNextShot;
            if (Npc != null)
            {
                // e.g. a base of 500 with a weapon speed attribute of 0.8 gives 400.
                TimeAiming = (long)(aimingTimeStatic * Npc.NpcAttributeController.AttributeRangeWeaponSpeed);
            } else if (Animal != null)
            {
                TimeAiming = (long)(aimingTimeStatic * Animal.AnimalAttributeController.AttributeRangeWeaponSpeed);
            } else
            {
                TimeAiming = aimingTimeStatic;
            }
            
            TimeFullCircle = TimeAiming + AdditionalBursts * TimeBetweenBursts;
        }

        public void Update()
        {
            AimingFactor = 0;
            if (!IsActive) { return; }
            //
            for (int i = 0; i < 10; i++)
            {
                if (NTTimeManager.NTTimeGame > TimeStampNextShot)
                {
                    // The shot is stamped with its scheduled time, not the current time.
                    ShotInfos.Add(new ShotInfo { TimeStamp = TimeStampNextShot, });
                    //
                    if (AdditionalBursts != 0)
                    {
                        if (BulletInBurstCount == AdditionalBursts)
                        {
                            TimeStampNextShot += TimeAiming;
                            BulletInBurstCount = 0;
                        }
                        else
                        {
                            BulletInBurstCount++;
                            TimeStampNextShot += TimeBetweenBursts;
                        }
                    } else
                    {
                        // Without bursts, shots are a full cycle apart, and the cycle then equals
                        // TimeAiming.
                        TimeStampNextShot += TimeFullCircle;
                    }
                }
                else { break; }
            }
            //
            long currentTimeDelta = (NTTimeManager.NTTimeGame - TimeStampStart) % TimeFullCircle;
            // The position in the cycle is the time since TimeStampStart modulo TimeFullCircle,
            // which must not be zero. The first TimeAiming of the cycle is aiming, and the burst
            // phase reports 1. With a cycle of 700 and aim of 500, 250 in gives 0.5 and 600 in
            // gives 1.
            if (currentTimeDelta >= TimeAiming)
            {
                AimingFactor = 1;
            } else
            {
                AimingFactor = (float)currentTimeDelta / (float)TimeAiming;
            }
        }

        //======================================
        public struct ShotInfo
        {
            /// <summary>
            /// Scheduled game time of the shot. The owner passes it on as the bullet's time stamp.
            /// </summary>
            public long TimeStamp;
        }
    }
}
/// <summary>
/// Flash light with a cooldown timer built with 100. Trigger switches the light on and calls
/// SetMin, and UpdateT switches it off once the timer's Check returns true.
/// </summary>
[System.Serializable]
public class TLightMuzzleFlash
{
    [SerializeField] public Light Light;
    [SerializeField] public NTTimerCoolDown NTTimerIsOn = new NTTimerCoolDown(100);

    //======================================
    public void Load(SaveWeaponLightMuzzleFlash save)
    {
        NTTimerIsOn.Load(save.NTTimerIsOn);
        // The light's on state is saved as well, so a flash that was on keeps counting down after
        // loading.
        Light.enabled = save.IsLightEnabled;
    }
    public SaveWeaponLightMuzzleFlash Save()
    {
        return new SaveWeaponLightMuzzleFlash
        {
            IsLightEnabled = Light.enabled,
            NTTimerIsOn = NTTimerIsOn.Save(),
        };
    }

    public void UpdateT()
    {
        // Returns early when there is no light. The timer only advances while the light is on.
        if (Light==null) { return; }
        if (Light.enabled == false) { return; }
        //
        NTTimerIsOn.Update();
        if (NTTimerIsOn.Check())
        {
            Light.enabled = false;
        }
    }

    public void Trigger()
    {
        Light.enabled = true;
        NTTimerIsOn.SetMin();
    }
}
/// <summary>
/// Plays a random clip from the audio info at a world position. An empty clip list plays nothing.
/// </summary>
[System.Serializable]
public class TAudioController
{
    public void Fire(PSIAudioInfo psi, Vector3 position, bool isTryAvoidMultiply = false)
    {
        if (psi.TAudioClips.Count==0) { return; }
        AudioManager.PlayTAudioClipAt(TRandom.GetRandomValueOfList(psi.TAudioClips), psi, position, isTryAvoidMultiply);
    }
}
