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
/// Grave building.
/// </summary>
[Serializable]
public class ItemBuildComponentGrave : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildComponentGrave PSIBuildComponentGrave = new PSIBuildComponentGrave();

    #endregion
}
