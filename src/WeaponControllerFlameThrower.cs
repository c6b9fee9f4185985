/*
 * Runs a flamethrower held by an Npc. A nested controller turns an aiming start time into an
 * aiming fraction. Once the aiming time has passed, it also builds a queue of shot timestamps
 * spaced timeBetweenShots apart. ReInitAiming resets that controller with a time stamp and seed;
 * Update then takes at most one queued shot per frame, seeds TRandom from CurrentSeed, tests for a
 * direct flame hit and spawns a pooled flame only when none is found. While a shot is started, the
 * flame particle system plays and its live particles are moved onto battlement hit points. On the
 * server, the start and stop of firing are sent as fuel-info messages and applied locally.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponControllerFlameThrower : EquipmentBase
{
    // References to assign
    [SerializeField]
    public TBulletOutput TBulletOutput;
    [SerializeField]
    public TParticleSystem TParticleSystemFlame;

    [SerializeField]
    protected WeaponAimControllerI WeaponAimController;

    // Settings
    [SerializeField]
    public float FlamesSpeed = 3.5f;

    public FlameThrowerShootController flamethrowerShootController = new FlameThrowerShootController();
    /// <summary>
    /// Timing state for one firing sequence. ReInit sets the start time and the first shot time,
    /// and each Update recomputes AimingFactor and IsShotStarted from NTTimeManager.NTTimeGame,
    /// adding due shots to ShotInfos.
    /// </summary>
    public class FlameThrowerShootController
    {
        // Init
        public int CurrentSeed;
        public bool IsActive;
        
        // Aiming
        long TimeStampStart;
        /// <summary>
        /// Filled by Init, for example an AimingTime of 0.75 s gives 750; the cast to long drops
        /// any fraction of a millisecond.
        /// </summary>
        long TimeAiming; // In [ms]
        public float AimingFactor;
        
        // Shot
        public long TimeStampShotStarted;
        public bool IsShotStarted;
        public long TimeStampNextShot;
        /// <summary>
        /// Spacing in ms between queued shot timestamps. Save and Load do not copy it.
        /// </summary>
        public long timeBetweenShots = 500;

        /// <summary>
        /// Pending shots in time order, drained one per frame by the outer Update. Save and Load do
        /// not copy it, and ReInit clears it.
        /// </summary>
        public List<ShotInfo> ShotInfos = new List<ShotInfo>();
        public struct ShotInfo
        {
            public long TimeStamp;
        }

        public void Init(ItemWeaponRangeFlamethrower item)
        {
            TimeAiming = (long)(item.PSIWeaponFlamethrowerInfo.AimingTime * 1000.0f);
        }

        public void Save( SaveWeaponFlameThrowerController save)
        {
            save.CurrentSeed = CurrentSeed;
            save.IsActive = IsActive;
            save.TimeStampStart = TimeStampStart;
            save.TimeAiming = TimeAiming;
            save.AimingFactor = AimingFactor;
            save.TimeStampShotStarted = TimeStampShotStarted;
            save.IsShotStarted = IsShotStarted;
            save.TimeStampNextShot = TimeStampNextShot;
        }

        public void Load( SaveWeaponFlameThrowerController save)
        {
            CurrentSeed = save.CurrentSeed;
            IsActive = save.IsActive;
            TimeStampStart = save.TimeStampStart;
            TimeAiming = save.TimeAiming;
            AimingFactor = save.AimingFactor;
            TimeStampShotStarted = save.TimeStampShotStarted;
            IsShotStarted = save.IsShotStarted;
            TimeStampNextShot = save.TimeStampNextShot;
        }

        /// <summary>
        /// Starts a new sequence: the first shot is due once aiming ends. For example, timeStamp
        /// 10000 with TimeAiming 750 gives TimeStampNextShot 10750. Stale queued shots are dropped.
        /// </summary>
        public void ReInit(bool isActive, long timeStamp, int seed)
        {
            CurrentSeed = seed;
            IsActive = isActive;
            TimeStampStart = timeStamp;

            IsShotStarted = false;
            ShotInfos.Clear();
            TimeStampNextShot = TimeStampStart + TimeAiming;
        }

        /// <summary>
        /// Both outputs are cleared first, so an inactive controller always reports AimingFactor 0
        /// and no shot started.
        /// </summary>
        public void Update()
        {
            AimingFactor = 0;
            IsShotStarted = false;
            if (!IsActive)
            {
                return;
            }

            long shotPassedTime = NTTimeManager.NTTimeGame - TimeStampStart;
            if ( shotPassedTime < TimeAiming)
            {
                // no shot if controller still model is aiming
                AimingFactor = (float)shotPassedTime / (float)TimeAiming;
            }
            else
            {
                AimingFactor = 1;
                TimeStampShotStarted = TimeStampStart + TimeAiming;

                IsShotStarted = true;
                
                // Catches up on missed shots, at most 10 per call. For example, with the game time
                // at 12000 and the next shot at 10750, it adds 10750, 11250 and 11750, then stops
                // because 12250 is not yet past. A shot exactly at the current time waits for a
                // later call.
                for (int fillCounter = 0; fillCounter < 10; fillCounter += 1)
                {
                    if ( NTTimeManager.NTTimeGame > TimeStampNextShot)
                    {
                        ShotInfos.Add(new ShotInfo {
                            TimeStamp = TimeStampNextShot
                        });

                        TimeStampNextShot += this.timeBetweenShots;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }
    
    // Private reference fields
    private ParticleSystem.Particle[] particlesActive;

    /// <summary>
    /// The item must be an ItemWeaponRangeFlamethrower, or the cast throws. The 1024-slot buffer
    /// caps how many live particles RecalculateFlameParticles can read back.
    /// </summary>
    public override void Init(Npc npc, ItemEquipment itemEquipment)
    {
        // BASE
        base.Init(npc, itemEquipment);
        SetArmed(false);
        
        // Local objects
        this.TParticleSystemFlame.Init();
        flamethrowerShootController.Init((ItemWeaponRangeFlamethrower)itemEquipment);

        // SPECIFIC
        this.particlesActive = new ParticleSystem.Particle[1024];
    }

    /// <summary>
    /// Restores the base state first, then the aim controller, the particle system and the shot
    /// timing fields, all from the same save object.
    /// </summary>
    public void Load(SaveWeaponFlameThrowerController save)
    {
        // BASE
        base.Load(save);

        // Local objects
        WeaponAimController.Load(save.WeaponAimController);
        TParticleSystemFlame.Load(save.TParticleSystemFlame);
        flamethrowerShootController.Load(save);
    }

    /// <summary>
    /// Child saves are built first, the controller's timing fields are written into the same
    /// object, and base.Save adds the shared fields last.
    /// </summary>
    public SaveWeaponFlameThrowerController Save()
    {
        // Local objects
        SaveWeaponFlameThrowerController save = new SaveWeaponFlameThrowerController
        {
            WeaponAimController = this.WeaponAimController.Save(),
            TParticleSystemFlame = this.TParticleSystemFlame.Save()
        };
        flamethrowerShootController.Save(save);

        // BASE
        base.Save(save);
        
        return save;
    }

    /// <summary>
    /// The controller gets the same time stamp and seed as the base, which keeps shot times and
    /// random results matched between instances given the same values.
    /// </summary>
    public override void ReInitAiming(bool isAiming, long timeStamp, int seed)
    {
        base.ReInitAiming(isAiming, timeStamp, seed);

        flamethrowerShootController.ReInit(isAiming, timeStamp, seed);

        // On release fire, inform server (we have already send this to ourself)
        if ( isAiming == false && NTSettings.IsServer())
        {
            NTS_CombatSetNpcAmmoUseControllerFuelInfo nts = new NTS_CombatSetNpcAmmoUseControllerFuelInfo()
            {
                NTIdentityNpc = Npc.NTIdentity.ID,
                TimeStamp = NTTimeManager.NTTimeGame,
                IsActive = false
            };

            NTSetNpcAmmoFuelInfo(nts);
            MainManager.NetworkMainManager.NetworkCombatManager.SendCombatStopFlamethrower(nts);
        }

        // Consume Fuel
        if (isAiming == true)
        {
            this.Npc.NpcItemUseController.SetFuelAmmo(false, timeStamp);
        }
    }

    /// <summary>
    /// Entry point for a received fuel-info message; it applies the same change the server applied
    /// to itself.
    /// </summary>
    public void NTSetNpcAmmoFuelInfoClient(NTS_CombatSetNpcAmmoUseControllerFuelInfo nts)
    {
        NTSetNpcAmmoFuelInfo(nts);
    }

    void NTSetNpcAmmoFuelInfo(NTS_CombatSetNpcAmmoUseControllerFuelInfo nts)
    {
        Npc.NpcItemUseController.SetFuelAmmo(nts.IsActive, nts.TimeStamp);
    }

    /// <summary>
    /// Shared by all particles and carried across frames, because TryHitFlameParticleOnBattlement
    /// receives it by ref.
    /// </summary>
    int particleSeed = 1024;
    
    // http://docs.unity3d.com/ScriptReference/ParticleSystem.Particle.html
    void RecalculateFlameParticles()
    {
        // Copies the live particles into particlesActive, and GetParticles returns how many were
        // written. Each particle that collides is placed on its hit point, and the whole set is
        // written back with the same count.
        ParticleSystem flameParticleSystem = TParticleSystemFlame.ParticleSystemMain;
        var particles = flameParticleSystem.GetParticles(particlesActive);

        // Change only the particles that are alive
        for (int fillCounter = 0; fillCounter < particles; fillCounter += 1)
        {
            ParticleSystem.Particle particle = particlesActive[fillCounter];
            RaycastHit raycastHit = new RaycastHit();
            bool collide = CombatManager.TryHitFlameParticleOnBattlement(particle, ref raycastHit, Npc.CreatureCombatController.StatusControllerTarget, TBulletOutput.TransformOutput.position, Npc, ref particleSeed);
            if ( collide)
            {
                
                // Sets the particle 0.01 along the surface normal with a slow drift away from the
                // surface, so it rests just outside the hit surface.
                particle.position = raycastHit.point + raycastHit.normal * 0.01f;
                particle.velocity = raycastHit.normal * 0.02f;
            }
            // ParticleSystem.Particle is a struct, so the changed copy must be stored back into
            // the buffer or SetParticles would see the old values.
            particlesActive[fillCounter] = particle;
        }

        // Apply the particle changes to the Particle System
        flameParticleSystem.SetParticles(particlesActive, particles);
    }

    /// <summary>
    /// The name-panel aiming value is set every frame, before the checks below. When unarmed,
    /// targetless or without an ammo controller, the flame stops and the shot controller is not
    /// updated that frame.
    /// </summary>
    void Update()
    {
        WeaponAimController.UpdateAimController(this.transform, this.IsAiming);

        Npc.UIIconNpcNamePanelScript.SetAimingValue(flamethrowerShootController.AimingFactor);

        if (IsArmed == false || Npc.CreatureCombatController.StatusControllerTarget == null || Npc.NpcItemUseController.AmmoUseController.IsNull())
        {
            TParticleSystemFlame.Stop();
            return;
        }

        // Check logic and calculate everything at first
        bool wasStarted = flamethrowerShootController.IsShotStarted;
        flamethrowerShootController.Update();

        if ( flamethrowerShootController.IsShotStarted)
        {
            // Shoot
            if (flamethrowerShootController.ShotInfos.Count > 0)
            {
                // Only the oldest queued shot is fired this frame; any others wait for the next
                // frames.
                long shotTimestamp = flamethrowerShootController.ShotInfos[0].TimeStamp;
                flamethrowerShootController.ShotInfos.RemoveAt(0);

                // Sets the random state to synchronize the fire collision result accross all player instances
                TRandom.SaveStateAndInitNew(ref flamethrowerShootController.CurrentSeed);
                // Drawn from the shot-seeded state, so every instance with the same CurrentSeed
                // gets the same hit seed.
                int seed = TRandom.RandomMaxInt();

                CombatInfoFlame combatInfoFlame = new CombatInfoFlame();
                // LoadFromItem returns the filled value, which must be assigned back.
                combatInfoFlame = combatInfoFlame.LoadFromItem((ItemWeaponRangeFlamethrower)ItemEquipment);

                ProjectileAimHitInfo projectileAimHitInfo = ProjectileAimHitInfo.Create(this.Npc);
                RaycastHit unused;
                bool foundCollision = CombatManager.TryHitStatusControllerFromFlame(TBulletOutput.TransformOutputPreCheck.position, TBulletOutput.TransformOutput.position, combatInfoFlame, Npc, seed, out unused, projectileAimHitInfo, true);
                // We don't check for blocks as this system is too complex to be determinist here.
                // We'll only hit wpawned npcs.
                if (foundCollision == false)
                {
                    POFlame poolObjectFlame = (POFlame)ProjectileManager.GetPoolObjectFlame("flame_default");
                    Vector3 shootPosition = TBulletOutput.TransformOutput.position;
                    // Aims at where the target is predicted to be, based on the flame speed.
                    Vector3 shootDirection = CombatManager.CalculatePredictedDirection(shootPosition, FlamesSpeed, Npc.CreatureCombatController.StatusControllerTarget);
                    poolObjectFlame.ReInit(this.Npc, this.ItemEquipment,
                        shootPosition, shootDirection,
                        TRandom.RandomMaxInt(), ((ItemWeaponRangeFlamethrower)ItemEquipment).PSICombatInfoRange.RangeMax, FlamesSpeed, shotTimestamp,
                        projectileAimHitInfo);
                    poolObjectFlame.CombatInfoFlame = combatInfoFlame;
                    poolObjectFlame.ActivateObject();
                }
                // Must pair with SaveStateAndInitNew above, otherwise TRandom would stay on the
                // shot seed for other code.
                TRandom.RestoreState();
            }

            // On first start inform server (we have already send this to ourself)
            if ( wasStarted != flamethrowerShootController.IsShotStarted && NTSettings.IsServer())
            {
                NTS_CombatSetNpcAmmoUseControllerFuelInfo nts = new NTS_CombatSetNpcAmmoUseControllerFuelInfo()
                {
                    NTIdentityNpc = Npc.NTIdentity.ID,
                    TimeStamp = NTTimeManager.NTTimeGame,
                    IsActive = true
                };

                NTSetNpcAmmoFuelInfo(nts);
                MainManager.NetworkMainManager.NetworkCombatManager.SendCombatStopFlamethrower(nts);
            }

            // Also, existing remote spawned npc should have their flamethrower reinitialized regularly (to keep in sync), as remote spawned npc don't known sources shoot time as noprojectile has been created.
            MainManager.MainPlayer.PlayerNpcController.TryReInitExistingNpcsWeapons(this.Npc);

            // Fire
            TParticleSystemFlame.Play();
            // Runs after Play every frame while firing, so newly emitted particles are checked
            // against battlements too.
            this.RecalculateFlameParticles();
        }
        else
        {
            TParticleSystemFlame.Stop();
        }
    }

    public override void SetAllSpeeds()
    {
        // Keeps the flame particle simulation in step with the game speed modifier.
        TParticleSystemFlame.SetSimulationSpeed(NTTimeManager.SPEED_MODIFIER);
    }

    public override void CalculateAngleToTarget(Vector3 myPosition, Vector3 targetPosition, Vector3 lookDirection)
    {
        WeaponAimController.CalculateAngleToTarget2(myPosition, targetPosition, lookDirection);
    }

    [SerializeField]
    public float RotationPredictFactor = 0.95f;
}
