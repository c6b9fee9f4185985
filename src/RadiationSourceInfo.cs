/// <summary>
/// Stores an owner's registered radiation source ID; -1 means none, and AddRadiationSource and
/// RemoveRadiationSource set and reset it.
/// </summary>
public class RadiationSourceInfo
{
	public void Load(SaveRadiationSourceInfoX save)
	{
		this.RadiationSourceID = save.RadiationSourceID;
	}

	public SaveRadiationSourceInfoX Save()
	{
		return new SaveRadiationSourceInfoX
		{
			RadiationSourceID = this.RadiationSourceID
		};
	}

	public int RadiationSourceID = -1;
}
