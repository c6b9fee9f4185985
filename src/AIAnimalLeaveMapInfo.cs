/// <summary>
/// Data holder with one float, MaxTimeAfterLastAction, defaulting to 60.
/// </summary>
public class AIAnimalLeaveMapInfo
{
	public float MaxTimeAfterLastAction = 60;
}
