using System;

/// <summary>
/// The saved target terrain block.
/// </summary>
[Serializable]
public class SaveAICLocationController
{
    public int TerrainBlockTargetID;
}
