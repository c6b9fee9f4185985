/// <summary>
/// Saved float amount and the index of the last terrain block for tree removal.
/// </summary>
[System.Serializable]
public class SaveAIETTreeRemoveController
{
    public float TreesCutValue;
    public int TerrainBlockLastCut;
}
