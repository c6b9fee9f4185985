/*
 * Saved list of player state records, plus an init flag.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIPlayerStateManager
{
    public bool IsInit;
    public List<SaveAIPlayerStateInfo> AIPlayerStateInfos = new List<SaveAIPlayerStateInfo>();
}
