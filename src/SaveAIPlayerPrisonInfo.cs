/*
 * Saved prison roster for one AI player: prisoner and guard lists keyed by NPC ID.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIPlayerPrisonInfo
{
    public int AIPlayerID;
    public List<SaveAIPrisonerInfo> AIPrisonerInfos = new List<SaveAIPrisonerInfo>();
    public List<SaveAIGuardInfo> AIGuardInfos = new List<SaveAIGuardInfo>();

    [System.Serializable]
    public class SaveAIPrisonerInfo
    {
        public int NpcID;
    }

    [System.Serializable]
    public class SaveAIGuardInfo
    {
        public int NpcID;
        /// <summary>
        /// Guards carry an enabled flag; prisoner entries hold only the NPC ID.
        /// </summary>
        public bool IsEnabled;
    }
}
