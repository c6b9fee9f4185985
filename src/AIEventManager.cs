/*
 * Keeps the game's live AI events and pre-events, and creates, updates, removes, saves and loads
 * them. Most kinds follow one path: a server method takes an ID from CreateEventIDServer, fills an
 * NTS_ message, runs the private NT_ handler locally and sends the message through
 * NetworkAIEventManager. Clients run the same handler from the matching Client method, so both
 * sides build the event through AddAIEvent and an AfterInit-style call. Removal travels the same
 * way through NT_AIEventRemove. All callers share the static lists and the EVENT_ID counter, and
 * lightning strikes on buildings walk the power cable network breadth first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class AIEventManager
{
    ////////// HERE EVENTIDS STARTS:
    //////////
    public const int EVENTID_LIGHTINGSTRIKE_BC = 0;
    /// <summary>
    /// Chosen by TryCreateAILightingStrikeEvent and NT_SpawnLightingsStrikeOnBuildComponentsServer
    /// when the struck component is a BuildComponentLightningProtector, in place of
    /// EVENTID_LIGHTINGSTRIKE_BC.
    /// </summary>
    public const int EVENTID_LIGHTINGSTRIKE_BCLP = 1;
    /// <summary>
    /// Only Npcs hit by lightning get an event with this definition; animals hit by lightning only
    /// produce a log message.
    /// </summary>
    public const int EVENTID_LIGHTINGSTRIKE_CREATURE = 2;
    public const int EVENTID_LIGHTINGSTRIKE_GROUND = 3;
    /// <summary>
    /// The short circuit definition supplies its own strike info, and its events spawn spark
    /// effects instead of a lightning bolt.
    /// </summary>
    public const int EVENTID_SHORTCIRCUIT = 4;
    public const int EVENTID_COLONISTREQUEST = 5;
    public const int EVENTID_COLONISTBREAKDOWN_DEFAULT = 6;
    public const int EVENTID_COLONISTBREAKDOWN_DESTROYCONSTRUCTIONS = 7;
    public const int EVENTID_COLONISTBREAKDOWN_ATTACKMELEECOLONISTS = 8;
    public const int EVENTID_COLONISTBREAKDOWN_ATTACKMELEEANIMALS = 9;
    public const int EVENTID_COLONISTBREAKDOWN_DRINKANDEAT = 10;
    public const int EVENTID_COLONISTBREAKDOWN_RSFIGHT = 11;
    public const int EVENTID_COLONISTBREAKDOWN_PYROTECHNICIAN = 12;

    /// <summary>
    /// Read only for its lightning info in NT_SpawnLightingStrikeOnTerrainTreeServer; a tree strike
    /// writes a log message but adds no event.
    /// </summary>
    public const int EVENTID_LIGHTINGSTRIKE_TERRAINTREE = 13;

    /// <summary>
    /// Used by NT_AIEventAnimalHerdAttack for the DEFEND_NEST herd state.
    /// </summary>
    public const int EVENTID_ANIMALDEFEND_NEST = 24;    //Animal build nest defend
    /// <summary>
    /// Used by NT_AIEventAnimalHerdAttack for the ATTACK herd state.
    /// </summary>
    public const int EVENTID_ANIMALATTACK_DIRECT = 25;  //Animal herd attack direct

    /// <summary>
    /// Used by NT_AIEventAnimalHerdAttack for the ATTACK_PLANT herd state.
    /// </summary>
    public const int EVENTID_ENEMYATTACK_DEFAULT_PREPARE = 27;

    public const int EVENTID_ANIMALATTACK_PLANTS = 29;  //Animal herd attack plants

    public const int EVENTID_WANDERERDRUNKEN = 30;
    public const int EVENTID_WANDERERMYSTERIOUS = 72;
    public const int EVENTID_INTERACTION = 31;

    public const int EVENTID_WANDERERDEFAULT = 32;
    /// <summary>
    /// The reactor events take these fixed definitions, and every AI player becomes an owner,
    /// whatever OwnerID the message carries.
    /// </summary>
    public const int EVENTID_NUCLEARREACTOR_DAMAGED = 33;
    public const int EVENTID_NUCLEARREACTOR_EXPLODED = 34;

    /// <summary>
    /// The four nest handlers below use EVENTID_ANIMALNEST, EVENTID_ANIMALNESTATTACK and
    /// EVENTID_ANIMALNESTDEFEND directly. The final attack takes its item ID from the message
    /// instead.
    /// </summary>
    public const int EVENTID_ANIMALNEST = 35;           //Animal herd create nest
    public const int EVENTID_ANIMALNESTATTACK = 36;      //Animals with nest attack event (Nest created, now attacking)
    public const int EVENTID_ANIMALNESTDEFEND = 37;      //Animlas with nest defend event (No attack possible any more after X amount, Fleeing nest, hiding in nest and defenmd nest)
    public const int EVENTID_ANIMALNESTATTACKFINAL = 38; //Animals with nest attack event (Really hard attack)
    public const int EVENTID_ANIMALNESTATTACKRAGE = 39;  //Animals with nest attack event (Rage, random next to main)

    public const int EVENTID_ENEMYATTACK_REVENGE_DRUNKENWANDERER = 40;
    public const int EVENTID_GANGATTACK_DEFAULT_PREPARE = 41;

    public const int EVENTID_PLAYERGROUP_ACEOFDEATH = 43;

    public const int EVENTID_TRADERSDEFAULT = 44;

    /// <summary>
    /// NT_AIEventPlayerTrade picks one of these three from the trade TYPE carried in the message.
    /// </summary>
    public const int EVENTID_AIPLAYERTRADE_OFFER = 48;
    public const int EVENTID_AIPLAYERTRADE_RECEIVE = 49;
    public const int EVENTID_AIPLAYERTRADE_COUNTEROFFER = 50;

    /// <summary>
    /// Every quest type except the nest attack and the multiplayer invite uses this one definition,
    /// and AfterInit varies by quest type.
    /// </summary>
    public const int EVENTID_AIQUEST = 51;
    public const int EVENTID_AIQUEST_MP_INVITE = 54;

    /// <summary>
    /// NT_SendAIEventAnimalDefendServer sends the defend definition when the defend event first
    /// spawns and the attack definition when NT_SendAIEventAnimalDefendAttackServer is called
    /// later.
    /// </summary>
    public const int EVENTID_ANIMALDEFEND_CENTIPEDES = 52;
    public const int EVENTID_ANIMALDEFEND_ATTACK_CENTIPEDES = 53;

    public const int EVENTID_ANIMALATTACK = 56;

    /// <summary>
    /// The relationship spawners pass these as the item ID inside the message; the handler does not
    /// choose between them.
    /// </summary>
    public const int EVENTID_RELATIONSHIP_PARNTER = 57;
    public const int EVENTID_RELATIONSHIP_FIGHT = 58;
    public const int EVENTID_RELATIONSHIP_MARRIAGE = 59;
    public const int EVENTID_RELATIONSHIP_BREAKUP = 60;

    /// <summary>
    /// Each prisoner spawner below pairs one of these definitions with a matching
    /// AIEventPrisoner.TYPE.
    /// </summary>
    public const int EVENTID_PRISONER_JOIN = 61;
    public const int EVENTID_PRISONER_BREAKWILL = 62;
    public const int EVENTID_PRISONER_BREAKOUT = 63;
    public const int EVENTID_PRISONER_FIGHT_INMATES = 64;
    public const int EVENTID_PRISONER_RUNAWAY = 69;
    public const int EVENTID_PRISONER_WEAPONFOUND = 70;

    public const int EVENTID_TRADERSCOLONISTS = 65;

    public const int EVENTID_PRISONBROTHERS = 66; //used as EVENTID_CAPTIVESFLEE
    public const int EVENTID_TAME_ANIMAL_JOIN = 73;

    public const int EVENTID_ANIMALHERD = 75;
    public const int EVENTID_ANIMALHERD_PREDATOR = 78;

    

    /// <summary>
    /// Looked up in ItemAIEvents like the others. The game-over, new-colonist, demo-end and end
    /// handlers pass these fixed IDs instead of an ID read from the message.
    /// </summary>
    public const int EVENTID_GAMEOVER = 4514;
    public const int EVENTID_GAMEOVER_NEWCOLONIST = 4515;
    public const int EVENTID_DEMOENDEVENT = 4516;
    public const int EVENTID_ENDEVENT = 4567;

    /// <summary>
    /// TryAddAIEventAnimalCage maps the three cage controller types onto these definitions.
    /// </summary>
    public const int EVENTID_ANIMALCAGE_LOCK = 79;
    public const int EVENTID_ANIMALCAGE_FLEE = 80;
    public const int EVENTID_ANIMALCAGE_DIED = 81;

    /// <summary>
    /// Environment events take their item ID from the caller; the event type comes from the
    /// definition's AIEventEnvironmentEventInfo, not from these constants.
    /// </summary>
    public const int EVENTID_WILDFIRE_DEFAULT = 85;
    public const int EVENTID_VOLCANO_DEFAULT = 90;
    public const int EVENTID_CARRION_DEFAULT = -5;




    //////////
    // HERE EVENTIDS ENDS:


    public static int EVENT_ID = 0;

    /// <summary>
    /// Event definitions keyed by item ID, filled only through LoadItemAIEventFromLoad. AddAIEvent,
    /// AddAIPreEvent and the lightning methods index this dictionary directly, so an unknown item
    /// ID throws KeyNotFoundException there, while GetItemAIEventByID returns null for it.
    /// </summary>
    public static Dictionary<int, ItemAIEvent> ItemAIEvents = new Dictionary<int, ItemAIEvent>();
    /// <summary>
    /// Live events on this peer. Lookups by ID scan the whole list, and every removal goes through
    /// NT_AIEventRemove, which takes the event out of this list. Server loops that remove while
    /// iterating step their index back after each removal.
    /// </summary>
    public static List<AIEvent> AIEvents = new List<AIEvent>();
    /// <summary>
    /// Pre-events are updated only in UpdateAIEventManagerServer, and are dropped there once they
    /// report invalid or finished. AddAIPreEvent does not send them to clients.
    /// </summary>
    public static List<AIPreEvent> AIPreEvents = new List<AIPreEvent>();

    /// <summary>
    /// Both comparers order by ascending EventID; Load uses them to sort the rebuilt lists.
    /// </summary>
    private static readonly Comparison<AIPreEvent> comparisonAIPreEvent = (x, y) => x.EventID.CompareTo(y.EventID);
    private static readonly Comparison<AIEvent> comparisonAIEvent = (x, y) => x.EventID.CompareTo(y.EventID);

    /// <summary>
    /// Gathers matching trade events first, because NT_AIEventRemoveServer removes from AIEvents,
    /// and removing while a foreach walks AIEvents would throw InvalidOperationException.
    /// </summary>
    private static List<AIEvent> aiEventsToRemovePlayerTrade = new List<AIEvent>();
    /// <summary>
    /// Cleared at the start of AddAIEventQuest. NT_AIEventQuestServer copies it into the message
    /// with ToArray, so its contents after the call do not matter.
    /// </summary>
    private static List<int> ntIdentidyIdsQuest = new List<int>();

    /// <summary>
    /// Npc scratch lists. TrySpawnAIEventNpcPlayerGroupServer fills all three;
    /// NT_AIEventNpcPlayerGroup clears npcsA and npcsB and refills them with the Npcs resolved from
    /// the message's identity IDs before passing them to InitAfter.
    /// </summary>
    private static List<Npc> npcsR = new List<Npc>();
    private static List<Npc> npcsA = new List<Npc>();
    private static List<Npc> npcsB = new List<Npc>();

    /// <summary>
    /// Owner IDs gathered for one lightning event. TryCreateAILightingStrikeEvent clears the list
    /// at the start of every call and passes it to AddAIEvent as the event's owners.
    /// </summary>
    private static List<int> ownerIdsLightingStrike = new List<int>();

    /// <summary>
    /// Unburned plants around a ground strike. The same list is sent in the message and then handed
    /// to DestroyTerrainPlantsServer.
    /// </summary>
    private static List<TerrainPlant> terrainPlantsDestroyed = new List<TerrainPlant>();

    /// <summary>
    /// Components whose new health came out at exactly 0 during one component strike. They are
    /// destroyed and checked for explosions only after the event has been sent.
    /// </summary>
    private static List<BuildComponent> buildComponentsDestroyed = new List<BuildComponent>();

    /// <summary>
    /// Neighbour slots filled by BuildPowerManager during the cable search. Init must add the six
    /// null entries before any component strike: with an empty list, the search loops over zero
    /// slots and never reaches past the root cable.
    /// </summary>
    private static List<BuildPowerManager.TerrainBlockPowerCableData> powerCables = new List<BuildPowerManager.TerrainBlockPowerCableData>();

    /// <summary>
    /// One component reached by the cable search, with the breadth-first level it was found at.
    /// Level 0 is the root cable's level, or the struck component itself when no cable sits under
    /// it.
    /// </summary>
    private struct BCLightingStrikeInfo
    {
        public BuildComponent BuildComponent;
        public int SearchDepth;
    }

    /// <summary>
    /// Result list of GetBuildComponentsFromPowerCableSearch. The method clears it at the start of
    /// every call, so the list a caller receives stays valid only until the next search.
    /// </summary>
    private static List<BCLightingStrikeInfo> bcLightingStrikeInfos = new List<BCLightingStrikeInfo>();

    /// <summary>
    /// Breadth-first queue of cable data. Entries are appended while the list is walked by index,
    /// and every entry has IsMarkedSearch reset and the list is emptied once the search finishes.
    /// </summary>
    private static List<BuildPowerManager.TerrainBlockPowerCableData> openTerrainBlockPowerCableDatas = new List<BuildPowerManager.TerrainBlockPowerCableData>();

    /// <summary>
    /// Creature candidates reordered by priority; rebuilt on every FindRightCreatureAttack call.
    /// </summary>
    private static List<Creature> creaturesFound = new List<Creature>();
    
    /// <summary>
    /// Intact build components without duplicates; rebuilt on every FindRightBuildComponent call.
    /// </summary>
    private static List<BuildComponent> buildComponentsFound = new List<BuildComponent>();
    
    /// <summary>
    /// Colour kinds parsed from text by GetAIEventColorTypeKey.
    /// </summary>
    public enum COLORTYPE
    {
        DEFAULT = 0,
        RED,
        YELLOW
    }

    /// <summary>
    /// Lookup that returns null for an unknown item ID, for callers that cannot assume the
    /// definition exists.
    /// </summary>
    public static ItemAIEvent GetItemAIEventByID(int id)
    {
        if (ItemAIEvents.ContainsKey(id))
        {
            return ItemAIEvents[id];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The key is upper-cased first, so "red" and "Red" both give RED. A null key throws inside the
    /// try, and an unknown name makes Enum.Parse throw; both fall back to DEFAULT. Enum.Parse also
    /// accepts numeric text, so "1" gives YELLOW's neighbour RED.
    /// </summary>
    public static COLORTYPE GetAIEventColorTypeKey(string key)
    {
        try
        {
            return (COLORTYPE)Enum.Parse(typeof(COLORTYPE), key.ToUpperInvariant()); 
        }
        catch
        {
            return COLORTYPE.DEFAULT;
        }
    }

    /// <summary>
    /// Gives powerCables its six slots. Calling Init twice adds six more slots, and the search then
    /// passes twelve to BuildPowerManager.
    /// </summary>
    public static void Init()
    {
        for (int i = 0; i < 6; i++)
        {
            powerCables.Add(null);
        }
    }

    #region itemaievententries

    /// <summary>
    /// Dictionary.Add throws ArgumentException when an item with the same ID is already loaded, so
    /// each definition can be loaded once per process.
    /// </summary>
    public static void LoadItemAIEventFromLoad(ItemAIEvent item)
    {
        ItemAIEvents.Add(item.ID, item);
    }

    #endregion

    #region manager

    /// <summary>
    /// Resets only the ID counter. Events already in AIEvents and AIPreEvents stay where they are.
    /// </summary>
    public static void ReInitStartBeforeNewGame()
    {
        EVENT_ID = 0;
    }

    /// <summary>
    /// Drops every event and pre-event without calling DestroyBoth, showing removal messages or
    /// notifying peers, then restarts numbering at 0.
    /// </summary>
    public static void DestroyAll()
    {
        AIEvents.Clear();
        AIPreEvents.Clear();
        EVENT_ID = 0; 
    }

    /// <summary>
    /// Linear scan that returns the first event with the ID, or null. Callers that dereference the
    /// result without checking must be sure the event is still live.
    /// </summary>
    public static AIEvent GetAIEventByID(int id)
    {
        foreach (AIEvent item in AIEvents)
        {
            if (item.EventID == id)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Post-increment: with EVENT_ID at 7, this returns 7 and leaves 8. Only server code calls it;
    /// clients always take IDs from received messages.
    /// </summary>
    public static int CreateEventIDServer()
    {
        return EVENT_ID++;
    }

    /// <summary>
    /// Rebuilds events from save data. Both lists are appended to, not cleared, so DestroyAll or an
    /// empty state must come first, or the loaded events sit beside the old ones. Each save list is
    /// loaded type by type, then both lists are sorted by EventID, and only then does every event
    /// get LoadSlotAfterSort, so the slots are handled in ascending ID order regardless of which
    /// save list an event came from.
    /// </summary>
    public static void Load(SaveAIEventManager save)
    {
        // Restoring the counter first means any ID created during the rest of the load continues
        // from the saved value.
        EVENT_ID = save.CurrentEventID;

        foreach (SaveAIEventLightingStrike item in save.SaveAIEventLightingStrike)
        {
            AIEventLightingStrike aiEvent = new AIEventLightingStrike();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventColonistRequest item in save.SaveAIEventColonistRequest)
        {
            AIEventColonistRequest aiEvent = new AIEventColonistRequest();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventColonistBreakDown item in save.SaveAIEventColonistBreakDown)
        {
            AIEventColonistBreakDown aiEvent = new AIEventColonistBreakDown();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventNpcPlayerGroup item in save.SaveAIEventNpcPlayerGroup)
        {
            AIEventNpcPlayerGroup aiEvent = new AIEventNpcPlayerGroup();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventAnimalAttackk item in save.SaveAIEventAnimalAttackk)
        {
            AIEventAnimalAttackk aiEvent = new AIEventAnimalAttackk();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventAnimalAttack item in save.SaveAIEventAnimalAttack)
        {
            AIEventAnimalAttack aiEvent = new AIEventAnimalAttack();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventAnimalNest item in save.SaveAIEventAnimalNest)
        {
            AIEventAnimalNest aiEvent = new AIEventAnimalNest();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventAnimalDefend item in save.SaveAIEventAnimalDefend)
        {
            AIEventAnimalDefend aiEvent = new AIEventAnimalDefend();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventEnemyAttackPrepare item in save.SaveAIEventEnemyAttackPrepare)
        {
            AIEventEnemyAttackPrepare aiEvent = new AIEventEnemyAttackPrepare();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventEnemyAttack item in save.SaveAIEventEnemyAttack)
        {
            AIEventEnemyAttack aiEvent = new AIEventEnemyAttack();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventGameOver item in save.SaveAIEventGameOver)
        {
            AIEventGameOver aiEvent = new AIEventGameOver();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventDefault item in save.SaveAIEventDefault)
        {
            AIEventDefault aiEvent = new AIEventDefault();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventInteraction item in save.SaveAIEventInteraction)
        {
            AIEventInteraction aiEvent = new AIEventInteraction();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventRelationShip item in save.SaveAIEventRelationShip)
        {
            AIEventRelationShip aiEvent = new AIEventRelationShip();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventPlayerTrade item in save.SaveAIEventPlayerTrade)
        {
            AIEventPlayerTrade aiEvent = new AIEventPlayerTrade();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventQuest item in save.SaveAIEventQuest)
        {
            AIEventQuest aiEvent = new AIEventQuest();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventEndEvent item in save.SaveAIEventEndEvent)
        {
            AIEventEndEvent aiEvent = new AIEventEndEvent();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventPrisoner item in save.SaveAIEventPrisoner)
        {
            AIEventPrisoner aiEvent = new AIEventPrisoner();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventTameCreature item in save.SaveAIEventTameCreature)
        {
            AIEventTameCreature aiEvent = new AIEventTameCreature();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventAnimalGroup item in save.SaveAIEventAnimalGroup)
        {
            AIEventAnimalGroup aiEvent = new AIEventAnimalGroup();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventAnimalCage item in save.SaveAIEventAnimalCage)
        {
            AIEventAnimalCage aiEvent = new AIEventAnimalCage();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIEventEnvironment item in save.SaveAIEventEnvironment)
        {
            AIEventEnvironment aiEvent = new AIEventEnvironment();
            aiEvent.Load(item);
            AIEvents.Add(aiEvent);
        }

        foreach (SaveAIPreEventColonistRequest item in save.SaveAIPreEventColonistRequest)
        {
            AIPreEventColonistRequest aiPreEvent = new AIPreEventColonistRequest();
            aiPreEvent.Load(item);
            AIPreEvents.Add(aiPreEvent);
        }

        // List.Sort is not stable, so two entries with the same EventID end up in no defined
        // order.
        AIPreEvents.Sort(comparisonAIPreEvent);

        // After this sort, events of different types are interleaved in creation-ID order rather
        // than grouped by save list.
        AIEvents.Sort(comparisonAIEvent);

        foreach (AIEvent aiEvent in AIEvents)
        {
            // Runs once per loaded event, after every event of every type is already in AIEvents.
            aiEvent.LoadSlotAfterSort();
        }
    }

    /// <summary>
    /// Splits live events back into one save list per concrete type. Each check is a separate if,
    /// so an event that passes more than one is check is written to each matching list. An event of
    /// none of these types is not written at all.
    /// </summary>
    public static SaveAIEventManager Save()
    {
        SaveAIEventManager save = new SaveAIEventManager();
        // Saved so that Load can continue numbering where this game stopped.
        save.CurrentEventID = EVENT_ID;

        foreach (AIEvent item in AIEvents)
        {
            if (item is AIEventLightingStrike)
            {
                save.SaveAIEventLightingStrike.Add(((AIEventLightingStrike)item).Save());
            }

            if (item is AIEventColonistRequest)
            {
                save.SaveAIEventColonistRequest.Add(((AIEventColonistRequest)item).Save());
            }

            if (item is AIEventColonistBreakDown)
            {
                save.SaveAIEventColonistBreakDown.Add(((AIEventColonistBreakDown)item).Save());
            }

            if (item is AIEventNpcPlayerGroup)
            {
                save.SaveAIEventNpcPlayerGroup.Add(((AIEventNpcPlayerGroup)item).Save());
            }

            if (item is AIEventAnimalAttackk)
            {
                save.SaveAIEventAnimalAttackk.Add(((AIEventAnimalAttackk)item).Save());
            }

            if (item is AIEventAnimalAttack)
            {
                save.SaveAIEventAnimalAttack.Add(((AIEventAnimalAttack)item).Save());
            }

            if (item is AIEventAnimalNest)
            {
                save.SaveAIEventAnimalNest.Add(((AIEventAnimalNest)item).Save());
            }

            if (item is AIEventAnimalDefend)
            {
                save.SaveAIEventAnimalDefend.Add(((AIEventAnimalDefend)item).Save());
            }

            if (item is AIEventEnemyAttackPrepare)
            {
                save.SaveAIEventEnemyAttackPrepare.Add(((AIEventEnemyAttackPrepare)item).Save());
            }

            if (item is AIEventEnemyAttack)
            {
                save.SaveAIEventEnemyAttack.Add(((AIEventEnemyAttack)item).Save());
            }

            if (item is AIEventGameOver)
            {
                save.SaveAIEventGameOver.Add(((AIEventGameOver)item).Save());
            }

            if (item is AIEventDefault)
            {
                save.SaveAIEventDefault.Add(((AIEventDefault)item).Save());
            }

            if (item is AIEventInteraction)
            {
                save.SaveAIEventInteraction.Add(((AIEventInteraction)item).Save());
            }

            if (item is AIEventRelationShip)
            {
                save.SaveAIEventRelationShip.Add(((AIEventRelationShip)item).Save());
            }

            if (item is AIEventPlayerTrade)
            {
                save.SaveAIEventPlayerTrade.Add(((AIEventPlayerTrade)item).Save());
            }

            if (item is AIEventQuest)
            {
                save.SaveAIEventQuest.Add(((AIEventQuest)item).Save());
            }

            if (item is AIEventEndEvent)
            {
                save.SaveAIEventEndEvent.Add(((AIEventEndEvent)item).Save());
            }

            if (item is AIEventPrisoner)
            {
                save.SaveAIEventPrisoner.Add(((AIEventPrisoner)item).Save());
            }

            if (item is AIEventTameCreature)
            {
                save.SaveAIEventTameCreature.Add(((AIEventTameCreature)item).Save());
            }

            if (item is AIEventAnimalGroup)
            {
                save.SaveAIEventAnimalGroup.Add(((AIEventAnimalGroup)item).Save());
            }

            if (item is AIEventAnimalCage)
            {
                save.SaveAIEventAnimalCage.Add(((AIEventAnimalCage)item).Save());
            }

            if (item is AIEventEnvironment)
            {
                save.SaveAIEventEnvironment.Add(((AIEventEnvironment)item).Save());
            }
        }

        // Only AIPreEventColonistRequest pre-events are written; other pre-event types are not
        // saved.
        foreach (AIPreEvent item in AIPreEvents)
        {
            if (item is AIPreEventColonistRequest)
            {
                save.SaveAIPreEventColonistRequest.Add(((AIPreEventColonistRequest)item).Save());
            }
        }

        return save;
    }

    /// <summary>
    /// Ends every enemy attack and attack-prepare event. NT_AIEventRemoveServer removes the event
    /// from AIEvents, which shifts later entries left, so i is stepped back. Example: removing at i
    /// = 2 sets i to 1, the loop raises it to 2 again, and the event that moved into slot 2 is
    /// checked next.
    /// </summary>
    public static void TryStopAttackEvents()
    {
        for (int i = 0; i < AIEvents.Count; i++)
        {
            if (AIEvents[i] is AIEventEnemyAttack)
            {
                AIEventEnemyAttack aiEvent = (AIEventEnemyAttack)AIEvents[i];
                // The controller is put into its over state before the event is removed and the
                // removal is sent.
                aiEvent.AIController.SetOverStateServer();
                // SUCCESSES_WA makes the main owner's client log a success message and, unless the
                // event ignores finish audio, play the success sound.
                NT_AIEventRemoveServer(aiEvent, AIEvent.REMOVE_REASON.SUCCESSES_WA);
                i--;
            }
            else if (AIEvents[i] is AIEventEnemyAttackPrepare)
            {
                // Same handling as the attack branch, for events still in their preparation phase.
                AIEventEnemyAttackPrepare aiEvent = (AIEventEnemyAttackPrepare)AIEvents[i];
                aiEvent.AIController.SetOverStateServer();
                NT_AIEventRemoveServer(aiEvent, AIEvent.REMOVE_REASON.SUCCESSES_WA);
                i--;
            }
        }
    }

    //SP and HOST (when full)
    public static void UpdateAIEventManagerClient()
    {
        // Gives every live event its per-frame client update. Nothing is removed here; removal is
        // decided on the server.
        for (int i = 0; i < AIEvents.Count; i++)
        {
            AIEvents[i].UpdateClient();
        }
    }

    /// <summary>
    /// Server tick. Pre-events are updated first and removed in place, then every event is updated
    /// and possibly removed through CheckAIEventToRemoveServer. Both loops step the index back
    /// after a removal so no entry is skipped.
    /// </summary>
    public static void UpdateAIEventManagerServer()
    {
        for (int i = 0; i < AIPreEvents.Count; i++)
        {
            AIPreEvent aiPreEvent = AIPreEvents[i];

            // Update runs before the checks, so a pre-event that becomes invalid or finished
            // during this update is removed in the same tick.
            aiPreEvent.Update();

            // Invalid is tested before finished, so a pre-event that is both gets logged as an
            // error before it is dropped.
            if (aiPreEvent.IsInvalid())
            {
                Log.Writeln(Log.ERROR, "AIEvent Invalid!: " + aiPreEvent + " " + aiPreEvent.EventID);
                // RemoveAt(i--) removes the entry at i and only then lowers i, so the loop's
                // increment lands on the entry that moved into slot i.
                AIPreEvents.RemoveAt(i--);
            }
            else if (aiPreEvent.IsFinished())
            {
                AIPreEvents.RemoveAt(i--);
            }
        }

        for (int i = 0; i < AIEvents.Count; i++)
        {
            // A true result means the event was updated and removed from AIEvents, so the index is
            // stepped back.
            if (CheckAIEventToRemoveServer(AIEvents[i]))
            {
                i--;
            }
        }
    }
    #endregion

    #region ownerseenaction

    /// <summary>
    /// Reports to the server that the local player has seen this event. Nothing is sent when the
    /// main owner already counts as having seen it. isSeenClient is set locally right after the
    /// send, without waiting for a reply.
    /// </summary>
    public static void UIAIEventOwnerSeenActionClient(AIEvent AIEvent)
    {
        bool isSeen = AIEvent.IsMainOwnerIsSeen();
        if (isSeen)
        {
            return;
        }
        NTS_AIEventOwnerSeenAction nts = new NTS_AIEventOwnerSeenAction()
        {
            EventID = AIEvent.EventID,
            IsSeen = true 
        };
        NetworkAIEventManager.SendAIEventOwnerSeenActionClient(nts);
        AIEvent.isSeenClient = true; 
    }

    /// <summary>
    /// Server side of the seen report. A report for an ID no longer in AIEvents is dropped.
    /// AIDF.TryMakeSeenAction runs before the event records the sending owner's seen state.
    /// </summary>
    public static void NT_AIEventOwnerSeenActionServer(NTS_AIEventOwnerSeenAction nts, int ownerID)
    {
        AIEvent baseEvent = GetAIEventByID(nts.EventID);
        if (baseEvent == null)
        {
            return;
        }
        AIDF.TryMakeSeenAction(baseEvent, ownerID);
        baseEvent.MakeOwnerSeenActionServer(ownerID, nts.IsSeen); 
    }

    #endregion

    #region ownertypeaction

    /// <summary>
    /// Sends a type action to the server only when the local check on the event finds the type;
    /// otherwise nothing is sent.
    /// </summary>
    public static void UIAIEventOwnerTypeActionClient(AIEvent AIEvent, byte type)
    {
        bool isFind = AIEvent.CheckOwnerTypeActionClientDirect(type);
        if (!isFind)
        {
            return; 
        }
        NTS_AIEventOwnerTypeAction nts = new NTS_AIEventOwnerTypeAction()
        {
            EventID = AIEvent.EventID,
            Type = type
        };
        NetworkAIEventManager.SendAIEventOwnerTypeActionClient(nts);
        AIEvent.CheckOwnerTypeActionClientDirect(type);
    }

    /// <summary>
    /// Applies the sending owner's type action. The removal check runs right away, so an action
    /// that ends the event removes it and notifies clients in this call rather than on the next
    /// tick.
    /// </summary>
    public static void NT_AIEventOwnerTypeActionServer(NTS_AIEventOwnerTypeAction nts, int ownerID)
    {
        AIEvent aiEvent = GetAIEventByID(nts.EventID);
        if (aiEvent == null)
        {
            return;
        }
        aiEvent.MakeOwnerTypeActionServer(ownerID, nts.Type);
        CheckAIEventToRemoveServer(aiEvent); 
    }

    #endregion

    #region interaction

    /// <summary>
    /// Client request for an interaction choice. WFSV is set to true before sending, and the
    /// server's reply clears it in NT_AIEventInteractionActionClient unless the reply sets
    /// NotChangeWFSV. A call for an ID that is missing or not an interaction event does nothing.
    /// </summary>
    public static void UIAIEventInteractionActionClient(int aiEventID, byte actionType, int actionValue, byte type)
    {
        AIEventInteraction aiEventInteraction = GetAIEventByID(aiEventID) as AIEventInteraction;
        if (aiEventInteraction == null)
        {
            return; 
        }

        aiEventInteraction.SetWFSV(true); 

        NTS_AIEventInteractionAction nts = new NTS_AIEventInteractionAction()
        {
            EventID = aiEventInteraction.EventID,
            ActionType = actionType,
            ActionValue = actionValue,
            Type = type
        };
        NetworkAIEventManager.SendAIEventInteractionActionClient(nts);
    }

    /// <summary>
    /// Server execution of an interaction choice from ownerID. WFSV is cleared before AIDF runs the
    /// choice, and the dialog panel is reset for this event afterwards.
    /// </summary>
    public static void NT_AIEventInteractionActionServer(NTS_AIEventInteractionAction nts, int ownerID)
    {
        AIEventInteraction aiEventInteraction = GetAIEventByID(nts.EventID) as AIEventInteraction;
        if (aiEventInteraction == null)
        {
            return;
        }

        aiEventInteraction.SetWFSV(false);

        AIDF.ExecuteAIInteractionServer(aiEventInteraction, nts, ownerID);

        MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.UIEventInfoInteractionPanelScript.UIDialogPanelScript.ResetAllEnabled(aiEventInteraction);
    }

    /// <summary>
    /// Client replay of a server-side interaction result. NotChangeWFSV lets the server keep the
    /// flag set.
    /// </summary>
    public static void NT_AIEventInteractionActionClient(NTS_AIEventInteractionAction nts) 
    {
        AIEventInteraction aiEventInteraction = GetAIEventByID(nts.EventID) as AIEventInteraction;
        if (aiEventInteraction == null)
        {
            return;
        }

        if (!nts.NotChangeWFSV) 
        {
            aiEventInteraction.SetWFSV(false);
        }
        
        AIDF.ExecuteAIInteractionClient(aiEventInteraction, nts);

        MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.UIEventInfoInteractionPanelScript.UIDialogPanelScript.ResetAllEnabled(aiEventInteraction); 
    }


    #endregion

    #region aievents with remove reason

    /// <summary>
    /// Advances the event and removes it when UpdateAIEventAndCheckDestroy returns any reason other
    /// than NULL. The bool tells index-based loops that AIEvents shrank by one.
    /// </summary>
    private static bool CheckAIEventToRemoveServer(AIEvent aiEvent)
    {
        AIEvent.REMOVE_REASON removeReason = aiEvent.UpdateAIEventAndCheckDestroy();
        if (removeReason != AIEvent.REMOVE_REASON.NULL)
        {
            NT_AIEventRemoveServer(aiEvent, removeReason);
            return true;
        }

        return false;
    }

    #endregion

    #region add and remove

    /// <summary>
    /// Registers an event with several owners. The definition is looked up first, and an unknown
    /// ItemID throws before Init or the list add runs. After the add, single player may stop time,
    /// and AIQuestManager is told which definition spawned; the single-owner overload below does
    /// not tell AIQuestManager.
    /// </summary>
    public static void AddAIEvent(AIEvent aiEvent, int EventID, int ItemID, long timeStamp, List<int> ownerIDs, bool isIgnoreAudioStart = false)
    {
        ItemAIEvent itemAIEvent = ItemAIEvents[ItemID];

        aiEvent.Init(itemAIEvent, timeStamp, EventID, ownerIDs, isIgnoreAudioStart);

        AIEvents.Add(aiEvent);

        // Time stops only when all three hold: the stop-on-events setting is on, the game is
        // single player, and this definition asks for it.
        if (Settings.IS_STOP_ON_EVENTS_SP)
        {
            if (NTSettings.IsSinglePlayer())
            {
                if (aiEvent.ItemAIEvent.IsStopTimeOnStartSP)
                {
                    NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP);
                }
            }
        }

        AIQuestManager.TryMakeAIEventSpawnAction(ItemID);
    }

    /// <summary>
    /// Single-owner variant of the method above. It stops time in the same way but does not call
    /// AIQuestManager.TryMakeAIEventSpawnAction.
    /// </summary>
    public static void AddAIEvent(AIEvent aiEvent, int EventID, int ItemID, long timeStamp, int ownerID, bool isIgnoreAudioStart = false)
    {
        ItemAIEvent itemAIEvent = ItemAIEvents[ItemID];

        aiEvent.Init(itemAIEvent, timeStamp, EventID, ownerID, isIgnoreAudioStart);

        AIEvents.Add(aiEvent);

        if (Settings.IS_STOP_ON_EVENTS_SP)
        {
            if (NTSettings.IsSinglePlayer())
            {
                if (aiEvent.ItemAIEvent.IsStopTimeOnStartSP)
                {
                    NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP);
                }
            }
        }
    }

    /// <summary>
    /// Removal that tolerates an ID which is already gone; use it when the event may have been
    /// removed by another path.
    /// </summary>
    public static void NT_TryAIEventRemoveServer(int eventID, AIEvent.REMOVE_REASON type)
    {
        AIEvent aiEvent = GetAIEventByID(eventID);
        if (aiEvent == null)
        {
            return;
        }

        NT_AIEventRemoveServer(aiEvent, type); 
    }

    /// <summary>
    /// The ID must be live: the overload it calls reads aiEvent.EventID, so a missing ID throws
    /// NullReferenceException. NT_TryAIEventRemoveServer is the checked form.
    /// </summary>
    public static void NT_AIEventRemoveServer(int eventID, AIEvent.REMOVE_REASON type)
    {
        AIEvent aiEvent = GetAIEventByID(eventID);
        NT_AIEventRemoveServer(aiEvent, type); 
    }

    /// <summary>
    /// Removes locally first, then broadcasts the same message. The current game time is stamped
    /// into the message, so every peer destroys the event with the same timestamp.
    /// </summary>
    public static void NT_AIEventRemoveServer(AIEvent aiEvent, AIEvent.REMOVE_REASON type)
    {
        NTS_AIEventRemove nts = new NTS_AIEventRemove();
        nts.EventID = aiEvent.EventID;
        nts.ReasonID = (byte)type;
        nts.TimeStamp = NTTimeManager.NTTimeGame; 
        NT_AIEventRemove(nts);
        NetworkAIEventManager.SendAIEventRemoveServer(nts);
    }

    /// <summary>
    /// Local-only removal with a caller-supplied timestamp. Nothing is sent to other peers, and a
    /// missing ID is ignored.
    /// </summary>
    public static void NT_TryAIEventRemoveInstant(int eventID, AIEvent.REMOVE_REASON type, long timeStamp)
    {
        AIEvent aiEvent = GetAIEventByID(eventID);
        if (aiEvent == null)
        {
            return;
        }

        NTS_AIEventRemove nts = new NTS_AIEventRemove();
        nts.EventID = aiEvent.EventID;
        nts.ReasonID = (byte)type;
        nts.TimeStamp = timeStamp;
        NT_AIEventRemove(nts);
    }

    /// <summary>
    /// Local-only removal for an event the caller already holds. There is no null check and nothing
    /// is sent.
    /// </summary>
    public static void NT_AIEventRemoveFromAIDF(AIEvent aiEvent, AIEvent.REMOVE_REASON type, long timeStamp)
    {
        NTS_AIEventRemove nts = new NTS_AIEventRemove();
        nts.EventID = aiEvent.EventID;
        nts.ReasonID = (byte)type;
        nts.TimeStamp = timeStamp;
        NT_AIEventRemove(nts);
    }

    /// <summary>
    /// Like NT_AIEventRemoveServer, but the message also carries which AI player should see the
    /// revenge log line.
    /// </summary>
    public static void NT_AIEventRemoveRevengeServer(int aiEventID, AIEvent.REMOVE_REASON type, int aiPlayerID, bool isLogMsgRevenge)
    {
        AIEvent aiEvent = GetAIEventByID(aiEventID);
        if (aiEvent == null)
        {
            return;
        }

        NTS_AIEventRemove nts = new NTS_AIEventRemove();
        nts.EventID = aiEvent.EventID;
        nts.ReasonID = (byte)type;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.AIPlayerIDLogMsg = aiPlayerID;
        nts.IsLogMsgRevenge = isLogMsgRevenge;

        NT_AIEventRemove(nts);
        NetworkAIEventManager.SendAIEventRemoveServer(nts);
    }

    /// <summary>
    /// Client entry for a removal broadcast; it runs the same local removal as the server.
    /// </summary>
    public static void NT_AIEventRemoveClient(NTS_AIEventRemove nts)
    {
        NT_AIEventRemove(nts); 
    }

    /// <summary>
    /// Shared removal on every peer. Messages and sounds appear only on the main owner's client and
    /// depend on the reason: FAILED, SUCCESSES, TIMEOUT, OVER and ENDED only log; the _WA variants
    /// also play a sound; AUDIO_SUCCES and AUDIO_FAILED only play a sound; NULL and FINISHED show
    /// nothing. On every peer the event is then removed, destroyed, its info panel closed and
    /// after-event moods applied.
    /// </summary>
    public static void NT_AIEventRemove(NTS_AIEventRemove nts)
    {
        AIEvent aiEvent = GetAIEventByID(nts.EventID);

        // This block reads aiEvent.ItemAIEvent before the null check further down, so a revenge
        // message must name an event that is still live.
        if (nts.IsLogMsgRevenge)
        {
            if (nts.AIPlayerIDLogMsg == NTSettings.MAIN_OWNER_ID)
            {
                LogInfo.AddMsg(LanguageManager.ReplaceColors(LanguageManager.GetEntryAndReplaceValues("ui_ingame_logmsg_aievent_revenge",
                    new string[] { aiEvent.ItemAIEvent.Title }), true, new Color[] { MainManager.Constants.COLOR_LM_RED }));
            }
        }

        // For trade events this flag turns off only the log lines in the reason branches below.
        // Sounds are controlled separately by isPlayEndAudio.
        bool isLogMsgShowEndAudio = true;

        if (aiEvent is AIEventPlayerTrade)
        {
            isLogMsgShowEndAudio = false;
        }

        // A missing event, for example one already removed locally, skips the rest, so a repeated
        // removal message has no further effect.
        if (aiEvent != null)
        {
            //if "true", this aievent will NOT play a success or fail audio when it ends!
            bool isPlayEndAudio = !aiEvent.IsIgnoreWithAudioFinish;
            string eventTitle = aiEvent.ItemAIEvent.Title;
            // The reason travels as a byte and is cast back here; any value that matches none of
            // the branches below still removes the event, just without message or sound.
            AIEvent.REMOVE_REASON removeReason = (AIEvent.REMOVE_REASON)nts.ReasonID;

            Log.Writeln("EVENT OVER " + removeReason.ToString());

            // Only the client whose main owner has player info in this event shows anything.
            if (aiEvent.AIEventPlayerInfos.ContainsKey(NTSettings.MAIN_OWNER_ID))
            {
                if (removeReason == AIEvent.REMOVE_REASON.FAILED)
                {
                    if (isLogMsgShowEndAudio)
                    {
                        LogInfo.AddMsg(LanguageManager.CreateMsg("ui_ingame_logmsg_event_failed_msg", new LMColorMsg[1]
                        {
                            new LMColorMsg(eventTitle, MainManager.Constants.COLOR_LM_RED)
                        }));
                    }
                }
                else if (removeReason == AIEvent.REMOVE_REASON.SUCCESSES)
                {
                    if (isLogMsgShowEndAudio)
                    {
                        LogInfo.AddMsg(LanguageManager.CreateMsg("ui_ingame_logmsg_event_success_msg", new LMColorMsg[1]
                        {
                            new LMColorMsg(eventTitle, MainManager.Constants.COLOR_LM_GREEN)
                        }));
                    }
                }
                else if (removeReason == AIEvent.REMOVE_REASON.TIMEOUT)
                {
                    if (isLogMsgShowEndAudio)
                    {
                        LogInfo.AddMsg(LanguageManager.CreateMsg("ui_ingame_logmsg_event_timeout_msg", new LMColorMsg[1]
                        {
                            new LMColorMsg(eventTitle, MainManager.Constants.COLOR_LM_RED)
                        }));
                    }
                }
                else if (removeReason == AIEvent.REMOVE_REASON.OVER)
                {
                    if (isLogMsgShowEndAudio)
                    {
                        LogInfo.AddMsg(LanguageManager.CreateMsg("ui_ingame_logmsg_event_over_msg", new LMColorMsg[1]
                        {
                            new LMColorMsg(eventTitle, MainManager.Constants.COLOR_LM_RED)
                        }));
                    }
                }
                else if (removeReason == AIEvent.REMOVE_REASON.ENDED)
                {
                    if (isLogMsgShowEndAudio)
                    {
                        LogInfo.AddMsg(LanguageManager.CreateMsg("ui_ingame_logmsg_event_ended_msg", new LMColorMsg[1]
                        {
                            new LMColorMsg(eventTitle, MainManager.Constants.COLOR_LM_RED)
                        }));
                    }
                }
                else if (removeReason == AIEvent.REMOVE_REASON.SUCCESSES_WA)
                {
                    // Example: a SUCCESSES_WA removal of an enemy attack on the main owner's
                    // client logs the success line in green and plays the default success sound,
                    // unless IsIgnoreWithAudioFinish is set.
                    if (isLogMsgShowEndAudio)
                    {
                        LogInfo.AddMsg(LanguageManager.CreateMsg("ui_ingame_logmsg_event_success_msg", new LMColorMsg[1]
                        {
                            new LMColorMsg(eventTitle, MainManager.Constants.COLOR_LM_GREEN)
                        }));
                    }

                    if (isPlayEndAudio)
                    {

                        AudioKeys.Play("aui_aievent_default_success00");
                    }
                }
                else if (removeReason == AIEvent.REMOVE_REASON.FAILED_WA)
                {
                    if (isLogMsgShowEndAudio)
                    {
                        LogInfo.AddMsg(LanguageManager.CreateMsg("ui_ingame_logmsg_event_failed_msg", new LMColorMsg[1]
                        {
                            new LMColorMsg(eventTitle, MainManager.Constants.COLOR_LM_RED)
                        }));
                    }
                    if (isPlayEndAudio)
                    {

                        AudioKeys.Play("aui_aievent_default_failed00");
                    }

                }
                else if (removeReason == AIEvent.REMOVE_REASON.OVER_WA)
                { 
                    if (isLogMsgShowEndAudio)
                    {
                        LogInfo.AddMsg(LanguageManager.CreateMsg("ui_ingame_logmsg_event_over_msg", new LMColorMsg[1]
                        {
                            new LMColorMsg(eventTitle, MainManager.Constants.COLOR_LM_RED)
                        }));
                    }

                    if (isPlayEndAudio)
                    {

                        AudioKeys.Play("aui_aievent_default_failed00");
                    }
                }
                else if (removeReason == AIEvent.REMOVE_REASON.ENDED_WA)
                {
                    if (isLogMsgShowEndAudio)
                    {
                        LogInfo.AddMsg(LanguageManager.CreateMsg("ui_ingame_logmsg_event_ended_msg", new LMColorMsg[1]
                        {
                            new LMColorMsg(eventTitle, MainManager.Constants.COLOR_LM_RED)
                        }));
                    }

                    if (isPlayEndAudio)
                    {

                        AudioKeys.Play("aui_aievent_default_failed00");
                    }
                }
                else if (removeReason == AIEvent.REMOVE_REASON.TIMEOUT_WA)
                {
                    if (isLogMsgShowEndAudio)
                    {
                        LogInfo.AddMsg(LanguageManager.CreateMsg("ui_ingame_logmsg_event_timeout_msg", new LMColorMsg[1]
                        {
                            new LMColorMsg(eventTitle, MainManager.Constants.COLOR_LM_RED)
                        }));
                    }
                    if (isPlayEndAudio)
                    {

                        AudioKeys.Play("aui_aievent_default_failed00");
                    }
                }
                else if (removeReason == AIEvent.REMOVE_REASON.TRADE_ACCEPT_WA)
                {
                    // Trade events set isLogMsgShowEndAudio to false above, so for them only the
                    // trade sound below can appear.
                    if (isLogMsgShowEndAudio)
                    {
                        LogInfo.AddMsg(LanguageManager.CreateMsg("ui_ingame_logmsg_event_timeout_msg", new LMColorMsg[1]
                        {
                            new LMColorMsg(eventTitle, MainManager.Constants.COLOR_LM_RED)
                        }));
                    }
                    if (isPlayEndAudio)
                    {

                        AudioKeys.Play("aui_ui_tradedefault00");
                    }
                }
                else if (removeReason == AIEvent.REMOVE_REASON.AUDIO_SUCCES)
                {
                    if (isPlayEndAudio)
                    {

                        AudioKeys.Play("aui_aievent_default_success00");
                    }
                }
                else if (removeReason == AIEvent.REMOVE_REASON.AUDIO_FAILED)
                {
                    if (isPlayEndAudio)
                    {

                        AudioKeys.Play("aui_aievent_default_failed00");
                    }
                }
            }

            // The event leaves AIEvents before DestroyBoth runs.
            AIEvents.Remove(aiEvent);

            // The slot gets the reason before destruction, and DestroyBoth uses the message's
            // timestamp rather than local time, so every peer destroys with the same time.
            aiEvent.UIEventSlot.RemoveReason = removeReason;
            aiEvent.DestroyBoth(nts.TimeStamp);

            MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.CloseIfAIEventContainer(aiEvent);

            // Moods are applied after removal, with the same timestamp and reason.
            MoodFunctions.TryAddMoodsAfterAIEvent(aiEvent, nts.TimeStamp, removeReason);
        }
    }
    #endregion

    #region addpremethods

    /// <summary>
    /// Pre-event registration on this peer only. There is no network send, no time stop and no
    /// quest notification. An unknown ItemID throws KeyNotFoundException.
    /// </summary>
    public static void AddAIPreEvent(AIPreEvent aiPreEvent, int EventID, int ItemID, long timeStamp, List<int> ownerIDs)
    {
        ItemAIEvent itemAIEvent = ItemAIEvents[ItemID];

        aiPreEvent.Init(itemAIEvent, timeStamp, EventID, ownerIDs);

        AIPreEvents.Add(aiPreEvent);
    }

    public static void AddAIPreEvent(AIPreEvent aiPreEvent, int EventID, int ItemID, long timeStamp, int ownerID)
    {
        ItemAIEvent itemAIEvent = ItemAIEvents[ItemID];

        aiPreEvent.Init(itemAIEvent, timeStamp, EventID, ownerID);

        AIPreEvents.Add(aiPreEvent);
    }

    #endregion

    /// <summary>
    /// Counts live events of one definition whose single owner is aiPlayerID. For example, two
    /// EVENTID_WANDERERDEFAULT events owned by player 3 return 2 for (32, 3).
    /// </summary>
    public static int GetAllEventOfItemIDAndOwner(int itemID, int aiPlayerID)
    {
        int count = 0;
        foreach (AIEvent aiEvent in AIEvents)
        {
            if (aiEvent.ItemAIEvent.ID == itemID && aiEvent.GetOwnerIDSingle() == aiPlayerID)
            {
                count++;
            }
        }
        return count;
    }

    #region aieventdefault 

    /// <summary>
    /// Client entry for every AIEventDefault message.
    /// </summary>
    public static void NT_AIEventDefaultClient(NTS_AIEventDefault nts)
    {
        NT_AIEventDefault(nts);
    }

    /// <summary>
    /// Chooses the handler by the TYPE byte in the message; any other type builds nothing.
    /// </summary>
    private static void NT_AIEventDefault(NTS_AIEventDefault nts)
    {
        AIEventDefault.TYPE type = (AIEventDefault.TYPE)nts.Type;

        if (type == AIEventDefault.TYPE.NPC_AFTERGAMEOVER)
        {
            NT_AIEventGameOverNewColonist(nts);
        }
        else if (type == AIEventDefault.TYPE.REACTOR_DAMAGED || type == AIEventDefault.TYPE.REACTOR_EXPLOSION)
        {
            NT_AIEventReactor(nts);
        }
        else if (type == AIEventDefault.TYPE.INFO)
        {
            NT_AIEventInfo(nts);
        }
    }

    /// <summary>
    /// Creates an info event with a definition chosen by the caller. There is no server check here,
    /// unlike the reactor spawners, so only server code should call it.
    /// </summary>
    public static int TryAddAIEventInfoServer(int itemAIEventID, int ownerID, bool isIgnoreAudioStart = false)
    {
        int eventID = CreateEventIDServer();
        // The event is built locally and broadcast inside this call, before the ID is returned.
        NT_SendAIEventInfoServer(eventID, itemAIEventID, ownerID, isIgnoreAudioStart);
        return eventID;
    }

    public static void NT_SendAIEventInfoServer(int eventID, int itemAIEventID, int ownerID, bool isIgnoreAudioStart = false)
    {
        NTS_AIEventDefault nts = new NTS_AIEventDefault();
        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)AIEventDefault.TYPE.INFO;
        nts.OwnerID = ownerID;
        nts.ItemAIEventID = itemAIEventID;
        nts.IsIgnoreAudioStart = isIgnoreAudioStart;

        NT_AIEventDefault(nts);
        NetworkAIEventManager.SendAIEventDefaultServer(nts);
    }

    /// <summary>
    /// Info events use the item ID carried in the message and pass the start-sound flag on to
    /// AddAIEvent.
    /// </summary>
    private static void NT_AIEventInfo(NTS_AIEventDefault nts)
    {
        AIEventDefault aiEvent = new AIEventDefault();

        AIEventDefault.TYPE type = (AIEventDefault.TYPE)nts.Type;

        AddAIEvent(aiEvent, nts.EventID, nts.ItemAIEventID, nts.TimeStamp, nts.OwnerID, nts.IsIgnoreAudioStart);
        aiEvent.AfterInit(type); 
    }

    /// <summary>
    /// The new colonist is spawned first. If that fails, the method returns before an event ID is
    /// taken.
    /// </summary>
    public static void TryAddAIEventGamOverNewColonist(int ownerID)
    {
        Npc newMember = AINpcManager.NTTrySendAIGameOverSpawnNpServer(ownerID, AINpcManager.SPAWN_TYPE.NEW_MEMBER);
        if (newMember == null)
        {
            return;
        }

        NT_SendAIEventGameOverNewColonistServer(CreateEventIDServer(), ownerID, newMember.NTIdentity.ID);
    }

    public static void NT_SendAIEventGameOverNewColonistServer(int eventID, int ownerID, int ntIdentityNpc)
    {
        NTS_AIEventDefault nts = new NTS_AIEventDefault();
        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)AIEventDefault.TYPE.NPC_AFTERGAMEOVER;
        nts.OwnerID = ownerID;
        nts.NTIdentityNpc = ntIdentityNpc;

        NT_AIEventDefault(nts);
        NetworkAIEventManager.SendAIEventDefaultServer(nts);
    }

    /// <summary>
    /// Uses the fixed new-colonist definition, and resolves the spawned Npc from its identity ID so
    /// clients reach the same object.
    /// </summary>
    private static void NT_AIEventGameOverNewColonist(NTS_AIEventDefault nts)
    {
        AIEventDefault aiEvent = new AIEventDefault();

        AIEventDefault.TYPE type = (AIEventDefault.TYPE)nts.Type;

        AddAIEvent(aiEvent, nts.EventID, EVENTID_GAMEOVER_NEWCOLONIST, nts.TimeStamp, nts.OwnerID);
        aiEvent.AfterInit(type, NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityNpc));
    }

    /// <summary>
    /// Returns -1 on a non-server peer, the same no-event result the other Try methods use.
    /// </summary>
    public static int TryAddAIEventReactorDamageServer(BuildComponent buildComponent)
    {
        if (!NTSettings.IsServer())
        {
            return -1;
        }

        int eventID = CreateEventIDServer();
        NT_SendAIEventReactorServer(eventID, buildComponent.NTIdentity.OwnerID, buildComponent, AIEventDefault.TYPE.REACTOR_DAMAGED);
        return eventID;
    }

    public static int TryAddAIEventReactorExplodedServer(BuildComponent buildComponent)
    {
        if (!NTSettings.IsServer())
        {
            return -1;
        }

        int eventID = CreateEventIDServer();
        NT_SendAIEventReactorServer(eventID, buildComponent.NTIdentity.OwnerID, buildComponent, AIEventDefault.TYPE.REACTOR_EXPLOSION);
        return eventID;
    }

    /// <summary>
    /// The message carries the reactor as a one-element identity array, which the handler turns
    /// back into a list with GetBuildComponentsList.
    /// </summary>
    public static void NT_SendAIEventReactorServer(int eventID, int ownerID, BuildComponent buildComponent, AIEventDefault.TYPE type)
    {
        NTS_AIEventDefault nts = new NTS_AIEventDefault();
        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.OwnerID = ownerID;
        nts.NTIdentityIDsBuildComponent = new int[1];
        nts.NTIdentityIDsBuildComponent[0] = buildComponent.NTIdentity.ID; 

        NT_AIEventReactor(nts);
        NetworkAIEventManager.SendAIEventDefaultServer(nts);
    }

    /// <summary>
    /// Each reactor type maps to its fixed definition. The owners are all AI players rather than
    /// the reactor's owner, so every player gets the event.
    /// </summary>
    private static void NT_AIEventReactor(NTS_AIEventDefault nts)
    {
        AIEventDefault aiEvent = new AIEventDefault();

        AIEventDefault.TYPE type = (AIEventDefault.TYPE)nts.Type;

        if (type == AIEventDefault.TYPE.REACTOR_DAMAGED)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_NUCLEARREACTOR_DAMAGED, nts.TimeStamp, AIPlayerManager.GetAllAIPlayerIDs());
            aiEvent.AfterInit(type, nts.GetBuildComponentsList());
        }
        else if (type == AIEventDefault.TYPE.REACTOR_EXPLOSION)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_NUCLEARREACTOR_EXPLODED, nts.TimeStamp, AIPlayerManager.GetAllAIPlayerIDs());
            aiEvent.AfterInit(type, nts.GetBuildComponentsList());
        }
    }

    #endregion

    #region player trading

    /// <summary>
    /// Allocates an event ID for one side of a trade. aiPlayerIDOwner becomes the sole owner, and
    /// the trade ID links this event to its counterparts for RemoveAIEventsPlayerTrade.
    /// </summary>
    public static void AddAIEventPlayerTrade(AIPlayer aiPlayerOffer, AIPlayer aiPlayerReceive, int aiPlayerTradeID, int aiPlayerIDOwner, AIEventPlayerTrade.TYPE type)
    {
        NT_SendAIEventPlayerTradeServer(CreateEventIDServer(), aiPlayerIDOwner, aiPlayerOffer, aiPlayerReceive, aiPlayerTradeID, type);
    }

    public static void NT_SendAIEventPlayerTradeServer(int eventID, int ownerID, AIPlayer aiPlayerOffer, AIPlayer aiPlayerReceive, int aiPlayerTradeID, AIEventPlayerTrade.TYPE type) 
    {
        NTS_AIEventPlayerTrade nts = new NTS_AIEventPlayerTrade();
        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.OwnerID = ownerID;
        // Both parties travel as owner IDs and are looked up again with
        // AIPlayerManager.GetAIPlayer in the handler.
        nts.AIPlayerIDOffer = aiPlayerOffer.OwnerID;
        nts.AIPlayerIDReceive = aiPlayerReceive.OwnerID;
        nts.AIPlayerTradeID = aiPlayerTradeID;

        NT_AIEventPlayerTrade(nts);
        NetworkAIEventManager.SendAIEventPlayerTradeServer(nts);
    }

    public static void NT_AIEventPlayerTradeClient(NTS_AIEventPlayerTrade nts)
    {
        NT_AIEventPlayerTrade(nts); 
    }

    /// <summary>
    /// The trade TYPE picks the offer, receive or counteroffer definition; AfterInit then gets both
    /// parties and the trade ID.
    /// </summary>
    private static void NT_AIEventPlayerTrade(NTS_AIEventPlayerTrade nts)
    {
        AIEventPlayerTrade aiEvent = new AIEventPlayerTrade();

        AIEventPlayerTrade.TYPE type = (AIEventPlayerTrade.TYPE)nts.Type;

        if (type == AIEventPlayerTrade.TYPE.OFFER)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_AIPLAYERTRADE_OFFER, nts.TimeStamp, nts.OwnerID);
        }
        else if (type == AIEventPlayerTrade.TYPE.RECEIVE)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_AIPLAYERTRADE_RECEIVE, nts.TimeStamp, nts.OwnerID);
        }
        else if (type == AIEventPlayerTrade.TYPE.COUNTEROFFER)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_AIPLAYERTRADE_COUNTEROFFER, nts.TimeStamp, nts.OwnerID); 
        }

        aiEvent.AfterInit(type, AIPlayerManager.GetAIPlayer(nts.AIPlayerIDOffer), AIPlayerManager.GetAIPlayer(nts.AIPlayerIDReceive), nts.AIPlayerTradeID); 
    }

    /// <summary>
    /// Removes every trade event tied to one trade, in two passes: collect first, then remove,
    /// since each removal changes AIEvents.
    /// </summary>
    public static void RemoveAIEventsPlayerTrade(int aiPlayerTradeID, AIEvent.REMOVE_REASON removeReason)
    {
        aiEventsToRemovePlayerTrade.Clear(); 

        foreach (AIEvent aiEvent in AIEvents)
        {
            if (aiEvent is AIEventPlayerTrade)
            {
                if (((AIEventPlayerTrade)aiEvent).AIPlayerTradeID == aiPlayerTradeID)
                {
                    aiEventsToRemovePlayerTrade.Add(aiEvent);
                }
            }
        }

        foreach (AIEvent aiEvent in aiEventsToRemovePlayerTrade)
        {
            NT_AIEventRemoveServer(aiEvent, removeReason);
        }

        // Cleared again so the scratch list does not keep removed events referenced.
        aiEventsToRemovePlayerTrade.Clear();
    }

    #endregion

    #region demo

    /// <summary>
    /// Demo-end event owned by the given AI player, using the fixed EVENTID_DEMOENDEVENT
    /// definition.
    /// </summary>
    public static int TryAddAIEventDemoEndEventServer(AIPlayer aiPlayer, AIEndEventManager.DEMO_STATE state)
    {
        int eventID = CreateEventIDServer();
        NT_AddAIEventDemoEndEventServer(eventID, aiPlayer, state, aiPlayer.OwnerID);
        return eventID;
    }

    public static void NT_AddAIEventDemoEndEventServer(int eventID, AIPlayer aiPlayer, AIEndEventManager.DEMO_STATE state, int aiPlayerID)
    {
        NTS_AIEventEndEvent nts = new NTS_AIEventEndEvent();
        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        // The demo state is sent in DemoState, which NT_AIEventEndEventClient uses to tell
        // demo-end messages from regular end messages.
        nts.DemoState = (int)state;
        nts.OwnerID = aiPlayerID;

        NT_AIEventDemoEndEvent(nts);
        NetworkAIEventManager.SendAIEventEndEventServer(nts);
    }

    private static void NT_AIEventDemoEndEvent(NTS_AIEventEndEvent nts)
    {
        AIEventEndEvent aiEvent = new AIEventEndEvent();

        AIEndEventManager.DEMO_STATE state = (AIEndEventManager.DEMO_STATE)nts.DemoState;

        AddAIEvent(aiEvent, nts.EventID, EVENTID_DEMOENDEVENT, nts.TimeStamp, nts.OwnerID);
        aiEvent.AfterInit(state, AIPlayerManager.GetAIPlayer(nts.OwnerID));
    }

    #endregion

    #region end + sp

    /// <summary>
    /// End event for the given AI player with the fixed EVENTID_ENDEVENT definition; the state goes
    /// in the State field.
    /// </summary>
    public static int TryAddAIEventEndEventServer(AIPlayer aiPlayer, AIEndEventManager.SP_STATE state, bool isIgnoreAudioStart = false)
    {
        int eventID = CreateEventIDServer();
        NT_AddAIEventEndEventServer(eventID, aiPlayer, state, aiPlayer.OwnerID, isIgnoreAudioStart);
        return eventID;
    }

    public static void NT_AddAIEventEndEventServer(int eventID, AIPlayer aiPlayer, AIEndEventManager.SP_STATE state, int aiPlayerID, bool isIgnoreAudioStart = false)
    {
        NTS_AIEventEndEvent nts = new NTS_AIEventEndEvent();
        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.State = (int)state;
        nts.OwnerID = aiPlayerID;
        nts.IsIgnoreAudioStart = isIgnoreAudioStart;

        NT_AIEventEndEvent(nts);
        NetworkAIEventManager.SendAIEventEndEventServer(nts);
    }

    public static void NT_AIEventEndEventClient(NTS_AIEventEndEvent nts)
    {
        if (nts.DemoState != 0) //demomode as priority
        {
            NT_AIEventDemoEndEvent(nts);
        }
        else
        {
            NT_AIEventEndEvent(nts);
        }
    }

    /// <summary>
    /// Regular end-event handler; it is reached directly on the server and on clients whenever
    /// DemoState is 0.
    /// </summary>
    private static void NT_AIEventEndEvent(NTS_AIEventEndEvent nts)
    {
        AIEventEndEvent aiEvent = new AIEventEndEvent();

        AIEndEventManager.SP_STATE state = (AIEndEventManager.SP_STATE)nts.State;

        AddAIEvent(aiEvent, nts.EventID, EVENTID_ENDEVENT, nts.TimeStamp, nts.OwnerID, nts.IsIgnoreAudioStart);
        aiEvent.AfterInit(state, AIPlayerManager.GetAIPlayer(nts.OwnerID));
    }

    #endregion

    #region tame creature 

    /// <summary>
    /// Tame-creature join event owned by the creature's current owner.
    /// </summary>
    public static int TryAddAIEventTameCreatureJoinServer(Creature creature)
    {
        int eventID = CreateEventIDServer();
        NT_SendAIEventTameCreatureServer(eventID, EVENTID_TAME_ANIMAL_JOIN, new List<int> { creature.NTIdentity.OwnerID }, creature, AIEventTameCreature.TYPE.JOINED);
        return eventID; 
    }

    public static void NT_SendAIEventTameCreatureServer(int eventID, int itemID, List<int> ownerIDs, Creature creature, AIEventTameCreature.TYPE type)
    {
        NTS_AIEventTameCreature nts = new NTS_AIEventTameCreature();
        nts.EventID = eventID;
        nts.ItemEventID = itemID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.OwnerIDs = ownerIDs.ToArray();
        // A null creature is sent as identity -1.
        nts.NTIdentidyIDCreature = creature == null ? -1 : creature.NTIdentity.ID;

        NT_AIEventTameCreature(nts); 
        NetworkAIEventManager.SendAIEventTameCreatureServer(nts);
    }

    public static void NT_AIEventTameCreatureClient(NTS_AIEventTameCreature nts)
    {
        NT_AIEventTameCreature(nts);
    }

    /// <summary>
    /// Owner array, type and creature identity are copied from the message; InitAfter resolves the
    /// creature from its identity ID.
    /// </summary>
    private static void NT_AIEventTameCreature(NTS_AIEventTameCreature nts)
    {
        AIEventTameCreature aiEvent = new AIEventTameCreature();
        AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, new List<int>(nts.OwnerIDs));
        aiEvent.InitAfter((AIEventTameCreature.TYPE)nts.Type, nts.NTIdentidyIDCreature);
    }

    #endregion

    #region prison

    /// <summary>
    /// The fight-inmates event references only the prison event record; no Npc or controller is
    /// sent.
    /// </summary>
    public static int TryAddAIEventPrisonerFightInmatesServer(List<int> ownerIDs, AIPrisonManager.AIPrisonerEvent aiPrisonEvent)
    {
        int eventID = CreateEventIDServer();
        NT_SendAIEventPrisonerServer(eventID, EVENTID_PRISONER_FIGHT_INMATES, ownerIDs, null, aiPrisonEvent, null, AIEventPrisoner.TYPE.FIGHT_INMATES);
        return eventID;
    }

    /// <summary>
    /// The join event is owned by the Npc's own owner, while the escape-style events below are
    /// owned by the player the prisoner flees from.
    /// </summary>
    public static int TryAddAIEventPrisonerJoinServer(Npc npc)
    {
        int eventID = CreateEventIDServer();
        NT_SendAIEventPrisonerServer(eventID, EVENTID_PRISONER_JOIN, new List<int> { npc.NTIdentity.OwnerID}, null, null, npc, AIEventPrisoner.TYPE.PRISONER_JOINED);
        return eventID; 
    }

    public static int TryAddAIEventPrisonerBreakWillServer(Npc npc, int aiPlayerIDFleeFrom)
    {
        int eventID = CreateEventIDServer();
        NT_SendAIEventPrisonerServer(eventID, EVENTID_PRISONER_BREAKWILL, new List<int> { aiPlayerIDFleeFrom }, null, null, npc, AIEventPrisoner.TYPE.PRISONER_BREAKWILL);
        return eventID; 
    }

    public static int TryAddAIEventPrisonerBreakOutServer(Npc npc, int aiPlayerIDFleeFrom)
    {
        int eventID = CreateEventIDServer();
        NT_SendAIEventPrisonerServer(eventID, EVENTID_PRISONER_BREAKOUT, new List<int> { aiPlayerIDFleeFrom }, null, null, npc, AIEventPrisoner.TYPE.BREAKOUT);
        return eventID; 
    }

    public static int TryAddAIEventPrisonerRunAwayServer(Npc npc, int aiPlayerIDFleeFrom)
    {
        int eventID = CreateEventIDServer();
        NT_SendAIEventPrisonerServer(eventID, EVENTID_PRISONER_RUNAWAY, new List<int> { aiPlayerIDFleeFrom }, null, null, npc, AIEventPrisoner.TYPE.RUNAWAY);
        return eventID;
    }

    public static int TryAddAIEventPrisonerWeaponFoundServer(Npc npc, int aiPlayerIDFleeFrom)
    {
        int eventID = CreateEventIDServer();
        NT_SendAIEventPrisonerServer(eventID, EVENTID_PRISONER_WEAPONFOUND, new List<int> { aiPlayerIDFleeFrom }, null, null, npc, AIEventPrisoner.TYPE.WEAPONFOUND);
        return eventID;
    }

    /// <summary>
    /// Each missing reference, whether controller, Npc or prison event, is sent as -1 so the
    /// handler can tell it is absent.
    /// </summary>
    public static void NT_SendAIEventPrisonerServer(int eventID, int itemID, List<int> ownerIDs, AIControllerNpcPrisoner aiController, AIPrisonManager.AIPrisonerEvent aiPrisonEvent, Npc npc, AIEventPrisoner.TYPE type)
    {
        NTS_AIEventPrisoner nts = new NTS_AIEventPrisoner();
        nts.EventID = eventID;
        nts.ItemEventID = itemID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.OwnerIDs = ownerIDs.ToArray();
        nts.AIControllerID = aiController == null ? -1 : aiController.ID;
        nts.NTIdentidyIDNpc = npc == null ? -1 : npc.NTIdentity.ID;
        nts.AIPrisonEventID = aiPrisonEvent == null ? -1 : aiPrisonEvent.ID;

        NT_AIEventPrisoner(nts); 
        NetworkAIEventManager.SendAIEventPrisonerServer(nts);
    }

    public static void NT_AIEventPrisonerClient(NTS_AIEventPrisoner nts)
    {
        NT_AIEventPrisoner(nts);
    }

    /// <summary>
    /// All prisoner types share this handler; the item ID comes from the message.
    /// </summary>
    private static void NT_AIEventPrisoner(NTS_AIEventPrisoner nts)
    {
        AIEventPrisoner aiEvent = new AIEventPrisoner();
        AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, new List<int>(nts.OwnerIDs));
        aiEvent.InitAfter((AIEventPrisoner.TYPE)nts.Type, nts.AIControllerID, nts.AIPrisonEventID, nts.NTIdentidyIDNpc);
    }

    #endregion

    #region relationship (spawn)

    /// <summary>
    /// Partner event for two Npcs. It returns -1 off the server, and float.MinValue is sent as the
    /// time because only fight events carry a real duration.
    /// </summary>
    public static int TryAddAIEventRelationShipPartnerServer(Npc npc0, Npc npc1)
    {
        if (!NTSettings.IsServer())
        {
            return -1; 
        }

        int eventID = CreateEventIDServer();
        NT_SendAIEventRelationShipServer(eventID, EVENTID_RELATIONSHIP_PARNTER, CreateOwnerIDListFromCreaturesRS(npc0, npc1), new List<Npc> { npc0, npc1 }, AIEventRelationShip.TYPE.PARTNER, float.MinValue);
        return eventID;
    }

    /// <summary>
    /// Only the fight variant passes its time parameter through; the others use float.MinValue.
    /// </summary>
    public static int TryAddAIEventRelationShipFightServer(Npc npc0, Npc npc1, float time)
    {
        if (!NTSettings.IsServer())
        {
            return -1;
        }

        int eventID = CreateEventIDServer();
        NT_SendAIEventRelationShipServer(eventID, EVENTID_RELATIONSHIP_FIGHT, CreateOwnerIDListFromCreaturesRS(npc0, npc1), new List<Npc> { npc0, npc1 }, AIEventRelationShip.TYPE.FIGHT, time);
        return eventID;
    }

    public static int TryAddAIEventRelationShipMarriageServer(Npc npc0, Npc npc1)
    {
        if (!NTSettings.IsServer())
        {
            return -1;
        }

        int eventID = CreateEventIDServer();
        NT_SendAIEventRelationShipServer(eventID, EVENTID_RELATIONSHIP_MARRIAGE, CreateOwnerIDListFromCreaturesRS(npc0, npc1), new List<Npc> { npc0, npc1 }, AIEventRelationShip.TYPE.MARRIAGE, float.MinValue);
        return eventID;
    }

    public static int TryAddAIEventRelationShipBreakUpServer(Npc npc0, Npc npc1)
    {
        if (!NTSettings.IsServer())
        {
            return -1;
        }

        int eventID = CreateEventIDServer();
        NT_SendAIEventRelationShipServer(eventID, EVENTID_RELATIONSHIP_BREAKUP, CreateOwnerIDListFromCreaturesRS(npc0, npc1), new List<Npc> { npc0, npc1 }, AIEventRelationShip.TYPE.BREAKUP, float.MinValue);
        return eventID;
    }

    /// <summary>
    /// Distinct owner IDs of the given Npcs, plus the prison owner of each imprisoned Npc. Example:
    /// npc0 owned by 3, npc1 owned by 3 and imprisoned by 5 gives [3, 5]; Contains keeps 3 from
    /// appearing twice.
    /// </summary>
    private static List<int> CreateOwnerIDListFromCreaturesRS(params Npc[] npcs)
    {
        List<int> ownerIDs = new List<int>();
        foreach (Npc npc in npcs)
        {
            if (!ownerIDs.Contains(npc.NTIdentity.OwnerID))
            {
                ownerIDs.Add(npc.NTIdentity.OwnerID);
            }
            if (npc.NpcPrisonerController.IsNpcImprisoned())
            {
                if (!ownerIDs.Contains(npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID()))
                {
                    ownerIDs.Add(npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID());
                }
            }
        }
        return ownerIDs;
    }

    /// <summary>
    /// Builds the relationship message. Npc identity IDs are copied in argument order, so npcs must
    /// not contain null.
    /// </summary>
    public static void NT_SendAIEventRelationShipServer(int eventID, int itemID, List<int> ownerIDs, List<Npc> npcs, AIEventRelationShip.TYPE type, float time = float.MinValue)
    {
        NTS_AIEventRelationShip nts = new NTS_AIEventRelationShip();
        nts.EventID = eventID;
        nts.ItemEventID = itemID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.OwnerIDs = ownerIDs.ToArray();
        nts.NTIdentityIDsNpc = new int[npcs.Count];
        for (int i = 0; i < npcs.Count; i++)
        {
            nts.NTIdentityIDsNpc[i] = npcs[i].NTIdentity.ID;
        }
        
        nts.Time = time; 

        NT_AIEventRelationShip(nts);
        NetworkAIEventManager.SendAIEventRelationShipServer(nts);
    }

    public static void NT_AIEventRelationShipClient(NTS_AIEventRelationShip nts)
    {
        NT_AIEventRelationShip(nts);
    }

    /// <summary>
    /// AfterInit gets the Npc identity IDs as a new list, together with the message's timestamp and
    /// time.
    /// </summary>
    private static void NT_AIEventRelationShip(NTS_AIEventRelationShip nts)
    {
        AIEventRelationShip aiEvent = new AIEventRelationShip();

        AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, new List<int>(nts.OwnerIDs));

        aiEvent.AfterInit((AIEventRelationShip.TYPE)nts.Type, new List<int>(nts.NTIdentityIDsNpc), nts.TimeStamp, nts.Time);
    }

    #endregion

    #region quest

    /// <summary>
    /// The invite goes to every quest taker, not only those who accepted, and uses the fixed invite
    /// definition.
    /// </summary>
    public static int AddAIEventQuestMPInvite(AIQuestController aiQuestController)
    {
        int eventID = CreateEventIDServer();
        NT_AIEventQuestServer(eventID, EVENTID_AIQUEST_MP_INVITE, aiQuestController, null, null, AIEventQuest.TYPE.MP_INVITE, aiQuestController.QuestTakers);
        return eventID;
    }

    /// <summary>
    /// Starts a quest event whose contents depend on QuestType. Only QUEST_ITEM_NEST spawns an
    /// animal controller, and only GIVE_CREATURE_CORPSE fills ntIdentidyIdsQuest, with the creature
    /// found by AIQF. The owners are the takers who accepted.
    /// </summary>
    public static int AddAIEventQuest(AIQuestController aiQuestController)
    {
        AIControllerBase aiController = null;
        // Cleared first so the IDs from the previous quest do not carry over.
        ntIdentidyIdsQuest.Clear();
        int eventID = CreateEventIDServer();
        if (aiQuestController.QuestType == AIQuestManager.QUEST_TYPE.GIVE_ITEMS)
        {
            NT_AIEventQuestServer(eventID, EVENTID_AIQUEST, aiQuestController, aiController, ntIdentidyIdsQuest, AIEventQuest.TYPE.GIVE_ITEMS, aiQuestController.QuestTakersAccepted);
        }
        if (aiQuestController.QuestType == AIQuestManager.QUEST_TYPE.QUEST_ITEM_NEST)
        {
            aiController = AIAnimalManager.NTTrySendAISpawnAnimalQuestServer(-1, aiQuestController.GetMainQuestTaker(), aiQuestController);
            NT_AIEventQuestServer(eventID, EVENTID_AIQUEST, aiQuestController, aiController, ntIdentidyIdsQuest, AIEventQuest.TYPE.QUEST_ITEM_NEST, aiQuestController.QuestTakersAccepted);
        }
        if(aiQuestController.QuestType == AIQuestManager.QUEST_TYPE.GIVE_CREATURE_CORPSE)
        {
            Creature creature = AIQF.AIQ_SearchCreature();
            // Without a suitable creature the corpse quest is not created and -1 is returned.
            if (creature == null)
            {
                return -1;
            }
            ntIdentidyIdsQuest.Add(creature.NTIdentity.ID);
            NT_AIEventQuestServer(eventID, EVENTID_AIQUEST, aiQuestController, aiController, ntIdentidyIdsQuest, AIEventQuest.TYPE.GIVE_CREATURE_CORPSE, aiQuestController.QuestTakersAccepted);
        }
        if (aiQuestController.QuestType == AIQuestManager.QUEST_TYPE.TRIGGER_EVENT)
        {
            NT_AIEventQuestServer(eventID, EVENTID_AIQUEST, aiQuestController, aiController, ntIdentidyIdsQuest, AIEventQuest.TYPE.TRIGGER_EVENT, aiQuestController.QuestTakersAccepted);
        }
        if(aiQuestController.QuestType == AIQuestManager.QUEST_TYPE.PROVIDE_PROTECTION)
        {
            NT_AIEventQuestServer(eventID, EVENTID_AIQUEST, aiQuestController, aiController, ntIdentidyIdsQuest, AIEventQuest.TYPE.PROVIDE_PROTECTION, aiQuestController.QuestTakersAccepted);
        }
        return eventID;
    }

    /// <summary>
    /// Attack event tied to a quest nest. The targeted player's ID travels in the identity-ID list
    /// and reaches AfterInitQuestItemNestAttack from there, while every AI player becomes an owner.
    /// </summary>
    public static void AddAIEventQuestAttack(AIControllerBase aiController, int itemEventID, int aiPlayerID)
    {
        int eventID = CreateEventIDServer();
        NT_AIEventQuestServer(eventID, itemEventID, null, aiController, new List<int> { aiPlayerID }, AIEventQuest.TYPE.QUEST_ITEM_NEST_ATTACK, AIPlayerManager.GetAllAIPlayerIDs());
    }

    /// <summary>
    /// Shared quest message builder. A null controller or quest controller is sent as -1 and a null
    /// ID list as an empty array, but aiPlayerTargetIDs must not be null.
    /// </summary>
    public static void NT_AIEventQuestServer(int eventID, int itemEventID, AIQuestController aiQuestController, AIControllerBase aiController, List<int> ntIdentityIDs, AIEventQuest.TYPE type, List<int> aiPlayerTargetIDs)
    {
        NTS_AIEventQuest nts = new NTS_AIEventQuest();

        nts.EventID = eventID;
        nts.ItemEventID = itemEventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.AIQuestControllerID = aiQuestController == null ? -1 : aiQuestController.ID;
        nts.AIControllerID = aiController == null ? -1 : aiController.ID;
        nts.NTIdentityIDs = ntIdentityIDs == null ? new int[0] : ntIdentityIDs.ToArray();
        nts.OwnerIDs = aiPlayerTargetIDs.ToArray();

        NT_AIEventQuest(nts);
        NetworkAIEventManager.SendAIEventQuestServer(nts);
    }

    public static void NT_AIEventQuestClient(NTS_AIEventQuest nts)
    {
        NT_AIEventQuest(nts);
    }

    /// <summary>
    /// Most quest types use the fixed EVENTID_AIQUEST definition. The nest attack uses the item ID
    /// sent in the message and the invite uses EVENTID_AIQUEST_MP_INVITE. PROVIDE_PROTECTION is set
    /// up through AfterInitTriggerEvent, the same as TRIGGER_EVENT.
    /// </summary>
    private static void NT_AIEventQuest(NTS_AIEventQuest nts)
    {
        AIEventQuest aiEvent = new AIEventQuest();

        AIEventQuest.TYPE type = (AIEventQuest.TYPE)nts.Type;

        if (type == AIEventQuest.TYPE.GIVE_ITEMS)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_AIQUEST, nts.TimeStamp, new List<int>(nts.OwnerIDs));
            aiEvent.AfterInitGiveItems(type, nts.AIQuestControllerID, nts.TimeStamp);
        }
        else if (type == AIEventQuest.TYPE.QUEST_ITEM_NEST)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_AIQUEST, nts.TimeStamp, new List<int>(nts.OwnerIDs));
            aiEvent.AfterInitQuestItemNest(type, nts.AIQuestControllerID, nts.AIControllerID, nts.TimeStamp);
        }
        else if (type == AIEventQuest.TYPE.QUEST_ITEM_NEST_ATTACK)
        {
            AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, new List<int>(nts.OwnerIDs));
            aiEvent.AfterInitQuestItemNestAttack(type, nts.AIControllerID, new List<int>(nts.NTIdentityIDs), nts.TimeStamp);
        }
        else if (type == AIEventQuest.TYPE.GIVE_CREATURE_CORPSE)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_AIQUEST, nts.TimeStamp, new List<int>(nts.OwnerIDs));
            aiEvent.AfterInitGiveCreatureCorpse(type, nts.AIQuestControllerID, new List<int>(nts.NTIdentityIDs), nts.TimeStamp);
        }
        else if(type == AIEventQuest.TYPE.TRIGGER_EVENT)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_AIQUEST, nts.TimeStamp, new List<int>(nts.OwnerIDs));
            aiEvent.AfterInitTriggerEvent(type, nts.AIQuestControllerID, nts.TimeStamp);
        }
        else if (type == AIEventQuest.TYPE.PROVIDE_PROTECTION)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_AIQUEST, nts.TimeStamp, new List<int>(nts.OwnerIDs));
            aiEvent.AfterInitTriggerEvent(type, nts.AIQuestControllerID, nts.TimeStamp);
        }
        else if (type == AIEventQuest.TYPE.MP_INVITE)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_AIQUEST_MP_INVITE, nts.TimeStamp, new List<int>(nts.OwnerIDs));
            aiEvent.AfterInitMPInvite(type, nts.AIQuestControllerID, nts.TimeStamp);
        }
    }

    #endregion

    #region interaction

    /// <summary>
    /// Interaction event between two Npcs, owned by the interactor's owner; -1 off the server.
    /// </summary>
    public static int TryAddAIEventInteractionServer(Npc npcInteractor, Npc npcTarget)
    {
        if (!NTSettings.IsServer())
        {
            return -1;
        }

        int eventID = CreateEventIDServer();
        NT_SendAIEventInteractionServer(eventID, npcInteractor.NTIdentity.OwnerID, npcInteractor, npcTarget, AIEventInteraction.TYPE.INTERACTION);
        return eventID;
    }

    /// <summary>
    /// Removes an interaction with reason NULL, so NT_AIEventRemove shows no message and plays no
    /// sound. A missing ID is ignored.
    /// </summary>
    public static void TryRemoveAIEventInteractionServer(int eventID)
    {
        if (!NTSettings.IsServer())
        {
            return; 
        }
        AIEvent aiEvent = GetAIEventByID(eventID);
        if (aiEvent != null)
        {
            NT_AIEventRemoveServer(aiEvent, AIEvent.REMOVE_REASON.NULL);
        }
    }

    /// <summary>
    /// Both Npcs must be non-null, since their identity IDs are read directly.
    /// </summary>
    public static void NT_SendAIEventInteractionServer(int eventID, int ownerID, Npc npcInteractor, Npc npcTarget, AIEventInteraction.TYPE type)
    {
        NTS_AIEventInteraction nts = new NTS_AIEventInteraction();

        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.OwnerID = ownerID;
        nts.NTIdentityNpcInteractor = npcInteractor.NTIdentity.ID;
        nts.NTIdentityNpcTarget = npcTarget.NTIdentity.ID;

        NT_AIEventInteraction(nts);
        NetworkAIEventManager.SendAIEventInteractionServer(nts);
    }

    public static void NT_AIEventInteractionClient(NTS_AIEventInteraction nts)
    {
        NT_AIEventInteraction(nts);
    }

    private static void NT_AIEventInteraction(NTS_AIEventInteraction nts)
    {
        AIEventInteraction aiEvent = new AIEventInteraction();

        // Interaction events always use the fixed EVENTID_INTERACTION definition.
        AddAIEvent(aiEvent, nts.EventID, EVENTID_INTERACTION, nts.TimeStamp, nts.OwnerID);

        aiEvent.AfterInit((AIEventInteraction.TYPE)nts.Type, NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityNpcInteractor), NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityNpcTarget)); 
    }

    #endregion

    #region gameover / killed everybody

    /// <summary>
    /// A game-over event is raised only on the server, only for an AI player flagged IsPlayer, and
    /// only when all of that owner's Npcs are dead.
    /// </summary>
    public static void TryAddAIEventGamOverServer(int ownerID)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(ownerID);

        if (aiPlayer == null || !aiPlayer.IsPlayer)
        {
            return;
        }

        if (!NpcManager.AllNpcsDeadOf(ownerID))
        {
            return;
        }

        NT_SendAIEventGameOverServer(CreateEventIDServer(), ownerID);
    }

    public static void NT_SendAIEventGameOverServer(int eventID, int ownerID)
    {
        NTS_AIEventGameOver nts = new NTS_AIEventGameOver();
        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (int)AIEventGameOver.TYPE.DEFAULT;
        nts.OwnerID = ownerID;

        NT_AIEventGameOver(nts);
        NetworkAIEventManager.SendAIEventGameOverServer(nts);
    }

    public static void NT_AIEventGameOverClient(NTS_AIEventGameOver nts)
    {
        NT_AIEventGameOver(nts);
    }

    /// <summary>
    /// AfterInit gets the message's timestamp, so clients and server start the game-over event at
    /// the same time.
    /// </summary>
    private static void NT_AIEventGameOver(NTS_AIEventGameOver nts)
    {
        AIEventGameOver aiEvent = new AIEventGameOver();

        AddAIEvent(aiEvent, nts.EventID, EVENTID_GAMEOVER, nts.TimeStamp, nts.OwnerID);

        aiEvent.AfterInit(nts.TimeStamp);
    }

    #endregion

    #region npcgroup > npc attack

    /// <summary>
    /// Turns a wandering group into a direct attack. The attack controller is made from the group
    /// first, then the group's event is removed with FINISHED (no message or sound), then a direct
    /// attack event with a new ID is sent. isOpenInstant opens the event panel for the target
    /// player.
    /// </summary>
    public static void ConvertNpcGroupEventToNpcAttackEvent(AIControllerNpcGroup aiControllerGroup, int aiPlayerIDThis, int aiPlayerTarget, int itemEventID, bool isOpenInstant, List<int> aiPlayerIDsHostileTo)
    {
        AIControllerNpcAttack aiControllerAttack = AINpcManager.NTTrySendAIConvertNpcAttackFromGroupServer(aiControllerGroup, aiPlayerIDThis, aiPlayerTarget, itemEventID, aiPlayerIDsHostileTo);
        NT_TryAIEventRemoveServer(aiControllerGroup.EventID, AIEvent.REMOVE_REASON.FINISHED);
        NT_SendAIEventEnemyAttackDirectServer(aiPlayerIDThis, aiPlayerTarget, CreateEventIDServer(), aiControllerAttack.ID, itemEventID, isOpenInstant);
    }

    #endregion

    #region tryspawn attack prepare
    //Command conn
    public static void TrySpawnAIEventEnemyAttackPrepareFromCommand(int aiplayerIDThis, int equipmentPoints, int aiPlayerTarget, int itemEventID, List<int> aiPlayerIDsHostileTo)
    {
        // Command entry; the returned event ID is discarded.
        AddAIEventEnemyAttackPrepare(aiplayerIDThis, equipmentPoints, aiPlayerTarget, itemEventID, aiPlayerIDsHostileTo);
    }

    /// <summary>
    /// Builds an AIIS that sets only the equipment points, then takes the full prepare path.
    /// </summary>
    public static int AddAIEventEnemyAttackPrepare(int aiPlayerID, int equipmentoints, int aiPlayerTarget, int itemEventID, List<int> aiPlayerIDsHostileTo)
    {
        AIIS aiis = new AIIS();
        aiis.EquipmentPoints = equipmentoints;
        return AddAIEventEnemyAttackPrepare(aiPlayerID, aiPlayerTarget, itemEventID, aiis, aiPlayerIDsHostileTo);
    }

    /// <summary>
    /// Spawns the attack group, then works out the prepare time. The time starts at 120, is
    /// replaced by the attack info's default or siege time for those prepare types, and an
    /// aiis.Time other than -1 overrides both. Example: SIEGE with PrepareTimeSiege 300 and
    /// aiis.Time 45 gives 45. If the group fails to spawn, -1 is returned and no event ID is taken.
    /// </summary>
    public static int AddAIEventEnemyAttackPrepare(int aiPlayerID, int aiPlayerTarget, int itemEventID, AIIS aiis, List<int> aiPlayerIDsHostileTo)
    {
        AIControllerNpcAttack aiController = AINpcManager.NTTrySendAISpawnNpcAttackFromGroupServer(aiPlayerID, aiPlayerTarget, itemEventID, aiis, aiPlayerIDsHostileTo);
        if (aiController == null)
        {
            return -1;
        }
        float time = 120f;
        if (aiController.PrepareType == AIControllerNpcAttack.PREPARE_TYPE.DEFAULT)
        {
            time = AINpcCreateManager.GetAINpcGroupAttackInfo(aiController.GetAIInfo().AINpcCreateAttackInfoKS).PrepareTimeDefault;
        }
        else if (aiController.PrepareType == AIControllerNpcAttack.PREPARE_TYPE.SIEGE)
        {
            time = AINpcCreateManager.GetAINpcGroupAttackInfo(aiController.GetAIInfo().AINpcCreateAttackInfoKS).PrepareTimeSiege;
        }

        if (aiis.Time != -1)
        {
            time = aiis.Time;
        }

        int eventID = CreateEventIDServer();
        NT_SendAIEventEnemyAttackPrepareServer(aiPlayerID, eventID, aiController.ID, itemEventID, time);
        return eventID;
    }

    public static void NT_SendAIEventEnemyAttackPrepareServer(int aiPlayerThis, int eventID, int aiControllerID, int itemEventID, float time)
    {
        NTS_AIEventEnemyAttackPrepare nts = new NTS_AIEventEnemyAttackPrepare();
        nts.EventID = eventID;
        nts.ItemEventID = itemEventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (int)AIEventEnemyAttackPrepare.TYPE.DEFAULT;
        nts.AIControllerID = aiControllerID;
        // Every AI player is an owner of the prepare event, so every player sees the coming
        // attack.
        nts.OwnerIDs = AIPlayerManager.GetAllAIPlayerIDs().ToArray();
        nts.Time = time;

        NT_AIEventEnemyAttackPrepare(nts);
        NetworkAIEventManager.SendAIEventEnemyAttackPrepareServer(nts);
    }

    public static void NT_AIEventEnemyAttackPrepareClient(NTS_AIEventEnemyAttackPrepare nts)
    {
        NT_AIEventEnemyAttackPrepare(nts);
    }

    private static void NT_AIEventEnemyAttackPrepare(NTS_AIEventEnemyAttackPrepare nts)
    {
        AIEventEnemyAttackPrepare aiEvent = new AIEventEnemyAttackPrepare();

        AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, new List<int>(nts.OwnerIDs));

        // AfterInit gets the prepare time from the message, so clients count down the same
        // duration.
        aiEvent.AfterInit(nts.AIControllerID, nts.Time, nts.TimeStamp);

        // The start message has no map position and uses Vector3.zero.
        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
        {
            new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
        }), Vector3.zero);
    }

    #endregion

    #region trysspawn attack

    /// <summary>
    /// Turns a finished preparation into the attack. The prepare event is removed with FINISHED,
    /// and the attack event reuses its controller with the attack definition from that controller's
    /// attack info.
    /// </summary>
    public static int SpawnAIEventEnemyAttack(AIEventEnemyAttackPrepare aiEvent)
    {
        NT_AIEventRemoveServer(aiEvent, AIEvent.REMOVE_REASON.FINISHED);
        int eventID = CreateEventIDServer();
        NT_SendAIEventEnemyAttacknServer(eventID, aiEvent.AIController.ID, AINpcCreateManager.GetAINpcGroupAttackInfo(aiEvent.AIController.GetAIInfo().AINpcCreateAttackInfoKS).ItemAIEventAttack);
        return eventID;
    }

    public static void NT_SendAIEventEnemyAttacknServer(int eventID, int aiControllerID, int itemEventID)
    {
        NTS_AIEventEnemyAttack nts = new NTS_AIEventEnemyAttack();
        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.ItemEventID = itemEventID;
        nts.Type = (int)AIEventEnemyAttack.TYPE.DEFAULT;
        nts.AIControllerID = aiControllerID;
        nts.OwnerIDs = AIPlayerManager.GetAllAIPlayerIDs().ToArray();
        nts.IsDirect = false; 

        NT_AIEventEnemyAttack(nts);
        NetworkAIEventManager.SendAIEventEnemyAttackServer(nts);
    }

    /// <summary>
    /// IsDirect chooses between the direct handler, which can open panels for listed players, and
    /// the normal attack handler.
    /// </summary>
    public static void NT_AIEventEnemyAttackClient(NTS_AIEventEnemyAttack nts)
    {
        if (nts.IsDirect)
        {
            NT_AIEventEnemyAttackDirect(nts);
        }
        else
        {
            NT_AIEventEnemyAttack(nts);
        }
    }

    private static void NT_AIEventEnemyAttack(NTS_AIEventEnemyAttack nts)
    {
        AIEventEnemyAttack aiEvent = new AIEventEnemyAttack();

        AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, new List<int>(nts.OwnerIDs));
        // Normal attacks use AfterInit; direct attacks use AfterInitDirect on the same event type.
        aiEvent.AfterInit(nts.AIControllerID);

        TutorialManager.CheckTutorialSectionTriggeredByFirstCombat();

        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
        {
            new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
        }), Vector3.zero);
    }

    #endregion

    #region tryspawn attack direct

    public static void TrySpawnAIEventEnemyAttackDirectFromCommand(int aiplayerID, int equipmentPoints, int ownerIDTarget, int itemEventID, List<int> aiPlayerIDsHostileTo)
    {
        AddAIEventEnemyAttackDirect(aiplayerID, equipmentPoints, ownerIDTarget, itemEventID, aiPlayerIDsHostileTo);
    }

    public static int AddAIEventEnemyAttackDirect(int aiPlayerID, int equipmentoints, int aiPlayerIDTarget, int itemEventID, List<int> aiPlayerIDsHostileTo)
    {
        AIIS aiis = new AIIS();
        aiis.EquipmentPoints = equipmentoints;
        return TrySpawnAIEventEnemyAttackDirect(aiPlayerID, aiPlayerIDTarget, itemEventID, aiis, aiPlayerIDsHostileTo);
    }

    /// <summary>
    /// Direct attack without a preparation phase. A failed spawn returns -1 before an ID is taken,
    /// and the panel is never opened instantly on this path.
    /// </summary>
    public static int TrySpawnAIEventEnemyAttackDirect(int aiPlayerIDThis, int aiPlayerIDTarget, int itemEventID, AIIS aiis, List<int> aiPlayerIDsHostileTo)
    {
        AIControllerNpcAttack aiController = AINpcManager.NTTrySendAISpawnNpcAttackFromGroupServer(aiPlayerIDThis, aiPlayerIDTarget, itemEventID, aiis, aiPlayerIDsHostileTo);
        if (aiController == null)
        {
            return -1;
        }
        int eventID = CreateEventIDServer();
        NT_SendAIEventEnemyAttackDirectServer(aiPlayerIDThis, aiPlayerIDTarget, eventID, aiController.ID, itemEventID, false);
        return eventID;
    }

    public static void NT_SendAIEventEnemyAttackDirectServer(int aiPlayerID, int aiPlayerIDTarget, int eventID, int aiControllerID, int itemEventID, bool isOpenInstant)
    {
        NTS_AIEventEnemyAttack nts = new NTS_AIEventEnemyAttack();
        nts.EventID = eventID;
        nts.ItemEventID = itemEventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (int)AIEventEnemyAttack.TYPE.DEFAULT;
        nts.AIControllerID = aiControllerID;
        nts.OwnerIDs = AIPlayerManager.GetAllAIPlayerIDs().ToArray();
        nts.IsDirect = true;
        // Holds the target player when isOpenInstant is set, and nothing otherwise.
        nts.IsOpenInstantPlayers =  isOpenInstant ? new int[] { aiPlayerIDTarget } : new int[] { }; 

        NT_AIEventEnemyAttackDirect(nts);
        NetworkAIEventManager.SendAIEventEnemyAttackServer(nts);
    }

    private static void NT_AIEventEnemyAttackDirect(NTS_AIEventEnemyAttack nts)
    {
        AIEventEnemyAttack aiEvent = new AIEventEnemyAttack();

        AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, new List<int>(nts.OwnerIDs));
        aiEvent.AfterInitDirect(nts.AIControllerID);

        TutorialManager.CheckTutorialSectionTriggeredByFirstCombat();

        // Only the client whose main owner is listed opens the event panel and reports the event
        // as seen.
        foreach (int aiPlayerIDOpenPanel in nts.IsOpenInstantPlayers)
        {
            if (aiPlayerIDOpenPanel == NTSettings.MAIN_OWNER_ID)
            {
                MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.ReInit(aiEvent, false);
                UIAIEventOwnerSeenActionClient(aiEvent);
            }
        }

        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
        {
            new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
        }), Vector3.zero);
    }

    #endregion

    #region animalnest


    public static void TrySpawnAIEventAnimalNestFromCommand(int ownerIDTarget, int equipmentPoints)
    {
        AddAIEventAnimalNest(ownerIDTarget, equipmentPoints);
    }


    /// <summary>
    /// The controller is spawned first; when that fails, no event ID is taken. The same literal 101
    /// goes to the spawn call and to the event message.
    /// </summary>
    public static void AddAIEventAnimalNest(int ownerIDTarget, int equipmentoints = 0)
    {
        AIControllerAnimalNest aiControllerNest = AIAnimalManager.NTTrySendAISpawnAnimalNestServer(101, ownerIDTarget, equipmentoints);
        if (aiControllerNest == null)
        {
            return;
        }
        NT_SendAIEventAnimalNestServer(101, CreateEventIDServer(), aiControllerNest.ID);
    }

    public static void NT_SendAIEventAnimalNestServer(int aiPlayerID, int eventID, int aiControllerID)
    {
        NTS_AIEventAnimalNest nts = new NTS_AIEventAnimalNest();
        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (int)AIEventAnimalNest.TYPE.NEST;
        nts.AIControllerID = aiControllerID;
        // The nest event is owned by every AI player.
        nts.OwnerIDs = AIPlayerManager.GetAllAIPlayerIDs().ToArray();
        nts.Time = 100f;

        NT_AIEventAnimalNest(nts);
        NetworkAIEventManager.SendAIEventAnimalNestServer(nts);
    }

    public static void NT_AIEventAnimalNestClient(NTS_AIEventAnimalNest nts)
    {
        NT_AIEventAnimalNest(nts);
    }

    /// <summary>
    /// Uses the fixed nest definition. The start message is placed at the alpha creature when there
    /// is one, otherwise at Vector3.zero.
    /// </summary>
    private static void NT_AIEventAnimalNest(NTS_AIEventAnimalNest nts)
    {
        AIEventAnimalNest aiEvent = new AIEventAnimalNest();

        AddAIEvent(aiEvent, nts.EventID, EVENTID_ANIMALNEST, nts.TimeStamp, new List<int>(nts.OwnerIDs));
        aiEvent.AfterInit((AIEventAnimalNest.TYPE)nts.Type, nts.AIControllerID);

        TutorialManager.CheckTutorialSectionTriggeredByFirstCombat();

        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
        {
            new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
        }), aiEvent.AIController.CreatureAlpha != null ? aiEvent.AIController.CreatureAlpha.transform.position : Vector3.zero);
    }

    public static void AddAIEventAnimalNestAttack(AIPlayer aiPlayerTarget, AIControllerBase aiController, List<Creature> creaturesAttack)
    {
        NT_SendAIEventAnimalNestAttackServer(aiPlayerTarget.OwnerID, CreateEventIDServer(), aiController.ID, creaturesAttack);
    }

    /// <summary>
    /// The attacking creatures travel as identity IDs in list order; creaturesAttack must not
    /// contain null.
    /// </summary>
    public static void NT_SendAIEventAnimalNestAttackServer(int aiPlayerIDTarget, int eventID, int aiControllerID, List<Creature> creaturesAttack)
    {
        NTS_AIEventAnimalNestAttack nts = new NTS_AIEventAnimalNestAttack();
        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (int)AIEventAnimalNest.TYPE.ATTACK;
        nts.AIControllerID = aiControllerID;
        nts.OwnerID = aiPlayerIDTarget;
        nts.AttackCreatures = new int[creaturesAttack.Count];
        for (int i = 0; i < creaturesAttack.Count; i++)
        {
            nts.AttackCreatures[i] = creaturesAttack[i].NTIdentity.ID;
        }

        NT_AIEventAnimalNestAttack(nts);
        NetworkAIEventManager.SendAIEventAnimalNestAttackServer(nts);
    }

    public static void NT_AIEventAnimalNestAttackClient(NTS_AIEventAnimalNestAttack nts)
    {
        NT_AIEventAnimalNestAttack(nts);
    }

    /// <summary>
    /// Attack from an existing nest, owned only by the target player, who is also passed to
    /// AfterInitAttack.
    /// </summary>
    private static void NT_AIEventAnimalNestAttack(NTS_AIEventAnimalNestAttack nts)
    {
        AIEventAnimalNest aiEvent = new AIEventAnimalNest();

        AddAIEvent(aiEvent, nts.EventID, EVENTID_ANIMALNESTATTACK, nts.TimeStamp, nts.OwnerID); //Animals with nest attack event (Nest created, now attacking)
        aiEvent.AfterInitAttack((AIEventAnimalNest.TYPE)nts.Type, nts.AIControllerID, nts.AttackCreatures, AIPlayerManager.GetAIPlayer(nts.OwnerID), nts.TimeStamp);

        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
        {
            new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
        }), aiEvent.AIController.CreatureAlpha != null ? aiEvent.AIController.CreatureAlpha.transform.position : Vector3.zero);

    }

    public static void AddAIEventAnimalNestDefend(AIControllerBase aiController, List<Creature> creaturesDefend)
    {
        NT_SendAIEventAnimalNestDefendServer(CreateEventIDServer(), aiController.ID, creaturesDefend);
    }

    /// <summary>
    /// Defend messages carry no owner. The handler makes every AI player an owner.
    /// </summary>
    public static void NT_SendAIEventAnimalNestDefendServer(int eventID, int aiControllerID, List<Creature> creaturesDefend)
    {
        NTS_AIEventAnimalNestDefend nts = new NTS_AIEventAnimalNestDefend();
        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (int)AIEventAnimalNest.TYPE.DEFEND;
        nts.AIControllerID = aiControllerID;
        nts.DefendCreatures = new int[creaturesDefend.Count];
        for (int i = 0; i < creaturesDefend.Count; i++)
        {
            nts.DefendCreatures[i] = creaturesDefend[i].NTIdentity.ID;
        }

        NT_AIEventAnimalNestDefend(nts);
        NetworkAIEventManager.SendAIEventAnimalNestDefendServer(nts);
    }

    public static void NT_AIEventAnimalNestDefendClient(NTS_AIEventAnimalNestDefend nts)
    {
        NT_AIEventAnimalNestDefend(nts);
    }

    private static void NT_AIEventAnimalNestDefend(NTS_AIEventAnimalNestDefend nts)
    {
        AIEventAnimalNest aiEvent = new AIEventAnimalNest();

        AddAIEvent(aiEvent, nts.EventID, EVENTID_ANIMALNESTDEFEND, nts.TimeStamp, AIPlayerManager.GetAllAIPlayerIDs());

        aiEvent.AfterInitDefend((AIEventAnimalNest.TYPE)nts.Type, nts.AIControllerID, nts.DefendCreatures, nts.TimeStamp);

        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
        {
            new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
        }), aiEvent.AIController.CreatureAlpha != null ? aiEvent.AIController.CreatureAlpha.transform.position : Vector3.zero);
    }

    public static void AddAIEventAnimalNestAttackFinal(AIPlayer aiPlayerTarget, AIControllerBase aiController, int itemEventID)
    {
        NT_SendAIEventAnimalNestAttackFinalServer(aiPlayerTarget.OwnerID, CreateEventIDServer(), aiController.ID, itemEventID);
    }

    /// <summary>
    /// The final attack's definition comes from the caller, not from a constant.
    /// </summary>
    public static void NT_SendAIEventAnimalNestAttackFinalServer(int aiPlayerIDTarget, int eventID, int aiControllerID, int itemEventID)
    {
        NTS_AIEventAnimalNestAttackFinal nts = new NTS_AIEventAnimalNestAttackFinal();
        nts.EventID = eventID;
        nts.ItemEventID = itemEventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (int)AIEventAnimalNest.TYPE.ATTACK_FINAL;
        nts.AIControllerID = aiControllerID;
        nts.OwnerID = aiPlayerIDTarget;

        NT_AIEventAnimalNestAttackFinal(nts);
        NetworkAIEventManager.SendAIEventAnimalNestAttackFinalServer(nts);
    }

    public static void NT_AIEventAnimalNestAttackFinalClient(NTS_AIEventAnimalNestAttackFinal nts)
    {
        NT_AIEventAnimalNestAttackFinal(nts);
    }

    private static void NT_AIEventAnimalNestAttackFinal(NTS_AIEventAnimalNestAttackFinal nts)
    {
        AIEventAnimalNest aiEvent = new AIEventAnimalNest();

        AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, nts.OwnerID);
        aiEvent.AfterInitAttackFinal((AIEventAnimalNest.TYPE)nts.Type, nts.AIControllerID, AIPlayerManager.GetAIPlayer(nts.OwnerID), nts.TimeStamp);

        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
        {
            new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
        }), aiEvent.AIController.CreatureAlpha != null ? aiEvent.AIController.CreatureAlpha.transform.position : Vector3.zero);
    }

    /// <summary>
    /// Maps the cage controller type onto the lock, flee or died definition. The single owner is
    /// the given player.
    /// </summary>
    public static int TryAddAIEventAnimalCage(Animal animal, AIControllerAnimalCage.TYPE type, int aisPlayerIDThis)
    {
        int eventID = CreateEventIDServer();
        int itemAIEventID = 0;
        if (type == AIControllerAnimalCage.TYPE.LOCKED)
        {
            itemAIEventID = EVENTID_ANIMALCAGE_LOCK;
        }
        else if (type == AIControllerAnimalCage.TYPE.FLEE)
        {
            itemAIEventID = EVENTID_ANIMALCAGE_FLEE;
        }
        else if (type == AIControllerAnimalCage.TYPE.DIED)
        {
            itemAIEventID = EVENTID_ANIMALCAGE_DIED;
        }
        NT_SendAIEventAnimalCageServer(eventID, itemAIEventID, type, new List<int>() { aisPlayerIDThis }, animal);
        return eventID; 
    }

    private static void NT_SendAIEventAnimalCageServer(int eventID, int itemEventID, AIControllerAnimalCage.TYPE type, List<int> ownerIDs, Animal animal)
    {
        NTS_AIEventAnimalCage nts = new NTS_AIEventAnimalCage();

        nts.EventID = eventID;
        nts.ItemEventID = itemEventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.OwnerIDs = ownerIDs.ToArray();
        // The animal travels as its identity ID and is resolved again in AfterInitAnimalCage.
        nts.NTIdentityReferencedObject = NTIdentityManager.GetIDOfObject(animal);

        NT_AIEventAnimalCage(nts);
        NetworkAIEventManager.SendAIEventAnimalCageServer(nts);
    }

    public static void NT_AIEventAnimalCageClient(NTS_AIEventAnimalCage nts)
    {
        NT_AIEventAnimalCage(nts);
    }

    private static void NT_AIEventAnimalCage(NTS_AIEventAnimalCage nts)
    {
        AIEventAnimalCage aiEvent = new AIEventAnimalCage();

        AIControllerAnimalCage.TYPE type = (AIControllerAnimalCage.TYPE)nts.Type;

        AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, new List<int>(nts.OwnerIDs));
        aiEvent.AfterInitAnimalCage(type, nts.NTIdentityReferencedObject); 
    }

    #endregion

    #region animalgroup (som)

    /// <summary>
    /// Builds the spawn setup from a group key and index. When none can be built, -1 is returned
    /// without taking an event ID.
    /// </summary>
    public static int TryAddAIEventAnimalGroup(int aiPlayerIDThis, int itemEventID, int equipmentPoints, string aiGroupKey, int aiGroupIndex)
    {
        AIIS aiis = AIAnimalManager.TryCreatueAIISGroup(aiGroupKey, aiGroupIndex, equipmentPoints);

        if (aiis == null)
        {
            return -1;
        }

        return TryAddAIEventAnimalGroup(aiPlayerIDThis, itemEventID, aiis);
    }

    //Checked
    private static int TryAddAIEventAnimalGroup(int aisPlayerIDThis, int itemEventID, AIIS aiis)
    {
        // The same player ID is passed as both the spawning and the target player.
        AIControllerAnimalGroup aiControllerGroup = AIAnimalManager.NTTrySendAISpawnAnimalGroupServer(aisPlayerIDThis, aisPlayerIDThis, aiis);

        if (aiControllerGroup == null)
        {
            return -1;
        }
        int eventID = CreateEventIDServer();
        // Herd events are owned by every AI player.
        NT_SendAIEventAnimalGroupServer(eventID, itemEventID, AIControllerAnimalGroup.TYPE.HERD, AIPlayerManager.GetAllAIPlayerIDs(), aiControllerGroup.ID);
        return eventID; 
    }

    private static void NT_SendAIEventAnimalGroupServer(int eventID, int itemEventID, AIControllerAnimalGroup.TYPE type, List<int> ownerIDs, int aiControllerID)
    {
        NTS_AIEventAnimalGroup nts = new NTS_AIEventAnimalGroup();

        nts.EventID = eventID;
        nts.ItemEventID = itemEventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.AIControllerID = aiControllerID;
        nts.OwnerIDs = ownerIDs.ToArray();

        NT_AIEventAnimalGroup(nts);
        NetworkAIEventManager.SendAIEventAnimalGroupServer(nts); 
    }

    public static void NT_AIEventAnimalGroupClient(NTS_AIEventAnimalGroup nts)
    {
        NT_AIEventAnimalGroup(nts);
    }

    /// <summary>
    /// The group handler passes null as AfterInitAnimalGroup's last argument.
    /// </summary>
    private static void NT_AIEventAnimalGroup(NTS_AIEventAnimalGroup nts)
    {
        AIEventAnimalGroup aiEvent = new AIEventAnimalGroup();

        AIControllerAnimalGroup.TYPE type = (AIControllerAnimalGroup.TYPE)nts.Type;

        AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, new List<int>(nts.OwnerIDs));
        aiEvent.AfterInitAnimalGroup(type, nts.AIControllerID, null); 
    }

    #endregion

    #region animalcarrion (spawn)

    /// <summary>
    /// Spawns a carrion group but creates no event itself. An event appears later through
    /// TryAddAIEventAnimalCarrionAttack. An equipmentPoints of 0 keeps the value that
    /// TryCreatueAIISCarrion chose.
    /// </summary>
    public static bool TryAddAIEventAnimalCarrion(int aiPlayerIDTarget, int equipmentPoints)
    {
        AIIS aiis = AIAnimalManager.TryCreatueAIISCarrion();

        if (aiis == null)
        {
            return false;
        }

        if (equipmentPoints != 0)
        {
            aiis.EquipmentPoints = equipmentPoints;
        }

        return TryAddAIEventAnimalCarrion(aiPlayerIDTarget, aiis);
    }

    /// <summary>
    /// Returns whether the carrion controller spawned; no ID is taken here.
    /// </summary>
    public static bool TryAddAIEventAnimalCarrion(int aiPlayerIDTarget, AIIS aiis)
    {
        AIControllerAnimalCarrion aiControllerAnimalCarrion = AIAnimalManager.NTTrySendAISpawnAnimalCarrionServer(-1, aiPlayerIDTarget, aiis);

        if (aiControllerAnimalCarrion == null)
        {
            return false;
        }

        return true;
    }

    #endregion

    #region animalattack
    public static int TryAddAIEventAnimalAttack(int aiPlayerIDTarget, int equipmentPoints)
    {
        // Wraps the points in an AIIS that sets nothing else.
        return TryAddAIEventAnimalAttack(aiPlayerIDTarget, new AIIS() { EquipmentPoints = equipmentPoints });
    }

    /// <summary>
    /// Spawns the attacking animals first; a failed spawn returns -1 before an event ID is taken.
    /// </summary>
    public static int TryAddAIEventAnimalAttack(int aiPlayerIDTarget, AIIS aiis)
    {
        AIControllerAnimalAttack aiControllerAnimalAttack = AIAnimalManager.NTTrySendAISpawnAnimalAttackServer(101, aiPlayerIDTarget, aiis);

        if (aiControllerAnimalAttack == null)
        {
            return -1;
        }

        int eventID = CreateEventIDServer();
        NT_SendAIEventAnimalAttackServer(eventID, AIEventAnimalAttackk.TYPE.DEFAULT, AIPlayerManager.GetAllAIPlayerIDs(), aiControllerAnimalAttack.ID);
        return eventID; 
    }

    private static void NT_SendAIEventAnimalAttackServer(int eventID, AIEventAnimalAttackk.TYPE type, List<int> ownerIDs, int aiControllerID)
    {
        NTS_AIEventAnimalAttack nts = new NTS_AIEventAnimalAttack();

        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.AIControllerID = aiControllerID;
        nts.OwnerIDs = ownerIDs.ToArray();

        NT_AIEventAnimalAttack(nts);
        NetworkAIEventManager.SendAIEventAnimalAttackServer(nts);
    }

    public static void NT_AIEventAnimalAttackClient(NTS_AIEventAnimalAttack nts)
    {
        NT_AIEventAnimalAttack(nts);
    }

    /// <summary>
    /// Builds an AIEventAnimalAttackk with the fixed EVENTID_ANIMALATTACK definition, then passes
    /// controller and type to InitAfter.
    /// </summary>
    private static void NT_AIEventAnimalAttack(NTS_AIEventAnimalAttack nts)
    {
        AIEventAnimalAttackk aiEvent = new AIEventAnimalAttackk();

        AIEventAnimalAttackk.TYPE type = (AIEventAnimalAttackk.TYPE)nts.Type;

        AddAIEvent(aiEvent, nts.EventID, EVENTID_ANIMALATTACK, nts.TimeStamp, new List<int>(nts.OwnerIDs));
        aiEvent.InitAfter(nts.AIControllerID, type);

        TutorialManager.CheckTutorialSectionTriggeredByFirstCombat();
    }

    /// <summary>
    /// Predator attack on one creature, owned by that creature's owner. It travels in the
    /// carrion-attack message and is handled by the ANIMAL_HERD_PREDATOR branch of
    /// NT_AIEventAnimalCarrionAttack.
    /// </summary>
    public static int TryAddAIEventAnimalHerdPredatorAttackServer(AIControllerAnimalHerd aiController, Creature creatureTarget, float time)
    {
        int eventID = CreateEventIDServer();
        NT_SendAIEventAnimalHerdPredatorAttackServer(eventID, AIEventAnimalAttack.TYPE.ANIMAL_HERD_PREDATOR, new List<int> { creatureTarget.NTIdentity.OwnerID }, creatureTarget, aiController.ID, EVENTID_ANIMALHERD_PREDATOR, time);
        return eventID; 
    }

    private static void NT_SendAIEventAnimalHerdPredatorAttackServer(int eventID, AIEventAnimalAttack.TYPE type, List<int> ownerIDs, Creature creatureTarget, int aiControllerID, int itemEventID, float time) 
    {
        NTS_AIEventAnimalCarrionAttack nts = new NTS_AIEventAnimalCarrionAttack();

        nts.EventID = eventID;
        nts.ItemEventID = itemEventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.AIControllerID = aiControllerID;
        nts.OwnerIDs = ownerIDs.ToArray();
        // A null target is sent as -1.
        nts.NTIdentityReferencedObject = creatureTarget == null ? -1 : creatureTarget.NTIdentity.ID;
        nts.Time = time;

        NT_AIEventAnimalCarrionAttack(nts);
        NetworkAIEventManager.SendAIEventAnimalCarrionAttackServer(nts);
    }

    #endregion

    #region aianimalgroupattack

    /// <summary>
    /// Refused while the group controller is in a state where it is not updated; otherwise an
    /// attack event owned by every AI player is created right away and true is returned.
    /// </summary>
    public static bool TryAddAIEventAnimalGroupAttack(AIControllerAnimalGroup aiController, StatusController statusControllerDamageDealer, int itemEventID)
    {
        if (aiController.IsInNotValidUpdateState())
        {
            return false;
        }

        NT_SendAIEventAnimalGroupAttackServer(CreateEventIDServer(), AIEventAnimalAttack.TYPE.ANIMAL_GROUP, AIControllerAnimalGroup.STATE.ATTACK, AIPlayerManager.GetAllAIPlayerIDs(), statusControllerDamageDealer, aiController.ID, itemEventID);
        return true;
    }

    private static void NT_SendAIEventAnimalGroupAttackServer(int eventID, AIEventAnimalAttack.TYPE type, AIControllerAnimalGroup.STATE state, List<int> ownerIDs, StatusController statusControllerDamageDealer, int aiControllerID, int itemEventID)
    {
        NTS_AIEventAnimalCarrionAttack nts = new NTS_AIEventAnimalCarrionAttack();

        nts.EventID = eventID;
        nts.ItemEventID = itemEventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.State = (byte)state;
        nts.AIControllerID = aiControllerID;
        nts.OwnerIDs = ownerIDs.ToArray();
        // The damage dealer travels as its identity ID, or -1 when there is none.
        nts.NTIdentityReferencedObject = statusControllerDamageDealer == null ? -1 : statusControllerDamageDealer.GetNTIdentity().ID;

        NT_AIEventAnimalCarrionAttack(nts);
        NetworkAIEventManager.SendAIEventAnimalCarrionAttackServer(nts);
    }

    #endregion

    #region aianimalcarrionattack

    /// <summary>
    /// Same gate and ownership as the group attack, using the carrion controller and ANIMAL_CARRION
    /// type.
    /// </summary>
    public static bool TryAddAIEventAnimalCarrionAttack(AIControllerAnimalCarrion aiController, StatusController statusControllerDamageDealer, int itemEventID)
    {
        if (aiController.IsInNotValidUpdateState())
        {
            return false;
        }

        NT_SendAIEventAnimalCarrionAttackServer(CreateEventIDServer(), AIEventAnimalAttack.TYPE.ANIMAL_CARRION, AIControllerAnimalCarrion.STATE.ATTACK, AIPlayerManager.GetAllAIPlayerIDs(), statusControllerDamageDealer, aiController.ID, itemEventID);
        return true;
    }

    private static void NT_SendAIEventAnimalCarrionAttackServer(int eventID, AIEventAnimalAttack.TYPE type, AIControllerAnimalCarrion.STATE state, List<int> ownerIDs, StatusController statusControllerDamageDealer, int aiControllerID, int itemEventID)
    {
        NTS_AIEventAnimalCarrionAttack nts = new NTS_AIEventAnimalCarrionAttack();

        nts.EventID = eventID;
        nts.ItemEventID = itemEventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.State = (byte)state;
        nts.AIControllerID = aiControllerID;
        nts.OwnerIDs = ownerIDs.ToArray();
        nts.NTIdentityReferencedObject = statusControllerDamageDealer == null ? -1 : statusControllerDamageDealer.GetNTIdentity().ID;

        NT_AIEventAnimalCarrionAttack(nts);
        NetworkAIEventManager.SendAIEventAnimalCarrionAttackServer(nts);
    }

    public static void NT_AIEventAnimalCarrionAttackClient(NTS_AIEventAnimalCarrionAttack nts)
    {
        NT_AIEventAnimalCarrionAttack(nts);
    }

    /// <summary>
    /// One handler for three message kinds. Carrion and group messages create an event only when
    /// their state byte is ATTACK; any other state adds nothing, but the tutorial check still runs.
    /// Predator messages always create the event.
    /// </summary>
    private static void NT_AIEventAnimalCarrionAttack(NTS_AIEventAnimalCarrionAttack nts)
    {
        AIEventAnimalAttack aiEvent = new AIEventAnimalAttack();
        AIEventAnimalAttack.TYPE type = (AIEventAnimalAttack.TYPE)nts.Type;
        Log.Writeln("EY HERE " + type);
        if (type == AIEventAnimalAttack.TYPE.ANIMAL_CARRION)
        {
            AIControllerAnimalCarrion.STATE state = (AIControllerAnimalCarrion.STATE)nts.State;
            if (state == AIControllerAnimalCarrion.STATE.ATTACK)
            {
                AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, new List<int>(nts.OwnerIDs));
                // The damage dealer is resolved from its identity ID; no terrain block or plant
                // count applies to carrion.
                aiEvent.AfterInitAnimalCarrion(nts.AIControllerID, StatusController.GetStatusControllerOfNTIdentityID(nts.NTIdentityReferencedObject), null, 0, state);
            }
        }
        else if (type == AIEventAnimalAttack.TYPE.ANIMAL_GROUP)
        {
            AIControllerAnimalGroup.STATE state = (AIControllerAnimalGroup.STATE)nts.State;
            if (state == AIControllerAnimalGroup.STATE.ATTACK)
            {
                AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, new List<int>(nts.OwnerIDs));
                aiEvent.AfterInitAnimalGroup(nts.AIControllerID, StatusController.GetStatusControllerOfNTIdentityID(nts.NTIdentityReferencedObject), null, 0, state);
            }
        }
        else if (type == AIEventAnimalAttack.TYPE.ANIMAL_HERD_PREDATOR)
        {
            AddAIEvent(aiEvent, nts.EventID, nts.ItemEventID, nts.TimeStamp, new List<int>(nts.OwnerIDs));
            aiEvent.AfterInitAnimalHerdPredator(nts.AIControllerID);
        }

        TutorialManager.CheckTutorialSectionTriggeredByFirstCombat();
    }

    #endregion

    #region aianimalherdattack

    /// <summary>
    /// Herd attack against a damage dealer. The herd STATE is sent in the message's Type field and
    /// decides the definition in NT_AIEventAnimalHerdAttack.
    /// </summary>
    public static bool TryAddAIEventAnimalHerdAttack(AIControllerAnimalHerd aiController, StatusController statusControllerDamageDealer)
    {
        if (aiController.IsInNotValidUpdateState())
        {
            return false;
        }

        NT_SendAIEventAnimalHerdAttackServer(CreateEventIDServer(), AIControllerAnimalHerd.STATE.ATTACK, AIPlayerManager.GetAllAIPlayerIDs(), statusControllerDamageDealer, aiController.ID);
        return true;
    }

    /// <summary>
    /// Nest defence reuses the herd message with DEFEND_NEST and no damage dealer.
    /// </summary>
    public static bool TryAddAIEventAnimalHerdDefendNest(AIControllerAnimalHerd aiController)
    {
        if (aiController.IsInNotValidUpdateState())
        {
            return false;
        }

        NT_SendAIEventAnimalHerdAttackServer(CreateEventIDServer(), AIControllerAnimalHerd.STATE.DEFEND_NEST, AIPlayerManager.GetAllAIPlayerIDs(), null, aiController.ID);
        return true;
    }

    public static void NT_SendAIEventAnimalHerdAttackServer(int eventID, AIControllerAnimalHerd.STATE state, List<int> ownerIDs, StatusController statusControllerDamageDealer, int aiControllerID)
    {
        NTS_AIEventAnimalHerdAttack nts = new NTS_AIEventAnimalHerdAttack();

        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)state;
        nts.AIControllerID = aiControllerID;
        nts.OwnerIDs = ownerIDs.ToArray();
        nts.NTIdentityReferencedObject = statusControllerDamageDealer == null ? -1 : statusControllerDamageDealer.GetNTIdentity().ID;

        NT_AIEventAnimalHerdAttack(nts);
        NetworkAIEventManager.SendAIEventAnimalHerdAttackServer(nts);
    }

    public static void NT_AIEventAnimalHerdAttackClient(NTS_AIEventAnimalHerdAttack nts)
    {
        NT_AIEventAnimalHerdAttack(nts);
    }

    /// <summary>
    /// ATTACK, ATTACK_PLANT and DEFEND_NEST map to the direct attack, plant attack and nest defend
    /// definitions. The referenced identity is read as a damage dealer for ATTACK and as a
    /// TerrainBlock for the other two; only the plant attack passes MaxPlantsToDestroy.
    /// </summary>
    private static void NT_AIEventAnimalHerdAttack(NTS_AIEventAnimalHerdAttack nts)
    {
        AIEventAnimalAttack aiEvent = new AIEventAnimalAttack();

        AIControllerAnimalHerd.STATE type = (AIControllerAnimalHerd.STATE)nts.Type;
        if (type == AIControllerAnimalHerd.STATE.ATTACK)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_ANIMALATTACK_DIRECT, nts.TimeStamp, new List<int>(nts.OwnerIDs));
            aiEvent.AfterInitAnimalHerd(nts.AIControllerID, StatusController.GetStatusControllerOfNTIdentityID(nts.NTIdentityReferencedObject), null, 0, type);

            LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
            {
                new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
            }), aiEvent.GetAIControllerAnimalHerd().CreatureAlpha != null ? aiEvent.GetAIControllerAnimalHerd().CreatureAlpha.transform.position : Vector3.zero);
        }
        else if (type == AIControllerAnimalHerd.STATE.ATTACK_PLANT)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_ANIMALATTACK_PLANTS, nts.TimeStamp, new List<int>(nts.OwnerIDs));
            aiEvent.AfterInitAnimalHerd(nts.AIControllerID, null, NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityReferencedObject), nts.MaxPlantsToDestroy, type);

            LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
             {
                new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
             }), aiEvent.GetAIControllerAnimalHerd().CreatureAlpha != null ? aiEvent.GetAIControllerAnimalHerd().CreatureAlpha.transform.position : Vector3.zero);
        }
        else if (type == AIControllerAnimalHerd.STATE.DEFEND_NEST)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_ANIMALDEFEND_NEST, nts.TimeStamp, new List<int>(nts.OwnerIDs));
            aiEvent.AfterInitAnimalHerd(nts.AIControllerID, null, NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityReferencedObject), 0, type);

            LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
             {
                new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
             }), aiEvent.GetAIControllerAnimalHerd().CreatureAlpha != null ? aiEvent.GetAIControllerAnimalHerd().CreatureAlpha.transform.position : Vector3.zero);
        }

        TutorialManager.CheckTutorialSectionTriggeredByFirstCombat();
    }

    #endregion

    #region animalattackplants 
    public static bool TryAddAIEventAnimalAttackPlantsFromCommand()
    {
        return TryAddAIEventAnimalAttackPlants();
    }

    /// <summary>
    /// Asks AISF for a herd, target block and plant limit using the literals 9 and 50f. When none
    /// can be found the attempt is logged and false is returned without taking an event ID.
    /// </summary>
    public static bool TryAddAIEventAnimalAttackPlants()
    {
        AISF.AIAnimalAttackPlantInfo aapi = AISF.AAPTryCreate(9, 50f);
        if (aapi == null)
        {
            Log.Writeln(Log.ATTSTS, "AISF = null | Was not able to create animal plant attack...");
            return false;
        }

        NT_SendAIEventAnimalAttackPlantsServer(CreateEventIDServer(), AIPlayerManager.GetAllAIPlayerIDs(), aapi.AIController.ID, aapi.TerrainBlockTarget, aapi.MaxPlants);

        return true;
    }

    public static void NT_SendAIEventAnimalAttackPlantsServer(int eventID, List<int> ownerIDs, int aiControllerID, TerrainBlock terrainBlock, int maxPlants)
    {
        NTS_AIEventAnimalHerdAttack nts = new NTS_AIEventAnimalHerdAttack();

        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)AIControllerAnimalHerd.STATE.ATTACK_PLANT;
        nts.AIControllerID = aiControllerID;
        nts.OwnerIDs = ownerIDs.ToArray();
        // The target block is sent as its terrain identity so clients can resolve the same block.
        nts.NTIdentityReferencedObject = NTIdentityManager.GetTerrainBlockNTID(terrainBlock);
        nts.MaxPlantsToDestroy = maxPlants;

        NT_AIEventAnimalHerdAttack(nts);
        NetworkAIEventManager.SendAIEventAnimalHerdAttackServer(nts);
    }

    #endregion

    #region animaldefend

    public static bool TryAddAIEventAnimalDefendFromCommand(int aiPlayerID, int equipmentPoints)
    {
        return false;
    }

    /// <summary>
    /// Refused in demo mode and when no defending group can be spawned; otherwise every AI player
    /// owns the event and aiPlayerID is kept as its target.
    /// </summary>
    public static bool TryAddAIEventAnimalDefend(int aiPlayerID, int equipmentPoints, TerrainBlock t)
    {
        if (Settings.IS_DEMOMODE)
        {
            return false;
        }
        AIControllerAnimalDefend aiControllerAnimalDefend = AIAnimalManager.NTTrySendAISpawnAnimalDefendServer(-1, aiPlayerID, equipmentPoints, t);
        if (aiControllerAnimalDefend == null)
        {
            return false;
        }
        NT_SendAIEventAnimalDefendServer(CreateEventIDServer(), AIPlayerManager.GetAllAIPlayerIDs(), aiControllerAnimalDefend.ID, EVENTID_ANIMALDEFEND_CENTIPEDES, aiPlayerID, AIEventAnimalDefend.TYPE.DEFEND);
        return true;
    }

    public static void NT_SendAIEventAnimalDefendServer(int eventID, List<int> ownerIDs, int aiControllerID, int itemAIEventID, int aiPlayerIDTarget, AIEventAnimalDefend.TYPE type)
    {
        NTS_AIEventAnimalDefend nts = new NTS_AIEventAnimalDefend();

        nts.EventID = eventID;
        nts.EventItemID = itemAIEventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.AIControllerID = aiControllerID;
        nts.AIPlayerIDTarget = aiPlayerIDTarget;
        nts.OwnerIDs = ownerIDs.ToArray();

        NT_AIEventAnimalDefend(nts);
        NetworkAIEventManager.SendAIEventAnimalDefendServer(nts);
    }

    /// <summary>
    /// Later attack phase of a defending group, with the attack definition and a new event ID.
    /// </summary>
    public static void NT_SendAIEventAnimalDefendAttackServer(AIControllerAnimalDefend aiController, int aiPlayerIDTarget)
    {
        NT_SendAIEventAnimalDefendServer(CreateEventIDServer(), AIPlayerManager.GetAllAIPlayerIDs(), aiController.ID, EVENTID_ANIMALDEFEND_ATTACK_CENTIPEDES, aiPlayerIDTarget, AIEventAnimalDefend.TYPE.ATTACK);
    }

    public static void NT_AIEventAnimalDefendClient(NTS_AIEventAnimalDefend nts)
    {
        NT_AIEventAnimalDefend(nts);
    }

    /// <summary>
    /// The TYPE byte picks AfterInitDefend or AfterInitAttack; the log message is placed at the
    /// alpha creature or at Vector3.zero.
    /// </summary>
    private static void NT_AIEventAnimalDefend(NTS_AIEventAnimalDefend nts)
    {
        AIEventAnimalDefend.TYPE type = (AIEventAnimalDefend.TYPE)nts.Type;

        AIEventAnimalDefend aiEvent = new AIEventAnimalDefend();

        AddAIEvent(aiEvent, nts.EventID, nts.EventItemID, nts.TimeStamp, new List<int>(nts.OwnerIDs));

        if (type == AIEventAnimalDefend.TYPE.DEFEND)
        {
            aiEvent.AfterInitDefend(nts.AIControllerID, nts.TimeStamp, nts.AIPlayerIDTarget);
        }
        else if (type == AIEventAnimalDefend.TYPE.ATTACK)
        {
            aiEvent.AfterInitAttack(nts.AIControllerID, nts.TimeStamp, nts.AIPlayerIDTarget);
        }

        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
        {
            new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
        }), aiEvent.AIController.CreatureAlpha != null ? aiEvent.AIController.CreatureAlpha.transform.position : Vector3.zero);

        TutorialManager.CheckTutorialSectionTriggeredByFirstCombat(); 
    }

    #endregion

    #region npcplayersgroup

    /// <summary>
    /// Starts a fight between Npcs linked to an entertainment building's slots. It stops when the
    /// definition is missing, collects the linked Npcs into npcsR, shuffles them, and splits them
    /// into npcsA and npcsB. The building's owner is sent as the message owner.
    /// </summary>
    public static void TrySpawnAIEventNpcPlayerGroupServer(BuildComponentEntertainment buildComponent, int eventItemID)
    {
        if (!ItemAIEvents.ContainsKey(eventItemID))
        {
            return;
        }

        npcsR.Clear();
        npcsA.Clear();
        npcsB.Clear();

        foreach (EntertainmentSlotController.EntertainmentSlot slot in buildComponent.EntertainmentSlotController.EntertainmentSlots)
        {
            if (slot.LinkedNpc != null)
            {
                npcsR.Add(slot.LinkedNpc);
            }
        }

        // Shuffling makes which Npc ends up on which side random.
        TRandom.ShuffleListRandom<Npc>(npcsR);

        bool switcher = false;

        foreach (Npc npc in npcsR)
        {
            if (npc != null)
            {
                if (!switcher)
                {
                    npcsA.Add(npc);
                    switcher = true;
                }
                else
                {
                    npcsB.Add(npc);
                }
            }
        }

        NT_AIEventNpcPlayerGroupServer(CreateEventIDServer(), eventItemID, npcsA, npcsB, buildComponent.NTIdentity.OwnerID, AIControllerNpcPlayerGroup.TYPE.ATTACK_EACHOTHER_RANGE);
    }

    /// <summary>
    /// Npcs become identity IDs per side. The time is fixed at 20 and travels in the message.
    /// </summary>
    public static void NT_AIEventNpcPlayerGroupServer(int eventID, int eventItemID, List<Npc> npcsA, List<Npc> npcsB, int aiPlayerID, AIControllerNpcPlayerGroup.TYPE type)
    {
        NTS_AIEventNpcPlayerGroup nts = new NTS_AIEventNpcPlayerGroup();
        nts.EventID = eventID;
        nts.EventItemID = eventItemID;
        nts.OwnerID = aiPlayerID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.NTIdentityIDsA = new int[npcsA.Count];
        nts.NTIdentityIDsB = new int[npcsB.Count];
        for (int i = 0; i < npcsA.Count; i++)
        {
            nts.NTIdentityIDsA[i] = npcsA[i].NTIdentity.ID;
        }
        for (int i = 0; i < npcsB.Count; i++)
        {
            nts.NTIdentityIDsB[i] = npcsB[i].NTIdentity.ID;
        }
        nts.Time = 20f;

        NT_AIEventNpcPlayerGroup(nts);
        NetworkAIEventManager.SendAIEventNpcPlayerGroupServer(nts);
    }

    public static void NT_AIEventNpcPlayerGroupClient(NTS_AIEventNpcPlayerGroup nts)
    {
        NT_AIEventNpcPlayerGroup(nts);
    }

    /// <summary>
    /// Every AI player owns the event. The sides are rebuilt from identity IDs into the shared
    /// npcsA and npcsB lists before InitAfter, so on the server those lists now hold the resolved
    /// Npcs.
    /// </summary>
    private static void NT_AIEventNpcPlayerGroup(NTS_AIEventNpcPlayerGroup nts)
    {
        AIEventNpcPlayerGroup aiEvent = new AIEventNpcPlayerGroup();

        AddAIEvent(aiEvent, nts.EventID, nts.EventItemID, nts.TimeStamp, AIPlayerManager.GetAllAIPlayerIDs());

        npcsA.Clear();
        npcsB.Clear();
        foreach (int ntIdentityIDA in nts.NTIdentityIDsA)
        {
            npcsA.Add(NTIdentityManager.GetObjectAs<Npc>(ntIdentityIDA));
        }
        foreach (int ntIdentityIDB in nts.NTIdentityIDsB)
        {
            npcsB.Add(NTIdentityManager.GetObjectAs<Npc>(ntIdentityIDB));
        }

        aiEvent.InitAfter(npcsA, npcsB, (AIControllerNpcPlayerGroup.TYPE)nts.Type, nts.Time, nts.TimeStamp);

        // The message is placed at the first Npc of side A, or at Vector3.zero when side A is
        // empty.
        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
        {
            new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
        }), aiEvent.AIController.NpcsA.Count != 0 ? aiEvent.AIController.NpcsA[0].transform.position : Vector3.zero);
    }

    #endregion

    #region aibreakdown

    /// <summary>
    /// Ends a breakdown early. Only Npcs currently in a breakdown are handled, and their stored
    /// EventIDBreakDown is removed with reason NULL, so no message or sound is shown.
    /// </summary>
    public static void RemoveAIEventColonistBreakDownServer(Npc npc)
    {
        if (!npc.NpcStatusController.IsInBreakDown())
        {
            return;
        }
        NT_AIEventRemoveServer(npc.NpcStatusController.StatusMoodController.EventIDBreakDown, AIEvent.REMOVE_REASON.NULL);
    }

    /// <summary>
    /// Skipped for Npcs that are already breaking down, fully blocked or burning; otherwise a
    /// random breakdown is rolled.
    /// </summary>
    public static void TrySpawnAIEventColonistBreakDownServer(Npc npc)
    {
        if (npc.NpcStatusController.IsInBreakDown() || npc.NpcStatusController.IsBlockedAll() || npc.NpcStatusController.IsBurning())
        {
            return;
        }

        SpawnAIEventColonistBreakDownServer(npc);
    }

    //Checked
    public static void TrySpawnAIEventColonistBreakDownServerFromCommand(Npc npc, int type, float time)
    {
        // Unlike the normal path, this check does not exclude burning Npcs, although a random roll
        // through the -1 branch does.
        if (npc.NpcStatusController.IsInBreakDown() || npc.NpcStatusController.IsBlockedAll())
        {
            return;
        }

        // -1 rolls a type from the owner's probabilities; any other value is cast to a breakdown
        // type and uses the given time.
        if (type == -1)
        {
            SpawnAIEventColonistBreakDownServer(npc);
        }
        else
        {
            SpawnAIEventColonistBreakDownServer(npc, (AIControllerNpcBreakDown.TYPE)type, time);
        }
    }

    /// <summary>
    /// Rolls a breakdown type from the owning AI player's breakdown info. It fails with false when
    /// the owner, the info, or any weighted entry is missing. Valid pyrotechnician conditions
    /// override the rolled type, while the rolled entry's AIEventTime is still used.
    /// </summary>
    private static bool SpawnAIEventColonistBreakDownServer(Npc npc)
    {
        if (npc.NpcStatusController.IsInBreakDown() || npc.NpcStatusController.IsBlockedAll() || npc.NpcStatusController.IsBurning())
        {
            return false;
        }

        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(npc.NTIdentity.OwnerID);

        if (aiPlayer == null)
        {
            return false;
        }

        AIPlayerMentalBreakDownInfo aiPlayerMentalBreakDownInfo = AIPlayerManager.GetAIPlayerMentalBreakDownInfo(aiPlayer, aiPlayer.AIPlayerMentalBreakDownInfoKS.KeyInfo);

        if (aiPlayerMentalBreakDownInfo == null)
        {
            return false;
        }

        // TChance holds shared state, so it is cleared before this roll's entries are added and
        // calculated.
        TChance.Clear();

        foreach (AIPlayerMentalBreakDownInfo.AIPlayerMentalBreakDownProbability bdm in aiPlayerMentalBreakDownInfo.AIPlayerMentalBreakDownProbabilitys)
        {
            TChance.AddTProbability(bdm, bdm.Probability);
        }

        TChance.Calculate();
        TChance.PrintResults();

        if (TChance.IsEmpty())
        {
            return false;
        }

        AIPlayerMentalBreakDownInfo.AIPlayerMentalBreakDownProbability bDE = TChance.GetWithProbability() as AIPlayerMentalBreakDownInfo.AIPlayerMentalBreakDownProbability;

        if (bDE == null)
        {
            return false;
        }

        AIControllerNpcBreakDown.TYPE specialType = bDE.Type;

        if (AIControllerNpcBreakDown.CheckIfPyrotechnicianJobIsValid(npc))
        {
            // Example: a roll of DRINK_AND_EAT with a valid pyrotechnician job becomes
            // PYROTECHNICIAN with DRINK_AND_EAT's time.
            specialType = AIControllerNpcBreakDown.TYPE.PYROTECHNICIAN;
        }

        SpawnAIEventColonistBreakDownServer(npc, specialType, bDE.AIEventTime);
        return true;
    }

    /// <summary>
    /// Sends only the six listed types. Any other type, such as RS_FIGHT, creates nothing here;
    /// relationship breakdowns go through TrySpawnAIEventColonistBreakDownServerRS. The time
    /// defaults to 60 when the caller gives none.
    /// </summary>
    private static void SpawnAIEventColonistBreakDownServer(Npc npc, AIControllerNpcBreakDown.TYPE type, float time = 60f)
    {
        if (type == AIControllerNpcBreakDown.TYPE.DEFAULT)
        {
            NT_SendAIEventColonistBreakDownServer(CreateEventIDServer(), npc, type, time);
        }
        else if (type == AIControllerNpcBreakDown.TYPE.DESTROY_CONSTRUCTIONS)
        {
            NT_SendAIEventColonistBreakDownServer(CreateEventIDServer(), npc, type, time);
        }
        else if (type == AIControllerNpcBreakDown.TYPE.ATTACK_MELEE_COLONISTS)
        {
            NT_SendAIEventColonistBreakDownServer(CreateEventIDServer(), npc, type, time);
        }
        else if (type == AIControllerNpcBreakDown.TYPE.ATTACK_MELEE_ANIMALS)
        {
            NT_SendAIEventColonistBreakDownServer(CreateEventIDServer(), npc, type, time);
        }
        else if (type == AIControllerNpcBreakDown.TYPE.DRINK_AND_EAT)
        {
            NT_SendAIEventColonistBreakDownServer(CreateEventIDServer(), npc, type, time);
        }
        else if (type == AIControllerNpcBreakDown.TYPE.PYROTECHNICIAN)
        {
            NT_SendAIEventColonistBreakDownServer(CreateEventIDServer(), npc, type, time);
        }
    }

    /// <summary>
    /// Relationship breakdown with referenced IDs. The int type is cast without checking, and ids
    /// must not be null.
    /// </summary>
    public static void TrySpawnAIEventColonistBreakDownServerRS(Npc npc, int type, float time, List<int> ids)
    {
        NT_SendAIEventColonistBreakDownServer(CreateEventIDServer(), npc, (AIControllerNpcBreakDown.TYPE)type, time, ids.ToArray());
    }

    public static void NT_SendAIEventColonistBreakDownServer(int eventID, Npc npc, AIControllerNpcBreakDown.TYPE type, float time, int[] referencedIDs = null)
    {
        NTS_AIEventColonistBreakDown nts = new NTS_AIEventColonistBreakDown();
        nts.EventID = eventID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.NTIdentityIDNpc = npc.NTIdentity.ID;
        // Relationship breakdown types get owner -1; all others belong to the Npc's owner.
        nts.OwnerID = (AIControllerNpcBreakDown.IsTypeBreakDownRS(type) ? -1 : npc.NTIdentity.OwnerID);
        nts.Time = time;
        // A null ID array becomes an empty array, so the handler can always build a list from it.
        nts.ReferencedIDs = referencedIDs == null ? new int[0] : referencedIDs; 

        NT_AIEventColonistBreakDown(nts);
        NetworkAIEventManager.SendAIEventColonistBreakDownServer(nts);
    }

    public static void NT_AIEventColonistBreakDownClient(NTS_AIEventColonistBreakDown nts)
    {
        NT_AIEventColonistBreakDown(nts);
    }

    /// <summary>
    /// Maps the breakdown type onto its definition. Init then gets the resolved Npc, the type, the
    /// referenced IDs, the time and the timestamp.
    /// </summary>
    private static void NT_AIEventColonistBreakDown(NTS_AIEventColonistBreakDown nts)
    {
        AIEventColonistBreakDown aiEvent = new AIEventColonistBreakDown();

        AIControllerNpcBreakDown.TYPE type = (AIControllerNpcBreakDown.TYPE)nts.Type;

        if (type == AIControllerNpcBreakDown.TYPE.DEFAULT)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_COLONISTBREAKDOWN_DEFAULT, nts.TimeStamp, nts.OwnerID);
        }
        else if (type == AIControllerNpcBreakDown.TYPE.DESTROY_CONSTRUCTIONS)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_COLONISTBREAKDOWN_DESTROYCONSTRUCTIONS, nts.TimeStamp, nts.OwnerID);
        }
        else if (type == AIControllerNpcBreakDown.TYPE.ATTACK_MELEE_COLONISTS)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_COLONISTBREAKDOWN_ATTACKMELEECOLONISTS, nts.TimeStamp, nts.OwnerID);
        }
        else if (type == AIControllerNpcBreakDown.TYPE.ATTACK_MELEE_ANIMALS)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_COLONISTBREAKDOWN_ATTACKMELEEANIMALS, nts.TimeStamp, nts.OwnerID);
        }
        else if (type == AIControllerNpcBreakDown.TYPE.DRINK_AND_EAT)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_COLONISTBREAKDOWN_DRINKANDEAT, nts.TimeStamp, nts.OwnerID);
        }
        else if (type == AIControllerNpcBreakDown.TYPE.RS_FIGHT)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_COLONISTBREAKDOWN_RSFIGHT, nts.TimeStamp, nts.OwnerID);
        }
        else if (type == AIControllerNpcBreakDown.TYPE.PYROTECHNICIAN)
        {
            AddAIEvent(aiEvent, nts.EventID, EVENTID_COLONISTBREAKDOWN_PYROTECHNICIAN, nts.TimeStamp, nts.OwnerID);
        }

        aiEvent.Init(NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc), (AIControllerNpcBreakDown.TYPE)nts.Type, new List<int>(nts.ReferencedIDs), nts.Time, nts.TimeStamp );
    }

    #endregion

    #region ainpcgroup

    /// <summary>
    /// Spawns a wandering group aimed at ownerIDTarget; when that fails, no event is created. The
    /// event belongs to the target player and carries the radio message type.
    /// </summary>
    public static void TrySpawnAIEventWandererServer(int ownerIDThis, int ownerIDTarget, int itemEventID, AIRadioMessageInfo aiRM)
    {
        AIControllerBase aiControllerNpcGroup = AINpcManager.NTTrySendAISpawnNpcGroupServer(ownerIDThis, ownerIDTarget, AIControllerNpcGroup.TYPE.WANDERER, itemEventID, aiRM);
        if (aiControllerNpcGroup == null)
        {
            return;
        }

        NT_SendAIEventColonistRequestServer(CreateEventIDServer(), itemEventID, ownerIDTarget, aiControllerNpcGroup, AIEventColonistRequest.TYPE.DEFAULT, aiRM);
    }

    /// <summary>
    /// Captives fleeing reuse the colonist-request message with the controller's target player. The
    /// handler makes every AI player an owner for this type.
    /// </summary>
    public static void TrySpawnAIEventCaptivesFleeServer(int itemEventID, AIControllerNpcGroup aiController)
    {
        NT_SendAIEventColonistRequestServer(CreateEventIDServer(), itemEventID, aiController.GetAIPlayerIDTarget(), aiController, AIEventColonistRequest.TYPE.CAPTIVES_FLEE, null);
    }

    #endregion

    #region aicolonistrequest

    public static void TrySpawnAIEventColonistRequestServer(int ownerIDThis, int ownerIDTarget, int eventItemID)
    {
        AIControllerBase aiControllerNpcGroup = AINpcManager.NTTrySendAISpawnNpcGroupServer(ownerIDThis, ownerIDTarget, AIControllerNpcGroup.TYPE.COLONIST_REQUEST, eventItemID, null);
        if (aiControllerNpcGroup == null)
        {
            return;
        }

        NT_SendAIEventColonistRequestServer(CreateEventIDServer(), eventItemID, ownerIDTarget, aiControllerNpcGroup, AIEventColonistRequest.TYPE.DEFAULT, null);
    }

    /// <summary>
    /// aiController must be non-null. A missing radio message is sent as type -1.
    /// </summary>
    public static void NT_SendAIEventColonistRequestServer(int eventID, int eventItemID, int ownerID, AIControllerBase aiController, AIEventColonistRequest.TYPE type, AIRadioMessageInfo arMI)
    {
        NTS_AIEventColonistRequest nts = new NTS_AIEventColonistRequest();

        nts.EventID = eventID;
        nts.EventItemID = eventItemID;
        nts.Type = (byte)type;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.OwnerID = ownerID;
        nts.AIControllerID = aiController.ID;
        nts.AIRMType = arMI == null ? -1 : (int)(arMI.MessageType);

        NT_AIEventColonistRequest(nts);
        NetworkAIEventManager.SendAIEventColonistRequestServer(nts);
    }

    public static void NT_AIEventColonistRequestClient(NTS_AIEventColonistRequest nts)
    {
        NT_AIEventColonistRequest(nts);
    }

    /// <summary>
    /// DEFAULT requests belong to the message's owner and CAPTIVES_FLEE to every AI player; both
    /// then get the controller, timestamp and radio message type.
    /// </summary>
    private static void NT_AIEventColonistRequest(NTS_AIEventColonistRequest nts)
    {
        AIEventColonistRequest aiEvent = new AIEventColonistRequest();
        AIEventColonistRequest.TYPE type = (AIEventColonistRequest.TYPE)nts.Type;
        if (type == AIEventColonistRequest.TYPE.DEFAULT)
        {
            AddAIEvent(aiEvent, nts.EventID, nts.EventItemID, nts.TimeStamp, nts.OwnerID);
        }
        else if (type == AIEventColonistRequest.TYPE.CAPTIVES_FLEE)
        {
            AddAIEvent(aiEvent, nts.EventID, nts.EventItemID, nts.TimeStamp, AIPlayerManager.GetAllAIPlayerIDs());
        }
        aiEvent.InitAfter(nts.AIControllerID, type, nts.TimeStamp, nts.AIRMType);
    }

    #endregion

    #region environment spawn

    /// <summary>
    /// Starts an environment event from a definition. It returns false when the definition is
    /// missing, its event type is NULL or unknown, or the type-specific setup fails. Wildfire needs
    /// fire info and a tree, and lights the tree's block before the event exists. Volcano needs its
    /// info and no weather transition in progress. The event ID is taken only after every check
    /// passes.
    /// </summary>
    public static bool TrySpawnAIEventEnvironmentServer(int eventItemID)
    {
        ItemAIEvent itemAIEvent = GetItemAIEventByID(eventItemID);
        if (itemAIEvent == null)
        {
            return false;
        }

        EnvironmentEventManager.EVENT_TYPE eventType = EnvironmentEventManager.GetEventTypeByKey(itemAIEvent.AIEventEnvironmentEventInfo.EventType);

        // Stays -1 for volcanoes, which reference no object.
        int terrainTreeID = -1;
        AIEventEnvironment.TYPE aiEventType = AIEventEnvironment.TYPE.WILDFIRE;

        if (eventType == EnvironmentEventManager.EVENT_TYPE.NULL)
        {
            return false;
        }

        if (eventType == EnvironmentEventManager.EVENT_TYPE.WILDFIRE)
        {
            EVEventWildFireInfo evInfo = EnvironmentEventManager.GetEVEventWildFireInfoByKey(itemAIEvent.AIEventEnvironmentEventInfo.EventKey);
            if (evInfo == null)
            {
                return false;
            }

            TerrainTree terrainTree = AISF.GetTerrainTreeForAIEventEnvironmentFire();
            if (terrainTree == null)
            {
                return false;
            }

            FireManager.AddFireFlameThrowerServer(terrainTree.TerrainBlock, evInfo.FirePower, 45.5f);
            terrainTreeID = terrainTree.NTIdentity.ID;
            aiEventType = AIEventEnvironment.TYPE.WILDFIRE;
        }
        else if (eventType == EnvironmentEventManager.EVENT_TYPE.VOLCANO)
        {
            EVEventVolcanoInfo evInfo = EnvironmentEventManager.GetEVEventVolcanoInfoByKey(itemAIEvent.AIEventEnvironmentEventInfo.EventKey);
            if (evInfo == null)
            {
                return false;
            }

            bool isInWeatherTransition = MainManager.WeatherManager.IsInWeatherTransition();
            if (isInWeatherTransition)
            {
                return false;
            }

            aiEventType = AIEventEnvironment.TYPE.VOLCANO;
        }

        NTS_AIEventEnvironment nts = new NTS_AIEventEnvironment();
        nts.EventID = CreateEventIDServer();
        nts.EventItemID = eventItemID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)aiEventType;
        nts.ReferencedObjectID = terrainTreeID;

        NT_AIEventEnvironment(nts);
        NetworkAIEventManager.SendAIEventEnvironmentServer(nts);
        return true;
    }

    public static void NT_AIEventEnvironmentClient(NTS_AIEventEnvironment nts)
    {
        NT_AIEventEnvironment(nts);
    }

    private static void NT_AIEventEnvironment(NTS_AIEventEnvironment nts)
    {
        AIEventEnvironment aiEvent = new AIEventEnvironment();

        AIEventEnvironment.TYPE type = (AIEventEnvironment.TYPE)nts.Type;

        // Environment events are owned by every AI player.
        AddAIEvent(aiEvent, nts.EventID, nts.EventItemID, nts.TimeStamp, AIPlayerManager.GetAllAIPlayerIDs());

        aiEvent.AfterInit(type, nts.ReferencedObjectID, nts.TimeStamp);

        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_event_started_msg", new LMColorMsg[1]
        {
            new LMColorMsg(aiEvent.ItemAIEvent.Title, MainManager.Constants.COLOR_LM_RED)
        }), Vector3.zero);
    }

    #endregion

    #region lighting strike spawn 

    /// <summary>
    /// Only BuildComponents can short-circuit; any other object is ignored.
    /// </summary>
    public static void SpawnShortCircuitOnObject(object referencedObject)
    {
        if (referencedObject is BuildComponent)
        {
            NT_SpawnLightingsStrikeOnBuildComponentsServer((BuildComponent)referencedObject, true);
        }
    }

    /// <summary>
    /// Dispatches by runtime type, checked in this order. A boxed Vector3 gives a position strike,
    /// which creates no event because TryCreateAILightingStrikeEvent has no branch for POINT.
    /// Objects of any other type are ignored.
    /// </summary>
    public static void SpawnLightingStrikeOnObjectServer(object referencedObject)
    {
        if (referencedObject is Creature)
        {
            NT_SpawnLightingsStrikeOnCreatureServer((Creature)referencedObject);
        }
        else if (referencedObject is BuildComponent)
        {
            NT_SpawnLightingsStrikeOnBuildComponentsServer((BuildComponent)referencedObject, false);
        }
        else if (referencedObject is TerrainTree)
        {
            NT_SpawnLightingStrikeOnTerrainTreeServer((TerrainTree)referencedObject);
        }
        else if (referencedObject is TerrainBlock)
        {
            NT_SpawnLightingsStrikeOnGroundServer((TerrainBlock)referencedObject);
        }
        else if (referencedObject is Vector3)
        {
            NT_SpawnLightingsStrikeOnPositionServer((Vector3)referencedObject);
        }
    }

    /// <summary>
    /// Client handling: shows the strike and builds the event, then for component and short-circuit
    /// types replays what the server already applied. That means the battery load, the server's
    /// final health and fire damage, the overpowered state per component and the power system
    /// states sent by the server.
    /// </summary>
    public static void NT_AIEventLightingStrikeClient(NTS_AIEventLightingStrike nts)
    {
        NT_AIEventLightingStrike(nts);

        AIEventLightingStrike.TYPE type = (AIEventLightingStrike.TYPE)nts.Type;

        if (type == AIEventLightingStrike.TYPE.COMPONENTS || type == AIEventLightingStrike.TYPE.COMPONENTS_LP || type == AIEventLightingStrike.TYPE.SHORT_CIRCUIT)
        {
            for (int i = 0; i < nts.NTS_AIEventBuildComponentElectricalDamageInfos.Length; i++)
            {
                NTS_AIEventBuildComponentElectricalDamageInfo ntsAEBCEDI = nts.NTS_AIEventBuildComponentElectricalDamageInfos[i];

                BuildComponent bTarget = NTIdentityManager.GetObjectAs<BuildComponent>(ntsAEBCEDI.NTID);

                if (bTarget.BCM.BCMPowerBatteryController != null)
                {
                    // Only the battery change is replayed here; the health sent is already final,
                    // so the damage is not worked out again on the client.
                    float value = bTarget.BCM.BCMPowerBatteryController.SetAddToCurrentPowerUnits(ntsAEBCEDI.BatteryValue);
                }

                CombatManager.DamageBuildComponent(bTarget, ntsAEBCEDI.CurrentHealth, ntsAEBCEDI.FireDamage, nts.TimeStamp);
                bTarget.BCM.NTSetOverPoweredFromLightingStrike(nts.TimeStamp, ntsAEBCEDI.OverpoweredTime, type == AIEventLightingStrike.TYPE.SHORT_CIRCUIT ? BCMOverPoweredController.TYPE.SC : BCMOverPoweredController.TYPE.LS);
            }

            MainManager.BuildingManager.BuildPowerManager.NTSetPowerSystemsStateFromNTS(nts.NTS_PowerSystemStateChanges);
        }
    }

    /// <summary>
    /// Short circuits get no lightning bolt visual; every type then goes through event creation.
    /// </summary>
    private static void NT_AIEventLightingStrike(NTS_AIEventLightingStrike nts)
    {
        AIEventLightingStrike.TYPE type = (AIEventLightingStrike.TYPE)nts.Type;

        if (type != AIEventLightingStrike.TYPE.SHORT_CIRCUIT)
        {
            MainManager.WeatherManager.LightningStrikeManager.SpawnLightingStrike(nts.Position, nts.Seed);
        }
        TryCreateAILightingStrikeEvent(nts);
    }

    /// <summary>
    /// Takes a pooled short-circuit effect and places it at the position; the sound plays only when
    /// withSound is set.
    /// </summary>
    public static void SpawnShortCircuit(Vector3 position, int seed, bool withSound)
    {
        PODefault poShort = (PODefault)ProjectileManager.GetPoolObjectDefault("effect_shortcircuit");
        poShort.transform.position = position;
        poShort.ActivateObject();

        if (withSound)
        {
            AudioManager.PlayRandomTAudioClipAt(ProjectileManager.EffectsDefault["effect_shortcircuit"].PSIAudioInfo, position);
        }
    }

    /// <summary>
    /// Builds the local event for a strike message. Component types record an effect per component,
    /// collect distinct owners and the longest overpowered time, and spawn sparks. Creatures become
    /// an event only for Npcs, trees only get a log line, and ground strikes record the plants.
    /// Types with no branch, such as POINT, build nothing.
    /// </summary>
    private static void TryCreateAILightingStrikeEvent(NTS_AIEventLightingStrike nts)
    {
        ownerIdsLightingStrike.Clear();
        AIEventLightingStrike.TYPE type = (AIEventLightingStrike.TYPE)nts.Type;

        if (type == AIEventLightingStrike.TYPE.COMPONENTS || type == AIEventLightingStrike.TYPE.COMPONENTS_LP || type == AIEventLightingStrike.TYPE.SHORT_CIRCUIT)
        {
            float overpoweredValueMax = 0;

            AIEventLightingStrike aiEvent = new AIEventLightingStrike();
            aiEvent.Type = type;
            aiEvent.Position = nts.Position;

            // Entry 0 is the struck component, so CreateBuildComponentEffect marks it with START.
            for (int i = 0; i < nts.NTS_AIEventBuildComponentElectricalDamageInfos.Length; i++)
            {
                NTS_AIEventBuildComponentElectricalDamageInfo ntsAEBCEDI = nts.NTS_AIEventBuildComponentElectricalDamageInfos[i];

                BuildComponent bTarget = NTIdentityManager.GetObjectAs<BuildComponent>(ntsAEBCEDI.NTID);

                CreateBuildComponentEffect(aiEvent, bTarget, i, ntsAEBCEDI.CurrentHealth, ntsAEBCEDI.OverpoweredTime, ntsAEBCEDI.BatteryValue);

                if (bTarget != null)
                {
                    if (!ownerIdsLightingStrike.Contains(bTarget.NTIdentity.OwnerID))
                    {
                        ownerIdsLightingStrike.Add(bTarget.NTIdentity.OwnerID);
                    }
                }

                if (ntsAEBCEDI.OverpoweredTime > overpoweredValueMax)
                {
                    overpoweredValueMax = ntsAEBCEDI.OverpoweredTime;
                }

                if (bTarget != null && type == AIEventLightingStrike.TYPE.SHORT_CIRCUIT && ntsAEBCEDI.OverpoweredTime != -1)
                {
                    // For short circuits only entry 0 plays sound. The seed is nts.Seed times the
                    // index, so entry 0 always gets seed 0.
                    SpawnShortCircuit(bTarget.BuildComponentStatusController.GetAimMiddlePosition() + new Vector3(0, 0.1f, 0), nts.Seed * i, i == 0);
                }
                else if (bTarget != null)
                {
                    if (type == AIEventLightingStrike.TYPE.COMPONENTS || type == AIEventLightingStrike.TYPE.COMPONENTS_LP)
                    {
                        // Lightning on components shows sparks only where the component was
                        // overpowered, that is where OverpoweredTime is not -1, and always without
                        // sound.
                        if (ntsAEBCEDI.OverpoweredTime != -1)
                        {
                            SpawnShortCircuit(bTarget.BuildComponentStatusController.GetAimMiddlePosition() + new Vector3(0, 0.1f, 0), nts.Seed * i, false);
                        }
                    }
                }
            }

            int itemAIEventID = EVENTID_LIGHTINGSTRIKE_BC;
            if (type == AIEventLightingStrike.TYPE.COMPONENTS_LP)
            {
                itemAIEventID = EVENTID_LIGHTINGSTRIKE_BCLP;
            }
            if (type == AIEventLightingStrike.TYPE.SHORT_CIRCUIT)
            {
                itemAIEventID = EVENTID_SHORTCIRCUIT;
            }
            AddAIEvent(aiEvent, nts.EventID, itemAIEventID, nts.TimeStamp, ownerIdsLightingStrike);
            // The event lasts at least 60. Example: overpowered times 45 and 30 give 60, a time of
            // 90 gives 90, and entries of -1 never raise the maximum above its start of 0.
            aiEvent.AfterInit(overpoweredValueMax < 60 ? 60 : overpoweredValueMax, nts.TimeStamp);
        }
        else if (type == AIEventLightingStrike.TYPE.CREATURE)
        {
            // Creature strikes carry their target in entry 0 of the array, as
            // NT_SpawnLightingsStrikeOnCreatureServer builds it.
            Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_AIEventBuildComponentElectricalDamageInfos[0].NTID);

            if (creature is Animal)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.GetEntryAndReplaceValues("ui_ingame_logmsg_animal_lightingstrike_hit",
                    new string[] { creature.CreatureControlInfo.FirstName }), true, new Color[] { MainManager.Constants.COLOR_LM_YELLOW }), creature);
            }

            // Only Npcs get an event, owned by the Npc's owner; animals get only the log line.
            if (creature is Npc)
            {
                ownerIdsLightingStrike.Add(creature.NTIdentity.OwnerID);
                AIEventLightingStrike aiEvent = new AIEventLightingStrike();
                aiEvent.Type = AIEventLightingStrike.TYPE.CREATURE;
                aiEvent.Position = nts.Position;
                aiEvent.AIEventBCEffectInfos.AddEntry(creature, new AIEventEffectInfo.TYPE[0]);
                AddAIEvent(aiEvent, nts.EventID, EVENTID_LIGHTINGSTRIKE_CREATURE, nts.TimeStamp, ownerIdsLightingStrike);
            }
        }
        else if (type == AIEventLightingStrike.TYPE.TERRAIN_TREE)
        {
            // Tree strikes only log; no event is created for them.
            TerrainTree terrainTree = NTIdentityManager.GetObjectAs<TerrainTree>(nts.NTS_AIEventBuildComponentElectricalDamageInfos[0].NTID);

            if (terrainTree != null)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.GetEntryAndReplaceValues("ui_ingame_logmsg_tree_lightingstrike_hit",
                    new string[] { terrainTree.ItemTerrainTree.PSIItem.Title }), true, new Color[] { MainManager.Constants.COLOR_LM_YELLOW }), terrainTree);
            }
        }
        else if (type == AIEventLightingStrike.TYPE.GROUND)
        {
            AIEventLightingStrike aiEvent = new AIEventLightingStrike();
            aiEvent.Type = type;
            aiEvent.Position = nts.Position;

            for (int i = 0; i < nts.NTS_AIEventBuildComponentElectricalDamageInfos.Length; i++)
            {
                NTS_AIEventBuildComponentElectricalDamageInfo ntsAEBCEDI = nts.NTS_AIEventBuildComponentElectricalDamageInfos[i];

                TerrainPlant tpTarget = NTIdentityManager.GetObjectAs<TerrainPlant>(ntsAEBCEDI.NTID);

                int ownerID = tpTarget.GetOwnerIDTerrainZone();

                aiEvent.AIEventBCEffectInfos.AddEntry(tpTarget, ownerID, new AIEventEffectInfo.TYPE[0]);

                // Owners are added only for plants that sit in a zone slot, each owner once.
                if (tpTarget != null)
                {
                    if (tpTarget.TerrainZonePlantSlot != null)
                    {
                        if (!ownerIdsLightingStrike.Contains(ownerID))
                        {
                            ownerIdsLightingStrike.Add(ownerID);
                        }
                    }
                }
            }
            AddAIEvent(aiEvent, nts.EventID, EVENTID_LIGHTINGSTRIKE_GROUND, nts.TimeStamp, ownerIdsLightingStrike);
        }
    }

    #endregion

    #region lightingstrike/shortcircut nts spawn

    /// <summary>
    /// Position strike with event ID -1: no ID is taken, and no event is created from it.
    /// </summary>
    private static void NT_SpawnLightingsStrikeOnPositionServer(Vector3 position)
    {
        NTS_AIEventLightingStrike nts = NTS_AIEventLightingStrike.Default(-1, AIEventLightingStrike.TYPE.POINT, NTTimeManager.NTTimeGame, position, TRandom.GetRandomSeedNetwork());
        NT_AIEventLightingStrike(nts);
        NetworkAIEventManager.SendAIEventLightingStrikeServer(nts);
    }

    /// <summary>
    /// Applies the strike's status effect with the creature definition's lightning info, then sends
    /// a creature strike aimed at the creature's aim point, with the creature's identity in entry
    /// 0.
    /// </summary>
    private static void NT_SpawnLightingsStrikeOnCreatureServer(Creature creature)
    {
        var itmSic = ItemAIEvents[EVENTID_LIGHTINGSTRIKE_CREATURE].AIEventLightningStrikeInfo;
        CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
        //add statmod
        
        StatusManager.NT_AddLightingStrikeServer(creatureStatusController, itmSic);

        //create nts event

        NTS_AIEventLightingStrike nts = NTS_AIEventLightingStrike.Default(CreateEventIDServer(), AIEventLightingStrike.TYPE.CREATURE, NTTimeManager.NTTimeGame, creatureStatusController.GetAimMiddlePosition(), TRandom.GetRandomSeedNetwork());
        nts.NTS_AIEventBuildComponentElectricalDamageInfos = new NTS_AIEventBuildComponentElectricalDamageInfo[1];
        nts.NTS_AIEventBuildComponentElectricalDamageInfos[0] = new NTS_AIEventBuildComponentElectricalDamageInfo();
        nts.NTS_AIEventBuildComponentElectricalDamageInfos[0].NTID = creature.NTIdentity.ID;

        NT_AIEventLightingStrike(nts);
        NetworkAIEventManager.SendAIEventLightingStrikeServer(nts);
    }

    /// <summary>
    /// Damages the tree with fixed values, then sends a tree strike that carries the tree's
    /// identity in entry 0.
    /// </summary>
    private static void NT_SpawnLightingStrikeOnTerrainTreeServer(TerrainTree terrainTree)
    {
        var itmSic = ItemAIEvents[EVENTID_LIGHTINGSTRIKE_TERRAINTREE].AIEventLightningStrikeInfo;
        TerrainTreeStatusController terrainTreeStatusController = terrainTree.TerrainTreeStatusController;

        CombatManager.DamageTerrainTreeFromCombatInfoLightingStrike(terrainTreeStatusController, 100, 100, new Vector2(1.95f, 2.95f), 45f);

        //create nts event

        NTS_AIEventLightingStrike nts = NTS_AIEventLightingStrike.Default(CreateEventIDServer(), AIEventLightingStrike.TYPE.TERRAIN_TREE, NTTimeManager.NTTimeGame, terrainTree.GetLightningStrikeHitPosition(), TRandom.GetRandomSeedNetwork());
        nts.NTS_AIEventBuildComponentElectricalDamageInfos = new NTS_AIEventBuildComponentElectricalDamageInfo[1];
        nts.NTS_AIEventBuildComponentElectricalDamageInfos[0] = new NTS_AIEventBuildComponentElectricalDamageInfo();
        nts.NTS_AIEventBuildComponentElectricalDamageInfos[0].NTID = terrainTreeStatusController.GetNTIdentityID();

        NT_AIEventLightingStrike(nts);
        NetworkAIEventManager.SendAIEventLightingStrikeServer(nts);
    }

    /// <summary>
    /// Ground strike. Blocks within a breadth-first search of depth 2 are scanned for unburned
    /// plants. With none found it returns before an event ID is taken. Otherwise the event is sent
    /// first, and then the plants are destroyed as burned and every searched block is set on fire.
    /// </summary>
    private static void NT_SpawnLightingsStrikeOnGroundServer(TerrainBlock terrainBlock)
    {
        var itmSic = ItemAIEvents[EVENTID_LIGHTINGSTRIKE_GROUND].AIEventLightningStrikeInfo;
        //get terrain plants

        terrainPlantsDestroyed.Clear();
        List<TerrainBlock> tbs = TF.GetTerrainBlocksInFirstBreathSeach(terrainBlock, 2);
        foreach (TerrainBlock tb in tbs)
        {
            if (tb != null)
            {
                TerrainPlant terrainPlant = tb.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(tb);
                if (terrainPlant != null)
                {
                    if (!terrainPlant.ItemTerrainPlant.PSITerrainPlant.IsBurned)
                    {
                        terrainPlantsDestroyed.Add(terrainPlant);
                    }
                }
            }
        }

        if (terrainPlantsDestroyed.Count == 0)
        {
            return;
        }

        //create nts event

        NTS_AIEventLightingStrike nts = NTS_AIEventLightingStrike.Default(CreateEventIDServer(), AIEventLightingStrike.TYPE.GROUND, NTTimeManager.NTTimeGame, TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock), TRandom.GetRandomSeedNetwork());
        nts.NTS_AIEventBuildComponentElectricalDamageInfos = new NTS_AIEventBuildComponentElectricalDamageInfo[terrainPlantsDestroyed.Count];

        for (int i = 0; i < terrainPlantsDestroyed.Count; ++i)
        {
            TerrainPlant terrainPlant = terrainPlantsDestroyed[i];
            nts.NTS_AIEventBuildComponentElectricalDamageInfos[i] = new NTS_AIEventBuildComponentElectricalDamageInfo();
            nts.NTS_AIEventBuildComponentElectricalDamageInfos[i].NTID = terrainPlant.NTIdentity.ID;
        }

        NT_AIEventLightingStrike(nts);
        NetworkAIEventManager.SendAIEventLightingStrikeServer(nts);

        BuildStructureManager.DestroyTerrainPlantsServer(terrainPlantsDestroyed, BuildStructureManager.TYPENORMAL.BURN_PLANTS);
        FireManager.AddFireTerrainBlocksServer(new List<TerrainBlock>(tbs), new Vector2(1.35f, 2.35f), 25f);
    }

    /// <summary>
    /// Lightning or short circuit on a building. It picks the definition by type, gathers up to
    /// MaxBuildComponnts components through the cable network, works out damage, battery load and
    /// overpowered time per component, applies them on the server, rechecks the power systems,
    /// sends one message, and then destroys the components that reached 0 health.
    /// </summary>
    private static void NT_SpawnLightingsStrikeOnBuildComponentsServer(BuildComponent buildComponent, bool isShortCircuit)
    {
        if (buildComponent == null)
        {
            return; 
        }

        bool isLP = buildComponent is BuildComponentLightningProtector;

        AIEventLightingStrike.TYPE nts_type = isShortCircuit ? AIEventLightingStrike.TYPE.SHORT_CIRCUIT : isLP ? AIEventLightingStrike.TYPE.COMPONENTS_LP : AIEventLightingStrike.TYPE.COMPONENTS;

        ItemAIEvent.AIEventLightningStrikeInfoX aieslightningstrikeInfo = null;

        if (nts_type == AIEventLightingStrike.TYPE.COMPONENTS)
        {
            aieslightningstrikeInfo = ItemAIEvents[EVENTID_LIGHTINGSTRIKE_BC].AIEventLightningStrikeInfo;

        }
        else if (nts_type == AIEventLightingStrike.TYPE.COMPONENTS_LP)
        {
            aieslightningstrikeInfo = ItemAIEvents[EVENTID_LIGHTINGSTRIKE_BCLP].AIEventLightningStrikeInfo;
        }
        else if (nts_type == AIEventLightingStrike.TYPE.SHORT_CIRCUIT)
        {
            aieslightningstrikeInfo = ItemAIEvents[EVENTID_SHORTCIRCUIT].AIEventLightningStrikeInfo;
        }

        List<BCLightingStrikeInfo> bcss = GetBuildComponentsFromPowerCableSearch(buildComponent, aieslightningstrikeInfo.MaxBuildComponnts);

        // With no component reached, a lightning protector passes the strike on as a position
        // strike at its impact point; any other component takes no damage.
        if (bcss.Count == 0)
        {
            if (isLP)
            {
                SpawnLightingStrikeOnObjectServer(((BuildComponentLightningProtector)buildComponent).ImpactPoint);
            }
            return;
        }


        Vector3 position = Vector3.zero;

        // Plain component strikes hit the protector info's position when the component has one,
        // otherwise its aim point.
        if (nts_type == AIEventLightingStrike.TYPE.COMPONENTS)
        {
            position = buildComponent.BCM.BCMLightingProtecorInfo == null ? buildComponent.BuildComponentStatusController.GetAimMiddlePosition() : buildComponent.BCM.BCMLightingProtecorInfo.Position;
        }
        else if (nts_type == AIEventLightingStrike.TYPE.COMPONENTS_LP)
        {
            position = ((BuildComponentLightningProtector)buildComponent).ImpactPoint;
        }
        else if (nts_type == AIEventLightingStrike.TYPE.SHORT_CIRCUIT)
        {
            position = buildComponent.BuildComponentStatusController.GetAimMiddlePosition();
        }

        NTS_AIEventLightingStrike nts = NTS_AIEventLightingStrike.Default(CreateEventIDServer(), nts_type, NTTimeManager.NTTimeGame, position, TRandom.GetRandomSeedNetwork());
        nts.NTS_AIEventBuildComponentElectricalDamageInfos = new NTS_AIEventBuildComponentElectricalDamageInfo[bcss.Count];

        buildComponentsDestroyed.Clear();

        for (int i = 0; i < bcss.Count; ++i)
        {
            BuildComponent bTarget = bcss[i].BuildComponent;

            // Lightning damage can bring health down to 5% of max health but not below, unless the
            // explosion roll hits. Example: max 200 gives a floor of 10; current 150 with damage
            // 60 becomes 90; current 30 becomes 10; current 8 is already under the floor and stays
            // 8.
            float currentHealth = bTarget.BuildComponentStatusController.MaxHealth * 0.05f;

            float currentHealthDiff = bTarget.BuildComponentStatusController.GetCurrentHealth();

            float damageValue = TRandom.Range(aieslightningstrikeInfo.BuildComponentDamageValue);
            float loadValue = TRandom.Range(aieslightningstrikeInfo.BuildComponentLoadValue);
            float overpoweredValue = TRandom.Range(aieslightningstrikeInfo.BuildComponentOverPoweredValue);

            if (bTarget.BCM.BCMPowerBatteryController != null)
            {
                // A battery takes the load, and the damage is multiplied by the value it returns,
                // so a return of 0 makes the damage 0.
                float value = bTarget.BCM.BCMPowerBatteryController.SetAddToCurrentPowerUnits(loadValue);

                damageValue = damageValue * value;
            }

            if (currentHealthDiff > currentHealth)
            {
                if (bTarget.ItemBuildComponent.PSIBuildExplosionInfo.IsActive)
                {
                    // The explosion chance is the component's own lightning probability times the
                    // definition's fuel factor. A hit sets health to 0, which later destroys the
                    // component and triggers the explosion check.
                    if (TRandom.GetRandomCheck01(bTarget.ItemBuildComponent.PSIBuildExplosionInfo.PropabilityByLightingStrike * aieslightningstrikeInfo.FuelExplodeProbability))
                    {
                        currentHealthDiff = 0;
                    }
                    else
                    {
                        currentHealthDiff = Mathf.Clamp(currentHealthDiff - damageValue, currentHealth, float.MaxValue);
                    }
                }
                else
                {
                    currentHealthDiff = Mathf.Clamp(currentHealthDiff - damageValue, currentHealth, float.MaxValue);
                }
            }

            // Components that take no damage, or whose definition blocks overload, get -1, meaning
            // not overpowered; clients and CreateBuildComponentEffect treat -1 that way.
            if (damageValue == 0)
            {
                overpoweredValue = -1;
            }

            if (bTarget.ItemBuildComponent.PSIBuildModules.IsOverLoadBlocked)
            {
                overpoweredValue = -1;
            }

            // Fire damage is the health lost. Example: 150 down to 90 gives 60.
            float fireDamage = bTarget.BuildComponentStatusController.GetCurrentHealth() - currentHealthDiff;
            
            nts.NTS_AIEventBuildComponentElectricalDamageInfos[i] = new NTS_AIEventBuildComponentElectricalDamageInfo()
            {
                NTID = bcss[i].BuildComponent.NTIdentity.ID,
                CurrentHealth = currentHealthDiff,
                OverpoweredTime = overpoweredValue,
                BatteryValue = loadValue,
                FireDamage = fireDamage
            };

            if (damageValue != 0)
            {
                // Npcs affected by a repair of this component are gathered before the damage
                // lands; ExecuteNpcJobFinishControllerServer runs at the end.
                NpcJobManager.GetAllNpcsAffectedRepairServer(bTarget);
            }
            
            CombatManager.DamageBuildComponent(bcss[i].BuildComponent, currentHealthDiff, fireDamage, NTTimeManager.NTTimeGame);
            bTarget.BCM.NTSetOverPoweredFromLightingStrike(NTTimeManager.NTTimeGame, overpoweredValue, nts_type == AIEventLightingStrike.TYPE.SHORT_CIRCUIT ? BCMOverPoweredController.TYPE.SC : BCMOverPoweredController.TYPE.LS);


            if (currentHealthDiff == 0)
            {
                buildComponentsDestroyed.Add(bTarget);
            }


        }

        // Rechecked after every component is damaged, and stored in the message so clients apply
        // the same power states.
        nts.NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(false);

        // The message is handled locally after the damage, so the effects built in
        // TryCreateAILightingStrikeEvent reflect the new health values.
        NT_AIEventLightingStrike(nts);
        NetworkAIEventManager.SendAIEventLightingStrikeServer(nts);

        if (buildComponentsDestroyed.Count != 0)
        {
            // Destruction comes after the broadcast; the explosion check then runs for each
            // destroyed component.
            BuildStructureManager.DestroyBuildComponentsServer(buildComponentsDestroyed);
        }

        for (int i1 = 0; i1 < buildComponentsDestroyed.Count; i1++)
        {
            CombatManager.CheckBuildComponentExplodeServer(buildComponentsDestroyed[i1]);
        }

        NpcJobManager.ExecuteNpcJobFinishControllerServer();
    }

    /// <summary>
    /// Picks the effect tags for one component. Index 0 adds START. Health 0 adds DESTROYED and
    /// EXPLODED; an overpowered time other than -1 adds DAMAGED; a non-zero battery load adds
    /// LOADED and one statistic point for the owner. Otherwise only START, or no tag at all, is
    /// recorded. Example: index 2, health 40, overpowered -1, battery 5 gives LOADED.
    /// </summary>
    private static void CreateBuildComponentEffect(AIEventLightingStrike aiEvent, BuildComponent bTarget, int index, float health, float overpoweredValue, float batteryValue)
    {
        List<AIEventEffectInfo.TYPE> types = new List<AIEventEffectInfo.TYPE>();
        if (index == 0)
        {
            types.Add(AIEventEffectInfo.TYPE.START);
        }
        if (health == 0)
        {
            types.Add(AIEventEffectInfo.TYPE.DESTROYED);
            types.Add(AIEventEffectInfo.TYPE.EXPLODED);
            aiEvent.AIEventBCEffectInfos.AddEntry(bTarget, true, types.ToArray());
        }
        else if (overpoweredValue != -1)
        {
            types.Add(AIEventEffectInfo.TYPE.DAMAGED);
            aiEvent.AIEventBCEffectInfos.AddEntry(bTarget, false, types.ToArray());
        }
        else if (batteryValue != 0)
        {
            types.Add(AIEventEffectInfo.TYPE.LOADED);
            aiEvent.AIEventBCEffectInfos.AddEntry(bTarget, false, types.ToArray());

            // Counted only for components whose effect is LOADED, as one point for the component's
            // owner.
            AIStatisticsManager.AddAIPlayerStatisticOthers(bTarget.NTIdentity.OwnerID, 1);
        }
        else
        {
            aiEvent.AIEventBCEffectInfos.AddEntry(bTarget, false, types.ToArray());
        }
    }

    /// <summary>
    /// Breadth-first walk over power cables from the cable under the component. The walk records
    /// linked components with their level and stops once maxBCCount components are collected. A
    /// maxBCCount of 0 or less never equals the running count, so the whole reachable network is
    /// returned. Marked cables and cables in switched-off systems are not entered.
    /// </summary>
    private static List<BCLightingStrikeInfo> GetBuildComponentsFromPowerCableSearch(BuildComponent buildComponent, int maxBCCount)
    {
        // ReturnList
        bcLightingStrikeInfos.Clear();

        if (buildComponent == null)
        {
            return bcLightingStrikeInfos;
        }

        BuildPowerManager.TerrainBlockPowerCableData tbpcdRoot = null;
        if (buildComponent is BuildComponentLightningProtector)
        {
            // A lightning protector that is not set to connect to the power system reaches
            // nothing.
            if (!((BuildComponentLightningProtector)buildComponent).WantBoolConnectWithPowerSystem.CurrentValue)
            {
                return bcLightingStrikeInfos;
            }

            TerrainBlock tbBottom = TF.TerrainBlockBottomBlock(buildComponent.TerrainBlock);

            tbpcdRoot = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(tbBottom, BuildingManager.DIRECTION_TYPE.TOP);
            if (tbpcdRoot == null)
            {
                return bcLightingStrikeInfos;
            }
        }
        else
        {
            TerrainBlock tbBottom = TF.TerrainBlockBottomBlock(buildComponent.BCM.GetAnyPowerConnectorTerrainBlock());

            tbpcdRoot = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(tbBottom, BuildingManager.DIRECTION_TYPE.TOP);

            // A non-protector with no cable below it is returned alone at level 0, so it is still
            // struck.
            if (tbpcdRoot == null)
            {
                bcLightingStrikeInfos.Add(new BCLightingStrikeInfo() { BuildComponent = buildComponent, SearchDepth = 0 });
                return bcLightingStrikeInfos;
            }
        }


        int addedBCCount = 0;   //Returns the number of buildcomponents added
        int searchDepth = 0;    //store the current depth

        // blockCount is the queue index at which the current level ends. Example: the root at
        // index 0 gives 1; after it finds three neighbours the queue holds 4, the level rises to 1
        // and blockCount becomes 4, so indices 1 to 3 are level 1.
        int blockCount = 1;     //the number of BC blocks this loop. After this value, depth++

        // The root is marked before it is queued, so a neighbour search can never add it a second
        // time.
        tbpcdRoot.IsMarkedSearch = true;
        openTerrainBlockPowerCableDatas.Add(tbpcdRoot);

        for (int i1 = 0; i1 < openTerrainBlockPowerCableDatas.Count; i1++)
        {
            BuildPowerManager.TerrainBlockPowerCableData tbpcd = openTerrainBlockPowerCableDatas[i1];

            if (tbpcd.LinkedBuildComponent != null)
            {
                bcLightingStrikeInfos.Add(new BCLightingStrikeInfo() { BuildComponent = tbpcd.LinkedBuildComponent, SearchDepth = searchDepth });

                addedBCCount++;

                // Breaking out still runs the cleanup below, so marks are cleared even when the
                // cap cuts the search short.
                if (addedBCCount == maxBCCount)
                {
                    break;
                }
            }

            // Slots are cleared before every lookup, so neighbours from the previous cable are not
            // counted again.
            for (int i = 0; i < powerCables.Count; i++)
            {
                powerCables[i] = null;
            }

            MainManager.BuildingManager.BuildPowerManager.GetRightTerrainBlockPowerCableDataInDirectionMPConnector(tbpcd.BuildComponentPowerCable.NTIdentity.OwnerID, tbpcd.LinkedBuildComponent, BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry, tbpcd.TerrainBlock, tbpcd.BuildComponentPowerCable.BuildPowerCableInfoSingle.DirectionType, tbpcd.BuildComponentPowerCable.BuildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP, powerCables);

            for (int i = 0; i < powerCables.Count; i++)
            {
                if (powerCables[i] != null)
                {
                    BuildPowerManager.TerrainBlockPowerCableData powerCable = powerCables[i];

                    // Cables already queued, or whose power system is switched off, are not
                    // entered, so the walk does not cross a switched-off system.
                    if (powerCable.IsMarkedSearch || !powerCable.BuildPowerSystem.IsSwitchOn)
                    {
                        continue;
                    }

                    powerCable.IsMarkedSearch = true;
                    openTerrainBlockPowerCableDatas.Add(powerCable);
                }
            }

            if (i1 + 1 == blockCount)
            {
                searchDepth++;
                blockCount = openTerrainBlockPowerCableDatas.Count;
            }
        }

        // IsMarkedSearch lives on the shared cable data. Leaving it set would make the next search
        // skip those cables.
        foreach (var item in openTerrainBlockPowerCableDatas)
        {
            item.IsMarkedSearch = false;
        }

        openTerrainBlockPowerCableDatas.Clear();

        return bcLightingStrikeInfos;
    }

    /// <summary>
    /// Picks the next creature to attack in turn. It returns null when the list is empty or when
    /// any listed creature's status controller is destroyed. Candidates are ordered as creatures in
    /// melee combat first, then mobile ones, then the rest; the pick moves on from
    /// creatureLastFound and is written back through the ref.
    /// </summary>
    public static Creature FindRightCreatureAttack<T>(List<T> creatures, ref Creature creatureLastFound) where T : Creature
    {
        foreach (T c in creatures)
        {
            if (StatusController.IsSCDestroyed(Creature.TryGetStatusControllerOfCreature(c)))
            {
                return null;
            }
        }

        creaturesFound.Clear();

        // The three passes keep list order inside each group. Example: with [a, b, c], where c is
        // in melee and b is immobilised, the order becomes [c, a, b].
        foreach (T c in creatures)
        {
            if (Creature.TryGetCreatureJobController(c).CurrentJob is CreatureJobCombatMelee)
            {
                creaturesFound.Add(c);
            }
        }

        foreach (T c in creatures)
        {
            if (!Creature.TryGetStatusControllerOfCreature(c).IsImmobilized() && !creaturesFound.Contains(c))
            {
                creaturesFound.Add(c);
            }
        }

        foreach (T c in creatures)
        {
            if (!creaturesFound.Contains(c))
            {
                creaturesFound.Add(c);
            }
        }

        if (creaturesFound.Count == 0)
        {
            return null;
        }

        // A missing or vanished previous pick restarts at the highest-priority candidate.
        if (creatureLastFound == null)
        {
            creatureLastFound = creaturesFound[0];
            return creatureLastFound;
        }

        if (!creaturesFound.Contains(creatureLastFound))
        {
            creatureLastFound = creaturesFound[0];
            return creatureLastFound;
        }

        // Otherwise Tools.GetNextOfList gives the candidate after the previous pick, and that
        // becomes the new previous pick.
        creatureLastFound = Tools.GetNextOfList<Creature>(creaturesFound, creatureLastFound);

        return creatureLastFound;
    }

    /// <summary>
    /// Same rotation as FindRightCreatureAttack for build components. Destroyed ones and duplicates
    /// are left out; the first remaining is taken when there is no usable previous pick, otherwise
    /// the one after it.
    /// </summary>
    public static BuildComponent FindRightBuildComponent<T>(List<T> buildComponents, ref BuildComponent buildComponentLastFound) where T : BuildComponent
    {
        buildComponentsFound.Clear();

        foreach (T bc in buildComponents)
        {
            // Contains keeps a component that appears twice in the input from taking two turns in
            // the rotation.
            if (!BMF.IsBCDestroyed(bc) && !buildComponentsFound.Contains(bc))
            {
                buildComponentsFound.Add(bc);
            }
        }

        if (buildComponentsFound.Count == 0)
        {
            return null;
        }

        if (buildComponentLastFound == null)
        {
            buildComponentLastFound = buildComponentsFound[0];
            return buildComponentLastFound;
        }

        if (!buildComponentsFound.Contains(buildComponentLastFound))
        {
            buildComponentLastFound = buildComponentsFound[0];
            return buildComponentLastFound;
        }

        buildComponentLastFound = Tools.GetNextOfList<BuildComponent>(buildComponentsFound, buildComponentLastFound);

        return buildComponentLastFound;
    }

    #endregion

}
