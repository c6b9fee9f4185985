using System.Collections.Generic;

/// <summary>
/// Groups the save files of one world in the save list, with the newest real time among them.
/// </summary>
public class SaveDictInfo
{
    /// <summary>
    /// The world name
    /// </summary>
    public string WorldName = "Unknown";

    /// <summary>
    /// The real time
    /// </summary>
    public long RealTime;

    /// <summary>
    /// The is dictionary open
    /// </summary>
    public bool IsDictionaryOpen;

    /// <summary>
    /// The save file infos
    /// </summary>
    public List<SaveFileInfo> SaveFileInfos = new List<SaveFileInfo>();

    /// <summary>
    /// Res the caluclate real time
    /// </summary>
    public void ReCaluclateRealTime()
    {
        // Starts at zero, so an empty list leaves RealTime 0 and real times of zero or below never
        // win.
        RealTime = 0L;
        // Keeps the largest SaveHead.RealTime; a null SaveHead in the list throws here.
        foreach(SaveFileInfo s in SaveFileInfos)
        {
            // Strictly greater, so ties keep the first value found and duplicates change nothing.
            if (s.SaveHead.RealTime > RealTime)
                RealTime = s.SaveHead.RealTime;
        }
    }
}
