/*
 * Saved state for one AI player, with a list of control entries.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveAIPlayerStateInfo
{
    public int AIPlayerID;
    public List<SaveAIPlayerMPControlInfo> AIPlayerMPControlInfos = new List<SaveAIPlayerMPControlInfo>();

    [System.Serializable]
    public class SaveAIPlayerMPControlInfo
    {
        /// <summary>
        /// Each entry stores its own AIPlayerID, separate from the outer AIPlayerID, next to a ping
        /// flag.
        /// </summary>
        public int AIPlayerID;
        public bool IsPing;
    }
}
