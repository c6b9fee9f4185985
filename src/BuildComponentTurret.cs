/*
 * Runs a powered turret that picks a target, turns its yaw and pitch pivots toward it, and spawns
 * pooled bullets, shells, muzzle particles and lights whenever the gun controller queues a shot.
 * Each frame Update takes the server or client path. Both paths step the combat controller, drop
 * to a rest pose without power, play a curve-driven sweep while no target is set, and aim at the
 * target otherwise. Only the server searches for and checks targets, broadcasting each choice
 * through NTSetTargetServer, which clients replay in NTSetTarget. The four shoot filters are
 * WantBool pairs: toggles write WantValue, and NTSetStateServer copies it to CurrentValue and
 * pushes it to the view controller. InitBuildComponentTurret must run before the first Update,
 * since it creates the state each frame reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuildComponentTurret : BuildComponentConsumer
{
    #region Private Variables Runtime

    // reference
    [SerializeField]
    public BCCombatController BCCombatController;

    /// <summary>
    /// Yaw pivot; UpdateAction turns it about local Y from CurrentYAngle every frame.
    /// </summary>
    [SerializeField]
    public Transform TransformYAxies;
    /// <summary>
    /// Pitch pivot; UpdateAction turns it about local Z from the negated CurrentXAngle.
    /// </summary>
    [SerializeField]
    public Transform TransformXAxies;
    /// <summary>
    /// Yaw speed used while a target is set. The lerp fraction is speed * DELTA / remaining
    /// distance, so yaw moves about speed * DELTA degrees per frame.
    /// </summary>
    [SerializeField]
    protected float SpeedY = 2f;
    /// <summary>
    /// Pitch step per unit of DELTA, used by RotateTowardsAngle.
    /// </summary>
    [SerializeField]
    protected float SpeedX = 1f;
    /// <summary>
    /// Yaw speed used while no target is set, which covers the idle sweep.
    /// </summary>
    [SerializeField]
    protected float SpeedYFromTarget = 50f;

    // gun controllers
    [SerializeField]
    private WeaponControllerPistol.GunShootController gunShootController = new WeaponControllerPistol.GunShootController();
    /// <summary>
    /// Built from the item's range settings in InitBuildComponentTurret, and copied for each bullet
    /// so every projectile carries its own instance.
    /// </summary>
    [SerializeField]
    public CombatInfoRange CombatInfoRange;
    /// <summary>
    /// Origin for the angle calculation in GetShootAnglesToTarget. It is kept apart from the bullet
    /// output, so aim and muzzle positions may differ.
    /// </summary>
    [SerializeField]
    public Transform TransformAim;
    /// <summary>
    /// Spawn point and start of the direction for bullets; also where the shot sound plays.
    /// </summary>
    [SerializeField]
    public TBulletOutput TBulletOutput;
    [SerializeField]
    public List<TShellOutput> TShellOutputs = new List<TShellOutput>();
    [SerializeField]
    public List<TransformShiftController> TransformShiftControllersOnShot = new List<TransformShiftController>();
    [SerializeField]
    public List<TParticleSystem> TParticleSystemMuzzleFlashsOnShot = new List<TParticleSystem>();
    [SerializeField]
    public List<TLightMuzzleFlash> TLightMuzzleFlashsOnShot = new List<TLightMuzzleFlash>();

    // angles
    public float CurrentYAngle = 270f;
    /// <summary>
    /// Pitch in degrees. Positive means the barrel is raised, matching GetShootAnglesToTarget,
    /// where a target above the aim point gives a positive angle.
    /// </summary>
    public float CurrentXAngle = 0f;

    // animation

    [SerializeField]
    private AnimationCurve AnimationCurveSearch;
    /// <summary>
    /// Length of one sweep cycle in seconds. With 10 and 23.5 s elapsed, the cycle position is 3.5
    /// and the curve is sampled at 0.35.
    /// </summary>
    [SerializeField]
    protected float AnimationSpeed = 10f;

    // networking
    private float WantYAngle = 270f;
    /// <summary>
    /// The Want angles are the goals that CurrentYAngle and CurrentXAngle chase in UpdateAction.
    /// They are written by the rest pose, the sweep or the target aim.
    /// </summary>
    private float WantXAngle;

    /// <summary>
    /// Filters for which kinds of target the view controller searches. CurrentValue is the
    /// committed setting and WantValue is a pending request. Npcs and animals start off for main
    /// and on for hostile.
    /// </summary>
    public Tools.WantBool WantBoolShootNpcsMain = new Tools.WantBool() { CurrentValue = false, WantValue = false };
    public Tools.WantBool WantBoolShootNpcsHostile = new Tools.WantBool() { CurrentValue = true, WantValue = true };
    public Tools.WantBool WantBoolShootAnimalsMain = new Tools.WantBool() { CurrentValue = false, WantValue = false };
    public Tools.WantBool WantBoolShootAnimalsHostile = new Tools.WantBool() { CurrentValue = true, WantValue = true };

    // save intern
    private long timeStampStart;

    /// <summary>
    /// Created in InitBuildComponentTurret and removed in DestroyBuildComponent; UpdateAction sets
    /// its aiming state every frame.
    /// </summary>
    private UIIconBuildComponentAimingPanelScript uiAimingPanel;

    /// <summary>
    /// Added to (int)RotationType to get the rest yaw. With a value of 180 the rest yaw is 90, and
    /// the yaw pivot then gets 90 - 180 + 90 = 0 local degrees.
    /// </summary>
    private float add = -90f;

    /// <summary>
    /// Pitch window: x is the lowest and y the highest pitch allowed for shooting, and x is also
    /// the rest pitch without power.
    /// </summary>
    private Vector2 MaxXAngles;
    /// <summary>
    /// Yaw sweep range relative to the rest yaw, used only by the idle animation.
    /// </summary>
    private Vector2 MaxYAngles;

    #endregion Private Variables Runtime

    /// <summary>
    /// Fixes the limits at -30..30 degrees of pitch and a sweep of ±45 degrees of yaw around rest.
    /// </summary>
    public BuildComponentTurret()
    {
        MaxYAngles = new Vector2(-45f, 45f);
        MaxXAngles = new Vector2(-30f, 30f);
    }

    #region Public Methods

    /// <summary>
    /// Combat controller init runs before its range is set. The passed timeStamp anchors the sweep
    /// animation, so a turret placed later sweeps on its own phase.
    /// </summary>
    public void InitBuildComponentTurret(long timeStamp)
    {
        BCCombatController.Init(this);
        BCCombatController.SetCombatInfoRange(null, null, ((ItemBuildComponentTurret)(ItemBuildComponent)).PSICombatInfoRange);

        // Starts at the rest yaw, so a new turret does not swing on its first frame.
        CurrentYAngle = (int)RotationType + add;

        timeStampStart = timeStamp;

        CombatInfoRange = global::CombatInfoRange.Create(((ItemBuildComponentTurret)(ItemBuildComponent)).PSICombatInfoRange);

        gunShootController.Init(((ItemBuildComponentTurret)(ItemBuildComponent)));

        foreach (TParticleSystem ps in TParticleSystemMuzzleFlashsOnShot)
        {
            ps.Init();
        }

        // Places the aiming icon at the item's icon point, relative to this component.
        uiAimingPanel = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconBuildComponentAimingPanel(BuildingManager.GetPointOfBuildComponent(this, ItemBuildComponent.PSIBuildGeneral.PositionAimingIcon));
    }

    /// <summary>
    /// Restores state written by Save in the same order. The shift-controller loop runs over the
    /// saved count, while the light and particle loops run over this turret's own lists, so every
    /// pair of lists must line up index for index.
    /// </summary>
    public void LoadBuildComponentTurret(SaveBuildComponentTurret save)
    {
        timeStampStart = save.TimeStampStart;
        CurrentXAngle = save.CurrentXAngle;
        CurrentYAngle = save.CurrentYAngle;
        WantXAngle = save.WantXAngle;
        WantYAngle = save.WantYAngle;

        WantBoolShootNpcsHostile.Load(save.SaveWantBoolNpcsHostile);
        WantBoolShootNpcsMain.Load(save.SaveWantBoolNpcsMain);
        WantBoolShootAnimalsHostile.Load(save.SaveWantBoolAnimalsHostile);
        WantBoolShootAnimalsMain.Load(save.SaveWantBoolAnimalsMain);

        for (int i = 0; i < save.TransformShiftControllers.Count; i++)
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

        gunShootController.Load(save.SaveWeaponGunShootController);

        // Pushes the restored filters straight to the view controller rather than through
        // UpdateCurrentState, so loading plays no switch sound and does no target refresh.
        BCCombatController.CombatViewController.IsSearchNpcsMain = WantBoolShootNpcsMain.CurrentValue;
        BCCombatController.CombatViewController.IsSearchNpcsHostile = WantBoolShootNpcsHostile.CurrentValue;
        BCCombatController.CombatViewController.IsSearchAnimalsMain = WantBoolShootAnimalsMain.CurrentValue;
        BCCombatController.CombatViewController.IsSearchAnimalsHostile = WantBoolShootAnimalsHostile.CurrentValue;
    }

    /// <summary>
    /// Appends to the save's lists rather than replacing them, so it expects them empty. The list
    /// order must match what Load reads back.
    /// </summary>
    public void Save(SaveBuildComponentTurret save)
    {
        save.TimeStampStart = timeStampStart;
        save.CurrentXAngle = CurrentXAngle;
        save.CurrentYAngle = CurrentYAngle;
        save.WantXAngle = WantXAngle;
        save.WantYAngle = WantYAngle;

        save.SaveWantBoolNpcsHostile = WantBoolShootNpcsHostile.Save();
        save.SaveWantBoolNpcsMain = WantBoolShootNpcsMain.Save();
        save.SaveWantBoolAnimalsHostile = WantBoolShootAnimalsHostile.Save();
        save.SaveWantBoolAnimalsMain = WantBoolShootAnimalsMain.Save();

        save.SaveBCCombatController = BCCombatController.Save();
        save.SaveWeaponGunShootController = gunShootController.Save();

        foreach (TransformShiftController a in TransformShiftControllersOnShot)
        {
            save.TransformShiftControllers.Add(a.Save());
        }

        foreach (TLightMuzzleFlash a in TLightMuzzleFlashsOnShot)
        {
            save.WeaponLightMuzzleFlashs.Add(a.Save());
        }

        foreach (TParticleSystem ps in TParticleSystemMuzzleFlashsOnShot)
        {
            save.TParticleSystems.Add(ps.Save(false));
        }
    }

    /// <summary>
    /// Base teardown runs first, then the aiming icon this component created is released.
    /// </summary>
    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);

        MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconBuildComponentAimingPanel(uiAimingPanel);
    }

    /// <summary>
    /// Servers decide targets; clients only follow what the server sends.
    /// </summary>
    private void Update()
    {
        if (NTSettings.IsServer())
        {
            UpdateServer();
        }
        else
        {
            UpdateClient();
        }
    }

    /// <summary>
    /// Losing power on the server clears the target and broadcasts it, so clients stop shooting
    /// through the normal target message.
    /// </summary>
    public override void OnBCMPowerChangeAction(long timeStamp)
    {
        base.OnBCMPowerChangeAction(timeStamp);

        if (NTSettings.IsServer() && !BCM.IsPowerValid())
        {
            // set to null
            NTSetTargetServer(null);
        }
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// The combat controller is stepped first so its state is current for this frame. When powered
    /// with no target, the sweep runs and a search happens. CheckTargetAlreadyValid then checks any
    /// target, including one found this frame, and may swap or clear it before aiming. UpdateAction
    /// runs in every case, so effects and turning continue even without power.
    /// </summary>
    private void UpdateServer()
    {
        BCCombatController.UpdateBCCombatController();

        if (!BCM.IsPowerValid())
        {
            // Rest pose: yaw goes back to rest and the barrel drops to the lowest pitch.
            SetYAngle((int)RotationType + add);
            WantXAngle = MaxXAngles.x;
        }
        else
        {
            if (BCCombatController.StatusControllerTarget == null)
            {
                // do default animation
                CaluculateDefaultAnimation();

                // start looking for
                CheckTargetSearchServer();
            }

            // chekc
            CheckTargetAlreadyValid();

            if (BCCombatController.StatusControllerTarget != null)
            {
                CalculateRotationsToTarget(BCCombatController.StatusControllerTarget);
            }
        }

        UpdateAction();
    }

    /// <summary>
    /// Same as UpdateServer but with no search or checks; the target changes only through
    /// NTSetTargetClient.
    /// </summary>
    private void UpdateClient()
    {
        BCCombatController.UpdateBCCombatController();

        if (!BCM.IsPowerValid())
        {
            SetYAngle((int)RotationType + add);
            WantXAngle = MaxXAngles.x;
        }
        else
        {
            // no target
            if (BCCombatController.StatusControllerTarget == null)
            {
                // do default animation
                CaluculateDefaultAnimation();
            }

            // got target
            if (BCCombatController.StatusControllerTarget != null)
            {
                CalculateRotationsToTarget(BCCombatController.StatusControllerTarget);
            }
        }

        UpdateAction();
    }

    /// <summary>
    /// The yaw comes only from game time minus the stored start stamp (divided by 1000 to get
    /// seconds), not from frame-by-frame accumulation. With 23.5 s and AnimationSpeed 10, the curve
    /// is sampled at 0.35. If it returns 0.5, the lerp over -45..45 gives 0, so the yaw is exactly
    /// the rest yaw.
    /// </summary>
    private void CaluculateDefaultAnimation()
    {
        // time from start
        float TimeFromStart = (float)(NTTimeManager.NTTimeGame - timeStampStart) / 1000;

        float Cicle = TimeFromStart % AnimationSpeed;
        float Percent = Cicle / AnimationSpeed;
        float Evaluate = Percent;

        // set angles
        SetYAngle(Mathf.Lerp(MaxYAngles.x, MaxYAngles.y, AnimationCurveSearch.Evaluate(Evaluate)) + ((int)RotationType + add));
        // Barrel is held level while sweeping.
        WantXAngle = 0;
    }

    /// <summary>
    /// Wraps the yaw through MapDegree before storing it as the goal.
    /// </summary>
    private void SetYAngle(float value)
    {
        WantYAngle = MathFunctions.MapDegree(value);
    }

    /// <summary>
    /// Ticks the on-shot effects, then takes at most one queued shot per frame, fires its bullets
    /// and effects, spawns ejected shells, moves both axes toward their goals, and refreshes the
    /// aiming icon.
    /// </summary>
    private void UpdateAction()
    {
        // update shells
        foreach (TShellOutput shell in TShellOutputs)
        {
            shell.UpdateT();
        }

        // update animations on shot
        foreach (TransformShiftController animator in TransformShiftControllersOnShot)
        {
            animator.UpdateT();
        }

        foreach (TLightMuzzleFlash li in TLightMuzzleFlashsOnShot)
        {
            li.UpdateT();
        }

        gunShootController.Update();

        // Only the oldest queued shot is handled per frame; any others wait for later frames.
        if (gunShootController.ShotInfos.Count > 0)
        {
            // get first
            long timeStamp = gunShootController.ShotInfos[0].TimeStamp;
            gunShootController.ShotInfos.RemoveAt(0);

            PSIWeaponGunInfo pSIWeaponGunInfo = ((ItemBuildComponentTurret)(ItemBuildComponent)).PSIWeaponGunInfo;
            // Each bullet switches the random generator to the gun's seed and restores it
            // afterwards, so bullet randomness follows the networked seed and does not disturb the
            // shared random stream.
            for (int i = 0; i < pSIWeaponGunInfo.BulletsPerShot; i++)
            {
                // init seed
                TRandom.SaveStateAndInitNew(ref gunShootController.CurrentSeed);
                int BulletSeed = TRandom.RandomMaxInt();

                // get copy to create new 
                CombatInfoRange combatInfoRange = CombatInfoRange.GetCopy();
                ProjectileAimHitInfo projectileAimHitInfo = ProjectileAimHitInfo.Create(this);

                // A projectile is spawned only with a target, but the shot sound below plays
                // either way.
                if (BCCombatController.StatusControllerTarget != null)
                {
                    PoolObjectProjectile pObj = ((PoolObjectProjectile)ProjectileManager.GetPoolObjectBullet(pSIWeaponGunInfo.ProjectileType));

                    Vector3 position = TBulletOutput.TransformOutput.position;
                    // Aims from the muzzle at the target's middle, then CreateGunAccuracyDirection
                    // applies the item's ShootAccuracy to that direction.
                    Vector3 direction = BCCombatController.StatusControllerTarget.GetAimMiddlePosition() - TBulletOutput.TransformOutput.position;
                    direction = CombatManager.CreateGunAccuracyDirection(direction, pSIWeaponGunInfo.ShootAccuracy);

                    // Passes a fresh random int drawn inside the seeded block, and the item's
                    // maximum range plus 10.
                    pObj.ReInit(this, ItemBuildComponent, position, direction, TRandom.RandomMaxInt(), ((ItemBuildComponentTurret)(ItemBuildComponent)).PSICombatInfoRange.RangeMax + 10f, timeStamp, pSIWeaponGunInfo.ProjectileType, projectileAimHitInfo);
                    pObj.CombatInfo = combatInfoRange;
                    pObj.ActivateObject();
                }

                AudioManager.PlayRandomTAudioClipAt(((ItemBuildComponentTurret)(ItemBuildComponent)).PSIWeaponGunInfo.PSIAudioInfoShot, TBulletOutput.TransformOutput.position, false);

                // Must pair with SaveStateAndInitNew on each pass, or the shared generator stays
                // switched to the gun's seed.
                TRandom.RestoreState();
            }

            // trigger shells
            foreach (TShellOutput shell in TShellOutputs)
            {
                shell.Trigger();
            }

            // init particls
            foreach (TParticleSystem ps in TParticleSystemMuzzleFlashsOnShot)
            {
                // Every particle system is stopped before any is played, so each muzzle flash
                // restarts from the beginning even if the last one is still running.
                ps.Stop();
            }

            foreach (TParticleSystem ps in TParticleSystemMuzzleFlashsOnShot)
            {
                ps.Play();
            }

            // trigger animations 
            foreach (TransformShiftController tsc in TransformShiftControllersOnShot)
            {
                tsc.Trigger();
            }

            foreach (TLightMuzzleFlash li in TLightMuzzleFlashsOnShot)
            {
                li.Trigger();
            }
        }

        // update shells
        foreach (TShellOutput shellOutput in TShellOutputs)
        {
            // A shell output reporting triggered spawns one pooled shell. Its speed comes from
            // CreateGunAccuracyDirection on the output's forward with ShellSpeed, times a random
            // factor in the ShellSpreadFactor range. The spin is a random vector inside the unit
            // sphere scaled by ShellAngularVelocity. These use UnityEngine.Random, not the seeded
            // generator.
            if (shellOutput.IsTriggered())
            {
                PSIWeaponShellInfo pSIWeaponShellInfo = ((ItemBuildComponentTurret)(ItemBuildComponent)).PSIWeaponShellInfo;
                PoolObjectShell pObjShell = ((PoolObjectShell)ProjectileManager.GetPoolObjectShell(pSIWeaponShellInfo.ShellType));
                pObjShell.transform.position = shellOutput.TransformOutput.position;
                pObjShell.RigidBody.velocity = CombatManager.CreateGunAccuracyDirection(shellOutput.TransformOutput.forward, pSIWeaponShellInfo.ShellSpeed) * UnityEngine.Random.Range(pSIWeaponShellInfo.ShellSpreadFactor.x, pSIWeaponShellInfo.ShellSpreadFactor.y);
                pObjShell.RigidBody.angularVelocity = UnityEngine.Random.insideUnitSphere * pSIWeaponShellInfo.ShellAngularVelocity;
                pObjShell.ActivateObject();
            }
        }

        // calucate axies
        float Y_AngleDist = MathFunctions.GetDistDegree(CurrentYAngle, WantYAngle);
        // Distance 0 gives a fraction of 1 and avoids dividing by zero. For example, distance 20
        // with speed 2 and DELTA 0.5 gives 0.05, so yaw moves 1 degree this frame. LerpAngle
        // clamps the fraction, so a large step lands on the goal instead of passing it.
        CurrentYAngle = MathFunctions.MapDegree(Mathf.LerpAngle(CurrentYAngle, WantYAngle, Y_AngleDist == 0 ? 1 : ((BCCombatController.StatusControllerTarget == null) ? SpeedYFromTarget : SpeedY) * NTTimeManager.DELTA / Y_AngleDist));
        // Pitch moves at a fixed rate and clamps on the goal; it is not a fraction of the
        // remaining distance.
        RotateTowardsAngle(ref CurrentXAngle, SpeedX, WantXAngle);

        // update gun stand rotation
        TransformYAxies.localRotation = Quaternion.Euler(new Vector3(0, CurrentYAngle - ((int)RotationType) + 90, 0));
        // The yaw pivot above subtracts (int)RotationType and adds 90 to undo the placement
        // rotation. The pitch is negated because a positive CurrentXAngle means raised.
        TransformXAxies.localRotation = Quaternion.Euler(new Vector3(0, 0, -CurrentXAngle));

        // update gun aiming panel
        uiAimingPanel.SetAiming(gunShootController.IsActive, gunShootController.AimingFactor);

    }

    /// <summary>
    /// Keeps the target only while it is alive, not immobilized, inside the pitch window, and in
    /// range and line of sight. If any check fails, it refreshes the view list and takes the next
    /// candidate, which may be null, then broadcasts the result.
    /// </summary>
    private void CheckTargetAlreadyValid()
    {
        if (BCCombatController.StatusControllerTarget == null)
        {
            return;
        }

        if (BCCombatController.StatusControllerTarget.IsDead()
            || BCCombatController.StatusControllerTarget.IsImmobilized()
            || !CheckIfInShootAngles(BCCombatController.StatusControllerTarget)
            || !CombatManager.CheckInRangeAndVisibleRayCastAll(BCCombatController.CombatViewController.StatusController, BCCombatController.StatusControllerTarget, BCCombatController.CombatViewController.ViewRange, NTIdentity.OwnerID, BCCombatController.CombatViewController.CollidersdIgnoreRayCast))
        {
            // search
            BCCombatController.CombatViewController.UpdateViewControllerTargets();

            // attempt to get new target
            BCCombatController.StatusControllerTarget = SearchNewTargetServer();

            // send if changed
            NTSetTargetServer(BCCombatController.StatusControllerTarget);
        }
    }

    /// <summary>
    /// After the filters change, a target that no longer counts as hostile under the new settings
    /// is replaced by a fresh search.
    /// </summary>
    private void CheckTargetAfterSetStateServer()
    {
        if (BCCombatController.StatusControllerTarget == null)
        {
            return;
        }

        if (!CombatManager.CheckStatusControllerTargetAlreadyHostile(BCCombatController.CombatViewController, BCCombatController.StatusControllerTarget))
        {
            // attempt to get new target
            BCCombatController.StatusControllerTarget = SearchNewTargetServer();

            // send if changed
            NTSetTargetServer(BCCombatController.StatusControllerTarget);
        }
    }

    /// <summary>
    /// Broadcasts only when a target was found, so empty searches send nothing.
    /// </summary>
    private void CheckTargetSearchServer()
    {
        if (BCCombatController.StatusControllerTarget != null)
        {
            return;
        }

        // attempt to get new target
        BCCombatController.StatusControllerTarget = SearchNewTargetServer();

        if (BCCombatController.StatusControllerTarget != null)
        {
            // send if changed
            NTSetTargetServer(BCCombatController.StatusControllerTarget);
        }
    }

    /// <summary>
    /// Refreshes the view list, then returns the first candidate in list order that is not
    /// immobilized and sits inside the pitch window. Yaw is not limited, since the turret can turn
    /// to any heading. Returns null when none qualifies.
    /// </summary>
    private StatusController SearchNewTargetServer()
    {
        // search
        BCCombatController.CombatViewController.UpdateViewControllerTargets();

        foreach (StatusController statusController in BCCombatController.CombatViewController.StatusControllerTargets)
        {
            if (statusController.IsImmobilized())
            {
                continue;
            }

            if (CheckIfInShootAngles(statusController))
            {
                return statusController;
            }
        }

        return null;
    }

    /// <summary>
    /// Only sets the goal angles; the pivots reach them over later frames in UpdateAction. Always
    /// returns true.
    /// </summary>
    private bool CalculateRotationsToTarget(StatusController statusController)
    {
        // calcualte rotations
        Vector2 wantedAngles = GetShootAnglesToTarget(statusController);

        // update wants
        WantYAngle = MathFunctions.MapDegree(wantedAngles.y);
        WantXAngle = wantedAngles.x;

        return true;
    }

    /// <summary>
    /// Yaw is the Y euler angle of a rotation facing the target. Pitch is the angle between the aim
    /// vector and its horizontal projection, so it lies in 0..90 and turns negative when the
    /// target's middle is below the aim point. For example, an aim vector of (0,1,1) gives +45,
    /// which is outside the ±30 window.
    /// </summary>
    private Vector2 GetShootAnglesToTarget(StatusController statusController)
    {
        // calulcate yaxies
        Vector3 aimPosTo = statusController.GetAimMiddlePosition() - TransformAim.position;

        Quaternion q = Quaternion.LookRotation(aimPosTo, Vector3.up);
        float angleY = q.eulerAngles.y;

        // calcualte xaxies
        Vector3 intermediatePosition = aimPosTo;
        intermediatePosition.y = 0f;
        float angleX = Vector3.Angle(intermediatePosition, aimPosTo);
        if (statusController.GetAimMiddlePosition().y < TransformAim.position.y)
        {
            angleX *= -1f;
        }

        return new Vector2(angleX, angleY);
    }

    /// <summary>
    /// Checks only pitch against the window, bounds included; yaw never disqualifies a target.
    /// </summary>
    private bool CheckIfInShootAngles(StatusController statusController)
    {
        Vector2 shootAngles = GetShootAnglesToTarget(statusController);
        if (shootAngles.x < MaxXAngles.x || shootAngles.x > MaxXAngles.y)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Steps by DELTA * speed toward the goal and clamps on it. Once clamped, the second branch
    /// finds the values equal and does nothing. For example, -30 toward 0 with speed 1 and DELTA
    /// 0.5 gives -29.5.
    /// </summary>
    private void RotateTowardsAngle(ref float angle, float speed, float wantAngle)
    {
        if (angle < wantAngle)
        {
            angle += NTTimeManager.DELTA * speed;
            if (angle > wantAngle)
            {
                angle = wantAngle;
            }
        }

        if (angle > wantAngle)
        {
            angle -= NTTimeManager.DELTA * speed;
            if (angle < wantAngle)
            {
                angle = wantAngle;
            }
        }
    }

    #endregion Private Methods

    #region BuildComponentConsumer implementation

    /// <summary>
    /// Particle playback follows the global NTTimeManager.SPEED_MODIFIER, not the speedModifier
    /// argument.
    /// </summary>
    public override void SetAllSpeeds(float speedModifier)
    {
        base.SetAllSpeeds(speedModifier);

        // simulation speed for particle
        foreach (TParticleSystem ps in TParticleSystemMuzzleFlashsOnShot)
        {
            ps.SetSimulationSpeed(NTTimeManager.SPEED_MODIFIER);
        }
    }

    /// <summary>
    /// NPC work on the turret uses the same standing block as building it.
    /// </summary>
    public override TerrainBlock GetValidTerrainBlockForNpcJobActionDo(MoveController moveController, ref Vector3 endRotation)
    {
        return GetValidTerrainBlockForNpcJobActionBuild(moveController, ref endRotation);
    }

    /// <summary>
    /// Fixed defence weight for turrets.
    /// </summary>
    public override float GetGlobalDefenceFactor()
    {
        return 2.2f;
    }

    #endregion BuildComponentConsumer implementation

    #region BuildComponentTurret specific methods

    #region Target

    /// <summary>
    /// Encodes "no target" as ID -1 and bundles the game time and a network seed. The server
    /// applies the message locally through the same NTSetTarget clients run before sending it, so
    /// both sides start shooting from identical time and seed. BuildMoveManager is then told of the
    /// new target.
    /// </summary>
    private void NTSetTargetServer(StatusController statusControllerTarget)
    {
        NTS_BuildComponentTurretSetTarget nts = new NTS_BuildComponentTurretSetTarget()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            NTIdentityIDTarget = (statusControllerTarget == null) ? -1 : statusControllerTarget.GetNTIdentity().ID,
            TimeStamp = NTTimeManager.NTTimeGame,
            Seed = TRandom.GetRandomSeedNetwork(),
        };

        // set target
        NTSetTarget(nts);

        // send
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentTurretSetTargetServer(nts);

        // on update target
        BuildMoveManager.OnTurretSetTarget(this, statusControllerTarget);
    }

    /// <summary>
    /// Entry point for the server's target message on clients.
    /// </summary>
    public void NTSetTargetClient(NTS_BuildComponentTurretSetTarget nts)
    {
        NTSetTarget(nts);
    }

    /// <summary>
    /// Only a resolved Creature with a status controller becomes the target; any other object
    /// leaves it null. The gun controller restarts active only with a target, using the message's
    /// time and seed so shots line up across machines.
    /// </summary>
    private void NTSetTarget(NTS_BuildComponentTurretSetTarget nts)
    {
        object obj = NTIdentityManager.GetObjectAs<object>(nts.NTIdentityIDTarget);

        StatusController statusController = null;
        // convert to status controller
        if (obj as Creature)
        {
            statusController = Creature.TryGetStatusControllerOfCreature((Creature)obj);
        }

        BCCombatController.StatusControllerTarget = statusController;

        gunShootController.ReInit(statusController != null, nts.TimeStamp, nts.Seed);
    }

    /// <summary>
    /// Sets the target and restarts the gun directly, without an ID lookup or any network send.
    /// </summary>
    public void NTSetTargetBoth(StatusController statusController, long timeStamp, int seed)
    {
        BCCombatController.StatusControllerTarget = statusController;

        gunShootController.ReInit(statusController != null, timeStamp, seed);
    }

    #endregion Target

    #region WantStatus

    /// <summary>
    /// Records only the request; CurrentValue and the actual search change later, in
    /// NTSetStateServer.
    /// </summary>
    public void NTSetShootNpcsMainClient(bool value)
    {
        WantBoolShootNpcsMain.WantValue = value;

        NTStateUpateClient();
    }

    public void NTSetShootNpcsHostileClient(bool value)
    {
        WantBoolShootNpcsHostile.WantValue = value;

        NTStateUpateClient();
    }

    public void NTSetShootAnimalsMainClient(bool value)
    {
        WantBoolShootAnimalsMain.WantValue = value;

        NTStateUpateClient();
    }

    public void NTSetShootAnimalsHostileClient(bool value)
    {
        WantBoolShootAnimalsHostile.WantValue = value;

        NTStateUpateClient();
    }

    /// <summary>
    /// Queues the four requested filters for the server, keyed by this component's ID. It refreshes
    /// the switch from whether any request differs from the committed value, and rebuilds the input
    /// panel. With instant build on the server, the change is committed at once.
    /// </summary>
    private void NTStateUpateClient()
    {
        // send to server
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentTurret.AddStateUpdate(NTIdentity.ID, new NTS_StateUpdateBuildComponentTurret()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,

            IsSearchNpcsMain = WantBoolShootNpcsMain.WantValue,
            IsSearchNpcsHostile = WantBoolShootNpcsHostile.WantValue,
            IsSearchAnimalMain = WantBoolShootAnimalsMain.WantValue,
            IsSearchAnimalsHostile = WantBoolShootAnimalsHostile.WantValue
        });

        // update switch render
        BCM.SetSwitchState(IsStateUpdateRequired());

        // try init of button input panel
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        // instant mode
        if (DebugSettings.IS_INSTANT_BUILD && NTSettings.IsServer())
        {
            NTSetStateServer();
        }
    }

    /// <summary>
    /// Applies requested filters from a received state update, with the same switch, panel and
    /// instant-build handling as a local toggle.
    /// </summary>
    public void NTStateUpdateFromNTS(NTS_StateUpdateBuildComponentTurret nts)
    {
        WantBoolShootNpcsMain.WantValue = nts.IsSearchNpcsMain;
        WantBoolShootNpcsHostile.WantValue = nts.IsSearchNpcsHostile;
        WantBoolShootAnimalsMain.WantValue = nts.IsSearchAnimalMain;
        WantBoolShootAnimalsHostile.WantValue = nts.IsSearchAnimalsHostile;

        // update switch render
        BCM.SetSwitchState(IsStateUpdateRequired());

        // try init of button input panel
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        // instant mode
        if (DebugSettings.IS_INSTANT_BUILD && NTSettings.IsServer())
        {
            NTSetStateServer();
        }
    }

    /// <summary>
    /// Commits every request. It pushes the new filters to the view controller (with a sound) and
    /// re-checks the target against them. It then updates the switch and panel, since nothing is
    /// pending now, and broadcasts the committed values to clients.
    /// </summary>
    public override void NTSetStateServer()
    {
        WantBoolShootNpcsMain.CurrentValue = WantBoolShootNpcsMain.WantValue;
        WantBoolShootNpcsHostile.CurrentValue = WantBoolShootNpcsHostile.WantValue;
        WantBoolShootAnimalsMain.CurrentValue = WantBoolShootAnimalsMain.WantValue;
        WantBoolShootAnimalsHostile.CurrentValue = WantBoolShootAnimalsHostile.WantValue;

        UpdateCurrentState();

        // check target
        CheckTargetAfterSetStateServer();

        // update switch render
        BCM.SetSwitchState(IsStateUpdateRequired());

        // try init of button input panel
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        // send to client
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentTurretSetStateServer(new NTS_BuildComponentTurretSetState()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            IsSearchNpcsMain = WantBoolShootNpcsMain.CurrentValue,
            IsSearchNpcsHostile = WantBoolShootNpcsHostile.CurrentValue,
            IsSearchAnimalMain = WantBoolShootAnimalsMain.CurrentValue,
            IsSearchAnimalsHostile = WantBoolShootAnimalsHostile.CurrentValue
        });
    }

    /// <summary>
    /// Applies committed filters sent by the server. Target checks are left to the server, whose
    /// target message follows separately.
    /// </summary>
    public void NTSetStateFromNTS(NTS_BuildComponentTurretSetState nts)
    {
        WantBoolShootNpcsMain.CurrentValue = nts.IsSearchNpcsMain;
        WantBoolShootNpcsHostile.CurrentValue = nts.IsSearchNpcsHostile;
        WantBoolShootAnimalsMain.CurrentValue = nts.IsSearchAnimalMain;
        WantBoolShootAnimalsHostile.CurrentValue = nts.IsSearchAnimalsHostile;

        UpdateCurrentState();

        // update switch render
        BCM.SetSwitchState(IsStateUpdateRequired());

        // try init of button input panel
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        // instant mode
        if (DebugSettings.IS_INSTANT_BUILD)
        {
            NTSetStateServer();
        }
    }

    /// <summary>
    /// True while any of the four filters has a request that differs from its committed value.
    /// </summary>
    public override bool IsStateUpdateRequired()
    {
        return WantBoolShootNpcsMain.IsChange() ||
            WantBoolShootNpcsHostile.IsChange() ||
            WantBoolShootAnimalsMain.IsChange() ||
            WantBoolShootAnimalsHostile.IsChange();
    }

    /// <summary>
    /// Hands the committed filters to the view controller and rebuilds its target list so later
    /// searches use them. The switch sound is skipped in instant build.
    /// </summary>
    private void UpdateCurrentState()
    {
        // search
        BCCombatController.CombatViewController.IsSearchNpcsMain = WantBoolShootNpcsMain.CurrentValue;
        BCCombatController.CombatViewController.IsSearchNpcsHostile = WantBoolShootNpcsHostile.CurrentValue;
        BCCombatController.CombatViewController.IsSearchAnimalsMain = WantBoolShootAnimalsMain.CurrentValue;
        BCCombatController.CombatViewController.IsSearchAnimalsHostile = WantBoolShootAnimalsHostile.CurrentValue;

        BCCombatController.CombatViewController.UpdateViewControllerTargets();

        // audio
        if (!DebugSettings.IS_INSTANT_BUILD)
        {
            AudioKeys.Play("aui_terrainjob_switchstate", BuildComponentStatusController.GetAimMiddlePosition());
        }
    }

    /// <summary>
    /// Reads states in the order npcs main, npcs hostile, animals main, animals hostile, where 1
    /// means on and any other value off; it needs at least four entries. No sound is played and
    /// nothing is broadcast.
    /// </summary>
    public void InitFromMove(int[] states)
    {
        WantBoolShootNpcsMain.Init(states[0] == 1);
        WantBoolShootNpcsHostile.Init(states[1] == 1);
        WantBoolShootAnimalsMain.Init(states[2] == 1);
        WantBoolShootAnimalsHostile.Init(states[3] == 1);

        BCCombatController.CombatViewController.IsSearchNpcsMain = WantBoolShootNpcsMain.CurrentValue;
        BCCombatController.CombatViewController.IsSearchNpcsHostile = WantBoolShootNpcsHostile.CurrentValue;
        BCCombatController.CombatViewController.IsSearchAnimalsMain = WantBoolShootAnimalsMain.CurrentValue;
        BCCombatController.CombatViewController.IsSearchAnimalsHostile = WantBoolShootAnimalsHostile.CurrentValue;

        BCCombatController.CombatViewController.UpdateViewControllerTargets();
    }

    #endregion WantStatus

    #endregion BuildComponentTurret specific methods
}
