using Databrain;
using Databrain.Attributes;
using UI.Atttibutes;
using UnityEngine;
using UnityEngine.UI;
using System;
using Services;

/// <summary>
/// Target building used for testing.
/// </summary>
[Serializable]
public class ItemBuildComponentTestTarget : ItemBuildComponent
{
    #region variable

    
    [SerializeField]
    public PSIBuildTestTargetInfo PSIBuildTestTargetInfo = new PSIBuildTestTargetInfo();

    #endregion
}
