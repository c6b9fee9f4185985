/*
 * Adds the colony stone data block to a building component, created with each instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ItemBuildComponentColonyStone : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildComponentColonyStone PSIBuildComponentColonyStone = new PSIBuildComponentColonyStone();

    #endregion
}
