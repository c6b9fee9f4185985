/*
 * Holds the runtime fire state of one block: a STATE, a type, the TerrainBlock it sits on, the
 * fire, ignite, recover and ground-burn factors, and an ignite time and power. Load and Save copy
 * a subset of these fields to and from SaveFireBlock, turning the TerrainBlock reference into its
 * network ID and back through NTIdentityManager. The query methods read either the factors or the
 * State. IsBurning and IsOnFire can therefore disagree, for example after SetAllNull, which zeroes
 * the factors but leaves State unchanged.
 */
using UnityEngine;

public class FireBlock
{
	/// <summary>
	/// Fields that are not in SaveFireBlock keep their current values: the particle, progress lock,
	/// nearness data, ground-burn factor and its flag. A freshly constructed block therefore
	/// reports a ground-burn factor of 0 after loading until something sets it.
	/// </summary>
	public void Load(SaveFireBlock save)
	{
		this.ID = save.ID;
		this.State = save.State;
		this.TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockID);
		this.CurrentFireFactor = save.CurrentFireFactor;
		this.CurrentIgniteFactor = save.CurrentIgniteFactor;
		this.CurrentRecoverFactor = save.CurrentRecoverFactor;
		this.CurrentIgniteTime = save.CurrentIgniteTime;
		this.CurrrentPower = save.CurrrentPower;
		this.InstanceID = save.InstanceID;
		this.TimeStampLastEvent = save.TimeStampLastEvent;
		this.BlockType = save.BlockType;
	}

	public SaveFireBlock Save()
	{
		SaveFireBlock result = new SaveFireBlock
		{
			ID = this.ID,
			State = this.State,
			TerrainBlockID = NTIdentityManager.GetTerrainBlockNTID(this.TerrainBlock),
			CurrentFireFactor = this.CurrentFireFactor,
			CurrentIgniteFactor = this.CurrentIgniteFactor,
			CurrentRecoverFactor = this.CurrentRecoverFactor,
			CurrentIgniteTime = this.CurrentIgniteTime,
			CurrrentPower = this.CurrrentPower,
			InstanceID = this.InstanceID,
			TimeStampLastEvent = this.TimeStampLastEvent,
			BlockType = this.BlockType
		};
		return result;
	}

	public void SetAllNull()
	{
		this.CurrentIgniteFactor = 0f;
		this.CurrentFireFactor = 0f;
		this.CurrentRecoverFactor = 0f;
		this.CurrentGroundBurnFactor = 0f;
	}

	public bool IsBurning()
	{
		// Only an exact 0 counts as not burning, so any positive or negative factor makes this
		// true.
		return this.CurrentFireFactor != 0f;
	}

	public bool IsRecovered()
	{
		return this.CurrentRecoverFactor == 0f;
	}

	public float GetCurrentBurnedFactor()
	{
		return this.CurrentGroundBurnFactor;
	}

	public bool IsOnFire()
	{
		return this.State == FireBlock.STATE.IGNITE || this.State == FireBlock.STATE.FIRE;
	}

	public int ID;

	/// <summary>
	/// With these defaults (FIRE, fire factor 1, recover factor 1), a new block reports IsBurning
	/// true and IsRecovered false until its factors change.
	/// </summary>
	public FireBlock.STATE State = FireBlock.STATE.FIRE;

	public TProgressLock TProgressLock = new TProgressLock();

	public TerrainBlock TerrainBlock;

	public FireParticle FireParticle;

	public float CurrentFireFactor = 1f;

	public float CurrentIgniteFactor;

	public float CurrentRecoverFactor = 1f;

	public float CurrentIgniteTime = 45.5f;

	public float CurrrentPower = 3f;

	public int InstanceID;

	public int NearnessAIPlayerID = -1;

	public int NearnessAIPlayerDist = -1;

	public bool IsGroundBurnFactorUpdated;

	public float CurrentGroundBurnFactor;

	public long TimeStampLastEvent;

	public FireBlock.TYPE BlockType;

	public long TimeStampLastNearness;

	public enum STATE
	{
		IGNITE,
		FIRE,
		RECOVER,
		DESTROY
	}

	public enum STATE_TYPE
	{
		DEFAULT,
		INSTANT_IGNITE
	}

	public enum TYPE
	{
		DEFAULT,
		AIRBLOCK,
		TERRAINBLOCK
	}
}
