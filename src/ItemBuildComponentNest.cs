/*
 * Adds the nest data block to a building component, created with each instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;

[Serializable]
public class ItemBuildComponentNest : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildComponentNest PSIBuildComponentNest = new PSIBuildComponentNest();

    #endregion
}
