/// <summary>
/// Grave variant of BuildComponentPre with no members of its own.
/// </summary>
public class BuildComponentPreGrave : BuildComponentPre
{
}
