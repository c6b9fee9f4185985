/*
 * Drives a fire-and-smoke effect made of a TParticleSystem wrapper and the fire and smoke
 * ParticleSystems that it reshapes. Init must run once first. ReInitAndActivate then picks one of
 * four serialized TypeSettings, writes its shape sizes, positions and emission rates into both
 * systems, and starts playback. DeActivate and DeactivateFull stop the wrapper and move the object
 * back to the world origin. The chill-out variant instead keeps the position and sets the despawn
 * cooldown.
 */
using System;
using UnityEngine;

public class FireParticle : MonoBehaviour
{
	public void Init()
	{
		this.TParticleSystemFire.Init();
	}

	public void ReInitAndActivate(FireParticle.TYPE type, Vector3 offset = default(Vector3))
	{
		FireParticle.TypeSettings typeSettings = this.GetTypeSettingsByType(type);
		this.SetUpFromTypeSettings(typeSettings, offset);
		this.Activate();
	}

	/// <summary>
	/// Any type other than the three listed falls back to the default settings, the same as DEFAULT
	/// itself.
	/// </summary>
	private FireParticle.TypeSettings GetTypeSettingsByType(FireParticle.TYPE type)
	{
		if (type == FireParticle.TYPE.DEFAULT)
		{
			return this.TypeSettingsDefault;
		}
		if (type == FireParticle.TYPE.FLOOR)
		{
			return this.TypeSettingsFloor;
		}
		if (type == FireParticle.TYPE.WALL)
		{
			return this.TypeSettingsWall;
		}
		if (type == FireParticle.TYPE.ROOF)
		{
			return this.TypeSettingsRoof;
		}
		return this.TypeSettingsDefault;
	}

	private void SetUpFromTypeSettings(FireParticle.TypeSettings typeSettings, Vector3 offset = default(Vector3))
	{
		// ShapeModule and EmissionModule are Unity module structs that write through to their
		// particle system, so setting the local copies changes the live system. The same offset is
		// added to both the fire and smoke positions. For example, an offset of (0,1,0) lifts both
		// shapes by one unit and keeps their configured placement relative to each other.
		ParticleSystem.ShapeModule fireShape = this.PSFire.shape;
		fireShape.scale = typeSettings.ShapeSizeFire;
		fireShape.position = typeSettings.ShapePositionFire + offset;
		ParticleSystem.EmissionModule fireEmission = this.PSFire.emission;
		fireEmission.rateOverTime = typeSettings.EmmisionFire;
		ParticleSystem.ShapeModule smokeShape = this.PSSmoke.shape;
		smokeShape.scale = typeSettings.ShapeSizeSmoke;
		smokeShape.position = typeSettings.ShapePositionSmoke + offset;
		ParticleSystem.EmissionModule smokeEmission = this.PSSmoke.emission;
		smokeEmission.rateOverTime = typeSettings.EmmisionSmoke;
	}

	private void Activate()
	{
		this.TParticleSystemFire.Play();
	}

	public void DeActivate()
	{
		this.TParticleSystemFire.Stop();
		base.transform.position = Vector3.zero;
	}

	public void DeactivateFull()
	{
		this.TParticleSystemFire.StopFull();
		base.transform.position = Vector3.zero;
	}

	/// <summary>
	/// Unlike DeActivate and DeactivateFull, this does not move the transform to the origin. It
	/// only stops the wrapper and calls SetMin on the despawn cooldown, which is constructed with
	/// 5000.
	/// </summary>
	public void DeActivateWithChillOut()
	{
		this.TParticleSystemFire.Stop();
		this.NTimerDespawn.SetMin();
	}

	public void SetSpeedTo1()
	{
		this.TParticleSystemFire.SetSimulationSpeedTo1();
	}

	public void SetSpeed(float speed)
	{
		this.TParticleSystemFire.SetSimulationSpeed(speed);
	}

	[SerializeField]
	public TParticleSystem TParticleSystemFire;

	[SerializeField]
	public ParticleSystem PSFire;

	[SerializeField]
	public ParticleSystem PSSmoke;

	public FireParticle.TYPE Type;

	public NTTimerCoolDown NTimerDespawn = new NTTimerCoolDown(5000L);

	[SerializeField]
	public FireParticle.TypeSettings TypeSettingsDefault;

	[SerializeField]
	public FireParticle.TypeSettings TypeSettingsFloor;

	[SerializeField]
	public FireParticle.TypeSettings TypeSettingsWall;

	[SerializeField]
	public FireParticle.TypeSettings TypeSettingsRoof;

	public enum TYPE
	{
		DEFAULT,
		FLOOR,
		WALL,
		ROOF
	}

	[Serializable]
	public class TypeSettings
	{
		public Vector3 ShapeSizeFire;

		public Vector3 ShapeSizeSmoke;

		public Vector3 ShapePositionFire;

		public Vector3 ShapePositionSmoke;

		public float EmmisionFire;

		public float EmmisionSmoke;
	}
}
