/// <summary>
/// Sensor variant of BuildComponentPreConsumer with no members of its own.
/// </summary>
public class BuildComponentPreMineralResourceSensor : BuildComponentPreConsumer
{
}
