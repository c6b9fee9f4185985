using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Trade event between the offering and the receiving AI player.
/// </summary>
[Serializable]
public class SaveAIEventPlayerTrade : SaveAIEvent
{
    public AIEventPlayerTrade.TYPE Type;
    public int AIPlayerOffer;
    public int AIPlayerReceive;
    public int AIPlayerTradeID;
}
