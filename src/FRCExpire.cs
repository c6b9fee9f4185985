/*
 * A timed FRC modifier with an influence and a category. It reports remaining time until
 * TimeStampExpire in game time and becomes removable once that time has passed.
 */
using System;

public class FRCExpire : FRCBase
{
	public FRCExpire()
	{
	}

	public void Load(SaveFRCExpire save)
	{
		base.LoadBase(save);
		this.TimeStampExpire = save.TimeStampExpire;
		this.Type = save.Type;
		this.Influence = save.Influence;
	}

	public SaveFRCExpire Save()
	{
		SaveFRCExpire saveFRCExpire = new SaveFRCExpire();
		saveFRCExpire.TimeStampExpire = this.TimeStampExpire;
		saveFRCExpire.Influence = this.Influence;
		saveFRCExpire.Type = this.Type;
		base.SaveBase(saveFRCExpire);
		return saveFRCExpire;
	}

	public override float GetInfluence()
	{
		return this.Influence;
	}

	public override float GetTimeExpire()
	{
		// The remaining time is clamped at zero and then divided by 1000. Example: expiry 15000
		// with game time 12500 gives 2.5.
		long timeLeft = this.TimeStampExpire - NTTimeManager.NTTimeGame;
		if (timeLeft < 0L)
		{
			timeLeft = 0L;
		}
		return (float)timeLeft / (float)1000;
	}

	public override bool IsToRemove()
	{
		// The comparison is strict, so at exactly the expiry timestamp the entry is not yet
		// removable.
		return this.TimeStampExpire < NTTimeManager.NTTimeGame;
	}

	public long TimeStampExpire;

	public FRCExpire.TYPE Type;

	public float Influence;

	public enum TYPE
	{
		CRIME
	}
}
