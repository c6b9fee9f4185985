/*
 * A science building whose science type is looked up from a serialized ID; on the server, losing
 * power or fuel ends the jobs of the NPCs working at it.
 */
using UnityEngine;

public class BuildComponentScience : BuildComponentConsumer
{
    [SerializeField]
    public int ScienceTypeID;
    public ItemSP ScienceType;

    public void InitBuildComponentScience()
    {
        ScienceType = ItemDataBase.GetItemSPByID(ScienceTypeID);
    }

    public void Load(SaveBuildComponentScience save)
    {
        // The save carries no data; the type comes from the serialized ScienceTypeID.
        ScienceType = ItemDataBase.GetItemSPByID(ScienceTypeID);
    }

    /// <summary>
    /// Runs only on the server and only when power has become invalid; in every other case the base
    /// handler is skipped too.
    /// </summary>
    public override void OnBCMPowerChangeAction(long timeStamp)
    {
        if (!NTSettings.IsServer() || BCM.IsPowerValid())
        {
            return;
        }
        NpcJobFinishController jobCEController = NpcJobManager.NpcJobFinishControllerServer;
        NpcJobManager.GetAllNpcsAffectedByPowerEmpty(this, jobCEController);
        base.OnBCMPowerChangeAction(timeStamp);
    }

    public override void OnBCMFuelChangeAction(BCMFuelController bcm)
    {
        if (!NTSettings.IsServer() || BCM.IsFuelValid())
        {
            return;
        }
        NpcJobFinishController jobCEController = NpcJobManager.NpcJobFinishControllerServer;
        NpcJobManager.GetAllNpcsAffectedByFuelEmpty(this, jobCEController);
        NpcJobManager.ExecuteNpcJobFinishController(jobCEController);

        base.OnBCMFuelChangeAction(bcm);
    }

    public SaveBuildComponentScience Save()
    {
        return new SaveBuildComponentScience()
        {

        };
    }

}
