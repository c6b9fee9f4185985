/*
 * Adds test target data to a building component, created with each instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ItemBuildComponentTestTarget : ItemBuildComponent
{
    #region variable

    
    [SerializeField]
    public PSIBuildTestTargetInfo PSIBuildTestTargetInfo = new PSIBuildTestTargetInfo();

    #endregion
}
