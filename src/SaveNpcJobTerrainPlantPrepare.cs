/*
 * Save record for plant preparation: progress, the plant zone target and the preparation work
 * controller.
 */
using System;

[Serializable]
public class SaveNpcJobTerrainPlantPrepare : SaveNpcJob
{
    public NpcJobTerrainPlantPrepare.PROGESSSTATE ProgressState;
    public SavePlantTerrainZoneTarget SavePlantTerrainZoneTarget;
    public SaveNTWorkController SaveNTWorkControllerPrepare;
}
