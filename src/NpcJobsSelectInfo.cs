/*
 * Builds the list of jobs the player can order for a selected NPC, animal or squad against one
 * clicked target, and sends the chosen job over the network. A ReInit method clears the old
 * selection, stores the new targets, looks up the item container on the clicked block and may take
 * a status controller from it, then shows the job panel. It then runs the matching UpdateJobs
 * method while NpcJobManager.IS_PLAYER_COMMAND_JOB_SEARCH is true. Each UpdateJobs method asks
 * many job classes for candidate JobSelectInfo entries, keeps the usable ones, moves the panel and
 * the visualizers, and hands the list to the panel. When the player picks an entry, a SelectJob
 * method checks the creature and SelectNpcJob sends the network message that fits the entry's job
 * type; Clear resets the shared fields.
 */
using System.Collections.Generic;

/// <summary>
/// Holds the selection state behind the job select panel. Each ReInit call overwrites the fields in
/// place rather than building a new object, so every ReInit starts with Clear to drop targets left
/// over from the previous selection.
/// </summary>
public class NpcJobsSelectInfo
{
    #region Fields...
    /// <summary>
    /// NPC whose jobs are listed in single-NPC mode. ReInitNpc sets it and Clear leaves it alone,
    /// so it still points at the last NPC after the panel closes. UpdateJobsNpc returns early when
    /// it is null.
    /// </summary>
    public Npc Npc;
    /// <summary>
    /// Animal whose commands are listed in single-animal mode. ReInitAnimal sets it, Clear does not
    /// reset it, and UpdateJobsAnimal returns early when it is null.
    /// </summary>
    public Animal Animal;
    /// <summary>
    /// Clicked terrain block. When it is set, the ReInit methods look up the item container
    /// standing on it, and the update methods offer move and block jobs and place the block
    /// visualizer at the block's middle.
    /// </summary>
    public TerrainBlock TerrainBlock;
    /// <summary>
    /// Target that has a status controller. The caller may pass it in; if the caller passes null,
    /// ReInit may fill it from the object referenced by the item in the block's container. The
    /// attack, interact, medicate and hunt jobs aim at it.
    /// </summary>
    public StatusController StatusController;
    /// <summary>
    /// Clicked finished building component. In single-NPC mode it brings in a long run of building
    /// jobs, and in single-animal mode it brings in feeder jobs.
    /// </summary>
    public BuildComponent BuildComponent;
    /// <summary>
    /// Clicked building component that is not finished yet. ReInit and Clear handle it, but it does
    /// not count as a target in the empty-selection check of the ReInit methods.
    /// </summary>
    public BuildComponentPre BuildComponentPre;
    /// <summary>
    /// Item container found on TerrainBlock. UpdateJobsNpc and UpdateJobsAnimal both set it to null
    /// first. Only UpdateJobsNpc looks it up again, and only in branches where a block is set.
    /// </summary>
    public ItemContainer ItemContainer;
    /// <summary>
    /// Clicked tree. Only the peaceful branch of UpdateJobsNpc reads it, and it does not count as a
    /// target in the empty-selection check of the ReInit methods.
    /// </summary>
    public TerrainTree TerrainTree;


    /// <summary>
    /// Status controller of the block's item container. It is kept only in the NPC combat branch,
    /// and only when that controller is marked as a combat object; there it becomes the target of
    /// an extra ranged-attack entry. UpdateJobsNpc resets it to null each time it runs.
    /// </summary>
    public StatusController StatusControllerItem;

    /// <summary>
    /// Candidate jobs for the single NPC. UpdateJobsNpc empties it and rebuilds it on each call,
    /// and the order of insertion is the order in which it is handed to the panel.
    /// </summary>
    public List<JobSelectInfo> NpcJobSelectInfosNpc = new List<JobSelectInfo>();

    /// <summary>
    /// Mode flags. Each ReInit clears all three and then sets its own, so after a ReInit at most
    /// one is true. The update methods check their flag before building anything.
    /// </summary>
    public bool IsActiveNpc;
    public bool IsActiveAnimal;
    public bool IsActiveSquad;

    /// <summary>
    /// Controls whether the combat flight path visualizer is shown in the combat branch of
    /// UpdateJobsNpc. That method sets it to false when it starts.
    /// </summary>
    public bool IS_VIS_COMBAT_FLIGHT_PATH;

    /// <summary>
    /// Squad members. ReInitSquad stores the caller's list reference and does not copy it, so later
    /// changes to that list show up in UpdateJobsSquad.
    /// </summary>
    public List<Creature> Creatures = new List<Creature>();
    /// <summary>
    /// Job groups offered to the squad, one JobSelectInfoSquad per order. AddNpcJobSelectInfoSquad
    /// sets each group's Index to its position in this list.
    /// </summary>
    public List<JobSelectInfoSquad> NpcJobSelectInfosSquad = new List<JobSelectInfoSquad>();


    /// <summary>
    /// Candidate commands for the single animal. Clear does not empty this list; UpdateJobsAnimal
    /// does, at its start.
    /// </summary>
    public List<JobSelectInfo> NpcJobSelectInfosAnimal = new List<JobSelectInfo>();

    /// <summary>
    /// Working lists that split the squad, cleared at the start of each UpdateJobsSquad. A valid
    /// creature in combat goes into the combat and melee lists, and also into the range list if it
    /// can attack at range; every other valid creature goes into the normal list.
    /// </summary>
    private List<Creature> creaturesNormalMode = new List<Creature>();
    private List<Creature> creaturesCombatMode = new List<Creature>();
    private List<Creature> creaturesMeleeAttack = new List<Creature>();
    private List<Creature> creaturesRangeAttack = new List<Creature>();
    #endregion Fields...


    /// <summary>
    /// Resets the mode flags, every target except the creatures, and the NPC and squad job lists.
    /// Npc, Animal, Creatures, StatusControllerItem and the animal list keep their values. When
    /// isClose is true the panel is also hidden; the ReInit methods pass true and then show the
    /// panel again themselves.
    /// </summary>
    public void Clear(bool isClose)
    {
        IsActiveNpc = false;
        IsActiveAnimal = false;
        IsActiveSquad = false;
        TerrainBlock = null;
        StatusController = null;
        BuildComponent = null;
        ItemContainer = null;
        BuildComponentPre = null;
        TerrainTree = null;
        NpcJobSelectInfosNpc.Clear();
        NpcJobSelectInfosSquad.Clear();
        if (isClose)
        {
            MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.SetActive(false);
        }
    }

    /// <summary>
    /// Prepares the panel for one NPC and its clicked targets, then builds the NPC's job list.
    /// Clear must run first so that a container or status controller from an earlier click cannot
    /// leak into the new list.
    /// </summary>
    public void ReInitNpc(Npc npc, TerrainBlock terrainBlock, StatusController statusController, BuildComponent buildComponent, BuildComponentPre buildComponentPre, TerrainTree terrainTree)
    {
        Clear(true);
        IsActiveNpc = true;
        Npc = npc;
        TerrainBlock = terrainBlock;
        StatusController = statusController;
        BuildComponent = buildComponent;
        BuildComponentPre = buildComponentPre;
        TerrainTree = terrainTree;

        // The container is looked up here only so that it can supply a status controller below.
        // UpdateJobsNpc clears it and looks it up again by itself.
        if (TerrainBlock != null)
        {
            ItemContainer = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(TerrainBlock);
        }
        // A status controller passed by the caller always takes priority. Only when none is given
        // does the container provide one, through the object that its item unit references.
        // ItemSlot and ItemUnit are read without null checks, so any container found here needs
        // both.
        if (StatusController == null && ItemContainer != null)
        {
            StatusController = Creature.TryGetStatusControllerOfCreature(ItemContainer.ItemSlot.ItemUnit.ReferencedObject);
        }

        // The panel is shown and given the NPC's face before the empty check below. A click with
        // no usable target therefore opens the panel, and Clear(true) then hides it again.
        MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.SetActive(true);
        MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UINpcFaceSetPanelScript.ReInitFromCreature(Npc, false);

        // Only a block, a status controller or a build component counts as a target here. If all
        // three are null the selection is dropped, even when TerrainTree or BuildComponentPre is
        // set.
        if (TerrainBlock == null && StatusController == null && BuildComponent == null)
        {
            Clear(true);
            return;
        }
        // The search flag stays true only while the NPC list is built. UpdateJobsNpc passes it on
        // to CreateJobSelectInfosDirect, and the job builders it calls can read it. If
        // UpdateJobsNpc throws, the reset on the next line is skipped.
        NpcJobManager.IS_PLAYER_COMMAND_JOB_SEARCH = true;
        UpdateJobsNpc();
        NpcJobManager.IS_PLAYER_COMMAND_JOB_SEARCH = false;
    }

    /// <summary>
    /// Runs the same steps as ReInitNpc for a single animal and ends in UpdateJobsAnimal. The same
    /// empty-target rule applies, and the search flag is set and reset around the update in the
    /// same way.
    /// </summary>
    public void ReInitAnimal(Animal animal, TerrainBlock terrainBlock, StatusController statusController, BuildComponent buildComponent, BuildComponentPre buildComponentPre, TerrainTree terrainTree)
    {
        Clear(true);
        IsActiveAnimal = true;
        Animal = animal;
        TerrainBlock = terrainBlock;
        StatusController = statusController;
        BuildComponent = buildComponent;
        BuildComponentPre = buildComponentPre;
        TerrainTree = terrainTree;

        if (TerrainBlock != null)
        {
            ItemContainer = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(TerrainBlock);
        }
        if (StatusController == null && ItemContainer != null)
        {
            StatusController = Creature.TryGetStatusControllerOfCreature(ItemContainer.ItemSlot.ItemUnit.ReferencedObject);
        }

        MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.SetActive(true);
        // The face panel shows the animal. This step comes before the empty check, just as in the
        // NPC version.
        MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UINpcFaceSetPanelScript.ReInitFromCreature(Animal, false);

        if (TerrainBlock == null && StatusController == null && BuildComponent == null)
        {
            Clear(true);
            return;
        }
        NpcJobManager.IS_PLAYER_COMMAND_JOB_SEARCH = true;
        UpdateJobsAnimal();
        NpcJobManager.IS_PLAYER_COMMAND_JOB_SEARCH = false;
    }

    /// <summary>
    /// Runs the same steps for a group of creatures and ends in UpdateJobsSquad. Unlike the
    /// single-creature versions it does not refresh the face panel. It stores the caller's list by
    /// reference, so a list that is later cleared by its owner leaves the squad empty.
    /// </summary>
    public void ReInitSquad(List<Creature> creatures, TerrainBlock terrainBlock, StatusController statusController, BuildComponent buildComponent, BuildComponentPre buildComponentPre, TerrainTree terrainTree)
    {
        Clear(true);
        IsActiveSquad = true;
        Creatures = creatures;
        TerrainBlock = terrainBlock;
        StatusController = statusController;
        BuildComponent = buildComponent;
        BuildComponentPre = buildComponentPre;
        TerrainTree = terrainTree;

        if (TerrainBlock != null)
        {
            ItemContainer = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(TerrainBlock);
        }
        if (StatusController == null && ItemContainer != null)
        {
            StatusController = Creature.TryGetStatusControllerOfCreature(ItemContainer.ItemSlot.ItemUnit.ReferencedObject);
        }

        MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.SetActive(true);

        // The empty-target rule is the same as for single creatures: a tree or an unfinished
        // component on its own does not keep the panel open.
        if (TerrainBlock == null && StatusController == null && BuildComponent == null)
        {
            Clear(true);
            return;
        }
        NpcJobManager.IS_PLAYER_COMMAND_JOB_SEARCH = true;
        UpdateJobsSquad();
        NpcJobManager.IS_PLAYER_COMMAND_JOB_SEARCH = false;
    }


    /// <summary>
    /// Builds groups of jobs that each apply to the whole squad at once. Members in combat get a
    /// watch move on TerrainBlock and, against StatusController, a ranged group and two melee
    /// groups. Members out of combat get a plain move order on TerrainBlock. A group is offered
    /// only if the main info built for it is not null.
    /// </summary>
    public void UpdateJobsSquad()
    {
        // The list is cleared before the guards. The two early returns then skip
        // UpdateFromJobInfosSquad, so the panel is not sent the emptied list.
        NpcJobSelectInfosSquad.Clear();
        if (IsActiveSquad == false)
        {
            return;
        }
        if (Creatures.Count == 0)
        {
            return;
        }

        // Reused for each animal's command infos. Each factory call replaces it with a new list,
        // so nothing carries over from one animal to the next.
        List<JobSelectInfo> jobInfos = new List<JobSelectInfo>();
        // All three visualizers are hidden first. Only the block branches show the block
        // visualizer again, and this method never turns the combat range visualizers back on.
        MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.gameObject.SetActive(false);
        MainManager.VisualisationManager.VizualizerCombatRange.SetVisible(false);
        MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.SetVisible(false);

        // The working lists are reset here rather than in Clear, because they matter only while
        // this method runs.
        creaturesNormalMode.Clear();
        creaturesCombatMode.Clear();
        creaturesMeleeAttack.Clear();
        creaturesRangeAttack.Clear();
        // StartSquadJobSearch with IS_SEARCH_SQUAD true is paired with StopSquadJobSearch and
        // false at the end. Both early returns come before the start, so no return inside this
        // method leaves the squad search open.
        AISquadManager.StartSquadJobSearch();

        AISquadManager.IS_SEARCH_SQUAD = true;
        foreach (Creature creature in Creatures)
        {
            // Creatures that fail AICF_IsJobSearchValid go into none of the four lists, so they
            // get no entry in any group.
            if (AICF.AICF_IsJobSearchValid(creature) == false)
            {
                continue;
            }
            // Example split: a rifle NPC in combat goes into the combat, melee and range lists; a
            // knife NPC in combat goes into combat and melee only; an NPC not in combat goes into
            // normal only.
            if (creature.LinkedCreatureCombatController.IsInCombatState)
            {
                creaturesCombatMode.Add(creature);
                creaturesMeleeAttack.Add(creature);
                if (creature.LinkedCreatureCombatController.IsRangeAttack())
                {
                    creaturesRangeAttack.Add(creature);
                }
            }
            else
            {
                creaturesNormalMode.Add(creature);
            }
        }

        // Combat groups are built only when at least one valid member is in combat. The block part
        // and the status controller part are separate ifs, so one click can add groups from both.
        if (creaturesCombatMode.Count != 0)
        {
            if (TerrainBlock != null)
            {
                MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainBlock));
                MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.transform.position = TF.GetTerrainBlockGlobalMiddlePosition(TerrainBlock); ;
                MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.gameObject.SetActive(true);

                JobSelectInfoSquad jobSelectInfosSquad = new JobSelectInfoSquad();
                // Asks for destination blocks around the clicked block, twice as many as the squad
                // has members, counting invalid members too. For example, four members ask for up
                // to eight blocks, so each member can get its own spot.
                List<TerrainBlock> terrainBlocks = AISquadManager.SearchTerrainBlockAroundBlock(TerrainBlock, uint.MaxValue, 10, Creatures.Count * 2);
                // The index moves forward only when a member's job turns out valid, so a member
                // that cannot use a block does not use it up. Example with blocks A, B and C: NPC1
                // is valid and takes A; NPC2 tries B, is invalid and leaves the index at 1; NPC3
                // then also gets B. Once the index passes the end of the list, members are given a
                // null block.
                int terrainBlocksIndex = 0;
                foreach (Creature creature in creaturesCombatMode)
                {
                    if (creature is Npc)
                    {
                        Npc npc = creature as Npc;
                        TerrainBlock terrainBlock = terrainBlocksIndex < terrainBlocks.Count ? terrainBlocks[terrainBlocksIndex] : null;
                        // Members in combat get a WATCH move rather than the PLAYERCOMMAND move
                        // given to members out of combat.
                        JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfo(npc, terrainBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 0, -1, -1, false);
                        // The info is added even when it is invalid. SelectJobSquad later reads
                        // creatures and infos at the same index and skips the invalid ones there.
                        jobSelectInfosSquad.AddJobSelectInfo(npc, jobSelectInfo);
                        if (jobSelectInfo.IsInvalid() == false)
                        {
                            terrainBlocksIndex++;
                        }
                    }                    
                    if (creature is Animal)
                    {
                        Animal animal = creature as Animal;
                        TerrainBlock terrainBlock = terrainBlocksIndex < terrainBlocks.Count ? terrainBlocks[terrainBlocksIndex] : null;
                        // One animal can yield several command infos for the same block. Only
                        // those whose NTS carries trust action COMMAND_NORMAL or
                        // COMMAND_NORMAL_JUMP join the group, and each valid one moves the block
                        // index on. An animal with both kinds therefore uses up two blocks.
                        jobInfos = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimalCommands(animal, terrainBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.ANIMALCOMMAND, 0, -1, -1);
                        foreach (JobSelectInfo jobSelectInfo in jobInfos)
                        {
                            AITameManager.TRUST_ACTION_TYPE trustActionType = AITameManager.TRUST_ACTION_TYPE.NULL;
                            // If NTS is null the type stays NULL, which matches neither filter, so
                            // the info is dropped. The cast expects the NTS of a move info to be
                            // NTS_CreatureJobGoToTerrainBlockInit.
                            if(jobSelectInfo.NTS != null)
                            {
                                trustActionType = (AITameManager.TRUST_ACTION_TYPE)((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS).TrustActionType;
                            }
                            if (trustActionType == AITameManager.TRUST_ACTION_TYPE.COMMAND_NORMAL)
                            {
                                jobSelectInfosSquad.AddJobSelectInfo(animal, jobSelectInfo);
                                if (jobSelectInfo.IsInvalid() == false)
                                {
                                    terrainBlocksIndex++;
                                }
                            }
                            if (trustActionType == AITameManager.TRUST_ACTION_TYPE.COMMAND_NORMAL_JUMP)
                            {
                                jobSelectInfosSquad.AddJobSelectInfo(animal, jobSelectInfo);
                                if (jobSelectInfo.IsInvalid() == false)
                                {
                                    terrainBlocksIndex++;
                                }
                            }
                        }
                    }
                }
                // The group's main entry is built from the members collected above. A group whose
                // main entry is null is not offered, even if it has members.
                jobSelectInfosSquad.JobSelectInfoMain = CreatureJobGoToTerrainBlock.CreateJobSelectInfoSquadKeepWatch(jobSelectInfosSquad);
                if (jobSelectInfosSquad.IsNull() == false)
                {
                    AddNpcJobSelectInfoSquad(jobSelectInfosSquad);
                }
            }


            // Attack groups need a target status controller. The panel is moved to the target's
            // aim point, and this move comes after any move made in the block part above.
            if (StatusController != null)
            {
                MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(StatusController.GetAimMiddlePosition());

                // Only members in the range list are asked for ranged jobs, so a squad with no
                // ranged attacker builds an empty group here.
                JobSelectInfoSquad jobSelectInfosSquadRange = new JobSelectInfoSquad();
                foreach (Creature creature in creaturesRangeAttack)
                {
                    if (creature is Npc)
                    {
                        Npc npc = creature as Npc;
                        // The last argument is false here, while UpdateJobsNpc passes true for its
                        // own ranged entries.
                        JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfo(npc, StatusController, -1, false);
                        jobSelectInfosSquadRange.AddJobSelectInfo(npc, jobSelectInfo);
                    }                    
                    if (creature is Animal)
                    {
                        Animal animal = creature as Animal;
                        jobInfos = NpcJobCombatRange.CreateJobSelectInfoAnimalCommands(animal, StatusController, -1);
                        // Ranged animal commands are kept only when their NTS trust action is
                        // COMMAND_ATTACK_RANGE; the NTS is cast to NTS_NpcJobCombatRangeInit.
                        foreach (JobSelectInfo jobSelectInfo in jobInfos)
                        {
                            AITameManager.TRUST_ACTION_TYPE trustActionType = AITameManager.TRUST_ACTION_TYPE.NULL;
                            if (jobSelectInfo.NTS != null)
                            {
                                trustActionType = (AITameManager.TRUST_ACTION_TYPE)((NTS_NpcJobCombatRangeInit)jobSelectInfo.NTS).TrustActionType;
                            }
                            if (trustActionType == AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_RANGE)
                            {
                                jobSelectInfosSquadRange.AddJobSelectInfo(animal, jobSelectInfo);
                            }
                        }
                    }
                }
                jobSelectInfosSquadRange.JobSelectInfoMain = NpcJobCombatRange.CreateJobSelectInfoSquad(jobSelectInfosSquadRange);
                if (jobSelectInfosSquadRange.IsNull() == false)
                {
                    AddNpcJobSelectInfoSquad(jobSelectInfosSquadRange);
                }

                // There are two melee groups. The first takes every member in combat; the second
                // takes only those not in the range list. Example with a rifle NPC and a knife
                // NPC: the first group holds both, the second holds only the knife NPC.
                JobSelectInfoSquad jobSelectInfosSquadMelee = new JobSelectInfoSquad();
                JobSelectInfoSquad jobSelectInfosSquadMeleeNR = new JobSelectInfoSquad();
                foreach (Creature creature in creaturesMeleeAttack)
                {
                    if (creature is Npc)
                    {
                        Npc npc = creature as Npc;
                        JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfo(npc, StatusController, CreatureJobCombatMelee.JOB_TYPE.NORMAL, -1, false);
                        // The same info object is added to both groups, so both groups share a
                        // single instance for that member.
                        if (creaturesRangeAttack.Contains(npc))
                        {
                            jobSelectInfosSquadMelee.AddJobSelectInfo(npc, jobSelectInfo);
                        }
                        else
                        {
                            jobSelectInfosSquadMelee.AddJobSelectInfo(npc, jobSelectInfo);
                            jobSelectInfosSquadMeleeNR.AddJobSelectInfo(npc, jobSelectInfo);
                        }
                    }
                    if (creature is Animal)
                    {
                        Animal animal = creature as Animal;
                        jobInfos = CreatureJobCombatMelee.CreateJobSelectInfoAnimalCommands(animal, StatusController, -1);
                        foreach (JobSelectInfo jobSelectInfo in jobInfos)
                        {
                            // Melee animal commands are kept only when their NTS trust action is
                            // COMMAND_ATTACK_MELEE, and they are split by the range list in the
                            // same way as NPCs.
                            AITameManager.TRUST_ACTION_TYPE trustActionType = AITameManager.TRUST_ACTION_TYPE.NULL;
                            if (jobSelectInfo.NTS != null)
                            {
                                trustActionType = (AITameManager.TRUST_ACTION_TYPE)((NTS_CreatureJobCombatMeleeInit)jobSelectInfo.NTS).TrustActionType;
                            }
                            if (trustActionType == AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_MELEE)
                            {
                                if (creaturesRangeAttack.Contains(animal))
                                {
                                    jobSelectInfosSquadMelee.AddJobSelectInfo(animal, jobSelectInfo);
                                }
                                else
                                {
                                    jobSelectInfosSquadMelee.AddJobSelectInfo(animal, jobSelectInfo);
                                    jobSelectInfosSquadMeleeNR.AddJobSelectInfo(animal, jobSelectInfo);
                                }
                            }
                        }
                    }
                }
                // Each melee group gets its main entry from its own factory,
                // CreateJobSelectInfoSquad or CreateJobSelectInfoSquadNR.
                jobSelectInfosSquadMelee.JobSelectInfoMain = CreatureJobCombatMelee.CreateJobSelectInfoSquad(jobSelectInfosSquadMelee);
                jobSelectInfosSquadMeleeNR.JobSelectInfoMain = CreatureJobCombatMelee.CreateJobSelectInfoSquadNR(jobSelectInfosSquadMeleeNR);

                // Groups are added in this order: block watch, ranged, melee, melee limited to
                // non-ranged members. Their Index values follow that order, counting only the
                // groups that were kept.
                if (jobSelectInfosSquadMelee.IsNull() == false)
                {
                    AddNpcJobSelectInfoSquad(jobSelectInfosSquadMelee);
                }
                if (jobSelectInfosSquadMeleeNR.IsNull() == false)
                {
                    AddNpcJobSelectInfoSquad(jobSelectInfosSquadMeleeNR);
                }

            }
        }

        // Members out of combat get orders only when a block is clicked. If only a status
        // controller is set they add no group.
        if (creaturesNormalMode.Count != 0 && TerrainBlock != null)
        {
            MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainBlock));
            MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.transform.position = TF.GetTerrainBlockGlobalMiddlePosition(TerrainBlock); ;
            MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.gameObject.SetActive(true);


            JobSelectInfoSquad jobSelectInfosSquad = new JobSelectInfoSquad();
            // This is a new search, and its index starts again at 0, separate from the combat
            // part. Members in combat and members out of combat can therefore be given the same
            // blocks.
            List<TerrainBlock> terrainBlocks = AISquadManager.SearchTerrainBlockAroundBlock(TerrainBlock, uint.MaxValue, 10, Creatures.Count * 2);
            int terrainBlocksIndex = 0;
            foreach (Creature creature in creaturesNormalMode)
            {
                if (creature is Npc)
                {
                    Npc npc = creature as Npc;
                    TerrainBlock terrainBlock = terrainBlocksIndex < terrainBlocks.Count ? terrainBlocks[terrainBlocksIndex] : null;
                    // PLAYERCOMMAND with WAITTIME_GOTOBLOCK, the same move UpdateJobsNpc offers a
                    // peaceful NPC.
                    JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfo(npc, terrainBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.PLAYERCOMMAND, 0, CreatureJobGoToTerrainBlock.WAITTIME_GOTOBLOCK, -1, false);
                    jobSelectInfosSquad.AddJobSelectInfo(npc, jobSelectInfo);
                    if (jobSelectInfo.IsInvalid() == false)
                    {
                        terrainBlocksIndex++;
                    }
                }
                if (creature is Animal)
                {
                    Animal animal = creature as Animal;
                    TerrainBlock terrainBlock = terrainBlocksIndex < terrainBlocks.Count ? terrainBlocks[terrainBlocksIndex] : null;
                    // Here the animal commands get 60 in the argument where the combat part passes
                    // -1, the same split UpdateJobsAnimal makes by combat state.
                    jobInfos = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimalCommands(animal, terrainBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.ANIMALCOMMAND, 0, 60, -1);
                    foreach (JobSelectInfo jobSelectInfo in jobInfos)
                    {
                        AITameManager.TRUST_ACTION_TYPE trustActionType = AITameManager.TRUST_ACTION_TYPE.NULL;
                        if (jobSelectInfo.NTS != null)
                        {
                            trustActionType = (AITameManager.TRUST_ACTION_TYPE)((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS).TrustActionType;
                        }
                        if (trustActionType == AITameManager.TRUST_ACTION_TYPE.COMMAND_NORMAL)
                        {
                            jobSelectInfosSquad.AddJobSelectInfo(animal, jobSelectInfo);
                            if (jobSelectInfo.IsInvalid() == false)
                            {
                                terrainBlocksIndex++;
                            }
                        }
                        // Out of combat, jump commands are kept only for animals whose IsStatic()
                        // is true. The combat part keeps them for any animal.
                        if (animal.IsStatic() && trustActionType == AITameManager.TRUST_ACTION_TYPE.COMMAND_NORMAL_JUMP)
                        {
                            jobSelectInfosSquad.AddJobSelectInfo(animal, jobSelectInfo);
                            if (jobSelectInfo.IsInvalid() == false)
                            {
                                terrainBlocksIndex++;
                            }
                        }
                    }
                }
            }
            jobSelectInfosSquad.JobSelectInfoMain = CreatureJobGoToTerrainBlock.CreateJobSelectInfoSquadNormal(jobSelectInfosSquad);
            if (jobSelectInfosSquad.IsNull() == false)
            {
                AddNpcJobSelectInfoSquad(jobSelectInfosSquad);
            }
        }

        // Ends the squad search started above. The panel then gets every group collected in either
        // mode.
        AISquadManager.StopSquadJobSearch();
        AISquadManager.IS_SEARCH_SQUAD = false;

        MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdateFromJobInfosSquad(NpcJobSelectInfosSquad);
    }

    /// <summary>
    /// Appends a group and sets its Index to its position in the list, so the index the panel
    /// reports back can go straight to SelectJobSquad. With two groups already stored, the next one
    /// gets Index 2.
    /// </summary>
    private void AddNpcJobSelectInfoSquad(JobSelectInfoSquad jobSelectInfosSquad)
    {
        jobSelectInfosSquad.Index = NpcJobSelectInfosSquad.Count;
        NpcJobSelectInfosSquad.Add(jobSelectInfosSquad);
    }

    /// <summary>
    /// Dispatches the chosen group's job to each member in turn. index must lie within
    /// NpcJobSelectInfosSquad, otherwise the List indexer throws. Creatures and JobSelectInfos are
    /// read at the same position i.
    /// </summary>
    public void SelectJobSquad(int index, bool isClose)
    {
        JobSelectInfoSquad jobSelectInfosSquad = NpcJobSelectInfosSquad[index];
        for (int i = 0; i < jobSelectInfosSquad.Creatures.Count; i++)
        {
            if (jobSelectInfosSquad.Creatures[i] is Npc)
            {
                Npc npc = jobSelectInfosSquad.Creatures[i] as Npc;
                // A member whose job controller reports IsWFSV() gets nothing, but the other
                // members of the group are still dispatched.
                if (npc.NpcJobController.IsWFSV())
                {
                    continue;
                }
                // Invalid infos were kept in the group so that positions line up; they are skipped
                // here and nothing is sent for them.
                if(jobSelectInfosSquad.JobSelectInfos[i].IsInvalid())
                {
                    continue;
                }
                SelectNpcJob(jobSelectInfosSquad.JobSelectInfos[i]);
            }
            else if (jobSelectInfosSquad.Creatures[i] is Animal)
            {
                Animal animal = jobSelectInfosSquad.Creatures[i] as Animal;
                if (animal.AnimalJobController.IsWFSV())
                {
                    continue;
                }
                if (jobSelectInfosSquad.JobSelectInfos[i].IsInvalid())
                {
                    continue;
                }
                SelectNpcJob(jobSelectInfosSquad.JobSelectInfos[i]);
            }
        }

        // With isClose false, the groups stay in place so the player can pick another one. With
        // true, Clear(true) also hides the panel.
        if (isClose)
        {
            Clear(isClose);
        }
    }

    /// <summary>
    /// Builds the single-animal list: move commands for a block, ranged and melee attack commands
    /// and an eat-corpse command for a status controller, and feeder jobs for a build component.
    /// Entries are added in that order, and only those whose IsNull is false, except the feeder
    /// entries, which are added without that check.
    /// </summary>
    public void UpdateJobsAnimal()
    {
        // The list is cleared before the guard, so an inactive animal ends up with an empty list,
        // and the panel is not updated on that return.
        NpcJobSelectInfosAnimal.Clear();
        if (IsActiveAnimal == false)
        {
            return;
        }
        MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.gameObject.SetActive(false);
        MainManager.VisualisationManager.VizualizerCombatRange.SetVisible(false);
        MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.SetVisible(false);

        // The container is cleared and never looked up again in this method. A status controller
        // that ReInitAnimal took from it stays in StatusController.
        ItemContainer = null;
        if (Animal == null)
        {
            return;
        }
        if (IsActiveAnimal == false)
        {
            return;
        }
        if (TerrainBlock != null)
        {
            MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainBlock));

            // The fifth argument is -1 while the animal is in combat and 60 otherwise, the same
            // values the squad paths use.
            List<JobSelectInfo> jobInfos = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimalCommands(Animal, TerrainBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.ANIMALCOMMAND, 0, Animal.LinkedCreatureCombatController.IsInCombatState ? -1 : 60, -1);
            foreach(JobSelectInfo jobSelectInfo in jobInfos)
            {
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosAnimal.Add(jobSelectInfo);
                }
            }
        }
        if (StatusController != null)
        {
            // The panel is moved to the target's aim point. If a build component is also set, it
            // is moved again further below.
            MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(StatusController.GetAimMiddlePosition());

            {
                List<JobSelectInfo> jobInfos = NpcJobCombatRange.CreateJobSelectInfoAnimalCommands(Animal, StatusController, -1);
                foreach(JobSelectInfo jobSelectInfo in jobInfos)
                {
                    if (jobSelectInfo.IsNull == false)
                    {
                        // The combat range visualizer, hidden at the top, is shown as soon as any
                        // ranged command is not null, and stays hidden if there are none.
                        MainManager.VisualisationManager.VizualizerCombatRange.SetVisible(true);
                        NpcJobSelectInfosAnimal.Add(jobSelectInfo);
                    }
                }
            }

            {
                List<JobSelectInfo> jobInfos = CreatureJobCombatMelee.CreateJobSelectInfoAnimalCommands(Animal, StatusController, -1);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosAnimal.Add(jobSelectInfo);
                    }
                }
            }
 

            // Offers the eat-corpse command for the clicked target. It is added after the attack
            // commands, so it appears after them in the list.
            JobSelectInfo jobSelectInfoMark = CreatureJobConsume.SearchJobEatCorpseAnimalCommand(Animal, StatusController, AITameManager.TRUST_ACTION_TYPE.EAT_CORPSE);
            if (jobSelectInfoMark.IsNull == false)
            {
                NpcJobSelectInfosAnimal.Add(jobSelectInfoMark);
            }
        }
        if (BuildComponent != null)
        {
            // The panel moves to the component's job select point, which is the last position set
            // when this branch runs.
            MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(BuildingManager.GetPointOfBuildComponent(BuildComponent, BuildComponent.ItemBuildComponent.PSIBuildGeneral.PositionJobSelect));

            {
                // Feeder entries for the animal are added as returned, without the IsNull filter
                // used for the other entries.
                List<JobSelectInfo> jobInfos = CreatureJobConsume.SearchCreatureJobFeeder(Animal, BuildComponent);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    NpcJobSelectInfosAnimal.Add(jobSelectInfo);
                }
            }

        }
        // Hands the finished list to the panel. Every return above this line skips this call.
        MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdateFromJobInfos(NpcJobSelectInfosAnimal);
    }

    /// <summary>
    /// Builds the single-NPC list in one of three modes, chosen by combat state in this order. In
    /// melee combat there is a single move entry; in combat state there are tactical, medical,
    /// equipment and building-use jobs; otherwise the full set is built for every kind of target
    /// present. Each mode ends by handing NpcJobSelectInfosNpc to the panel.
    /// </summary>
    public void UpdateJobsNpc()
    {
        NpcJobSelectInfosNpc.Clear();
        MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.gameObject.SetActive(false);
        MainManager.VisualisationManager.VizualizerCombatRange.SetVisible(false);
        MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.SetVisible(false);
        // The flight path flag, the container and the item status controller are reset so that
        // values derived on a previous call cannot reach this list.
        IS_VIS_COMBAT_FLIGHT_PATH = false;

        ItemContainer = null;
        StatusControllerItem = null;
        // Both guards return before the panel update, so the panel receives no list in those
        // cases.
        if (Npc == null)
        {
            return;
        }
        if (IsActiveNpc == false)
        {
            return;
        }
        // In melee combat only the block is looked at; status controllers, components and trees
        // add nothing, and the method returns at the end of this branch.
        if (Npc.CreatureCombatController.IsInMeleeCombat)
        {
            if (TerrainBlock != null)
            {
                ItemContainer = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(TerrainBlock);

                MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainBlock));

                MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.transform.position = TF.GetTerrainBlockGlobalMiddlePosition(TerrainBlock); ;
                MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.gameObject.SetActive(true);
                // One move type is picked by priority: FLEE when the combat target is a
                // CreatureStatusController, else WATCH when in combat state, else NORMAL. At most
                // one move entry is added.
                if (Npc.CreatureCombatController.StatusControllerTarget is CreatureStatusController)
                {
                    JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfo(Npc, TerrainBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.FLEE, 0, CreatureJobGoToTerrainBlock.WAITTIME_GOTOBLOCK, -1, false);
                    if(jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
                else if (Npc.CreatureCombatController.IsInCombatState)
                {
                    JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfo(Npc, TerrainBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 0, CreatureJobGoToTerrainBlock.WAITTIME_GOTOBLOCK, -1, false);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
                else
                {
                    JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfo(Npc, TerrainBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL, 0, CreatureJobGoToTerrainBlock.WAITTIME_GOTOBLOCK, -1, false);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }

            }
            MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdateFromJobInfos(NpcJobSelectInfosNpc);

            return;
        }


        // Combat state that is not melee. This branch also returns at its end, so the peaceful
        // jobs below are never offered during combat.
        if (Npc.CreatureCombatController.IsInCombatState)
        {

            if (TerrainBlock != null)
            {
                // A container on the block becomes a ranged target only if its status controller
                // is marked as a combat object.
                ItemContainer = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(TerrainBlock);
                if (ItemContainer != null)
                {
                    if (ItemContainer.ItemContainerStatusController.IsCombatObject)
                    {
                        StatusControllerItem = ItemContainer.ItemContainerStatusController;
                    }
                }

                MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainBlock));

                MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.transform.position = TF.GetTerrainBlockGlobalMiddlePosition(TerrainBlock); ;
                MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.gameObject.SetActive(true);

                {
                    // The combat move is WATCH with -1 where the peaceful move passes
                    // WAITTIME_GOTOBLOCK.
                    JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfo(Npc, TerrainBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 0, -1, -1, false);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
            }


            if (StatusControllerItem != null)
            {
                {
                    // Ranged entry against the container's own status controller. When it is not
                    // null, the combat range visualizer is shown, and the flight path visualizer
                    // too if IS_VIS_COMBAT_FLIGHT_PATH is set.
                    JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfo(Npc, StatusControllerItem, -1, true);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                    if (jobSelectInfo.IsNull == false)
                    {
                        MainManager.VisualisationManager.VizualizerCombatRange.SetVisible(true);
                    }
                    if (jobSelectInfo.IsNull == false)
                    {
                        if (IS_VIS_COMBAT_FLIGHT_PATH)
                        {
                            MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.SetVisible(true);
                        }
                    }
                }
            }


            // Jobs against the clicked status controller in combat: logistics entries, melee
            // TRY_IMPRISON_AGAIN, ranged, normal melee, then radiation and default medication,
            // added in that order.
            if (StatusController != null)
            {
                MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(StatusController.GetAimMiddlePosition());

                #region Logistics_Combat
                {
                    // Logistics entries are added as returned, without the IsNull filter.
                    List<JobSelectInfo> jobInfos = NpcJobTransportItemToBuildComponent.CreateJobSelectInfosCombat(Npc, StatusController);
                    foreach (JobSelectInfo jobSelectInfo in jobInfos)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
                #endregion Logistics_Combat
                {
                    JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfo(Npc, StatusController, CreatureJobCombatMelee.JOB_TYPE.TRY_IMPRISON_AGAIN, -1, false);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
                {
                    // Same visualizer rule as the container's ranged entry: range shown once this
                    // entry exists, flight path only if the flag is set.
                    JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfo(Npc, StatusController, -1, true);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                    if (jobSelectInfo.IsNull == false)
                    {
                        MainManager.VisualisationManager.VizualizerCombatRange.SetVisible(true);
                    }
                    if (jobSelectInfo.IsNull == false)
                    {
                        if (IS_VIS_COMBAT_FLIGHT_PATH)
                        {
                            MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.SetVisible(true);
                        }
                    }
                }
                {
                    JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfo(Npc, StatusController, CreatureJobCombatMelee.JOB_TYPE.NORMAL, -1, true);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
                {
                    List<JobSelectInfo> jobInfos = NpcJobMedicate.CreateJobSelectInfoStatusControllerFromUI(Npc, StatusController, NpcJobMedicate.MEDICATE_TYPE.RADIATION);
                    foreach (JobSelectInfo jobSelectInfo in jobInfos)
                    {
                        if (jobSelectInfo.IsNull == false)
                        {
                            NpcJobSelectInfosNpc.Add(jobSelectInfo);
                        }
                    }
                }
                {

                    List<JobSelectInfo> jobInfos = NpcJobMedicate.CreateJobSelectInfoStatusControllerFromUI(Npc, StatusController, NpcJobMedicate.MEDICATE_TYPE.DEFAULT);
                    foreach (JobSelectInfo jobSelectInfo in jobInfos)
                    {
                        if (jobSelectInfo.IsNull == false)
                        {
                            NpcJobSelectInfosNpc.Add(jobSelectInfo);
                        }
                    }
                }
            }

            // Item jobs still open in combat: radiation and default medication, equip, and unequip
            // body armor.
            if (ItemContainer != null)
            {
                {
                    JobSelectInfo jobSelectInfo = NpcJobMedicate.CreateJobSelectInfo(Npc, ItemContainer, NpcJobMedicate.MEDICATE_TYPE.RADIATION);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
                {
                    JobSelectInfo jobSelectInfo = NpcJobMedicate.CreateJobSelectInfo(Npc, ItemContainer, NpcJobMedicate.MEDICATE_TYPE.DEFAULT);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
                {
                    JobSelectInfo jobSelectInfo = NpcJobEquip.CreateJobSelectInfo(Npc, ItemContainer, false);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
                {
                    JobSelectInfo jobSelectInfo = NpcJobEquip.CreateJobSelectInfoUnequipBodyArmor(Npc, ItemContainer);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
            }

            // Building jobs still open in combat: equip server, loot server and artillery use.
            // Only entries that are not null are kept.
            if (BuildComponent != null)
            {
                {
                    List<JobSelectInfo> jobInfos = NpcJobBuildComponentAction.CreateJobSelectInfosEquipServer(Npc, BuildComponent);
                    foreach (JobSelectInfo jobSelectInfo in jobInfos)
                    {
                        if (jobSelectInfo.IsNull == false)
                        {
                            NpcJobSelectInfosNpc.Add(jobSelectInfo);
                        }
                    }
                }
                {
                    List<JobSelectInfo> jobInfos = NpcJobBuildComponentAction.CreateJobSelectInfosLootServer(Npc, BuildComponent);
                    foreach (JobSelectInfo jobSelectInfo in jobInfos)
                    {
                        if (jobSelectInfo.IsNull == false)
                        {
                            NpcJobSelectInfosNpc.Add(jobSelectInfo);
                        }
                    }
                }

                // Here the component is passed to CreateJobSelectInfoUse without the
                // BuildComponentArtillery type test used in the peaceful branch.
                MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(BuildingManager.GetPointOfBuildComponent(BuildComponent, BuildComponent.ItemBuildComponent.PSIBuildGeneral.PositionJobSelect));
                {
                    JobSelectInfo jobSelectInfo = NpcJobUseArtillery.CreateJobSelectInfoUse(Npc, BuildComponent);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
            }


            // In combat an unfinished component only moves the panel; it adds no job.
            if (BuildComponentPre != null)
            {
                MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(BuildingManager.GetPointOfBuildComponentPre(BuildComponentPre, BuildComponentPre.ItemBuildComponent.PSIBuildGeneral.PositionJobSelect));
            }

            MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdateFromJobInfos(NpcJobSelectInfosNpc);
            return;
        }



        // Peaceful mode. The container is looked up again from the block; with no block it stays
        // null from the reset above, and the container jobs at the end are skipped.
        if (TerrainBlock != null)
        {
            ItemContainer = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(TerrainBlock);

            MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainBlock));
            MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.transform.position = TF.GetTerrainBlockGlobalMiddlePosition(TerrainBlock);
            MainManager.VisualisationManager.VisualizerTerrainBlockNpcJob.gameObject.SetActive(true);
            {
                // Plain move entry to the clicked block using PLAYERCOMMAND and
                // WAITTIME_GOTOBLOCK.
                JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfo(Npc, TerrainBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.PLAYERCOMMAND, 0, CreatureJobGoToTerrainBlock.WAITTIME_GOTOBLOCK, -1, false);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }

            {
                // Block actions get the clicked BuildComponent, which may be null, with true as
                // the last argument. The tree call below passes null and false. Both result lists
                // are added without the IsNull filter.
                List<JobSelectInfo> jobInfos = NpcJobBuildComponentAction.CreateJobSelectInfos(Npc, TerrainBlock, BuildComponent, true);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }

            {
                JobSelectInfo jobSelectInfo = NpcJobTerrainPlantPrepare.CreateJobSelectInfo(Npc, TerrainBlock);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobTerrainPlantHarvest.CreateJobSelectInfo(Npc, TerrainBlock);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
        }

        // A tree adds its actions without moving the panel or the visualizer.
        if (TerrainTree != null)
        {
            List<JobSelectInfo> jobInfos = NpcJobBuildComponentAction.CreateJobSelectInfos(Npc, TerrainTree, null, false);
            foreach (JobSelectInfo jobSelectInfo in jobInfos)
            {
                NpcJobSelectInfosNpc.Add(jobSelectInfo);
            }
        }

        // Jobs against a status controller, in order: interaction and relationship entries,
        // prisoner entries, petting, taming food, medication, feeding the immobilized, ranged and
        // melee hunting, transport, mining, and executing prisoners.
        if (StatusController != null)
        {
            MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(StatusController.GetAimMiddlePosition());
            {
                JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfo(Npc, StatusController);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoRelationShipPartner(Npc, StatusController);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoRelationShipMarriage(Npc, StatusController);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoRelationShipBreakUp(Npc, StatusController);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                // Prisoner entries are added as returned, without the IsNull filter.
                List<JobSelectInfo> jobInfos = CreatureJobInteract.CreateJobSelectInfosPrisoner(Npc, StatusController);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoPetAnimal(Npc, StatusController);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = CreatureJobConsume.CreateJobSelectInfoAnimalFoodTame(Npc, StatusController, true);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }

            {
                List<JobSelectInfo> jobInfos = NpcJobMedicate.CreateJobSelectInfoStatusControllerFromUI(Npc, StatusController, NpcJobMedicate.MEDICATE_TYPE.RADIATION);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
            }
            {

                List<JobSelectInfo> jobInfos = NpcJobMedicate.CreateJobSelectInfoStatusControllerFromUI(Npc, StatusController, NpcJobMedicate.MEDICATE_TYPE.DEFAULT);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
            }

            {
                JobSelectInfo jobSelectInfo = CreatureJobConsume.CreateJobSelectInfoFeedImmobilized(Npc, StatusController);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                // Ranged hunting is added before melee hunting, and both pass true as the last
                // argument.
                JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfoHunt(Npc, StatusController, true);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoHuntCommand(Npc, StatusController, true);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }

            {
                // Transport entries are added as returned, without the IsNull filter.
                List<JobSelectInfo> jobInfos = NpcJobTransportItemToBuildComponent.CreateJobSelectInfos(Npc, StatusController);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoMineBlocks(Npc, StatusController);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfoHuntExecutePrisoner(Npc, StatusController);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoHuntExecutePrisoner(Npc, StatusController);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
        }

        // Peaceful building jobs. Equip and loot come first, artillery only for matching
        // components, then feeding, staying, science, taming, entertainment, fuel, actions, item
        // transport, cleaning, repair and market entries.
        if (BuildComponent != null)
        {
            MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(BuildingManager.GetPointOfBuildComponent(BuildComponent, BuildComponent.ItemBuildComponent.PSIBuildGeneral.PositionJobSelect));
            {
                List<JobSelectInfo> jobInfos = NpcJobBuildComponentAction.CreateJobSelectInfosEquipServer(Npc, BuildComponent);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
            }
            {
                List<JobSelectInfo> jobInfos = NpcJobBuildComponentAction.CreateJobSelectInfosLootServer(Npc, BuildComponent);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
            }
            // The check uses GetType() with ==, so only components whose exact type is
            // BuildComponentArtillery match; a subclass of it would not.
            if (BuildComponent.GetType() == typeof(BuildComponentArtillery))
            {
                {
                    JobSelectInfo jobSelectInfo = NpcJobUseArtillery.CreateJobSelectInfoUse(Npc, (BuildComponentArtillery)BuildComponent);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
                {
                    JobSelectInfo jobSelectInfo = NpcJobUseArtillery.CreateJobSelectInfoReload(Npc, BuildComponent, false);
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
            }


            {
                List<JobSelectInfo> jobInfos = NpcJobBuildClearItems.CreateNpcJobFeedPrisoner(Npc, BuildComponent);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
            }
            {
                // The hospital bed stay is added before the general stay entry for the same
                // component.
                JobSelectInfo jobSelectInfo = CreatureJobStay.CreateJobSelectInfoHospitalBed(Npc, BuildComponent, true);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = CreatureJobStay.CreateJobSelectInfo(Npc, BuildComponent, true);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobMakeScience.CreateJobSelectInfo(Npc, BuildComponent);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = CreatureJobConsume.CreateJobSelectInfoAnimalFoodTame(Npc, BuildComponent, true);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }


            {
                JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoEntertainment(Npc, BuildComponent, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, true);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }


            {
                // The fuel series covers feeder, animal cage, space program, reactor, radioactive
                // reactor, reactor removal and client entries. Only the client list skips the
                // IsNull filter.
                JobSelectInfo jobSelectInfo = NpcJobTransportFuelToBuildComponent.CreateJobSelectInfoFeeder(Npc, BuildComponent, false);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobTransportFuelToBuildComponent.CreateJobSelectInfoAnimalCage(Npc, BuildComponent, false);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                List<JobSelectInfo> jobInfos = NpcJobTransportFuelToBuildComponent.CreateJobSelectInfosSpaceProgram(Npc, BuildComponent);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    if (jobSelectInfo.IsNull == false)
                    {
                        NpcJobSelectInfosNpc.Add(jobSelectInfo);
                    }
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobTransportFuelToBuildComponent.CreateJobSelectInfoReactor(Npc, BuildComponent, false);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobTransportFuelToBuildComponent.CreateJobSelectInfoReactorRadioactive(Npc, BuildComponent, false);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobTransportFuelToBuildComponent.CreateJobSelectInfoReactorRemove(Npc, BuildComponent);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                List<JobSelectInfo> jobInfos = NpcJobTransportFuelToBuildComponent.CreateJobSelectInfosClient(Npc, BuildComponent, false);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }


            {
                List<JobSelectInfo> jobInfos = NpcJobBuildComponentAction.CreateJobSelectInfos(Npc, BuildComponent, null, true);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }


            {
                List<JobSelectInfo> jobInfos = NpcJobTransportItemToBuildComponentsPre.CreateJobSelectInfos(Npc, BuildComponent);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                // The search flag is passed on directly; ReInitNpc sets it to true around this
                // method.
                List<JobSelectInfo> jobInfos = NpcJobTransportItemToBuildComponent.CreateJobSelectInfosDirect(Npc, BuildComponent, NpcJobManager.IS_PLAYER_COMMAND_JOB_SEARCH);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                List<JobSelectInfo> jobInfos = NpcJobTransportItemFromBuildComponent.CreateJobSelectInfos(Npc, BuildComponent);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }



            {
                JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCleanGroundPlayerCommand(Npc, BuildComponent);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                List<JobSelectInfo> jobInfos = NpcJobTransportItemToBuildComponent.CreateJobSelectInfosRepair(Npc, BuildComponent);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoMarketTableYou(Npc, BuildComponent, false);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
        }

        // Unfinished component jobs: building it, harvesting, cleaning the ground, clearing items
        // and bringing items to it. The panel moves to the component's job select point.
        if (BuildComponentPre != null)
        {
            MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdatePosition(BuildingManager.GetPointOfBuildComponentPre(BuildComponentPre, BuildComponentPre.ItemBuildComponent.PSIBuildGeneral.PositionJobSelect));
            {
                JobSelectInfo jobSelectInfo = NpcJobBuildBuildComponentPre.CreateJobSelectInfo(Npc, BuildComponentPre, true, NpcJobBuildBuildComponentPre.CHECK_TYPE.NORMAL);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }

            {
                JobSelectInfo jobSelectInfo = NpcJobTerrainPlantHarvest.CreateJobSelectInfoPlayerCommand(Npc, BuildComponentPre);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }

            {
                JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCleanGroundPlayerCommand(Npc, BuildComponentPre);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobBuildClearItems.CreateJobSelectInfo(Npc, BuildComponentPre, NpcJobBuildClearItems.CHECK_TYPE.NORMAL);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }

            {
                List<JobSelectInfo> jobInfos = NpcJobTransportItemToBuildComponentsPre.CreateJobSelectInfos(Npc, BuildComponentPre);
                foreach (JobSelectInfo jobSelectInfo in jobInfos)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
        }

        // Item jobs on the block's container: butchering, medication, equipping, then direct
        // transport jobs for disposal, crafting, graves, burning and zones, and finally consuming.
        if (ItemContainer != null)
        {
            {
                JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoButcherStatic(Npc, ItemContainer, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, false);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobMedicate.CreateJobSelectInfo(Npc, ItemContainer, NpcJobMedicate.MEDICATE_TYPE.RADIATION);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobMedicate.CreateJobSelectInfo(Npc, ItemContainer, NpcJobMedicate.MEDICATE_TYPE.DEFAULT);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobEquip.CreateJobSelectInfo(Npc, ItemContainer, false);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobEquip.CreateJobSelectInfoUnequipBodyArmor(Npc, ItemContainer);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }


            {
                JobSelectInfo jobSelectInfo = NpcJobTransportItemToBuildComponent.CreateJobSelectInfoDisposalDirectJob(Npc, ItemContainer);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobTransportItemToBuildComponent.CreateJobSelectInfoCraftDirectJob(Npc, ItemContainer);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobTransportItemToBuildComponent.CreateJobSelectInfoGraveDirectJob(Npc, ItemContainer);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobTransportItemToBuildComponent.CreateJobSelectInfoRecourceBurnDirectJob(Npc, ItemContainer);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
            {
                JobSelectInfo jobSelectInfo = NpcJobTransportItemToZone.CreateJobSelectInfo(Npc, ItemContainer);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }


            {
                JobSelectInfo jobSelectInfo = CreatureJobConsume.CreateJobSelectInfoOnClient(Npc, ItemContainer);
                if (jobSelectInfo.IsNull == false)
                {
                    NpcJobSelectInfosNpc.Add(jobSelectInfo);
                }
            }
        }
        // Hands the finished peaceful list to the panel. Its order follows the order of the target
        // blocks above.
        MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.UpdateFromJobInfos(NpcJobSelectInfosNpc);
    }

    /// <summary>
    /// Sends one chosen job for a single NPC. If the NPC is null or its job controller reports
    /// IsWFSV(), nothing is sent and the panel is not closed, even when isClose is true.
    /// </summary>
    public void SelectJobNpc(Npc npc, JobSelectInfo jobSelectInfo, bool isClose = false)
    {
        if (npc == null)
        {
            return;
        }
        if (npc.NpcJobController.IsWFSV())
        {
            return;
        }
        SelectNpcJob(jobSelectInfo);
        if (isClose)
        {
            Clear(isClose);
        }
    }

    /// <summary>
    /// Does the same for an animal, checking its AnimalJobController before routing the job through
    /// SelectNpcJob.
    /// </summary>
    public void SelectJobAnimal(Animal animal, JobSelectInfo jobSelectInfo, bool isClose)
    {
        if (animal == null)
        {
            return;
        }
        if (animal.AnimalJobController.IsWFSV())
        {
            return;
        }
        SelectNpcJob(jobSelectInfo);
        if (isClose)
        {
            Clear(isClose);
        }
    }
    /// <summary>
    /// Routes a JobSelectInfo to the network message for its job type. Each branch casts NTS to the
    /// init type of that job, so the info must come from the matching job class, or the cast
    /// throws. A job type with no branch here sends nothing. TypeJob holds a single type, so at
    /// most one of these separate ifs matches.
    /// </summary>
    public void SelectNpcJob(JobSelectInfo jobSelectInfo)
    {
        JobInfo jobInfo = jobSelectInfo.JobInfo;
        if (jobInfo.TypeJob == typeof(CreatureJobStay))
        {
            // The Stay, Medicate, CombatRange, UseArtillery and Equip sends take no
            // IS_PLAYER_COMMAND_JOB_SELECT argument; all other branches pass it on.
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobStayInit(((NTS_CreatureJobStayInit)jobSelectInfo.NTS));
        }

        if (jobInfo.TypeJob == typeof(CreatureJobInteract))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobInteractInit((NTS_CreatureJobInteractInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }
        if (jobInfo.TypeJob == typeof(NpcJobTerrainPlantPrepare))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTerrainPlantPrepare((NTS_NpcJobTerrainPlantPrepareInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }
        if (jobInfo.TypeJob == typeof(NpcJobTerrainPlantHarvest))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTerrainPlantHarvest((NTS_NpcJobTerrainPlantHarvestInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }
        if (jobInfo.TypeJob == typeof(CreatureJobGoToTerrainBlock))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }
        if (jobInfo.TypeJob == typeof(CreatureJobConsume))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }
        if (jobInfo.TypeJob == typeof(NpcJobCombatRange))
        {
            // A ranged info whose NTS passes IsNTSTargetUpdate is sent as a target update built
            // from it instead of a fresh init.
            if (NpcJobCombatRange.IsNTSTargetUpdate((NTS_NpcJobCombatRangeInit)jobSelectInfo.NTS))
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatRangeTargetUpdate(NpcJobCombatRange.CreateNTSTargetUpdate((NTS_NpcJobCombatRangeInit)jobSelectInfo.NTS));
            }
            else
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatRangeInit((NTS_NpcJobCombatRangeInit)jobSelectInfo.NTS);
            }
        }
        if (jobInfo.TypeJob == typeof(CreatureJobCombatMelee))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }
        if (jobInfo.TypeJob == typeof(NpcJobTransportItemToBuildComponent))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponent((NTS_NpcJobTransportItemToBuildComponentInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }
        if (jobInfo.TypeJob == typeof(NpcJobTransportItemFromBuildComponent))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemFromBuildComponent((NTS_NpcJobTransportItemFromBuildComponentInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }

        if (jobInfo.TypeJob == typeof(NpcJobMedicate))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobMedicateInit((NTS_NpcJobMedicateInit)jobSelectInfo.NTS);
        }
        if (jobInfo.TypeJob == typeof(NpcJobMakeScience))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobMakeScienceInit((NTS_NpcJobMakeScienceInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }
        if (jobInfo.TypeJob == typeof(NpcJobTransportFuelToBuildComponent))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportFuelToBuildComponent((NTS_NpcJobTransportFuelToBuildComponentInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }

        if (jobInfo.TypeJob == typeof(NpcJobBuildComponentAction))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }

        if (jobInfo.TypeJob == typeof(NpcJobUseArtillery))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobUseArtilleryInit((NTS_NpcJobUseArtilleryInit)jobSelectInfo.NTS);
        }


        if (jobInfo.TypeJob == typeof(NpcJobBuildBuildComponentPre))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildBuildComponentPreInit((NTS_NpcJobBuildBuildComponentPreInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }
        if (jobInfo.TypeJob == typeof(NpcJobTransportItemToBuildComponentsPre))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToBuildComponentPreInit((NTS_NpcJobTransportItemToBuildComponentPreInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }
        if (jobInfo.TypeJob == typeof(NpcJobBuildClearItems))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildClearItemsInit((NTS_NpcJobBuildClearItemsInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }


        if (jobInfo.TypeJob == typeof(NpcJobEquip))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobEquipInit((NTS_NpcJobEquipInit)jobSelectInfo.NTS);
        }


        if (jobInfo.TypeJob == typeof(NpcJobTransportItemToZone))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobTransportItemToZone((NTS_NpcJobTransportItemToZoneInit)jobSelectInfo.NTS, NpcJobManager.IS_PLAYER_COMMAND_JOB_SELECT);
        }
    }

    /// <summary>
    /// Sends a ranged job as a fresh init, without the target-update test that SelectNpcJob
    /// applies. Infos of any other job type are ignored.
    /// </summary>
    public void SelectNpcJobRangeWithout(JobSelectInfo jobSelectInfo)
    {
        JobInfo jobInfo = jobSelectInfo.JobInfo;
        if (jobInfo.TypeJob == typeof(NpcJobCombatRange))
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatRangeInit((NTS_NpcJobCombatRangeInit)jobSelectInfo.NTS);
        }
    }
}
