/// <summary>
/// Adds up a tree-cutting score and remembers the last terrain block cut; a null block leaves the
/// previous one in place. Once the score reaches the forest-defenders limit, UpdateServer makes one
/// attempt per call to add an animal defend event at that block for the given AI player. Success
/// subtracts the limit; failure subtracts DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_DOWN instead.
/// MapDifficultyValue rescales the score, so factor 0.5 turns 40 into 20. Save and Load store the
/// block through NTIdentityManager IDs.
/// </summary>
public class AIETTreeRemoveController
{
    public float TreesCutValue;
    public TerrainBlock TerrainBlockLastCut;

    public void AddTreesCutValue(float value, TerrainBlock terrainBlockLastCut)
    {
        TreesCutValue += value;

        if (terrainBlockLastCut != null)
        {
            TerrainBlockLastCut = terrainBlockLastCut;
        }
    }

    public void MapDifficultyValue(float factor)
    {
        float valueBefore = TreesCutValue;

        TreesCutValue = TreesCutValue * factor;

        Log.Writeln("TreeCutValues: " + valueBefore + " | " + TreesCutValue);
    }

    public void UpdateServer(int aiPlayerID)
    {
        if (TreesCutValue >= AIDifficultyManager.DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_LIMIT)
        {
            bool result = AIEventManager.TryAddAIEventAnimalDefend(aiPlayerID, 0, TerrainBlockLastCut);

            if (result)
            {
                TreesCutValue -= AIDifficultyManager.DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_LIMIT;
            }
            else
            {
                TreesCutValue -= AIDifficultyManager.DIFF_MODIFIER_ANIMAL_FOREST_DEFENDERS_DOWN;
            }
        }
    }

    public void Load(SaveAIETTreeRemoveController save)
    {
        TreesCutValue = save.TreesCutValue;

        TerrainBlockLastCut = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockLastCut);
    }

    public SaveAIETTreeRemoveController Save()
    {
        SaveAIETTreeRemoveController saveAiet = new SaveAIETTreeRemoveController()
        {
            TreesCutValue = TreesCutValue,
            TerrainBlockLastCut = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockLastCut),
        };

        return saveAiet;
    }
}
