/// <summary>
/// BuildComponentPre subclass with empty init and load; save only returns a new
/// SaveBuildComponentPreEntertainment.
/// </summary>
public class BuildComponentPreEntertainment : BuildComponentPre
{
	public void InitBuildComponentPreEntertainment()
	{
	}

	public void LoadBuildComponentPreEntertainment(SaveBuildComponentPreEntertainment save)
	{
	}

	public SaveBuildComponentPreEntertainment SaveBuildComponentPreEntertainment()
	{
		return new SaveBuildComponentPreEntertainment();
	}
}
