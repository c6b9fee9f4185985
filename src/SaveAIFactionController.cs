/// <summary>
/// Saved faction entry: a string key, an AI player number and its relation data.
/// </summary>
[System.Serializable]
public class SaveAIFactionController
{
    public string KeyThis;
    public int AIPlayer;

    public SaveAIFactionRelationController SaveAIFactionRelationController = new SaveAIFactionRelationController();
}
