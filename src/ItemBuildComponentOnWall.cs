/*
 * Adds the on-wall picture data block to a building component, created with each instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;

[Serializable]
public class ItemBuildComponentOnWall : ItemBuildComponent
{
    #region variable


    [SerializeField]
    public PSIBuildOnWallPictureInfo PSIBuildOnWallPictureInfo = new PSIBuildOnWallPictureInfo();
    #endregion
}
