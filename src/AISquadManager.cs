/*
 * Keeps one squad controller per owner ID in a static dictionary and a running counter that hands
 * out squad IDs. Each player-flagged AI player gets six numbered squads on a new game. Load
 * restores the controllers, or builds fresh ones for saves without squad data. Local squad edits
 * go through NTStateUpdateClient, which queues a state-update message and refreshes the squad
 * menu. Incoming messages are applied by NTStateUpdateFromNTS. The file also holds a ring-limited
 * breadth-first search for walkable blocks near a block, a set of blocks claimed during a squad
 * job search, and pruning of creatures that are no longer valid.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AISquadManager
{
    /// <summary>
    /// Set by Init from demo mode. While it is true, IsCreatureValidToSelect rejects every
    /// creature.
    /// </summary>
    public static bool IS_DISABLED = false;
    public static Dictionary<int, AIPlayerSquadController> AIPlayerSquadControllers = new Dictionary<int, AIPlayerSquadController>();
    /// <summary>
    /// Next squad ID to hand out. It starts at 1024, is restored by Load, and is reset to 1024 by
    /// ReInitStartBeforeNewGame and DestroyAll.
    /// </summary>
    public static int AI_SQUAD_ID = 1024;

    public static void Init()
    {
        IS_DISABLED = Settings.IS_DEMOMODE;
    }

    /// <summary>
    /// Only AI players flagged IsPlayer get a controller. Dictionary.Add throws if an owner already
    /// has one, so the dictionary must be cleared first, for example by ReInitStartBeforeNewGame.
    /// </summary>
    public static void ReInitStartNewGame()
    {
        foreach (KeyValuePair<int, AIPlayer> a in AIPlayerManager.AIPlayers)
        {
            if (a.Value.IsPlayer)
            {
                AIPlayerSquadController b = CreateAIPlayerSquadController(a.Value);
                AIPlayerSquadControllers.Add(b.AIPlayer.OwnerID, b);
            }
        }
    }

    private static AIPlayerSquadController CreateAIPlayerSquadController(AIPlayer aiPlayer)
    {
        AIPlayerSquadController b = new AIPlayerSquadController();
        b.AIPlayer = aiPlayer;
        // Each squad takes the next ID from the shared counter. On a fresh counter the first
        // controller gets IDs 1024 to 1029 and the second gets 1030 to 1035. Each name is the
        // localized squad title with its number filled in.
        b.AISquads.Add(new AISquad() { ID = AI_SQUAD_ID++, Name = LanguageManager.GetEntryAndReplaceValues("default_title_squad", new string[] { "1" }) });
        b.AISquads.Add(new AISquad() { ID = AI_SQUAD_ID++, Name = LanguageManager.GetEntryAndReplaceValues("default_title_squad", new string[] { "2" }) });
        b.AISquads.Add(new AISquad() { ID = AI_SQUAD_ID++, Name = LanguageManager.GetEntryAndReplaceValues("default_title_squad", new string[] { "3" }) });
        b.AISquads.Add(new AISquad() { ID = AI_SQUAD_ID++, Name = LanguageManager.GetEntryAndReplaceValues("default_title_squad", new string[] { "4" }) });
        b.AISquads.Add(new AISquad() { ID = AI_SQUAD_ID++, Name = LanguageManager.GetEntryAndReplaceValues("default_title_squad", new string[] { "5" }) });
        b.AISquads.Add(new AISquad() { ID = AI_SQUAD_ID++, Name = LanguageManager.GetEntryAndReplaceValues("default_title_squad", new string[] { "6" }) });
        return b;
    }

    /// <summary>
    /// A save without IsInit2 is treated as having no squad data: fresh controllers are built and
    /// the counter keeps its current value. Otherwise controllers are rebuilt from the save and the
    /// counter is restored, so new squads continue numbering after the saved IDs.
    /// </summary>
    public static void Load(SaveAISquadManager save)
    {
        if (!save.IsInit2)
        {
            ReInitStartNewGame();
            return;
        }
        foreach (SaveAIPlayerSquadController a in save.AIPlayerSquadControllers)
        {
            AIPlayerSquadController b = new AIPlayerSquadController();
            b.Load(a);
            AIPlayerSquadControllers.Add(b.AIPlayer.OwnerID, b);
        }
        AI_SQUAD_ID = save.AI_SQUAD_ID;
    }

    /// <summary>
    /// IsInit2 is always written as true, so reloading this record takes the restore path in Load.
    /// </summary>
    public static SaveAISquadManager Save()
    {
        SaveAISquadManager a = new SaveAISquadManager()
        {
            IsInit2 = true,
            AI_SQUAD_ID = AI_SQUAD_ID
        };
        foreach (KeyValuePair<int, AIPlayerSquadController> b in AIPlayerSquadControllers)
        {
            a.AIPlayerSquadControllers.Add(b.Value.Save());
        }
        return a;
    }

    public static void ReInitStartBeforeNewGame()
    {
        AI_SQUAD_ID = 1024;
        AIPlayerSquadControllers.Clear();
    }

    public static void DestroyAll()
    {
        AI_SQUAD_ID = 1024;
        AIPlayerSquadControllers.Clear();
    }

    public static AIPlayerSquadController GetAIPlayerSquadControllerByID(int aiPlayerID)
    {
        if (!AIPlayerSquadControllers.ContainsKey(aiPlayerID))
        {
            return null;
        }
        return AIPlayerSquadControllers[aiPlayerID];
    }

    /// <summary>
    /// Returns the squad at the index only when it has creatures. An unknown owner, an out-of-range
    /// index and an empty squad all give null.
    /// </summary>
    public static AISquad GetValidAISquadForKey(int aiPlayerID, int index)
    {
        if (!AIPlayerSquadControllers.ContainsKey(aiPlayerID))
        {
            return null;
        }
        AISquad a = AIPlayerSquadControllers[aiPlayerID].GetAISquadByIndex(index);
        if (a == null || !a.IsActive())
        {
            return null;
        }
        return a;
    }

    /// <summary>
    /// Copies the creatures one by one into the squad's own list, so later changes to the passed
    /// list do not touch the squad, and then publishes the new state.
    /// </summary>
    public static void NTSaveSquadClient(AISquad aiSquad, List<Creature> creatures)
    {
        aiSquad.Creatures.Clear();
        foreach (Creature c in creatures)
        {
            aiSquad.Creatures.Add(c);
        }
        NTStateUpdateClient(aiSquad);
    }

    public static void NTClearSquadClient(AISquad aiSquad)
    {
        aiSquad.Creatures.Clear();
        NTStateUpdateClient(aiSquad);
    }

    /// <summary>
    /// Returns without change when referencedObject is not an AISquad.
    /// </summary>
    public static void NTChangeNameSquadClient(object referencedObject, string name, string none)
    {
        AISquad aiSquad = referencedObject as AISquad;
        if (aiSquad == null)
            return;
        aiSquad.Name = name;
        NTStateUpdateClient(aiSquad);
    }

    /// <summary>
    /// Runs only when the local owner (MAIN_OWNER_ID) has a controller. Otherwise no message is
    /// queued and the menu is not refreshed. The update is queued under the squad's ID.
    /// </summary>
    public static void NTStateUpdateClient(AISquad aiSquad)
    {
        if (!AIPlayerSquadControllers.ContainsKey(NTSettings.MAIN_OWNER_ID))
        {
            return;
        }
        NTS_StateUpdateAISquad nts = aiSquad.CreateNTS();
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerAISquads.AddStateUpdate(nts.ID, nts);
        MainManager.UIManager.UISquadMenuPanelScript.ReInitSquads();
    }

    /// <summary>
    /// Ignored when the owner has no controller or no squad with the message's ID, so messages for
    /// unknown squads create nothing.
    /// </summary>
    public static void NTStateUpdateFromNTS(NTS_StateUpdateAISquad nts, int ownerID)
    {
        if (!AIPlayerSquadControllers.ContainsKey(ownerID))
        {
            return;
        }
        AISquad aiSquad = AIPlayerSquadControllers[ownerID].GetAISquadByID(nts.ID);
        if (aiSquad == null)
        {
            return;
        }
        aiSquad.SetFromNTS(nts);
    }

    /// <summary>
    /// A creature is selectable only if squads are enabled, it belongs to the local owner, and its
    /// status controller exists, is not destroyed and is not dead.
    /// </summary>
    public static bool IsCreatureValidToSelect(Creature creature)
    {
        if (IS_DISABLED)
            return false;
        if (creature == null)
            return false;
        if (creature.NTIdentity.OwnerID != NTSettings.MAIN_OWNER_ID)
            return false;
        CreatureStatusController c = Creature.TryGetStatusControllerOfCreature(creature);
        if (c == null || c.IsDestroyed || c.IsDead())
            return false;
        return true;
    }

    #region SquadController AI

    /// <summary>
    /// Starting and stopping a search both empty the claimed set. TryAddTerrainBlocksSquadUsed
    /// records blocks only between these two calls.
    /// </summary>
    public static void StartSquadJobSearch()
    {
        TERRAINBLOCKS_SQUAD_USED.Clear();
        IS_SEARCH_SQUAD = true;
    }

    public static void StopSquadJobSearch()
    {
        TERRAINBLOCKS_SQUAD_USED.Clear();
        IS_SEARCH_SQUAD = false;
    }

    public static bool IS_SEARCH_SQUAD = false;
    /// <summary>
    /// Blocks claimed during the current search. IsTerrainBlockUsedNpcJob reads this set whether or
    /// not a search is running.
    /// </summary>
    public static HashSet<TerrainBlock> TERRAINBLOCKS_SQUAD_USED = new HashSet<TerrainBlock>();

    public static void TryAddTerrainBlocksSquadUsed(TerrainBlock t)
    {
        if (!IS_SEARCH_SQUAD)
            return;
        if (!TERRAINBLOCKS_SQUAD_USED.Contains(t))
        {
            TERRAINBLOCKS_SQUAD_USED.Add(t);
        }
    }

    public static bool IsTerrainBlockUsedNpcJob(TerrainBlock t)
    {
        if (t == null)
            return false;
        return TERRAINBLOCKS_SQUAD_USED.Contains(t);
    }

    /// <summary>
    /// Shared scratch lists. SearchTerrainBlockAroundBlock returns terrainBlocksAround itself, so
    /// the next call overwrites the result and a caller that keeps it must copy it.
    /// </summary>
    static List<TerrainBlock> terrainBlocksAround = new List<TerrainBlock>();
    static List<TerrainNavLevel> openTerrainNavLevels = new List<TerrainNavLevel>();

    /// <summary>
    /// Breadth-first search from the block's nav level. It follows only links that are not yet
    /// marked and that pass IsTerrainNavLevelCrossingValid for tpnl, and it collects walkable
    /// blocks in visit order, starting block included. It stops at maxBlocks results, after range +
    /// 1 rings, once the queue index passes maxVisited, or when the queue runs out.
    /// </summary>
    public static List<TerrainBlock> SearchTerrainBlockAroundBlock(TerrainBlock terrainBlock, uint tpnl, int range, int maxBlocks)
    {
        terrainBlocksAround.Clear();
        if (terrainBlock == null || terrainBlock.TerrainNavLevel == null)
            return terrainBlocksAround;
        openTerrainNavLevels.Clear();
        int ringCount = 0;
        // ringCount counts finished BFS rings; ringEnd is the queue index where the current ring ends. The
        // start node alone makes ring 0.
        int ringEnd = 1;
        // Marks stop a level from being queued twice. Every queued level is unmarked again
        // afterwards, including levels never dequeued because of an early break, so later searches
        // are not blocked by stale marks.
        terrainBlock.TerrainNavLevel.IsMarkedPathSearch = true;
        openTerrainNavLevels.Add(terrainBlock.TerrainNavLevel);
        int maxVisited = 1000;
        for (int j = 0; j < openTerrainNavLevels.Count; j++)
        {
            TerrainNavLevel terrainNavLevel = openTerrainNavLevels[j];
            if (j > maxVisited)
            {
                break;
            }
            if (terrainNavLevel.TerrainBlock.IsWalkable)
            {
                terrainBlocksAround.Add(terrainNavLevel.TerrainBlock);
            }
            // The limit is checked after adding, so maxBlocks of 0 still returns the start block
            // when it is walkable.
            if (terrainBlocksAround.Count >= maxBlocks)
            {
                break;
            }
            foreach (TerrainNavLevel linkedNavLevel in terrainNavLevel.TerrainNavLevelLinks)
            {
                if (!linkedNavLevel.IsMarkedPathSearch && TerrainNavigationManager.IsTerrainNavLevelCrossingValid(linkedNavLevel, tpnl))
                {
                    linkedNavLevel.IsMarkedPathSearch = true;
                    openTerrainNavLevels.Add(linkedNavLevel);
                }
            }
            // When the last level of the current ring has been processed, everything queued so far
            // forms the next ring. With range 1, j = 0 finishes ring 0 (ringCount becomes 1,
            // ringEnd becomes 1 plus the number of neighbours). The neighbours are then processed
            // and ringCount reaches 2 = range + 1, so ring-2 levels are queued but never
            // collected. With range -1, range + 1 is 0, which ringCount never equals, so there is
            // no ring limit.
            if (j + 1 == ringEnd)
            {
                ringCount++;
                ringEnd = openTerrainNavLevels.Count;
                if (ringCount == range + 1)
                {
                    break;
                }
            }
        }
        foreach (TerrainNavLevel terrainNavLevel in openTerrainNavLevels)
        {
            terrainNavLevel.IsMarkedPathSearch = false;
        }
        openTerrainNavLevels.Clear();
        return terrainBlocksAround;
    }

    #endregion SquadController AI

    #region Squad Check for valid

    /// <summary>
    /// Prunes invalid creatures from every squad of the owner and refreshes the squad menu only if
    /// at least one creature was removed.
    /// </summary>
    public static void TryUpdateSquadsStillValid(int aiPlayerID)
    {
        AIPlayerSquadController a = GetAIPlayerSquadControllerByID(aiPlayerID);
        if (a == null)
            return;
        bool isSomeChange = false;
        foreach (AISquad aiSquad in a.AISquads)
        {
            if (CheckAISquadStillValid(aiSquad))
            {
                isSomeChange = true;
            }
        }
        if (isSomeChange)
        {
            MainManager.UIManager.UISquadMenuPanelScript.ReInitSquads();
        }
    }

    /// <summary>
    /// The i-- after RemoveAt re-checks the element that shifted into slot i. With [A, B, C] and B
    /// invalid, B is removed at i = 1, C moves to index 1, i drops to 0, and the next pass checks
    /// C.
    /// </summary>
    private static bool CheckAISquadStillValid(AISquad aiSquad)
    {
        bool isSomeChange = false;
        for (int i = 0; i < aiSquad.Creatures.Count; i ++)
        {
            Creature creature = aiSquad.Creatures[i];
            if (!IsAISquadCreatureStillValid(creature))
            {
                aiSquad.Creatures.RemoveAt(i);
                i --;
                isSomeChange = true;
            }
        }
        return isSomeChange;
    }

    /// <summary>
    /// A creature is invalid if it is null, its status controller is destroyed, its owning AI
    /// player is no longer flagged IsPlayer, or it is dead. The destroyed check comes first, so
    /// IsDead is called only on controllers that passed it.
    /// </summary>
    private static bool IsAISquadCreatureStillValid(Creature c)
    {
        if (c == null)
            return false;
        if (StatusController.IsSCDestroyed(c.LinkedCreatureStatusController))
            return false;
        if (!c.NTIdentity.GetAIPlayer().IsPlayer)
            return false;
        if (c.LinkedCreatureStatusController.IsDead())
            return false;
        return true;
    }

    #endregion Squad Check for valid
}
