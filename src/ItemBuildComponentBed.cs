/*
 * Adds a bed data block to the building component, created with each instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;

[Serializable]
public class ItemBuildComponentBed : ItemBuildComponent
{
    #region variable


    #region PSIBuilding
    [SerializeField]
    public PSIBuildBedInfo PSIBuildBedInfo = new PSIBuildBedInfo();

    #endregion
    #endregion

}
