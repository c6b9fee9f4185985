/*
 * Runs a minigun, reusing the pistol's GunShootController for aiming progress and shot timing.
 * Each frame it advances the shell, recoil-shift, barrel-rotation and muzzle-light helpers and
 * spins the barrels only while fully aimed. When armed with a target, it fires at most one queued
 * shot per frame. A shot fires BulletsPerShot bullets, each seeded from CurrentSeed through
 * TRandom, and spawns a pooled projectile only when no direct hit is found. It then triggers the
 * shells, muzzle flashes, shifts, lights and sound, and removes one ammo item. Save and Load pair
 * child lists with save entries by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponControllerMiniGun : EquipmentBase
{
    // References to assign
    [SerializeField]
    protected WeaponAimControllerI WeaponAimController;
    [SerializeField]
    public TBulletOutput TBulletOutput;
    [SerializeField]
    public List<TShellOutput> TShellOutputs = new List<TShellOutput>();
    [SerializeField]
    public List<TransformRotateController> TransformRotateControllersBarrels = new List<TransformRotateController>();
    [SerializeField]
    public List<TransformShiftController> TransformShiftControllersOnShot = new List<TransformShiftController>();
    [SerializeField]
    public List<TParticleSystem> TParticleSystemMuzzleFlashsOnShot = new List<TParticleSystem>();
    [SerializeField]
    public List<TLightMuzzleFlash> TLightMuzzleFlashsOnShot = new List<TLightMuzzleFlash>();
    [SerializeField]
	public TAudioController TAudioController = new TAudioController();

    /// <summary>
    /// Shot timing comes from the pistol's nested controller; Init must set it up before Update can
    /// queue shots.
    /// </summary>
    WeaponControllerPistol.GunShootController gunShootController = new WeaponControllerPistol.GunShootController();

    /// <summary>
    /// The item must be an ItemWeaponRangeMiniGun, or the cast throws. Each muzzle particle system
    /// is initialised, registered for visibility and prewarmed before first use.
    /// </summary>
    public override void Init(Npc npc, ItemEquipment itemEquipment)
    {
        // BASE
        base.Init(npc, itemEquipment); 
        SetArmed(false);

        gunShootController.Init(npc, (ItemWeaponRangeMiniGun)itemEquipment);

        // Init Cases
        foreach (TParticleSystem tParticleSystem in TParticleSystemMuzzleFlashsOnShot)
        {
            tParticleSystem.Init();
            EquipmentVisibilityInfo.AddTParticleSystem(tParticleSystem);
            tParticleSystem.PreWarm();
        }
    }

    /// <summary>
    /// Passes the same time stamp and seed to the shot controller, and on release stops the barrels
    /// from spinning.
    /// </summary>
    public override void ReInitAiming(bool isAiming, long timeStamp, int seed)
    {
        base.ReInitAiming(isAiming, timeStamp, seed);

        gunShootController.ReInit(isAiming, timeStamp, seed);

        // Reset barrels rotation on stop fire
        if ( isAiming == false)
        {
            foreach (TransformRotateController tTransformRotateControllerBarrel in TransformRotateControllersBarrels)
            {
                tTransformRotateControllerBarrel.SetActiveConstant(false);
            }
        }
    }

    /// <summary>
    /// Also stops the barrels when aiming is turned off, so they stop whether or not ReInitAiming
    /// runs.
    /// </summary>
    public override void SetAiming(bool isAiming)
    {
        base.SetAiming(isAiming);

        if (isAiming == false)
        {
            foreach (TransformRotateController tTransformRotateControllerBarrel in TransformRotateControllersBarrels)
            {
                tTransformRotateControllerBarrel.SetActiveConstant(false);
            }
        }
    }

    /// <summary>
    /// Save lists are read by index in the same order Save wrote them; a save list shorter than its
    /// matching component list raises an index error.
    /// </summary>
    public void Load(SaveWeaponMiniGunController save)
    {
        // BASE
        base.Load(save);

        // Local objects
        WeaponAimController.Load(save.WeaponAimController);

        for (int fillCounter = 0; fillCounter < TransformRotateControllersBarrels.Count; fillCounter += 1)
        {
            TransformRotateControllersBarrels[fillCounter].Load(save.TransformRotateControllersBarrels[fillCounter]);
        }

        for (int fillCounter = 0; fillCounter < TransformShiftControllersOnShot.Count; fillCounter += 1)
        {
            TransformShiftControllersOnShot[fillCounter].Load(save.TransformShiftControllers[fillCounter]);
        }

        for (int fillCounter = 0; fillCounter < TLightMuzzleFlashsOnShot.Count; fillCounter += 1)
        {
            TLightMuzzleFlashsOnShot[fillCounter].Load(save.WeaponLightMuzzleFlashs[fillCounter]);
        }

        for (int fillCounter = 0; fillCounter < TParticleSystemMuzzleFlashsOnShot.Count; fillCounter += 1)
        {
            TParticleSystemMuzzleFlashsOnShot[fillCounter].Load(save.TParticleSystems[fillCounter]);
        }

        gunShootController.Load(save.SaveWeaponGunShootController);
    }

    /// <summary>
    /// Each component list is appended in its own order, which is the order Load expects, and
    /// base.Save fills its fields last.
    /// </summary>
    public SaveWeaponMiniGunController Save()
    {
        // Local objects
        SaveWeaponMiniGunController save = new SaveWeaponMiniGunController
        {
            WeaponAimController = this.WeaponAimController.Save(),
            SaveWeaponGunShootController = this.gunShootController.Save()
        };

        foreach (TransformRotateController tTransformRotateControllerBarrel in TransformRotateControllersBarrels)
        {
            save.TransformRotateControllersBarrels.Add(tTransformRotateControllerBarrel.Save());
        }

        foreach (TransformShiftController tTransformShiftController in TransformShiftControllersOnShot)
        {
            save.TransformShiftControllers.Add(tTransformShiftController.Save());
        }

        foreach (TLightMuzzleFlash weaponLightMuzzleFlashShooted in TLightMuzzleFlashsOnShot)
        {
            save.WeaponLightMuzzleFlashs.Add(weaponLightMuzzleFlashShooted.Save());
        }

        foreach (TParticleSystem tParticleSystemMuzzleFlash in TParticleSystemMuzzleFlashsOnShot)
        {
            save.TParticleSystems.Add(tParticleSystemMuzzleFlash.Save());
        }

        // BASE
        base.Save(save);

        return save;
    }

    /// <summary>
    /// Resets the shell and shift helpers whenever the armed state is set, whether arming or
    /// disarming.
    /// </summary>
    public override void SetArmed(bool isArmed)
    {
        base.SetArmed(isArmed);

        foreach (TShellOutput tShellOutput in TShellOutputs)
        {
            tShellOutput.ResetT();
        }
        foreach (TransformShiftController transformShiftController in TransformShiftControllersOnShot)
        {
            transformShiftController.ResetT();
        }
    }

    /// <summary>
    /// The helpers are advanced first and unconditionally, so their animations finish even while
    /// unarmed or without a target.
    /// </summary>
    void Update()
    {
        foreach (TShellOutput tShellOutput in TShellOutputs)
        {
            tShellOutput.UpdateT();
        }
        foreach (TransformShiftController transformShiftController in TransformShiftControllersOnShot)
        {
            transformShiftController.UpdateT();
        }
        foreach (TransformRotateController tTransformRotateControllerBarrel in TransformRotateControllersBarrels)
        {
            tTransformRotateControllerBarrel.UpdateT();
        }
        foreach (TLightMuzzleFlash weaponLightMuzzleFlash in TLightMuzzleFlashsOnShot)
        {
            weaponLightMuzzleFlash.UpdateT();
        }

        WeaponAimController.UpdateAimController(this.transform, this.IsAiming);

        Npc.UIIconNpcNamePanelScript.SetAimingValue(gunShootController.AimingFactor);

        // Spins only when aiming is complete and still held. For example, an AimingFactor of 0.6
        // leaves the barrels still.
        foreach (TransformRotateController tTransformRotateControllerBarrel in TransformRotateControllersBarrels)
        {
            tTransformRotateControllerBarrel.SetActiveConstant(gunShootController.AimingFactor >= 1 && IsAiming);
        }

        // Note : This controller contains logic for start/stop firering and others issues
        if ( IsArmed == false || Npc.CreatureCombatController.StatusControllerTarget == null)
        {
            return;
        }
        
        // Update and get informations about next shots
        gunShootController.Update();

        // Execute shots
        if (gunShootController.ShotInfos.Count > 0)
        {
            // Only the oldest queued shot is fired this frame; any others wait for later frames.
            long shotTimestamp = gunShootController.ShotInfos[0].TimeStamp;
            gunShootController.ShotInfos.RemoveAt(0);

            PSIWeaponGunInfo psiWeaponGunInfo = ((ItemWeaponRangeMiniGun)this.ItemEquipment).PSIWeaponGunInfo;

            // Bullets
            for (int bulletCounter = 0; bulletCounter < psiWeaponGunInfo.BulletsPerShot; ++bulletCounter)
            {
                // Sets the random state to synchronize the fire collision result accross all player instances
                TRandom.SaveStateAndInitNew(ref gunShootController.CurrentSeed);
                int seed = TRandom.RandomMaxInt();

                // Prepare container infos
                CombatInfoRange combatInfoRange = Npc.CreatureCombatController.CombatInfoRangeFinal.GetCopy();

                ProjectileAimHitInfo projectileAimHitInfo = ProjectileAimHitInfo.Create(this.Npc);
                RaycastHit unused;
                bool foundCollision = CombatManager.TryHitStatusControllerFromProjectile(TBulletOutput.TransformOutputPreCheck.position, TBulletOutput.TransformOutput.position, combatInfoRange, PoolObjectProjectile.PROJECTILE_TYPE.BULLET_9MM, Npc, seed, out unused, psiWeaponGunInfo.ProjectileType, projectileAimHitInfo, true);
                if (foundCollision == false)
                {
                    PoolObjectProjectile poolObject = (PoolObjectProjectile)ProjectileManager.GetPoolObjectBullet(psiWeaponGunInfo.ProjectileType);
                    Vector3 shootPosition = TBulletOutput.TransformOutput.position;
                    Vector3 shootDirection = CombatManager.CalculatePredictedDirection(shootPosition, poolObject.speed, Npc.CreatureCombatController.StatusControllerTarget);
                    // The predicted aim is spread by the weapon accuracy times the Npc's accuracy
                    // attribute. For example, 0.8 times 1.25 gives 1.0.
                    shootDirection = CombatManager.CreateGunAccuracyDirection(shootDirection, psiWeaponGunInfo.ShootAccuracy * Npc.NpcAttributeController.AttributeRangeWeaponAccuracy);
                    poolObject.ReInit(this.Npc, this.ItemEquipment,
                            shootPosition, shootDirection,
                            TRandom.RandomMaxInt(), ((ItemWeaponRangeMiniGun)this.ItemEquipment).PSICombatInfoRange.RangeMax + 10f, shotTimestamp, psiWeaponGunInfo.ProjectileType,
                            projectileAimHitInfo);
                    // The projectile's range is RangeMax plus 10 and it keeps the shot timestamp.
                    poolObject.CombatInfo = combatInfoRange;
                    poolObject.ActivateObject();
                }
                // Must pair with SaveStateAndInitNew for this bullet, otherwise TRandom would stay
                // on the bullet seed.
                TRandom.RestoreState();
            }

            // Shells
            foreach (TShellOutput tShellOutput in TShellOutputs)
            {
                tShellOutput.Trigger();
            }
            // Each flash is stopped before any is played, so it restarts on each shot.
            foreach (TParticleSystem tParticleSystemMuzzleFlash in TParticleSystemMuzzleFlashsOnShot)
            {
                tParticleSystemMuzzleFlash.Stop();
            }
            foreach (TParticleSystem tParticleSystemMuzzleFlash in TParticleSystemMuzzleFlashsOnShot)
            {
                tParticleSystemMuzzleFlash.Play();
            }
            foreach (TransformShiftController transformShiftController in TransformShiftControllersOnShot)
            {
                transformShiftController.Trigger();
            }
            foreach (TLightMuzzleFlash weaponLightMuzzleFlash in TLightMuzzleFlashsOnShot)
            {
                weaponLightMuzzleFlash.Trigger();
            }
            TAudioController.Fire(((ItemWeaponRangeMiniGun)this.ItemEquipment).PSIWeaponGunInfo.PSIAudioInfoShot, transform.position, true);

            // One ammo item is removed per shot, however many bullets the shot fired.
            if (NTSettings.IsServer())
            {
                Npc.NpcItemUseController.RemoveAmmoItemServer(1); 
            }
            else
            {
                Npc.NpcItemUseController.RemoveAmmoItemClient(1); 
            }
        }



        // Reached only when armed with a target; a shell is spawned for each output that reports
        // being triggered.
        foreach (TShellOutput tShellOutput in TShellOutputs)
        {
            // Get ToTrigger.
            if (tShellOutput.IsTriggered())
            {
                PSIWeaponShellInfo psiWeaponShellInfo = ((ItemWeaponRangeMiniGun)this.ItemEquipment).PSIWeaponShellInfo;
                
                PoolObjectShell poolObject = (PoolObjectShell)ProjectileManager.GetPoolObjectShell(psiWeaponShellInfo.ShellType);
                poolObject.transform.position = tShellOutput.TransformOutput.position;
                // The velocity is the output's forward direction spread by ShellSpeed, then scaled
                // by a random factor between ShellSpreadFactor.x and .y.
                poolObject.RigidBody.velocity = CombatManager.CreateGunAccuracyDirection(tShellOutput.TransformOutput.forward, psiWeaponShellInfo.ShellSpeed) * UnityEngine.Random.Range(psiWeaponShellInfo.ShellSpreadFactor.x, psiWeaponShellInfo.ShellSpreadFactor.y);
                // The spin axis and strength are random inside a unit sphere, scaled by
                // ShellAngularVelocity.
                poolObject.RigidBody.angularVelocity = Random.insideUnitSphere * psiWeaponShellInfo.ShellAngularVelocity;
                poolObject.ActivateObject();
            }
        }
    }

    public override void SetAllSpeeds()
    {
        // Keeps the muzzle flash simulation in step with the game speed modifier.
        foreach (TParticleSystem tParticleSystemMuzzleFlash in TParticleSystemMuzzleFlashsOnShot)
        {
            tParticleSystemMuzzleFlash.SetSimulationSpeed(NTTimeManager.SPEED_MODIFIER);
        }
    }

    public override void CalculateAngleToTarget(Vector3 myPosition, Vector3 targetPosition, Vector3 lookDirection)
    {
        WeaponAimController.CalculateAngleToTarget2(myPosition, targetPosition, lookDirection);
    }
}
