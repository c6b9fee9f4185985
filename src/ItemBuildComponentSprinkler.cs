/*
 * Adds the sprinkler data block to a building component, created with each new instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ItemBuildComponentSprinkler : ItemBuildComponent
{
    #region variable

    [SerializeField] public PSIBuildComponentSprinkler PSIBuildComponentSprinkler = new PSIBuildComponentSprinkler();

    #endregion

}
