/*
 * Test target whose material and type strings change through the network. The client sets a
 * waiting flag and sends both values; the server applies them and forwards them, and clients apply
 * the forwarded message, which clears the flag. Save and load carry both strings, and the material
 * is picked by an index looked up from the test target UI panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentTestTarget : BuildComponent
{
    [SerializeField]
    private TMaterialSingle tMaterialSingle;
    private bool isWFSV = false;// is waiting for server result
    [SerializeField]
    public List<Material> MaterialsN = new List<Material>();
    public string MaterialType = "null";
    public string Type = "null";

    public bool IsWFSV()
    {
        return isWFSV;
    }
    public void InitBuildComponentTestTarget()
    {

    }

    public void Load(SaveBuildComponentTestTarget save)
    {
        this.MaterialType = save.MaterialType;
        this.Type = save.Type;
        ChangeMaterialType(MaterialType, UITestTargetPanelScript.GetMaterialIndex(this));
    }
    public SaveBuildComponentTestTarget Save()
    {
        SaveBuildComponentTestTarget save = new SaveBuildComponentTestTarget()
        {
            MaterialType = this.MaterialType,
            Type = this.Type
        };
        return save;
    }

    /// <summary>
    /// An index past the end of MaterialsN falls back to the first material, so MaterialsN must
    /// hold at least one entry.
    /// </summary>
    public void ChangeMaterialType(string material, int index)
    {
        MaterialType = material;
        BuildComponentTransparentConroller.ReInitNewMaterials(index>=MaterialsN.Count? MaterialsN[0] : MaterialsN[index]);
    }

    public void ChangeType(string type)
    {
        Type = type;
    }

    /// <summary>
    /// Sends whatever MaterialType and Type currently hold.
    /// </summary>
    public void SendNTMsgClient()
    {
        NTSendChangeMaterialClient();
    }

    /// <summary>
    /// isWFSV stays true until NTChangeMaterial runs for the forwarded message.
    /// </summary>
    void NTSendChangeMaterialClient()
    {
        isWFSV = true;
        NTS_BuildComponentTestTargetChangeMaterial nts = new NTS_BuildComponentTestTargetChangeMaterial()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            MaterialType = MaterialType,
            Type = Type
        };
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentTestTargetChangeMaterialClient(nts);
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    /// <summary>
    /// Applies locally first, then forwards the same message to clients.
    /// </summary>
    public void NTChangeMaterialServer(NTS_BuildComponentTestTargetChangeMaterial nts)
    {
        NTChangeMaterial(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentTestTargetChangeMaterialServer(nts);
    }

    public void NTChangeMaterialClient(NTS_BuildComponentTestTargetChangeMaterial nts)
    {
        NTChangeMaterial(nts);
    }


    /// <summary>
    /// Shared by both receive paths; it clears the waiting flag and reapplies the material from the
    /// received strings.
    /// </summary>
    void NTChangeMaterial(NTS_BuildComponentTestTargetChangeMaterial nts)
    {
        isWFSV = false;
        MaterialType = nts.MaterialType;
        Type = nts.Type;
        ChangeMaterialType(MaterialType, UITestTargetPanelScript.GetMaterialIndex(this));
        PlayerBuildComponentController.TryReInitBuildComponent(this);
        Log.Writeln(MaterialType + " " + UITestTargetPanelScript.GetMaterialIndex(this));
    }

}
