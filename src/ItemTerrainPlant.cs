/*
 * Terrain plant item with plant, status, liked-temperature, plant fire and generic fire-burn
 * blocks. Every block is created with the instance.
 */
using System;
using UnityEngine;

using Random = System.Random;
[Serializable]
public class ItemTerrainPlant : Item
{

    #region variable

    [SerializeField] public PSITerrainPlant PSITerrainPlant = new PSITerrainPlant();
    [SerializeField] public PSITerrainPlantStatusInfo PSITerrainPlantStatusInfo = new PSITerrainPlantStatusInfo();
    [SerializeField] public PSILikeTemperature PSILikeTemperature = new PSILikeTemperature();
    [SerializeField] public PSITerrainPlantFireInfo PSITerrainPlantFireInfo = new PSITerrainPlantFireInfo();
    /// <summary>
    /// This generic burn block sits beside the plant-specific fire info; ItemTerrainTree and
    /// ItemBuildComponent hold the same type.
    /// </summary>
    [SerializeField] public PSIFireBurnInfo PSIFireBurnInfo = new PSIFireBurnInfo();
    #endregion

}
