/*
 * Queues job recommendations for a creature and, on execution, turns the first usable one into a
 * selected NPC job. Each AddReJob method appends an entry holding a TYPE and one referenced
 * object. TryExecute walks the entries in the order they were added, but only when Init found the
 * creature to be an Npc. Each entry with a null reference is skipped; the others go through a
 * job-specific factory, and the first valid JobSelectInfo is handed to the NPC job manager. The
 * queue is emptied after every attempt, so unselected recommendations are dropped rather than
 * retried.
 */
using System;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.AI;




public class CreartureJobRecommendationController

{

    /// <summary>
    /// One pending recommendation, made of its kind plus the objects the matching branch in
    /// TryExecuteNpc reads at index 0.
    /// </summary>
    public class JobRecommdation

    {

        public TYPE Type;

        public List<object> ReferencedObjects = new List<object>();


        /// <summary>
        /// Returns true as soon as any referenced object is a null reference; an empty list yields
        /// false.
        /// </summary>
        public bool IsNull()

        {

            foreach (var referencedObject in ReferencedObjects)

            {

                if (referencedObject == null)

                {

                    return true;

                }

            }

            return false;

        }

    }

    public Npc Npc;
    public Creature Creature;
    public List<JobRecommdation> JobRecommendations = new List<JobRecommdation>();

    /// <summary>
    /// Each value selects one branch in TryExecuteNpc, which casts ReferencedObjects[0] to the type
    /// its AddReJob method stores.
    /// </summary>
    public enum TYPE
    {
        TRANSPORT_ITEM_TO_ZONE,
        TRANSPORT_ITEM_FROM_BUILDCOMPONENT,
        TRANSPORT_ITEM_TO_BUILDCOMPONENT_TOXIC_WASTE,
        TRY_IMPRISON_TARGET_AGAIN,
        EXTINGUISH_FIRE,
        CLEAN_GROUND,
    }

    /// <summary>
    /// Npc stays null when the creature is not an Npc, so TryExecuteNpc does nothing for it, while
    /// TryExecute still clears its recommendations.
    /// </summary>
    public void Init(Creature creature)
    {
        this.Creature = creature;

        if (this.Creature is Npc npc)
        {
            this.Npc = npc;
        }

    }

    public void TryExecute()
    {
        if (this.JobRecommendations.Count == 0)
        {
            return;
        }

        // Clearing follows the attempt whether or not a job was selected, so each batch of
        // recommendations gets exactly one try.
        this.TryExecuteNpc();
        this.JobRecommendations.Clear();
    }

    private void TryExecuteNpc()
    {
        if (this.Npc == null)
        {
            return;
        }

        // Earlier entries win: a return after the first selected job leaves later recommendations
        // unexamined.
        foreach (var jobRecommendation in this.JobRecommendations)
        {
            if (jobRecommendation.IsNull())
            {
                continue;
            }

            if (jobRecommendation.Type == TYPE.TRANSPORT_ITEM_TO_ZONE)
            {
                // AddReJobTransportItemToZone stores an ItemContainer, so this direct cast holds
                // for entries it adds; a different object would throw here.
                JobSelectInfo info = NpcJobTransportItemToZone.CreateJobSelectInfo(this.Npc, (ItemContainer)jobRecommendation.ReferencedObjects[0]);
                if (info.IsValid)
                {
                    MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(info);
                    return;
                }
            }

            if (jobRecommendation.Type == TYPE.TRANSPORT_ITEM_FROM_BUILDCOMPONENT)
            {
                // Only the first craft info is tried; if it is invalid or the list is empty, the
                // loop moves on to the next recommendation.
                List<JobSelectInfo> infosCraft = NpcJobTransportItemFromBuildComponent.CreateJobSelectInfosCraft(this.Npc, (BuildComponent)jobRecommendation.ReferencedObjects[0], false);

                if (infosCraft.Count > 0)
                {
                    if (infosCraft[0].IsValid)
                    {
                        Log.Writeln("JobRecomendation executed!");
                        MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(infosCraft[0]);
                        return;
                    }
                }

            }

            if (jobRecommendation.Type == TYPE.TRANSPORT_ITEM_TO_BUILDCOMPONENT_TOXIC_WASTE)
            {
                var infoRemoval = NpcJobTransportItemToBuildComponent.CreateJobSelectInfoDisposalDirectJob(this.Npc, (ItemContainer)jobRecommendation.ReferencedObjects[0]);

                if (infoRemoval.IsValid)
                {
                    Log.Writeln("JobRecomendation executed!");
                    MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(infoRemoval);
                    return;
                }
            }

            if (jobRecommendation.Type == TYPE.TRY_IMPRISON_TARGET_AGAIN)
            {
                // AddReJobTryImprisonTargetAgain accepts any StatusController, so one that is not
                // an NpcStatusController reaches the factory as null through this cast.
                JobSelectInfo infoPrison = NpcJobTransportItemToBuildComponent.TryCreateJobSelectInfosPrison(this.Npc, jobRecommendation.ReferencedObjects[0] as NpcStatusController);
                if (infoPrison.IsValid)
                {
                    Log.Writeln("JobRecomendation executed!");
                    MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(infoPrison);
                    return;
                }
            }

            if (jobRecommendation.Type == TYPE.EXTINGUISH_FIRE)
            {
                FireBlock fire = FireManager.SearchFireBlockExtinguishNearTerrainBlock(this.Npc, jobRecommendation.ReferencedObjects[0] as TerrainBlock);
                // With no fire found near the block, the whole method returns, so any remaining
                // recommendations are skipped and then cleared.
                if (fire == null)
                {
                    return;
                }

                JobSelectInfo infoExtinguish = NpcJobBuildComponentAction.CreateJobSelectInfoExtinguishFire(this.Npc, fire.TerrainBlock, null, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL);
                if (infoExtinguish.IsValid)
                {
                    Log.Writeln("JobRecomendation executed!");
                    MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(infoExtinguish);
                    return;
                }
            }

            if (jobRecommendation.Type == TYPE.CLEAN_GROUND)
            {
                // This branch ignores the stored terrain block, checks no result and does not
                // return, so the loop continues with any later recommendations.
                MainManager.NpcJobManager.SearchNpcJobCleanGround(this.Npc, true);
            }
        }
    }

    /// <summary>
    /// Each AddReJob method wraps a single object in a new entry; duplicates are not filtered, so
    /// the same target can be queued more than once.
    /// </summary>
    public void AddReJobTransportItemToZone(ItemContainer itemContainer)
    {
        this.JobRecommendations.Add(new JobRecommdation() { Type = TYPE.TRANSPORT_ITEM_TO_ZONE, ReferencedObjects = new List<object>() { itemContainer } });
    }

    public void AddReJobTransportItemFromBuildComponent(BuildComponent b)
    {
        this.JobRecommendations.Add(new JobRecommdation() { Type = TYPE.TRANSPORT_ITEM_FROM_BUILDCOMPONENT, ReferencedObjects = new List<object>() { b } });
    }

    public void AddReJobTransportItemToBuildComponentToxicWaste(ItemContainer itemContainer)
    {
        this.JobRecommendations.Add(new JobRecommdation() { Type = TYPE.TRANSPORT_ITEM_TO_BUILDCOMPONENT_TOXIC_WASTE, ReferencedObjects = new List<object>() { itemContainer } });
    }

    public void AddReJobTryImprisonTargetAgain(StatusController statusControllerTarget)
    {
        this.JobRecommendations.Add(new JobRecommdation() { Type = TYPE.TRY_IMPRISON_TARGET_AGAIN, ReferencedObjects = new List<object>() { statusControllerTarget } });
    }

    public void AddReJobExtinguishFire(TerrainBlock terrainBlock)
    {
        this.JobRecommendations.Add(new JobRecommdation() { Type = TYPE.EXTINGUISH_FIRE, ReferencedObjects = new List<object>() { terrainBlock } });
    }

    public void AddReJobCleanGround(TerrainBlock terrainBlock)
    {
        this.JobRecommendations.Add(new JobRecommdation() { Type = TYPE.CLEAN_GROUND, ReferencedObjects = new List<object>() { terrainBlock } });
    }

}
