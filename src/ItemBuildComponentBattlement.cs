/*
 * Adds battlement and cover blocks to a building component, plus three MeshPlanesInfoBattlement
 * fields that get no initial value here.
 */
using System;

[Serializable]
public class ItemBuildComponentBattlement : ItemBuildComponent
{
    #region variable

    public MeshPlanesInfoBattlement MeshPlanesInfoBattlement;
    public MeshPlanesInfoBattlement MeshPlanesInfoBattlement2;
    public MeshPlanesInfoBattlement MeshPlanesInfoBattlementTotal;
    public PSIBuildComponentBattlement PSIBuildComponentBattlement = new PSIBuildComponentBattlement();
    public PSIBuildComponentCoverInfo PSIBuildComponentCoverInfo = new PSIBuildComponentCoverInfo();
    #endregion
}
