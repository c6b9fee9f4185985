/*
 * Runs a networked artillery piece. It turns the turret toward a chosen ground point, runs the
 * reload and aim timers, fires projectiles, and keeps ammo, NPC operators and the aiming visuals
 * in step. A hit position goes through RecalculateFlightPath to become FlightPathTarget.
 * NTSetNewTarget then schedules yaw, pitch/speed and fine-tuning phases in
 * ArtilleryOrientationController, which works out the pose purely from game timestamps, so a
 * shared timestamp gives every peer the same pose. ArtilleryShootController turns its start time
 * and durations into shot events that Update acts on, and the server spawns each projectile and
 * broadcasts it with a seed. InitBuildComponentArtillery must run before Load or Update, because
 * it creates the visualizers and the aiming panel that they use.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentArtillery : BuildComponent {
  /// <summary>
  /// UpdateTransforms turns this about local Y to show the current yaw, and turns
  /// transformRotatorY2 the same way when one is assigned.
  /// </summary>
  [SerializeField]
  private Transform transformRotatorY;
  [SerializeField]
  private Transform transformRotatorY2;
  [SerializeField]
  private Transform transformRotatorPipe;
  /// <summary>
  /// Optional; UpdateTransforms moves it down as the barrel pitch rises, scaled by shiftMoveFactor.
  /// </summary>
  [SerializeField]
  private Transform transformShifts;

  [SerializeField]
  public Transform TransformShootPoint;
  [SerializeField]
  public ArtilleryBowStringControllerI ArtilleryBowStringController;

  /// <summary>
  /// Used as degrees per second: NTSetNewTarget divides the yaw distance by this and multiplies by
  /// 1000 to get the yaw phase length in ms. For example, 90° at 10 takes 9000 ms.
  /// </summary>
  [SerializeField]
  public float SpeedFactorRotationY;
  [SerializeField]
  public float SpeedFactorRotationX;
  /// <summary>
  /// Speed units per second for the pitch/speed phase. With the default of 10, changing the speed
  /// from 30 to 50 takes 20 / 10 * 1000 = 2000 ms.
  /// </summary>
  [SerializeField]
  public float SpeedFactorSpeed;
  /// <summary>
  /// Length in ms of the fine-tuning phase, which runs after yaw and pitch/speed are done.
  /// </summary>
  [SerializeField]
  public long SpeedFineTuning;

  [SerializeField]
  private float shiftMoveFactor;

  [SerializeField]
  public TBulletOutput TBulletOutput;
  [SerializeField]
  public List<TShellOutput> TShellOutputs;
  [SerializeField]
  public List<TransformShiftController> TransformShiftControllersOnShot;
  [SerializeField]
  public List<TParticleSystem> TParticleSystemMuzzleFlashsOnShot;
  [SerializeField]
  public List<TLightMuzzleFlash> TLightMuzzleFlashsOnShot;

  /// <summary>
  /// CurrentAmmoItem is the ammo type the player has selected. LastAmmoItem is the type most
  /// recently loaded into slot 0. IsAmmoValid is true only while the two match.
  /// </summary>
  public ItemResource LastAmmoItem;
  public ItemResource CurrentAmmoItem;

  /// <summary>
  /// Set when this client sends a target or ammo request. It blocks further requests until
  /// NTSetNewTarget, NTChangeAmmoItem or SetBuildComponentInvalidFromNTS clears it. VisTarget also
  /// uses it to draw the path in its selected colour while the request waits.
  /// </summary>
  private bool isWFSV;

  private VisualizerFlightPath visualizerFlightPath;
  private VisualizerPathTarget visualizerPathTarget;
  /// <summary>
  /// The stand block for an NPC operator that matches the scheduled yaw (NextYRotation). Null means
  /// no block, which VisTarget shows as an invalid path.
  /// </summary>
  public TerrainBlock TerrainBlockNpc;

  public ArtilleryOrientationController aoController;
  public ArtilleryShootController asController;

  private UIIconBuildComponentAimingPanelScript uiAimingPanel;

  [SerializeField]
  public List<Collider> collidersToIgnore;

  [SerializeField]
  private long offset = 20;

  /// <summary>
  /// For each range, x is the minimum and y the maximum: pitch in degrees, horizontal distance, and
  /// launch speed. RecalculateFlightPath clamps to these ranges and maps between them.
  /// </summary>
  public Vector2 MaxShootAngles;
  public Vector2 MaxShootRange;
  public Vector2 MaxShootSpeed;

  /// <summary>
  /// FlightPathCurrent tracks the live turret pose every frame. FlightPathTarget is the aimed
  /// solution that projectiles, the accuracy value and the visualizer use.
  /// </summary>
  public TFlightPath FlightPathCurrent;
  public TFlightPath FlightPathTarget;

  public BuildComponentArtillery() {
    this.MaxShootAngles = new Vector2(25, 45);
    this.MaxShootRange = new Vector2(10, 80);
    this.MaxShootSpeed = new Vector2(15, 50);

    SpeedFactorRotationY = 10f;
    SpeedFactorRotationX = 5f;
    SpeedFactorSpeed = 10f;
    SpeedFineTuning = 1000;

    TShellOutputs = new List<TShellOutput>();
    TransformShiftControllersOnShot = new List<TransformShiftController>();
    TParticleSystemMuzzleFlashsOnShot = new List<TParticleSystem>();
    TLightMuzzleFlashsOnShot = new List<TLightMuzzleFlash>();

    FlightPathCurrent = new TFlightPath();
    FlightPathTarget = new TFlightPath();

    aoController = new ArtilleryOrientationController();
    asController = new ArtilleryShootController();

    collidersToIgnore = new List<Collider>();
  }

  public enum TYPE {
    BALLISTA = 0,
    ARTY = 1,
    ROCKETBATTERY = 2
  }

  /// <summary>
  /// RecalculateFlightPath only ever reports VALID or INVALID, and callers only test for INVALID.
  /// </summary>
  public enum FLIGHT_PATH_VALID {
    VALID = 0,
    NOT_REACHABLE = 1,
    INVALID = 2,
    VALID_NONADJUSTED = 3
  }

  /// <summary>
  /// When set, firing skips the ammo decrement, so slot 0 never runs out.
  /// </summary>
  public bool DB_INF_AMMO;
  /// <summary>
  /// The operator-set ammo limit. It caps refill amounts and marks any count above it as surplus
  /// for removal.
  /// </summary>
  public int MaxAmmoCount = 5;
  public bool IsAutoReload = true;

  public bool IsWFSV() {
    return this.isWFSV;
  }

  public TYPE Type;

  /// <summary>
  /// GetAccuracy scales accuracy by a factor from 1 to 1 + accuracyMod, depending on distance.
  /// NTSpawnArtilleryProjectile multiplies the result again by accuracyShootMod before it builds
  /// the scattered path.
  /// </summary>
  [SerializeField]
  public float accuracy = 6.5f;
  [SerializeField]
  public float accuracyMod = 0.5f;
  [SerializeField]
  public float accuracyShootMod = 5f;

  /// <summary>
  /// Must run once before Load, Update or DestroyBuildComponent, since it fetches the visualizers
  /// and creates the aiming panel. asController.Init reads the reload and aim times from the item
  /// definition. aoController starts at yaw RotationType + 90, pitch 30, speed 30 and fine tuning
  /// 1, with IsFinished true. UpdateTransforms subtracts RotationType and adds 270, so the starting
  /// local yaw comes to a full 360, which is the neutral pose.
  /// </summary>
  public void InitBuildComponentArtillery() {
    this.visualizerFlightPath = MainManager.VisualisationManager.GetVisualizerFlightPathArtillery();
    this.visualizerPathTarget = MainManager.VisualisationManager.GetVisualizerPathTarget();

    this.asController.Init((ItemBuildComponentArtillery)this.ItemBuildComponent);
    this.aoController.Init(MathFunctions.MapDegree((int)RotationType + 90), 30f, 30f, 1f);

    foreach (var x in this.TParticleSystemMuzzleFlashsOnShot) {
      x.Init();
    }


    // Built after both controllers are initialised because it reads their current values. The
    // target path starts equal to it, so nothing is being aimed at yet.
    this.FlightPathCurrent = new TFlightPath() {
      Position = this.TransformShootPoint.position,
          Rotation = Quaternion.Euler(0f, this.aoController.CurrentYRotation, 0f),
          Angle = this.aoController.CurrentXRotation,
          Speed = this.aoController.CurrentSpeed,
    };
    this.FlightPathTarget = this.FlightPathCurrent;
    UpdateTransforms();

    // Finds the operator stand block for the starting yaw, so VisTarget has a block to test from
    // the first frame.
    this.TerrainBlockNpc = GetValidTerrainBlockArtillery(this, this.aoController.NextYRotation);
    CheckVisFlightPath();
    // Defaults to the first configured ammo entry. LastAmmoItem is set the same, so the ammo
    // counts as valid until a different type is loaded.
    this.CurrentAmmoItem = (this.ItemBuildComponent as ItemBuildComponentArtillery).PSIWeaponAmmoItemsInfo.AmmoItems[0].Item;
    this.LastAmmoItem = this.CurrentAmmoItem;

    this.uiAimingPanel = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconBuildComponentAimingPanel(BuildingManager.GetPointOfBuildComponent(this, this.ItemBuildComponent.PSIBuildGeneral.PositionAimingIcon));
  }

  /// <summary>
  /// Restores the state on top of an initialised component and depends on the panel and visualizers
  /// that InitBuildComponentArtillery created. The effect lists are matched by index with the saved
  /// lists, so each saved list must hold at least as many entries as the live list, in the order
  /// Save wrote them.
  /// </summary>
  public void Load(SaveBuildComponentArtillery save) {
    this.aoController.Load(save.SaveArtilleryOrientationController);
    this.asController.Load(save.SaveArtilleryShootController);

    this.FlightPathCurrent.Load(save.SaveFlightPathCurrent);
    this.FlightPathTarget.Load(save.SaveFlightPathTarget);

    this.CurrentAmmoItem = SaveItem.ConvertTo<ItemResource>(save.SaveItemCurrentAmmo);
    this.LastAmmoItem = SaveItem.ConvertTo<ItemResource>(save.SaveItemLastAmmo);

    // Recomputed rather than saved: it depends on the scheduled yaw and the block layout.
    this.TerrainBlockNpc = GetValidTerrainBlockArtillery(this, this.aoController.NextYRotation);

    for (var i = 0; i < this.TransformShiftControllersOnShot.Count; i++) {
      this.TransformShiftControllersOnShot[i].Load(save.TransformShiftControllers[i]);
    }

    for (var i = 0; i < this.TLightMuzzleFlashsOnShot.Count; i++) {
      this.TLightMuzzleFlashsOnShot[i].Load(save.WeaponLightMuzzleFlashs[i]);
    }

    for (var i = 0; i < this.TParticleSystemMuzzleFlashsOnShot.Count; i++) {
      this.TParticleSystemMuzzleFlashsOnShot[i].Load(save.TParticleSystems[i]);
    }

    UpdateTransforms();
    CheckVisFlightPath();

    this.uiAimingPanel.SetAiming(this.asController.IsActive, this.asController.AimingFactor);
    this.uiAimingPanel.SetReloading(this.asController.GetReloadFactor01(NTTimeManager.NTTimeGame));

    // Rebuilds the projectile model shown on the bow string when slot 0 still holds ammo after
    // loading.
    if (!this.BCI.BCItemSlots[0].IsNull()) {
      this.ArtilleryBowStringController.ReloadPrefab(this.BCI.BCItemSlots[0].ItemUnit.Item as ItemRocket, this.BuildComponentTransparentConroller.IsVisible);
    }
  }

  /// <summary>
  /// Writes each effect list in list order. Load reads them back by the same index.
  /// </summary>
  public SaveBuildComponentArtillery Save() {
    SaveBuildComponentArtillery save = new SaveBuildComponentArtillery();

    save.SaveArtilleryOrientationController = this.aoController.Save();
    save.SaveArtilleryShootController = this.asController.Save();

    save.SaveFlightPathCurrent = this.FlightPathCurrent.Save();
    save.SaveFlightPathTarget = this.FlightPathTarget.Save();

    save.SaveItemCurrentAmmo = SaveItem.ConvertFrom(this.CurrentAmmoItem);
    save.SaveItemLastAmmo = SaveItem.ConvertFrom(this.LastAmmoItem);

    foreach (var t in this.TransformShiftControllersOnShot) {
      save.TransformShiftControllers.Add(t.Save());
    }

    foreach (var w in this.TLightMuzzleFlashsOnShot) {
      save.WeaponLightMuzzleFlashs.Add(w.Save());
    }

    foreach (var psyM in this.TParticleSystemMuzzleFlashsOnShot) {
      save.TParticleSystems.Add(psyM.Save(false));
    }

    return save;
  }

  /// <summary>
  /// Returns the shared visualizers and the aiming panel to their managers after the base teardown.
  /// </summary>
  public override void DestroyBuildComponent(long timeStamp) {
    base.DestroyBuildComponent(timeStamp);

    MainManager.VisualisationManager.DeleteVisualizerFlightPathArtiller(this.visualizerFlightPath);
    MainManager.VisualisationManager.DeleteVisualizerPathTarget(this.visualizerPathTarget);
    MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconBuildComponentAimingPanel(this.uiAimingPanel);
  }

  /// <summary>
  /// Each frame, in this order: mirror the turret pose into FlightPathCurrent, draw the aim
  /// visuals, tick the effects, advance the orientation and shot timers, handle a shot, then update
  /// the transforms and UI. The pose copied here is the previous frame's, because aoController
  /// advances only further down.
  /// </summary>
  private void Update() {
    this.FlightPathCurrent.Angle = this.aoController.CurrentXRotation;
    this.FlightPathCurrent.Speed = this.aoController.CurrentSpeed;
    this.FlightPathCurrent.Position = this.TransformShootPoint.position;
    this.FlightPathCurrent.Rotation = Quaternion.Euler(0f, this.aoController.CurrentYRotation, 0f);

    // Draws the target only while the local player has an artillery piece selected. With the THIS
    // setting it draws only for the selected one; with ALL it draws for every piece.
    if (MainManager.MainPlayer != null && MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentArtillery != null) {
      if ((Settings.ARTILLERY_VISS == Settings.ARTILLERY_VIS.THIS && MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentArtillery == this) ||
          Settings.ARTILLERY_VISS == Settings.ARTILLERY_VIS.ALL) {
        VisTarget();
      }
    }

    foreach (var x in this.TShellOutputs) {
      x.UpdateT();
    }

    foreach (var x in this.TransformShiftControllersOnShot) {
      x.UpdateT();
    }

    foreach (var x in this.TLightMuzzleFlashsOnShot) {
      x.UpdateT();
    }

    // Re-evaluates the pose from the current game time. This does nothing unless orientation is
    // active.
    this.aoController.UpdateOrientationAtTimeStamp(NTTimeManager.NTTimeGame);
    this.asController.Update();

    // IsShot is true for at most one frame per cycle. Spawning runs only on the server; the muzzle
    // effects run on every peer.
    if (this.asController.IsShot) {
      NTSpawnArtilleryProjectileServer();

      foreach (var x in this.TShellOutputs) {
        x.Trigger();
      }

      // Stops and then plays each flash, so a new shot restarts it even if the previous one is
      // still running.
      foreach (var x in this.TParticleSystemMuzzleFlashsOnShot) {
        x.Stop();
      }
      foreach (var x in this.TParticleSystemMuzzleFlashsOnShot) {
        x.Play();
      }

      foreach (var x in this.TransformShiftControllersOnShot) {
        x.Trigger();
      }

      foreach (var x in this.TLightMuzzleFlashsOnShot) {
        x.Trigger();
      }
    }

    foreach (var x in this.TShellOutputs) {
      if (x.IsTriggered()) {
      }
    }

    UpdateTransforms();

    this.uiAimingPanel.SetAiming(this.asController.IsActive, this.asController.AimingFactor);
    this.uiAimingPanel.SetReloading(this.asController.GetReloadFactor01(NTTimeManager.NTTimeGame));

    // The bow string counts as loaded once the reload factor reaches 1. From then on, the aiming
    // factor pulls it back.
    ArtilleryBowStringController.Update(this.asController.GetReloadFactor01(NTTimeManager.NTTimeGame) >= 1f, this.asController.AimingFactor, this.BuildComponentTransparentConroller.IsVisible);
  }

  /// <summary>
  /// Works out the turret visuals from aoController alone. The yaw is offset by the build rotation
  /// so the value stays in world terms. The barrel pitches about local Z with the sign reversed.
  /// </summary>
  private void UpdateTransforms() {
    var fpRotX = this.aoController.CurrentXRotation;
    this.transformRotatorY.localRotation = Quaternion.Euler(0, this.aoController.CurrentYRotation - (int)RotationType + 270, 0);
    if (this.transformRotatorY2 != null) {
      this.transformRotatorY2.localRotation = Quaternion.Euler(0, this.aoController.CurrentYRotation - (int)RotationType + 270, 0);
    }
    this.transformRotatorPipe.localRotation = Quaternion.Euler(0, 0, - fpRotX);
    if (this.transformShifts != null) {
      this.transformShifts.localPosition = new Vector3(0, -MathFunctions.Map0To1(fpRotX, this.MaxShootAngles.x, this.MaxShootAngles.y) * this.shiftMoveFactor, 0);
    }
  }

  /// <summary>
  /// Server-only. It builds one spawn message with a fresh network seed and the accuracy for the
  /// target path, spawns the projectile locally through the same routine clients use, then sends
  /// the message to clients. The empty-slot check comes after the local spawn, which has already
  /// used up the round, so the last round ends the NPC operator's job with the ammo-empty reason.
  /// </summary>
  private void NTSpawnArtilleryProjectileServer() {
    if (!NTSettings.IsServer()) {
      return;
    }

    var nts = new NTS_CombatSpawnArtilleryProjectile();
    nts.NTIdentityBuildComponent = this.NTIdentity.ID;
    nts.TimeStamp = NTTimeManager.NTTimeGame;
    nts.NTS_FlightPath = TFlightPath.NTS_FlightPath.ConvertFrom(this.FlightPathTarget);
    nts.Seed = TRandom.GetRandomSeedNetwork();
    nts.Accuracy = GetAccuracy(this, this.FlightPathTarget);

    this.NTSpawnArtilleryProjectile(nts);

    MainManager.NetworkMainManager.NetworkCombatManager.SendCombatSpawnArtilleryProjectile(nts);

    if (this.BCI.BCItemSlots[0].IsNull()) {
      var npc = GetValidNpcUsingArtillery();
      if (npc != null) {
        NpcJobManager.FinishJobServer(npc, JobBase.JOB_FINISHREASON_AMMO_EMPTY);
      }
    }
  }

  public void NTSpawnArtilleryProjectileClient(NTS_CombatSpawnArtilleryProjectile nts) {
    this.NTSpawnArtilleryProjectile(nts);
  }

  /// <summary>
  /// Shared by server and clients. It seeds TRandom from the message, so the accuracy scatter and
  /// the audio clip choice come out the same everywhere, and it restores the previous random state
  /// before ammo is touched. It requires slot 0 to hold an ItemRocket. After the spawn, it removes
  /// one round and nulls the slot when the count reaches zero.
  /// </summary>
  private void NTSpawnArtilleryProjectile(NTS_CombatSpawnArtilleryProjectile nts) {
    TRandom.SaveStateAndInitNew(ref nts.Seed);
    
    // Also clears the banked reload time, so the reload factor restarts from this shot's
    // timestamp.
    this.asController.SetTimeStampLastShot(nts.TimeStamp);

    var bc = this.ItemBuildComponent as ItemBuildComponentArtillery;
    var iRocket = this.BCI.BCItemSlots[0].ItemUnit.Item as ItemRocket;
    var po = ProjectileManager.GetPoolObjectArtilleryProjectile(iRocket.PSIRocket.ProjectileType) as PoolObjectProjectileCurve;

    po.ReInit(this, iRocket, CombatManager.CreateFlightPathAccuracy(this, this.FlightPathTarget, nts.Accuracy * accuracyShootMod), iRocket.PSIExplosion, nts.TimeStamp, this.offset, null, this.collidersToIgnore);
    po.ActivateObject();

    AudioManager.PlayRandomTAudioClipAt(bc.PSIWeaponArtilleryInfo.PSIAudioInfoShot, FlightPathTarget.Position, false);

    TRandom.RestoreState();

    if (DB_INF_AMMO) {
      return;
    }

    this.BCI.BCItemSlots[0].ItemUnit.Count--;

    if (this.BCI.BCItemSlots[0].ItemUnit.Count == 0) {
      this.BCI.BCItemSlots[0].SetNull();
    }
  }





  /// <summary>
  /// Uses the same visibility rule as the check in Update. Hidden means SetNull, shown means
  /// SetActive. Anything other than ALL, or THIS on the selected piece, hides the visuals.
  /// </summary>
  public void CheckVisFlightPath() {
    if (MainManager.MainPlayer == null || MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentArtillery == null) {
      this.visualizerFlightPath.SetNull();
      this.visualizerPathTarget.SetNull();
    } else if (Settings.ARTILLERY_VISS == Settings.ARTILLERY_VIS.ALL) {
      this.visualizerFlightPath.SetActive();
      this.visualizerPathTarget.SetActive();
    } else if (Settings.ARTILLERY_VISS == Settings.ARTILLERY_VIS.THIS && MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentArtillery == this) {
      this.visualizerFlightPath.SetActive();
      this.visualizerPathTarget.SetActive();
    } else {
      this.visualizerFlightPath.SetNull();
      this.visualizerPathTarget.SetNull();
    }
  }

  /// <summary>
  /// Chooses one path colour in order of priority. The base colour is the valid pair when
  /// orientation is finished and the search pair while it is moving; each pair has a selected
  /// variant. An invalid stand block overrides it, and not owning the piece overrides everything.
  /// The condition w groups as (set-target mode on this piece) OR (request pending).
  /// </summary>
  private void VisTarget() {
    this.visualizerFlightPath.FlightPath = this.FlightPathTarget;
    this.visualizerFlightPath.VisualizeWithRayCast(this.collidersToIgnore, GetAccuracy(this, this.FlightPathTarget));

    var w = (
      MainManager.MainPlayer.PlayerBuildComponentController.BCArtilleryMode == PlayerBuildComponentController.BCARTILLERY_MODE.SET_TARGET &&
      MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentArtillery == this ||
      IsWFSV()
     );

    var c = this.aoController.IsFinished
      ? (w ? MainManager.Constants.COLOR_FLIGHTPATH_VALID_SELECT : MainManager.Constants.COLOR_FLIGHTPATH_VALID)
      : (w ? MainManager.Constants.COLOR_FLIGHTPATH_SEARCH_SELECT : MainManager.Constants.COLOR_FLIGHTPATH_SEARCH);

    if (this.TerrainBlockNpc == null || !this.TerrainBlockNpc.IsWalkable) {
      c = MainManager.Constants.COLOR_FLIGHTPATH_INVALID;
    }

    if (!this.NTIdentity.IsMainOwner()) {
      c = MainManager.Constants.COLOR_FLIGHTPATH_DISABLED;
    }

    this.visualizerFlightPath.SetColor(c);

    // Places the target marker on top of the stand block, slightly raised, facing NextYRotation -
    // 180. Without a block it falls back to the world origin.
    this.visualizerPathTarget.SetUp(
      (this.TerrainBlockNpc != null ? TF.GetTerrainBlockGlobalTopMiddlePosition(this.TerrainBlockNpc) : Vector3.zero) + new Vector3(0f, 0.01f, 0f), this.aoController.NextYRotation - 180f, c);
  }

  /// <summary>
  /// Uses only the horizontal distance, clamped to MaxShootRange, to pick the pitch between the
  /// angle limits; a target 5 m away is treated as 10 m, at the low end of the pitch range. Speed
  /// comes from GetShootSpeed on the unclamped target point and is then clamped. Mathf.Clamp lets
  /// NaN pass through, so an unreachable solution still shows up as INVALID. The yaw is taken from
  /// the vector that runs from the target to the shoot point.
  /// </summary>
  public static TFlightPath RecalculateFlightPath(BuildComponentArtillery buildComponent, Vector3 positionTarget, ref FLIGHT_PATH_VALID isFlightPathValid) {
    var source = buildComponent.TransformShootPoint.position;
    var diff = source - positionTarget;
    var lookRotation = Quaternion.LookRotation(diff, Vector3.up);

    var fp = new TFlightPath();
    fp.FTargetPoint = TFlightPath.GetXYCoords(source, positionTarget);

    diff.y = 0f;
    var dist = Mathf.Clamp(diff.magnitude, buildComponent.MaxShootRange.x, buildComponent.MaxShootRange.y);
    fp.Angle = Mathf.Lerp(buildComponent.MaxShootAngles.x, buildComponent.MaxShootAngles.y, MathFunctions.Map0To1(dist, buildComponent.MaxShootRange.x, buildComponent.MaxShootRange.y));
    fp.Speed = Mathf.Clamp(TFlightPath.GetShootSpeed(fp.FTargetPoint, fp.Angle), buildComponent.MaxShootSpeed.x, buildComponent.MaxShootSpeed.y);

    var rot = Quaternion.Euler(0f, lookRotation.eulerAngles.y, 0f);
    fp.Rotation = rot;
    fp.Position = source;
    fp.PositionTarget = positionTarget;
    isFlightPathValid = float.IsNaN(fp.Speed) ? FLIGHT_PATH_VALID.INVALID : FLIGHT_PATH_VALID.VALID;

    return fp;
  }

  /// <summary>
  /// Uses the full 3D distance between the path's start and its target. With the defaults (accuracy
  /// 6.5, accuracyMod 0.5), a shot at minimum range gives (1 + 1 * 0.5) * 6.5 = 9.75 and a shot at
  /// maximum range gives 6.5.
  /// </summary>
  public static float GetAccuracy(BuildComponentArtillery buildComponent, TFlightPath flightPath) {
    var diff = flightPath.Position - flightPath.PositionTarget;
    var dist = Mathf.Clamp(diff.magnitude, buildComponent.MaxShootRange.x, buildComponent.MaxShootRange.y);
    var factorDist = MathFunctions.Map0To1(dist, buildComponent.MaxShootRange.x, buildComponent.MaxShootRange.y);

    return (1f + (1f - factorDist) * buildComponent.accuracyMod) * buildComponent.accuracy;
  }

  /// <summary>
  /// Full means the count equals the ammo type's MaxPerSlot and the loaded type is the selected
  /// one. MaxAmmoCount is not checked here.
  /// </summary>
  public bool IsFullLoaded() {
    return this.BCI.BCItemSlots[0].ItemUnit.Count == this.CurrentAmmoItem.PSIResource.MaxPerSlot && this.IsAmmoValid();
  }

  public bool IsHasAmmo() {
    return this.BCI.BCItemSlots[0].ItemUnit.Count != 0;
  }

  public bool IsAmmoValid() {
    return this.LastAmmoItem == this.CurrentAmmoItem;
  }

  public bool IsUnderAmmoMaxAmmo() {
    return this.BCI.BCItemSlots[0].ItemUnit.Count <= this.MaxAmmoCount;
  }

  public bool IsOverAmmoMaxAmmo() {
    return this.BCI.BCItemSlots[0].ItemUnit.Count >= this.MaxAmmoCount;
  }

  /// <summary>
  /// Ignored while a request is pending or when the type is already selected. Otherwise it marks a
  /// request as pending and sends it; the server's reply goes through NTChangeAmmoItem, which
  /// clears the flag.
  /// </summary>
  public void SendNTChangeAmmoItemClient(Item item) {
    if (IsWFSV() || item == this.CurrentAmmoItem) {
      return;
    }

    this.isWFSV = true;

    var nts = new NTS_BuildComponentArtilleryChangeAmmo();
    nts.NTIdentityIDBuildComponent = this.NTIdentity.ID;
    nts.AmmoID = item.PSIItem.ID;

    MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentArtilleryChangeAmmoClient(nts);

    PlayerBuildComponentController.TryReInitBuildComponent(this);
  }

  /// <summary>
  /// After applying the change, it ends any transport job that is currently delivering to this
  /// piece with the changed reason, then broadcasts the change.
  /// </summary>
  public void NTChangeAmmItemServer(NTS_BuildComponentArtilleryChangeAmmo nts) {
    this.NTChangeAmmoItem(nts);

    var job = this.GetCurrentNpcJob() as CreatureJob;
    if (job is NpcJobTransportItemToBuildComponent) {
      NpcJobManager.FinishJobServer(job.CurrentNpc, JobBase.JOB_FINISHREASON_BUILDCOMPONENT_CHANGED);
    }

    MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentArtilleryChangeAmmoServer(nts);
  }

  public void NTChangeAmmItemClient(NTS_BuildComponentArtilleryChangeAmmo nts) {
    this.NTChangeAmmoItem(nts);
  }

  /// <summary>
  /// With slot 0 empty, the new type counts as loaded at once. Otherwise the old rounds keep
  /// LastAmmoItem as it is, the ammo stays invalid, and refill requests ask for MaxAmmoCount until
  /// OnRemoveItem resets it.
  /// </summary>
  private void NTChangeAmmoItem(NTS_BuildComponentArtilleryChangeAmmo nts) {
    this.isWFSV = false;
    this.CurrentAmmoItem = ItemDataBase.GetItemByID<ItemResource>(nts.AmmoID);

    if (this.BCI.BCItemSlots[0].IsNull()) {
      this.LastAmmoItem = this.CurrentAmmoItem;
    }

    PlayerBuildComponentController.TryReInitBuildComponent(this);
  }

  /// <summary>
  /// Only on the server, and only when power has become invalid, it collects the NPCs affected by
  /// the outage into the server's job finish controller.
  /// </summary>
  public override void OnBCMPowerChangeAction(long timeStamp) {
    base.OnBCMPowerChangeAction(timeStamp);

    if (!NTSettings.IsServer() || this.BCM.IsPowerValid()) {
      return;
    }

    var nfc = NpcJobManager.NpcJobFinishControllerServer;
    NpcJobManager.GetAllNpcsAffectedByPowerEmpty(this, nfc);
  }

  /// <summary>
  /// Returns null when the slot is full or the limit is zero. The limit is the smaller of
  /// MaxAmmoCount and MaxPerSlot. With valid ammo it requests the gap: limit 5 with 2 loaded
  /// requests 3. With mismatched ammo it requests the full MaxAmmoCount.
  /// </summary>
  public ItemContainerCollector GetItemContainerCollectorForAmmoAdd(Npc npc) {
    if (this.IsFullLoaded()) {
      return null;
    }

    var item = this.CurrentAmmoItem;
    var buSlot = this.BCI.BCItemSlots[0].ItemUnit.Count;
    var maxAmmo = MaxAmmoCount < this.CurrentAmmoItem.PSIResource.MaxPerSlot ? MaxAmmoCount : this.CurrentAmmoItem.PSIResource.MaxPerSlot;
    if (maxAmmo == 0) {
      return null;
    }

    if (!this.IsAmmoValid()) {
      buSlot = MaxAmmoCount;
    } else {
      buSlot = maxAmmo - buSlot;
    }

    var ic = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, item, npc.NTIdentity.OwnerID, false, ItemContainerManager.ICValidFunctionAll, buSlot, false);

    return ic;
  }

  /// <summary>
  /// Only surplus is removed. It returns null when the slot is empty or the count is at or below
  /// MaxAmmoCount. Otherwise the unit's count becomes the excess (8 loaded with a limit of 5 leaves
  /// 3), and that unit goes back through itemUnitTransport.
  /// </summary>
  public ItemContainerTerrainZoneTarget GetItemContainerTerrainZoneTargetForAmmoRemove(Npc npc, ref ItemUnitResource itemUnitTransport) {
    var buSlot = this.BCI.BCItemSlots[0].ItemUnit;
    if (buSlot.Count == 0) {
      return null;
    }

    if (buSlot.Count <= this.MaxAmmoCount) {
      return null;
    }

    buSlot.Count = buSlot.Count - MaxAmmoCount;

    var ic = ItemContainerManager.TryCreateItemContainerTerrainZoneTarget(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, buSlot, buSlot.Count, npc.NTIdentity.OwnerID);

    itemUnitTransport = buSlot;
    return ic;
  }

  /// <summary>
  /// Loading a different type than last time resets the shot timer to zero, so the cycle starts
  /// over with the new ammo.
  /// </summary>
  public override void OnAddItem(ItemUnitResource itemUnit) {
    if (this.LastAmmoItem != itemUnit.Item) {
      this.asController.ResetToZero(0L);
    }

    this.LastAmmoItem = itemUnit.Item;

    if (!this.BCI.BCItemSlots[0].IsNull()) {
      this.ArtilleryBowStringController.ReloadPrefab(this.BCI.BCItemSlots[0].ItemUnit.Item as ItemRocket, this.BuildComponentTransparentConroller.IsVisible);
    }
  }

  /// <summary>
  /// An emptied slot also resets the shot timer. Any removal makes the loaded type match the
  /// selected type again.
  /// </summary>
  public override void OnRemoveItem(ItemUnitResource itemUnit, long timeStamp) {
    base.OnRemoveItem(itemUnit, timeStamp);

    if (this.BCI.BCItemSlots[0].IsZero()) {
      this.asController.ResetToZero(0L);
    }

    this.LastAmmoItem = this.CurrentAmmoItem;
  }

  public override void SetAllSpeeds(float speedModifier) {
    base.SetAllSpeeds(speedModifier);

    foreach (var x in this.TParticleSystemMuzzleFlashsOnShot) {
      x.SetSimulationSpeed(NTTimeManager.SPEED_MODIFIER);
    }
  }

  /// <summary>
  /// Applies the change locally at once, then queues a state update carrying both settings, so the
  /// receiver gets the complete state whichever one changed.
  /// </summary>
  public void NTStateUpdateClientAutoReload(bool isAutoReload) {
    var nts = new NTS_StateUpdateBuildComponentArtillery();
    nts.NTIdentityIDBuildComponent = this.NTIdentity.ID;
    nts.IsAutoReload = isAutoReload;
    nts.MaxAmmoCount = this.MaxAmmoCount;

    this.IsAutoReload = nts.IsAutoReload;

    MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentArtillery.AddStateUpdate(this.NTIdentity.ID, nts);
    PlayerBuildComponentController.TryReInitBuildComponent(this);
  }

  public void NTStateUpdateClientMaxAmmp(int maxAmmo) {
    var nts = new NTS_StateUpdateBuildComponentArtillery();
    nts.NTIdentityIDBuildComponent = this.NTIdentity.ID;
    nts.IsAutoReload = this.IsAutoReload;
    nts.MaxAmmoCount = maxAmmo;

    this.MaxAmmoCount = nts.MaxAmmoCount;

    MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentArtillery.AddStateUpdate(this.NTIdentity.ID, nts);
    PlayerBuildComponentController.TryReInitBuildComponent(this);
  }

  /// <summary>
  /// Applies both replicated settings and refreshes the player's build component UI.
  /// </summary>
  public void NTStateUpdateFromNTS(NTS_StateUpdateBuildComponentArtillery nts) {
    this.IsAutoReload = nts.IsAutoReload;
    this.MaxAmmoCount = nts.MaxAmmoCount;

    PlayerBuildComponentController.TryReInitBuildComponent(this);
  }

  /// <summary>
  /// Server rejection of a pending request: it clears the pending flag so the player can try again,
  /// and logs the reason code.
  /// </summary>
  public void SetBuildComponentInvalidFromNTS(int reason) {
    this.isWFSV = false;
    PlayerBuildComponentController.TryReInitBuildComponent(this);

    Log.Writeln(Log.NTERR, "BuildComponentArtillery - Action Invalid: " + reason);
  }

  /// <summary>
  /// Applies the change locally, then sends the same message, so every peer uses the same timestamp
  /// and computes the same pose.
  /// </summary>
  public void SendNTChangeOrientationServer(bool value) {
    var s = new NTS_BuildComponentArtilleryChangeOrientation();
    s.NTIdentityIDBuildComponent = this.NTIdentity.ID;
    s.TimeStamp = NTTimeManager.NTTimeGame;
    s.IsActive = value;

    this.NTChangeOrientation(s);

    MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentArtilleryChangeOrientation(s);
  }

  public void NTChangeOrientationClient(NTS_BuildComponentArtilleryChangeOrientation nts) {
    this.NTChangeOrientation(nts);
  }

  /// <summary>
  /// Brings the pose up to the timestamp before toggling, because the update does nothing once
  /// orientation is inactive. On stop it makes the frozen pose the new interpolation start and
  /// deactivates shooting, which banks any reload time already used.
  /// </summary>
  private void NTChangeOrientation(NTS_BuildComponentArtilleryChangeOrientation nts) {
    this.aoController.UpdateOrientationAtTimeStamp(nts.TimeStamp);
    this.aoController.SetActive(nts.IsActive, nts.TimeStamp);

    if (!nts.IsActive) {
      this.aoController.ResetLastValues();
      this.asController.ReInit(false, nts.TimeStamp, 0);
    }
  }

  public void SendNTStartUsingServer() {
    var s = new NTS_BuildComponentArtilleryStartUsing();
    s.NTIdentityIDBuildComponent = this.NTIdentity.ID;
    s.TimeStamp = NTTimeManager.NTTimeGame;

    this.NTStartUsing(s);

    MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentArtilleryStartUsingServer(s);
  }

  public void NTStartUsingClient(NTS_BuildComponentArtilleryStartUsing nts) {
    this.NTStartUsing(nts);
  }

  /// <summary>
  /// Freezes orientation at the timestamp and activates shooting with a seed derived from the same
  /// timestamp, so every peer gets the same seed.
  /// </summary>
  private void NTStartUsing(NTS_BuildComponentArtilleryStartUsing nts) {
    this.aoController.UpdateOrientationAtTimeStamp(nts.TimeStamp);
    this.aoController.SetActive(false, nts.TimeStamp);
    this.asController.ReInit(true, nts.TimeStamp, TRandom.MapULongToInt(nts.TimeStamp));
  }

  /// <summary>
  /// Checks the target locally before sending, so an unreachable point never creates a pending
  /// request. Only the hit position is sent, and the server recomputes the flight path itself.
  /// </summary>
  public void SendNTSetNewTargetClient(Vector3 hitPosition) {
    if (IsWFSV()) {
      return;
    }

    this.isWFSV = true;

    FLIGHT_PATH_VALID fpv = FLIGHT_PATH_VALID.VALID;
    TFlightPath fp = RecalculateFlightPath(this, hitPosition, ref fpv);
    if (fpv == FLIGHT_PATH_VALID.INVALID) {
      Log.Writeln(Log.NTERR, "BuildComponentArtillery - Target Invalid");
      this.isWFSV = false;
      return;
    }

    var sClient = new NTS_BuildComponentArtillerySetSettingsClient();
    sClient.NTIdentityIDBuildComponent = this.NTIdentity.ID;
    sClient.HitPosition = hitPosition;

    MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentArtillerySetSettingsClient(sClient);

    PlayerBuildComponentController.TryReInitBuildComponent(this);
  }

  /// <summary>
  /// Server-side entry for AI targeting. It validates the point, then goes through the same server
  /// handler as a player request.
  /// </summary>
  public bool NTSetNewTargetAIServer(Vector3 hitPosition) {
    FLIGHT_PATH_VALID fpv = FLIGHT_PATH_VALID.VALID;
    TFlightPath fp = RecalculateFlightPath(this, hitPosition, ref fpv);
    if (fpv == FLIGHT_PATH_VALID.INVALID) {
      Log.Writeln(Log.ATTSTS, "BuildComponentArtillery - AI Target Set Invalid");
      return false;
    }

    var sClient = new NTS_BuildComponentArtillerySetSettingsClient();
    sClient.NTIdentityIDBuildComponent = this.NTIdentity.ID;
    sClient.HitPosition = hitPosition;

    this.NTSetNewTargetServer(sClient);

    return true;
  }

  /// <summary>
  /// Checks the flight path again, applies it, and broadcasts it. An NPC operator is then sent to
  /// the stand block for the new yaw; if that block is unreachable, its job ends with the no-path
  /// reason.
  /// </summary>
  public bool NTSetNewTargetServer(NTS_BuildComponentArtillerySetSettingsClient ntsClient) {
    FLIGHT_PATH_VALID fpv = FLIGHT_PATH_VALID.VALID;
    TFlightPath fp = RecalculateFlightPath(this, ntsClient.HitPosition, ref fpv);
    if (fpv == FLIGHT_PATH_VALID.INVALID) {
      return false;
    }

    var s = new NTS_BuildComponentArtillerySetSettingsServer();
    s.TimeStamp = NTTimeManager.NTTimeGame;
    s.NTIdentityIDBuildComponent = this.NTIdentity.ID;
    s.HitPosition = ntsClient.HitPosition;

    this.NTSetNewTarget(s);

    MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentArtillerySetSettingsServer(s);

    var npc = this.GetValidNpcUsingArtillery();
    if (npc != null) {
      var isValid = false;
      var nts = NpcJobUseArtillery.CreateNTSChangePosition(npc, this, ref isValid);
      if (!isValid) {
        NpcJobManager.FinishJobServer(npc, JobBase.JOB_FINISHREASON_NOPATH);
      } else {
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobUseArtilleryChangePositionServer(nts);
      }
    }

    return true;
  }

  public void NTSetNewTargetClient(NTS_BuildComponentArtillerySetSettingsServer nts) {
    this.NTSetNewTarget(nts);
  }

  /// <summary>
  /// Schedules the turn toward the new target; it does not start it. SetActive(false) keeps the
  /// pose still until an orientation change activates it. Phase lengths are the yaw distance
  /// divided by SpeedFactorRotationY, the speed gap divided by SpeedFactorSpeed, and the fixed
  /// SpeedFineTuning, all in ms. Shooting is deactivated so the reload time is banked.
  /// </summary>
  private void NTSetNewTarget(NTS_BuildComponentArtillerySetSettingsServer nts) {
    this.isWFSV = false;

    FLIGHT_PATH_VALID fpv = FLIGHT_PATH_VALID.VALID;
    this.FlightPathTarget = RecalculateFlightPath(this, nts.HitPosition, ref fpv);

    var timeRotation = (long)(MathFunctions.GetDistDegree(this.aoController.CurrentYRotation, FlightPathTarget.Rotation.eulerAngles.y) / SpeedFactorRotationY * 1000f);
    var timeDistance = (long)(Mathf.Abs(this.aoController.CurrentSpeed - this.FlightPathTarget.Speed) / SpeedFactorSpeed * 1000f);
    var timeFineTune = this.SpeedFineTuning;

    this.aoController.SetNewOrientation(FlightPathTarget.Rotation.eulerAngles.y, this.FlightPathTarget.Angle, this.FlightPathTarget.Speed, 1f, timeRotation, timeDistance, timeFineTune, nts.TimeStamp);
    this.aoController.SetActive(false, nts.TimeStamp);

    this.TerrainBlockNpc = GetValidTerrainBlockArtillery(this, this.aoController.NextYRotation);

    this.asController.ReInit(false, nts.TimeStamp, 0);

    PlayerBuildComponentController.TryReInitBuildComponent(this);
  }

  /// <summary>
  /// Returns the NPC that holds this piece's progress lock, but only while its current job is
  /// operating this artillery; otherwise it returns null.
  /// </summary>
  public Npc GetValidNpcUsingArtillery() {
    if (this.ProgressLockInNpcProgress.GetReferencedObject() != null && this.ProgressLockInNpcProgress.GetReferencedObject() is Npc && (((Npc)this.ProgressLockInNpcProgress.GetReferencedObject()).NpcJobController.CurrentJob is NpcJobUseArtillery)) {
      return (Npc)this.ProgressLockInNpcProgress.GetReferencedObject();
    }

    return null;
  }

  /// <summary>
  /// The rocket battery always uses the first stand block, facing its EndRotation. Other types
  /// split the yaw into eight 45° sectors and return the matching block only if the NPC has a valid
  /// path to it; an unreachable block returns null. Yaw outside [0, 360) matches no sector and also
  /// returns null.
  /// </summary>
  public TerrainBlock GetValidTerrainBlockArtillery(MoveController moveController, ref float endRotation) {
    if (Type == TYPE.ROCKETBATTERY) {
      endRotation = Quaternion.LookRotation(this.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[0].EndRotation, Vector3.up).eulerAngles.y;
      return this.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[0].TerrainBlock;
    }

    var rot1 = 0f;
    var rot2 = 45f;

    endRotation = this.aoController.NextYRotation - 180f;

    for (var i = 0; i < 8; i++) {
      if (this.aoController.NextYRotation >= rot1 && this.aoController.NextYRotation < rot2) {
        if (!TerrainPathManager.IsTerrainPathValidOnly(moveController.GetCurrentTerrainBlock(), this.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[MapIndex(i, RotationType)].TerrainBlock, moveController.TPNL)) {
          return null;
        } else {
          return this.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[MapIndex(i, RotationType)].TerrainBlock;
        }
      }

      rot1 += 45f;
      rot2 += 45f;
    }

    return null;
  }

  /// <summary>
  /// Same sector lookup without the path check. For example, a yaw of 100° falls in sector 2, which
  /// a 90° build rotation maps to block 0.
  /// </summary>
  public static TerrainBlock GetValidTerrainBlockArtillery(BuildComponentArtillery buildComponent, float rotationY) {
    if (buildComponent.Type == TYPE.ROCKETBATTERY) {
      rotationY = Quaternion.Euler(buildComponent.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[0].EndRotation).y;
      return buildComponent.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[0].TerrainBlock;
    }

    var rot1 = 0f;
    var rot2 = 45f;

    for (var i = 0; i < 8; i++) {
      if (rotationY >= rot1 && rotationY < rot2) {
        return buildComponent.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[MapIndex(i, buildComponent.RotationType)].TerrainBlock;
      }

      rot1 += 45f;
      rot2 += 45f;
    }

    return null;
  }

  /// <summary>
  /// Shifts the sector index by the build rotation (6, 4 or 2 steps for 90, 180 or 270) and wraps
  /// it into 0–7. One subtraction is enough because i is at most 7, so at most 13 before wrapping.
  /// </summary>
  private static int MapIndex(int i, BuildComponentBase.ROATATION_TYPE rotationType) {
    if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_90) {
      i += 6;
    } else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_180) {
      i += 4;
    } else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_270) {
      i += 2;
    }

    return i < 8 ? i : i - 8;
  }

  public bool IsOrientationFinished() {
    return this.aoController.IsFinished;
  }

  public bool IsReloaded() {
    return this.asController.GetReloadFactor01(NTTimeManager.NTTimeGame) >= 1f;
  }

  /// <summary>
  /// Holds Last (start of the current move), Current (evaluated pose) and Next (goal) values for
  /// yaw, pitch, speed and fine tuning. Current is always recomputed from Last, Next and elapsed
  /// time, so the result depends only on the timestamp.
  /// </summary>
  public class ArtilleryOrientationController {
    public ArtilleryOrientationController() {
    }

    public void Init(float currentYRotation, float currentXRotation, float currentSpeed, float currentFineTuning) {
      this.LastYRotation = this.CurrentYRotation = this.NextYRotation = currentYRotation;
      this.LastXRotation = this.CurrentXRotation = this.NextXRotation = currentXRotation;
      this.LastSpeed = this.CurrentSpeed = this.NextSpeed = currentSpeed;
      this.LastFineTuning = this.CurrentFineTuning = this.NextFineTuning = currentFineTuning;

      this.IsFinished = true;
    }

    public void Load(SaveArtilleryOrientationController save) {
      this.LastYRotation = save.LastYRotation;
      this.LastXRotation = save.LastXRotation;
      this.LastSpeed = save.LastSpeed;
      this.LastFineTuning = save.LastFineTuning;
      this.CurrentYRotation = save.CurrentYRotation;
      this.CurrentXRotation = save.CurrentXRotation;
      this.CurrentSpeed = save.CurrentSpeed;
      this.CurrentFineTuning = save.CurrentFineTuning;
      this.NextYRotation = save.NextYRotation;
      this.NextXRotation = save.NextXRotation;
      this.NextSpeed = save.NextSpeed;
      this.NextFineTuning = save.NextFineTuning;
      this.TimeRotation = save.TimeRotation;
      this.TimeDistance = save.TimeDistance;
      this.TimeFineTuning = save.TimeFineTuning;
      this.TimeStampStart = save.TimeStampStart;
      this.TimeStampStopped = save.TimeStampStopped;
      this.IsFinished = save.IsFinished;
      this.IsActive = save.IsActive;
    }

    public SaveArtilleryOrientationController Save() {
      var save = new SaveArtilleryOrientationController();
      save.LastYRotation = this.LastYRotation;
      save.LastXRotation = this.LastXRotation;
      save.LastSpeed = this.LastSpeed;
      save.LastFineTuning = this.LastFineTuning;
      save.CurrentYRotation = this.CurrentYRotation;
      save.CurrentXRotation = this.CurrentXRotation;
      save.CurrentSpeed = this.CurrentSpeed;
      save.CurrentFineTuning = this.CurrentFineTuning;
      save.NextYRotation = this.NextYRotation;
      save.NextXRotation = this.NextXRotation;
      save.NextSpeed = this.NextSpeed;
      save.NextFineTuning = this.NextFineTuning;
      save.TimeRotation = this.TimeRotation;
      save.TimeDistance = this.TimeDistance;
      save.TimeFineTuning = this.TimeFineTuning;
      save.TimeStampStart = this.TimeStampStart;
      save.TimeStampStopped = this.TimeStampStopped;
      save.IsActive = this.IsActive;
      save.IsFinished = this.IsFinished;

      return save;
    }

    private float LastYRotation;
    private float LastXRotation;
    private float LastSpeed;
    private float LastFineTuning;

    public float CurrentYRotation;
    public float CurrentXRotation;
    public float CurrentSpeed;
    public float CurrentFineTuning;

    public float NextYRotation;
    private float NextXRotation;
    public float NextSpeed;
    public float NextFineTuning;

    private long TimeRotation;
    private long TimeDistance;
    private long TimeFineTuning;

    private long TimeStampStart;
    private long TimeStampStopped;

    public bool IsFinished;
    public bool IsActive;

    /// <summary>
    /// Brings the pose up to the timestamp first, then makes it the new start, so the move
    /// continues from wherever the turret is. Fine tuning always restarts from 0, and IsFinished
    /// stays false until every phase has run.
    /// </summary>
    public void SetNewOrientation(float nextYRotation, float nextXRotation, float nextSpeed, float nextFineTuning, long timeRotation, long timeDistance, long timeFineTuning, long timeStamp) {
      this.UpdateOrientationAtTimeStamp(timeStamp);
      this.ResetLastValues();

      this.TimeStampStart = timeStamp;

      this.LastFineTuning = this.CurrentFineTuning = 0f;

      this.NextYRotation = nextYRotation;
      this.NextXRotation = nextXRotation;
      this.NextSpeed = nextSpeed;
      this.NextFineTuning = nextFineTuning;

      this.TimeRotation = timeRotation;
      this.TimeDistance = timeDistance;
      this.TimeFineTuning = timeFineTuning;

      this.IsFinished = false;
    }

    public void ResetLastValues() {
      this.LastYRotation = this.CurrentYRotation;
      this.LastXRotation = this.CurrentXRotation;
      this.LastSpeed = this.CurrentSpeed;
      this.LastFineTuning = this.CurrentFineTuning;
    }

    /// <summary>
    /// Restarting the clock here means elapsed time counts from activation, so the phase durations
    /// run again in full from that moment.
    /// </summary>
    public void SetActive(bool isActive, long timeStampStart) {
      this.IsActive = isActive;
      this.TimeStampStart = timeStampStart;
    }

    /// <summary>
    /// Runs the phases in sequence: yaw over TimeRotation, then pitch and speed together over
    /// TimeDistance, then fine tuning over TimeFineTuning. With a 2000 ms yaw phase and a 1000 ms
    /// pitch phase, 2500 ms after the start the yaw is at Next and pitch and speed are halfway.
    /// IsFinished becomes true only after the last phase ends.
    /// </summary>
    public void UpdateOrientationAtTimeStamp(long timeStamp) {
      if (!IsActive) {
        return;
      }

      this.IsFinished = false;

      this.CurrentYRotation = this.LastYRotation;
      this.CurrentXRotation = this.LastXRotation;
      this.CurrentSpeed = this.LastSpeed;
      this.CurrentFineTuning = this.LastFineTuning;

      var timeDelta = timeStamp - this.TimeStampStart;

      if (timeDelta <= this.TimeRotation) {
        this.CurrentYRotation = MathFunctions.MapDegree(Mathf.LerpAngle(this.LastYRotation, this.NextYRotation, (float)timeDelta / (float)this.TimeRotation));

        return;
      } else {
        this.CurrentYRotation = this.NextYRotation;
      }

      timeDelta -= this.TimeRotation;
      if (timeDelta <= 0) {
        return;
      }
      if (timeDelta <= this.TimeDistance) {
        this.CurrentXRotation = MathFunctions.MapDegree(Mathf.LerpAngle(this.LastXRotation, this.NextXRotation, (float)timeDelta / (float)this.TimeDistance));
        this.CurrentSpeed = Mathf.Lerp(this.LastSpeed, this.NextSpeed, (float)timeDelta / (float)this.TimeDistance);

        return;
      } else {
        this.CurrentXRotation = this.NextXRotation;
        this.CurrentSpeed = this.NextSpeed;
      }

      timeDelta -= this.TimeDistance;
      if (timeDelta <= 0) {
        return;
      }

      if (timeDelta <= this.TimeFineTuning) {
        this.CurrentFineTuning = Mathf.Lerp(this.LastFineTuning, this.NextFineTuning, (float)timeDelta / (float)this.TimeFineTuning);

        return;
      } else {
        this.CurrentFineTuning = this.NextFineTuning;
      }

      if (timeDelta >= 0) {
        IsFinished = true;
      }
    }
  }

  [System.Serializable]
  public class ArtilleryBowStringControllerI {
    [SerializeField]
    public Transform TransformString;
    [SerializeField]
    public Transform TransformArrowHolder;
    private GameObject goProjectile;
    private List<Renderer> RenderersArrow = new List<Renderer>();

    [SerializeField]
    private float yValueZero = 1f;
    [SerializeField]
    private float yValueLoaded = 1.3f;
    [SerializeField]
    private float yValueArmed = 1.9f;
    [SerializeField]
    private float aimingMutiplier = 1.6f;

    public ArtilleryBowStringControllerI() {
    }

    /// <summary>
    /// With no arrow holder it does nothing. When not loaded, the string rests at yValueZero and
    /// the arrow is hidden. When loaded, the string moves from yValueLoaded toward yValueArmed as
    /// aiming rises: an aiming factor of 0.25 times 1.6 gives 0.4, so 1.3 + 0.4 * 0.6 = 1.54, and
    /// from about 0.625 onward it is fully armed.
    /// </summary>
    public void Update(bool isLoaded, float value, bool isVisible) {
      if (this.TransformArrowHolder == null) {
        return;
      }

      var vec = Vector3.zero;
      if (!isLoaded) {
        vec.y = this.yValueZero;
        foreach (var x in this.RenderersArrow) {
          x.enabled = false;
        }
      } else {
        vec.y = this.yValueLoaded + Mathf.Clamp01(value * this.aimingMutiplier) * (yValueArmed - yValueLoaded);
        foreach (var x in this.RenderersArrow) {
          x.enabled = isVisible;
        }
      }

      if (this.TransformString == null) {
        return;
      }

      this.TransformString.localPosition = vec;

    }

    /// <summary>
    /// Destroys the previous projectile model straight away before placing the new rocket's prefab
    /// under the arrow holder. It then collects that model's renderers so Update can show or hide
    /// the arrow.
    /// </summary>
    public void ReloadPrefab(ItemRocket item, bool isVisible) {
      if (this.TransformArrowHolder == null) {
        return;
      }

      GameObject.DestroyImmediate(this.goProjectile);

      if (item != null) {
        this.goProjectile = GameObject.Instantiate(item.PSIRocket.PrefabRocket, this.TransformArrowHolder);

        this.RenderersArrow.Clear();
        Tools.GetAllMeshRenderers(this.goProjectile.transform, this.RenderersArrow);

        foreach (var x in this.RenderersArrow) {
          x.enabled = isVisible;
        }
      }
    }
  }

  /// <summary>
  /// Runs a repeating cycle of TimeReloading followed by TimeAiming, measured from TimeStampStart.
  /// reloadTimeUsed banks reload progress while the controller is inactive, so pausing does not
  /// discard it.
  /// </summary>
  public class ArtilleryShootController {
    public int CurrentSeed;

    public bool IsActive;
    public long TimeStampStart;
    public long TimeStampNextShot;
    public long TimeStampLastShot;

    private long TimeReloading;
    private long TimeAiming;
    private long TimeFullCircle;

    public float ReloadingFactor;
    public float AimingFactor;

    public bool IsShot;
    public long TimeStampShot;

    private long reloadTimeUsed;

    public ArtilleryShootController() {
    }

    /// <summary>
    /// The item defines both durations in seconds; they are stored in ms.
    /// </summary>
    public void Init(ItemBuildComponentArtillery item) {
      TimeAiming = (long)(item.PSIWeaponArtilleryInfo.AimingTime * 1000f);
      TimeReloading = (long)(item.PSIWeaponArtilleryInfo.ReloadingTime * 1000f);
      TimeFullCircle = this.TimeAiming + this.TimeReloading;
    }

    public void Load(SaveArtilleryShootController save) {
      this.CurrentSeed = save.CurrentSeed;
      this.IsActive = save.IsActive;
      this.TimeStampStart = save.TimeStampStart;
      this.TimeStampNextShot = save.TimeStampNextShot;
      this.TimeStampLastShot = save.TimeStampLastShot;
      this.AimingFactor = save.AimingFactor;
      this.ReloadingFactor = save.ReloadingFactor;
      this.reloadTimeUsed = save.ReloadTimeUsed;
    }

    public SaveArtilleryShootController Save() {
      var save = new SaveArtilleryShootController();
      save.CurrentSeed = this.CurrentSeed;
      save.IsActive = this.IsActive;
      save.TimeStampStart = this.TimeStampStart;
      save.TimeStampNextShot = this.TimeStampNextShot;
      save.TimeStampLastShot = this.TimeStampLastShot;
      save.AimingFactor = this.AimingFactor;
      save.ReloadingFactor = this.ReloadingFactor;
      save.ReloadTimeUsed = this.reloadTimeUsed;
      return save;
    }

    public void ResetToZero(long timeStamp) {
      this.IsActive = false;
      this.TimeStampStart = timeStamp;
      this.TimeStampLastShot = timeStamp;
      this.TimeStampNextShot = 0L;
      this.reloadTimeUsed = 0L;
    }

    /// <summary>
    /// Always takes the new seed, but changes timing only when the active state actually flips. On
    /// activation it backdates the start by the banked reload time, capped at the reload length:
    /// 1200 ms banked with a 5000 ms cycle puts the next shot 3800 ms out. On deactivation it adds
    /// the time since the last shot to the bank.
    /// </summary>
    public void ReInit(bool isActive, long timeStamp, int seed) {
      this.CurrentSeed = seed;

      if (this.IsActive == isActive) {
        return;
      }

      this.IsActive = isActive;

      if (isActive) {
        var r = this.reloadTimeUsed;

        if (r > this.TimeReloading) {
          r = this.TimeReloading;
        }

        this.TimeStampStart = timeStamp - r;
        this.TimeStampLastShot = timeStamp;
      }

      if (!isActive) {
      this.reloadTimeUsed +=  timeStamp - this.TimeStampLastShot;
      this.TimeStampLastShot = timeStamp;
      }

      this.TimeStampNextShot = this.TimeStampStart + this.TimeFullCircle;
    }

    public void SetTimeStampLastShot(long timeStamp) {
      this.TimeStampLastShot = timeStamp;
      this.reloadTimeUsed = 0L;
    }

    /// <summary>
    /// Fires at most once per frame. When the clock passes TimeStampNextShot, the next shot moves
    /// one cycle later. Within the cycle the aiming factor stays 0 during reload and then rises
    /// linearly: with 3000 ms reload and 2000 ms aim, 4000 ms into the cycle gives 0.5.
    /// </summary>
    public void Update() {
      this.AimingFactor = 0f;
      this.ReloadingFactor = 0f;
      this.IsShot = false;

      if (!this.IsActive) {
        return;
      }

      if (NTTimeManager.NTTimeGame > this.TimeStampNextShot) {
        this.IsShot = true;
        this.TimeStampShot = TimeStampNextShot;
        this.TimeStampNextShot += this.TimeFullCircle;
      }

      var modulo = (NTTimeManager.NTTimeGame - this.TimeStampStart) % this.TimeFullCircle;

      if (modulo < this.TimeReloading) {
        this.AimingFactor = 0f;
        return;
      } else {
        this.AimingFactor = (float)(modulo - this.TimeReloading) / (float)this.TimeAiming;
      }
    }

    /// <summary>
    /// While inactive it returns only the banked time. While active it adds the time since the last
    /// shot to the bank and caps the result at TimeReloading.
    /// </summary>
    private long GetReloadTimeSinceLastShoot(long timeStamp) {
      if (!this.IsActive) {
        return this.reloadTimeUsed;
      }

      var delta = timeStamp - this.TimeStampLastShot + this.reloadTimeUsed;
      if (delta < this.TimeReloading) {
        return delta;
      } else {
        return this.TimeReloading;
      }
    }

    /// <summary>
    /// A value of 1 means fully reloaded. For example, 1500 ms into a 3000 ms reload with nothing
    /// banked gives 0.5.
    /// </summary>
    public float GetReloadFactor01(long timeStamp) {
      return (float)this.GetReloadTimeSinceLastShoot(timeStamp) / (float)this.TimeReloading;
    }
  }
}
