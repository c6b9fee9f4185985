/// <summary>
/// A build component that keeps no state of its own: init and load do nothing, save returns an
/// empty save object, and destruction is left entirely to the base class.
/// </summary>
public class BuildComponentGatheringPoint : BuildComponent
{
	public BuildComponentGatheringPoint ()
	{
		
	}
	
	public void InitBuildComponentGatheringPoint ()
	{
		
	}
	
	public void LoadBuildComponentGatheringPoint (SaveBuildComponentGatheringPoint save)
	{
		
	}

	public SaveBuildComponentGatheringPoint SaveBuildComponentGatheringPoint ()
	{
		SaveBuildComponentGatheringPoint save = new SaveBuildComponentGatheringPoint ();
		return save;
	}

	public override void DestroyBuildComponent (long timeStamp)
	{
		base.DestroyBuildComponent (timeStamp);
	}
	
}
