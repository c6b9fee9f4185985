/*
 * Adds the resource burning data block to a building component, created with each instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;

[Serializable]
public class ItemBuildComponentResourceBurner : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildResourceBurnInfo PSIBuildResourceBurnInfo = new PSIBuildResourceBurnInfo();

    #endregion
}
