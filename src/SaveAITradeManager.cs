/*
 * Saved list of trade offers plus an ID counter that starts at 1024.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAITradeManager
{
    public List<SaveAIPlayerMPTradeInfo> SaveAIPlayerMPTradeInfos = new List<SaveAIPlayerMPTradeInfo>();
    public int AITRADE_PLAYER_ID = 1024;
}
