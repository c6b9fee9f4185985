/*
 * Terrain tree item with tree, liked-temperature, tree fire, tree burn and generic fire-burn
 * blocks. Every block is created with the instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ItemTerrainTree : Item
{
    #region variable

    [SerializeField] public PSITerrainTree PSITerrainTree = new PSITerrainTree();
    [SerializeField] public PSILikeTemperature PSILikeTemperature = new PSILikeTemperature();
    [SerializeField] public PSITerrainTreeFireInfo PSITerrainTreeFireInfo = new PSITerrainTreeFireInfo();
    [SerializeField] public PSITerrainTreeBurnInfo PSITerrainTreeBurnInfo = new PSITerrainTreeBurnInfo();
    /// <summary>
    /// Generic burn block of the same type that ItemTerrainPlant and ItemBuildComponent also hold.
    /// </summary>
    [SerializeField] public PSIFireBurnInfo PSIFireBurnInfo = new PSIFireBurnInfo();

    #endregion


}
