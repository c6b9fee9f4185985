/*
 * Adds the gathering point data block to a building component, created with each instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


[Serializable]
public class ItemBuildComponentGatheringPoint : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildGatheringPointInfo PSIBuildGatheringPointInfo = new PSIBuildGatheringPointInfo();

    #endregion

}
