/*
 * Adds fence and cover blocks to a building component, plus three MeshPlanesInfoFence fields that
 * get no initial value here.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemBuildComponentFence : ItemBuildComponent
{
    #region variable
   public MeshPlanesInfoFence MeshPlanesInfoFence;
   public MeshPlanesInfoFence MeshPlanesInfoFence2;
   public MeshPlanesInfoFence MeshPlanesInfoFenceTotal;
   public PSIBuildComponentFence PSIBuildComponentFence = new PSIBuildComponentFence();
   public PSIBuildComponentCoverInfo PSIBuildComponentCoverInfo = new PSIBuildComponentCoverInfo();
   
   #endregion


}
