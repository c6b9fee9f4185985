using Databrain;
using Databrain.Attributes;
using UI.Atttibutes;
using UnityEngine;
using UnityEngine.UI;
using System;
using Services;
using TMPro;

/// <summary>
/// Animal cage building.
/// </summary>
[Serializable]
public class ItemBuildComponentAnimalCage : ItemBuildComponent
{
    #region variable

    
    public PSIBuildComponentAnimalCage PSIBuildComponentAnimalCage = new PSIBuildComponentAnimalCage();
    #endregion
}
