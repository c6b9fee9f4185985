/// <summary>
/// BuildComponentPre subclass with empty init and load; save builds a new
/// SaveBuildComponentPreFeeder and returns it unchanged.
/// </summary>
public class BuildComponentPreFeeder : BuildComponentPre
{
	public void InitBuildComponentPreFeeder()
	{
	}

	public void LoadBuildComponentPreFeeder(SaveBuildComponentPreFeeder save)
	{
	}

	public SaveBuildComponentPreFeeder SaveBuildComponentPreFeeder()
	{
		SaveBuildComponentPreFeeder saveBuildComponentPreFeeder = new SaveBuildComponentPreFeeder();
		return saveBuildComponentPreFeeder;
	}
}
