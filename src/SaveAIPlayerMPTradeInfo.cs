/*
 * Saved trade offer between two AI players, with an expiry timer, an item list, a counter-offer
 * flag, and a currency factor and count.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIPlayerMPTradeInfo
{
    public int ID;
    public int AIPlayerOffer;
    public int AIPlayerReceive;
    public SaveNTTimerExpire NTTimerExpire = new SaveNTTimerExpire();
    public List<SaveAIPlayerMPTradeItem> AIPlayerMPTradeItems = new List<SaveAIPlayerMPTradeItem>();
    public bool IsCounterOffer;
    public float CurrencyFactor;
    public int CurrencyCount;
}
