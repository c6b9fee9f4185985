using System;
using System.Collections.Generic;
using static SaveCustomStringManager;

/// <summary>
/// The save custom string manager
/// </summary>
[Serializable]
public class SaveCustomStringManager
{
    /// <summary>
    /// The save custom text manager  info
    /// </summary>
    [Serializable]
    public class SaveCustomStringInfo
    {
        /// <summary>
        /// The identifier
        /// </summary>
        public int ID;

        /// <summary>
        /// The name first
        /// </summary>
        public byte[] NameFirst = new byte[0];
        /// <summary>
        /// The name last
        /// </summary>
        public byte[] NameLast = new byte[0];
    }

    /// <summary>
    /// The save custom string infos
    /// </summary>
    public List<SaveCustomStringInfo> SaveCustomStringInfos = new List<SaveCustomStringInfo>();

    //new since UP1

    /// <summary>
    /// The save custom string infos squads
    /// </summary>
    public List<SaveCustomStringManager.SaveCustomStringInfo> SaveCustomStringInfosSquads = new List<SaveCustomStringManager.SaveCustomStringInfo>();

}
