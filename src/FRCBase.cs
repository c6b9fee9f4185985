/// <summary>
/// Base for faction relation modifiers (FRCs), which hold a type, an integer value, the time added
/// and the sender. By default influence and expiry are 0 and the entry is never flagged for
/// removal. Subclasses call LoadBase and SaveBase alongside their own fields.
/// </summary>
public class FRCBase
{
	public FRCBase()
	{
	}

	public virtual float GetInfluence()
	{
		return 0f;
	}

	public virtual float GetTimeExpire()
	{
		return 0f;
	}

	public virtual bool IsToRemove()
	{
		return false;
	}

	public void LoadBase(SaveFRCBase save)
	{
		this.FRC_TYPE = save.FRC_TYPE;
		this.Value = save.Value;
		this.TimeStampAdded = save.TimeStampAdded;
		// The sender ID is mapped on load in the same way as for FR entries.
		this.AIPlayerIDFrom = NTSettings.GetLoadMappedOwnerID(save.AIPlayerIDFrom);
	}

	public void SaveBase(SaveFRCBase save)
	{
		save.FRC_TYPE = this.FRC_TYPE;
		save.Value = this.Value;
		save.TimeStampAdded = this.TimeStampAdded;
		save.AIPlayerIDFrom = this.AIPlayerIDFrom;
	}

	public AIFactionManager.FRC_TYPE FRC_TYPE;

	public int Value;

	public long TimeStampAdded;

	public int AIPlayerIDFrom;
}
