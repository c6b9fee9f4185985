/*
 * Runs an animal's jobs. The client update only advances the current job, while the server update
 * advances it and, when the animal has no job, asks the AI for one. If that fails, a timer paces
 * SearchUpdate, which tries the AI again and then requests a go-to-terrain-block job over the
 * network. If the animal still has no job, SearchUpdate logs a warning and may move the animal's
 * current terrain block to one with navigation data.
 */
using UnityEngine;

public class AnimalJobController : CreatureJobController
{
    public Animal Animal { get; private set; }

    public override void Init(Creature creature)
    {
        base.Init(creature);
        // The cast throws if the creature is not an Animal.
        Animal = (Animal)creature;
    }

    public void UpdateNpcJobControllerClient()
    {
        if (CurrentJob != null)
        {
            CurrentJob.UpdateJobClient();
        }
    }

    /// <summary>
    /// Paces the fallback search in SearchUpdate for as long as no job is found.
    /// </summary>
    public SyncTimerCoolDown syncTimerInvalidWait = new SyncTimerCoolDown(3f);

    public void UpdateNpcJobControllerServer()
    {
        if (Animal.AnimalStatusController.IsDead())
        {
            return;
        }

        if (CurrentJob != null)
        {
            CurrentJob.UpdateJobServer();
        }

        // Checked again after the job update, so that no new job is searched for an animal that is
        // now dead or destroyed.
        if (Animal.AnimalStatusController.IsDead() ||
            Animal.AnimalStatusController.IsDestroyedd())
        {
            return;
        }

        // With no job, searching happens every tick and the invalid-wait timer is skipped when a job is found.
        if (CurrentJob == null &&
            Animal.AIController != null)
        {
            Animal.AIController.SeachNewJobForServer(Animal);
            if (CurrentJob != null)
            {
                return;
            }
        }

        syncTimerInvalidWait.Update(true);
        if (!syncTimerInvalidWait.Check())
        {
            return;
        }
        SearchUpdate();
    }

    public void SearchUpdate()
    {
        if (CurrentJob == null &&
            Animal.AIController != null)
        {
            Animal.AIController.SeachNewJobForServer(Animal);
        }

        if (CurrentJob == null)
        {
            var commandType = Creature.GetCommandType(Animal);
            // Builds a go-to-terrain-block selection for the animal, which is sent only when it is
            // valid.
            var jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimal(Animal, commandType, 0, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING, new Vector2Int(8, 12), null);
            if (jobSelectInfo.IsValid)
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
            }
        }

        if (CurrentJob == null)
        {
            Log.Writeln(Log.WARN, "Npc cannot create any path! : " + Animal.CreatureControlInfo.FirstName);
            syncTimerInvalidWait.SetMin();

            if (!Animal.IsNTInitServer())
            {
                return;
            }

            // Looks in a cube of radius 3 around the current block and moves the animal's current
            // block to the first one with a TerrainNavLevel; if none has one, the block stays as
            // it was.
            var terrainBlocks = TF.GetTerrainBlocksInCubicVolume(Animal.AnimalMoveController.GetCurrentTerrainBlock(), 3);
            foreach (var t in terrainBlocks)
            {
                if (t.TerrainNavLevel != null)
                {
                    Animal.AnimalMoveController.SetTerrainBlockCurrent(t);
                    break;
                }
            }
        }
    }
}
