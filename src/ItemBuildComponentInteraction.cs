/*
 * Adds the interaction data block to a building component. The block is created with each
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ItemBuildComponentInteraction : ItemBuildComponent
{
    #region variable

    #region PSIBuilding
    [SerializeField]
    public PSIBuildInteractionInfo PSIBuildInteractionInfo = new PSIBuildInteractionInfo();

    #endregion
    #endregion
}
