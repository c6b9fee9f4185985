/// <summary>
/// An FRC modifier with a fixed influence and no expiry. IsToRemove stays false from the base
/// class, so it remains until it is removed explicitly.
/// </summary>
public class FRCSpecial : FRCBase
{
	public FRCSpecial()
	{
	}

	public void Load(SaveFRCSpecial save)
	{
		base.LoadBase(save);
		this.Influence = save.Influence;
	}

	public SaveFRCSpecial Save()
	{
		SaveFRCSpecial saveFRCSpecial = new SaveFRCSpecial();
		saveFRCSpecial.Influence = this.Influence;
		base.SaveBase(saveFRCSpecial);
		return saveFRCSpecial;
	}

	public override float GetInfluence()
	{
		return this.Influence;
	}

	public float Influence;
}
