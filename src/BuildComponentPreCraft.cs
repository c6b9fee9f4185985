/// <summary>
/// A power consumer piece with no added behaviour of its own.
/// </summary>
public class BuildComponentPreCraft : BuildComponentPreConsumer
{
    public BuildComponentPreCraft()
    {
        
    }
}
