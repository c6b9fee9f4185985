/*
 * A timed faction relation entry with its own diplomacy value, an expiry time and an int and a
 * float payload. Trade and barter entries use ValueInt as their amount and show it in their name.
 */
using System;

public class FRExpire : FRBase
{
	public FRExpire()
	{
	}

	public void Load(SaveFRExpire save)
	{
		base.LoadBase(save);
		this.DiplomacyValue = save.DiplomacyValue;
		this.TimeStampExpire = save.TimeStampExpire;
		this.ValueInt = save.ValueInt;
		this.ValueFloat = save.ValueFloat;
	}

	public SaveFRExpire Save()
	{
		SaveFRExpire saveFRExpire = new SaveFRExpire();
		saveFRExpire.DiplomacyValue = this.DiplomacyValue;
		saveFRExpire.TimeStampExpire = this.TimeStampExpire;
		saveFRExpire.ValueInt = this.ValueInt;
		saveFRExpire.ValueFloat = this.ValueFloat;
		base.SaveBase(saveFRExpire);
		return saveFRExpire;
	}

	public override int GetDimplomacyValue()
	{
		// Uses the value stored on the entry rather than the one on its source item.
		return this.DiplomacyValue;
	}

	public override float GetTimeExpire()
	{
		// Clamped at zero before dividing by 1000. Example: expiry 5000 with game time 8000 gives
		// 0.
		long timeLeft = this.TimeStampExpire - NTTimeManager.NTTimeGame;
		if (timeLeft < 0L)
		{
			timeLeft = 0L;
		}
		return (float)timeLeft / (float)1000;
	}

	public override bool IsToRemove()
	{
		// Removable only once game time is strictly past the expiry.
		return this.TimeStampExpire < NTTimeManager.NTTimeGame;
	}

	public override string GetName()
	{
		// Trade and barter titles get ValueInt substituted as a currency string; other types use
		// the plain item title.
		if (this.Type == FRBase.TYPE.TRADE)
		{
			return LanguageManager.ReplaceValues(this.ItemFR.Title, new string[]
			{
				AITradeManager.ConvertToCurrencyString(this.ValueInt)
			});
		}
		if (this.Type == FRBase.TYPE.BARTER)
		{
			return LanguageManager.ReplaceValues(this.ItemFR.Title, new string[]
			{
				AITradeManager.ConvertToCurrencyString(this.ValueInt)
			});
		}
		return base.GetName();
	}

	public int DiplomacyValue;

	public long TimeStampExpire;

	public int ValueInt;

	public float ValueFloat;
}
