using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Save state for one player, keyed by OwnerID. Settings and exploration start non-null; the
/// science progress total has no initializer, so it is null unless assigned.
/// </summary>
[Serializable]
public class SavePlayerContainer
{
    public Vector3 Position;
    public Quaternion Rotation;

    /// <summary>
    /// The owner identifier. PlayerITInterface.OwnerID
    /// </summary>
    public int OwnerID;

    /// <summary>
    /// The save science progress information total
    /// </summary>
    public SaveScienceProgressInfoTotal SaveScienceProgressInfoTotal;

    /// <summary>
    /// The save player settings
    /// </summary>
    public SavePlayerSettings SavePlayerSettings = new SavePlayerSettings();

    /// <summary>
    /// The save air player exploration information
    /// </summary>
    public SaveAIPlayerExplorationInfo SaveAIPlayerExplorationInfo = new SaveAIPlayerExplorationInfo();
}
/// <summary>
/// View settings and colony name for one player. The name is kept in SBColonyName so an unset name
/// can fall back through SBString.Load; ColonyName stays so that older saves that still carry it
/// can be read.
/// </summary>
[Serializable]
public class SavePlayerSettings
{
    /// <summary>
    /// The explorer mode
    /// </summary>
    public Settings.EXPLORERMODE ExplorerMode;
    /// <summary>
    /// The build transparent layer
    /// </summary>
    public int BuildTransparentLayer;
    /// <summary>
    /// The cave transparent layer
    /// </summary>
    public int CaveTransparentLayer;

    /// <summary>
    /// Name of colony. 
    /// New. Use SBColonyName.
    /// Should add the SBString into class package not as value here
    /// Removed in 0.10.49f
    /// </summary>
    public string ColonyName;

    /// <summary>
    /// Name of colony.
    /// </summary>
    public SBString SBColonyName = new SBString();

    /// <summary>
    /// The build transparent mode
    /// </summary>
    public BUILD_TRANSPARENT_MODE BuildTransparentMode = BUILD_TRANSPARENT_MODE.WALLS;

    /// <summary>
    /// The transparent mode
    /// </summary>
    public Settings.TRANSPARENTMODE TransparentMode = Settings.TRANSPARENTMODE.OPEN;
}
/// <summary>
/// IDs of explored items; the list starts empty, so a player who has explored nothing saves an
/// empty list, never null.
/// </summary>
[Serializable]
public class SaveAIPlayerExplorationInfo
{
    /// <summary>
    /// The explored items
    /// </summary>
    public List<int> ExploredItems = new List<int>();
}
