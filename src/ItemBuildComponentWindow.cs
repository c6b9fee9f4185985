/*
 * Adds window data to a building component, created with each instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;

[Serializable]
public class ItemBuildComponentWindow : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildWindowInfo PSIBuildWindowInfo = new PSIBuildWindowInfo();
    #endregion
}
