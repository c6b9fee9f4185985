/// <summary>
/// A wall-slot component piece with no added behaviour of its own.
/// </summary>
public class BuildComponentPreCooling : BuildComponentPreWallSlotComponent
{
    public BuildComponentPreCooling()
    {

    }
}
