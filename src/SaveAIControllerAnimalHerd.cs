/*
 * Serializable state of an animal herd: its state, type, owning AI player, last update timestamp,
 * alpha and member identity IDs, animal item, seed, spawn info string and index, and a respawn
 * cooldown. Nested records cover items, evolving, herd attack and nest defend events and predator
 * behaviour, plus a cooldown for special job checks.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIControllerAnimalHerd : SaveAIController
{
    /// <summary>
    /// Typed as the herd STATE enum even though the field is named Mode.
    /// </summary>
    public AIControllerAnimalHerd.STATE Mode;
    public AIControllerAnimalHerd.TYPE Type;
    public int AIPlayerID;
    public long TimeStampLastUpdate;
    public int NTIdentityIDAlpha;
    public int[] NTIdentityIdsCreatures;
    public int ItemIDAnimal;
    public int CurrentSeed;
    public string AIHerdSpawnInfoContainer;
    public int AIInfoIndex;
    public SaveNTTimerCoolDown NTTimerRespawnCreature = new SaveNTTimerCoolDown();
    /// <summary>
    /// Starts at -1 rather than 0, while AIInfoIndex starts at 0.
    /// </summary>
    public int TerrainBlockTarget = -1;
    public SaveAICItemsController AICItemsController = new SaveAICItemsController();
    public SaveAICEvolveController AICEvolveController = new SaveAICEvolveController();
    public SaveAICAnimalHerdAttackEventController AICAnimalHerdAttackEventController = new SaveAICAnimalHerdAttackEventController();
    public SaveAICAnimalNestDefendEventController AICAnimalNestDefendEventController = new SaveAICAnimalNestDefendEventController();
    public SaveAICAnimalPredatorController AICAnimalPredatorController = new SaveAICAnimalPredatorController();
    public SaveNTTimerCoolDown ntTimerCheckSpecialJob = new SaveNTTimerCoolDown();
}
