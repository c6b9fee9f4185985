/*
 * Adds the deep drilling data block to a building component. The block is created with each new
 * instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;

[Serializable]
public class ItemBuildComponentDeepDrilling : ItemBuildComponent
{
    #region variable

    #region PSIBuilding
    [SerializeField]
    public PSIBuildComponentDeepDrilling PSIBuildComponentDeepDrilling = new PSIBuildComponentDeepDrilling();

    #endregion

    #endregion
}
