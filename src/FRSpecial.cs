/// <summary>
/// A permanent FR entry that adds nothing to the base class. Its diplomacy value comes from ItemFR,
/// it never expires, and it saves only the base fields.
/// </summary>
public class FRSpecial : FRBase
{
	public FRSpecial()
	{
	}

	public override int GetDimplomacyValue()
	{
		return base.GetDimplomacyValue();
	}

	public void Load(SaveFRSpecial save)
	{
		base.LoadBase(save);
	}

	public SaveFRSpecial Save()
	{
		SaveFRSpecial saveFRSpecial = new SaveFRSpecial();
		base.SaveBase(saveFRSpecial);
		return saveFRSpecial;
	}
}
