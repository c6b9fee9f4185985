using Databrain;
using Databrain.Attributes;
using TMPro;
using UI.Atttibutes;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;
using Services;

/// <summary>
/// Nest building.
/// </summary>
[Serializable]
public class ItemBuildComponentNest : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildComponentNest PSIBuildComponentNest = new PSIBuildComponentNest();

    #endregion
}
