/// <summary>
/// BuildComponentPre subclass with empty init and load; save returns a freshly created
/// SaveBuildComponentPreNest.
/// </summary>
public class BuildComponentPreNest : BuildComponentPre
{
	public void InitBuildComponentPreNest()
	{
	}

	public void LoadBuildComponentPreNest(SaveBuildComponentPreNest save)
	{
	}

	public SaveBuildComponentPreNest SaveBuildComponentPreNest()
	{
		SaveBuildComponentPreNest saveBuildComponentPreNest = new SaveBuildComponentPreNest();
		return saveBuildComponentPreNest;
	}
}
