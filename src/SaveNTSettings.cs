using System;
using UnityEngine;

/// <summary>
/// Save instance of NT Identity Manager
/// </summary>
[Serializable]
public class  SaveNTSettings
{
    /// <summary>
    /// The nt identity identifier
    /// </summary>
    public int NTIdentityID;
}
/// <summary>
/// Save instance of NT Players Settings
/// </summary>
[Serializable]
public class  SaveNTPlayers
{
    /// <summary>
    /// The name
    /// Removed. Use SBName instead
    /// </summary>
    public string Name;

    /// <summary>
    /// Name of singelplayer. Used with SBString and set to default ""
    /// </summary>
    public SBString SBName = new SBString();

    /// <summary>
    /// The individual player identifier
    /// </summary>
    public int IndividualPlayerID;
    /// <summary>
    /// The owner identifier
    /// </summary>
    public int OwnerID;
}
/// <summary>
/// Save instance of NT Identity
/// </summary>
[Serializable]
public class  SaveNTIdentity
{
    /// <summary>
    /// The identifier
    /// </summary>
    public int ID;
    /// <summary>
    /// The owner identifier
    /// </summary>
    public int OwnerID;
}
