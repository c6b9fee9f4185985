/// <summary>
/// BuildComponentPre subclass with empty init and load; save returns a new
/// SaveBuildComponentPreGatheringPoint.
/// </summary>
public class BuildComponentPreGatheringPoint : BuildComponentPre
{
	public void InitBuildComponentPreGatheringPoint()
	{
	}

	public void LoadBuildComponentPreGatheringPoint(SaveBuildComponentPreGatheringPoint save)
	{
	}

	public SaveBuildComponentPreGatheringPoint SaveBuildComponentPreGatheringPoint()
	{
		return new SaveBuildComponentPreGatheringPoint();
	}
}
