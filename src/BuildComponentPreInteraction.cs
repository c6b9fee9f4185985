/// <summary>
/// BuildComponentPre subclass with empty init and load; save creates a
/// SaveBuildComponentPreInteraction and returns it with nothing set.
/// </summary>
public class BuildComponentPreInteraction : BuildComponentPre
{
	public void InitBuildComponentPreInteraction()
	{
	}

	public void LoadBuildComponentPreInteraction(SaveBuildComponentPreInteraction save)
	{
	}

	public SaveBuildComponentPreInteraction SaveBuildComponentPreInteraction()
	{
		SaveBuildComponentPreInteraction saveBuildComponentPreInteraction = new SaveBuildComponentPreInteraction();
		return saveBuildComponentPreInteraction;
	}
}
