/*
 * Adds the entertainment data block to a building component. The block is created with each
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ItemBuildComponentEntertainment : ItemBuildComponent
{
    #region variable

    #region PSIBuilding
    [SerializeField]
    public PSIBuildEntertainmentInfo PSIBuildEntertainmentInfo = new PSIBuildEntertainmentInfo();

    #endregion
    #endregion

}
