/*
 * Adds the notice board data block to a building component. The block is created with each
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ItemBuildComponentNoticeBoard : ItemBuildComponent
{
    #region variable


    #region PSIBuilding
    [SerializeField]
    public PSIBuildNoticeBoardInfo PSIBuildNoticeBoardInfo = new PSIBuildNoticeBoardInfo();

    #endregion
    #endregion
}
