/*
 * Adds a stair property struct to the building component, with no explicit initialiser.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemBuildComponentStair : ItemBuildComponent
{
    #region variable
    
    [SerializeField]
    public PropertyStructItemBuildComponentStair PropertyStructItemBuildComponentStair;
    #endregion
}
