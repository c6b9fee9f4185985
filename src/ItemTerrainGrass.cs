/*
 * Terrain grass item holding one grass data block.
 */
using System;
using UnityEngine;


[Serializable]
public class ItemTerrainGrass : Item
{
    #region variable

    [SerializeField] public PSITerrainGrass PSITerrainGrass = new PSITerrainGrass();

    #endregion

}
