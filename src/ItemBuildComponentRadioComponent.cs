/*
 * Adds the radio component data block to a building component. The block is created with each
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ItemBuildComponentRadioComponent : ItemBuildComponent
{
    #region variable

    #region PSIBuilding
    [SerializeField]
    public PSIBuildRadioComponentInfo PSIBuildRadioComponentInfo = new PSIBuildRadioComponentInfo();

    #endregion
    #endregion

}
