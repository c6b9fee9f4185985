/*
 * Abstract base for saved build components: identity, block index, item ID, rotation, and BCI, BCM
 * and BCR saves that start created.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class SaveBuildComponent
{
    public SaveNTIdentity SaveNTIdentity;
    public Vector3Int TerrainBlockIndex;
    public int ItemID;
    public BuildComponentBase.ROATATION_TYPE RotationType;

    public SaveBCI SaveBCI = new SaveBCI();
    public SaveBCM SaveBCM = new SaveBCM();
    public SaveBCR SaveBCR = new SaveBCR();
}
