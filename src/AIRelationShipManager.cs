/*
 * Tracks how NPCs feel about each other. Each NPC keeps a map from every other NPC to an
 * NpcRelationShipInfo, and the value of that record comes from its list of SR effects; this class
 * adds, refreshes and expires those effects. The server update runs timed conversation passes that
 * roll good or bad talks, compliments, insults and fights from interpolated probability tables. It
 * also runs periodic scans that start partner, marriage and breakup interact jobs; pending
 * AIInteractionRelationShip entries later roll acceptance and either request an AI event or
 * broadcast a rejection. Effects reach clients as network messages, and seeded random draws give
 * every peer the same timers.
 */
using System.Collections.Generic;
using UnityEngine;


public static partial class AIRelationShipManager {
    /// <summary>
    /// Item IDs of the relationship effects used below, all set in the static constructor. Each one
    /// is looked up with ItemDataBase.GetItemSRByID, as an ItemSRSpecial when added through
    /// AddSRSpecial or as an ItemSRExpire when added as a timed effect. ID_NOTMET is only used by
    /// Init to build SR_NOT_MET.
    /// </summary>
    public static int ID_NOTMET;

    public static int ID_TRAIT_SAME_INTERREST;

    public static int ID_TRAIT_SAME_TRAIT;

    public static int ID_TRAIT_CONFLICT;

    public static int ID_TRAIT_HATED_DEFAULT;

    public static int ID_TRAIT_LOVED_DEFAULT;

    public static int ID_AIPLAYER_SAME;

    public static int ID_AIPLAYER_HOSTILE;

    public static int ID_CAPTIVE;

    public static int ID_CAPTIVE_AFTER_BAD;

    public static int ID_CAPTIVE_AFTER_GOOD;

    public static int ID_CAPTIVE_SELL;

    public static int ID_CAPTIVE_LETFREE;

    public static int ID_PRISON_SAMECELL;

    public static int ID_RSPARTNER_PARTNER;

    public static int ID_RSPARTNER_MARRRIAGE;

    public static int ID_RSPARTNER_REJECTED;

    public static int ID_RSPARTNER_BREAKUP;

    public static int ID_RSPARTNER_SELL;

    public static int ID_INTERACTION_TRADE;

    public static int ID_INTERACTION_BARTER;

    public static int ID_INTERACTION_EXCHANGE;

    public static int ID_INTERACTION_MYSTERIOUS_EXCHANGE;

    public static int ID_COLONIST_BUTCHERED_MEMBER;

    public static int ID_COLONIST_BURNED_MEMBER;

    public static int ID_COLONIST_ACCEPTED_AS_MEMBER;

    public static int ID_COLONIST_HURT_ON_PURPOSE;

    public static int ID_COLONIST_MEDICATED;

    public static int ID_COLONIST_KILLED_MEMBER;

    public static int ID_COLONIST_KILLED_RSPARTNER;

    public static int ID_CONVERSATION_GOOD_LOW;

    public static int ID_CONVERSATION_GOOD_DEFAULT;

    public static int ID_CONVERSATION_BAD_LOW;

    public static int ID_CONVERSATION_BAD_DEFAULT;

    public static int ID_CONVERSATION_GOOD_COMPLIMENT;

    public static int ID_CONVERSATION_BAD_INSULT;

    public static int ID_BED_SHARE_POSITIVE;

    public static int ID_BED_SHARE_NEGATIVE;

    public static int ID_TRAIT_KILLER_KILLED_HUMAN;

    public static int ID_KILLED_PET;

    /// <summary>
    /// Shared not-met effect; the static constructor leaves it null and only Init gives it a value.
    /// </summary>
    public static SRSpecial SR_NOT_MET;

    public static bool IS_VIS_OWN;

    public static bool IS_VIS_ALLIED;

    public static bool IS_VIS_NEUTRAL;

    public static bool IS_VIS_HOSTILE;

    /// <summary>
    /// Distances for choosing a talk partner, compared as squared distances in
    /// GetNotHostileColonistsInRange. The prisoner range is wider, and prisoners must also be
    /// visible to each other.
    /// </summary>
    public static readonly float CONV_RANGE;

    public static readonly float CONV_RANGE_PRISONER;

    /// <summary>
    /// Each *_RANGE array pairs index by index with the *_PROBABILITY array of the same name and
    /// length, for CalculateRangeProbability. Range entries must ascend: values at or below the
    /// first entry take the first probability, values at or above the last take the last, and
    /// values in between are interpolated. Here a mid value of -50 or less gives a 0.1 chance of a
    /// good talk, and 50 or more gives 0.95.
    /// </summary>
    public static float[] CONV_GOOD_BAD_RANGE;

    public static float[] CONV_GOOD_BAD_PROBABILITY;

    /// <summary>
    /// The insult chance falls as the speaker's value rises: -100 or less gives 0.6, and 0 or more
    /// gives 0.05.
    /// </summary>
    public static float[] CONV_INSULT_RANGE;


    public static float[] CONV_INSULT_PROBABILITY;

    /// <summary>
    /// The compliment chance rises with the value: 0 or less gives 0.2, and 100 or more gives 0.6.
    /// </summary>
    public static float[] CONV_COMPLIMENT_RANGE;

    public static float[] CONV_COMPLIMENT_PROBABILITY;

    public static readonly Vector2Int CONV_TIMER_TALKED_SELF;

    public static readonly Vector2Int CONV_TIMER_TALKED_SELF_AGAIN;

    public static readonly Vector2Int CONV_TIMER_TALKED_BY_OTHER;

    /// <summary>
    /// Per-pair conversation cooldown. After each talk, compliment or insult, one draw from this
    /// range is multiplied by 1000 and set on the NTTimerConversation of the record concerned.
    /// </summary>
    public static readonly Vector2Int CONV_TIMER_OTHER;

    /// <summary>
    /// Fight length in seconds. CreateRSFight passes it to the fight event and to both breakdown
    /// events it spawns.
    /// </summary>
    public static readonly float TIME_RS_FIGHT;

    /// <summary>
    /// Cooldown drawn once per started fight and set on both NPCs' NTTimerFight; TryCreateRSFight
    /// needs both timers finished.
    /// </summary>
    public static readonly Vector2Int RS_FIGHT_TIMER;

    /// <summary>
    /// Fight chance from the pair's mid value. -100 or less gives 0.45 (0.7 for prisoners), and -25
    /// or more gives 0. A base chance of 0 skips the trait bonus, so a pair at -25 or above never
    /// fights after an insult.
    /// </summary>
    public static float[] RS_FIGHT_RANGE;

    public static float[] RS_FIGHT_PROBABILITY;

    public static float[] RS_FIGHT_RANGE_PRISONER;

    public static float[] RS_FIGHT_PROBABILITY_PRISONER;

    /// <summary>
    /// Largest distance between the two NPCs for any partner, marriage or breakup interact job;
    /// compared squared (72.25) in the request scan.
    /// </summary>
    public static readonly float RS_ALL_REQUEST_RANGE;

    /// <summary>
    /// The *_PC values are strict thresholds for player commands: partner needs a mid value above
    /// 35, marriage above 55, and breakup below 10. The plain values are the AI thresholds checked
    /// in the Is…Allowed methods: partner needs at least 40, marriage at least 60, and breakup at
    /// most 0.
    /// </summary>
    public static readonly float RS_PARTNER_MINVALUE_REQUEST_PC;

    public static readonly float RS_PARTNER_MINVALUE_REQUEST;

    /// <summary>
    /// 0 or less gives 0.01 and 100 or more gives 0.99. GetRelationShipPartnerFinalProbability
    /// multiplies this by the age factor, so a large age gap can cancel a high value.
    /// </summary>
    public static float[] RS_PARTNER_RANGE;

    public static float[] RS_PARTNER_PROBABILITY;

    /// <summary>
    /// SetRelationShipTimersBySeed draws these with a shared seed. The PC range feeds the
    /// player-command timer shared by both NPCs, the plain range feeds each NPC's own ask timer,
    /// and ASK_AGAIN is the retry gap set in the request scan.
    /// </summary>
    public static readonly Vector2Int RS_PARTNER_TIMER_ASK_PC;

    public static readonly Vector2Int RS_PARTNER_TIMER_ASK;

    public static readonly Vector2Int RS_PARTNER_TIMER_ASK_AGAIN;

    public static readonly float RS_MARRIAGE_AFTER_PARTNER_ALLOWED;

    public static readonly float RS_MARRIAGE_MINVALUE_REQUEST_PC;

    public static readonly float RS_MARRIAGE_MINVALUE_REQUEST;

    /// <summary>
    /// 30 or less gives 0, so IsReleationShipMarriageAllowed refuses any pair whose mid value is at
    /// or below 30 unless isJVF is set.
    /// </summary>
    public static float[] RS_MARRIAGE_RANGE;

    public static float[] RS_MARRIAGE_PROBABILITY;

    public static readonly Vector2Int RS_MARRIAGE_TIMER_ASK_PC;

    public static readonly Vector2Int RS_MARRIAGE_TIMER_ASK;

    public static readonly Vector2Int RS_MARRIAGE_TIMER_ASK_AGAIN;

    public static readonly float RS_BREAKUP_MINVALUE_REQUEST_PC;

    public static readonly float RS_BREAKUP_MINVALUE_REQUEST;

    /// <summary>
    /// The breakup chance rises as the value falls: -50 or less gives 0.75, and 0 or more gives
    /// 0.05.
    /// </summary>
    public static float[] RS_BREAKUP_RANGE;

    public static float[] RS_BREAKUP_PROBABILITY;

    public static readonly Vector2Int RS_BREAKUP_TIMER_ASK_PC;

    public static readonly Vector2Int RS_BREAKUP_TIMER_ASK;

    public static readonly Vector2Int RS_BREAKUP_TIMER_ASK_AGAIN;

    /// <summary>
    /// Fixed wait, multiplied by 1000, that a breakup event sets on both NPCs' NTTimerBreakUpWait.
    /// While it runs, IsNpcInBreakUp is true and the AI partner, marriage and breakup checks fail
    /// unless isJVF is set.
    /// </summary>
    public static readonly float RS_BREAKUP_WAIT_TIME;

    /// <summary>
    /// Age-difference bands for GetRelationShipPartnerProbabilityAge. x is the exclusive upper
    /// bound of the difference and y the factor returned; bands are tested in order 0 to 3, and
    /// differences of 5000 or more give 0.
    /// </summary>
    public static readonly Vector2 AGE_INTERAVAL_0;

    public static readonly Vector2 AGE_INTERAVAL_1;

    public static readonly Vector2 AGE_INTERAVAL_2;

    public static readonly Vector2 AGE_INTERAVAL_3;

    /// <summary>
    /// Cooldowns that throttle the conversation pass and the request scan; each pass runs only when
    /// CheckWithReset reports the cooldown done.
    /// </summary>
    private static NTTimerCoolDown ntTimerCheckConversations;

    private static NTTimerCoolDown ntTimerCheckRelationShips;

    /// <summary>
    /// AddRSHurt adds nothing for damage below this.
    /// </summary>
    public static readonly float RS_DAMAGE_HURT_ADD_MIN;

    /// <summary>
    /// Scratch collections reused across calls. GetNotHostileColonistsInRange,
    /// GetNpcWithHighestValue and TryCreateNpcCouples return these same instances, so a returned
    /// list is overwritten by the next call to the same method.
    /// </summary>
    private static List<SRBase> srsToRemove;

    private static List<NpcRelationShipInfo> npcRSInfosInRange;

    private static List<Npc> npcsCheckGroup;


    private static List<NpcCouple> npcCouplesFound;

    /// <summary>
    /// Next interaction ID. It starts at 1024, only ever grows, is written by Save and read by
    /// Load, and is put back to 1024 by ReInitStartBeforeNewGame and DestroyAll.
    /// </summary>
    private static int AIINTERACTION_RS_ID;

    /// <summary>
    /// Pending partner, marriage and breakup interactions keyed by ID. They are advanced every
    /// server tick and removed once their finish timer is done.
    /// </summary>
    private static Dictionary<int, AIInteractionRelationShip> AIInteractionRelationShips;

    private static List<AIInteractionRelationShip> aiInteractionsReleationShipsToExecute;

    private static List<NpcRelationShipInfo> npcRelationShipInfosSorted;

    /// <summary>
    /// Pool and working list for CreateSMInfoStructs; structs stay checked out of the pool until
    /// DestroySRInfoStructs gives them back.
    /// </summary>
    private static TPool<SRInfoStruct> TPoolSRInfoStructs;

    private static List<SRInfoStruct> srInfoStructs;

    /// <summary>
    /// Fills every constant, table, timer and scratch collection. SR_NOT_MET is set to null here
    /// and only built by Init.
    /// </summary>
    static AIRelationShipManager()
    {
        ID_NOTMET = 1;
        ID_TRAIT_SAME_INTERREST = 2;
        ID_TRAIT_SAME_TRAIT = 3;
        ID_TRAIT_CONFLICT = 4;
        ID_TRAIT_HATED_DEFAULT = 5;
        ID_TRAIT_LOVED_DEFAULT = 6;
        ID_AIPLAYER_SAME = 7;
        ID_AIPLAYER_HOSTILE = 8;
        ID_CAPTIVE = 14;
        ID_CAPTIVE_AFTER_BAD = 211;
        ID_CAPTIVE_AFTER_GOOD = 212;
        ID_CAPTIVE_SELL = 233;
        ID_CAPTIVE_LETFREE = 234;
        ID_PRISON_SAMECELL = 15;
        ID_RSPARTNER_PARTNER = 9;
        ID_RSPARTNER_MARRRIAGE = 10;
        ID_RSPARTNER_REJECTED = 205;
        ID_RSPARTNER_BREAKUP = 232;
        ID_RSPARTNER_SELL = 235;
        ID_INTERACTION_TRADE = 200;
        ID_INTERACTION_BARTER = 201;
        ID_INTERACTION_EXCHANGE = 202;
        ID_INTERACTION_MYSTERIOUS_EXCHANGE = 236;
        ID_COLONIST_BUTCHERED_MEMBER = 203;
        ID_COLONIST_BURNED_MEMBER = 204;
        ID_COLONIST_ACCEPTED_AS_MEMBER = 206;
        ID_COLONIST_HURT_ON_PURPOSE = 207;
        ID_COLONIST_MEDICATED = 208;
        ID_COLONIST_KILLED_MEMBER = 209;
        ID_COLONIST_KILLED_RSPARTNER = 210;
        ID_CONVERSATION_GOOD_LOW = 220;
        ID_CONVERSATION_GOOD_DEFAULT = 221;
        ID_CONVERSATION_BAD_LOW = 222;
        ID_CONVERSATION_BAD_DEFAULT = 223;
        ID_CONVERSATION_GOOD_COMPLIMENT = 224;
        ID_CONVERSATION_BAD_INSULT = 225;
        ID_BED_SHARE_POSITIVE = 230;
        ID_BED_SHARE_NEGATIVE = 231;
        ID_TRAIT_KILLER_KILLED_HUMAN = 213;
        ID_KILLED_PET = 237;
        SR_NOT_MET = null;
        IS_VIS_OWN = true;
        IS_VIS_ALLIED = true;
        IS_VIS_NEUTRAL = false;
        IS_VIS_HOSTILE = false;
        CONV_RANGE = 6.5f;
        CONV_RANGE_PRISONER = 8.5f;
        CONV_GOOD_BAD_RANGE = new float[5]
        {
            -50f,
            -10f,
            0f,
            10f,
            50f
        };

        CONV_GOOD_BAD_PROBABILITY = new float[5]
        {
            0.1f,
            0.5f,
            0.65f,
            0.8f,
            0.95f
        };

        CONV_INSULT_RANGE = new float[4]
        {
            -100f,
            -50f,
            -10f,
            0f
        };

        CONV_INSULT_PROBABILITY = new float[4]
        {
            0.6f,
            0.4f,
            0.15f,
            0.05f
        };

        CONV_COMPLIMENT_RANGE = new float[4]
        {
            0f,
            10f,
            50f,
            100f
        };

        CONV_COMPLIMENT_PROBABILITY = new float[4]
        {
            0.2f,
            0.3f,
            0.5f,
            0.6f
        };

        CONV_TIMER_TALKED_SELF = new Vector2Int(60, 120);
        CONV_TIMER_TALKED_SELF_AGAIN = new Vector2Int(10, 20);
        CONV_TIMER_TALKED_BY_OTHER = new Vector2Int(20, 35);
        CONV_TIMER_OTHER = new Vector2Int(300, 600);
        TIME_RS_FIGHT = 15f;
        RS_FIGHT_TIMER = new Vector2Int(2880, 5760);
        RS_FIGHT_RANGE = new float[4]
        {
            -100f,
            -50f,
            -40f,
            -25f
        };

        RS_FIGHT_PROBABILITY = new float[4]
        {
            0.45f,
            0.1f,
            0.05f,
            0f
        };

        RS_FIGHT_RANGE_PRISONER = new float[4]
        {
            -100f,
            -50f,
            -40f,
            -25f
        };

        RS_FIGHT_PROBABILITY_PRISONER = new float[4]
        {
            0.7f,
            0.35f,
            0.1f,
            0f
        };

        RS_ALL_REQUEST_RANGE = 8.5f;
        RS_PARTNER_MINVALUE_REQUEST_PC = 35f;
        RS_PARTNER_MINVALUE_REQUEST = 40f;
        RS_PARTNER_RANGE = new float[4]
        {
            0f,
            25f,
            50f,
            100f
        };

        RS_PARTNER_PROBABILITY = new float[4]
        {
            0.01f,
            0.05f,
            0.45f,
            0.99f
        };

        RS_PARTNER_TIMER_ASK_PC = new Vector2Int(2880, 2940);
        RS_PARTNER_TIMER_ASK = new Vector2Int(3600, 5760);
        RS_PARTNER_TIMER_ASK_AGAIN = new Vector2Int(60, 120);
        RS_MARRIAGE_AFTER_PARTNER_ALLOWED = 14400f;
        RS_MARRIAGE_MINVALUE_REQUEST_PC = 55f;
        RS_MARRIAGE_MINVALUE_REQUEST = 60f;
        RS_MARRIAGE_RANGE = new float[3]
        {
            30f,
            50f,
            100f
        };

        RS_MARRIAGE_PROBABILITY = new float[3]
        {
            0f,
            0.5f,
            0.99f
        };

        RS_MARRIAGE_TIMER_ASK_PC = new Vector2Int(2880, 2940);
        RS_MARRIAGE_TIMER_ASK = new Vector2Int(3600, 5760);
        RS_MARRIAGE_TIMER_ASK_AGAIN = new Vector2Int(60, 120);
        RS_BREAKUP_MINVALUE_REQUEST_PC = 10f;
        RS_BREAKUP_MINVALUE_REQUEST = 0f;
        RS_BREAKUP_RANGE = new float[3]
        {
            -50f,
            -20f,
            0f
        };

        RS_BREAKUP_PROBABILITY = new float[3]
        {
            0.75f,
            0.4f,
            0.05f
        };

        RS_BREAKUP_TIMER_ASK_PC = new Vector2Int(2880, 2940);
        RS_BREAKUP_TIMER_ASK = new Vector2Int(3600, 5760);
        RS_BREAKUP_TIMER_ASK_AGAIN = new Vector2Int(60, 120);
        RS_BREAKUP_WAIT_TIME = 7200f;
        AGE_INTERAVAL_0 = new Vector2(10f, 1f);
        AGE_INTERAVAL_1 = new Vector2(20f, 0.7f);
        AGE_INTERAVAL_2 = new Vector2(30f, 0.3f);
        AGE_INTERAVAL_3 = new Vector2(5000f, 0.05f);
        // Pass cooldowns of 2500 and 3525, in the long unit NTTimerCoolDown takes. Conversations
        // and relationship requests are therefore checked at different intervals.
        ntTimerCheckConversations = new NTTimerCoolDown(2500L);
        ntTimerCheckRelationShips = new NTTimerCoolDown(3525L);
        RS_DAMAGE_HURT_ADD_MIN = 5f;
        srsToRemove = new List<SRBase>();
        npcRSInfosInRange = new List<NpcRelationShipInfo>();
        npcsCheckGroup = new List<Npc>();
        npcCouplesFound = new List<NpcCouple>();
        AIINTERACTION_RS_ID = 1024;
        AIInteractionRelationShips = new Dictionary<int, AIInteractionRelationShip>();
        aiInteractionsReleationShipsToExecute = new List<AIInteractionRelationShip>();
        npcRelationShipInfosSorted = new List<NpcRelationShipInfo>();
        TPoolSRInfoStructs = new TPool<SRInfoStruct>(1, 1, false);
        srInfoStructs = new List<SRInfoStruct>();
    }

    /// <summary>
    /// Rejects a pair in which age0 is under a threshold and age1 is over the matching limit: under
    /// 15 against over 18.5, under 16 against over 19.5, or under 17 against over 25.5.
    /// CheckAgeDifferenceValid calls it both ways round. Example: 15.5 and 20 fail the second rule;
    /// 17 and 30 pass, since no rule covers an age0 of 17 or more.
    /// </summary>
    private static bool CompareAges(float age0, float age1)
    {
        if (age0 < 15f && age1 > 18.5f)
        {
            return false;
        }

        if (age0 < 16f && age1 > 19.5f)
        {
            return false;
        }

        if (age0 < 17f && age1 > 25.5f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds the shared not-met effect from the ID_NOTMET item. SR_NOT_MET stays null until this
    /// has run.
    /// </summary>
    public static void Init()
    {
        SR_NOT_MET = new SRSpecial();
        SR_NOT_MET.Init(ItemDataBase.GetItemSRByID<ItemSRSpecial>(ID_NOTMET));
    }

    /// <summary>
    /// Stores the ID counter and every pending interaction. IsInit is always written as true, so
    /// Load never runs LoadIfNotInit for saves written here.
    /// </summary>
    public static SaveAIReleationShipManager Save()
    {
        SaveAIReleationShipManager saveAIReleationShipManager = new SaveAIReleationShipManager();
        saveAIReleationShipManager.IsInit = true;
        saveAIReleationShipManager.AIINTERACTION_RS_ID = AIINTERACTION_RS_ID;
        foreach (KeyValuePair<int, AIInteractionRelationShip> aIInteractionRelationShip in AIInteractionRelationShips)
        {
            saveAIReleationShipManager.AIInteractionRelationShips.Add(aIInteractionRelationShip.Value.Save());
        }

        return saveAIReleationShipManager;
    }

    /// <summary>
    /// Adds the loaded interactions to the existing dictionary without clearing it. Dictionary.Add
    /// throws on a key that is already present, so saved IDs must not collide with entries still
    /// held; ReInitStartBeforeNewGame and DestroyAll empty it. AIInteractionRelationShip.Load
    /// resolves NPCs by network ID, so those NPCs must already be registered.
    /// </summary>
    public static void Load(SaveAIReleationShipManager save)
    {
        AIINTERACTION_RS_ID = save.AIINTERACTION_RS_ID;
        foreach (SaveAIInteractionRelationShip saveInteraction in save.AIInteractionRelationShips)
        {
            AIInteractionRelationShip interaction = new AIInteractionRelationShip();
            interaction.Load(saveInteraction);
            AIInteractionRelationShips.Add(interaction.ID, interaction);
        }

        // A save whose IsInit flag is false has its relations rebuilt from the current NPCs and AI
        // groups instead.
        if (!save.IsInit)
        {
            LoadIfNotInit();
        }
    }

    /// <summary>
    /// Creates a record for every ordered pair of NPCs and makes player NPCs meet each other.
    /// Same-owner player pairs get the same-player effect, then each AI group is handled like a
    /// newly spawned group.
    /// </summary>
    private static void LoadIfNotInit()
    {
        foreach (Npc npc in NpcManager.Npcs)
        {
            foreach (Npc otherNpc in NpcManager.Npcs)
            {
                if (npc != otherNpc)
                {
                    AddNpcReleationShipInfo(npc, otherNpc, NTTimeManager.NTTimeGame);
                    // The nested block repeats the add and meet calls, which do nothing the second
                    // time. The inner npc != otherNpc is always true here.
                    if (npc.NTIdentity.GetAIPlayer().IsPlayer && otherNpc.NTIdentity.GetAIPlayer().IsPlayer)
                    {
                        TryMeetNpc(npc, otherNpc);
                        if (npc != otherNpc)
                        {
                            AddNpcReleationShipInfo(npc, otherNpc, NTTimeManager.NTTimeGame);
                            TryMeetNpc(npc, otherNpc);
                            if (npc.NTIdentity.OwnerID == otherNpc.NTIdentity.OwnerID)
                            {
                                AddSRSpecialEffect(npc, otherNpc, ID_AIPLAYER_SAME);
                            }
                        }
                    }
                }
            }
        }

        // AddNewNpcGroup handles meeting, same-player effects, captive effects and random couples
        // within each AI group.
        foreach (AIControllerNpcGroup aiControllersGroup in AINpcManager.aiControllersGroup)
        {
            AddNewNpcGroup(aiControllersGroup.Npcs, NTTimeManager.NTTimeGame);
        }
    }

    /// <summary>
    /// Resets the ID counter, drops all pending interactions and calls SetMin on both pass
    /// cooldowns; DestroyAll makes the same three resets.
    /// </summary>
    public static void ReInitStartBeforeNewGame()
    {
        AIINTERACTION_RS_ID = 1024;
        AIInteractionRelationShips.Clear();
        ntTimerCheckConversations.SetMin();
        ntTimerCheckRelationShips.SetMin();
    }

    public static void DestroyAll()
    {
        AIINTERACTION_RS_ID = 1024;
        AIInteractionRelationShips.Clear();
        ntTimerCheckConversations.SetMin();
        ntTimerCheckRelationShips.SetMin();
    }

    /// <summary>
    /// Clients only expire timed effects locally. Every other change reaches them as a network
    /// message sent by the server methods below.
    /// </summary>
    public static void UpdateAIRelationShipControllerClient()
    {
        UpdateRSControllersBoth();
    }

    /// <summary>
    /// Order each server tick: expire effects, run the conversation pass, advance pending
    /// interactions, then scan for new requests.
    /// </summary>
    public static void UpdateAIRelationShipControllerServer()
    {
        UpdateRSControllersBoth();
        UpdateConversationsServer();
        UpdateAIInteractionsReleationShipServer();
        UpdateAIInteractionsReleationShipRequestsServer();
    }

    private static void UpdateRSControllersBoth()
    {
        foreach (Npc npc in NpcManager.Npcs)
        {
            UpdateRSController(npc);
        }
    }

    /// <summary>
    /// Uses the NPC's own status-controller time stamp as the clock; an effect whose TimeStampEnd
    /// equals that stamp already counts as expired. Only SRExpire entries can expire, so special
    /// effects stay until they are removed explicitly.
    /// </summary>
    private static void UpdateRSController(Npc npc)
    {
        long timeStamp = npc.NpcStatusController.GetTimeStamp();
        foreach (KeyValuePair<Npc, NpcRelationShipInfo> npcRelationShipInfo in npc.NpcRelationShipController.NpcRelationShipInfos)
        {
            NpcRelationShipInfo value = npcRelationShipInfo.Value;
            srsToRemove.Clear();
            foreach (SRBase sr in value.SRs)
            {
                if (sr is SRExpire)
                {
                    SRExpire sRExpire = (SRExpire)sr;
                    if (timeStamp >= sRExpire.TimeStampEnd)
                    {
                        srsToRemove.Add(sRExpire);
                    }
                }
            }

            // Expired effects are removed in a second loop, because removing from value.SRs while
            // enumerating it would throw.
            foreach (SRBase expiredSR in srsToRemove)
            {
                value.SRs.Remove(expiredSR);
            }

            // The total is recalculated only for records that lost an effect.
            if (srsToRemove.Count != 0)
            {
                value.RecalcualteTotalValue();
            }
        }
    }

    /// <summary>
    /// Runs at most once per conversation cooldown. Player NPCs look for a partner only while
    /// working; non-player NPCs only talk while imprisoned and in a prison job. When a talk
    /// happens, the starter's own timers and both directions' pair timers are rearmed.
    /// </summary>
    private static void UpdateConversationsServer()
    {
        ntTimerCheckConversations.Update();
        if (!ntTimerCheckConversations.CheckWithReset())
        {
            return;
        }

        foreach (Npc npc in NpcManager.Npcs)
        {
            // The starter must be alive and not in breakdown, fully blocked or in combat;
            // GetNotHostileColonistsInRange checks the partner.
            if (!npc.NpcStatusController.IsAlive() || npc.NpcStatusController.IsInBreakDown() || npc.NpcStatusController.IsBlockedAll() || npc.CreatureCombatController.IsInCombatState)
            {
                continue;
            }

            if (npc.NTIdentity.GetAIPlayer().IsPlayer)
            {
                if (UpdateConversationTimersServer(npc))
                {
                    // talkPartner starts as null, so the job check always runs.
                    Npc talkPartner = null;
                    if (talkPartner == null)
                    {
                        talkPartner = CheckInJobToTalkWork(npc);
                    }

                    if (talkPartner != null)
                    {
                        ResetTimersAfterConversation(npc, talkPartner);
                    }
                }
            }
            else if (npc.NpcPrisonerController.IsNpcImprisoned() && UpdateConversationTimersServer(npc))
            {
                Npc talkPartner = null;
                if (talkPartner == null)
                {
                    talkPartner = CheckInJobToTalkPrisoners(npc);
                }

                if (talkPartner != null)
                {
                    ResetTimersAfterConversation(npc, talkPartner);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when all three talk timers are done. It then rearms the talk-again timer,
    /// so an NPC that passes but finds no partner still waits before its next try. Any unfinished
    /// timer returns false without rearming anything.
    /// </summary>
    private static bool UpdateConversationTimersServer(Npc npc)
    {
        if (!npc.NpcRelationShipController.NpcRelationShipConversationController.NTTimerHasTalkedWithOther.IsFinished())
        {
            return false;
        }

        if (!npc.NpcRelationShipController.NpcRelationShipConversationController.NTTimerHasTalkedSelf.IsFinished())
        {
            return false;
        }

        if (!npc.NpcRelationShipController.NpcRelationShipConversationController.NTTimerHasTalkedSelfAgain.IsFinished())
        {
            return false;
        }

        npc.NpcRelationShipController.NpcRelationShipConversationController.ReInitNTTimerTalkSelfAgain();
        return true;
    }

    /// <summary>
    /// Only npc0, the one that started the talk, gets its own talk timer rearmed; both NPCs get the
    /// talked-with-other timer. One duration is drawn and applied to both directions' pair timers,
    /// so the pair can talk again only after it ends. Returns false without changes when either
    /// record is missing.
    /// </summary>
    private static bool ResetTimersAfterConversation(Npc npc0, Npc npc1)
    {
        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        npc0.NpcRelationShipController.NpcRelationShipConversationController.ReInitNTTimerTalkSelf();
        npc0.NpcRelationShipController.NpcRelationShipConversationController.ReInitNTTimerHasTalkedWithOther();
        npc1.NpcRelationShipController.NpcRelationShipConversationController.ReInitNTTimerHasTalkedWithOther();
        // Example: a draw of 450 gives 450000, which is added to the game clock by ReInit.
        long conversationTime = (long)(TRandom.Range(CONV_TIMER_OTHER) * 1000f);
        npcReleationShipInfo.NTTimerConversation.ReInit(NTTimeManager.NTTimeGame, conversationTime);
        reverseReleationShipInfo.NTTimerConversation.ReInit(NTTimeManager.NTTimeGame, conversationTime);
        return true;
    }

    /// <summary>
    /// Both NPCs get the same fight cooldown, which keeps either of them out of insult fights until
    /// it ends.
    /// </summary>
    private static bool ResetTimersAfterStartFight(Npc npc0, Npc npc1)
    {
        long fightTime = (long)(TRandom.Range(RS_FIGHT_TIMER) * 1000f);
        npc0.NpcRelationShipController.NpcRelationShipConversationController.NTTimerFight.ReInit(NTTimeManager.NTTimeGame, fightTime);
        npc1.NpcRelationShipController.NpcRelationShipConversationController.NTTimerFight.ReInit(NTTimeManager.NTTimeGame, fightTime);
        return true;
    }

    /// <summary>
    /// Single-NPC variant with a duration chosen by the caller, given in the same units as the
    /// tables and multiplied by 1000.
    /// </summary>
    public static bool ResetTimerAfterStartFight(Npc npc, float time)
    {
        long fightTime = (long)(time * 1000f);
        npc.NpcRelationShipController.NpcRelationShipConversationController.NTTimerFight.ReInit(NTTimeManager.NTTimeGame, fightTime);
        return true;
    }

    /// <summary>
    /// Tries only the first candidate, in the order of the NPC's relation map. Returns that NPC
    /// when a good or bad talk was recorded, otherwise null. A full effect stack on either side
    /// therefore means no talk and no timer reset.
    /// </summary>
    private static Npc CheckInJobToTalkWork(Npc npc)
    {
        if (!IsInWorkingJob(npc))
        {
            return null;
        }

        // Non-prisoner mode, so only player NPCs that are also in a working job qualify.
        List<NpcRelationShipInfo> notHostileColonistsInRange = GetNotHostileColonistsInRange(npc, CONV_RANGE, RFC.TALK, isPrisoners: false);
        if (notHostileColonistsInRange.Count == 0)
        {
            return null;
        }

        NpcRelationShipInfo npcRelationShipInfo = notHostileColonistsInRange[0];
        if (npcRelationShipInfo == null)
        {
            return null;
        }

        bool hasTalked = CaluclateConversation(npc, npcRelationShipInfo.Npc, isPrisoners: false);
        if (hasTalked)
        {
            return npcRelationShipInfo.Npc;
        }

        return null;
    }

    /// <summary>
    /// Same as the work version, but the starter must be in a prison job, the wider prisoner range
    /// is used, and only imprisoned NPCs in a prison job who can be seen qualify.
    /// </summary>
    private static Npc CheckInJobToTalkPrisoners(Npc npc)
    {
        if (!IsInPrisonJob(npc))
        {
            return null;
        }

        List<NpcRelationShipInfo> notHostileColonistsInRange = GetNotHostileColonistsInRange(npc, CONV_RANGE_PRISONER, RFC.TALK, isPrisoners: true);
        if (notHostileColonistsInRange.Count == 0)
        {
            return null;
        }

        NpcRelationShipInfo npcRelationShipInfo = notHostileColonistsInRange[0];
        if (npcRelationShipInfo == null)
        {
            return null;
        }

        bool hasTalked = CaluclateConversation(npc, npcRelationShipInfo.Npc, isPrisoners: true);
        if (hasTalked)
        {
            return npcRelationShipInfo.Npc;
        }

        return null;
    }

    /// <summary>
    /// True only while the NPC's will is not broken and it is acting on an entertainment component,
    /// eating at a table, force-eating, or waiting at a terrain block with job type 6 under command
    /// type 0 or a player command. Any other job, or one of these jobs in another progress state,
    /// returns false.
    /// </summary>
    private static bool IsInPrisonJob(Npc npc)
    {
        if (npc.NpcPrisonerController.IsWillBroken())
        {
            return false;
        }

        if (npc.NpcJobController.CurrentJob is NpcJobBuildComponentAction)
        {
            NpcJobBuildComponentAction npcJobBuildComponentAction = npc.NpcJobController.CurrentJob as NpcJobBuildComponentAction;
            if (npcJobBuildComponentAction.ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.ACTION)
            {
                return false;
            }

            if (npcJobBuildComponentAction.Type == NpcJobBuildComponentAction.TYPE.ENTERTAINMENT)
            {
                return true;
            }
        }
        else if (npc.NpcJobController.CurrentJob is CreatureJobConsume)
        {
            CreatureJobConsume creatureJobConsume = npc.NpcJobController.CurrentJob as CreatureJobConsume;
            if (creatureJobConsume.ProgressState != CreatureJobConsume.PROGESSSTATE.CONSUME)
            {
                return false;
            }

            if (creatureJobConsume.Type == CreatureJobConsume.TYPE.EAT_TABLE)
            {
                return true;
            }

            if (creatureJobConsume.Type == CreatureJobConsume.TYPE.FORCE_DIRECT_EAT)
            {
                return true;
            }
        }
        else if (npc.NpcJobController.CurrentJob is CreatureJobGoToTerrainBlock)
        {
            CreatureJobGoToTerrainBlock creatureJobGoToTerrainBlock = npc.NpcJobController.CurrentJob as CreatureJobGoToTerrainBlock;
            if (creatureJobGoToTerrainBlock.ProgressState != CreatureJobGoToTerrainBlock.PROGESSSTATE.WAIT)
            {
                return false;
            }

            if (creatureJobGoToTerrainBlock.JobType != 6)
            {
                return false;
            }

            if (creatureJobGoToTerrainBlock.CommandType != 0 && creatureJobGoToTerrainBlock.CommandType != CreatureJobGoToTerrainBlock.COMMAND_TYPE.PLAYERCOMMAND)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Fills the shared npcRSInfosInRange list from npc's relation records. Non-prisoner mode keeps
    /// player NPCs and prisoner mode keeps imprisoned ones. For TALK, the pair timer and the
    /// other's talked-with-other timer must be done and the other must be in a matching job.
    /// Distance must be strictly below range. Example: a range of 6.5 gives 42.25, so a squared
    /// distance of exactly 42.25 is already out.
    /// </summary>
    private static List<NpcRelationShipInfo> GetNotHostileColonistsInRange(Npc npc, float range, RFC rfc, bool isPrisoners)
    {
        npcRSInfosInRange.Clear();
        float rangeSqr = range * range;
        foreach (KeyValuePair<Npc, NpcRelationShipInfo> npcRelationShipInfo in npc.NpcRelationShipController.NpcRelationShipInfos)
        {
            NpcRelationShipInfo value = npcRelationShipInfo.Value;
            Npc otherNpc = value.Npc;
            // The breakdown and blocked checks test npc, not otherNpc. Only otherNpc is checked for being
            // alive and in combat.
            if (!otherNpc.NpcStatusController.IsAlive() || npc.NpcStatusController.IsInBreakDown() || npc.NpcStatusController.IsBlockedAll() || otherNpc.CreatureCombatController.IsInCombatState)
            {
                continue;
            }

            if (isPrisoners)
            {
                if (!otherNpc.NpcPrisonerController.IsNpcImprisoned())
                {
                    continue;
                }
            }
            else if (!otherNpc.NTIdentity.GetAIPlayer().IsPlayer)
            {
                continue;
            }

            if (otherNpc == npc)
            {
                continue;
            }

            if (rfc == RFC.TALK)
            {
                if (!value.NTTimerConversation.IsFinished())
                {
                    continue;
                }

                if (!value.Npc.NpcRelationShipController.NpcRelationShipConversationController.NTTimerHasTalkedWithOther.IsFinished())
                {
                    continue;
                }

                if (isPrisoners)
                {
                    if (!IsInPrisonJob(otherNpc))
                    {
                        continue;
                    }
                }
                else if (!IsInWorkingJob(otherNpc))
                {
                    continue;
                }
            }

            // Hostile owners are skipped, except in prisoner mode or when the other NPC is
            // imprisoned.
            if (AIF.IsAIControllerHostileToAIPlayerID(npc, otherNpc) && !isPrisoners && !otherNpc.NpcPrisonerController.IsNpcImprisoned())
            {
                continue;
            }

            float distanceSqr = Vector3.SqrMagnitude(otherNpc.transform.position - npc.transform.position);
            if (isPrisoners)
            {
                if (distanceSqr >= rangeSqr)
                {
                    continue;
                }

                // Prisoners must also be visible to each other, as judged by CombatManager.
                bool isVisible = CombatManager.IsStatusControllerVisible(npc.NpcStatusController, otherNpc.NpcStatusController);
                if (!isVisible)
                {
                    continue;
                }

                npcRSInfosInRange.Add(value);
                continue;
            }

            if (distanceSqr >= rangeSqr)
            {
                continue;
            }

            npcRSInfosInRange.Add(value);
        }

        return npcRSInfosInRange;
    }

    /// <summary>
    /// Rolls a good or bad talk from the pair's mid value and both NPCs' traits, then records the
    /// matching default talk effect on both sides. A compliment or an insult, and possibly a fight,
    /// follows only when that effect was recorded. The result of that follow-up does not change the
    /// return value, which is true whenever the talk itself was recorded.
    /// </summary>
    private static bool CaluclateConversation(Npc npc0, Npc npc1, bool isPrisoners)
    {
        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }


        bool conversationType = GetConversationType(npcReleationShipInfo, reverseReleationShipInfo);
        if (conversationType)
        {
            bool isSentGood = SendTalkToBoth(npc0, npc1, ID_CONVERSATION_GOOD_DEFAULT);
            if (isSentGood)
            {
                CaluclateCompliment(npcReleationShipInfo, reverseReleationShipInfo);
                return true;
            }
        }
        else
        {
            bool isSentBad = SendTalkToBoth(npc0, npc1, ID_CONVERSATION_BAD_DEFAULT);
            if (isSentBad)
            {
                CaluclateInsult(npcReleationShipInfo, reverseReleationShipInfo, isPrisoners);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks both directions against the item's MaxStackCount before adding to either, so when
    /// either side is full neither gets the effect and the talk counts as not having happened. Also
    /// returns false when the ID is not an ItemSRExpire in the database.
    /// </summary>
    private static bool SendTalkToBoth(Npc npc0, Npc npc1, int itemID)
    {
        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        ItemSRExpire itemSRByID = ItemDataBase.GetItemSRByID<ItemSRExpire>(itemID);
        if (itemSRByID == null)
        {
            return false;
        }

        if (npcReleationShipInfo.Npc.NpcRelationShipController.GetCountOfItemsInSR(reverseReleationShipInfo.Npc, itemSRByID) >= itemSRByID.MaxStackCount)
        {
            return false;
        }

        if (reverseReleationShipInfo.Npc.NpcRelationShipController.GetCountOfItemsInSR(npcReleationShipInfo.Npc, itemSRByID) >= itemSRByID.MaxStackCount)
        {
            return false;
        }

        NTSendAddSRExpireServer(npc0, npcReleationShipInfo, itemID);
        NTSendAddSRExpireServer(npc1, reverseReleationShipInfo, itemID);
        return true;
    }

    /// <summary>
    /// Uses the lower of the two values, so the less friendly side decides.
    /// </summary>
    private static bool GetConversationType(NpcRelationShipInfo n0, NpcRelationShipInfo n1)
    {
        float midValue = GetMidValue(n0, n1);
        float probability = CalculateRangeProbability(midValue, CONV_GOOD_BAD_RANGE, CONV_GOOD_BAD_PROBABILITY);
        ConversationInfluences conversationInfluences = GetConversationInfluences(n0.Npc, n1.Npc);
        // The good-talk bonuses of both NPCs' traits are added to the table chance, and the sum is
        // clamped to 0..1. Example: a mid value of -50 gives 0.1, and a trait total of +0.2 makes
        // it 0.3.
        probability = Mathf.Clamp01(probability + conversationInfluences.ConversationGoodProbabilityValue);
        return TRandom.GetRandomCheck01(probability);
    }

    /// <summary>
    /// Makes two independent rolls, one per direction. The first uses n0's own value plus the
    /// insult bonus of n1's NPC; on success, the insult is stored in n1's NPC's record of n0's NPC.
    /// The second roll mirrors this. Example: an n0 value of -100 or less gives 0.6 before traits.
    /// </summary>
    private static bool CaluclateInsult(NpcRelationShipInfo n0, NpcRelationShipInfo n1, bool isPrisoners)
    {
        float probability0 = CalculateRangeProbability(n0.GetValue(), CONV_INSULT_RANGE, CONV_INSULT_PROBABILITY);
        float probability1 = CalculateRangeProbability(n1.GetValue(), CONV_INSULT_RANGE, CONV_INSULT_PROBABILITY);
        ConversationInfluences conversationInfluencesSingle = GetConversationInfluencesSingle(n1.Npc);
        ConversationInfluences conversationInfluencesSingle2 = GetConversationInfluencesSingle(n0.Npc);
        probability0 = Mathf.Clamp01(probability0 + conversationInfluencesSingle.ConversationInsultProbabilityValue);
        probability1 = Mathf.Clamp01(probability1 + conversationInfluencesSingle2.ConversationInsultProbabilityValue);
        bool randomCheck = TRandom.GetRandomCheck01(probability0);
        bool randomCheck2 = TRandom.GetRandomCheck01(probability1);
        if (randomCheck)
        {
            SendTalkToOne(n1.Npc, n0.Npc, ID_CONVERSATION_BAD_INSULT);
        }

        if (randomCheck2)
        {
            SendTalkToOne(n0.Npc, n1.Npc, ID_CONVERSATION_BAD_INSULT);
        }

        // A fight is tried when either roll succeeds, through the prison manager for prisoners.
        // The return value is the fight result, which CaluclateConversation does not use.
        if (randomCheck || randomCheck2)
        {
            if (isPrisoners)
            {
                bool isFightPrisoners = TryCreateRSFightPrisoners(n0, n1);
                return isFightPrisoners;
            }

            bool isFight = TryCreateRSFight(n0, n1);
            return isFight;
        }

        return false;
    }

    /// <summary>
    /// Mirror of the insult logic, with the compliment table and bonus; no fight follows. Returns
    /// true when at least one roll succeeded, even if a full stack then kept that effect from being
    /// added.
    /// </summary>
    private static bool CaluclateCompliment(NpcRelationShipInfo n0, NpcRelationShipInfo n1)
    {
        float probability0 = CalculateRangeProbability(n0.GetValue(), CONV_COMPLIMENT_RANGE, CONV_COMPLIMENT_PROBABILITY);
        float probability1 = CalculateRangeProbability(n1.GetValue(), CONV_COMPLIMENT_RANGE, CONV_COMPLIMENT_PROBABILITY);
        ConversationInfluences conversationInfluencesSingle = GetConversationInfluencesSingle(n1.Npc);
        ConversationInfluences conversationInfluencesSingle2 = GetConversationInfluencesSingle(n0.Npc);
        probability0 = Mathf.Clamp01(probability0 + conversationInfluencesSingle.ConversationComplimentProbabilityValue);
        probability1 = Mathf.Clamp01(probability1 + conversationInfluencesSingle2.ConversationComplimentProbabilityValue);
        bool randomCheck = TRandom.GetRandomCheck01(probability0);
        bool randomCheck2 = TRandom.GetRandomCheck01(probability1);
        if (randomCheck)
        {
            SendTalkToOne(n1.Npc, n0.Npc, ID_CONVERSATION_GOOD_COMPLIMENT);
        }

        if (randomCheck2)
        {
            SendTalkToOne(n0.Npc, n1.Npc, ID_CONVERSATION_GOOD_COMPLIMENT);
        }

        if (randomCheck || randomCheck2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sums all four trait bonuses over both NPCs' traits, so a trait held by both counts twice.
    /// Starts from default, so NPCs without traits give all zeros.
    /// </summary>
    private static ConversationInfluences GetConversationInfluences(Npc npc0, Npc npc1)
    {
        ConversationInfluences result = default(ConversationInfluences);
        foreach (NpcTraitInfo npcTraitInfo in npc0.NpcAttributeController.NpcTraitInfos)
        {
            result.ConversationGoodProbabilityValue += npcTraitInfo.NpcTraitRelationShipInfo.ConversationGoodProbabilityValue;
            result.ConversationComplimentProbabilityValue += npcTraitInfo.NpcTraitRelationShipInfo.ConversationComplimentProbabilityValue;
            result.ConversationInsultProbabilityValue += npcTraitInfo.NpcTraitRelationShipInfo.ConversationInsultProbabilityValue;
            result.ConversationInsultFightProbabilityValue += npcTraitInfo.NpcTraitRelationShipInfo.ConversationInsultFightProbabilityValue;
        }

        foreach (NpcTraitInfo npcTraitInfo in npc1.NpcAttributeController.NpcTraitInfos)
        {
            result.ConversationGoodProbabilityValue += npcTraitInfo.NpcTraitRelationShipInfo.ConversationGoodProbabilityValue;
            result.ConversationComplimentProbabilityValue += npcTraitInfo.NpcTraitRelationShipInfo.ConversationComplimentProbabilityValue;
            result.ConversationInsultProbabilityValue += npcTraitInfo.NpcTraitRelationShipInfo.ConversationInsultProbabilityValue;
            result.ConversationInsultFightProbabilityValue += npcTraitInfo.NpcTraitRelationShipInfo.ConversationInsultFightProbabilityValue;
        }

        return result;
    }

    /// <summary>
    /// Same sums for one NPC. The insult and compliment rolls pass the NPC whose record will
    /// receive the effect.
    /// </summary>
    private static ConversationInfluences GetConversationInfluencesSingle(Npc npc)
    {
        ConversationInfluences result = default(ConversationInfluences);
        foreach (NpcTraitInfo npcTraitInfo in npc.NpcAttributeController.NpcTraitInfos)
        {
            result.ConversationGoodProbabilityValue += npcTraitInfo.NpcTraitRelationShipInfo.ConversationGoodProbabilityValue;
            result.ConversationComplimentProbabilityValue += npcTraitInfo.NpcTraitRelationShipInfo.ConversationComplimentProbabilityValue;
            result.ConversationInsultProbabilityValue += npcTraitInfo.NpcTraitRelationShipInfo.ConversationInsultProbabilityValue;
            result.ConversationInsultFightProbabilityValue += npcTraitInfo.NpcTraitRelationShipInfo.ConversationInsultFightProbabilityValue;
        }

        return result;
    }

    /// <summary>
    /// Rearms only npc0's pair timer, then adds the effect through the server path, which applies
    /// it here and broadcasts it. Nothing happens when npc0 has no record of npc1.
    /// </summary>
    private static void SendTalkToOne(Npc npc0, Npc npc1, int itemID)
    {
        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        if (npcReleationShipInfo != null)
        {
            long conversationTime = (long)(TRandom.Range(CONV_TIMER_OTHER) * 1000f);
            npcReleationShipInfo.NTTimerConversation.ReInit(NTTimeManager.NTTimeGame, conversationTime);
            NTSendAddSRExpireServer(npc0, npcReleationShipInfo, itemID);
        }
    }

    /// <summary>
    /// Piecewise-linear lookup. Values outside RANGE take the end probabilities; otherwise the loop
    /// finds the band (RANGE[i], RANGE[i+1]] holding the value and moves from PROBABILITY[i] toward
    /// PROBABILITY[i+1] by the fraction t from Map0To1. startValue is returned, clamped, only when
    /// no band matches. Example with the good/bad table: a value of 5 lies in (0, 10], and if t is
    /// 0.5 the result is 0.65 + 0.5 × 0.15 = 0.725.
    /// </summary>
    private static float CalculateRangeProbability(float rsValue0, float[] RANGE, float[] PROBABILITY, float startValue = 0.5f)
    {
        float value = rsValue0;
        float result = startValue;
        int lastIndex = RANGE.Length - 1;
        if (value <= RANGE[0])
        {
            result = PROBABILITY[0];
        }
        else if (value >= RANGE[lastIndex])
        {
            result = PROBABILITY[lastIndex];
        }
        else
        {
            for (int i = 0; i < CONV_GOOD_BAD_RANGE.Length - 1; i++)
            {
                float rangeMin = RANGE[i];
                float rangeMax = RANGE[i + 1];
                if (value > rangeMin && value <= rangeMax)
                {
                    float t = MathFunctions.Map0To1(value, new Vector2(RANGE[i], RANGE[i + 1]));
                    bool isFalling = PROBABILITY[i] > PROBABILITY[i + 1];
                    float delta = Mathf.Abs(PROBABILITY[i] - PROBABILITY[i + 1]);
                    // Falling and rising bands both reduce to a linear blend from PROBABILITY[i]
                    // to PROBABILITY[i+1]; the absolute delta and the direction flag just pick the
                    // sign.
                    result = ((!isFalling) ? (PROBABILITY[i] + t * delta) : (PROBABILITY[i] - t * delta));
                    break;
                }
            }
        }

        return Mathf.Clamp01(result);
    }

    /// <summary>
    /// An NPC counts as working while acting on a tree, mine block, push, grave or entertainment
    /// component; while preparing or harvesting a plant; while eating at a table or force-eating;
    /// or while waiting at a terrain block with job type 0 under command type 0 or a player
    /// command. Each job must be in the progress state named for it.
    /// </summary>
    private static bool IsInWorkingJob(Npc npc)
    {
        if (npc.NpcJobController.CurrentJob is NpcJobBuildComponentAction)
        {
            NpcJobBuildComponentAction npcJobBuildComponentAction = npc.NpcJobController.CurrentJob as NpcJobBuildComponentAction;
            if (npcJobBuildComponentAction.ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.ACTION)
            {
                return false;
            }

            if (npcJobBuildComponentAction.Type == NpcJobBuildComponentAction.TYPE.CUT_TREE)
            {
                return true;
            }

            if (npcJobBuildComponentAction.Type == NpcJobBuildComponentAction.TYPE.MINE_BLOCK)
            {
                return true;
            }

            if (npcJobBuildComponentAction.Type == NpcJobBuildComponentAction.TYPE.PUSH_BUILDCOMPONENT)
            {
                return true;
            }

            if (npcJobBuildComponentAction.Type == NpcJobBuildComponentAction.TYPE.GRAVE)
            {
                return true;
            }

            if (npcJobBuildComponentAction.Type == NpcJobBuildComponentAction.TYPE.ENTERTAINMENT)
            {
                return true;
            }
        }
        else if (npc.NpcJobController.CurrentJob is NpcJobTerrainPlantPrepare)
        {
            NpcJobTerrainPlantPrepare npcJobTerrainPlantPrepare = npc.NpcJobController.CurrentJob as NpcJobTerrainPlantPrepare;
            if (npcJobTerrainPlantPrepare.ProgressState != NpcJobTerrainPlantPrepare.PROGESSSTATE.PREPARE_TERRAINBLOCK_PLANT)
            {
                return false;
            }

            return true;
        }

        // This is a separate if rather than part of the chain above. A build-component job of
        // another type falls through to it, and to the checks after it, which do not match such a
        // job and so end at false.
        if (npc.NpcJobController.CurrentJob is NpcJobTerrainPlantHarvest)
        {
            NpcJobTerrainPlantHarvest npcJobTerrainPlantHarvest = npc.NpcJobController.CurrentJob as NpcJobTerrainPlantHarvest;
            if (npcJobTerrainPlantHarvest.ProgressState != NpcJobTerrainPlantHarvest.PROGESSSTATE.HARVEST_TERRAINPLANT)
            {
                return false;
            }

            return true;
        }

        if (npc.NpcJobController.CurrentJob is CreatureJobConsume)
        {
            CreatureJobConsume creatureJobConsume = npc.NpcJobController.CurrentJob as CreatureJobConsume;
            if (creatureJobConsume.ProgressState != CreatureJobConsume.PROGESSSTATE.CONSUME)
            {
                return false;
            }

            if (creatureJobConsume.Type == CreatureJobConsume.TYPE.EAT_TABLE)
            {
                return true;
            }

            if (creatureJobConsume.Type == CreatureJobConsume.TYPE.FORCE_DIRECT_EAT)
            {
                return true;
            }
        }
        else if (npc.NpcJobController.CurrentJob is CreatureJobGoToTerrainBlock)
        {
            CreatureJobGoToTerrainBlock creatureJobGoToTerrainBlock = npc.NpcJobController.CurrentJob as CreatureJobGoToTerrainBlock;
            if (creatureJobGoToTerrainBlock.ProgressState != CreatureJobGoToTerrainBlock.PROGESSSTATE.WAIT)
            {
                return false;
            }

            if (creatureJobGoToTerrainBlock.JobType != 0)
            {
                return false;
            }

            if (creatureJobGoToTerrainBlock.CommandType != 0 && creatureJobGoToTerrainBlock.CommandType != CreatureJobGoToTerrainBlock.COMMAND_TYPE.PLAYERCOMMAND)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// True only while the NPC is acting on an entertainment component.
    /// </summary>
    private static bool IsInPlayEntertainmentJob(Npc npc)
    {
        if (npc.NpcJobController.CurrentJob is NpcJobBuildComponentAction)
        {
            NpcJobBuildComponentAction npcJobBuildComponentAction = npc.NpcJobController.CurrentJob as NpcJobBuildComponentAction;
            if (npcJobBuildComponentAction.ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.ACTION)
            {
                return false;
            }

            if (npcJobBuildComponentAction.Type == NpcJobBuildComponentAction.TYPE.ENTERTAINMENT)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Visits every ordered pair, so each direction gets its own record, its own trait effects from
    /// TryMeetNpc and, for same-owner pairs, its own same-player effect.
    /// </summary>
    public static void AddNpcReleationShipInfosAfterStartNewGame()
    {
        foreach (Npc npc in NpcManager.Npcs)
        {
            foreach (Npc otherNpc in NpcManager.Npcs)
            {
                if (npc != otherNpc)
                {
                    AddNpcReleationShipInfo(npc, otherNpc, NTTimeManager.NTTimeGame);
                    TryMeetNpc(npc, otherNpc);
                    if (npc.NTIdentity.OwnerID == otherNpc.NTIdentity.OwnerID)
                    {
                        AddSRSpecialEffect(npc, otherNpc, ID_AIPLAYER_SAME);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One-directional and idempotent: npcGet's record of npcSet is added only when none exists, so
    /// an existing record and its effects are kept.
    /// </summary>
    public static void AddNpcReleationShipInfo(Npc npcGet, Npc npcSet, long timeStamp)
    {
        if (!npcGet.NpcRelationShipController.NpcRelationShipInfos.ContainsKey(npcSet))
        {
            NpcRelationShipInfo npcRelationShipInfo = new NpcRelationShipInfo();
            npcRelationShipInfo.Init(npcSet, timeStamp);
            npcGet.NpcRelationShipController.NpcRelationShipInfos.Add(npcSet, npcRelationShipInfo);
            npcRelationShipInfo.RecalcualteTotalValue();
        }
    }

    /// <summary>
    /// Removes npcGet's record of npcSet, if there is one.
    /// </summary>
    public static void RemoveNpcRelationShipInfo(Npc npcGet, Npc npcSet)
    {
        if (npcGet.NpcRelationShipController.NpcRelationShipInfos.ContainsKey(npcSet))
        {
            npcGet.NpcRelationShipController.NpcRelationShipInfos.Remove(npcSet);
        }
    }

    /// <summary>
    /// Adds records in both directions between npc and every other NPC, and gives pairs whose AI
    /// players are hostile the hostile effect in both directions. The two NPCs do not meet here, so
    /// no trait effects are added.
    /// </summary>
    public static void AddNpcRelations(Npc npc, long timeStamp)
    {
        foreach (Npc otherNpc in NpcManager.Npcs)
        {
            if (npc != otherNpc)
            {
                AddNpcReleationShipInfo(npc, otherNpc, timeStamp);
                AddNpcReleationShipInfo(otherNpc, npc, timeStamp);
                AIPlayerManager.DIPLOMACY_TYPE diplomacyTypeWIthoutCheck = AIPlayerManager.GetDiplomacyTypeWIthoutCheck(npc.NTIdentity.GetAIPlayer(), otherNpc.NTIdentity.GetAIPlayer());
                if (diplomacyTypeWIthoutCheck == AIPlayerManager.DIPLOMACY_TYPE.HOSTILE)
                {
                    AddSRSpecialEffect(npc, otherNpc, ID_AIPLAYER_HOSTILE);
                    AddSRSpecialEffect(otherNpc, npc, ID_AIPLAYER_HOSTILE);
                }
            }
        }
    }

    /// <summary>
    /// Drops both directions between npc and every NPC currently in NpcManager.Npcs.
    /// </summary>
    public static void RemoveNpcRelations(Npc npc)
    {
        foreach (Npc otherNpc in NpcManager.Npcs)
        {
            if (npc != otherNpc)
            {
                RemoveNpcRelationShipInfo(npc, otherNpc);
                RemoveNpcRelationShipInfo(otherNpc, npc);
            }
        }
    }

    /// <summary>
    /// Removes npc's captive effect toward every other NPC.
    /// </summary>
    private static void RemoveAllCaptiveEffects(Npc npc)
    {
        foreach (Npc otherNpc in NpcManager.Npcs)
        {
            if (!(npc == otherNpc))
            {
                RemoveSRSpecialEffect(npc, otherNpc, ID_CAPTIVE);
            }
        }
    }

    /// <summary>
    /// Clears the same-cell effect in both directions for every NPC that npc has a record of.
    /// </summary>
    public static void RemoveAllCellMateEffects(Npc npc, long timeStamp)
    {
        foreach (KeyValuePair<Npc, NpcRelationShipInfo> npcRelationShipInfo in npc.NpcRelationShipController.NpcRelationShipInfos)
        {
            RemoveSRSpecialEffect(npc, npcRelationShipInfo.Value.Npc, ID_PRISON_SAMECELL);
            RemoveSRSpecialEffect(npcRelationShipInfo.Value.Npc, npc, ID_PRISON_SAMECELL);
        }
    }

    /// <summary>
    /// Removes and then re-adds the same-cell effect in both directions, so each NPC ends up with a
    /// newly created one toward the other.
    /// </summary>
    public static void AddCellMateEffect(Npc npc0, Npc npc1, long timeStamp)
    {
        RemoveSRSpecialEffect(npc0, npc1, ID_PRISON_SAMECELL);
        RemoveSRSpecialEffect(npc1, npc0, ID_PRISON_SAMECELL);
        AddSRSpecialEffect(npc0, npc1, ID_PRISON_SAMECELL);
        AddSRSpecialEffect(npc1, npc0, ID_PRISON_SAMECELL);
    }

    /// <summary>
    /// aiPlayerIDOwnerPrisoner picks the owner whose living NPCs are affected. The captive effect
    /// is first removed toward all NPCs, then added toward each of that owner's NPCs except a love
    /// partner, and both after-captivity effects toward them are removed.
    /// </summary>
    public static void SetNpcRelationPrisonerAdd(Npc npc, long timeStamp, int aiPlayerIDOwnerPrisoner)
    {
        List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerIDOwnerPrisoner);
        RemoveAllCaptiveEffects(npc);
        foreach (Npc item in allAliveNpcsOfOwner)
        {
            if (!npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveRelationShipWith(item))
            {
                AddSRSpecialEffect(npc, item, ID_CAPTIVE);
            }

            RemoveSRExpireSelfByItemID(npc, item, ID_CAPTIVE_AFTER_BAD, timeStamp);
            RemoveSRExpireSelfByItemID(npc, item, ID_CAPTIVE_AFTER_GOOD, timeStamp);
        }
    }

    /// <summary>
    /// For each of the owner's living NPCs, removes the captive effect and both after-captivity
    /// effects, then adds the bad after-captivity effect toward everyone but a love partner.
    /// </summary>
    public static void SetNpcRelationPrisonerFlee(Npc npc, long timeStamp, int aiPlayerIDOwnerPrisoner)
    {
        List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerIDOwnerPrisoner);
        foreach (Npc item in allAliveNpcsOfOwner)
        {
            RemoveSRSpecialEffect(npc, item, ID_CAPTIVE);
            RemoveSRExpireSelfByItemID(npc, item, ID_CAPTIVE_AFTER_BAD, timeStamp);
            RemoveSRExpireSelfByItemID(npc, item, ID_CAPTIVE_AFTER_GOOD, timeStamp);
            if (!npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveRelationShipWith(item))
            {
                NTAddSRExpireSelf(npc, item, ID_CAPTIVE_AFTER_BAD, timeStamp);
            }
        }
    }

    /// <summary>
    /// Same as the flee case, plus a let-free effect toward every NPC of that owner, a love partner
    /// included.
    /// </summary>
    public static void SetNpcRelationPrisonerLetFree(Npc npc, long timeStamp, int aiPlayerIDOwnerPrisoner)
    {
        List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerIDOwnerPrisoner);
        foreach (Npc item in allAliveNpcsOfOwner)
        {
            RemoveSRSpecialEffect(npc, item, ID_CAPTIVE);
            RemoveSRExpireSelfByItemID(npc, item, ID_CAPTIVE_AFTER_BAD, timeStamp);
            RemoveSRExpireSelfByItemID(npc, item, ID_CAPTIVE_AFTER_GOOD, timeStamp);
            if (!npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveRelationShipWith(item))
            {
                NTAddSRExpireSelf(npc, item, ID_CAPTIVE_AFTER_BAD, timeStamp);
            }

            NTAddSRExpireSelf(npc, item, ID_CAPTIVE_LETFREE, timeStamp);
        }
    }

    /// <summary>
    /// Makes the same effect changes as the flee case.
    /// </summary>
    public static void SetNpcRelationPrisonerJoin(Npc npc, long timeStamp, int aiPlayerIDOwnerPrisoner)
    {
        List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerIDOwnerPrisoner);
        foreach (Npc item in allAliveNpcsOfOwner)
        {
            RemoveSRSpecialEffect(npc, item, ID_CAPTIVE);
            RemoveSRExpireSelfByItemID(npc, item, ID_CAPTIVE_AFTER_BAD, timeStamp);
            RemoveSRExpireSelfByItemID(npc, item, ID_CAPTIVE_AFTER_GOOD, timeStamp);
            if (!npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveRelationShipWith(item))
            {
                NTAddSRExpireSelf(npc, item, ID_CAPTIVE_AFTER_BAD, timeStamp);
            }
        }
    }

    /// <summary>
    /// Toward each living NPC of the old owner: clears captivity, and adds the bad after-effect and
    /// the sell effect except toward a love partner. If npc has a partner, that partner gets the
    /// partner-sell effect toward each of those NPCs.
    /// </summary>
    public static void SetNpcRelationPrisonerSell(Npc npc, long timeStamp, int aiPlayerIDOwnerPrisoner, AIControllerNpcGroup aiController)
    {
        List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerIDOwnerPrisoner);
        foreach (Npc item in allAliveNpcsOfOwner)
        {
            RemoveSRSpecialEffect(npc, item, ID_CAPTIVE);
            RemoveSRExpireSelfByItemID(npc, item, ID_CAPTIVE_AFTER_BAD, timeStamp);
            RemoveSRExpireSelfByItemID(npc, item, ID_CAPTIVE_AFTER_GOOD, timeStamp);
            if (!npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveRelationShipWith(item))
            {
                NTAddSRExpireSelf(npc, item, ID_CAPTIVE_AFTER_BAD, timeStamp);
                NTAddSRExpireSelf(npc, item, ID_CAPTIVE_SELL, timeStamp);
            }

            if (npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
            {
                NTAddSRExpireSelf(npc.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveReleationShipInfo().Npc, item, ID_RSPARTNER_SELL, timeStamp);
            }
        }

        // npc then meets every other member of aiController in both directions with the
        // same-player effect. While npc is still captive, it also gets a captive effect toward
        // each non-captive member.
        foreach (Npc otherNpc in aiController.Npcs)
        {
            if (npc == otherNpc)
            {
                continue;
            }

            TryMeetNpc(npc, otherNpc);
            TryMeetNpc(otherNpc, npc);
            AddSRSpecialEffect(npc, otherNpc, ID_AIPLAYER_SAME);
            AddSRSpecialEffect(otherNpc, npc, ID_AIPLAYER_SAME);
            if (npc.NpcStatusController.IsCaptive() && !otherNpc.NpcStatusController.IsCaptive())
            {
                npc.NpcRelationShipController.AddSRSpecial(CreateSRSpecial(ID_CAPTIVE), otherNpc);
            }
        }

        // npc's partner, if any, also gets mood item 138.
        if (npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
        {
            MoodManager.NTAddSMExpireSelf(npc.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveReleationShipInfo().Npc.NpcStatusController, 138, timeStamp);
        }
    }

    public static void SetNpcRelationPrisonerBreakWill(Npc npc, long timeStamp, int aiPlayerIDOwnerPrisoner)
    {
        List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerIDOwnerPrisoner);
        foreach (Npc item in allAliveNpcsOfOwner)
        {
        }
    }

    /// <summary>
    /// Recomputes the hostile effect between each NPC in npcs and every NPC. It is removed in both
    /// directions, then added back in both directions only where diplomacy is now hostile.
    /// </summary>
    public static void TurnNpcGroupHostile(List<Npc> npcs, long timeStamp)
    {
        // npcsCheckGroup is replaced with a copy, so the loop does not enumerate the caller's
        // list.
        npcsCheckGroup = new List<Npc>(npcs);
        foreach (Npc npc in NpcManager.Npcs)
        {
            foreach (Npc item in npcsCheckGroup)
            {
                if (npc == item)
                {
                    continue;
                }

                RemoveSRSpecialEffect(npc, item, ID_AIPLAYER_HOSTILE);
                RemoveSRSpecialEffect(item, npc, ID_AIPLAYER_HOSTILE);
                AIPlayerManager.DIPLOMACY_TYPE diplomacyTypeWIthoutCheck = AIPlayerManager.GetDiplomacyTypeWIthoutCheck(npc.NTIdentity.GetAIPlayer(), item.NTIdentity.GetAIPlayer());
                if (diplomacyTypeWIthoutCheck == AIPlayerManager.DIPLOMACY_TYPE.HOSTILE)
                {
                    AddSRSpecialEffect(npc, item, ID_AIPLAYER_HOSTILE);
                    AddSRSpecialEffect(item, npc, ID_AIPLAYER_HOSTILE);
                }
            }
        }
    }

    /// <summary>
    /// Each ordered pair in the group meets, which adds trait effects from the first toward the
    /// second, and gets the same-player effect. A captive member also gets a captive effect toward
    /// each non-captive member. Random couples are then formed within the group.
    /// </summary>
    public static void AddNewNpcGroup(List<Npc> npcs, long timeStamp)
    {
        npcsCheckGroup = new List<Npc>(npcs);
        foreach (Npc npc in npcsCheckGroup)
        {
            foreach (Npc item in npcsCheckGroup)
            {
                if (npc != item)
                {
                    TryMeetNpc(npc, item);
                    AddSRSpecialEffect(npc, item, ID_AIPLAYER_SAME);
                    if (npc.NpcStatusController.IsCaptive() && !item.NpcStatusController.IsCaptive())
                    {
                        npc.NpcRelationShipController.AddSRSpecial(CreateSRSpecial(ID_CAPTIVE), item);
                    }
                }
            }
        }

        TryCreateRelationShipsBetweenNpcGroup(npcsCheckGroup, timeStamp);
    }

    /// <summary>
    /// Couples become partners directly, with no AI event (event ID -1), no log message and no talk
    /// image.
    /// </summary>
    private static void TryCreateRelationShipsBetweenNpcGroup(List<Npc> npcs, long timeStamp)
    {
        List<NpcCouple> list = TryCreateNpcCouples(npcs, timeStamp);
        foreach (NpcCouple item in list)
        {
            AddAllReleationShipLoveEffects(item.Npc0, item.Npc1, timeStamp, -1, withLogMsg: false, isShowTalkImage: false);
        }
    }

    /// <summary>
    /// Shuffles a copy of npcs, then pairs the first non-captive NPC with the first non-captive NPC
    /// of the other gender who passes the age rules and an age-based random roll. The age roll is
    /// made for every candidate looked at, and failures are only logged. Example: with A, B, C and
    /// D, if A pairs with C the list becomes B, D and the scan restarts with B.
    /// </summary>
    private static List<NpcCouple> TryCreateNpcCouples(List<Npc> npcs, long timeStamp)
    {
        npcCouplesFound.Clear();
        List<Npc> list = new List<Npc>(npcs);
        TRandom.ShuffleListRandom(list);
        for (int i = 0; i < list.Count; i++)
        {
            Npc npc = list[i];
            if (npc.NpcStatusController.IsCaptive())
            {
                continue;
            }

            for (int j = 0; j < list.Count; j++)
            {
                Npc otherNpc = list[j];
                if (otherNpc.NpcStatusController.IsCaptive())
                {
                    continue;
                }

                bool isAgeDifferenceValid = CheckAgeDifferenceValid(npc, otherNpc, timeStamp);
                bool isAgeProbabilityValid = CheckAgeProbabilityValid(npc, otherNpc, timeStamp);
                if (!isAgeDifferenceValid)
                {
                    Log.Writeln("AgeDiffInvalid: " + npc.NpcStatusController.StatusAgeController.GetAge(timeStamp) + " | " + otherNpc.NpcStatusController.StatusAgeController.GetAge(timeStamp));
                }

                if (!isAgeProbabilityValid)
                {
                    Log.Writeln("AgeProbInvalid: " + npc.NpcStatusController.StatusAgeController.GetAge(timeStamp) + " | " + otherNpc.NpcStatusController.StatusAgeController.GetAge(timeStamp));
                }

                // npc != otherNpc stops an NPC from pairing with itself; both checks run before
                // it, so a self-pair can still log an age message.
                if (npc != otherNpc && npc.CreatureControlInfo.Gender != otherNpc.CreatureControlInfo.Gender && isAgeDifferenceValid && isAgeProbabilityValid)
                {
                    npcCouplesFound.Add(new NpcCouple
                    {
                        Npc0 = npc,
                        Npc1 = otherNpc
                    });

                    // Both partners leave the list, and i = -1 plus the loop's i++ restarts the
                    // scan at index 0, so every NPC ends up in at most one couple.
                    list.Remove(npc);
                    list.Remove(otherNpc);
                    i = -1;
                    break;
                }
            }
        }

        return npcCouplesFound;
    }

    /// <summary>
    /// One-directional: npc0 gains trait-based effects toward npc1 only the first time, because
    /// HasMetNpc is true afterwards. Callers call it twice for both directions. Null on either side
    /// does nothing.
    /// </summary>
    public static void TryMeetNpc(Npc npc0, Npc npc1)
    {
        if (npc0 == null || npc1 == null)
        {
            return;
        }

        if (npc0.NpcRelationShipController.HasMetNpc(npc1))
        {
            return;
        }

        AddTraitRelatedEffects(npc0, npc1);
        npc0.NpcRelationShipController.SetMetNpc(npc1);
    }

    /// <summary>
    /// Adds the partner effect from npc0 toward npc1 only.
    /// </summary>
    private static void AddLoveReleation(Npc npc0, Npc npc1)
    {
        npc0.NpcRelationShipController.AddSRSpecial(CreateSRSpecial(ID_RSPARTNER_PARTNER), npc1);
    }

    /// <summary>
    /// For every pair of traits held by both NPCs, adds the share-interest and share-trait effects
    /// that the trait flags. For every pair of differing traits in conflict, adds a conflict effect
    /// carrying both trait IDs. Then, for each hated-by-all or liked-by-all trait of npc1, npc0
    /// gets the matching effect, unless npc0 has that trait too and the include-same-trait flag is
    /// off.
    /// </summary>
    private static void AddTraitRelatedEffects(Npc npc0, Npc npc1)
    {
        foreach (NpcTraitInfo npcTraitInfo in npc0.NpcAttributeController.NpcTraitInfos)
        {
            foreach (NpcTraitInfo otherTraitInfo in npc1.NpcAttributeController.NpcTraitInfos)
            {
                if (npcTraitInfo == otherTraitInfo)
                {
                    if (npcTraitInfo.NpcTraitRelationShipInfo.IsShareInteresstInfluence)
                    {
                        // A special SR ID of -1 picks the default item, and an influence of -1
                        // becomes int.MinValue, CreateSRSpecial's default. Example: ID -1 with
                        // influence 15 adds ID_TRAIT_SAME_INTERREST with value 15.
                        int itemID = ((npcTraitInfo.NpcTraitRelationShipInfo.ShareInteresstInfluenceSpecialSRID == -1) ? ID_TRAIT_SAME_INTERREST : npcTraitInfo.NpcTraitRelationShipInfo.ShareInteresstInfluenceSpecialSRID);
                        int rsValue = ((npcTraitInfo.NpcTraitRelationShipInfo.ShareInteresstInfluence == -1) ? int.MinValue : npcTraitInfo.NpcTraitRelationShipInfo.ShareInteresstInfluence);
                        npc0.NpcRelationShipController.AddSRSpecial(CreateSRSpecial(itemID, npcTraitInfo.ID, 0, rsValue), npc1);
                    }

                    if (npcTraitInfo.NpcTraitRelationShipInfo.IsShareTraitInfluence)
                    {
                        int itemID2 = ((npcTraitInfo.NpcTraitRelationShipInfo.ShareTraitInfluenceSpecialSRID == -1) ? ID_TRAIT_SAME_TRAIT : npcTraitInfo.NpcTraitRelationShipInfo.ShareTraitInfluenceSpecialSRID);
                        int rsValue2 = ((npcTraitInfo.NpcTraitRelationShipInfo.ShareTraitInfluence == -1) ? int.MinValue : npcTraitInfo.NpcTraitRelationShipInfo.ShareTraitInfluence);
                        npc0.NpcRelationShipController.AddSRSpecial(CreateSRSpecial(itemID2, npcTraitInfo.ID, 0, rsValue2), npc1);
                    }
                }
                else if (NpcTraitManager.IsNpcTraitInfoInConflictWithRS(npcTraitInfo, otherTraitInfo))
                {
                    // Both trait IDs are stored as the action IDs, so the effect records which
                    // traits clashed.
                    npc0.NpcRelationShipController.AddSRSpecial(CreateSRSpecial(ID_TRAIT_CONFLICT, npcTraitInfo.ID, otherTraitInfo.ID), npc1);
                }
            }
        }

        foreach (NpcTraitInfo otherTraitInfo in npc1.NpcAttributeController.NpcTraitInfos)
        {
            if (otherTraitInfo.NpcTraitRelationShipInfo.IsHatedByAllInfluence)
            {
                NpcTraitInfo sharedTraitInfo = null;
                foreach (NpcTraitInfo ownTraitInfo in npc0.NpcAttributeController.NpcTraitInfos)
                {
                    if (ownTraitInfo == otherTraitInfo)
                    {
                        sharedTraitInfo = otherTraitInfo;
                        break;
                    }
                }

                // sharedTraitInfo is non-null only when npc0 has the same trait.
                if (sharedTraitInfo == null || otherTraitInfo.NpcTraitRelationShipInfo.IsHatedByAllInfluenceIncludeSameTrait)
                {
                    int itemID3 = ((otherTraitInfo.NpcTraitRelationShipInfo.HatedByAllInfluenceSpecialSRID == -1) ? ID_TRAIT_HATED_DEFAULT : otherTraitInfo.NpcTraitRelationShipInfo.HatedByAllInfluenceSpecialSRID);
                    int rsValue3 = ((otherTraitInfo.NpcTraitRelationShipInfo.HatedByAllInfluence == -1) ? int.MinValue : otherTraitInfo.NpcTraitRelationShipInfo.HatedByAllInfluence);
                    npc0.NpcRelationShipController.AddSRSpecial(CreateSRSpecial(itemID3, otherTraitInfo.ID, 0, rsValue3), npc1);
                }
            }

            if (otherTraitInfo.NpcTraitRelationShipInfo.IsLikedByAllInfluence)
            {
                NpcTraitInfo sharedTraitInfoLiked = null;
                foreach (NpcTraitInfo ownTraitInfoLiked in npc0.NpcAttributeController.NpcTraitInfos)
                {
                    if (ownTraitInfoLiked == otherTraitInfo)
                    {
                        sharedTraitInfoLiked = otherTraitInfo;
                        break;
                    }
                }

                if (sharedTraitInfoLiked == null || otherTraitInfo.NpcTraitRelationShipInfo.IsLikedByAllInfluenceIncludeSameTrait)
                {
                    int itemID4 = ((otherTraitInfo.NpcTraitRelationShipInfo.LikedByAllInfluenceSpecialSRID == -1) ? ID_TRAIT_LOVED_DEFAULT : otherTraitInfo.NpcTraitRelationShipInfo.LikedByAllInfluenceSpecialSRID);
                    int rsValue4 = ((otherTraitInfo.NpcTraitRelationShipInfo.LikedByAllInfluence == -1) ? int.MinValue : otherTraitInfo.NpcTraitRelationShipInfo.LikedByAllInfluence);
                    npc0.NpcRelationShipController.AddSRSpecial(CreateSRSpecial(itemID4, otherTraitInfo.ID, 0, rsValue4), npc1);
                }
            }
        }
    }

    /// <summary>
    /// Adds one special effect from npc0 toward npc1.
    /// </summary>
    private static void AddSRSpecialEffect(Npc npc0, Npc npc1, int itemID)
    {
        npc0.NpcRelationShipController.AddSRSpecial(CreateSRSpecial(itemID), npc1);
    }

    /// <summary>
    /// Returns null when the ID is not an ItemSRSpecial in the database. Otherwise it returns a new
    /// effect whose server and client IDs are the item ID, with the two action IDs stored; trait
    /// effects use these to record the causing traits.
    /// </summary>
    private static SRSpecial CreateSRSpecial(int itemID, int actionID0 = 0, int actionID1 = 0, int rsValue = int.MinValue)
    {
        ItemSRSpecial itemSRByID = ItemDataBase.GetItemSRByID<ItemSRSpecial>(itemID);
        if (itemSRByID == null)
        {
            return null;
        }

        SRSpecial sRSpecial = new SRSpecial();
        sRSpecial.Init(itemSRByID, rsValue);
        sRSpecial.IDServer = itemID;
        sRSpecial.IDClient = itemID;
        sRSpecial.ActionID0 = actionID0;
        sRSpecial.ActionID1 = actionID1;
        return sRSpecial;
    }

    /// <summary>
    /// Removes npc0's special effect with this item ID toward npc1.
    /// </summary>
    private static void RemoveSRSpecialEffect(Npc npc0, Npc npc1, int itemID)
    {
        npc0.NpcRelationShipController.RemoveSRSpecial(itemID, npc1);
    }

    /// <summary>
    /// Both NPCs' fight cooldowns must be done. The chance comes from the mid value and the fight
    /// table, and the trait bonus is added only when the base is not 0. Example: a mid value of
    /// -100 gives 0.45 before traits, while -20 gives 0 and can never start a fight.
    /// </summary>
    private static bool TryCreateRSFight(NpcRelationShipInfo n0, NpcRelationShipInfo n1)
    {
        if (!n0.Npc.NpcRelationShipController.NpcRelationShipConversationController.NTTimerFight.IsFinished())
        {
            return false;
        }

        if (!n1.Npc.NpcRelationShipController.NpcRelationShipConversationController.NTTimerFight.IsFinished())
        {
            return false;
        }

        float midValue = GetMidValue(n0, n1);
        float fightProbability = CalculateRangeProbability(midValue, RS_FIGHT_RANGE, RS_FIGHT_PROBABILITY);
        ConversationInfluences conversationInfluences = GetConversationInfluences(n0.Npc, n1.Npc);
        if (fightProbability != 0f)
        {
            fightProbability = Mathf.Clamp01(fightProbability + conversationInfluences.ConversationInsultFightProbabilityValue);
        }

        if (TRandom.GetRandomCheck01(fightProbability))
        {
            // n1's NPC is passed first, and both NPCs get the fight cooldown only when the event
            // was actually created.
            bool isFightCreated = CreateRSFight(n1.Npc, n0.Npc);
            if (isFightCreated)
            {
                ResetTimersAfterStartFight(n1.Npc, n0.Npc);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Prisoner version: it uses the prison tables and leaves creation to AIPrisonManager, and sets
    /// no fight cooldown here.
    /// </summary>
    private static bool TryCreateRSFightPrisoners(NpcRelationShipInfo n0, NpcRelationShipInfo n1)
    {
        if (!n0.Npc.NpcRelationShipController.NpcRelationShipConversationController.NTTimerFight.IsFinished())
        {
            return false;
        }

        if (!n1.Npc.NpcRelationShipController.NpcRelationShipConversationController.NTTimerFight.IsFinished())
        {
            return false;
        }

        float midValue = GetMidValue(n0, n1);
        float fightProbability = CalculateRangeProbability(midValue, RS_FIGHT_RANGE_PRISONER, RS_FIGHT_PROBABILITY_PRISONER);
        ConversationInfluences conversationInfluences = GetConversationInfluences(n0.Npc, n1.Npc);
        if (fightProbability != 0f)
        {
            fightProbability = Mathf.Clamp01(fightProbability + conversationInfluences.ConversationInsultFightProbabilityValue);
        }

        if (TRandom.GetRandomCheck01(fightProbability))
        {
            bool isFightCreated = AIPrisonManager.TryCreateRSPrisonersInmatesFight(n1.Npc, n0.Npc);
            if (isFightCreated)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Both NPCs must be alive and not in breakdown. An event ID of -1 means no fight event was
    /// added, and nothing else happens.
    /// </summary>
    public static bool CreateRSFight(Npc npc0, Npc npc1)
    {
        if (!CheckIfValidForRSFight(npc0))
        {
            return false;
        }

        if (!CheckIfValidForRSFight(npc1))
        {
            return false;
        }

        float timeSeconds = TIME_RS_FIGHT;
        int eventID = AIEventManager.TryAddAIEventRelationShipFightServer(npc0, npc1, timeSeconds);
        if (eventID == -1)
        {
            return false;
        }

        // Each NPC also gets a breakdown event of the same length, with type argument 5, linked to
        // the fight event's ID.
        AIEventManager.TrySpawnAIEventColonistBreakDownServerRS(npc0, 5, timeSeconds, new List<int>
        {
            eventID
        });

        AIEventManager.TrySpawnAIEventColonistBreakDownServerRS(npc1, 5, timeSeconds, new List<int>
        {
            eventID
        });

        return true;
    }

    /// <summary>
    /// Alive and not in breakdown.
    /// </summary>
    public static bool CheckIfValidForRSFight(Npc npc0)
    {
        if (!npc0.NpcStatusController.IsAlive())
        {
            return false;
        }

        if (npc0.NpcStatusController.IsInBreakDown())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adds a log line when a fight event starts, only when either NPC belongs to the main owner;
    /// null or destroyed NPCs are ignored.
    /// </summary>
    public static void NTSetReleationShipFightStartFromEvent(Npc npc0, Npc npc1, long timeStamp)
    {
        if (npc0 == null || StatusController.IsSCDestroyed(npc0.NpcStatusController) || npc1 == null || StatusController.IsSCDestroyed(npc1.NpcStatusController))
        {
            return;
        }

        if (npc0.NTIdentity.OwnerID == NTSettings.MAIN_OWNER_ID || npc1.NTIdentity.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_rsfight_start", new LMColorMsg(npc0.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED), new LMColorMsg(npc1.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED)), withDatesTamp: true, MainManager.Constants.COLOR_LM_RED), npc0);
        }
    }

    /// <summary>
    /// Matching log line, in green, for the end of a fight event, under the same conditions.
    /// </summary>
    public static void NTSetReleationShipFightEndFromEvent(Npc npc0, Npc npc1)
    {
        if (npc0 == null || StatusController.IsSCDestroyed(npc0.NpcStatusController) || npc1 == null || StatusController.IsSCDestroyed(npc1.NpcStatusController))
        {
            return;
        }

        if (npc0.NTIdentity.OwnerID == NTSettings.MAIN_OWNER_ID || npc1.NTIdentity.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_rsfight_end", new LMColorMsg(npc0.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_GREEN), new LMColorMsg(npc1.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_GREEN)), withDatesTamp: true, MainManager.Constants.COLOR_LM_GREEN), npc0);
        }
    }

    /// <summary>
    /// True when at most one NPC of the event is alive.
    /// </summary>
    public static bool CheckAIEventFightFinishedBad(AIEventRelationShip aiEvent)
    {
        List<Npc> npcs = aiEvent.GetNpcs();
        int deadCount = 0;
        foreach (Npc item in npcs)
        {
            if (!item.NpcStatusController.IsAlive())
            {
                deadCount++;
            }
        }

        // Example: two fighters with one dead gives 2 ≤ 1 + 1, so true; none dead gives 2 ≤ 1, so
        // false; an empty list gives 0 ≤ 1, so true.
        return npcs.Count <= deadCount + 1;
    }

    /// <summary>
    /// Refreshes hostile effects and player-colonist meetings first, before the null check on
    /// npcAssigner. Only a player NPC assigned as NEW_MEMBER with an assigner gets the
    /// accepted-as-member effect toward that assigner.
    /// </summary>
    public static void TryMakeReassignNpcRSAction(Npc npc, Npc npcAssigner, AINpcManager.ASSIGN_TYPE assignType, long timeStamp)
    {
        ReassignDimplomacyRelations(npc);
        AddNewColonistAIPlayerReassignment(npc, assignType, timeStamp);
        if (npc == null || npcAssigner == null)
        {
            return;
        }

        if (!npc.NTIdentity.GetAIPlayer().IsPlayer)
        {
            return;
        }

        if (assignType == AINpcManager.ASSIGN_TYPE.NEW_MEMBER)
        {
            NTAddSRExpireSelf(npc, npcAssigner, ID_COLONIST_ACCEPTED_AS_MEMBER, timeStamp);
        }
    }

    /// <summary>
    /// npc gets the good after-captivity effect toward npcAssigner. Then, toward every other member
    /// of aiController, the captive timed effect is removed and the bad after-captivity effect
    /// added.
    /// </summary>
    public static void TryMakeBuyAction(Npc npc, Npc npcAssigner, AIControllerNpcGroup aiController, long timeStamp)
    {
        NTAddSRExpireSelf(npc, npcAssigner, ID_CAPTIVE_AFTER_GOOD, timeStamp);
        foreach (Npc otherNpc in aiController.Npcs)
        {
            if (npc == otherNpc)
            {
                continue;
            }

            NpcRelationShipInfo npcReleationShipInfo = npc.NpcRelationShipController.GetNpcReleationShipInfo(otherNpc);
            RemoveSRExpireSelfByItemID(npc, otherNpc, ID_CAPTIVE, timeStamp);
            NTAddSRExpireSelf(npc, otherNpc, ID_CAPTIVE_AFTER_BAD, timeStamp);
        }
    }

    /// <summary>
    /// Same refresh as TurnNpcGroupHostile, for one NPC against every NPC.
    /// </summary>
    private static void ReassignDimplomacyRelations(Npc npc0)
    {
        foreach (Npc npc in NpcManager.Npcs)
        {
            if (npc0 == npc)
            {
                continue;
            }

            RemoveSRSpecialEffect(npc0, npc, ID_AIPLAYER_HOSTILE);
            RemoveSRSpecialEffect(npc, npc0, ID_AIPLAYER_HOSTILE);
            AIPlayerManager.DIPLOMACY_TYPE diplomacyTypeWIthoutCheck = AIPlayerManager.GetDiplomacyTypeWIthoutCheck(npc0.NTIdentity.GetAIPlayer(), npc.NTIdentity.GetAIPlayer());
            if (diplomacyTypeWIthoutCheck == AIPlayerManager.DIPLOMACY_TYPE.HOSTILE)
            {
                AddSRSpecialEffect(npc0, npc, ID_AIPLAYER_HOSTILE);
                AddSRSpecialEffect(npc, npc0, ID_AIPLAYER_HOSTILE);
            }
        }
    }

    /// <summary>
    /// Only for player NPCs: npc meets every other player NPC in both directions, and same-owner
    /// pairs get the same-player effect in both directions.
    /// </summary>
    private static void AddNewColonistAIPlayerReassignment(Npc npc, AINpcManager.ASSIGN_TYPE assignType, long timeStamp)
    {
        if (!npc.NTIdentity.GetAIPlayer().IsPlayer)
        {
            return;
        }

        foreach (Npc otherNpc in NpcManager.Npcs)
        {
            if (!otherNpc.NTIdentity.GetAIPlayer().IsPlayer)
            {
                continue;
            }

            if (npc == otherNpc)
            {
                continue;
            }

            TryMeetNpc(npc, otherNpc);
            TryMeetNpc(otherNpc, npc);
            if (npc.NTIdentity.OwnerID == otherNpc.NTIdentity.OwnerID)
            {
                AddSRSpecialEffect(npc, otherNpc, ID_AIPLAYER_SAME);
                AddSRSpecialEffect(otherNpc, npc, ID_AIPLAYER_SAME);
            }
        }
    }

    /// <summary>
    /// The medicated effect goes into npc1's record of npc0.
    /// </summary>
    public static void AddRSMedicate(Npc npc0, Npc npc1, long timeStamp)
    {
        if (npc0 == null || npc1 == null)
        {
            return;
        }

        NTAddSRExpireSelf(npc1, npc0, ID_COLONIST_MEDICATED, timeStamp);
    }

    /// <summary>
    /// Nothing is added below the minimum damage or between hostile AI players; otherwise npc1's
    /// record of npc0 gets the hurt-on-purpose effect. Example: 4.9 damage adds nothing, 5 adds it.
    /// </summary>
    public static void AddRSHurt(Npc npc0, Npc npc1, long timeStamp, float damage)
    {
        if (npc0 == null || npc1 == null || damage < RS_DAMAGE_HURT_ADD_MIN)
        {
            return;
        }

        AIPlayerManager.DIPLOMACY_TYPE diplomacyTypeWIthoutCheck = AIPlayerManager.GetDiplomacyTypeWIthoutCheck(npc0.NTIdentity.GetAIPlayer(), npc1.NTIdentity.GetAIPlayer());
        if (diplomacyTypeWIthoutCheck != AIPlayerManager.DIPLOMACY_TYPE.HOSTILE)
        {
            NTAddSRExpireSelf(npc1, npc0, ID_COLONIST_HURT_ON_PURPOSE, timeStamp);
        }
    }

    /// <summary>
    /// Only for double beds, and only slots 0 and 1 are read. An NPC counts only while its current
    /// bed slot is that very slot.
    /// </summary>
    public static bool TryAddRSShareBed(BuildComponentBed buildcomponentBed, long timeStamp)
    {
        if (buildcomponentBed == null)
        {
            return false;
        }

        if (!buildcomponentBed.IsDoubleBed())
        {
            return false;
        }

        Npc referencedNpc = null;
        Npc referencedNpc2 = null;
        for (int i = 0; i < buildcomponentBed.BedSlots.Count; i++)
        {
            // Slots past index 1 are checked but never assigned.
            if (buildcomponentBed.BedSlots[i].ReferencedNpc != null && buildcomponentBed.BedSlots[i].ReferencedNpc.NpcStatusController.BedNpcSlotCurrent != null && buildcomponentBed.BedSlots[i].ReferencedNpc.NpcStatusController.BedNpcSlotCurrent == buildcomponentBed.BedSlots[i])
            {
                if (i == 0)
                {
                    referencedNpc = buildcomponentBed.BedSlots[i].ReferencedNpc;
                }

                if (i == 1)
                {
                    referencedNpc2 = buildcomponentBed.BedSlots[i].ReferencedNpc;
                }
            }
        }

        if (referencedNpc == null || referencedNpc2 == null)
        {
            return false;
        }

        return TryAddRSShareBed(referencedNpc, referencedNpc2, timeStamp);
    }

    /// <summary>
    /// Love partners get nothing. Otherwise both directions first lose any positive or negative
    /// bed-share effect, so a pair holds only the latest one.
    /// </summary>
    private static bool TryAddRSShareBed(Npc npc0, Npc npc1, long timeStamp)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        if (npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsNpcLoveRelationPartner(npc1))
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        float midValue = GetMidValue(npcReleationShipInfo, reverseReleationShipInfo);
        npcReleationShipInfo.RemoveSRByItemID(ID_BED_SHARE_POSITIVE);
        npcReleationShipInfo.RemoveSRByItemID(ID_BED_SHARE_NEGATIVE);
        reverseReleationShipInfo.RemoveSRByItemID(ID_BED_SHARE_POSITIVE);
        reverseReleationShipInfo.RemoveSRByItemID(ID_BED_SHARE_NEGATIVE);
        // A mid value of 0 counts as positive. Example: values 20 and -3 give a mid value of -3,
        // so both NPCs get the negative effect.
        if (midValue < 0f)
        {
            NTAddSRExpireSelf(reverseReleationShipInfo.Npc, npcReleationShipInfo.Npc, ID_BED_SHARE_NEGATIVE, timeStamp);
            NTAddSRExpireSelf(npcReleationShipInfo.Npc, reverseReleationShipInfo.Npc, ID_BED_SHARE_NEGATIVE, timeStamp);
        }
        else
        {
            NTAddSRExpireSelf(reverseReleationShipInfo.Npc, npcReleationShipInfo.Npc, ID_BED_SHARE_POSITIVE, timeStamp);
            NTAddSRExpireSelf(npcReleationShipInfo.Npc, reverseReleationShipInfo.Npc, ID_BED_SHARE_POSITIVE, timeStamp);
        }

        return true;
    }

    /// <summary>
    /// npc1 is the NPC all these effects point at. Living, mobile members of npc0's owner without
    /// the KILLER trait get the killed-member effect. npc0's partner, if any, gets the
    /// killed-partner effect. Returns true whenever both NPCs are non-null.
    /// </summary>
    public static bool TryAddRSKilled(Npc npc0, Npc npc1, long timeStamp)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        List<Npc> allAliveAndNotImmobilizedNpcsOfOwner = NpcManager.GetAllAliveAndNotImmobilizedNpcsOfOwner(npc0.NTIdentity.OwnerID);
        foreach (Npc item in allAliveAndNotImmobilizedNpcsOfOwner)
        {
            if (!item.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.KILLER))
            {
                NTAddSRExpireSelf(item, npc1, ID_COLONIST_KILLED_MEMBER, timeStamp);
            }
        }

        foreach (Npc npc in NpcManager.Npcs)
        {
            if (npc.NpcStatusController.IsDead())
            {
                continue;
            }

            if (npc1 == npc)
            {
                continue;
            }

            // Skips a KILLER NPC only when it and npc1 have different owners and neither is a
            // player NPC. A KILLER who is npc0's love partner is also left out.
            if (npc1.NTIdentity.OwnerID != npc.NTIdentity.OwnerID && !npc1.NTIdentity.GetAIPlayer().IsPlayer && !npc.NTIdentity.GetAIPlayer().IsPlayer)
            {
                continue;
            }

            if (npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.KILLER) && !npc.NpcRelationShipController.NpcRelationShipPartnerController.IsNpcLoveRelationPartner(npc0))
            {
                NTAddSRExpireSelf(npc, npc1, ID_TRAIT_KILLER_KILLED_HUMAN, timeStamp);
            }
        }

        if (npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
        {
            NTAddSRExpireSelf(npc0.NpcRelationShipController.NpcRelationShipPartnerController.NpcRelationShipInfoPartner.Npc, npc1, ID_COLONIST_KILLED_RSPARTNER, timeStamp);
        }

        return true;
    }

    /// <summary>
    /// A KILLED despawn returns false at once. Leaving the map ends the partnership, logs it when
    /// the main owner is involved, and gives the partner mood item 216. No breakup effects are
    /// added in either case, and other despawn types return false.
    /// </summary>
    public static bool TrySetReleationShipLoveOverOnDespawnBoth(Npc npc0, long timeStamp, AINpcManager.DESPAWN_TYPE despawnType)
    {
        if (despawnType == AINpcManager.DESPAWN_TYPE.KILLED)
        {
            return false;
        }

        if (npc0 == null)
        {
            return false;
        }

        if (!npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
        {
            return false;
        }

        Npc npc = npc0.NpcRelationShipController.NpcRelationShipPartnerController.NpcRelationShipInfoPartner.Npc;
        bool result = false;
        if (despawnType == AINpcManager.DESPAWN_TYPE.LEAVED_MAP)
        {
            result = RemoveRelationShipLoveEffects(npc0, npc, timeStamp, -1, npc0.NTIdentity.IsMainOwner() || npc.NTIdentity.IsMainOwner(), isShowTalkImage: false, isAddingBreakUpEffects: false);
            if (result)
            {
                MoodManager.TryADDSMSelf(npc.NpcStatusController, 216, timeStamp);
            }
        }
        else if (despawnType == AINpcManager.DESPAWN_TYPE.SPACE_SHIP)
        {
            // When the partner's SP slot is linked directly, the ending is silent. Otherwise it
            // gets a talk image, a log when the main owner is involved, and mood item 215 for the
            // partner.
            if (npc.NpcStatusController.SPNpcSlot != null && npc.NpcStatusController.SPNpcSlot.IsLinkedDirect)
            {
                result = RemoveRelationShipLoveEffects(npc0, npc, timeStamp, -1, withLogMsg: false, isShowTalkImage: false, isAddingBreakUpEffects: false);
            }
            else
            {
                result = RemoveRelationShipLoveEffects(npc0, npc, timeStamp, -1, npc0.NTIdentity.IsMainOwner() || npc.NTIdentity.IsMainOwner(), isShowTalkImage: true, isAddingBreakUpEffects: false);
                if (result)
                {
                    MoodManager.TryADDSMSelf(npc.NpcStatusController, 215, timeStamp);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Ends the partnership with a talk image and, when the main owner is involved, a log; no
    /// breakup effects or mood items are added.
    /// </summary>
    public static bool TrySetReleationShipLoveOverOnDieBoth(Npc npc0, long timeStamp)
    {
        if (npc0 == null)
        {
            return false;
        }

        if (!npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
        {
            return false;
        }

        Npc npc = npc0.NpcRelationShipController.NpcRelationShipPartnerController.NpcRelationShipInfoPartner.Npc;
        bool result = RemoveRelationShipLoveEffects(npc0, npc, timeStamp, -1, npc0.NTIdentity.IsMainOwner() || npc.NTIdentity.IsMainOwner(), isShowTalkImage: true, isAddingBreakUpEffects: false);
        return result;
    }

    /// <summary>
    /// Needs both records and a mutual partnership, then only requests a breakup AI event;
    /// NTSetRelationShipBreakupFromEvent applies the effects. True means the request was made,
    /// whatever TryAddAIEventRelationShipBreakUpServer did with it.
    /// </summary>
    public static bool NTSetReleationShipBreakUpServer(Npc npc0, Npc npc1)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        if (!npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip() || !npc1.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip() || !npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsNpcLoveRelationPartner(npc1) || !npc1.NpcRelationShipController.NpcRelationShipPartnerController.IsNpcLoveRelationPartner(npc0))
        {
            return false;
        }

        AIEventManager.TryAddAIEventRelationShipBreakUpServer(npc0, npc1);
        return true;
    }

    /// <summary>
    /// Removes the love effects, adds breakup effects and links the event ID. It then draws new
    /// partner ask and quit timers seeded by the event ID, so every peer gets the same values, and
    /// starts the fixed breakup wait.
    /// </summary>
    public static bool NTSetRelationShipBreakupFromEvent(AIEvent aiEvent, Npc npc0, Npc npc1, long timeStamp)
    {
        RemoveRelationShipLoveEffects(npc0, npc1, timeStamp, aiEvent.EventID, withLogMsg: true, isShowTalkImage: true, isAddingBreakUpEffects: true);
        SetRelationShipTimersBySeed(npc0, npc1, timeStamp, aiEvent.EventID);
        SetRelationShipBReakupTimersbySeed(npc0, npc1, timeStamp, aiEvent.EventID);
        return true;
    }

    /// <summary>
    /// Clears partner and married state on both NPCs. Removes the partner and marriage effects in
    /// both directions, and mood items 537 and 540, which the love and marriage paths add.
    /// </summary>
    private static bool RemoveRelationShipLoveEffects(Npc npc0, Npc npc1, long timeStamp, int aiEventID, bool withLogMsg, bool isShowTalkImage, bool isAddingBreakUpEffects)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        npc0.NpcRelationShipController.NpcRelationShipPartnerController.SetLoveReleationShipInfo(null, timeStamp);
        npc1.NpcRelationShipController.NpcRelationShipPartnerController.SetLoveReleationShipInfo(null, timeStamp);
        npc0.NpcRelationShipController.NpcRelationShipPartnerController.SetMarried(isMarried: false, timeStamp);
        npc1.NpcRelationShipController.NpcRelationShipPartnerController.SetMarried(isMarried: false, timeStamp);
        RemoveSRSpecialEffect(npc0, npc1, ID_RSPARTNER_PARTNER);
        RemoveSRSpecialEffect(npc1, npc0, ID_RSPARTNER_PARTNER);
        RemoveSRSpecialEffect(npc0, npc1, ID_RSPARTNER_MARRRIAGE);
        RemoveSRSpecialEffect(npc1, npc0, ID_RSPARTNER_MARRRIAGE);
        MoodManager.TryRemoveSMSelfByItemID(npc0.NpcStatusController, 537);
        MoodManager.TryRemoveSMSelfByItemID(npc1.NpcStatusController, 537);
        MoodManager.TryRemoveSMSelfByItemID(npc0.NpcStatusController, 540);
        MoodManager.TryRemoveSMSelfByItemID(npc1.NpcStatusController, 540);
        // The breakup effects and mood item 214 are added only for a real breakup, not for death
        // or despawn.
        if (isAddingBreakUpEffects)
        {
            NTAddSRExpireSelf(npc0, npc1, ID_RSPARTNER_BREAKUP, timeStamp);
            NTAddSRExpireSelf(npc1, npc0, ID_RSPARTNER_BREAKUP, timeStamp);
            MoodManager.TryADDSMSelf(npc0.NpcStatusController, 214, timeStamp);
            MoodManager.TryADDSMSelf(npc1.NpcStatusController, 214, timeStamp);
        }

        AIPrisonManager.TryMakeBreakUpAction(npc0, npc1);
        NpcExpectationManager.ReCheckNpcExpectationsOwnRoom(npc0, timeStamp);
        NpcExpectationManager.ReCheckNpcExpectationsOwnRoom(npc1, timeStamp);
        if (isShowTalkImage)
        {
            npc0.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.RELATIONSHIP_END, UIIconNpcNamePanelScript.RS_COLOR_TYPE.RELATIONSHIP_END);
            npc1.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.RELATIONSHIP_END, UIIconNpcNamePanelScript.RS_COLOR_TYPE.RELATIONSHIP_END);
        }

        // Events linked earlier to either NPC are removed before the new aiEventID (-1 when there
        // is no event) is linked to both.
        RemoveRelationShipEventsByID(npc0, npc1, timeStamp);
        SetReleationShipsEventIDs(npc0, npc1, aiEventID);
        if (withLogMsg)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_rspartner_end", new LMColorMsg(npc0.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED), new LMColorMsg(npc1.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED)), withDatesTamp: true, MainManager.Constants.COLOR_LM_RED), npc0);
        }

        return true;
    }

    /// <summary>
    /// Needs records in both directions and that each NPC is the other's partner; isJVF does not
    /// skip these checks. Unless isJVF is set, both breakup-wait timers must be done, the breakup
    /// chance must be above 0, and the mid value must be at most 0. Example: values 5 and -2 give a
    /// mid value of -2, which passes.
    /// </summary>
    public static bool IsReleationShipBreakUpAllowed(Npc npc0, Npc npc1, bool isJVF)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        if (!npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip() || npc0.NpcRelationShipController.NpcRelationShipPartnerController.NpcRelationShipInfoPartner.Npc != npc1)
        {
            return false;
        }

        if (!npc1.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip() || npc1.NpcRelationShipController.NpcRelationShipPartnerController.NpcRelationShipInfoPartner.Npc != npc0)
        {
            return false;
        }

        if (!isJVF && !npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.IsFinished() || !isJVF && !npc1.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.IsFinished())
        {
            return false;
        }

        float relationShipBreakUpFinalProbability = GetRelationShipBreakUpFinalProbability(npcReleationShipInfo, reverseReleationShipInfo, NTTimeManager.NTTimeGame);
        if (!isJVF && relationShipBreakUpFinalProbability <= 0f)
        {
            return false;
        }

        if (!isJVF && GetMidValue(npcReleationShipInfo, reverseReleationShipInfo) > RS_BREAKUP_MINVALUE_REQUEST)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The table value at the mid value, clamped. Example: a mid value of -50 or less gives 0.75.
    /// </summary>
    private static float GetRelationShipBreakUpFinalProbability(NpcRelationShipInfo n0, NpcRelationShipInfo n1, long timeStamp)
    {
        float relationShipBreakUpProbabilityRS = GetRelationShipBreakUpProbabilityRS(n0, n1);
        return Mathf.Clamp01(relationShipBreakUpProbabilityRS);
    }

    private static float GetRelationShipBreakUpProbabilityRS(NpcRelationShipInfo n0, NpcRelationShipInfo n1)
    {
        float midValue = GetMidValue(n0, n1);
        float probability = CalculateRangeProbability(midValue, RS_BREAKUP_RANGE, RS_BREAKUP_PROBABILITY);
        return probability;
    }

    /// <summary>
    /// Returns 0 when either record is missing.
    /// </summary>
    public static float GetRelationShipBreakUpChance(Npc npc0, Npc npc1)
    {
        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return 0f;
        }

        return GetRelationShipBreakUpFinalProbability(npcReleationShipInfo, reverseReleationShipInfo, NTTimeManager.NTTimeGame);
    }

    /// <summary>
    /// Strictly below 10, so a mid value of exactly 10 is refused. Missing records give a mid value
    /// of 0, which passes.
    /// </summary>
    public static bool IsReleationShipBreakUpPlayerCommandInRequestRange(Npc npc0, Npc npc1)
    {
        return GetMidValue(npc0, npc1) < RS_BREAKUP_MINVALUE_REQUEST_PC;
    }

    /// <summary>
    /// Reads only npc0's quit timer for player commands.
    /// </summary>
    public static bool IsReleationShipBreakUpPlayerCommandValid(Npc npc0, Npc npc1)
    {
        return npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipQuitPlayerCommand.IsFinished();
    }

    public static float GetReleationShipBreakUpPlayerCommandTime(Npc npc0, Npc npc1)
    {
        return npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipQuitPlayerCommand.GetTimeLeftFloat();
    }

    /// <summary>
    /// Needs a mutual partnership in which neither NPC is married, then requests a marriage AI
    /// event; NTSetRelationShipMarriageFromEvent applies the effects.
    /// </summary>
    public static bool NTSetReleationShipMarriageServer(Npc npc0, Npc npc1)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        if (!npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip() || !npc1.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip() || !npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsNpcLoveRelationPartner(npc1) || !npc1.NpcRelationShipController.NpcRelationShipPartnerController.IsNpcLoveRelationPartner(npc0) || npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsMarried() || npc1.NpcRelationShipController.NpcRelationShipPartnerController.IsMarried())
        {
            return false;
        }

        AIEventManager.TryAddAIEventRelationShipMarriageServer(npc0, npc1);
        return true;
    }

    /// <summary>
    /// Applies the marriage effects with a log message and talk image, linked to the event's ID.
    /// </summary>
    public static bool NTSetRelationShipMarriageFromEvent(AIEvent aiEvent, Npc npc0, Npc npc1, long timeStamp)
    {
        AddAllReleationShipMarriageEffects(npc0, npc1, timeStamp, aiEvent.EventID, withLogMsg: true, isShowTalkImage: true);
        return true;
    }

    /// <summary>
    /// Marks both NPCs married, adds the marriage effect in both directions and mood item 540, and
    /// informs AIPrisonManager and the room expectations. It then swaps linked events as the love
    /// path does.
    /// </summary>
    private static bool AddAllReleationShipMarriageEffects(Npc npc0, Npc npc1, long timeStamp, int aiEventID, bool withLogMsg, bool isShowTalkImage)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        npc0.NpcRelationShipController.NpcRelationShipPartnerController.SetMarried(isMarried: true, timeStamp);
        npc1.NpcRelationShipController.NpcRelationShipPartnerController.SetMarried(isMarried: true, timeStamp);
        AddSRSpecialEffect(npc0, npc1, ID_RSPARTNER_MARRRIAGE);
        AddSRSpecialEffect(npc1, npc0, ID_RSPARTNER_MARRRIAGE);
        MoodManager.TryADDSMSelf(npc0.NpcStatusController, 540, timeStamp);
        MoodManager.TryADDSMSelf(npc1.NpcStatusController, 540, timeStamp);
        AIPrisonManager.TryMakeMarriageAction(npc0, npc1, timeStamp);
        NpcExpectationManager.ReCheckNpcExpectationsOwnRoom(npc0, timeStamp);
        NpcExpectationManager.ReCheckNpcExpectationsOwnRoom(npc1, timeStamp);
        if (isShowTalkImage)
        {
            npc0.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.RELATIONSHIP_MARRIAGE, UIIconNpcNamePanelScript.RS_COLOR_TYPE.RELATIONSHIP_MARRIAGE);
            npc1.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.RELATIONSHIP_MARRIAGE, UIIconNpcNamePanelScript.RS_COLOR_TYPE.RELATIONSHIP_MARRIAGE);
        }

        RemoveRelationShipEventsByID(npc0, npc1, timeStamp);
        SetReleationShipsEventIDs(npc0, npc1, aiEventID);
        if (withLogMsg)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_rspartner_marriage", new LMColorMsg(npc0.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_GREEN), new LMColorMsg(npc1.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_GREEN)), withDatesTamp: true, MainManager.Constants.COLOR_LM_GREEN), npc0);
        }

        return false;
    }

    /// <summary>
    /// Uses the same partner and breakup-wait checks as the breakup case. Unless isJVF is set, the
    /// marriage chance must be above 0 and the mid value at least 60. Being already married is not
    /// checked here; the request scan checks the partner's married state, and
    /// NTSetReleationShipMarriageServer refuses married pairs.
    /// </summary>
    public static bool IsReleationShipMarriageAllowed(Npc npc0, Npc npc1, bool isJVF)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        if (!npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip() || npc0.NpcRelationShipController.NpcRelationShipPartnerController.NpcRelationShipInfoPartner.Npc != npc1)
        {
            return false;
        }

        if (!npc1.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip() || npc1.NpcRelationShipController.NpcRelationShipPartnerController.NpcRelationShipInfoPartner.Npc != npc0)
        {
            return false;
        }

        if (!isJVF && !npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.IsFinished() || !isJVF && !npc1.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.IsFinished())
        {
            return false;
        }

        float relationShipMarriageFinalProbability = GetRelationShipMarriageFinalProbability(npcReleationShipInfo, reverseReleationShipInfo, NTTimeManager.NTTimeGame);
        if (!isJVF && relationShipMarriageFinalProbability <= 0f)
        {
            return false;
        }

        if (!isJVF && GetMidValue(npcReleationShipInfo, reverseReleationShipInfo) < RS_MARRIAGE_MINVALUE_REQUEST)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Example: a mid value of 30 or less gives 0, and 100 or more gives 0.99.
    /// </summary>
    private static float GetRelationShipMarriageFinalProbability(NpcRelationShipInfo n0, NpcRelationShipInfo n1, long timeStamp)
    {
        float relationShipMarriageProbabilityRS = GetRelationShipMarriageProbabilityRS(n0, n1);
        return Mathf.Clamp01(relationShipMarriageProbabilityRS);
    }

    private static float GetRelationShipMarriageProbabilityRS(NpcRelationShipInfo n0, NpcRelationShipInfo n1)
    {
        float midValue = GetMidValue(n0, n1);
        float probability = CalculateRangeProbability(midValue, RS_MARRIAGE_RANGE, RS_MARRIAGE_PROBABILITY);
        return probability;
    }

    public static float GetRelationShipMarriageChance(Npc npc0, Npc npc1)
    {
        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return 0f;
        }

        return GetRelationShipMarriageFinalProbability(npcReleationShipInfo, reverseReleationShipInfo, NTTimeManager.NTTimeGame);
    }

    /// <summary>
    /// True if either NPC is married to anyone.
    /// </summary>
    public static bool IsInRelationShipMarriage(Npc npc0, Npc npc1)
    {
        return npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsMarried() || npc1.NpcRelationShipController.NpcRelationShipPartnerController.IsMarried();
    }

    /// <summary>
    /// Strictly above 55; missing records count as 0 and fail.
    /// </summary>
    public static bool IsReleationShipMarriagePlayerCommandInRequestRange(Npc npc0, Npc npc1)
    {
        return GetMidValue(npc0, npc1) > RS_MARRIAGE_MINVALUE_REQUEST_PC;
    }

    /// <summary>
    /// Marriage and partner player commands share npc0's ask timer for player commands.
    /// </summary>
    public static bool IsReleationShipMarriagePlayerCommandValid(Npc npc0, Npc npc1)
    {
        return npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAskPlayerCommand.IsFinished();
    }

    public static float GetReleationShipMarriagePlayerCommandTime(Npc npc0, Npc npc1)
    {
        return npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAskPlayerCommand.GetTimeLeftFloat();
    }

    /// <summary>
    /// Refused when either NPC already has a partner. Otherwise it requests a partner AI event,
    /// whose handler NTSetReleationShipPartnerFromEvent applies the effects.
    /// </summary>
    public static bool NTSetReleationShipPartnerServer(Npc npc0, Npc npc1)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null || npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip() || npc1.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
        {
            return false;
        }

        AIEventManager.TryAddAIEventRelationShipPartnerServer(npc0, npc1);
        return true;
    }

    /// <summary>
    /// Applies the love effects, logging only when the event involves the main player. The next ask
    /// timers are then drawn from the marriage ranges, seeded by the event ID.
    /// </summary>
    public static bool NTSetReleationShipPartnerFromEvent(AIEvent aiEvent, Npc npc0, Npc npc1, long timeStamp)
    {
        AddAllReleationShipLoveEffects(npc0, npc1, timeStamp, aiEvent.EventID, aiEvent.IsAffectedByMainPlayer(), isShowTalkImage: true);
        SetRelationShipTimersBySeed(npc0, npc1, timeStamp, aiEvent.EventID, NTS_RS_TYPE.MARRIAGE);
        return true;
    }

    /// <summary>
    /// Sets each NPC's partner record to its own record of the other, adds the partner effect in
    /// both directions and mood item 537, and informs AIPrisonManager and the room expectations. It
    /// does not check whether either NPC already has a partner.
    /// </summary>
    private static bool AddAllReleationShipLoveEffects(Npc npc0, Npc npc1, long timeStamp, int aiEventID, bool withLogMsg, bool isShowTalkImage)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        npc0.NpcRelationShipController.NpcRelationShipPartnerController.SetLoveReleationShipInfo(npcReleationShipInfo, timeStamp);
        npc1.NpcRelationShipController.NpcRelationShipPartnerController.SetLoveReleationShipInfo(reverseReleationShipInfo, timeStamp);
        AddSRSpecialEffect(npc0, npc1, ID_RSPARTNER_PARTNER);
        AddSRSpecialEffect(npc1, npc0, ID_RSPARTNER_PARTNER);
        MoodManager.TryADDSMSelf(npc0.NpcStatusController, 537, timeStamp);
        MoodManager.TryADDSMSelf(npc1.NpcStatusController, 537, timeStamp);
        AIPrisonManager.TryMakeLoveAction(npc0, npc1, timeStamp);
        NpcExpectationManager.ReCheckNpcExpectationsOwnRoom(npc0, timeStamp);
        NpcExpectationManager.ReCheckNpcExpectationsOwnRoom(npc1, timeStamp);
        if (isShowTalkImage)
        {
            npc0.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.RELATIONSHIP_START, UIIconNpcNamePanelScript.RS_COLOR_TYPE.RELATIONSHIP_START);
            npc1.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.RELATIONSHIP_START, UIIconNpcNamePanelScript.RS_COLOR_TYPE.RELATIONSHIP_START);
        }

        RemoveRelationShipEventsByID(npc0, npc1, timeStamp);
        SetReleationShipsEventIDs(npc0, npc1, aiEventID);
        if (withLogMsg)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_rspartner_partner", new LMColorMsg(npc0.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_GREEN), new LMColorMsg(npc1.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_GREEN)), withDatesTamp: true, MainManager.Constants.COLOR_LM_GREEN), npc0);
        }

        return false;
    }

    /// <summary>
    /// The pair must have the same owner, both be player NPCs, or be a valid prisoner pairing.
    /// Genders must differ and the age rules must pass, even with isJVF. Unless isJVF is set, the
    /// breakup waits must be done, the combined chance above 0 and the mid value at least 40.
    /// Example: a mid value of 40 with a 25-year gap gives a nonzero table chance times 0.3.
    /// </summary>
    public static bool IsReleationShipPartnerAllowed(Npc npc0, Npc npc1, bool isJVF)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        bool isSameOwner = npc0.NTIdentity.OwnerID == npc1.NTIdentity.OwnerID;
        bool isBothPlayer = npc0.NTIdentity.GetAIPlayer().IsPlayer && npc1.NTIdentity.GetAIPlayer().IsPlayer;
        bool isPrisonerInteraction = IsAsPrisonerInteractionValid(npc0, npc1);
        if (!isBothPlayer && !isSameOwner && !isPrisonerInteraction)
        {
            return false;
        }

        if (npc0.CreatureControlInfo.Gender == npc1.CreatureControlInfo.Gender)
        {
            return false;
        }

        if (!CheckAgeDifferenceValid(npc0, npc1, NTTimeManager.NTTimeGame))
        {
            return false;
        }

        if (!isJVF && !npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.IsFinished() || !isJVF && !npc1.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.IsFinished())
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        float relationShipPartnerFinalProbability = GetRelationShipPartnerFinalProbability(npcReleationShipInfo, reverseReleationShipInfo, NTTimeManager.NTTimeGame);
        if (!isJVF && relationShipPartnerFinalProbability <= 0f)
        {
            return false;
        }

        if (!isJVF && GetMidValue(npcReleationShipInfo, reverseReleationShipInfo) < RS_PARTNER_MINVALUE_REQUEST)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when both NPCs are imprisoned, or when one is a player NPC and the other is imprisoned.
    /// </summary>
    private static bool IsAsPrisonerInteractionValid(Npc npc0, Npc npc1)
    {
        if (npc0.NpcPrisonerController.IsNpcImprisoned() && npc1.NpcPrisonerController.IsNpcImprisoned())
        {
            return true;
        }

        if (npc0.NTIdentity.GetAIPlayer().IsPlayer && npc1.NpcPrisonerController.IsNpcImprisoned())
        {
            return true;
        }

        return npc1.NTIdentity.GetAIPlayer().IsPlayer && npc0.NpcPrisonerController.IsNpcImprisoned();
    }

    /// <summary>
    /// Multiplies the table chance by the age factor. Example: a mid value of 100 gives 0.99, and a
    /// 15-year gap gives 0.7, so 0.693.
    /// </summary>
    private static float GetRelationShipPartnerFinalProbability(NpcRelationShipInfo n0, NpcRelationShipInfo n1, long timeStamp)
    {
        float relationShipPartnerProbabilityRS = GetRelationShipPartnerProbabilityRS(n0, n1);
        float relationShipPartnerProbabilityAge = GetRelationShipPartnerProbabilityAge(n1.Npc, n0.Npc, timeStamp);
        return Mathf.Clamp01(relationShipPartnerProbabilityRS * relationShipPartnerProbabilityAge);
    }

    private static float GetRelationShipPartnerProbabilityRS(NpcRelationShipInfo n0, NpcRelationShipInfo n1)
    {
        float midValue = GetMidValue(n0, n1);
        float probability = CalculateRangeProbability(midValue, RS_PARTNER_RANGE, RS_PARTNER_PROBABILITY);
        return probability;
    }

    public static float GetRelationShipPartnerChance(Npc npc0, Npc npc1)
    {
        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return 0f;
        }

        return GetRelationShipPartnerFinalProbability(npcReleationShipInfo, reverseReleationShipInfo, NTTimeManager.NTTimeGame);
    }

    /// <summary>
    /// True if either NPC has any partner, not necessarily the other one.
    /// </summary>
    public static bool IsInRelationShipPartner(Npc npc0, Npc npc1)
    {
        return npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip() || npc1.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip();
    }

    public static bool IsReleationShipPartnerPlayerCommandInRequestRange(Npc npc0, Npc npc1)
    {
        return GetMidValue(npc0, npc1) > RS_PARTNER_MINVALUE_REQUEST_PC;
    }

    public static bool IsReleationShipPartnerPlayerCommandValid(Npc npc0, Npc npc1)
    {
        return npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAskPlayerCommand.IsFinished();
    }

    public static float GetReleationShipPartnerPlayerCommandTime(Npc npc0, Npc npc1)
    {
        return npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAskPlayerCommand.GetTimeLeftFloat();
    }

    /// <summary>
    /// Seeds TRandom so the server and every client draw identical durations, then restores the
    /// previous random state. The order of the draws is part of that agreement: the player-command
    /// time, then npc0's, then npc1's, then the same three for quitting. Both NPCs share the
    /// player-command times.
    /// </summary>
    private static bool SetRelationShipTimersBySeed(Npc npc0, Npc npc1, long timeStamp, int seed, NTS_RS_TYPE type = NTS_RS_TYPE.PARTNER)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        TRandom.InitState(seed);
        long askTimePlayerCommand = 1000L;
        long askTime0 = 1000L;
        long askTime1 = 1000L;
        // PARTNER and MARRIAGE choose their ask ranges. Any other type, such as BREAKUP, leaves
        // the ask timers at 1000.
        if (type == NTS_RS_TYPE.PARTNER)
        {
            askTimePlayerCommand = (long)(TRandom.Range(RS_PARTNER_TIMER_ASK_PC) * 1000f);
            askTime0 = (long)(TRandom.Range(RS_PARTNER_TIMER_ASK) * 1000f);
            askTime1 = (long)(TRandom.Range(RS_PARTNER_TIMER_ASK) * 1000f);
        }
        else if (type == NTS_RS_TYPE.MARRIAGE)
        {
            askTimePlayerCommand = (long)(TRandom.Range(RS_MARRIAGE_TIMER_ASK_PC) * 1000f);
            askTime0 = (long)(TRandom.Range(RS_MARRIAGE_TIMER_ASK) * 1000f);
            askTime1 = (long)(TRandom.Range(RS_MARRIAGE_TIMER_ASK) * 1000f);
        }

        npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAskPlayerCommand.ReInit(timeStamp, askTimePlayerCommand);
        npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAsk.ReInit(timeStamp, askTime0);
        npc1.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAskPlayerCommand.ReInit(timeStamp, askTimePlayerCommand);
        npc1.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAsk.ReInit(timeStamp, askTime1);
        // The quit timers are always redrawn from the breakup ranges, whatever the type.
        long quitTimePlayerCommand = (long)(TRandom.Range(RS_BREAKUP_TIMER_ASK_PC) * 1000f);
        long quitTime0 = (long)(TRandom.Range(RS_BREAKUP_TIMER_ASK) * 1000f);
        long quitTime1 = (long)(TRandom.Range(RS_BREAKUP_TIMER_ASK) * 1000f);
        npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipQuitPlayerCommand.ReInit(timeStamp, quitTimePlayerCommand);
        npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipQuit.ReInit(timeStamp, quitTime0);
        npc1.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipQuitPlayerCommand.ReInit(timeStamp, quitTimePlayerCommand);
        npc1.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipQuit.ReInit(timeStamp, quitTime1);
        TRandom.RestoreState();
        return true;
    }

    /// <summary>
    /// The wait is the fixed RS_BREAKUP_WAIT_TIME × 1000 on both NPCs; nothing is drawn between the
    /// seeding and the restore.
    /// </summary>
    private static bool SetRelationShipBReakupTimersbySeed(Npc npc0, Npc npc1, long timeStamp, int seed)
    {
        TRandom.InitState(seed);
        long waitTime = (long)(RS_BREAKUP_WAIT_TIME * 1000f);
        npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.ReInit(timeStamp, waitTime);
        npc1.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.ReInit(timeStamp, waitTime);
        TRandom.RestoreState();
        return true;
    }

    /// <summary>
    /// Returns 0 when either record is missing.
    /// </summary>
    private static float GetMidValue(Npc npc0, Npc npc1)
    {
        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return 0f;
        }

        return GetMidValue(npcReleationShipInfo, reverseReleationShipInfo);
    }

    /// <summary>
    /// The mid value is the lower of the two directions' values, so a pair counts only as friendly
    /// as its less friendly side. Example: 30 and -10 give -10.
    /// </summary>
    private static float GetMidValue(NpcRelationShipInfo n0, NpcRelationShipInfo n1)
    {
        float value = n0.GetValue();
        float value2 = n1.GetValue();
        float result = Mathf.Min(value, value2);
        return result;
    }

    /// <summary>
    /// Removes, instantly, whatever AI event each NPC has linked.
    /// </summary>
    private static void RemoveRelationShipEventsByID(Npc npc0, Npc npc1, long timeStamp)
    {
        AIEventManager.NT_TryAIEventRemoveInstant(npc0.NpcRelationShipController.NpcRelationShipPartnerController.LinkedAIEventID, AIEvent.REMOVE_REASON.NULL, timeStamp);
        AIEventManager.NT_TryAIEventRemoveInstant(npc1.NpcRelationShipController.NpcRelationShipPartnerController.LinkedAIEventID, AIEvent.REMOVE_REASON.NULL, timeStamp);
    }

    private static void SetReleationShipsEventIDs(Npc npc0, Npc npc1, int aiEventID)
    {
        npc0.NpcRelationShipController.NpcRelationShipPartnerController.LinkedAIEventID = aiEventID;
        npc1.NpcRelationShipController.NpcRelationShipPartnerController.LinkedAIEventID = aiEventID;
    }

    /// <summary>
    /// True while the breakup wait of that NPC is running.
    /// </summary>
    public static bool IsNpcInBreakUp(Npc npc0)
    {
        return !npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.IsFinished();
    }

    public static float GetNpcInBreakUpTime(Npc npc0)
    {
        return npc0.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.GetTimeLeftFloat();
    }

    /// <summary>
    /// Each tick advances both timers of every pending interaction. Entries whose finish timer is
    /// done are gathered and removed after the loop, because removing inside the foreach would
    /// break the dictionary's enumeration; both NPCs' jobs are finished as well.
    /// </summary>
    private static void UpdateAIInteractionsReleationShipServer()
    {
        aiInteractionsReleationShipsToExecute.Clear();
        foreach (KeyValuePair<int, AIInteractionRelationShip> interactionPair in AIInteractionRelationShips)
        {
            AIInteractionRelationShip value = interactionPair.Value;
            value.NTTimerAction.Update();
            value.NTTimerFinish.Update();
            // The acceptance roll runs only once, when the action timer first finishes;
            // IsActionTriggered blocks repeats. A rejection calls SetMax on the finish timer.
            if (!value.IsActionTriggered && value.NTTimerAction.IsFinished())
            {
                if (value.Type == NTS_RS_TYPE.PARTNER)
                {
                    bool isAccepted = TryCaluclateRelationShipPartnerRequest(value.Npc0, value.Npc1, NTTimeManager.NTTimeGame);
                    value.IsActionTriggered = true;
                    if (!isAccepted)
                    {
                        value.NTTimerFinish.SetMax();
                    }
                }
                else if (value.Type == NTS_RS_TYPE.MARRIAGE)
                {
                    bool isAccepted = TryCaluclateRelationShipMarriageRequest(value.Npc0, value.Npc1, NTTimeManager.NTTimeGame);
                    value.IsActionTriggered = true;
                    if (!isAccepted)
                    {
                        value.NTTimerFinish.SetMax();
                    }
                }
                else if (value.Type == NTS_RS_TYPE.BREAKUP)
                {
                    bool isAccepted = TryCaluclateRelationShipBreakUpRequest(value.Npc0, value.Npc1, NTTimeManager.NTTimeGame);
                    value.IsActionTriggered = true;
                    if (!isAccepted)
                    {
                        value.NTTimerFinish.SetMax();
                    }
                }
            }

            if (value.NTTimerFinish.IsFinished())
            {
                aiInteractionsReleationShipsToExecute.Add(value);
            }
        }

        foreach (AIInteractionRelationShip item in aiInteractionsReleationShipsToExecute)
        {
            NpcJobManager.FinishJobServer(item.Npc0, JobBase.JOB_FINISHREASON_FINISHED);
            NpcJobManager.FinishJobServer(item.Npc1, JobBase.JOB_FINISHREASON_FINISHED);
            AIInteractionRelationShips.Remove(item.ID);
        }
    }

    /// <summary>
    /// Runs once per relationship cooldown, and only for player or imprisoned NPCs. The first pass
    /// sends breakup interact jobs for partnered NPCs, the second sends partner or marriage jobs.
    /// In both, the again timer is rearmed as soon as both ask timers are done, before any other
    /// check, so an NPC that fails a later check still waits 60–120 (× 1000) before retrying.
    /// </summary>
    private static void UpdateAIInteractionsReleationShipRequestsServer()
    {
        ntTimerCheckRelationShips.Update();
        if (!ntTimerCheckRelationShips.CheckWithReset())
        {
            return;
        }

        float rangeSqr = RS_ALL_REQUEST_RANGE * RS_ALL_REQUEST_RANGE;
        foreach (Npc npc in NpcManager.Npcs)
        {
            if (!npc.NTIdentity.GetAIPlayer().IsPlayer && !npc.NpcPrisonerController.IsNpcImprisoned())
            {
                continue;
            }

            if (!npc.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipQuit.IsFinished())
            {
                continue;
            }

            if (!npc.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipQuitAgain.IsFinished())
            {
                continue;
            }

            // A breakup request also needs the partner within request range and
            // IsReleationShipBreakUpAllowed to pass; an invalid job select info sends nothing.
            npc.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipQuitAgain.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(RS_BREAKUP_TIMER_ASK_AGAIN) * 1000f));
            if (!npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
            {
                continue;
            }

            if (!IsJobAskRelationShipValid(npc))
            {
                continue;
            }

            NpcRelationShipInfo npcRelationShipInfo = npc.NpcRelationShipController.NpcRelationShipPartnerController.NpcRelationShipInfoPartner;
            if (!IsReleationShipBreakUpAllowed(npc, npcRelationShipInfo.Npc, isJVF: false))
            {
                continue;
            }

            if (Vector3.SqrMagnitude(npc.transform.position - npcRelationShipInfo.Npc.transform.position) > rangeSqr)
            {
                continue;
            }

            JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoRelationShipBreakUp(npc, npcRelationShipInfo.Npc.NpcStatusController);
            if (!jobSelectInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobInteractInit((NTS_CreatureJobInteractInit)jobSelectInfo.NTS);
            }
        }

        foreach (Npc npc in NpcManager.Npcs)
        {
            if (!npc.NTIdentity.GetAIPlayer().IsPlayer && !npc.NpcPrisonerController.IsNpcImprisoned())
            {
                continue;
            }

            if (!npc.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAsk.IsFinished())
            {
                continue;
            }

            if (!npc.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAskAgain.IsFinished())
            {
                continue;
            }

            npc.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAskAgain.ReInit(NTTimeManager.NTTimeGame, (long)(TRandom.Range(RS_PARTNER_TIMER_ASK_AGAIN) * 1000f));
            if (!IsJobAskRelationShipValid(npc))
            {
                continue;
            }

            if (npc.NpcInteractController.IsLocked())
            {
                continue;
            }

            // A partnered NPC only asks for marriage, and only when its partner is unmarried, free
            // for an interact job and in range.
            if (npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
            {
                NpcRelationShipInfo partnerInfo = npc.NpcRelationShipController.NpcRelationShipPartnerController.NpcRelationShipInfoPartner;
                if (!IsReleationShipMarriageAllowed(npc, partnerInfo.Npc, isJVF: false))
                {
                    continue;
                }

                if (partnerInfo.Npc.NpcRelationShipController.NpcRelationShipPartnerController.IsMarried())
                {
                    continue;
                }

                if (!IsJobAskRelationShipValid(partnerInfo.Npc))
                {
                    continue;
                }

                if (Vector3.SqrMagnitude(npc.transform.position - partnerInfo.Npc.transform.position) > rangeSqr)
                {
                    continue;
                }

                JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoRelationShipMarriage(npc, partnerInfo.Npc.NpcStatusController);
                if (!jobSelectInfo.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobInteractInit((NTS_CreatureJobInteractInit)jobSelectInfo.NTS);
                }

                continue;
            }

            // Candidates come sorted by ascending value of npc's records. Every candidate that
            // passes all the checks gets its own partner job request in this pass.
            npcRelationShipInfosSorted = GetNpcWithHighestValue(npc);
            foreach (NpcRelationShipInfo item in npcRelationShipInfosSorted)
            {
                if (!IsReleationShipPartnerAllowed(npc, item.Npc, isJVF: false))
                {
                    continue;
                }

                if (item.Npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
                {
                    continue;
                }

                if (!IsJobAskRelationShipValid(item.Npc))
                {
                    continue;
                }

                if (Vector3.SqrMagnitude(npc.transform.position - item.Npc.transform.position) > rangeSqr)
                {
                    continue;
                }

                JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoRelationShipPartner(npc, item.Npc.NpcStatusController);
                if (!jobSelectInfo.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobInteractInit((NTS_CreatureJobInteractInit)jobSelectInfo.NTS);
                }
            }
        }
    }

    /// <summary>
    /// Dead, fighting, medicating, consuming or already interacting NPCs can neither ask nor be
    /// asked.
    /// </summary>
    private static bool IsJobAskRelationShipValid(Npc npc)
    {
        if (!npc.NpcStatusController.IsAlive())
        {
            return false;
        }

        if (npc.CreatureCombatController.IsInCombatState)
        {
            return false;
        }

        if (npc.NpcJobController.CurrentJob is NpcJobMedicate)
        {
            return false;
        }

        if (npc.NpcJobController.CurrentJob is CreatureJobConsume)
        {
            return false;
        }

        if (npc.NpcJobController.CurrentJob is CreatureJobInteract)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fills and returns the shared npcRelationShipInfosSorted with all of npc0's records, sorted
    /// ascending by GetValue, so the lowest value comes first. The caller assigns the result back
    /// to the same field.
    /// </summary>
    private static List<NpcRelationShipInfo> GetNpcWithHighestValue(Npc npc0)
    {
        npcRelationShipInfosSorted.Clear();
        foreach (KeyValuePair<Npc, NpcRelationShipInfo> npcRelationShipInfo in npc0.NpcRelationShipController.NpcRelationShipInfos)
        {
            npcRelationShipInfosSorted.Add(npcRelationShipInfo.Value);
        }

        npcRelationShipInfosSorted.Sort((NpcRelationShipInfo x, NpcRelationShipInfo y) => x.GetValue().CompareTo(y.GetValue()));
        return npcRelationShipInfosSorted;
    }

    /// <summary>
    /// Rolls the combined partner chance. Success requests the partner event and returns true;
    /// failure broadcasts a rejection and returns false. Missing records return false without a
    /// rejection.
    /// </summary>
    private static bool TryCaluclateRelationShipPartnerRequest(Npc npc0, Npc npc1, long timeStamp)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        float relationShipPartnerFinalProbability = GetRelationShipPartnerFinalProbability(npcReleationShipInfo, reverseReleationShipInfo, timeStamp);
        bool randomCheck = TRandom.GetRandomCheck01(relationShipPartnerFinalProbability);
        if (randomCheck)
        {
            NTSetReleationShipPartnerServer(npc0, npc1);
            return true;
        }

        NTAIRSManagerNpcRelationShipPartnerServer(npc0, npc1, NTS_RS_TYPE.PARTNER);
        return false;
    }

    /// <summary>
    /// Same as the partner request, with the marriage chance and the marriage event.
    /// </summary>
    private static bool TryCaluclateRelationShipMarriageRequest(Npc npc0, Npc npc1, long timeStamp)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        float relationShipMarriageFinalProbability = GetRelationShipMarriageFinalProbability(npcReleationShipInfo, reverseReleationShipInfo, timeStamp);
        bool randomCheck = TRandom.GetRandomCheck01(relationShipMarriageFinalProbability);
        if (randomCheck)
        {
            NTSetReleationShipMarriageServer(npc0, npc1);
            return true;
        }

        NTAIRSManagerNpcRelationShipPartnerServer(npc0, npc1, NTS_RS_TYPE.MARRIAGE);
        return false;
    }

    /// <summary>
    /// Same as the partner request, with the breakup chance and the breakup event.
    /// </summary>
    private static bool TryCaluclateRelationShipBreakUpRequest(Npc npc0, Npc npc1, long timeStamp)
    {
        if (npc0 == null || npc1 == null)
        {
            return false;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        NpcRelationShipInfo reverseReleationShipInfo = npc1.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
        if (npcReleationShipInfo == null || reverseReleationShipInfo == null)
        {
            return false;
        }

        float relationShipBreakUpFinalProbability = GetRelationShipBreakUpFinalProbability(npcReleationShipInfo, reverseReleationShipInfo, timeStamp);
        bool randomCheck = TRandom.GetRandomCheck01(relationShipBreakUpFinalProbability);
        if (randomCheck)
        {
            NTSetReleationShipBreakUpServer(npc0, npc1);
            return true;
        }

        // A rejected breakup sends the BREAKUP type, so only the relationship timers are rearmed.
        NTAIRSManagerNpcRelationShipPartnerServer(npc0, npc1, NTS_RS_TYPE.BREAKUP);
        return false;
    }

    /// <summary>
    /// Builds the rejection message with a network seed and applies it on the server before sending
    /// it. Server and clients therefore run the same handler with the same seed and time stamp.
    /// </summary>
    private static void NTAIRSManagerNpcRelationShipPartnerServer(Npc npc0, Npc npc1, NTS_RS_TYPE type)
    {
        NTS_AIRSManagerNpcRelationShipPartner nts = new NTS_AIRSManagerNpcRelationShipPartner();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NpcID0 = npc0.NTIdentity.ID;
        nts.NpcID1 = npc1.NTIdentity.ID;
        nts.Seed = TRandom.GetRandomSeedNetwork();
        nts.Type = (byte)type;
        NTAIRSManagerNpcRelationShipPartner(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendAIRSManagerNpcRelationShipPartnerServer(nts);
    }

    public static void NTAIRSManagerNpcRelationShipPartnerClient(NTS_AIRSManagerNpcRelationShipPartner nts)
    {
        NTAIRSManagerNpcRelationShipPartner(nts);
    }

    /// <summary>
    /// Resolves both NPCs by network ID and does nothing if either is gone. The log names npc1
    /// first and is linked to npc1. The timers are then redrawn from the message seed for the
    /// rejected type.
    /// </summary>
    private static void NTAIRSManagerNpcRelationShipPartner(NTS_AIRSManagerNpcRelationShipPartner nts)
    {
        Npc npc0 = NTIdentityManager.GetObjectAs<Npc>(nts.NpcID0);
        Npc npc1 = NTIdentityManager.GetObjectAs<Npc>(nts.NpcID1);
        if (npc0 == null || npc1 == null)
        {
            return;
        }

        NTS_RS_TYPE type = (NTS_RS_TYPE)nts.Type;
        if (type == NTS_RS_TYPE.PARTNER || type == NTS_RS_TYPE.MARRIAGE)
        {
            // Only partner and marriage rejections add the rejected effect; a rejected breakup adds
            // none.
            NTAddSRExpireSelf(npc0, npc1, ID_RSPARTNER_REJECTED, nts.TimeStamp);
        }

        if (type == NTS_RS_TYPE.PARTNER)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_rspartner_denied", new LMColorMsg(npc1.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED), new LMColorMsg(npc0.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED)), withDatesTamp: true, MainManager.Constants.COLOR_LM_RED), npc1);
        }
        else if (type == NTS_RS_TYPE.MARRIAGE)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_rspartner_marriage_denied", new LMColorMsg(npc1.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED), new LMColorMsg(npc0.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED)), withDatesTamp: true, MainManager.Constants.COLOR_LM_RED), npc1);
        }

        SetRelationShipTimersBySeed(npc0, npc1, nts.TimeStamp, nts.Seed, type);
    }

    /// <summary>
    /// Registers a pending interaction and returns its new ID.
    /// </summary>
    public static int TryCreateAIInteractionReleationShipServer(Npc npc0, Npc npc1, NTS_RS_TYPE type)
    {
        AIInteractionRelationShip aIInteractionRelationShip = new AIInteractionRelationShip();
        aIInteractionRelationShip.ID = AIINTERACTION_RS_ID++;
        aIInteractionRelationShip.Npc0 = npc0;
        aIInteractionRelationShip.Npc1 = npc1;
        // These replace the class's field defaults: 20000 instead of 15000 for finishing, and 5000
        // for the action delay.
        aIInteractionRelationShip.NTTimerFinish = new NTTimerCoolDown(20000L);
        aIInteractionRelationShip.NTTimerAction = new NTTimerCoolDown(5000L);
        aIInteractionRelationShip.IsActionTriggered = false;
        aIInteractionRelationShip.Type = type;
        AIInteractionRelationShips.Add(aIInteractionRelationShip.ID, aIInteractionRelationShip);
        return aIInteractionRelationShip.ID;
    }

    /// <summary>
    /// Only the server removes entries; on clients the call does nothing.
    /// </summary>
    public static void TryRemoveAIInteractionRelationShipServer(int interactionID)
    {
        if (NTSettings.IsServer() && AIInteractionRelationShips.ContainsKey(interactionID))
        {
            AIInteractionRelationShips.Remove(interactionID);
        }
    }

    /// <summary>
    /// Returns true when the NPC's traits exclude this effect, which tells the caller to skip it.
    /// If the traits amplify it instead, rsValue is overwritten with the item's value × 1.25,
    /// truncated toward zero, replacing any value passed by the caller. Example: an item value of 8
    /// becomes 10, and -6 becomes -7 (from -7.5).
    /// </summary>
    private static bool CheckSRTraitInfluence(Npc npc, int itemID, int rsValueItem, ref int rsValue)
    {
        if (npc.NpcAttributeController.IsSRIDExcluded(itemID))
        {
            return true;
        }

        if (npc.NpcAttributeController.IsSRIDImpacted(itemID))
        {
            rsValue = (int)(rsValueItem * 1.25f);
        }

        return false;
    }

    /// <summary>
    /// Adds the effect in both directions with the same value and duration overrides.
    /// </summary>
    public static void NTAddSRExpireSelfBoth(Npc npc0, Npc npc1, int itemID, long timeStamp, int rsValue = int.MinValue, float time = float.MinValue)
    {
        NTAddSRExpireSelf(npc0, npc1, itemID, timeStamp, rsValue, time);
        NTAddSRExpireSelf(npc1, npc0, itemID, timeStamp, rsValue, time);
    }

    /// <summary>
    /// Finds npc0's record of npc1; nothing happens when there is none.
    /// </summary>
    public static void NTAddSRExpireSelf(Npc npc0, Npc npc1, int itemID, long timeStamp, int rsValue = int.MinValue, float time = float.MinValue)
    {
        if (npc0 == null || npc1 == null)
        {
            return;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        if (npcReleationShipInfo != null)
        {
            NTAddSRExpireSelf(npc0, npcReleationShipInfo, itemID, timeStamp, rsValue, time);
        }
    }

    /// <summary>
    /// Does nothing when the ID is not an ItemSRExpire in the database.
    /// </summary>
    public static void NTAddSRExpireSelf(Npc npc, NpcRelationShipInfo n, int itemID, long timeStamp, int rsValue = int.MinValue, float time = float.MinValue)
    {
        ItemSRExpire itemSRByID = ItemDataBase.GetItemSRByID<ItemSRExpire>(itemID);
        if (itemSRByID != null)
        {
            NTAddSRExpireSelf(npc, n, itemSRByID, timeStamp, rsValue, time);
        }
    }

    /// <summary>
    /// Applies the effect locally only, with no network send; the effect gets a client-side ID from
    /// SRIDCLIENT. int.MinValue and float.MinValue mean the item's own value and expiry are used.
    /// </summary>
    private static void NTAddSRExpireSelf(Npc npc, NpcRelationShipInfo n, ItemSRExpire itemSR, long timeStamp, int rsValue = int.MinValue, float time = float.MinValue)
    {
        if (!CheckSRTraitInfluence(npc, itemSR.ID, itemSR.RSValue, ref rsValue))
        {
            NTS_SRExpire nts = new NTS_SRExpire();
            nts.NTIdentityIDObject = npc.NTIdentity.ID;
            nts.NTIdentityIDObjectKey = n.Npc.NTIdentity.ID;
            nts.ItemID = itemSR.ID;
            nts.SMIDClient = npc.NpcRelationShipController.SRIDCLIENT++;
            // Example: a time stamp of 100000 with an item expiry of 60 gives an end of 160000.
            nts.TimeStampEnd = timeStamp + (long)(((time != float.MinValue) ? time : itemSR.TimeExpire) * 1000f);
            nts.RSValue = ((rsValue != int.MinValue) ? rsValue : itemSR.RSValue);
            NTAddSRExpire(nts);
        }
    }

    private static void RemoveSRExpireSelfByItemID(Npc npc0, Npc npc1, int itemID, long timeStamp)
    {
        NpcRelationShipInfo npcReleationShipInfo = npc0.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
        if (npcReleationShipInfo != null)
        {
            npcReleationShipInfo.RemoveSRByItemID(itemID);
        }
    }

    /// <summary>
    /// Adds each listed item in turn through the server path.
    /// </summary>
    public static void NTSendAddSRExpireServer(Npc npc, NpcRelationShipInfo n, List<int> itemIDs)
    {
        foreach (int itemID in itemIDs)
        {
            NTSendAddSRExpireServer(npc, n, itemID);
        }
    }

    public static void NTSendAddSRExpireServer(Npc npc, NpcRelationShipInfo n, int itemID)
    {
        ItemSRExpire itemSRByID = ItemDataBase.GetItemSRByID<ItemSRExpire>(itemID);
        if (itemSRByID != null)
        {
            NTSendAddSRExpireServer(npc, n, itemSRByID);
        }
    }

    /// <summary>
    /// Server path: the effect gets a server-side ID from SRIDSERVER, and its end is measured from
    /// the current game time. rsValue works as in the local path.
    /// </summary>
    public static void NTSendAddSRExpireServer(Npc npc, NpcRelationShipInfo n, ItemSRExpire itemSR, int rsValue = int.MinValue)
    {
        if (!CheckSRTraitInfluence(npc, itemSR.ID, itemSR.RSValue, ref rsValue))
        {
            NTS_SRExpire nts = new NTS_SRExpire();
            nts.NTIdentityIDObject = npc.NTIdentity.ID;
            nts.NTIdentityIDObjectKey = n.Npc.NTIdentity.ID;
            nts.ItemID = itemSR.ID;
            nts.SMIDServer = npc.NpcRelationShipController.SRIDSERVER++;
            nts.TimeStampEnd = NTTimeManager.NTTimeGame + (long)(itemSR.TimeExpire * 1000f);
            nts.RSValue = ((rsValue != int.MinValue) ? rsValue : itemSR.RSValue);
            // The effect is applied here and broadcast only while the stack count is below
            // MaxStackCount.
            if (npc.NpcRelationShipController.GetCountOfItemsInSR(n.Npc, itemSR) < itemSR.MaxStackCount)
            {
                NTAddSRExpire(nts);
                MainManager.NetworkMainManager.NetworkStatusManager.SendSRExpireServer(nts);
            }
        }
    }

    /// <summary>
    /// Clients apply the server's message through the same method the server uses.
    /// </summary>
    public static void NTAddSRExpireClient(NTS_SRExpire nts)
    {
        NTAddSRExpire(nts);
    }

    /// <summary>
    /// Resolves both NPCs by network ID and needs npc's record of the other. Talk icons are
    /// triggered before any stack check, so a capped effect can still show one.
    /// </summary>
    private static void NTAddSRExpire(NTS_SRExpire nts)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObject);
        Npc npcKey = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObjectKey);
        if (npc == null || npcKey == null)
        {
            return;
        }

        NpcRelationShipInfo npcReleationShipInfo = npc.NpcRelationShipController.GetNpcReleationShipInfo(npcKey);
        if (npcReleationShipInfo == null)
        {
            return;
        }

        ItemSRExpire itemSRByID = ItemDataBase.GetItemSRByID<ItemSRExpire>(nts.ItemID);
        TryCreateRelationShipPanels(npc, npcReleationShipInfo, itemSRByID);
        // For reset-on-trigger items, an existing effect only gets the new end time and IDs; its
        // RSValue stays and no second entry is added. When none exists, a new one is added below.
        if (itemSRByID.IsResetOnTrigger)
        {
            SRBase sRBaseByItemID = npcReleationShipInfo.GetSRBaseByItemID(itemSRByID);
            if (sRBaseByItemID != null)
            {
                SRExpire sRExpire = (SRExpire)sRBaseByItemID;
                sRExpire.TimeStampEnd = nts.TimeStampEnd;
                sRExpire.IDServer = nts.SMIDServer;
                sRExpire.IDClient = nts.SMIDClient;
                return;
            }
        }
        else if (npc.NpcRelationShipController.GetCountOfItemsInSR(npcKey, itemSRByID) >= itemSRByID.MaxStackCount)
        {
            // Other items are capped at MaxStackCount.
            return;
        }

        // Each new entry changes the record's total, so it is recalculated.
        SRExpire newSRExpire = new SRExpire();
        newSRExpire.IDServer = nts.SMIDServer;
        newSRExpire.IDClient = nts.SMIDClient;
        newSRExpire.ItemSR = ItemDataBase.GetItemSRByID(nts.ItemID);
        newSRExpire.TimeStampEnd = nts.TimeStampEnd;
        newSRExpire.RSValue = nts.RSValue;
        npcReleationShipInfo.SRs.Add(newSRExpire);
        npcReleationShipInfo.RecalcualteTotalValue();
    }

    /// <summary>
    /// OFF shows nothing; IMPORTANT shows only insult and compliment icons; ALL also shows a
    /// default-coloured icon for plain good or bad talks. The other NPC shows the insult or
    /// compliment icon, and npc shows the conversation icon.
    /// </summary>
    private static void TryCreateRelationShipPanels(Npc npc, NpcRelationShipInfo n, ItemSRExpire item)
    {
        bool isMain = IsMainPlayerInvolved(npc, n);
        if (Settings.RELATIONSHIP_ACTION_PENAL_MODE == Settings.RELATIONSHIP_ACTIONPENAL_MODE.OFF)
        {
            return;
        }

        if (Settings.RELATIONSHIP_ACTION_PENAL_MODE == Settings.RELATIONSHIP_ACTIONPENAL_MODE.IMPORTANT)
        {
            if (item.ID == ID_CONVERSATION_BAD_INSULT)
            {
                n.Npc.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.INSULT, UIIconNpcNamePanelScript.RS_COLOR_TYPE.BAD, isMain);
                npc.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.CONVERSATION, UIIconNpcNamePanelScript.RS_COLOR_TYPE.BAD, isMain);
            }
            else if (item.ID == ID_CONVERSATION_GOOD_COMPLIMENT)
            {
                n.Npc.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.COMPLIMENT, UIIconNpcNamePanelScript.RS_COLOR_TYPE.GOOD, isMain);
                npc.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.CONVERSATION, UIIconNpcNamePanelScript.RS_COLOR_TYPE.GOOD, isMain);
            }
        }
        else
        {
            if (Settings.RELATIONSHIP_ACTION_PENAL_MODE != Settings.RELATIONSHIP_ACTIONPENAL_MODE.ALL)
            {
                return;
            }

            if (item.ID == ID_CONVERSATION_BAD_INSULT)
            {
                n.Npc.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.INSULT, UIIconNpcNamePanelScript.RS_COLOR_TYPE.BAD, isMain);
                npc.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.CONVERSATION, UIIconNpcNamePanelScript.RS_COLOR_TYPE.BAD, isMain);
            }
            else if (item.ID == ID_CONVERSATION_GOOD_COMPLIMENT)
            {
                n.Npc.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.COMPLIMENT, UIIconNpcNamePanelScript.RS_COLOR_TYPE.GOOD, isMain);
                npc.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.CONVERSATION, UIIconNpcNamePanelScript.RS_COLOR_TYPE.GOOD, isMain);
            }
            else if (item.ID == ID_CONVERSATION_GOOD_DEFAULT || item.ID == ID_CONVERSATION_BAD_DEFAULT)
            {
                n.Npc.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.CONVERSATION, UIIconNpcNamePanelScript.RS_COLOR_TYPE.DEFAULT, isMain);
                npc.SetRelationShipTalkImageActive(UIIconNpcNamePanelScript.RS_TYPE.CONVERSATION, UIIconNpcNamePanelScript.RS_COLOR_TYPE.DEFAULT, isMain);
            }
        }
    }

    /// <summary>
    /// True when either NPC belongs to the main owner or is imprisoned by it.
    /// </summary>
    private static bool IsMainPlayerInvolved(Npc npc0, NpcRelationShipInfo n)
    {
        if (npc0 == null || n == null || n.Npc == null)
        {
            return false;
        }

        return npc0.NTIdentity.IsMainOwner() || n.Npc.NTIdentity.IsMainOwner() || npc0.NpcPrisonerController.IsNpcImprisonedBy(NTSettings.MAIN_OWNER_ID) || n.Npc.NpcPrisonerController.IsNpcImprisonedBy(NTSettings.MAIN_OWNER_ID);
    }

    /// <summary>
    /// A random roll against the age factor, so the same pair can pass one call and fail the next.
    /// </summary>
    public static bool CheckAgeProbabilityValid(Npc npc0, Npc npc1, long timeStamp)
    {
        float relationShipPartnerProbabilityAge = GetRelationShipPartnerProbabilityAge(npc0, npc1, timeStamp);
        return TRandom.GetRandomCheck01(relationShipPartnerProbabilityAge);
    }

    /// <summary>
    /// Example: ages 25 and 58 differ by 33, which is past the 30 band, so 0.05; a difference of
    /// 5000 or more gives 0.
    /// </summary>
    private static float GetRelationShipPartnerProbabilityAge(Npc npc0, Npc npc1, long timeStamp)
    {
        float age = npc0.NpcStatusController.StatusAgeController.GetAge(timeStamp);
        float age2 = npc1.NpcStatusController.StatusAgeController.GetAge(timeStamp);
        float ageDifference = Mathf.Abs(age - age2);
        if (ageDifference < AGE_INTERAVAL_0.x)
        {
            return AGE_INTERAVAL_0.y;
        }

        if (ageDifference < AGE_INTERAVAL_1.x)
        {
            return AGE_INTERAVAL_1.y;
        }

        if (ageDifference < AGE_INTERAVAL_2.x)
        {
            return AGE_INTERAVAL_2.y;
        }

        if (ageDifference < AGE_INTERAVAL_3.x)
        {
            return AGE_INTERAVAL_3.y;
        }

        return 0f;
    }

    /// <summary>
    /// Valid only when CompareAges passes both ways round.
    /// </summary>
    public static bool CheckAgeDifferenceValid(Npc npc0, Npc npc1, long timeStamp)
    {
        float age = npc0.NpcStatusController.StatusAgeController.GetAge(timeStamp);
        float age2 = npc1.NpcStatusController.StatusAgeController.GetAge(timeStamp);
        bool isValid0 = CompareAges(age, age2);
        bool isValid1 = CompareAges(age2, age);
        if (!isValid0 || !isValid1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Groups the given effects by item. Effects of one non-special item share a pooled struct,
    /// while each special effect gets a struct of its own. Each struct sums the values of its
    /// effects and keeps the longest remaining expiry. The shared list is cleared without returning
    /// its structs to the pool, so DestroySRInfoStructs has to run before the next call.
    /// </summary>
    public static List<SRInfoStruct> CreateSMInfoStructs(Npc npc, List<SRBase> srs)
    {
        srInfoStructs.Clear();
        long timeStamp = npc.NpcStatusController.GetTimeStamp();
        foreach (SRBase sr in srs)
        {
            ItemSR itemSR = sr.ItemSR;
            SRInfoStruct sRInfoStruct = SRInfosContainsItem(itemSR);
            if (sRInfoStruct == null)
            {
                sRInfoStruct = TPoolSRInfoStructs.GetT();
                srInfoStructs.Add(sRInfoStruct);
            }

            sRInfoStruct.ItemSR = itemSR;
            sRInfoStruct.SRs.Add(sr);
            sRInfoStruct.TotalRSValue += sr.GetValue();
            sRInfoStruct.MaxTimeExpire = CreateInfoStructMaxTimeExpire(sr, itemSR.ID, NTTimeManager.NTTimeGame, sRInfoStruct.MaxTimeExpire);
        }

        // Sorted by total value, highest first.
        srInfoStructs.Sort((SRInfoStruct x, SRInfoStruct y) => y.TotalRSValue.CompareTo(x.TotalRSValue));
        return srInfoStructs;
    }

    /// <summary>
    /// Never matches a special item, which is why special effects each get their own struct.
    /// </summary>
    private static SRInfoStruct SRInfosContainsItem(ItemSR item)
    {
        if (item is ItemSRSpecial)
        {
            return null;
        }

        for (int i = 0; i < srInfoStructs.Count; i++)
        {
            if (srInfoStructs[i].ItemSR == item)
            {
                return srInfoStructs[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns every struct to the pool and empties the shared list.
    /// </summary>
    public static void DestroySRInfoStructs()
    {
        foreach (SRInfoStruct srInfoStruct in srInfoStructs)
        {
            TPoolSRInfoStructs.GiveBackT(srInfoStruct);
        }

        srInfoStructs.Clear();
    }

    /// <summary>
    /// Keeps the larger of the running maximum and this effect's remaining time.
    /// </summary>
    private static float CreateInfoStructMaxTimeExpire(SRBase sr, int id, long timeStamp, float value)
    {
        float timeExpire = sr.GetTimeExpire(timeStamp);
        if (value < timeExpire)
        {
            value = timeExpire;
        }

        return value;
    }

    /// <summary>
    /// Pair found by TryCreateNpcCouples.
    /// </summary>
    private class NpcCouple
    {
        public Npc Npc0;

        public Npc Npc1;
    }

    /// <summary>
    /// Pending request between two NPCs. Save stores the NPCs by network ID and Load resolves them
    /// back, so both NPCs must exist when it loads.
    /// </summary>
    private class AIInteractionRelationShip
    {
        public int ID;

        public Npc Npc0;

        public Npc Npc1;

        public bool IsActionTriggered;

        public NTS_RS_TYPE Type;

        /// <summary>
        /// Defaults of 15000 and 5000; TryCreateAIInteractionReleationShipServer replaces both
        /// timers.
        /// </summary>
        public NTTimerCoolDown NTTimerFinish = new NTTimerCoolDown(15000L);

        public NTTimerCoolDown NTTimerAction = new NTTimerCoolDown(5000L);

        public void Load(SaveAIInteractionRelationShip save)
        {
            ID = save.ID;
            Npc0 = NTIdentityManager.GetObjectAs<Npc>(save.Npc0);
            Npc1 = NTIdentityManager.GetObjectAs<Npc>(save.Npc1);
            NTTimerFinish.Load(save.NTTimerFinish);
            NTTimerAction.Load(save.NTTimerAction);
            IsActionTriggered = save.IsActionTriggered;
            Type = save.Type;
        }

        public SaveAIInteractionRelationShip Save()
        {
            SaveAIInteractionRelationShip save = new SaveAIInteractionRelationShip();
            save.ID = ID;
            save.Npc0 = Npc0.NTIdentity.ID;
            save.Npc1 = Npc1.NTIdentity.ID;
            save.NTTimerFinish = NTTimerFinish.Save();
            save.NTTimerAction = NTTimerAction.Save();
            save.IsActionTriggered = IsActionTriggered;
            save.Type = Type;
            return save;
        }
    }

    /// <summary>
    /// Per-trait probability offsets summed by the two GetConversationInfluences methods. The good,
    /// compliment and insult fields are added before clamping; the fight field is added only to a
    /// nonzero fight chance.
    /// </summary>
    public struct ConversationInfluences
    {
        public float ConversationGoodProbabilityValue;

        public float ConversationComplimentProbabilityValue;

        public float ConversationInsultProbabilityValue;

        public float ConversationInsultFightProbabilityValue;
    }

    /// <summary>
    /// Cast to a byte for the network message and cast back in the handler.
    /// </summary>
    public enum NTS_RS_TYPE
    {
        PARTNER = 0,
        MARRIAGE = 1,
        BREAKUP = 2
    }

    /// <summary>
    /// Filter mode for GetNotHostileColonistsInRange; only TALK adds checks there.
    /// </summary>
    private enum RFC
    {
        NULL = 0,
        TALK = 1,
        EAT = 2
    }
}
