/*
 * Pooled projectile that flies in a straight line. ReInit sets its start point, direction and
 * shooter. Each FixedUpdate first asks CombatManager for a hit on the segment from the current
 * position to nextPosition, then steps along the direction. After a hit, or once past maxDistance,
 * the head stays at the hit point while the trail shrinks, and the object returns to its pool once
 * the trail is gone; without a trail it returns on the hit itself. A despawn timer also returns it
 * when it runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class PoolObjectProjectile : PoolObject
{
	public enum PROJECTILE_TYPE
	{
		NULL,
		BOW_ARROW,
		BULLET_9MM
	}

	[SerializeField]
	public PROJECTILE_TYPE ProjectileType = PROJECTILE_TYPE.BOW_ARROW;

	private NTTimerCoolDown ntTimerDespawn = new NTTimerCoolDown(5000L);

	[SerializeField]
	public CombatInfoRange CombatInfo;

	[SerializeField]
	public bool IsUseTrail;

	[SerializeField]
	public Transform transformTrail;

	[SerializeField]
	public Vector3 trailScale = new Vector3(1.5f, 0.08f, 0.08f);

	[SerializeField]
	public float speed = 2f;

	private float flightDistance;

	private bool isHit;

	[SerializeField]
	public Vector3 hitPosition = default(Vector3);

	private float maxDistance = 25f;

	private Item itemWeapon;

	private object damageDealer;

	private int seed;

	private string projectileType;

	private ProjectileAimHitInfo pahi;

	private Vector3 direction;

	private Vector3 nextPosition;

	// Catch-up for the time between the shot and its arrival here, added on the first step only.
	private Vector3 firstoffSet;

	[SerializeField]
	public List<Renderer> Renderers;

	public void ReInit(object damageDealer, Item itemWeapon, Vector3 position, Vector3 direction, int seed, float maxDistance, long timeStamp, string projectileType, ProjectileAimHitInfo pahi = null)
	{
		this.seed = seed;
		this.damageDealer = damageDealer;
		this.itemWeapon = itemWeapon;
		this.direction = direction;
		this.maxDistance = maxDistance;
		this.projectileType = projectileType;
		this.pahi = pahi;
		nextPosition = position;
		// Catches up for time already passed since timeStamp. With speed 2 and a timeStamp 500
		// behind NTTimeGame, the offset is direction * 2 * 0.5.
		firstoffSet = direction * speed * ((float)(NTTimeManager.NTTimeGame - timeStamp) / 1000f);
		// Places the projectile at position and computes the first nextPosition, including the
		// catch-up offset.
		FixedUpdateTransform();
	}

	public void Load(SavePOProjectile save)
	{
		direction = save.Direction;
		base.transform.position = save.Position;
		base.transform.rotation = save.Rotation;
		nextPosition = save.NextPosition;
		flightDistance = save.FlightDistance;
		isHit = save.IsHit;
		hitPosition = save.HitPosition;
		maxDistance = save.MaxDistance;
		damageDealer = NTIdentityManager.GetObjectAs<object>(save.DamageDealer);
		itemWeapon = ItemDataBase.GetItemByID(save.ItemRocket);
		// Combat data is not saved; it is rebuilt from the restored weapon item.
		CombatInfo = CombatInfoRange.LoadFromItem(itemWeapon);
		ntTimerDespawn.Load(save.SaveNTTimer);
		projectileType = save.projectileType;
	}

	public SavePOProjectile Save()
	{
		SavePOProjectile result = new SavePOProjectile
		{
			Direction = direction,
			Position = base.transform.position,
			Rotation = base.transform.rotation,
			NextPosition = nextPosition,
			FlightDistance = flightDistance,
			IsHit = isHit,
			HitPosition = hitPosition,
			MaxDistance = maxDistance,
			Seed = seed,
			DamageDealer = NTIdentityManager.GetIDOfObject(damageDealer),
			ItemRocket = itemWeapon.PSIItem.ID,
			SaveNTTimer = ntTimerDespawn.Save(),
			projectileType = projectileType
		};
		return result;
	}

	public void UpdateProjectile()
	{
		if (!IsActive)
		{
			return;
		}
		ntTimerDespawn.Update();
		if (ntTimerDespawn.Check())
		{
			DeActivateObject();
		}
	}

	private void Update()
	{
		if (!IsActive)
		{
			return;
		}
		ntTimerDespawn.Update();
		if (ntTimerDespawn.Check())
		{
			DeActivateObject();
		}
	}

	private void FixedUpdate()
	{
		if (IsActive)
		{
			TryHit();
			// TryHit may have deactivated the projectile, so movement only runs if it is still
			// active.
			if (IsActive)
			{
				FixedUpdateTransform();
			}
		}
	}

	protected void TryHit()
	{
		if (isHit)
		{
			return;
		}
		// Once isHit is set, no further hits are tested.
		if (CombatManager.TryHitStatusControllerFromProjectile(base.transform.position, nextPosition, CombatInfo, ProjectileType, damageDealer, seed, out var hitInfo, projectileType, pahi, false))
		{
			SetHit(hitInfo.point);
		}
	}

	public void SetHit(Vector3 position)
	{
		// Without a trail, a hit ends the projectile at once.
		if (!IsUseTrail)
		{
			DeActivateObject();
			return;
		}
		hitPosition = position;
		isHit = true;
		// After a hit, flightDistance is reused as the distance the trail has run past the hit
		// point.
		flightDistance = 0f;
		base.transform.position = hitPosition;
	}

	protected void FixedUpdateTransform()
	{
		base.transform.position = nextPosition;
		// The step scales with the length of direction as well as speed, SPEED_MODIFIER and the
		// fixed time step.
		nextPosition += direction * Time.fixedDeltaTime * NTTimeManager.SPEED_MODIFIER * speed + firstoffSet;
		firstoffSet = Vector3.zero;
		base.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
		if (isHit)
		{
			CaluclateHitTrail();
			return;
		}
		// Past maxDistance, the hit point is pulled back by the overshoot. With maxDistance 25 and
		// flightDistance 25.4, it lands 0.4 units back along a unit direction.
		if (flightDistance > maxDistance)
		{
			SetHit(base.transform.position - direction * (flightDistance - maxDistance));
			CaluclateHitTrail();
			return;
		}
		if (transformTrail != null)
		{
			// The trail grows with the flight distance up to trailScale.x.
			transformTrail.localScale = new Vector3(Mathf.Min(flightDistance, trailScale.x), trailScale.y, trailScale.z);
		}
		flightDistance += Vector3.Distance(base.transform.position, nextPosition);
	}

	private void CaluclateHitTrail()
	{
		base.transform.position = hitPosition;
		// The head stays at hitPosition while nextPosition keeps advancing, and the trail shrinks
		// by that distance. With trailScale.x 1.5 and nextPosition 0.5 past the hit, the trail is
		// 1.0 long; at 1.5 the projectile is returned to its pool.
		flightDistance = Vector3.Distance(base.transform.position, nextPosition);
		if (transformTrail != null)
		{
			transformTrail.localScale = new Vector3(Mathf.Min(trailScale.x - flightDistance, trailScale.x), trailScale.y, trailScale.z);
		}
		if (flightDistance >= trailScale.x)
		{
			DeActivateObject();
		}
	}

	public override void ActivateObject()
	{
		IsActive = true;
		base.ActivateObject();
		// Restarts the despawn timer for this use.
		ntTimerDespawn.SetMin();
		SetVisible(isVisible: true);
	}

	public override void DeActivateObject()
	{
		IsActive = false;
		base.DeActivateObject();
		base.transform.position = Vector3.zero;
		// Position, trail scale, flight distance and hit flag are reset so a reused instance
		// starts fresh.
		if (transformTrail != null)
		{
			transformTrail.localScale = new Vector3(0f, 0f, 0f);
		}
		flightDistance = 0f;
		isHit = false;
		base.transform.position = Vector3.zero;
		SetVisible(isVisible: false);
	}

	private void SetVisible(bool isVisible)
	{
		foreach (Renderer renderer in Renderers)
		{
			renderer.enabled = isVisible;
		}
	}
}
