/*
 * Runs a bow held by an Npc. Each frame it applies the aim pose and reports aiming progress to the
 * Npc's name panel. While armed, it advances BowShootController's timed cycle, which bends the
 * string, shows the arrow and flags shots. When a shot falls due and there is a target, it fires a
 * pooled arrow projectile aimed with lead prediction and accuracy spread. The random state is
 * swapped to a stream seeded from the cycle's seed during the shot. Save and Load cover the aim
 * controller, the shoot cycle and the base flags.
 */
using UnityEngine;

public partial class WeaponControllerBow : EquipmentBase
{
	[SerializeField] public BowStringInfo WBowStringInfo;
	[SerializeField] public MeshRenderer MeshRendererArrow;
	[SerializeField] protected WeaponAimControllerI WeaponAimController;
	[SerializeField] public TAudioController TAudioController = new TAudioController();

	private BowShootController bowShootController = new BowShootController();

	public override void Init(Npc npc, ItemEquipment itemEquipment)
	{
		base.Init(npc, itemEquipment);
		// A bow always starts unarmed after Init.
		SetArmed(false);

		this.bowShootController.Init(npc, (ItemWeaponRangeBow)itemEquipment);
	}

	public void Load(SaveWeaponBowController save)
	{
		base.Load(save);

		WeaponAimController.Load(save.WeaponAimController);
		// Applies the loaded pose at once so the transform matches the save before the first
		// Update.
		WeaponAimController.UpdateAimController(transform, IsAiming);

		bowShootController.Load(save.SaveBowShootController);
	}

	public SaveWeaponBowController Save()
	{
		SaveWeaponBowController save = new SaveWeaponBowController
		{
			WeaponAimController = WeaponAimController.Save(),
            SaveBowShootController = bowShootController.Save()
        };

		// Fills the base armed and aiming flags into the same save object.
		Save(save);

		return save;
	}

	#region BowController
	public override void ReInitAiming(bool isAiming, long timeStamp, int seed)
	{
		base.ReInitAiming(isAiming, timeStamp, seed);
		// Restarts the shoot cycle from the given timestamp and seed.
		bowShootController.ReInit(isAiming, timeStamp, seed);
	}
	#endregion

	#region Update
	void Update()
	{
		WeaponAimController.UpdateAimController(transform, this.IsAiming);
		Npc.UIIconNpcNamePanelScript.SetAimingValue(bowShootController.AimingFactor);

		// Unarmed: the arrow is hidden, the string rests, and the shoot cycle does not advance.
		if (IsArmed == false)
		{
			MeshRendererArrow.enabled = false;
			WBowStringInfo.BendWithFactor(0);
			return;
		}

		bowShootController.Update();

		// Arrow
		WBowStringInfo.BendWithFactor(bowShootController.BendFactor);
		// The arrow shows only during the aiming phase and only while the equipment itself is
		// visible.
		MeshRendererArrow.enabled = bowShootController.IsArrowVisible && this.EquipmentVisibilityInfo.IsVisible;

	
		// Attack
		if (Npc.CreatureCombatController.StatusControllerTarget == null) { return; }

		if (bowShootController.IsShot)
		{
			// Random draws for this shot come from a stream seeded by CurrentSeed, and the prior
			// state is put back after the shot.
			TRandom.SaveStateAndInitNew(ref bowShootController.CurrentSeed);
			bowShootController.IsShot = false;

			int seed = TRandom.RandomMaxInt(); // always calc this to insure same result between usw GameMode. Save state calc. is != in GameIPS.

			CombatInfoRange combatInfo = Npc.CreatureCombatController.CombatInfoRangeFinal.GetCopy();
			ProjectileAimHitInfo projectileAimHitInfo = ProjectileAimHitInfo.Create(Npc);

			// spawn real Prefab
			PoolObjectProjectile p = (PoolObjectProjectile)ProjectileManager.GetPoolObjectArrow(((ItemWeaponRangeBow)this.ItemEquipment).PSIWeaponBowInfo.ProjectileType, EffectProjectileArrow.TYPE.PROJECTILE);

			Vector3 spawnPosition = MeshRendererArrow.transform.position;
			// Aims ahead of the target using the projectile's speed, then spreads the direction by
			// item accuracy times the Npc's accuracy attribute.
			Vector3 direction = CombatManager.CalculatePredictedDirection(spawnPosition, p.speed, Npc.CreatureCombatController.StatusControllerTarget);
			direction = CombatManager.CreateGunAccuracyDirection(direction, ((ItemWeaponRangeBow)this.ItemEquipment).PSIWeaponBowInfo.ShootAccuracy * Npc.NpcAttributeController.AttributeRangeWeaponAccuracy);

			// The shot's scheduled timestamp is passed rather than the current frame time.
			p.ReInit(Npc, ItemEquipment, spawnPosition, direction, TRandom.RandomMaxInt(), ((ItemWeaponRangeBow)this.ItemEquipment).PSICombatInfoRange.RangeMax + 10f,
				bowShootController.TimeStampShot,
				((ItemWeaponRangeBow)this.ItemEquipment).PSIWeaponBowInfo.ProjectileType, projectileAimHitInfo);
			p.CombatInfo = combatInfo;
			p.ActivateObject();

			TAudioController.Fire(((ItemWeaponRangeBow)this.ItemEquipment).PSIWeaponBowInfo.PSIAudioInfoShot, transform.position, true);

			TRandom.RestoreState();

		}
	
	}
	#endregion

	public override void CalculateAngleToTarget(Vector3 myPosition, Vector3 targetPosition, Vector3 lookDirection)
	{
		WeaponAimController.CalculateAngleToTarget2(myPosition, targetPosition, lookDirection);
	}

	public override void SetVisible(bool isVisible)
	{
		base.SetVisible(isVisible);
		// Uses the same arrow rule as Update so hiding and showing stay consistent.
		if (!IsArmed)
		{
			MeshRendererArrow.enabled = false;
		}
		else
		{
			MeshRendererArrow.enabled = (bowShootController.IsArrowVisible && EquipmentVisibilityInfo.IsVisible);
		}
	}

	#region classes
	[System.Serializable]
	public partial class BowStringInfo
	{
		[SerializeField] public Transform TransformString;
		// Local position of the string at rest and fully drawn.
		[SerializeField] public Vector3 StringPositionNormal;
		[SerializeField] public Vector3 StringPositionBended;

		public void BendWithFactor(float factor)
		{
			this.TransformString.localPosition = Vector3.Lerp(StringPositionNormal, StringPositionBended, factor);
		}
	}

	public class BowShootController
	{
		long aimingTimeStatic;

		public int CurrentSeed;
		public bool IsActive;
		public long TimeStampStart;
		public long TimeStampNextShot;
		float BendFactorNormal = 0.35f;
		long TimeAiming;
		long TimeBending;
		long TimeCDAfterShot;
		long TimeFullCircle;

		public float AimingFactor;
		public float BendFactor;
		public bool IsArrowVisible;
		public bool IsShot;
		public long TimeStampShot;

		public Npc Npc;

		public void Init(Npc npc, ItemWeaponRangeBow item)
		{
			this.Npc = npc;
			// Item times are in seconds and are stored times 1000; aimingTimeStatic keeps the
			// unscaled aiming time that ReInit and ResetAiming scale.
			aimingTimeStatic = (long)(item.PSIWeaponBowInfo.AimingTime * 1000f);
			TimeAiming = (long)(item.PSIWeaponBowInfo.AimingTime * 1000f);
			TimeBending = (long)(item.PSIWeaponBowInfo.BendTime * 1000f);
			TimeCDAfterShot = (long)(item.PSIWeaponBowInfo.CoolDownAfterShotTime * 1000f);

			ResetAiming();

			TimeFullCircle = TimeAiming + TimeCDAfterShot;
		}

		public void Load(SaveBowShootController save)
		{
			this.aimingTimeStatic = save.aimingTimeStatic;
			this.CurrentSeed = save.CurrentSeed;
			this.IsActive = save.IsActive;
			this.TimeStampStart = save.TimeStampStart;
			this.TimeStampNextShot = save.TimeStampNextShot;
			this.TimeAiming = save.TimeAiming;
			this.TimeBending = save.TimeBending;
			this.TimeCDAfterShot = save.TimeCDAfterShot;
			this.TimeFullCircle = save.TimeFullCircle;
			this.BendFactorNormal = save.BendFactorNormal;
			this.IsArrowVisible = save.IsArrowVisible;
		}

		public SaveBowShootController Save()
		{
			var save = new SaveBowShootController
			{
				aimingTimeStatic = aimingTimeStatic,
				CurrentSeed = CurrentSeed,
				IsActive = IsActive,
				TimeStampStart = TimeStampStart,
				TimeStampNextShot = TimeStampNextShot,
				TimeAiming = TimeAiming,
				TimeBending = TimeBending,
				TimeCDAfterShot = TimeCDAfterShot,
				TimeFullCircle = TimeFullCircle,
				BendFactorNormal = BendFactorNormal,
				IsArrowVisible = IsArrowVisible
			};
			return save;
		}

		public void ReInit(bool isActive, long timeStamp, int seed)
		{
			// ResetAiming rescales TimeAiming by the speed attribute, and the start time is then
			// overwritten by the given timestamp. Example: aiming 1.5 s, cooldown 0.5 s and speed
			// 1 give a 2000 cycle. A ReInit at 10000 schedules shots at 11500, 13500 and so on.
			TimeAiming = aimingTimeStatic;
			CurrentSeed = seed;
			IsActive = isActive;
			ResetAiming();
			TimeStampStart = timeStamp;
			TimeStampNextShot = TimeStampStart + TimeAiming;
		}

		void ResetAiming()
		{
			// Carries the pending shot time over as the new cycle start.
			TimeStampStart = TimeStampNextShot;
			if (Npc != null)
			{
				TimeAiming = (long)(aimingTimeStatic * Npc.NpcAttributeController.AttributeRangeWeaponSpeed);
			}
			else
			{
				TimeAiming = aimingTimeStatic;
			}

			TimeFullCircle = TimeAiming + TimeCDAfterShot;
		}

		public void Update()
		{
			// Defaults used when inactive: string at its resting bend, arrow shown, no aiming
			// progress or shot.
			this.BendFactor = BendFactorNormal;
			IsArrowVisible = true;
			AimingFactor = 0;
			IsShot = false;

			if (!IsActive)
			{
				return;
			}
			// At most one shot per call, and the next time moves by only one cycle, so after a
			// long gap later shots fall due on following frames.
			if (NTTimeManager.NTTimeGame > TimeStampNextShot)
			{
				IsShot = true;
				TimeStampShot = TimeStampNextShot;
				TimeStampNextShot += TimeFullCircle;
			}

			// Phase within the cycle. In the example above, 11000 gives phase 1000, inside aiming,
			// with AimingFactor 0.67. A time of 11700 gives phase 1700, in cooldown, with the
			// arrow hidden and the string slack.
			long deltaTime = (NTTimeManager.NTTimeGame - TimeStampStart) % TimeFullCircle;
			if (deltaTime >= TimeAiming)
			{
				BendFactor = 0;
				IsArrowVisible = false;
				AimingFactor = 0f;
			}
			else
			{
				AimingFactor = (float)deltaTime / (float)TimeAiming;
				// The string reaches full bend after TimeBending and holds there until the shot.
				if (deltaTime < TimeBending)
				{
					BendFactor = ((float)deltaTime / (float)TimeBending);
				}
				else
				{
					BendFactor = 1;
				}
			}
		}
	}
    #endregion
}
