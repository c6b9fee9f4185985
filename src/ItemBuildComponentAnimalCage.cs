/*
 * Adds the animal cage data block to a building component, created with each instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

[Serializable]
public class ItemBuildComponentAnimalCage : ItemBuildComponent
{
    #region variable

    
    public PSIBuildComponentAnimalCage PSIBuildComponentAnimalCage = new PSIBuildComponentAnimalCage();
    #endregion
}
