/*
 * A pooled group of FR entries with a shared item and precomputed totals; its name comes from the
 * first entry. Clear resets the fields so a pooled instance can be reused.
 */
using System.Collections.Generic;

public class FRInfoStruct : TPoolMember
{
	public FRInfoStruct()
	{
	}

	public string GetName()
	{
		// Needs at least one entry; check IsNull first.
		return this.FRs[0].GetName();
	}

	public int GetTotalDiplomacyValue()
	{
		return this.TotalDiplomacyValue;
	}

	public float GetMaxTimeExpire()
	{
		return this.MaxTimeExpire;
	}

	public override void Clear()
	{
		this.ItemFR = null;
		this.FRs.Clear();
		this.TotalDiplomacyValue = 0;
		this.MaxTimeExpire = 0f;
	}

	public bool IsNull()
	{
		return this.FRs.Count == 0;
	}

	public ItemFR ItemFR;

	public List<FRBase> FRs = new List<FRBase>();

	public int TotalDiplomacyValue;

	public float MaxTimeExpire;

	public int TotalValueInt;

	public int TotalValueFloat;
}
