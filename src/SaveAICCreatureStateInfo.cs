/*
 * Serializable per-creature state: creature ID, a state value, three terrain block IDs and a build
 * component target.
 */
using System;

[Serializable]
public class SaveAICCreatureStateInfo
{
    public int CreatureID;
    public int State;
    public int TerrainBlockTarget;
    public int TerrainBlockCheck;
    public int TerrainBlockLeave;
    public int BuildComponentTarget;
}
