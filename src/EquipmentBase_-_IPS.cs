/*
 * Holds EquipmentBase's fields and helper types. It has lookups from text keys to equipment-type
 * enums and a serializable aim controller. The controller computes a pitch and yaw pose towards a
 * target and blends an aim transform into it with a timer. Callers set the pose with
 * CalculateAngleToTarget2 and then call UpdateAimController every frame to apply it. Save and Load
 * persist the pose and the timer. A visibility holder combines two flags over a list of renderers
 * and over any particle systems that register with it.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class EquipmentBase : MonoBehaviour
{
	public bool IsArmed;
	public bool IsAiming;
	public ItemEquipment ItemEquipment;
	[SerializeField] public Material MaterialEquipment;
	EquipmentSpecial equipmentSpecial;

	[SerializeField] protected EquipmentVisibilityInfoI EquipmentVisibilityInfo = new EquipmentVisibilityInfoI();

	// equipment attribute change
	public List<NpcAttributeInfo> NpcAttributeInfos = new List<NpcAttributeInfo>();
	[SerializeField] List<MeshRenderer> meshRenderers = new List<MeshRenderer>();
	[SerializeField] List<SkinnedMeshRenderer> skinnedMeshRenderers = new List<SkinnedMeshRenderer>();

	/// <summary>
	/// Matching is exact and case-sensitive; any other key, null included, gives NULL.
	/// </summary>
	public static EQUIPMENTTYPE GetEquipmentTypeFromKey(string key)
	{
		if (key == "melee") { return EQUIPMENTTYPE.MELEE; }
		if (key == "shield") { return EQUIPMENTTYPE.SHIELD; }
		if (key == "bow") { return EQUIPMENTTYPE.BOW; }
		if (key == "crossbow") { return EQUIPMENTTYPE.CROSSBOW; }
		if (key == "pistol") { return EQUIPMENTTYPE.PISTOL; }
		if (key == "shotgun") { return EQUIPMENTTYPE.SHOTGUN; }
		if (key == "machinegun") { return EQUIPMENTTYPE.MACHINEGUN; }
		if (key == "rocketlauncher") { return EQUIPMENTTYPE.ROCKETLAUNCHER; }
		if (key == "flamethrower") { return EQUIPMENTTYPE.FLAMETHROWER; }
		if (key == "meleetb") { return EQUIPMENTTYPE.MELEETB; }
		if (key == "moderncrossbow") { return EQUIPMENTTYPE.MODERNCROSSBOW; }
		if (key == "bodyarmor") { return EQUIPMENTTYPE.BODYARMOR; }
		if (key == "minigun") { return EQUIPMENTTYPE.MINIGUN; }
		if (key == "throw") { return EQUIPMENTTYPE.THROW; }
		return EQUIPMENTTYPE.NULL;
	}

	public static AIEQUIPMENTTYPE GetAIEquipmentTypeTypeByKey(string key)
	{
		// The key is upper-cased before matching enum names, so "modern0_range" gives
		// MODERN0_RANGE. A null key or an unknown name throws inside the try and yields NULL.
		try { return (AIEQUIPMENTTYPE)System.Enum.Parse(typeof(AIEQUIPMENTTYPE), key.ToUpperInvariant()); }
		catch { return AIEQUIPMENTTYPE.NULL; }
	}

	public Npc Npc { get; private set; }

	public enum EQUIPMENTTYPE
	{
		NULL,
		MELEE, SHIELD, BOW, CROSSBOW, PISTOL, SHOTGUN, FLAMETHROWER, MACHINEGUN, ROCKETLAUNCHER, MELEETB, MODERNCROSSBOW, BODYARMOR, MINIGUN, THROW
	}

	public enum AIEQUIPMENTTYPE
	{
		NULL,
		BASIC0_MELEE,
		BASIC1_MELEE, BASIC1_RANGE, BASIC1_SHIELD,
		BASIC2_MELEE, BASIC2_RANGE, BASIC2_SHIELD,
		MODERN0_MELEE, MODERN0_RANGE, MODERN0_SHIELD,
		MODERN1_RANGE, MODERN2_RANGE,
		SPECIAL0_RPG, SPECIAL0_FLAMETHROWER, SPECIAL0_MINIGUN, BASIC0_THROW,MODERN0_THROW
	}

	[System.Serializable]
	public partial class WeaponAimControllerI
	{
		/// <summary>
		/// Its current value is the blend weight between the rest pose and the computed aim pose.
		/// </summary>
		NTTimerUpDown ntTimerAim;

		// Rotation axes for pitch (x) and yaw (y), their angle limits (min, max) in degrees, and the
		// aim position shift at full up or down pitch.
		[SerializeField] Vector3 axiesX;
		[SerializeField] Vector3 axiesY;
		[SerializeField] Vector2 borderX;
		[SerializeField] Vector2 borderY;
		[SerializeField] Vector3 YUpOffSet;
		[SerializeField] Vector3 YDownOffSet;

		// The full-aim pose the aim transform blends towards.
		Quaternion aimRotation;
		Vector3 aimPosition;

		public WeaponAimControllerI()
		{
			// By default, pitch turns about negative x within ±50 degrees and yaw about y within
			// ±10 degrees, with no position offset.
			axiesX = new Vector3(-1, 0, 0);
			axiesY = new Vector3(0, 1, 0);

			borderX = new Vector2(-50f, 50f);
			borderY = new Vector2(-10f, 10f);

			YUpOffSet = new Vector3(0, 0, 0);
			YDownOffSet = new Vector3(0, 0, 0);

			aimRotation = Quaternion.identity;
			aimPosition = Vector3.zero;
			ntTimerAim = new NTTimerUpDown(5f, 5f, NTTimerUpDown.MODE.NULL);
		}

		public void Load(SaveWeaponAimController save)
		{
			aimRotation = save.AimRotation;
			aimPosition = save.AimPosition;
			ntTimerAim.Load(save.NTTimerAim);
		}

		public SaveWeaponAimController Save()
		{
			SaveWeaponAimController save = new SaveWeaponAimController
			{
				AimRotation = aimRotation,
				AimPosition = aimPosition,
				NTTimerAim = ntTimerAim.Save()
			};
			return save;
		}

		public void UpdateAimController(Transform aimTransform, bool isAiming)
		{
			ntTimerAim.Update(false);
			ntTimerAim.SetOnOff(isAiming);

			aimTransform.localPosition = Vector3.zero;
			aimTransform.localRotation = Quaternion.identity;

			// Lerp clamps the weight, so the transform sits at rest at 0 and fully at the aim pose
			// at 1.
			aimTransform.localPosition = Vector3.Lerp(Vector3.zero, aimPosition, ntTimerAim.GetCurrentValue());
			aimTransform.localRotation = Quaternion.Lerp(Quaternion.identity, aimRotation, ntTimerAim.GetCurrentValue());
		}

		public bool IsInFullAim()
		{
			return ntTimerAim.IsMax();
		}

		/// <summary>
		/// Direction runs from the target to this position, so a target above gives a positive
		/// pitch. For example, me at origin and target at (0,10,10) gives 45 degrees. That shifts
		/// aimPosition 45/50 = 0.9 of the way to YUpOffSet. Pitch is then recomputed from the
		/// shifted origin and clamped. Yaw is 0 when the flattened look direction points straight
		/// at the target. The final rotation with default axes is Euler(-pitch, yaw, 0).
		/// </summary>
		public void CalculateAngleToTarget2(Vector3 myPosition, Vector3 targetPosition, Vector3 lookDirection)
		{
			float xAngle = CalculateXAngle(myPosition, targetPosition);

			if (xAngle < 0)
			{
				// Dividing a negative angle by borderX.x gives a positive ratio only while
				// borderX.x is negative; -25 over -50 moves halfway to YDownOffSet.
				aimPosition = Vector3.Lerp(Vector3.zero, YDownOffSet, xAngle / borderX.x);
			}
			else
			{
				aimPosition = Vector3.Lerp(Vector3.zero, YUpOffSet, xAngle / borderX.y);
			}

			myPosition += aimPosition;
			Vector3 direction = myPosition - targetPosition;
			Vector3 directionNoY = new Vector3(direction.x, 0, direction.z);

			float xAngleClamped = Vector3.Angle(direction, directionNoY) * (direction.y > 0 ? -1 : 1);
			xAngleClamped = Mathf.Clamp(xAngleClamped, borderX.x, borderX.y);

			// Negating the look direction lines it up with the target-to-me direction when facing
			// the target, so the angle between them is the yaw error.
			lookDirection = -lookDirection;
			lookDirection.y = 0;
			float yAngle = Vector3.Angle(lookDirection, directionNoY);
			// Vector3.Angle is unsigned (0 to 180), so the side is taken from the dot product with
			// the look direction turned 90 degrees about y.
			if (Vector3.Dot(new Vector3(-lookDirection.z, 0, lookDirection.x), directionNoY) > 0)
			{
				yAngle = yAngle * -1;
			}

			yAngle = Mathf.Clamp(yAngle, borderY.x, borderY.y);

			aimRotation = Quaternion.Euler(axiesX * xAngleClamped + axiesY * yAngle);
		}

		float CalculateXAngle(Vector3 myPosition, Vector3 targetPosition)
		{
			Vector3 direction = myPosition - targetPosition;
			Vector3 directionNoY = new Vector3(direction.x, 0, direction.z);

			float xAngle = Vector3.Angle(direction, directionNoY) * (direction.y > 0 ? -1 : 1);
			xAngle = Mathf.Clamp(xAngle, borderX.x, borderX.y);
			return xAngle;
		}
	}

	[System.Serializable]
	protected class EquipmentVisibilityInfoI
	{
		[SerializeField] List<Renderer> renderers; // assign all renderers in this class
		[SerializeField] List<Collider> colliders; // assign all colliders belonging to this weapon.

		List<TParticleSystem> tParticleSystems = new List<TParticleSystem>(); // TParticleSystems add themselfes to this script in Start;

		/// <summary>
		/// Renderers and particle systems show only while both this flag and IsVisibleOutside are
		/// true.
		/// </summary>
		public bool IsVisible = true;
		public bool IsVisibleOutside = true;

		public void SetVisible(bool isVisible)
		{
			this.IsVisible = isVisible;
			ResetVisibility();
		}

		public void SetVisibleOutside(bool isVisible)
		{
			this.IsVisibleOutside = isVisible;
			ResetVisibility();
		}

		public void ResetVisibility()
		{
			foreach (Renderer r in this.renderers) { r.enabled = IsVisible && IsVisibleOutside; }
			foreach (TParticleSystem tPS in tParticleSystems) { tPS.SetVisible(IsVisible && IsVisibleOutside); }
		}

		public void AddTParticleSystem(TParticleSystem t)
		{
			// No duplicate check, so a system added twice is toggled twice.
			tParticleSystems.Add(t);
		}
	}
}
