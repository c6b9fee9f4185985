using Databrain;
using Databrain.Attributes;
using UI.Atttibutes;
using UnityEngine;
using UnityEngine.UI;
using System;

using StateMachines.JobSpecs;

/// <summary>
/// Gathering point building.
/// </summary>
[Serializable]
public class ItemBuildComponentGatheringPoint : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildGatheringPointInfo PSIBuildGatheringPointInfo = new PSIBuildGatheringPointInfo();

    #endregion

}
