/// <summary>
/// Shared crafting constants.
/// </summary>
public static class Crafting
{
    // The level an AI controller reports when it has none (AIControllerBase.GetLevel).
    public const int CONST_NO_LEVEL = -1;
}
