/*
 * Adds the science data block to a building component. The block is created with each new
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;

[Serializable]
public class ItemBuildComponentScience : ItemBuildComponent
{
    #region variable

    #region PSIBuilding
    [SerializeField]
    public PSIBuildScienceInfo PSIBuildScienceInfo = new PSIBuildScienceInfo();

    #endregion
    #endregion
}
