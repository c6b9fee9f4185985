/*
 * Adds crafting data to a building component, created with each instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;

[Serializable]
public class ItemBuildComponentCraft : ItemBuildComponent
{
    #region variable


    [SerializeField]
    public PSIBuildCraftInfo PSIBuildCraftInfo = new PSIBuildCraftInfo();

    #endregion
}
