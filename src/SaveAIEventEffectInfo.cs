/*
 * Serializable container for saved AI event effect entries. Each entry ties an object ID, an item
 * ID and an owner ID to a list of effect types.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveAIEventEffectInfos
{
    [Serializable]
    public class SaveAIEventEffectInfo
    {
        public int NTObjectID;
        public int ItemID;
        public int OwnerID;
        public List<AIEventEffectInfo.TYPE> Types;
    }

    public List<SaveAIEventEffectInfo> AIEventBCEffectInfos = new List<SaveAIEventEffectInfo>();
}
