/*
 * Adds the space program data block to a building component, created with each instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.CodeDom;

[Serializable]
public class ItemBuildComponentSpaceProgram : ItemBuildComponent
{
    #region variable

    [SerializeField]
    public PSIBuildSpaceProgramInfo PSIBuildSpaceProgramInfo = new PSIBuildSpaceProgramInfo();
    #endregion

}
