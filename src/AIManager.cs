/// <summary>
/// Time conversions for the AI: AI infos give times in seconds, the network timers count
/// milliseconds.
/// </summary>
public static class AIManager
{
    public static long GetSecondsInMicro(float seconds)
    {
        return (long)(seconds * 1000f);
    }
}
