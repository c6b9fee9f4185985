/*
 * Drives an animal's ranged attack. It marks the creature as a ranged attacker, feeds aiming state
 * into a gun shoot controller, and on each update turns one queued shot into bullets or rockets.
 * Init or Load must run first: Init prepares the gun controller, view range and muzzle flashes,
 * and Load expects Animal to be assigned already. Server and client updates share one path.
 * Bullets are resolved on both sides from the gun controller's seed. Rockets are built only on the
 * server, which spawns them and sends them out; clients spawn them through NTShootRocketClient.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalRangeAttackController : MonoBehaviour
{
 

    [SerializeField]
    public TBulletOutput TBulletOutput;
    public Animal Animal;
    public bool IsArmed = false;
    public bool IsAiming = false;
    /// <summary>
    /// Set when UpdateController consumes a shot and cleared by SetAimingAtTimeStamp.
    /// </summary>
    public bool IsShotFired = false;

    /// <summary>
    /// Provides the aiming progress (AimingFactor), the list of pending shots (ShotInfos) and the
    /// seed used for bullet randomness. UpdateController calls its Update and then drains ShotInfos
    /// from the front.
    /// </summary>
    public WeaponControllerPistol.GunShootController gunShootController = new  WeaponControllerPistol.GunShootController();
    [SerializeField]
    public List<TParticleSystem> TParticleSystemMuzzleFlashsOnShot = new List<TParticleSystem>();
    [SerializeField]
    public TAudioController TAudioController = new TAudioController();
    /// <summary>
    /// Returns before any setup when the creature has neither a gun nor a rocket attack, leaving
    /// the gun controller and muzzle flashes uninitialized. UpdateController also skips such
    /// animals.
    /// </summary>
    public void Init(Animal animal)
    {
        Animal = animal;
        if (!IsRangeAttackValid())
        {
            return;
        }

       
        Animal.CreatureCombatController.IsRangeAttackAnimal = true;
        Animal.CreatureCombatController.CombatViewController.ViewRange = Animal.ItemCreature.PSICreatureCombatInfo.PSICombatInfoRange.RangeMax;
        gunShootController.Init(animal);
        foreach (TParticleSystem item in TParticleSystemMuzzleFlashsOnShot)
        {
            item.Init();
        }
    }
    /// <summary>
    /// Starts or stops aiming. It updates the combat controller, the gun controller (restarted with
    /// the given time stamp and seed) and the local flag together, and clears any earlier shot
    /// flag.
    /// </summary>
    public void SetAimingAtTimeStamp(bool isAiming, long timeStamp, int seed)
    {
        Animal.CreatureCombatController.IsAiming = isAiming;
        ReInitAiming(isAiming, timeStamp, seed);
        SetAiming(isAiming);
        IsShotFired = false;
        if (Animal.UIIconHealthPanelScript != null)
        {
            Animal.UIIconHealthPanelScript.SetAimingActive(isAiming);
        }
    }

    public bool IsRangeAttackValid()
    {
       // True if either the gun or the rocket attack is enabled. When both are, UpdateController
       // fires only the gun.
       return Animal.ItemCreature.PSICreatureCombatInfo.IsRangeAttackValid || Animal.ItemCreature.PSICreatureCombatInfo.IsRangeRocketAttackValid;
    }

    public void ReInitAiming(bool isAiming, long timeStamp, int seed)
    {
        gunShootController.ReInit(isAiming, timeStamp, seed);
    }
    /// <summary>
    /// Restores the saved flags and gun state before the validity check, so animals without a
    /// ranged attack get them back too. Animal must already be set, because the check reads it.
    /// </summary>
    public void Load(SaveAnimalRangeAttackController save)
    {

        // Each flash is initialized here, independently of Init, and then reads the saved entry at
        // the same index.
        for (int i = 0; i < TParticleSystemMuzzleFlashsOnShot.Count; i++)
        {
            TParticleSystemMuzzleFlashsOnShot[i].Init();
            TParticleSystemMuzzleFlashsOnShot[i].Load(save.TParticleSystems[i]);
        }

        gunShootController.Load(save.SaveWeaponGunShootController);
        IsArmed = save.IsArmed;
        IsAiming = save.IsAiming;

        if (!IsRangeAttackValid())
        {
            return;
        }
     
        Animal.CreatureCombatController.IsRangeAttackAnimal = true;
        Animal.CreatureCombatController.CombatViewController.ViewRange = Animal.ItemCreature.PSICreatureCombatInfo.PSICombatInfoRange.RangeMax;

        if (Animal.UIIconHealthPanelScript != null)
        {
            Animal.UIIconHealthPanelScript.SetAimingActive(IsAiming);
        }
    }

    /// <summary>
    /// Writes one entry per muzzle flash in list order, matching the index-based read in Load.
    /// </summary>
    public SaveAnimalRangeAttackController Save()
    {
        var save = new SaveAnimalRangeAttackController
        {
            SaveWeaponGunShootController = gunShootController.Save(),
            IsArmed = IsArmed,
            IsAiming = IsAiming
        };

        foreach (var item in TParticleSystemMuzzleFlashsOnShot)
        {
            save.TParticleSystems.Add(item.Save(false));
        }

        return save;
    }

    public void SetAiming(bool isAiming)
    {
        IsAiming = isAiming;
    }

    public void SetArmed(bool isArmed)
    {
        IsArmed = isArmed;

    }
  


    /// <summary>
    /// Server and client run the same logic; only the server check inside the rocket branch makes
    /// them differ.
    /// </summary>
    public void UpdateServer()
    {
       
        UpdateController();
    }
    public void UpdateClient()
    {
        
        UpdateController();
    }

    /// <summary>
    /// Runs only while a ranged attack exists and a target is set. Each call consumes at most one
    /// queued shot, the oldest, so two shots queued at once take two updates.
    /// </summary>
    private void UpdateController()
    {

        if (!IsRangeAttackValid())
        {
            return;
        }


        if (Animal.CreatureCombatController.StatusControllerTarget == null)
        {
            return;
        }
            // The aiming bar on the health icon follows the gun controller's aiming progress on
            // every update, even when no shot fires.
            if (Animal.UIIconHealthPanelScript != null)
            {
                Animal.UIIconHealthPanelScript.SetAimingValue(gunShootController.AimingFactor);
            }

        gunShootController.Update();

        if (gunShootController.ShotInfos.Count > 0) //if somebody shot
        {
            // Spawned projectiles receive the shot's own time stamp, not the current time.
            var timeShot = gunShootController.ShotInfos[0].TimeStamp;
            gunShootController.ShotInfos.RemoveAt(0);
            IsShotFired = true;

            if (Animal.ItemCreature.PSICreatureCombatInfo.IsRangeAttackValid)
            {
                PSIWeaponGunInfo psiWeaponGunInfo = Animal.ItemCreature.PSICreatureCombatInfo.PSIWeaponGunInfo;

                // Runs one hit check per bullet. With BulletsPerShot = 3 this gives three checks
                // and up to three projectiles, but the shot sound plays only once after the loop.
                for (int i = 0; i < psiWeaponGunInfo.BulletsPerShot; i++)
                {

                    // Swaps the shared random generator for one seeded from the gun controller's
                    // seed, which is passed by reference. RestoreState below puts the previous
                    // generator back. The draw order matters: first the hit seed, then the
                    // projectile seed.
                    TRandom.SaveStateAndInitNew(ref gunShootController.CurrentSeed);
                    int seedBig = TRandom.RandomMaxInt();
                    // Each bullet gets its own copy of the final range combat info, which is
                    // attached to the projectile on a miss.
                    CombatInfoRange combatInfoRange = Animal.CreatureCombatController.CombatInfoRangeFinal.GetCopy();
                    ProjectileAimHitInfo projectileAimHitInfo = ProjectileAimHitInfo.Create(Animal);
                    RaycastHit raycastHit;
                    bool hited = CombatManager.TryHitStatusControllerFromProjectile(TBulletOutput.TransformOutputPreCheck.position, TBulletOutput.TransformOutput.position, combatInfoRange, 
                        PoolObjectProjectile.PROJECTILE_TYPE.BULLET_9MM, Animal, seedBig, out raycastHit, psiWeaponGunInfo.ProjectileType,
                        projectileAimHitInfo, false);

                    // Only a bullet the check does not report as a hit becomes a pooled
                    // projectile. It flies from the output point toward the target's aim middle
                    // position, with accuracy spread applied, and gets a range of RangeMax + 10.
                    if (!hited)
                    {
                        PoolObjectProjectile poolObjectProjectil = (PoolObjectProjectile)ProjectileManager.GetPoolObjectArrow(psiWeaponGunInfo.ProjectileType, EffectProjectileArrow.TYPE.PROJECTILE);

                        Vector3 position = TBulletOutput.TransformOutput.position;
                        Vector3 direction = Animal.CreatureCombatController.StatusControllerTarget.GetAimMiddlePosition() - TBulletOutput.TransformOutput.position;
                        direction = CombatManager.CreateGunAccuracyDirection(direction, psiWeaponGunInfo.ShootAccuracy);
                        poolObjectProjectil.ReInit(Animal, Animal.ItemCreature, position, direction, TRandom.RandomMaxInt(), combatInfoRange.RangeMax + 10, timeShot, psiWeaponGunInfo.ProjectileType, projectileAimHitInfo);
                        poolObjectProjectil.CombatInfo = combatInfoRange;
                        poolObjectProjectil.ActivateObject();
                    }
                    TRandom.RestoreState();
                }
                TAudioController.Fire(Animal.ItemCreature.PSICreatureCombatInfo.PSIWeaponGunInfo.PSIAudioInfoShot, transform.position, false);
            }
            else if (Animal.ItemCreature.PSICreatureCombatInfo.IsRangeRocketAttackValid)
            {
                PSIWeaponRPGInfo psiWeaponRPGInfo = Animal.ItemCreature.PSICreatureCombatInfo.PSIWeaponRPGInfo;
                for (int i = 0; i < psiWeaponRPGInfo.BulletsPerShot; i++)
                {
                    // Rockets are created only on the server, which spawns its own copy and sends
                    // the same message to clients. On a client this loop does nothing, yet the
                    // shot sound below still plays.
                    if (NTSettings.IsServer())
                    {
                        Vector3 direction = Animal.CreatureCombatController.StatusControllerTarget.GetAimMiddlePosition() - TBulletOutput.TransformOutput.position;
                        direction = CombatManager.CreateGunAccuracyDirection(direction, psiWeaponRPGInfo.ShootAccuracy);
                        // The accuracy-adjusted direction is scaled by ShootSpeed before it is
                        // stored in the message.
                        direction *= psiWeaponRPGInfo.ShootSpeed;
                        Vector3 position = TBulletOutput.TransformOutput.position;
                        NTS_CombatSpawnRocket nts = new NTS_CombatSpawnRocket
                        {
                            TimeStamp = timeShot,
                            NTIdentityNpc = Animal.NTIdentity.ID,
                            Position = position,
                            Direction = direction,
                            Seed = TRandom.RandomMaxInt(),
                            StatusControllerTarget = NTIdentityManager.GetIDOfObject(Animal.CreatureCombatController.StatusControllerTarget.ReferencedObject),
                        };
                        NTSpawnRocket(nts);
                        MainManager.NetworkMainManager.NetworkCombatManager.SendCombatSpawnRocketServer(nts);
                    }
                }
                TAudioController.Fire(Animal.ItemCreature.PSICreatureCombatInfo.PSIWeaponRPGInfo.PSIAudioInfoShot, transform.position, false);

            }
            // All flashes are stopped in one pass and played in a second, so none is played before
            // every one has been stopped.
            foreach (TParticleSystem item in TParticleSystemMuzzleFlashsOnShot)
            {
                item.Stop();
            }
            foreach (TParticleSystem item in TParticleSystemMuzzleFlashsOnShot)
            {
                item.Play();
            }
        }
    }

    /// <summary>
    /// Shared by server and client. The rocket type and explosion come from the creature data.
    /// Position, direction, time stamp and seed come from the message, and the target is looked up
    /// again from its network ID.
    /// </summary>
    private void NTSpawnRocket(NTS_CombatSpawnRocket nts)
    {
        PORocket poolObjectProjectil = (PORocket)ProjectileManager.GetPoolObjectRocket(Animal.ItemCreature.PSICreatureCombatInfo.PSIRocket.ProjectileType);
        poolObjectProjectil.ReInit(Animal, Animal.ItemCreature,
            nts.Position, nts.Direction,
            Animal.ItemCreature.PSICreatureCombatInfo.PSIExplosion,
            nts.TimeStamp, nts.Seed, ProjectileAimHitInfo.Create(Animal.AnimalStatusController, StatusController.GetStatusControllerOfNTIdentityID(nts.StatusControllerTarget)));
        poolObjectProjectil.ActivateObject();
    }

    /// <summary>
    /// Client entry point for a rocket message from the server. It spawns the rocket through the
    /// same path the server used.
    /// </summary>
    public void NTShootRocketClient(NTS_CombatSpawnRocket nts)
    {
        NTSpawnRocket(nts);
    }

    /// <summary>
    /// Applies the global time speed modifier to every muzzle flash.
    /// </summary>
    public void SetAllSpeeds()
    {
        foreach (TParticleSystem item in TParticleSystemMuzzleFlashsOnShot)
        {
            item.SetSimulationSpeed(NTTimeManager.SPEED_MODIFIER);
        }
    }

    public void CalculateAngleToTarget(Vector3 myPosition, Vector3 targetPosition, Vector3 lookDirection)
    {
    }
}
