/*
 * Adds a wall property struct to the building component, with no explicit initialiser.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemBuildComponentWall : ItemBuildComponent
{
    #region variable
    
    [SerializeField]
    public PropertyStructItemBuildComponentWall PropertyStructItemBuildComponentWall;
    #endregion
}
