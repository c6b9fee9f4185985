/*
 * Plain data types describe spawned animal herds: one abstract container holds per-entry data such
 * as a key, spawn value, creature item and evolve info, and one abstract base holds shared
 * unit-count ranges and job wait-time pairs. A predator variant and a nest variant extend the base
 * with their own fields. The constructors only set defaults and hold no other logic.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract partial class AIHerdSpawnInfoContainer
{
    public bool IsLockedByDemo;

    public string KeyThis;

    public float SpawnValue;

    public ItemCreature ItemCreature;

    public AIEvolveInfo AIEvolveInfo;

    public float TimeCheckSpecialJob;

    public bool IsAnimalAttackPlantsEventMemeber;

    public Vector2 StartBCMProductionsFactor;

    protected AIHerdSpawnInfoContainer()
    {
        // Created here so the evolve info is non-null on any new instance.
        this.AIEvolveInfo = new AIEvolveInfo();
        this.TimeCheckSpecialJob = 15f;
        // Sets both components to zero, the same value the field would get without this line.
        this.StartBCMProductionsFactor = default(Vector2);
    }
}

public abstract partial class AIHerdSpawnInfo
{
    public string AITechKey;

    public Vector2 RespawnTime;

    public Vector2Int RangeAlpha;

    public Vector2Int RangeBetas;

    public Vector2Int RangePredators;

    public Vector2 WaitTimeJobAttack;

    public Vector2 WaitTimeJobDefend;

    public Vector2 WaitTimeJobJump;

    public Vector2 WaitTimeJobJumpDefend;

    public Vector2 WaitTimeJobJumpAttack;

    public AIAnimalHerdAttackEventInfo AIAnimalHerdAttackEventInfo;

    protected AIHerdSpawnInfo()
    {
        this.AITechKey = "start";
        // Both components are 10000, so the pair holds one value twice.
        this.RespawnTime = new Vector2(10000f, 10000f);
        this.RangeAlpha = new Vector2Int(10, 20);
        this.RangeBetas = new Vector2Int(2, 5);
        this.RangePredators = new Vector2Int(4, 6);
        this.WaitTimeJobAttack = new Vector2(30f, 40f);
        this.WaitTimeJobDefend = new Vector2(10f, 20f);
        this.WaitTimeJobJump = new Vector2(120f, 240f);
        this.WaitTimeJobJumpDefend = new Vector2(120f, 240f);
        this.WaitTimeJobJumpAttack = new Vector2(20f, 40f);
        // Each instance gets its own event info object rather than sharing one.
        this.AIAnimalHerdAttackEventInfo = new AIAnimalHerdAttackEventInfo();
    }
}

public partial class AIHerdSpawnInfoPredator :
    AIHerdSpawnInfo
{
    public Vector2Int SpawnRangeStart;

    public int MaxUnits;

    public Vector2 PredatorAttackTime;

    public Vector2 PredatorAttackRetryTime;

    public Vector2 PredatorInModeTime;

    public AIHerdSpawnInfoPredator()
    {
        this.SpawnRangeStart = new Vector2Int(4, 6);
        // Predator timing pairs default to 7200–10080, 480–720 and 1440–2880 in order of
        // declaration.
        this.PredatorAttackTime = new Vector2(7200f, 10080f);
        this.PredatorAttackRetryTime = new Vector2(480f, 720f);
        this.PredatorInModeTime = new Vector2(1440f, 2880f);
    }
}

public partial class AIHerdSpawnInfoNest :
    AIHerdSpawnInfo
{
    public int ItemNestID;

    public float NextMaxHealth;

    public int Level;

    public int MaxUnits;

    public AIAnimalNestDefenseEventInfo AIAnimalNestDefenseEventInfo;

    public List<AIAnimalNestUnitSlot> AIAnimalNestUnitSlots;

    public Vector2 StartSpawnFactor;

    public AIHerdSpawnInfoNest()
    {
        this.StartSpawnFactor = new Vector2(0.7f, 0.9f);
        // Each nest starts with its own defense event info and an empty slot list it does not
        // share.
        this.AIAnimalNestDefenseEventInfo = new AIAnimalNestDefenseEventInfo();
        this.AIAnimalNestUnitSlots = new List<AIAnimalNestUnitSlot>();
    }
}
