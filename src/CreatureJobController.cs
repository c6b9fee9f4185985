/*
 * Holds a creature's current job and swaps jobs on request. The outgoing job is told its finish
 * reason and its successor, and the creature is re-registered with PlayerNpcController. It also
 * carries a WFSV lock flag and returns a job's path navigator when the creature is destroyed.
 */
using UnityEngine;

public class CreatureJobController : MonoBehaviour
{
    public JobBase CurrentJob;
    public Creature Creature;
    public JobFinishReason LastJobFinishReason;
    public CreartureJobRecommendationController CreartureJobRecommendationController = new CreartureJobRecommendationController();

    bool isWFSV;
    public object NTS_WFSV;

    public CreatureJobController()
    {
    }

    /// <summary>
    /// The recommendation controller is initialised before Creature is set.
    /// </summary>
    public virtual void Init(Creature creature)
    {
        CreartureJobRecommendationController.Init(creature);
        Creature = creature;
    }

    /// <summary>
    /// The old job is finished before the new one replaces it, and it receives the new job as its
    /// successor. The override hook StopPlayerCommandTimer runs last.
    /// </summary>
    public virtual void SetNewNpcJob(JobBase npcJob, JobFinishReason npcJobFinishReason = null)
    {

        if(CurrentJob != null)
        {
            CurrentJob.FinishJob(npcJobFinishReason, npcJob);
        }

        CurrentJob = npcJob;

        PlayerNpcController.TryReInitExistingCreatureS(Creature);

        //UPDATE COMMAND TIMER
        StopPlayerCommandTimer();
    }

    public virtual void StopPlayerCommandTimer()
    {
        //nothing to do;
    }

    /// <summary>
    /// Sets the job directly without finishing the old one or notifying anything, for use when
    /// restoring from a save.
    /// </summary>
    public void SetLoadJob(JobBase npcJob)
    {
        CurrentJob = npcJob;
    }

    public void OnDestroyCreature()
    {
        // Hands the current job's path navigator back to TerrainPathManager.
        if(CurrentJob != null && CurrentJob.TerrainPathNavigator != null)
        {
            TerrainPathManager.GiveBackTerrainPathNavigator(CurrentJob.TerrainPathNavigator);
        }
    }

    public virtual bool IsWFSV()
    {
        return isWFSV;
    }

    public virtual void Unlock_ISWFSV()
    {
        isWFSV = false;
    }

    /// <summary>
    /// The nts argument is ignored here; it only sets the flag that Unlock_ISWFSV clears.
    /// </summary>
    public virtual void Lock_ISWFSV(object nts)
    {
        isWFSV = true;
    }

    public virtual void ResetPathFromNTS(NTS_NpcJobRecalculatePath nts)
    {
        // Requires a current job; the path is rebuilt from the packet's init data.
        CurrentJob.ReInitPath(nts.NTS_NpcJobNpcInit);

        Log.Writeln(Log.INFO, "Path recalculated: " + Creature.CreatureControlInfo.FirstName);
    }
}
