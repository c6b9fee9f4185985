/*
 * Saved co-op settings: for each AI player, a co-op mode and a list of share-type settings, each
 * holding int keys and bool values.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveNTCoop
{
    public List<SaveAIPlayerCoopSetting> AIPlayerCoopSettings = new List<SaveAIPlayerCoopSetting>();

    [System.Serializable]
    public class SaveAIPlayerCoopSetting
    {
        public int AIPlayerID;
        public NTCoop.COOP_MODE CoopMode;
        public List<SaveShareTypeSetting> ShareTypeSettings = new List<SaveShareTypeSetting>();
    }

    [System.Serializable]
    public class SaveShareTypeSetting
    {
        public NTCoop.SHARE_TYPE ShareType;
        /// <summary>
        /// Keys and values sit in two separate lists; nothing in this class keeps their lengths
        /// equal.
        /// </summary>
        public List<int> ValuesKey = new List<int>();
        public List<bool> ValuesValue = new List<bool>();
    }
}
