/*
 * Pooled projectile that follows a TFlightPath. Its position is read from the path at the time
 * counted by ntTimerCount, scaled by SpeedModifier / FlightPath.Speed. Movement and hit tests run
 * every frame in Update rather than FixedUpdate, and ntTimerCoolDown returns the object to its
 * pool when it expires. A hit reported by CombatManager.TryHitFromRocket also returns it, and for
 * rocket items it may spawn radiation effects at the hit point. In ROTATE mode, RotateTransform
 * spins on top of the travel direction.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class PoolObjectProjectileCurve : PoolObject
{
	public enum MODE
	{
		FOLLOW_DIRECTION,
		ROTATE
	}

	[SerializeField]
	public MODE Mode;

	[SerializeField]
	public NTTimerCoolDown ntTimerCoolDown = new NTTimerCoolDown(15000L);

	[SerializeField]
	public TParticleSystem TParicleSystemBurst;

	[SerializeField]
	public Light Light;

	[SerializeField]
	public List<Renderer> Renderers;

	[SerializeField]
	public float SpeedModifier = 20f;

	[SerializeField]
	public float RotationSpeed = 120f;

	[SerializeField]
	public Transform RotateTransform;

	[SerializeField]
	public Vector3 RotationAxis = new Vector3(0f, 0f, 0f);

	private NTTimerCount ntTimerCount = new NTTimerCount();

	private Item itemRocket;

	private object damageDealer;

	private PSIExplosion psiExplosion;

	private ProjectileAimHitInfo pahi;

	private List<Collider> collidersToIgnore;

	private TFlightPath FlightPath;

	private Vector3 nextPosition;

	// Accumulated spin in Euler angles for MODE.ROTATE.
	private Vector3 currentRotation;

	public override void InitPoolObject(PoolObjectManager.ObjectPool linkedObjectPool)
	{
		base.InitPoolObject(linkedObjectPool);
		TParicleSystemBurst.Init();
		if (Light != null)
		{
			// The light stays off until ActivateObject or Load turns it on.
			Light.enabled = false;
		}
	}

	public void ReInit(object damageDealer, Item itemRocket, TFlightPath flightPath, PSIExplosion psiExplosion, long timeStampStart, long offset, ProjectileAimHitInfo pahi, List<Collider> collidersToIgnore = null)
	{
		this.damageDealer = damageDealer;
		this.itemRocket = itemRocket;
		this.psiExplosion = psiExplosion;
		this.collidersToIgnore = collidersToIgnore;
		this.pahi = pahi;
		FlightPath = flightPath;
		ntTimerCount.ReInit(timeStampStart, offset);
		// Example: with SpeedModifier 20 and a path Speed of 10, the path is sampled at twice the
		// counted time.
		nextPosition = TFlightPath.GetGlobalPositionAtTime(FlightPath, ntTimerCount.GetTimeF() * (SpeedModifier / FlightPath.Speed));
		// Puts the object on the path. Since nextPosition can equal the position here,
		// SetStartRotation then aims it at a later point.
		FixedUpdateTransform();
		SetStartRotation();
		// The spin in ROTATE mode starts from this start orientation.
		currentRotation = base.transform.rotation.eulerAngles;
	}

	private void SetStartRotation()
	{
		// Looks 100 time units ahead on the path so the object faces along its flight.
		Vector3 globalPositionAtTime = TFlightPath.GetGlobalPositionAtTime(FlightPath, (ntTimerCount.GetTimeF() + 100f) * (SpeedModifier / FlightPath.Speed));
		// Skipped when that point equals the position, since a zero look vector gives no
		// direction.
		if (globalPositionAtTime != base.transform.position)
		{
			base.transform.rotation = Quaternion.LookRotation(globalPositionAtTime - base.transform.position, Vector3.up);
		}
	}

	public void Load(SavePOArtilleryProjectile save)
	{
		base.transform.position = save.Position;
		base.transform.rotation = save.Rotation;
		currentRotation = base.transform.rotation.eulerAngles;
		nextPosition = save.NextPosition;
		damageDealer = NTIdentityManager.GetObjectAs<object>(save.DamageDealer);
		itemRocket = ItemDataBase.GetItemByID(save.ItemWeapon);
		// The explosion settings are not in the save; they are read back from the restored item.
		psiExplosion = GetRightPSIExplosion(itemRocket);
		ntTimerCoolDown.Load(save.SaveNTTimer);
		ntTimerCount.Load(save.SaveNTTimerCount);
		FlightPath.Load(save.SaveFlightPath);
		if (Light != null)
		{
			Light.enabled = true;
		}
	}

	private PSIExplosion GetRightPSIExplosion(Item item)
	{
		if (item is ItemRocket)
		{
			return ((ItemRocket)item).PSIExplosion;
		}
		if (item is ItemWeaponRangeThrow)
		{
			return ((ItemWeaponRangeThrow)item).PSIExplosion;
		}
		// Any other item gets a default PSIExplosion.
		return new PSIExplosion();
	}

	public SavePOArtilleryProjectile Save()
	{
		SavePOArtilleryProjectile result = new SavePOArtilleryProjectile
		{
			Position = base.transform.position,
			Rotation = base.transform.rotation,
			NextPosition = nextPosition,
			DamageDealer = NTIdentityManager.GetIDOfObject(damageDealer),
			ItemWeapon = itemRocket.PSIItem.ID,
			SaveNTTimer = ntTimerCoolDown.Save(),
			SaveNTTimerCount = ntTimerCount.Save(),
			SaveFlightPath = FlightPath.Save()
		};
		return result;
	}

	private void Update()
	{
		if (!IsActive)
		{
			return;
		}
		ntTimerCoolDown.Update();
		if (ntTimerCoolDown.Check())
		{
			DeActivateObject();
		}
		// Update2 still runs after a timeout, but its IsActive check then skips the work.
		Update2();
	}

	private void Update2()
	{
		if (IsActive)
		{
			TryHit();
			if (IsActive)
			{
				FixedUpdateTransform();
			}
		}
	}

	protected void FixedUpdateTransform()
	{
		base.transform.position = nextPosition;
		nextPosition = TFlightPath.GetGlobalPositionAtTime(FlightPath, ntTimerCount.GetTimeF() * (SpeedModifier / FlightPath.Speed));
		// If the object did not move this frame, rotation and spin stay unchanged, because
		// LookRotation needs a non-zero vector.
		if (nextPosition != base.transform.position)
		{
			base.transform.rotation = Quaternion.LookRotation(nextPosition - base.transform.position, Vector3.up);
			if (Mode == MODE.ROTATE)
			{
				// Example: axis (0,0,1), RotationSpeed 120 and DELTA 0.5 add 60 degrees around z.
				// With the default zero axis nothing spins.
				currentRotation += RotationAxis * RotationSpeed * NTTimeManager.DELTA;
				RotateTransform.rotation = Quaternion.Euler(currentRotation);
			}
		}
	}

	protected void TryHit()
	{
		if (CombatManager.TryHitFromRocket(base.transform.position, nextPosition, damageDealer, 1f, psiExplosion, 0, pahi, collidersToIgnore))
		{
			// The object is deactivated first; the effects below use
			// CombatManager.LastRocketHitPoint, not this object's position.
			DeActivateObject();
			// Radiation effects only apply to ItemRocket items, and each one needs a non-zero
			// intensity.
			ItemRocket itemRocket = this.itemRocket as ItemRocket;
			if (itemRocket != null && itemRocket.AmmoPSIRadiationExplosion.Itensity != 0f)
			{
				RadiationManager.NTSpawnRadiationExplosionServer(itemRocket.AmmoPSIRadiationExplosion, CombatManager.LastRocketHitPoint, damageDealer);
			}
			if (itemRocket != null && itemRocket.AmmoPSIRadiationSource.Itensity != 0f)
			{
				CombatManager.TrySpawnPOProjectileStayServer(this.itemRocket, CombatManager.LastRocketHitPoint, CombatManager.LastRocketHitDirection);
			}
		}
	}

	public override void SetAllSpeeds(float speed)
	{
		TParicleSystemBurst.SetSimulationSpeed(speed);
		base.SetAllSpeeds(speed);
	}

	public override void ActivateObject()
	{
		IsActive = true;
		base.ActivateObject();
		// Restarts the lifetime timer for this use.
		ntTimerCoolDown.SetMin();
		TParicleSystemBurst.Stop();
		// Stop then Play restarts the burst from its beginning.
		TParicleSystemBurst.Play();
		if (Light != null)
		{
			Light.enabled = true;
		}
		SetVisible(isVisible: true);
	}

	public override void DeActivateObject()
	{
		IsActive = false;
		base.DeActivateObject();
		base.transform.position = Vector3.zero;
		TParicleSystemBurst.Stop();
		if (Light != null)
		{
			Light.enabled = false;
		}
		SetVisible(isVisible: false);
	}

	private void SetVisible(bool isVisible)
	{
		TParicleSystemBurst.SetVisible(isVisible);
		foreach (Renderer renderer in Renderers)
		{
			renderer.enabled = isVisible;
		}
	}
}
