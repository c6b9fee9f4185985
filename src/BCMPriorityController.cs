/*
 * Holds a priority for one referenced object, which may be a BuildComponent, BuildComponentPre,
 * TerrainZone or TerrainJobReplaceBuildComponent. ChangePriority needs the object to have a
 * network identity: it clamps the new value to 0–9, sends it as a state update keyed by that
 * identity's ID, and refreshes the matching open UI. NTSetBCMPriorityClient applies a received
 * value and runs the same UI refresh without sending anything.
 */
using UnityEngine;
using System.Xml.Serialization;

public class BCMPriorityController
{
    public object referencedObject;
    public int Priority;
    #region Init

    public BCMPriorityController()
    {
    }

    public void Init(object b)
    {
        referencedObject = b;
    }

    #endregion Init
    #region Load and Save

    /// <summary>
    /// Also sets the referenced object, so Init is not needed after Load.
    /// </summary>
    public void Load(SaveBCMPriorityController save, object b)
    {
        referencedObject = b;
        Priority = save.Priority;
    }

    public SaveBCMPriorityController Save()
    {
        SaveBCMPriorityController save = new SaveBCMPriorityController();
        // Stored as a byte; ChangePriority keeps its values within 0–9.
        save.Priority = (byte)Priority;
        return save;
    }

    #endregion Load and Save
    #region ChangePriority

    public void ChangePriority(int value)
    {
        // An object without a network identity is left as it is, with no priority change, no
        // update and no UI refresh.
        NTIdentity ntIdentity = NTIdentityManager.GetNTidentityOfObject(referencedObject);
        if (ntIdentity == null)
        {
            return;
        }
        Priority += value;
        // Example: a priority of 8 raised by 3 gives 11 and is stored as 9; a priority of 1
        // lowered by 2 gives 0.
        Priority = Mathf.Clamp(Priority, 0, 9);
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBCMPriority.AddStateUpdate
            (ntIdentity.ID, new NTS_StateUpdateBCMPriority()
            {
                NTIdentityIDBuildComponent = ntIdentity.ID,
                Priority = Priority
            });
        // Only these four types get a UI refresh; for any other object the value still changes and
        // is still sent.
        if (referencedObject is BuildComponent)
        {
            PlayerBuildComponentController.TryReInitBuildComponentOpen((BuildComponent)referencedObject);
            MainManager.UIManager.UIPriorityStatsPanelScript.TryUpdateConstruction((BuildComponent)referencedObject);
        }
        else if (referencedObject is BuildComponentPre)
        {
            PlayerBuildComponentController.TryReInitBuildComponentPreOpen((BuildComponentPre)referencedObject);
        }
        else if (referencedObject is TerrainZone)
        {
            PlayerTerrainZoneController.TryReInitTerrainZoneOpen((TerrainZone)referencedObject);
            MainManager.UIManager.UIPriorityStatsPanelScript.TryUpdateZones((TerrainZone)referencedObject);
        }
        else if (referencedObject is TerrainJobReplaceBuildComponent)
        {
            PlayerBuildComponentController.TryReInitTerrainJobReplaceBuildComponentOpen((TerrainJobReplaceBuildComponent)referencedObject);
        }
    }

    public void NTSetBCMPriorityClient(NTS_StateUpdateBCMPriority nts)
    {
        // Taken as received, without clamping.
        Priority = nts.Priority;
        if (referencedObject is BuildComponent)
        {
            PlayerBuildComponentController.TryReInitBuildComponentOpen((BuildComponent)referencedObject);
            MainManager.UIManager.UIPriorityStatsPanelScript.TryUpdateConstruction((BuildComponent)referencedObject);
        }
        else if (referencedObject is BuildComponentPre)
        {
            PlayerBuildComponentController.TryReInitBuildComponentPreOpen((BuildComponentPre)referencedObject);
        }
        else if (referencedObject is TerrainZone)
        {
            PlayerTerrainZoneController.TryReInitTerrainZoneOpen((TerrainZone)referencedObject);
            MainManager.UIManager.UIPriorityStatsPanelScript.TryUpdateZones((TerrainZone)referencedObject);
        }
        else if (referencedObject is TerrainJobReplaceBuildComponent)
        {
            PlayerBuildComponentController.TryReInitTerrainJobReplaceBuildComponentOpen((TerrainJobReplaceBuildComponent)referencedObject);
        }
    }
    #endregion ChangePriority
}
