/*
 * Saves damage per AIPlayerID in a list that starts empty and does not itself reject duplicate
 * IDs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBCRAIPlayerDamageInfo
{
    public List<SaveAIPlayerDamageInfo> AIPlayerDamageInfos = new List<SaveAIPlayerDamageInfo>();

    [Serializable]
    public class SaveAIPlayerDamageInfo
    {
        public int AIPlayerID;
        public float Damage;
    }
}
