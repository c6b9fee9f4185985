/*
 * Saved medical settings for one AI player: an allow flag that defaults to true, rules per
 * diplomacy type, and per-doctor switches.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIPlayerMedicalInfo
{
    public int AIPlayerID;
    public bool IsLetAlliedMedicate = true;
    public List<SaveAIDiplomacyInfo> AIDiplomacyInfos = new List<SaveAIDiplomacyInfo>();
    public List<SaveAIDoctorInfo> AIDoctorInfos = new List<SaveAIDoctorInfo>();

    [System.Serializable]
    public class SaveAIDiplomacyInfo
    {
        public AIPlayerManager.DIPLOMACY_TYPE DiplomacyType;
        /// <summary>
        /// Each diplomacy entry stores its own search range and its own allow flag.
        /// </summary>
        public float SearchRange;
        public bool IsMedicateAllowed;
    }

    [System.Serializable]
    public class SaveAIDoctorInfo
    {
        public int NpcID;
        public bool IsEnabled;
    }
}
