/*
 * Finds spawn points and targets for four kinds of AI animal events: scavenger groups at clusters
 * of corpses, herds that raid planted crops, animals that defend trees near a player's map points,
 * and wildfires in wooded areas. Each region keeps static scratch lists that are cleared and
 * refilled on every call, and several public methods return those same list instances, so a later
 * call replaces what an earlier caller holds. The scavenger helpers depend on call order:
 * GetAllScavengerTargetCreatures fills the target list that ScavengerCheckCorpsesInNear later
 * reads. TDistanceSearch is static shared state that each user clears before and after use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// AI Controller Spawn Function
/// </summary>
public static class AISF
{
#region Scavengers
    /// <summary>
    /// Scratch list owned by ScavangerGetValidCreaturesInNear and returned from it, so the next
    /// call overwrites the result a caller is holding.
    /// </summary>
    private static List<Creature> creatureCorpsesSearch = new List<Creature>();
    /// <summary>
    /// Filled by GetAllScavengerTargetCreatures and read by ScavengerCheckCorpsesInNear, so it must
    /// be refreshed before any cluster counting.
    /// </summary>
    private static List<Creature> creaturesScavengerTarget = new List<Creature>();
    private const int SCAVENGER_MAX_GROUPS_PER_PLAYER = 3; //Maximal 3 Aasgeierschwärme pro Spieler.
    /// <summary>
    /// Serves two purposes: the minimum number of qualifying corpses in the world, and the minimum
    /// cluster size around one corpse, with that corpse counted.
    /// </summary>
    private const int SCAVENGER_MIN_CORPSES_REQUIRED = 5;
    private const int SCAVENGER_MIN_CORPSES_DIST = 6; //in Blöcken.
    /// <summary>
    /// Squared before use because it is compared against SqrMagnitude, so 10 becomes 100.
    /// </summary>
    private const float SCAVENGER_MIN_DIST_TO_OTHER = 10;

    /// <summary>
    /// Result of TryCreateScavengerSpawnInfo: the corpse at the centre of the chosen cluster, the
    /// cluster size, the corpse's block and the equipment budget derived from the size.
    /// </summary>
    public class AIScavengersSpawnInfo
    {
        public Creature CreatureCorpse;
        public int CreaturesInNear;
        public TerrainBlock TerrainBlockStart;
        /// <summary>
        /// Set to cluster size times 30, so a cluster of 7 corpses yields 210.
        /// </summary>
        public int EquipmentPoints; 
    }   



    /// <summary>
    /// Gathers dead creatures within range of terrainBlockStart, NPCs first and then animals, and
    /// sorts the combined list by descending corpse status value. The returned list is the shared
    /// scratch list.
    /// </summary>
    public static List<Creature> ScavangerGetValidCreaturesInNear(Creature creature, TerrainBlock terrainBlockStart, float range, bool isDecomposingAllowed)
    {
        creatureCorpsesSearch.Clear();

        foreach (Npc iCreature in NpcManager.Npcs)
        {
            bool check = ScavengerIsCreatureCorpseValid(creature, iCreature, terrainBlockStart, range, isDecomposingAllowed);
            if (!check)
            {
                continue;
            }

            creatureCorpsesSearch.Add(iCreature as Creature);
        }

        foreach (Animal iCreature in NpcManager.Animals)
        {
            bool check = ScavengerIsCreatureCorpseValid(creature, iCreature, terrainBlockStart, range, isDecomposingAllowed);
            if (!check)
            {
                continue;
            }

            creatureCorpsesSearch.Add(iCreature as Creature);
        }

        // The comparison runs y against x, so the order is descending: values 3, 8, 5 become 8, 5,
        // 3. List.Sort is unstable, so equal values keep no fixed order.
        creatureCorpsesSearch.Sort((Creature x, Creature y) => {
            return y.LinkedCreatureStatusController.StatusCorpseController.CurrentValue.CompareTo(x.LinkedCreatureStatusController.StatusCorpseController.CurrentValue);
        });

        return creatureCorpsesSearch;
    }

    /// <summary>
    /// A corpse passes only if it is dead, is not decomposing unless that is allowed, has an item
    /// container that is not locked, and lies within range of the start block. creatureEater is not
    /// read.
    /// </summary>
    static bool ScavengerIsCreatureCorpseValid(Creature creatureEater, Creature creatureToEat, TerrainBlock terrainBlockStart, float range, bool isDecomposingAllowed)
    {
        if (!creatureToEat.LinkedCreatureStatusController.IsDead())
        {
            return false;
        }

        if (!isDecomposingAllowed && creatureToEat.LinkedCreatureStatusController.IsDecomposing())
        {
            return false;
        }

        if(creatureToEat.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer == null)
        {
            return false;
        }

        ItemContainer itemContainer = creatureToEat.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer;
        if (itemContainer.IsLocked())
        {
            return false;
        }

        // Comparing squared distances avoids a square root. With range 4 the limit is 16, so a
        // corpse 5 units away (25) is rejected and one exactly 4 away is kept.
        float distance = Vector3.SqrMagnitude(terrainBlockStart.GlobalTopMiddlePosition - creatureToEat.transform.position);
        if (distance > range * range)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns null when the carrion group cap is reached, when fewer than the required corpses
    /// exist, or when no corpse has both no carrion group nearby and a large enough cluster around
    /// it. Otherwise it returns the densest cluster.
    /// </summary>
    public static AIScavengersSpawnInfo TryCreateScavengerSpawnInfo()
    {
        // The cap scales with the AI player count, so 2 AI players allow 6 carrion controllers.
        // Once the count reaches that number, nothing spawns.
        int maxAI = AIPlayerManager.GetAIPlayerPlayersCount() * SCAVENGER_MAX_GROUPS_PER_PLAYER;
        // Both distances are squared here so they can be compared directly with SqrMagnitude: 10
        // gives 100 and 6 gives 36.
        float minDistToGroups = SCAVENGER_MIN_DIST_TO_OTHER * SCAVENGER_MIN_DIST_TO_OTHER;
        float minDistCorpses = SCAVENGER_MIN_CORPSES_DIST * SCAVENGER_MIN_CORPSES_DIST;

        if(AIAnimalManager.aiControllersAnimalCarrion.Count >= maxAI)
        {
            return null;
        }

        // Besides returning candidates, this call refills creaturesScavengerTarget, which the
        // cluster count below iterates.
        List<Creature> creatures = GetAllScavengerTargetCreatures(60 * 24); //One Day.

        if(creatures.Count < SCAVENGER_MIN_CORPSES_REQUIRED)
        {
            return null;
        }

        List<AIScavengersSpawnInfo> aIScavengersSpawnInfos = new List<AIScavengersSpawnInfo>();
        foreach (Creature creature in creatures)
        {
            // A corpse within 10 units of an existing carrion controller's target block is
            // skipped, so groups do not stack on the same area.
            bool check = ScavengerCheckAIControllerInNear(creature, minDistToGroups);
            if (check)
            {
                continue;
            }

            // Example: a corpse with 4 other targets within 6 units counts 5, which meets the
            // minimum of 5. A corpse with 3 neighbours counts 4 and is skipped.
            int cntCorpsesInNear = ScavengerCheckCorpsesInNear(creature, minDistCorpses);
            if(cntCorpsesInNear < SCAVENGER_MIN_CORPSES_REQUIRED)
            {
                continue;
            }

            AIScavengersSpawnInfo aISES = new AIScavengersSpawnInfo()
            {
                CreatureCorpse = creature,
                CreaturesInNear = cntCorpsesInNear,
                TerrainBlockStart = creature.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer.TerrainBlock,
                EquipmentPoints = cntCorpsesInNear * 30
            };

            aIScavengersSpawnInfos.Add(aISES);
        }

        if(aIScavengersSpawnInfos.Count == 0)
        {
            return null;
        }

        // Sorted descending by cluster size so the first entry is the densest. Every corpse of a
        // cluster produces its own entry, so ties between neighbours fall back to the unstable
        // sort order.
        aIScavengersSpawnInfos.Sort((AIScavengersSpawnInfo x, AIScavengersSpawnInfo y) => {
            return y.CreaturesInNear.CompareTo(x.CreaturesInNear);
        });

        AIScavengersSpawnInfo aIScavengersSpawnInfo = aIScavengersSpawnInfos[0];
        return aIScavengersSpawnInfo;
    }

    /// <summary>
    /// Starts at 1 so the corpse itself counts. The boundary is inclusive: a neighbour at exactly
    /// the limit distance is counted, because only a larger squared distance skips it.
    /// </summary>
    static int ScavengerCheckCorpsesInNear(Creature creature, float minDistCorpses)
    {
        int cntInNear = 1;
        foreach (Creature creaturesInNear in creaturesScavengerTarget)
        {
            if(creature == creaturesInNear)
            {
                continue;
            }

            float sqrMagnitude = Vector3.SqrMagnitude(creaturesInNear.transform.position - creature.transform.position);
            if (sqrMagnitude > minDistCorpses)
            {
                continue;
            }

            cntInNear++;
        }

        return cntInNear;
    }

    /// <summary>
    /// Returns true on the first carrion controller whose target block is at or within the
    /// distance. With no controllers the result is false.
    /// </summary>
    static bool ScavengerCheckAIControllerInNear(Creature creature, float minDistToGroups)
    {
        foreach (AIControllerAnimalCarrion aIControllerAnimalCarrion in AIAnimalManager.aiControllersAnimalCarrion)
        {
            Vector3 v3 = aIControllerAnimalCarrion.TerrainBlockTarget.GlobalTopMiddlePosition;
            float sqrMagnitude = Vector3.SqrMagnitude(v3 - creature.transform.position);
            if (sqrMagnitude > minDistToGroups)
            {
                continue;
            }

            return true;
        }

        return false;
    }


    /// <summary>
    /// limitUnder is the least remaining rot time a non-decomposing corpse must still have. The
    /// result is the shared creaturesScavengerTarget list.
    /// </summary>
    public static List<Creature> GetAllScavengerTargetCreatures(float limitUnder)
    {
        creaturesScavengerTarget.Clear();

        foreach (Npc creature in NpcManager.Npcs)
        {
            TryAddScavangerTarget(creature, limitUnder);
        }

        foreach (Animal creature in NpcManager.Animals)
        {
            TryAddScavangerTarget(creature, limitUnder);
        }

        return creaturesScavengerTarget;
    }


    /// <summary>
    /// Rejects destroyed status controllers, living creatures, corpses without a container, locked
    /// containers and corpses lying on a block with a BuildComponent entry, in that order.
    /// </summary>
    static void TryAddScavangerTarget(Creature creature, float limitUnder)
    {
        if (StatusController.IsSCDestroyed(creature.LinkedCreatureStatusController))
        {
            return;
        }

        if (!creature.LinkedCreatureStatusController.IsDead())
        {
            return;
        }

        if (creature.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer == null)
        {
            return;
        }

        ItemContainer itemContainer = creature.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer;

        if (itemContainer.IsLocked())
        {
            return;
        }

        BuildComponent buildComponent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(itemContainer.TerrainBlock);
        if (buildComponent != null)
        {
            return;
        }

        // Decomposing corpses skip the decay test and are always added. Other corpses need SPOIL
        // decay info with enough rot time left.
        if (!creature.LinkedCreatureStatusController.IsDecomposing())
        {
            PSIDecaySingleInfo psiDecaySingleInfo = itemContainer.GetCurrentPSIDecayInfo();
            if (psiDecaySingleInfo == null)
            {
                return;
            }

            if(psiDecaySingleInfo.DecayRotType != ItemContainerManager.DECAY_ROT_TYPE.SPOIL)
            {
                return;
            }

            float timeRotting = psiDecaySingleInfo.TimeRotting;
            float currentValue = itemContainer.GetCurrentDecayValue();

            // Example with limitUnder 1440: TimeRotting 2000 and a current decay of 600 leave
            // 1400, which is under the limit, so the corpse is rejected. A current decay of 500
            // leaves 1500, and the corpse is kept.
            float rest = timeRotting - currentValue;
            if (rest < limitUnder)
            {
                return;
            }
        }

        creaturesScavengerTarget.Add(creature);
    }
#endregion

#region AnimalAttackPlant
    /// <summary>
    /// The Main lists hold every eligible herd and plant zone. The Search lists hold a random
    /// sample of up to 20 drawn from them.
    /// </summary>
    private static List<AIControllerAnimalHerd> aiControllersAnimalHerdMain = new List<AIControllerAnimalHerd>();
    private static List<TerrainZonePlants> terrainZonesPlantsMain = new List<TerrainZonePlants>();

    private static List<AIControllerAnimalHerd> aiControllersAnimalHerdSearch = new List<AIControllerAnimalHerd>();
    private static List<TerrainZonePlants> terrainZonesPlantsSearch = new List<TerrainZonePlants>();

    /// <summary>
    /// Pairs a sampled herd with a sampled plant zone in range, together with the squared distance
    /// between the alpha and the zone middle.
    /// </summary>
    private static List<AISF_AnimalPlantZoneRelation> aisfAnimalPlantZoneReleations = new List<AISF_AnimalPlantZoneRelation>();

    public class AIAnimalAttackPlantInfo
    {
        public AIControllerBase AIController;
        public TerrainBlock TerrainBlockTarget;
        public int Radius;
        public int MaxPlants;
    }

    private class AISF_AnimalPlantZoneRelation
    {
        public AIControllerAnimalHerd AIControllerAnimalHerd;
        public TerrainZonePlants TerrainZone;
        public float SqrMagnitude;
    }
    /// <summary>
    /// Filters herds and plant zones, samples up to 20 of each, pairs those in range, then tests a
    /// random block from up to 25 shuffled pairs for a valid path from the herd alpha. It returns
    /// the first pair that passes, or null.
    /// </summary>
    public static AIAnimalAttackPlantInfo AAPTryCreate(int minPlants, float maxRange)
    {
        aiControllersAnimalHerdMain.Clear();
        terrainZonesPlantsMain.Clear();
        aiControllersAnimalHerdSearch.Clear();
        terrainZonesPlantsSearch.Clear();
        aisfAnimalPlantZoneReleations.Clear();

        foreach(AIControllerAnimalHerd aiControllersAnimalHerd in AIAnimalManager.aiControllersAnimalHerd)
        {
            // Herds are left out when their update state is invalid, they have no alpha, or any of
            // their animals is immobilized.
            if (aiControllersAnimalHerd.IsInNotValidUpdateState() || aiControllersAnimalHerd.CreatureAlpha == null || AIAT.AGCheckAnyAnimalsImmobilized(aiControllersAnimalHerd))
            {
                continue;
            }

            aiControllersAnimalHerdMain.Add(aiControllersAnimalHerd);
        }

        foreach (TerrainZonePlants terrainZonePlants in MainManager.TerrainZoneManager.TerrainZonesPlants)
        {
            if (!terrainZonePlants.IsAllowedPlantsOnMe(minPlants))
            {
                continue;
            }

            terrainZonesPlantsMain.Add(terrainZonePlants);
        }

        // Sampling caps the pairing work at 20 herds by 20 zones, which is at most 400 distance
        // checks.
        TRandom.GetRandomValuesOfList(aiControllersAnimalHerdMain, aiControllersAnimalHerdSearch, 20);
        TRandom.GetRandomValuesOfList(terrainZonesPlantsMain, terrainZonesPlantsSearch, 20);

        foreach (AIControllerAnimalHerd aiControllersAnimalHerd in aiControllersAnimalHerdSearch)
        {
            // Event membership is checked after sampling, so fewer than 20 herds may take part
            // even when more members exist.
            if (!aiControllersAnimalHerd.AIHerdSpawnInfoContainer.IsAnimalAttackPlantsEventMemeber)
            {
                continue;
            }

            foreach(TerrainZonePlants terrainZonePlants in terrainZonesPlantsSearch)
            {
                float sqrMagnitude = Vector3.SqrMagnitude(aiControllersAnimalHerd.CreatureAlpha.transform.position - terrainZonePlants.MiddlePoint);
                // maxRange is squared for the comparison, so a range of 50 allows a squared
                // distance of up to 2500.
                if(sqrMagnitude > maxRange * maxRange)
                {
                    continue;
                }

                aisfAnimalPlantZoneReleations.Add(new AISF_AnimalPlantZoneRelation()
                {
                    AIControllerAnimalHerd = aiControllersAnimalHerd,
                    TerrainZone = terrainZonePlants,
                    SqrMagnitude = sqrMagnitude
                });
            }
        }

        if(aisfAnimalPlantZoneReleations.Count == 0)
        {
            return null;
        }

        // Shuffling makes the returned pair random among all pairs in range rather than the
        // nearest one.
        TRandom.ShuffleListRandom(aisfAnimalPlantZoneReleations);

        for(int i = 0; i < aisfAnimalPlantZoneReleations.Count && i < 25; i++)
        {
            AISF_AnimalPlantZoneRelation eterrainZonePlants = aisfAnimalPlantZoneReleations[i];

            // Each attempt picks a random block of the zone, so a zone whose chosen block has no
            // path still fails even if other blocks in it could be reached.
            TerrainBlock terrainBlock = TRandom.GetRandomKeyOfDictionary(eterrainZonePlants.TerrainZone.TerrainBlockZoneAreaDict);
            MoveController moveController = Creature.TryGetMoveControllerOfCreature(eterrainZonePlants.AIControllerAnimalHerd.CreatureAlpha);
            bool check = TerrainPathManager.IsTerrainPathValidOnly(moveController, terrainBlock);
            if (!check)
            {
                continue;
            }

            return new AIAnimalAttackPlantInfo()
            {
                AIController = eterrainZonePlants.AIControllerAnimalHerd,
                TerrainBlockTarget = terrainBlock,
                MaxPlants = eterrainZonePlants.AIControllerAnimalHerd.GetAIInfoAny().AIAnimalHerdAttackEventInfo.MinPlantsToDestroy
        };
        }

        return null;
    }

    /// <summary>
    /// Chooses a new target block for one creature from zones that allow at least one plant, trying
    /// up to 20 random zones with one random block each. It clears the shared plant-zone lists that
    /// AAPTryCreate also uses.
    /// </summary>
    public static TerrainBlock AAPTryCreateNewTargetTerrainBlock(Creature creature)
    {
        // terrainZonesPlantsSearch is cleared here, as in AAPTryCreate.
        terrainZonesPlantsSearch.Clear();
        terrainZonesPlantsMain.Clear(); 

        foreach (TerrainZonePlants terrainZonePlants in MainManager.TerrainZoneManager.TerrainZonesPlants)
        {
            if (!terrainZonePlants.IsAllowedPlantsOnMe(1))
            {
                continue;
            }

            terrainZonesPlantsMain.Add(terrainZonePlants);
        }

        TRandom.GetRandomValuesOfList(terrainZonesPlantsMain, terrainZonesPlantsSearch, 20);

        for (int i = 0; i < terrainZonesPlantsSearch.Count && i < 20; i++)
        {
            TerrainZonePlants eterrainZonePlants = terrainZonesPlantsSearch[i];

            TerrainBlock terrainBlock = TRandom.GetRandomKeyOfDictionary(eterrainZonePlants.TerrainBlockZoneAreaDict);
            MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
            bool check = TerrainPathManager.IsTerrainPathValidOnly(moveController, terrainBlock);
            if (!check)
            {
                continue;
            }

            return terrainBlock;
        }

        return null;
    }

    /// <summary>
    /// Returns null unless a path exists from start to target. It then shuffles the nav levels
    /// within radius 8 of the target and returns the first plant seeded by a player whose block is
    /// not already a used path end.
    /// </summary>
    public static TerrainPlant AAPTryGetNearPlant(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockTarget, uint tpnl)
    {
        if (!TerrainPathManager.IsTerrainPathValidOnly(terrainBlockStart, terrainBlockTarget, tpnl))
        {
            return null;
        }

        List<TerrainNavLevel> terrainNavLevels = AIPathManager.GetTerrainNavLevelsInRadius(terrainBlockTarget, tpnl, 8, int.MaxValue);
        TRandom.ShuffleListRandom(terrainNavLevels);
        foreach (TerrainNavLevel terrainNavLevel in terrainNavLevels)
        {
            TerrainPlant terrainPlant = terrainNavLevel.TerrainBlock.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(terrainNavLevel.TerrainBlock);
            if (terrainPlant != null && terrainPlant.IsSeededByPlayer && !AIPathManager.IsTerrainPathEndUsed(terrainNavLevel.TerrainBlock))
            {
                return terrainPlant;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Walks the plant zones that TDistanceSearch holds after SearchSL and picks a random plant per
    /// zone. It returns the first plant that has a valid path from the start block.
    /// </summary>
    public static TerrainPlant GetRandomTerrainPlantInRadius(TerrainBlock terrainBlockStart, uint tpnl, float range, int maxSearch)
    {
        if(terrainBlockStart == null)
        {
            return null;
        }

        Vector3 vstart = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlockStart);
        terrainZonesPlantsSearch.Clear();

        // TDistanceSearch is shared static state, so it is cleared before any zones are added.
        TDistanceSearch.Clear();

        foreach (TerrainZonePlants terrainZonePlants in MainManager.TerrainZoneManager.TerrainZonesPlants)
        {
            TDistanceSearch.AddWithDistanceCheck(terrainZonePlants, terrainZonePlants.MiddlePoint, vstart, range);
        }

        TDistanceSearch.SearchSL(vstart, TDistanceSearch.MODE.SEARCH_3D, false);

        int currentIndex = 0;
        foreach (TDistanceMember tDistanceMember in TDistanceSearch.TDistanceMembers)
        {
            // currentIndex counts every zone visited, including zones without a plant, but the
            // maxSearch limit is only checked after a failed path. With maxSearch 3, zones 1 and 2
            // without plants still count, and a path failure at zone 3 or later stops the search.
            currentIndex++;

            TerrainZonePlants terrainZonePlants = (TerrainZonePlants)tDistanceMember.ReferencedObject;

            TerrainPlant terrainPlant = terrainZonePlants.GetRandomTerrainPlantOnMe();
            if(terrainPlant == null)
            {
                continue;
            }

            TerrainBlock terrainBlockTarget = terrainPlant.TerrainBlock;

            bool check = TerrainPathManager.IsTerrainPathValidOnly(terrainBlockStart, terrainBlockTarget, tpnl);
            if(!check)
            {
                if(currentIndex >= maxSearch)
                {
                    break;
                }

                continue;
            }

            return terrainPlant;
        }

        return null;
    }

    /// <summary>
    /// Rate-limits the enemy check. While the cooldown is still running, IsValidServer reports
    /// valid without checking, and once it passes CheckWithReset starts a new cooldown.
    /// </summary>
    public class AISF_EnemyDistChecker
    {
        public NTTimerCoolDown NTTimerCoolDownCheck = new NTTimerCoolDown(7500);

        public bool IsValidServer(Creature creature, Vector3 target, float range = 10f)
        {
            if (!NTTimerCoolDownCheck.CheckWithReset())
            {
                //Timer not passed
                return true;
            }

            // Valid means no hostile living creature lies within range of the target.
            return !CheckEnemiesNearby(creature.NTIdentity.OwnerID, target, range);
        }
    }


    public const float ENEMYCHECKRANGE = 10.0f;
    /// <summary>
    /// Server
    /// </summary>
    public static bool CheckEnemiesNearby(int ownerID, Vector3 position, float range = ENEMYCHECKRANGE)
    {
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(ownerID);

        float sqrRange = range * range;

        foreach (Animal animal in NpcManager.Animals)
        {
            if (animal.NTIdentity.OwnerID == -1)
            {
                continue;
            }

            if (!AIF.IsAIControllerHostileToAIPlayerID(animal, aiPlayer.OwnerID))
            {
                continue;
            }

            AnimalStatusController animalStatusController = animal.AnimalStatusController;
            if (!animalStatusController.IsAlive())
            {
                continue;
            }

            // The test is strict: with a range of 10 the squared limit is 100, so an enemy exactly
            // 10 units away does not count.
            float sqrMag = Vector3.SqrMagnitude(position - animal.transform.position); 
            if (sqrMag >= sqrRange)
            {
                continue;
            }

            return true;
        }

        foreach (Npc player in NpcManager.Npcs)
        {
            if(!AIF.IsAIControllerHostileToAIPlayerID(player, aiPlayer.OwnerID))
            {
                continue;
            }

            if(!player.NpcStatusController.IsAlive())
            {
                continue;
            }

            if(player.NpcPrisonerController.IsNpcImprisoned())
            {
                continue;
            }

            float sqrMag = Vector3.SqrMagnitude(position - player.transform.position);
            if (sqrMag >= sqrRange)
            {
                continue;
            }

            return true;
        }

        return false;
    }
#endregion

#region AnimalDefend
    /// <summary>
    /// Scratch lists for the defend-forest search. openTerrainChunks is the breadth-first queue of
    /// chunks.
    /// </summary>
    private static List<TerrainTree> terrainTreesADFSearch = new List<TerrainTree>();
    private static List<TerrainTree> terrainTreesADF = new List<TerrainTree>();
    private static List<TerrainChunk3Y> openTerrainChunks = new List<TerrainChunk3Y>();
    /// <summary>
    /// IsNull marks a failed search created through Null(). On success TerrainTreesDefend is the
    /// shared terrainTreesADF list, so the next search overwrites it.
    /// </summary>
    public class AISF_AnimalDefendForest
    {
        public bool IsNull;
        public List<TerrainTree> TerrainTreesDefend = new List<TerrainTree>();

        public static AISF.AISF_AnimalDefendForest Null()
        {
            return new AISF.AISF_AnimalDefendForest() { IsNull = true };
        }

    }
    /// <summary>
    /// Chooses a start chunk and runs a breadth-first chunk walk that collects valid trees up to a
    /// cap. It then picks up to maxCount trees in widening distance rings around the start index,
    /// choosing randomly within each ring.
    /// </summary>
    public static AISF_AnimalDefendForest ADF_CreateAnimalDefendForest(int aiPlayerIDTarget, TerrainBlock tStart, int maxCount, int radiusStep, int maxSteps)
    {
        if (tStart == null || tStart.TerrainChunk3Y == null)
        {
            return AISF_AnimalDefendForest.Null();
        }

        terrainTreesADF.Clear();
        openTerrainChunks.Clear();

        TerrainChunk3Y start = null;
        Vector3 vstart = default(Vector3);

        // The points are shuffled, and the loop does not break, so the last qualifying point in
        // shuffled order wins. That gives a random choice among points whose bottom chunk has
        // trees.
        List<AIMapPoint> aiMapPoints = AIMF.CreateAiMapPointsDefaultListOnlyWithBCs(aiPlayerIDTarget);
        TRandom.ShuffleListRandom(aiMapPoints);

        foreach (AIMapPoint aiMapPoint in aiMapPoints)
        {
            TerrainBlock tBottom = TF.TerrainBlockBottomBlock(aiMapPoint.TerrainBlock);

            if (tBottom == null || tBottom.TerrainChunk3Y == null || tBottom.TerrainChunk3Y.TerrainChunkTreesDict == null || tBottom.TerrainChunk3Y.TerrainChunkTreesDict.Count == 0)
            {
                continue;
            }

            start = tBottom.TerrainChunk3Y;
            vstart = tBottom.TerrainBlockIndex;
        }

        // The fallbacks are the first shuffled map point, even when its chunk has no trees, and
        // then tStart, which was null-checked at entry.
        if(start == null && aiMapPoints.Count > 0)
        {
            TerrainBlock tBottom = TF.TerrainBlockBottomBlock(aiMapPoints[0].TerrainBlock);

            if (tBottom != null && tBottom.TerrainChunk3Y != null)
            {
                start = tBottom.TerrainChunk3Y;
                vstart = tBottom.TerrainBlockIndex;
            }
        }

        if(start == null)
        {
            start = tStart.TerrainChunk3Y;
            vstart = tStart.TerrainBlockIndex;
        }
        
        // IsMarkedPathSearch marks chunks already queued. Every chunk queued is unmarked again
        // below, because a leftover mark would make later searches skip that chunk.
        start.IsMarkedPathSearch = true;
        openTerrainChunks.Add(start);

        // The queue grows while it is being walked, so an index loop is used; a foreach would
        // throw on modification.
        for (int i = 0; i < openTerrainChunks.Count; i++)
        {
            TerrainChunk3Y t1 = openTerrainChunks[i];

            ADF_TryAddTreesInRelation(t1, terrainTreesADF);
            Log.Writeln(t1.TerrainChunkIndex + " " + terrainTreesADF.Count);

            // The walk stops once the collected trees reach maxCount times 20 or exceed 80. With
            // maxCount 3 it stops at 60 trees; with maxCount 5 it stops at 81, since 100 is never
            // reached first.
            if (terrainTreesADF.Count >= maxCount * 20 || terrainTreesADF.Count > 80)
            {
                break;
            }

            // The neighbour list is a shared static list, and its chunks are copied into the queue
            // before the next call overwrites it.
            List<TerrainChunk3Y> t2 = ADF_GetNeigbourChunks(t1);

            foreach (TerrainChunk3Y t3 in t2)
            {
                if (!t3.IsMarkedPathSearch)
                {
                    t3.IsMarkedPathSearch = true;
                    openTerrainChunks.Add(t3);
                }
            }
        }

        foreach (TerrainChunk3Y t1 in openTerrainChunks)
        {
            t1.IsMarkedPathSearch = false;
        }
        openTerrainChunks.Clear();
        TDistanceSearch.Clear();

        foreach (TerrainTree t1 in terrainTreesADF)
        {
            // Both the tree positions and vstart are block indices, so distances are measured in
            // grid units.
            TDistanceSearch.Add(t1, (Vector3)t1.TerrainBlock.TerrainBlockIndex);
        }

        TDistanceSearch.SearchSL(vstart, TDistanceSearch.MODE.SEARCH_3D, false);

        // Step i accepts trees with a squared distance from the previous radius squared up to, but
        // not including, the current radius squared. With radiusStep 4 the rings are [0,16),
        // [16,64) and [64,144).
        float sqrMinRange = 0;

        float range = radiusStep;

        terrainTreesADF.Clear();

        for (int i = 0; i < maxSteps; i++)
        {
            float sqrMinRangeO = sqrMinRange * sqrMinRange;
            float sqrRange = range * range;

            terrainTreesADFSearch.Clear();

            for (int j = 0; j < TDistanceSearch.TDistanceMembers.Count; j++)
            {
                TDistanceMember t1 = TDistanceSearch.TDistanceMembers[j];
                if (t1.SqrDistance < sqrMinRangeO)
                {
                    continue;
                }

                if (t1.SqrDistance >= sqrRange)
                {
                    continue;
                }

                terrainTreesADFSearch.Add((TerrainTree)t1.ReferencedObject);
            }

            // Shuffling within a ring makes the choice random at that distance, while closer rings
            // are still used first.
            TRandom.ShuffleListRandom(terrainTreesADFSearch);

            bool check = false;
            foreach (TerrainTree t2 in terrainTreesADFSearch)
            {
                if (!terrainTreesADF.Contains(t2))
                {
                    terrainTreesADF.Add(t2);
                }

                // The search ends as soon as maxCount trees are held. If maxSteps runs out first,
                // fewer trees come back, possibly none, and IsNull stays false.
                if(terrainTreesADF.Count >= maxCount)
                {
                    check = true;
                    break;
                }
            }

            if(check)
            {
                break;
            }

            sqrMinRange = range;
            range += radiusStep;
        }

        // Cleared so the next user of the shared search starts empty.
        TDistanceSearch.Clear();

        AISF_AnimalDefendForest ai = new AISF_AnimalDefendForest();
        ai.TerrainTreesDefend = terrainTreesADF;
        return ai;
    }
    /// <summary>
    /// Adds every valid tree of every tree type in the chunk. Each chunk is visited once because of
    /// the IsMarkedPathSearch marking.
    /// </summary>
    private static void ADF_TryAddTreesInRelation(TerrainChunk3Y tCurrent, List<TerrainTree> terrainTrees)
    {
        if (tCurrent.TerrainChunkTreesDict == null)
        {
            return;
        }

        foreach (KeyValuePair<ItemTerrainTree, TerrainChunkItemTerrainTrees> i in tCurrent.TerrainChunkTreesDict)
        {
            foreach (KeyValuePair<TerrainBlock, TerrainTree> k in i.Value.TerrainTrees)
            {
                if (CheckTreeValid(k.Value))
                {
                    terrainTrees.Add(k.Value);
                }
            }
        }
    }

    private static bool CheckTreeValid(TerrainTree t)
    {
        // Rejects null trees, fallen or fallen-burned trees, trees with no valid block around them
        // for defending, and trees outside the border.
        if (t == null || t.Type == TerrainTree.TREE_TYPE.FALLEN || t.Type == TerrainTree.TREE_TYPE.FALLEN_BURNED || !t.IsAnyBlockAroundValidAnimalDefend() || TF.IsOutSideBorder(t.TerrainBlock.TerrainBlockIndex))
        {
            return false;
        }

        return true;
    }

    private static List<TerrainChunk3Y> terrainChunksNeighbour = new List<TerrainChunk3Y>();

    /// <summary>
    /// Looks up the six face neighbours (±x, ±z, ±y) and skips missing ones. The shared list it
    /// returns is rebuilt on each call.
    /// </summary>
    private static List<TerrainChunk3Y> ADF_GetNeigbourChunks(TerrainChunk3Y t)
    {
        terrainChunksNeighbour.Clear();
        TerrainChunk3Y cr = TF.GetTerrainChunkAtIndex(t.TerrainChunkIndex + new Vector3Int(1, 0, 0));
        TerrainChunk3Y cl = TF.GetTerrainChunkAtIndex(t.TerrainChunkIndex + new Vector3Int(-1, 0, 0));
        TerrainChunk3Y cu = TF.GetTerrainChunkAtIndex(t.TerrainChunkIndex + new Vector3Int(0, 0, 1));
        TerrainChunk3Y cd = TF.GetTerrainChunkAtIndex(t.TerrainChunkIndex + new Vector3Int(0, 0, -1));
        TerrainChunk3Y cy = TF.GetTerrainChunkAtIndex(t.TerrainChunkIndex + new Vector3Int(0, 1, 0));
        TerrainChunk3Y cyr = TF.GetTerrainChunkAtIndex(t.TerrainChunkIndex + new Vector3Int(0, -1, 0));

        if (cr != null)
        {
            terrainChunksNeighbour.Add(cr);
        }

        if (cl != null)
        {

            terrainChunksNeighbour.Add(cl);
        }

        if (cu != null)
        {
            terrainChunksNeighbour.Add(cu);
        }

        if (cd != null)
        {
            terrainChunksNeighbour.Add(cd);
        }

        if (cy != null)
        {
            terrainChunksNeighbour.Add(cy);
        }

        if (cyr != null)
        {
            terrainChunksNeighbour.Add(cyr);
        }

        return terrainChunksNeighbour;
    }
#endregion

#region AnimalEventFires
    static List<AIMapManager.AIMapSection> aiMapSectionsSpawn = new List<AIMapManager.AIMapSection>();

    /// <summary>
    /// Returns null while it is raining. With no map sections it falls back to the first tree of a
    /// global scan. Otherwise it tries sections with danger between 10 and 35, and then the first
    /// 10 sorted sections.
    /// </summary>
    public static TerrainTree GetTerrainTreeForAIEventEnvironmentFire()
    {
        if(MainManager.WeatherManager.RainManager.IsRaining)
        {
            return null;
        }

        //Case Forest
        List<AIMapManager.AIMapSection> aIMapSections = AIMapManager.GetAIMapSectionsSorted(0, null, AIMapManager.SORT_MODE.ALL_NO_MAPBORDER, AIMapManager.SORT_MODE2.NULL);
        if(aIMapSections.Count == 0)
        {
            List<TerrainTree> terrainTrees = GetTerrainTreeForFireGlobal();
            if (terrainTrees.Count != 0)
            {
                // On this global path the tree is returned without the
                // CheckTerrainTreeValidWildFire cluster test that the section paths apply.
                return terrainTrees[0];
            }

            return null;
        }

        aiMapSectionsSpawn.Clear();

        for (int i = 0; i < aIMapSections.Count; i++)
        {
            // The bounds are inclusive: danger 10 and 35 are kept, while 9 and 36 are dropped.
            if (aIMapSections[i].DangerValue < 10)
            {
                continue;
            }

            if (aIMapSections[i].DangerValue > 35)
            {
                continue;
            }

            aiMapSectionsSpawn.Add(aIMapSections[i]);
        }

        TRandom.ShuffleListRandom(aiMapSectionsSpawn);

        TerrainTree terrainTree = TryGetTerrainTreeFromAIMapSectionsSpawn();
        if(terrainTree != null)
        {
            return terrainTree;
        }

        aiMapSectionsSpawn.Clear();

        // The second attempt ignores danger and takes the first 10 sections in the sort order.
        for (int i = 0; i < aIMapSections.Count && i < 10; i++)
        {
            aiMapSectionsSpawn.Add(aIMapSections[i]);
        }

        TRandom.ShuffleListRandom(aiMapSectionsSpawn);

        TerrainTree terrainTree1 = TryGetTerrainTreeFromAIMapSectionsSpawn();
        if (terrainTree1 != null)
        {
            return terrainTree1;
        }

        return null;
    }

    /// <summary>
    /// Maps each section's XZ position to a block at Y 47 and keeps the chunk of the block found
    /// below it when that chunk has trees. It returns the first collected tree that passes the
    /// cluster test.
    /// </summary>
    static TerrainTree TryGetTerrainTreeFromAIMapSectionsSpawn()
    {
        terrainChunksCheck.Clear();
        allTerrainTrees.Clear();

        foreach (AIMapManager.AIMapSection aIMapSection in aiMapSectionsSpawn)
        {
            TerrainBlock terrainBlock = TF.GetTerrainBlockAtIndex(new Vector3Int((int)aIMapSection.PositionXZ.x, 47, (int)aIMapSection.PositionXZ.y));
            TerrainBlock tbase = TF.GeOnlyActiveTerrainBlockInYMinus(terrainBlock);
            if (tbase != null)
            {
                TerrainChunk3Y tc = tbase.TerrainChunk3Y;
                if (tc.TerrainChunkTreesDict != null && tc.TerrainChunkTreesDict.Count > 0)
                {
                    terrainChunksCheck.Add(tc);
                }
            }
        }

        TRandom.ShuffleListRandom(terrainChunksCheck);
        List<TerrainTree> terrainTrees = GetTerrainTreeForFireGlobal(terrainChunksCheck);

        foreach (TerrainTree terrainTree in terrainTrees)
        {
            bool valid = CheckTerrainTreeValidWildFire(terrainTree);
            if (valid)
            {
                return terrainTree;
            }
        }

        return null;
    }
    /// <summary>
    /// Counts blocks within the radius-5 query that hold a tree and returns true as soon as 5 are
    /// found. For example, finding only 4 such blocks fails.
    /// </summary>
    static bool CheckTerrainTreeValidWildFire(TerrainTree terrainTree)
    {
        int cnt = 0;
        List<TerrainBlock> terrainBlocks = TF.GetTerrainBlocksInYRadius(terrainTree.TerrainBlock, 5);

        foreach (TerrainBlock terrainBlock in terrainBlocks)
        {
            if (TerrainTreeManager.GetTerrainTreeOnTerrainBlock(terrainBlock) != null)
            {
                cnt++;
            }

            if (cnt >= 5)
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Scans every chunk except the outermost layer on each axis. A dimension of size 10 visits
    /// indices 1 to 8.
    /// </summary>
    public static List<TerrainTree> GetTerrainTreeForFireGlobal()
    {
        terrainChunksCheck.Clear();
        allTerrainTrees.Clear();

        for (int i = 1; i < MainManager.TerrainManager.TerrainChunks3Y.GetLength(0) - 1; i++)
        {
            for (int j = 1; j < MainManager.TerrainManager.TerrainChunks3Y.GetLength(1) - 1; j++)
            {
                for (int k = 1; k < MainManager.TerrainManager.TerrainChunks3Y.GetLength(2) - 1; k++)
                {
                    TerrainChunk3Y tc = MainManager.TerrainManager.TerrainChunks3Y[i, j, k];
                    if (tc.TerrainChunkTreesDict != null && tc.TerrainChunkTreesDict.Count > 0)
                    {
                        terrainChunksCheck.Add(tc);
                    }
                }
            }
        }

        TRandom.ShuffleListRandom(terrainChunksCheck);

        return GetTerrainTreeForFireGlobal(terrainChunksCheck);
    }

    /// <summary>
    /// Limits for GetTerrainTreeForFireGlobal: at most 10 chunks from the list and at most 50
    /// NORMAL trees collected.
    /// </summary>
    static int MAX_TERRAINTREES_CHUNK_CHECK = 10;
    static int MAX_TERRAINTREES_CHECK = 50;


    static List<TerrainChunk3Y> terrainChunksCheck = new List<TerrainChunk3Y>();

    static List<TerrainTree> allTerrainTrees = new List<TerrainTree>();

    /// <summary>
    /// Appends to the shared allTerrainTrees without clearing it; both callers clear it beforehand.
    /// Only NORMAL trees are taken, and the shared list is shuffled and returned.
    /// </summary>
    private static List<TerrainTree> GetTerrainTreeForFireGlobal(List<TerrainChunk3Y> terrainChunksCheck)
    {
        int cnt = 0;

        for (int j = 0; j < MAX_TERRAINTREES_CHUNK_CHECK && j < terrainChunksCheck.Count; j++)
        {
            TerrainChunk3Y tc = terrainChunksCheck[j];
            foreach (var treeList in tc.TerrainChunkTreesDict)
            {
                foreach (var tree in treeList.Value.TerrainTrees)
                {
                    TerrainTree tt = tree.Value;
                    if (tt.Type == TerrainTree.TREE_TYPE.NORMAL)
                    {
                        allTerrainTrees.Add(tt);
                        cnt++;
                        // This break leaves only the innermost loop, so the same test is repeated
                        // after each outer loop to stop all three.
                        if (cnt >= MAX_TERRAINTREES_CHECK)
                        {
                            break;
                        }
                    }
                }

                if (cnt >= MAX_TERRAINTREES_CHECK)
                {
                    break;
                }
            }

            if (cnt >= MAX_TERRAINTREES_CHECK)
            {
                break;
            }
        }

        TRandom.ShuffleListRandom(allTerrainTrees);

        return allTerrainTrees;
    }
#endregion
}
