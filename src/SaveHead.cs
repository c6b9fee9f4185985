using System;

/// <summary>
/// Save Head
/// Stores save info for save list
/// </summary>
[Serializable]
public class SaveHead
{
    /// <summary>
    /// The name
    /// </summary>
    public string Name;

    /// <summary>
    /// Name of world name of save file. PlanetITInterface.WorldName
    /// </summary>
    public SBString SBWorldName = new SBString();

    /// <summary>
    /// The image save
    /// </summary>
    public byte[] ImageSave;

    /// <summary>
    /// The version
    /// </summary>
    public string Version;

    /// <summary>
    /// The world name
    /// </summary>
    public string WorldName;

    /// <summary>
    /// The real time
    /// </summary>
    public long RealTime;

    /// <summary>
    /// The play time
    /// </summary>
    public long PlayTime;

    /// <summary>
    /// The date
    /// </summary>
    public string Date;

    /// <summary>
    /// The colonists count
    /// </summary>
    public int ColonistsCount;

    /// <summary>
    /// The days
    /// </summary>
    public string Days;
    //new since 0.10.46f

    /// <summary>
    /// The map size
    /// </summary>
    public TerrainMapManager.MAPSIZE MapSize;

    /// <summary>
    /// The sciences
    /// </summary>
    public int Sciences;

    /// <summary>
    /// The calculated file size d
    /// </summary>
    public long FileSizeD;
    /// <summary>
    /// The calculated file size c
    /// </summary>
    public long FileSizeC;

    /// <summary>
    /// The save nt settings
    /// </summary>
    public SaveNTSettings SaveNTSettings;
    /// <summary>
    /// The save nt players
    /// </summary>
    public SaveNTPlayers[] SaveNTPlayers;

    /// <summary>
    /// The is demo save file
    /// </summary>
    public bool IsDemoSaveFile = false;
}
