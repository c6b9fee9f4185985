/*
 * Runs a server-side lightning system that picks a random target type, finds a suitable exposed
 * target of that type and spawns a strike on it, or on a protecting lightning protector instead.
 * UpdateServer advances two timers. When NTTimerNext fires it is re-rolled, and a strike is
 * attempted only if NTTimerWait also passes. Every strike on a real type re-arms NTTimerWait with
 * the cooldown. The per-type methods share one pattern: gather candidates, take the first one not
 * covered from above, then either hit it or hit a random protector guarding it.
 */
using System; // Guid
using System.Collections; // IEnumerator
using System.Collections.Generic; // List<T>
using System.Linq; // OrderBy, LINQ methods

using UnityEngine; // Vector3, Color etc.
using UnityEngine.UI; // Ui elements, like button, image, text

public class AIETLightingstrikeController
{
    /// <summary>
    /// Target categories for the weighted pick; NONE is also a weighted outcome and means no strike
    /// happens for that roll.
    /// </summary>
    public enum TYPE : int { BUILD_COMPONENT = 0, NPC, ANIMAL, TERRAINPLANT, TERRAINTREE, NONE }
    public bool IsActive = false;
    /// <summary>
    /// Decides when a strike attempt is rolled; it is re-armed with a fresh random delay every time
    /// it fires.
    /// </summary>
    public NTTimerCoolDown NTTimerNext = new NTTimerCoolDown(4000);
    /// <summary>
    /// Gates attempts after a strike: a fired NTTimerNext only strikes if this timer's Check
    /// passes, and it is re-armed with the cooldown after each non-NONE strike.
    /// </summary>
    public NTTimerCoolDown NTTimerWait = new NTTimerCoolDown(2000);

    /// <summary>
    /// HIT means the chosen target was struck, PROTECTED means a guarding protector was struck
    /// instead, LP means the candidate was itself a protector, and NULL means no candidate
    /// qualified.
    /// </summary>
    public enum RETURN_VALUE : int { NULL = 0, HIT, PROTECTED, LP }
    /// <summary>
    /// Candidate buffers below are cleared at the start of each strike, so they only ever hold the
    /// current attempt's candidates.
    /// </summary>
    List<Creature> creaturesToCheck = new List<Creature>();
    /// <summary>
    /// Caps how many randomly sampled plants or build components are tested per strike.
    /// </summary>
    static int MAX_TERRAINPLANTS_CHECK = 50;
    static int MAX_BUILDCOMPONENTS_CHECK = 50;
    List<TerrainPlant> terrainPlantsCheck = new List<TerrainPlant>();
    List<TerrainPlant> allTerrainPlants = new List<TerrainPlant>();
    List<TerrainTree> allTerrainTrees = new List<TerrainTree>();
    List<BuildComponent> buildComponentsCheck = new List<BuildComponent>();
    /// <summary>
    /// Filled just before each upward cast with the tested object's own hit colliders, so the
    /// object does not count as cover over itself.
    /// </summary>
    List<Collider> collidersToIgnore = new List<Collider>();

    public AIETLightingstrikeController() { }

    /// <summary>
    /// Restores only the active flag and both timer states; the candidate lists are rebuilt on
    /// every strike, so they are not saved.
    /// </summary>
    public void Load(SaveAIETLightingstrikeController save)
    {
        IsActive = save.IsActive;

        NTTimerNext.Load(save.NTTimerNext);
        NTTimerWait.Load(save.NTTimerWait);
    }

    public SaveAIETLightingstrikeController Save()
    {
        return new SaveAIETLightingstrikeController()
        {
            IsActive = IsActive,
            NTTimerNext = NTTimerNext.Save(),
            NTTimerWait = NTTimerWait.Save()
        };
    }

    /// <summary>
    /// The offset is added to the first rolled delay, which pushes the first attempt later by that
    /// amount.
    /// </summary>
    public void SetActive(bool isActive, float offSet)
    {
        IsActive = isActive;
        ResetNTTimerNext(offSet);
        NTTimerWait.SetMax();
    }

    /// <summary>
    /// The delay is a random spawn rate scaled by the probability modifier plus the offset, then
    /// multiplied by 1000 and truncated to long. For example, a roll of 30 with modifier 1.5 and
    /// offset 10 gives 55, which is passed to ReInit as 55000.
    /// </summary>
    private void ResetNTTimerNext(float offset)
    {
        float curTime = TRandom.Range(AIDifficultyManager.LIGHTINGSTRIKE_SPAWN_RATE) * AIDifficultyManager.DIFF_MODIFIER_LIGHTINGSTRIKE_PROBABILITY + offset;
        NTTimerNext.ReInit((long)(curTime * 1000f));
    }

    // on Server
    public void UpdateServer()
    {
        // While inactive the timers are not advanced, so they resume from where they stopped when
        // the controller is reactivated.
        if (!IsActive) { return; }
        NTTimerNext.Update();
        NTTimerWait.Update();
        
        if (NTTimerNext.CheckWithReset() == true)
        {
            // The next interval is re-rolled even when the wait gate blocks the strike, so blocked
            // rolls still use up their turn.
            ResetNTTimerNext(0f);
            if (NTTimerWait.Check() == true)
            {
                MakeLightingStrikeAction();
            }
        }
    }
    private void MakeLightingStrikeAction()
    {
        // TChance is shared, so it is cleared before the entries are added and again after the
        // pick so that no weights are left behind for other users.
        TChance.Clear();
        TChance.AddTProbability(TYPE.NONE, AIDifficultyManager.DIFF_MODIFIER__LIGHTINGSTRIKE_HIT_PROBABILITY.VALUE_NONE);
        TChance.AddTProbability(TYPE.BUILD_COMPONENT, AIDifficultyManager.DIFF_MODIFIER__LIGHTINGSTRIKE_HIT_PROBABILITY.VALUE_BUILDCOMPONENT);
        TChance.AddTProbability(TYPE.TERRAINPLANT, AIDifficultyManager.DIFF_MODIFIER__LIGHTINGSTRIKE_HIT_PROBABILITY.VALUE_TERRAINPLANT);
        TChance.AddTProbability(TYPE.TERRAINTREE, AIDifficultyManager.DIFF_MODIFIER__LIGHTINGSTRIKE_HIT_PROBABILITY.VALUE_TERRAINTREE);
        TChance.AddTProbability(TYPE.NPC, AIDifficultyManager.DIFF_MODIFIER__LIGHTINGSTRIKE_HIT_PROBABILITY.VALUE_NPC);
        TChance.AddTProbability(TYPE.ANIMAL, AIDifficultyManager.DIFF_MODIFIER__LIGHTINGSTRIKE_HIT_PROBABILITY.VALUE_ANIMAL);
        TChance.Calculate();
        // The picked value is cast back to TYPE, so the entries must be added with TYPE keys
        // exactly as above.
        TYPE t = (TYPE)TChance.GetWithProbability();
        TChance.Clear();

        RETURN_VALUE rv = RETURN_VALUE.NULL;
        if (t == TYPE.BUILD_COMPONENT)
        {
            rv = MakeLightingStrikeActionBuildComponent();
            // The cooldown is re-armed whether the strike returned HIT, PROTECTED, LP or NULL;
            // only NONE leaves NTTimerWait untouched.
            NTTimerWait.ReInit((long)(AIDifficultyManager.DIFF_MODIFIER_LIGHTINGSTRIKE_COOLDOWN * 1000f));
            Log.Writeln("LS on BC: " + rv);
        }
        else if(t == TYPE.NPC)
        {
            rv = MakeLightingStrikeActionNpc();
            NTTimerWait.ReInit((long)(AIDifficultyManager.DIFF_MODIFIER_LIGHTINGSTRIKE_COOLDOWN * 1000f));
            Log.Writeln("LS on Npc: " + rv);
        }
        else if (t == TYPE.ANIMAL)
        {
            rv = MakeLightingStrikeActionAnimal();
            NTTimerWait.ReInit((long)(AIDifficultyManager.DIFF_MODIFIER_LIGHTINGSTRIKE_COOLDOWN * 1000f));
            Log.Writeln("LS on Animal: " + rv);
        }
        else if(t == TYPE.TERRAINPLANT)
        {
            rv = MakeLightingStrikeActionTerrainPlant();
            NTTimerWait.ReInit((long)(AIDifficultyManager.DIFF_MODIFIER_LIGHTINGSTRIKE_COOLDOWN * 1000f));
            Log.Writeln("LS on TerrainPlant: " + rv);
        }
        else if(t == TYPE.TERRAINTREE)
        {
            rv = MakeLightingStrikeActionTerrainTree();
            NTTimerWait.ReInit((long)(AIDifficultyManager.DIFF_MODIFIER_LIGHTINGSTRIKE_COOLDOWN * 1000f));
            Log.Writeln("LS on TerrainTree: " + rv);
        }
        else if(t == TYPE.NONE)
        {
            Log.Writeln("LS on None: " + rv);
        }
    }
    private RETURN_VALUE MakeLightingStrikeActionNpc()
    {
        creaturesToCheck.Clear();
        // Samples up to 5 random NPCs; if none are exposed, the result is NULL even though other
        // NPCs may be exposed.
        TRandom.GetRandomValuesOfList(NpcManager.Npcs, this.creaturesToCheck, 5);
        return MakeLightingStrikeActionCreature();
    }
    private RETURN_VALUE MakeLightingStrikeActionAnimal()
    {
        creaturesToCheck.Clear();

        Npc randomNpc = TRandom.GetRandomValueOfList(NpcManager.Npcs);
        // With no NPC to anchor on, 5 random animals are sampled instead of running the distance
        // search.
        if (randomNpc == null)
        {
            TRandom.GetRandomValuesOfList(NpcManager.Animals, this.creaturesToCheck, 5);
        }
        else
        {
            TDistanceSearch.Clear();
            foreach (Animal a in NpcManager.Animals)
            {
                // The third argument is passed as 0 for every animal.
                TDistanceSearch.Add(a, a.AnimalStatusController.GetAimMiddlePosition(), 0f);
            }
            TDistanceSearch.SearchSL(randomNpc.NpcStatusController.GetAimMiddlePosition(), TDistanceSearch.MODE.SEARCH_3D, false);
            // Up to the first 20 search entries are taken, then shuffled so the same animal is not
            // always tried first.
            for (int i = 0; i < 20 && i < TDistanceSearch.TDistanceMembers.Count; ++i)
            {
                creaturesToCheck.Add((Creature)TDistanceSearch.TDistanceMembers[i].ReferencedObject);
            }
            // Clearing the shared TDistanceSearch after copying releases the animal references it
            // held for this search.
            TDistanceSearch.Clear();
            TRandom.ShuffleListRandom(this.creaturesToCheck);
        }
        return MakeLightingStrikeActionCreature();
    }
    private RETURN_VALUE MakeLightingStrikeActionCreature()
    {
        // This is set only together with t, so the later protected check effectively runs only for
        // the chosen creature.
        List<BuildComponentLightningProtector> lightninggProtected = null;
        Creature t = null;
        foreach (Creature c in creaturesToCheck)
        {
            CreatureStatusController csc = Creature.TryGetStatusControllerOfCreature(c);
            // Dead creatures and creatures covered from above are skipped, and the first remaining
            // one in list order is chosen.
            if (csc.IsDead()) { continue; }
            if (CheckCreatureUnderSomething(c)) { continue; }

            lightninggProtected = BuildWeatherManager.CheckProtectedByLightingProtector(c);
            t = c;
            break;
        }
        
        if (t != null)
        {
            if (lightninggProtected == null || lightninggProtected.Count == 0)
            {
                AIEventManager.SpawnLightingStrikeOnObjectServer(t);
                return RETURN_VALUE.HIT;
            }
        }
        // A protected target is never struck; one of its protectors, picked at random, takes the
        // strike instead.
        if (lightninggProtected != null && lightninggProtected.Count != 0)
        {
            BuildComponentLightningProtector removeProtector = TRandom.GetRandomValueOfList(lightninggProtected);
            AIEventManager.SpawnLightingStrikeOnObjectServer(removeProtector);
            return RETURN_VALUE.PROTECTED;
        }
        return RETURN_VALUE.NULL;
    }
    private RETURN_VALUE MakeLightingStrikeActionTerrainPlant()
    {
        terrainPlantsCheck.Clear();
        allTerrainPlants.Clear();
        // Every plant in every plant zone is collected on each strike before sampling, so this
        // cost grows with the number of plants in the world.
        foreach (TerrainZonePlants zp in MainManager.TerrainZoneManager.TerrainZonesPlants)
        {
           foreach (KeyValuePair<TerrainBlock,TerrainZoneSlot> kvp in zp.TerrainBlockZoneAreaDict)
           {
                // Every slot value in a plant zone must be a TerrainZonePlantSlot, or this cast
                // throws InvalidCastException.
                TerrainZonePlantSlot tzps = (TerrainZonePlantSlot) kvp.Value;
                if(tzps.TerrainPlant != null)
                {
                    allTerrainPlants.Add(tzps.TerrainPlant);
                }
           }
        }
        TRandom.GetRandomValuesOfList(allTerrainPlants, terrainPlantsCheck, MAX_TERRAINPLANTS_CHECK);

        List<BuildComponentLightningProtector> lightninggProtected = null;
        TerrainPlant t = null;
        foreach (TerrainPlant tp in terrainPlantsCheck)
        {
            if (CheckTerrainPlantUnderSomething(tp)) { continue; }
            
            lightninggProtected = BuildWeatherManager.CheckProtectedByLightingProtector(tp);
            t = tp;
            break;
        }

        if (t != null)
        {
            if (lightninggProtected == null || lightninggProtected.Count == 0)
            {
                // The plant's terrain block is struck, not the plant object, unlike the tree and
                // creature branches.
                AIEventManager.SpawnLightingStrikeOnObjectServer(t.TerrainBlock);
                return RETURN_VALUE.HIT;
            }
        }
        if (lightninggProtected != null && lightninggProtected.Count != 0)
        {
            BuildComponentLightningProtector removeProtector = TRandom.GetRandomValueOfList(lightninggProtected);
            AIEventManager.SpawnLightingStrikeOnObjectServer(removeProtector);
            return RETURN_VALUE.PROTECTED;
        }
        return RETURN_VALUE.NULL;
    }
    private RETURN_VALUE MakeLightingStrikeActionTerrainTree()
    {
        allTerrainTrees.Clear();
        // The field is replaced by the returned list, and trees are tried in that list's order
        // with no random sampling or cap.
        allTerrainTrees = AISF.GetTerrainTreeForFireGlobal();

        List<BuildComponentLightningProtector> lightninggProtected = null;
        TerrainTree t = null;
        foreach (TerrainTree tt in allTerrainTrees)
        {
            if (CheckTerrainTreeUnderSomething(tt)) { continue; }
            
            lightninggProtected = BuildWeatherManager.CheckProtectedByLightingProtector(tt);
            t = tt;
            break;
        }

        if (t != null)
        {
            if (lightninggProtected == null || lightninggProtected.Count == 0)
            {
                AIEventManager.SpawnLightingStrikeOnObjectServer(t);
                return RETURN_VALUE.HIT;
            }
        }
        if (lightninggProtected != null && lightninggProtected.Count != 0)
        {
            BuildComponentLightningProtector removeProtector = TRandom.GetRandomValueOfList(lightninggProtected);
            AIEventManager.SpawnLightingStrikeOnObjectServer(removeProtector);
            return RETURN_VALUE.PROTECTED;
        }
        return RETURN_VALUE.NULL;
    }
    private RETURN_VALUE MakeLightingStrikeActionBuildComponent()
    {
        buildComponentsCheck.Clear();
        TRandom.GetRandomValuesOfList(BuildWeatherManager.BuildComponentsLSProbability, buildComponentsCheck, MAX_BUILDCOMPONENTS_CHECK);

        List<BuildComponentLightningProtector> lightninggProtected = null;
        BuildComponent t = null;
        foreach (BuildComponent bc in buildComponentsCheck)
        {
            // Components inside a room with a closed roof are skipped before any raycast is made.
            if (bc.ReferencedRoom != null && bc.ReferencedRoom.IsRoofClosed) { continue; }
            if (CheckBuildComponentUnderSomething(bc)) { continue; }
            // A protector that is exposed is struck directly and returns LP without looking for
            // other protectors that guard it.
            if(bc is BuildComponentLightningProtector)
            {
                AIEventManager.SpawnLightingStrikeOnObjectServer(bc);
                return RETURN_VALUE.LP;
            }
            
            lightninggProtected = BuildWeatherManager.CheckProtectedByLightingProtector(bc);            
            t = bc;
            break;
        }

        if(t != null)
        {
            if (lightninggProtected == null || lightninggProtected.Count == 0)
            {
                AIEventManager.SpawnLightingStrikeOnObjectServer(t);
                return RETURN_VALUE.HIT;
            }
        }
        if (lightninggProtected != null && lightninggProtected.Count != 0)
        {
            BuildComponentLightningProtector removeProtector = TRandom.GetRandomValueOfList(lightninggProtected);
            AIEventManager.SpawnLightingStrikeOnObjectServer(removeProtector);
            return RETURN_VALUE.PROTECTED;
        }

        return RETURN_VALUE.NULL;
    }
    /// <summary>
    /// Returns true when an upward sphere cast finds anything on the combat layer above the
    /// component. The cast has radius 0.05, length 100 and starts at the BCMLightingProtecorInfo
    /// position.
    /// </summary>
    private bool CheckBuildComponentUnderSomething(BuildComponent b)
    {
        collidersToIgnore.Clear();
        foreach (StatusControllerHitListener shl in b.BuildComponentStatusController.StatusControllerHitListeners)
        {
            collidersToIgnore.Add(shl.GetComponent<Collider>());
        }
        // The ignore must stay in place around the cast; stopping it afterwards restores these
        // colliders for normal combat hits.
        CombatManager.StartColliderIgnore(collidersToIgnore);
        RaycastHit h;
        bool rv = Physics.SphereCast(b.BCM.BCMLightingProtecorInfo.Position, 0.05f, new Vector3(0f,1f,0f), out h, 100.0f, MainManager.Constants.LAYERMASK_COMBAT);
        CombatManager.StopColliderIgnore(collidersToIgnore);
        return rv;
    }
    /// <summary>
    /// Same upward test as for build components, but it starts at the creature's aim middle
    /// position and excludes the creature's own hit colliders.
    /// </summary>
    private bool CheckCreatureUnderSomething(Creature n)
    {
        CreatureStatusController csc = Creature.TryGetStatusControllerOfCreature(n);
        collidersToIgnore.Clear();
        foreach (StatusControllerHitListener shl in csc.StatusControllerHitListeners)
        {
            collidersToIgnore.Add(shl.GetComponent<Collider>());
        }
        CombatManager.StartColliderIgnore(collidersToIgnore);
        RaycastHit h;
        bool rv = Physics.SphereCast(csc.GetAimMiddlePosition(), 0.05f, new Vector3(0f, 1f, 0f), out h, 100.0f, MainManager.Constants.LAYERMASK_COMBAT);
        CombatManager.StopColliderIgnore(collidersToIgnore);
        return rv;
    }
    /// <summary>
    /// Plants and trees set no ignore list, so any combat-layer collider above the position
    /// returned by TF counts as cover.
    /// </summary>
    private bool CheckTerrainPlantUnderSomething(TerrainPlant t)
    {
        Vector3 end = TF.GetTerrainBlockGlobalTopMiddlePosition(t.TerrainBlock);
        RaycastHit h;
        bool rv = Physics.SphereCast(end, 0.05f, new Vector3(0f, 1f, 0f), out h, 100.0f, MainManager.Constants.LAYERMASK_COMBAT);
        return rv;
    }
    private bool CheckTerrainTreeUnderSomething(TerrainTree t)
    {
        Vector3 end = TF.GetTerrainBlockGlobalTopMiddlePosition(t.TerrainBlock);
        RaycastHit h;
        bool rv = Physics.SphereCast(end, 0.05f, new Vector3(0f, 1f, 0f), out h, 100.0f, MainManager.Constants.LAYERMASK_COMBAT);
        return rv;
    }

    public void Clear()
    {
        
    }
}
