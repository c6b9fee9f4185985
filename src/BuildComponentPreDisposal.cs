/// <summary>
/// BuildComponentPre subclass whose init and load do nothing and whose save returns a newly created
/// object.
/// </summary>
public class BuildComponentPreDisposal : BuildComponentPre
{
	public void InitBuildComponentPreDisposal()
	{
	}

	public void LoadBuildComponentPreDisposal(SaveBuildComponentPreDisposal save)
	{
	}

	public SaveBuildComponentPreDisposal SaveBuildComponentPreDisposal()
	{
		return new SaveBuildComponentPreDisposal();
	}
}
