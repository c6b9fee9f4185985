/// <summary>
/// Saved trade line: an item ID, an action count and a byte quality.
/// </summary>
[System.Serializable]
public class SaveAIPlayerMPTradeItem
{
    public int Item;
    public int CountAction;
    public byte Quality;
}
