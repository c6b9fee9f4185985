/*
 * Adds door data to a building component, created with each instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;

[Serializable]
public class ItemBuildComponentDoor : ItemBuildComponent
{
    #region variable


    [SerializeField]
    public PSIBuildDoorInfo PSIBuildDoorInfo = new PSIBuildDoorInfo();
    #endregion

}
