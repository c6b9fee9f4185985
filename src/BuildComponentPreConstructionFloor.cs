/// <summary>
/// Gives a floor construction piece its own BuildConstructionInfoSingle from construction onwards.
/// </summary>
public class BuildComponentPreConstructionFloor : BuildComponentPre
{
    public BuildConstructionInfoSingle BuildConstructionInfoSingle;
    public BuildComponentPreConstructionFloor()
    {
        BuildConstructionInfoSingle = new BuildConstructionInfoSingle();
    }
}
