/*
 * Terrain rock item holding one rock data block.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ItemTerrainRock : Item
{
    #region variable


    [SerializeField] public PSITerrainRock PSITerrainRock = new PSITerrainRock();


    #endregion
}
