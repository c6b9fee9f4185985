/*
 * Drives the status of every NPC and animal each frame and keeps server and clients in step on
 * each status change. UpdateStatusManager walks all creatures and runs the food, sleep, injury,
 * attribute, age, mood, face and fire steps on each status controller, by a server or a client
 * path. Shared changes follow one pattern: a server method builds an NTS packet, applies it
 * locally through a private handler, then sends it, and the matching Client method runs that same
 * handler when the packet arrives. Static scratch lists and kill-cause fields are reused across
 * calls, so their contents hold only until the next call.
 */
using UnityEngine;
using System.Collections.Generic;

public static class StatusManager
{
    /// <summary>
    /// Negative speed modifiers. Callers multiply them by a strength state of 0 to 3, so injury
    /// state 2 gives a run speed change of 2 * -0.15 = -0.3.
    /// </summary>
    public const float INJURY_MODIFIER_RUNSPEED = -0.15f;
    public const float INJURY_MODIFIER_WORKSPEED = -0.15f;
    public const float STARVING_MODIFIER_WORKSPEED = -0.1f;
    public const float SLEEP_DEPRIVASION_MODIFIER_WORKSPEED = -0.1f;
    /// <summary>
    /// Fraction of the age controller's 0..1 value at which senility starts.
    /// UpdateStatusAgeControllerBoth stretches the range from here to 1 over the full strength
    /// scale.
    /// </summary>
    public const float SENILITY_START_THRESHOLD = 0.9f;
    public const float SENILITY_MODIFIER_RUNSPEED = -0.15f;
    public const float SENILITY_MODIFIER_WORKSPEED = -0.15f;
    /// <summary>
    /// Compared against the food controller's FinalValue in UpdateDiesIn. Below it, that value is
    /// stored in DiesIn for the status panel; otherwise DiesIn stays -1.
    /// </summary>
    public const float SHOW_DIES_IN_WHEN = 600f;
    /// <summary>
    /// Number of strength steps a 0..1 score is split into. Each step function computes 3 -
    /// (int)(score * 3), so a score of 1 gives state 0 and a score of 0 gives state 3.
    /// </summary>
    public const int MAX_SE_STENGTH_STATES = 3;

    #region SE Item IDs
    /// <summary>
    /// These IDs double as keys in each controller's SEs map for the built-in effects. Injuries and
    /// self-added expiring effects take their keys from SEIDSERVER instead, and poisonings are
    /// keyed by their own item ID.
    /// </summary>
    public const int SE_ITEMID_STARVING = 10;
    public const int SE_ITEMID_BLEEDING = 11;
    public const int SE_ITEMID_BURNING = 12;
    public const int SE_ITEMID_EXPLOSION = 13;
    public const int SE_ITEMID_DECOMPOSING = 14;
    public const int SE_ITEMID_SLEEP_DEPRIVATION = 15;
    public const int SE_ITEMID_IMMOBILIZE = 16;
    public const int SE_ITEMID_LIGHTINGSTRIKE = 17;
    public const int SE_ITEMID_SENILITY = 18;
    public const int SE_ITEMID_CAPTIVE = 19;
    public const int SE_ITEMID_ACIDBURN = 20;
    public const int SE_ITEMID_BODYMASS = 21;
    public const int SE_ITEMID_BURNINGACTIVE = 22;
    public const int SE_ITEMID_RADIATIONSICKNESS = 204;
    public const int SE_ITEMID_OVEREATPOISONING = 207;
    public const int SE_ITEMID_FOODPOISONING = 200;
    #endregion


    #region MainUpdate

    /// <summary>
    /// Limits the corpse-smell scan to one pass per cooldown period rather than one per frame.
    /// </summary>
    private static NTTimerCoolDown ntTimerCDCorpses = new NTTimerCoolDown(3000);
    /// <summary>
    /// Per-frame entry point. It ticks the corpse cooldown, then updates every NPC and every
    /// animal, then the animal food queue on the server.
    /// </summary>
    public static void UpdateStatusManager()
    {
        ntTimerCDCorpses.Update();
        if (ntTimerCDCorpses.CheckWithReset())
        {
            // Runs the corpse scan with a 4 unit radius once the cooldown has elapsed;
            // CheckWithReset restarts the cooldown.
            UpdateCorpseView(4f);
        }
        

        for (int i = 0; i < NpcManager.Npcs.Count; i++)
        {
            Npc ac = NpcManager.Npcs[i];

            // The server path is taken only when this instance is the server and the creature
            // finished its server-side init. Creatures not yet initialised, and every creature on
            // a client, take the client path.
            if (NTSettings.IsServer() && ac.IsNTInitServer()) { UpdateStatusManagerCreatureServer(ac.NpcStatusController); }
            else { UpdateStatusManagerCreatureClient(ac.NpcStatusController); }

        }

        for (int i = 0; i < NpcManager.Animals.Count; i++)
        {
            Animal ac = NpcManager.Animals[i];
            if (NTSettings.IsServer() && ac.IsNTInitServer()) { UpdateStatusManagerCreatureServer(ac.AnimalStatusController); }
            else { UpdateStatusManagerCreatureClient(ac.AnimalStatusController); }
        }


        // The animal food queue is only sorted on the server, so clients never touch it.
        if (NTSettings.IsServer())
        {
            StatusAnimalFoodController.Update();
        }

    }

    /// <summary>
    /// Floor that explosion and acid damage may not push a corpse's CurrentValue below; see
    /// CheckCorpseValueByAddingExplosionDamage.
    /// </summary>
    private static int MAX_MIN_CORPSE_VALUE = 10;
    /// <summary>
    /// Gives each living NPC a mood entry (item ID 121, linked to the corpse) when a decomposing
    /// corpse held in a special item container lies within range. NPCs that already have that entry
    /// are skipped, and only the first corpse found counts.
    /// </summary>
    public static void UpdateCorpseView(float range)
    { 
        foreach (Npc i in NpcManager.Npcs)
        {
            if (!i.NpcStatusController.IsAlive()) { continue; }
            if (i.NpcStatusController.GetSMBaseOfItemIDInSM(121) != null) { continue; }
            foreach (ItemContainer item in MainManager.ItemContainerManager.ItemContainersSpecial)
            {
                CreatureStatusController s = Creature.TryGetStatusControllerOfCreature(item.ItemSlot.ItemUnit.ReferencedObject);
                if (s == null || s.IsDestroyed) { continue; }
                if (!s.IsDecomposing()) { continue; }

                // Squared distance is compared with range squared, which avoids a square root.
                // With range 4, any corpse closer than 16 in squared units counts.
                float dis = Vector3.SqrMagnitude(i.transform.position - s.transform.position);
                if (dis < range * range)
                {
                    MoodManager.NTSendAddSMExpireServer(i.NpcStatusController, 121, SMBase.CAUSEOBJECTTYPE.LINKED_OBJECT, s.GetNTIdentityID());
                    MoodIndicationManager.TryAddMoodIndicatorToNpc(i, MoodIndicationManager.MI_TYPE.ROTTEN_SMELL, true);
                    // The break stops after the first corpse found, so one NPC gets at most one
                    // entry and one indicator per scan.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Empties the queued animal food updates, for example when the session is torn down.
    /// </summary>
    public static void DestroyAll()
    {
        StatusAnimalFoodController.Clear();
    }
    #endregion

    #region ControllerUpdate

    /// <summary>
    /// Server-side per-creature tick. The order matters: the controller updates its own timers
    /// first, food and sleep then set their deprivation effects, and injuries rebuild health from
    /// all current effects before attributes, wants, age, mood and faces read the results.
    /// </summary>
    private static void UpdateStatusManagerCreatureServer(CreatureStatusController statusController)
    {
        statusController.UpdateStatusController();
        UpdateStatusFoodControllerBoth(statusController);
        UpdateStatusSleepControllerBoth(statusController);
        UpdateStatusControllerInjuriesBoth(statusController);
        UpdateStatusAttributeControllerBoth(statusController);
        // The want controller is only updated here. The client path has no matching step.
        statusController.StatusWantController.UpdateServer();
        UpdateStatusAgeControllerBoth(statusController, false);
        MoodFunctions.UpdateSEInfluences(statusController);
        UpdateFaceExpressionsBoth(statusController);

        UpdateStatusFireControllerBoth(statusController);

    }

    /// <summary>
    /// Client-side tick. It runs the same steps as the server path except the want controller. The
    /// steps that send network packets return early on a client, so only the local state is
    /// rebuilt.
    /// </summary>
    private static void UpdateStatusManagerCreatureClient(CreatureStatusController statusController)
    {
        statusController.UpdateStatusController();
        UpdateStatusFoodControllerBoth(statusController);
        UpdateStatusSleepControllerBoth(statusController);
        UpdateStatusControllerInjuriesBoth(statusController);
        UpdateStatusAttributeControllerBoth(statusController);
        UpdateStatusAgeControllerBoth(statusController);
        MoodFunctions.UpdateSEInfluences(statusController);
        UpdateFaceExpressionsBoth(statusController);

        UpdateStatusFireControllerBoth(statusController);

    }

    /// <summary>
    /// Runs the age step once at init with isInit true, so the senility speed penalty is applied
    /// locally without a network packet being sent.
    /// </summary>
    public static void UpdateStatusManagerFromInit(CreatureStatusController statusController)
    {
        UpdateStatusAgeControllerBoth(statusController, true);
    }
    #endregion


    #region UpdateFaceExpressions

    /// <summary>
    /// Face expressions exist only for NPCs, so animals return at once. Every poisoning effect gets
    /// its expression refreshed or removed according to its current strength.
    /// </summary>
    private static void UpdateFaceExpressionsBoth(CreatureStatusController statusController)
    {
        if (!(statusController is NpcStatusController)) { return; }

        foreach (KeyValuePair<int, SEBase> i in statusController.SEs)
        {
            if (i.Value is SEPoisoning)
            {
                SEPoisoning se = (SEPoisoning)i.Value;
                TryUpdateFaceExpressionPoisoning(statusController, se);
            }
        }
    }
    /// <summary>
    /// Keys the expression by the SE's ID, so each poisoning owns at most one expression entry.
    /// Items without a poisoning face set are ignored.
    /// </summary>
    private static void TryUpdateFaceExpressionPoisoning(CreatureStatusController statusController, SEPoisoning se, bool isDestroy = false)
    {
        ItemSEPoisoning item = se.Item as ItemSEPoisoning;
        if (item == null) { return; }
        if (item.ItemSEFaceInfluenceInfo.PSIFaceExpression.FaceSet == NpcCustomizationManager.FACESET.NULL) { return; }

        float value = se.GetCurrentValue(NTTimeManager.NTTimeGame);
        // Below the lower end of the item's face range, or when the effect is being removed
        // (isDestroy), the expression is dropped; otherwise it is added or refreshed.
        if (value < item.ItemSEFaceInfluenceInfo.Range.x || isDestroy)
        {
            statusController.StatusExpessionController.TryRemoveFaceExpressionInfo(se.ID);
        }
        else
        {
            statusController.StatusExpessionController.TryUpdateFaceExpessionInfo(se.ID, item.ItemSEFaceInfluenceInfo.PSIFaceExpression);
        }
    }

    #endregion

    #region Status Fire Controller

    /// <summary>
    /// Runs only on the server and only while the creature is on fire. The fire controller decides
    /// when periodic burn damage is due and when the fire has ended; both outcomes are then pushed
    /// through the normal burn and fire-update paths.
    /// </summary>
    private static void UpdateStatusFireControllerBoth(CreatureStatusController statusController)
    {
        if (!NTSettings.IsServer()) { return; }
        if (!statusController.StatusFireController.IsActive) { return; }

        statusController.StatusFireController.Update();

        if (statusController.StatusFireController.CheckAddSEBurn())
        {
            // Feeds the fire controller's burn damage back through BurnStatusControllerServer with
            // no damage dealer. That applies the burning SE, checks for death and re-checks
            // ignition.
            BurnStatusControllerServer(statusController, null, statusController.StatusFireController.FireDamageSEBurn, default(Vector3), 0f, 0f);
        }

        // When the burn ends, an inactive fire update is applied locally and sent, so that every
        // side removes the burning-active SE at the same time stamp.
        if (statusController.StatusFireController.CheckIngnitedFinished())
        {
            NTS_SEFireControllerUpdate nts = new NTS_SEFireControllerUpdate();
            nts.NTIdentityIDObject = statusController.GetNTIdentityID();
            nts.IsActive = false;
            nts.TimeStamp = NTTimeManager.NTTimeGame;
            NTSEFireControllerUpdate(nts);
            MainManager.NetworkMainManager.NetworkStatusManager.SendSEFireControllerUpdateServer(nts);
        }
        
    }


    #endregion

    #region StatusFoodController Update

    /// <summary>
    /// Server-side queue of consume updates. Entries are appended by AddFoodControllerEntry and the
    /// list is sorted by time stamp at most once per cooldown period.
    /// </summary>
    private static class StatusAnimalFoodController
    {
        public struct FoodControllerUpdate
        {
            public long TimeStamp;
            public int NTIdentityIDObject;
            public float NewValue;
        }

        public static List<NTS_SEConsumeControllerUpdate> FoodControllerUpdates = new List<NTS_SEConsumeControllerUpdate>();
        private static NTTimerCoolDown ntTimerCDUpdate = new NTTimerCoolDown(1000);

        static public void Update()
        {
            ntTimerCDUpdate.Update();
            if (ntTimerCDUpdate.CheckWithReset())
            {
                // Sorts ascending, so the oldest update comes first.
                FoodControllerUpdates.Sort((x, y) => x.TimeStamp.CompareTo(y.TimeStamp));
            }
        }

        public static void AddFoodControllerEntry(NTS_SEConsumeControllerUpdate nts)
        {
            FoodControllerUpdates.Add(nts);
        }

        public static void Clear()
        {
            FoodControllerUpdates.Clear();
        }
    }



    /// <summary>
    /// Advances food, runs the hunger and cannibal mood checks, then converts the under-food score
    /// into a starving state of 0 to 3. Effect and speed changes happen only when that state
    /// differs from the last one.
    /// </summary>
    private static void UpdateStatusFoodControllerBoth(CreatureStatusController statusController)
    {
        statusController.StatusFoodController.UpdateStatusFoodController(statusController.GetTimeStamp());
        MoodFunctions.CheckHungryFactor(statusController);
        MoodFunctions.CheckCannibalFactor(statusController as NpcStatusController);


        float score = statusController.StatusFoodController.GetUnderFoodValue01();
        // Score 1 gives state 0 (no starving effect). Score 0.5 gives 3 - (int)1.5 = 2. Score 0
        // gives state 3.
        int state = 3 - (int)(score * MAX_SE_STENGTH_STATES);
        // LastChangeStateSE caches the previous state, so the SE map and the attribute packet
        // change only on a transition, not every frame.
        if (state == statusController.StatusFoodController.LastChangeStateSE) { return; }
        statusController.StatusFoodController.LastChangeStateSE = state;

        if (state != 0)
        {
            if (!statusController.SEs.ContainsKey(SE_ITEMID_STARVING))
            {
                statusController.SEs.Add(SE_ITEMID_STARVING, statusController.SEStarving);
            }
            // The starving SE's own State is zero-based, so creature states 1..3 become 0..2.
            statusController.SEStarving.State = state - 1;

        }
        else
        {
            if (statusController.SEs.ContainsKey(SE_ITEMID_STARVING))
            {
                statusController.SEs.Remove(SE_ITEMID_STARVING);
            }
        }

        // Work speed only: state 2 gives -0.2. isIgnoreAnimal skips animals. With the default
        // isSendNetwork the call returns on clients, so only the server applies and sends the
        // change.
        NTSendCreatureAttributesUpdateServer(statusController, StatusAttributeController.CHANGE_TYPE.STARVING, 0, state * STARVING_MODIFIER_WORKSPEED, true);

    }



    #endregion

    #region Status Sleep Controller Update
    /// <summary>
    /// Same state mapping as the food step, applied to the under-sleep score and the sleep
    /// deprivation SE. It first gives a fully exhausted creature the chance to be forced to rest.
    /// </summary>
    private static void UpdateStatusSleepControllerBoth(CreatureStatusController statusController)
    {
        statusController.StatusSleepController.UpdateStatusSleepController(statusController.GetTimeStamp());
        MoodFunctions.CheckTiredFactor(statusController);

        CheckSleepForceCreature(statusController);

        float score = statusController.StatusSleepController.GetUnderSleepValue01();
        // Score 1 gives state 0 and score 0 gives state 3. SESleepDeprivation.State then holds
        // state - 1.
        int state = 3 - (int)(score * MAX_SE_STENGTH_STATES);
        if (state == statusController.StatusSleepController.LastChangeStateSE) { return; }
        statusController.StatusSleepController.LastChangeStateSE = state;

        if (state != 0)
        {
            if (!statusController.SEs.ContainsKey(SE_ITEMID_SLEEP_DEPRIVATION))
            {
                statusController.SEs.Add(SE_ITEMID_SLEEP_DEPRIVATION, statusController.SESleepDeprivation);
            }
            statusController.SESleepDeprivation.State = state - 1;

        }
        else
        {
            if (statusController.SEs.ContainsKey(SE_ITEMID_SLEEP_DEPRIVATION))
            {
                statusController.SEs.Remove(SE_ITEMID_SLEEP_DEPRIVATION);
            }
        }

        // Work speed drops by 0.1 per state. Animals are skipped, and only the server applies and
        // sends the change.
        NTSendCreatureAttributesUpdateServer(statusController, StatusAttributeController.CHANGE_TYPE.SLEEP_DEPRIVATION, 0, state * SLEEP_DEPRIVASION_MODIFIER_WORKSPEED, true);
    }

    /// <summary>
    /// Starts a forced stay job when the creature is completely out of sleep and nothing else has
    /// priority. The job is only sent, not applied here.
    /// </summary>
    private static void CheckSleepForceCreature(CreatureStatusController statusController)
    {
        if (statusController.StatusSleepController.IsSleeping()) { return; } // Already sleeping or going to sleep
        // Forcing happens only when the under-sleep value is exactly 0.
        if (statusController.StatusSleepController.GetUnderSleepValue01() != 0) { return; } // Is already tired

        if (statusController.IsInBreakDown()) { return; } // has other priority
        if (statusController.IsBlockedAll()) { return; } // is blocked at the moment
        if (statusController.IsImmobilized()) { return; } // is immobilized
        if (statusController.IsDead()) { return; } // is dead

        // A hard cast, so the status controller's referenced object must be a Creature.
        Creature c = (Creature)statusController.ReferencedObject;

        JobSelectInfo s = CreatureJobStay.CreateJobSelectInfoForced(c);
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobStayInit((NTS_CreatureJobStayInit)s.NTS);

    }

    #endregion

    #region StatusAgeController Update

    /// <summary>
    /// Maps age to a senility state of 0 to 3, updates the senility SE on a state change and
    /// applies the matching run and work speed penalties. Called every tick and once at init.
    /// </summary>
    private static void UpdateStatusAgeControllerBoth(CreatureStatusController statusController, bool isInit = false)
    {
        statusController.StatusAgeController.Update(statusController, statusController.GetTimeStamp());
        float value = statusController.StatusAgeController.GetValue01(statusController.GetTimeStamp());

        // Under the threshold, value becomes 1, which maps to state 0, so there is no senility
        // before 90% of the age range.
        if (value < SENILITY_START_THRESHOLD)
        {
            value = 1f;
        }
        else
        {

            // Stretches 0.9..1 onto 1..0; the factor is close to 1 / (1 - 0.9). Age 0.95 gives 1 -
            // 0.05 * 10 = 0.5, then 3 - (int)1.5 = 2. Age 0.99 gives 0.1, then state 3.
            value = 1f - (value - SENILITY_START_THRESHOLD) * 9.999998f;  // Map some values
        }

        int state = 3 - (int)(value * MAX_SE_STENGTH_STATES);
        // Only a change of state goes on to touch the SE map, write the log or send attributes.
        if (state == statusController.StatusAgeController.LastChangeStateSE) { return; }
        statusController.StatusAgeController.LastChangeStateSE = state;

        if (state != 0)
        {
            if (!statusController.SEs.ContainsKey(SE_ITEMID_SENILITY))
            {
                statusController.SEs.Add(SE_ITEMID_SENILITY, statusController.SESenility);
            }


        }
        else
        {
            if (statusController.SEs.ContainsKey(SE_ITEMID_SENILITY))
            {
                statusController.SEs.Remove(SE_ITEMID_SENILITY);
            }
        }

        // The log message is written only on entry into state 1, and only on the instance that
        // owns the creature.
        if (state == 1 && statusController.GetNTIdentity().IsMainOwner())
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_suffers_senility",
                 new LMColorMsg(statusController.GetName(), MainManager.Constants.COLOR_LM_YELLOW)), statusController.ReferencedObject);
        }

        // At init (isInit true) the penalty is applied locally without sending. Otherwise only the
        // server applies it and sends. State 3 gives -0.45 on both run and work speed.
        NTSendCreatureAttributesUpdateServer(statusController, StatusAttributeController.CHANGE_TYPE.SENILITY, state * SENILITY_MODIFIER_RUNSPEED, state * SENILITY_MODIFIER_WORKSPEED, false, !isInit);
    }

    #endregion


    #region MakeFireIngniteAction

    /// <summary>
    /// These three overloads forward an ignite amount, stamped with its time, to the fire
    /// controller of a creature, tree or plant. NT_SEBurningsAdd calls them on both server and
    /// client.
    /// </summary>
    public static void MakeFireIngniteAction(CreatureStatusController statusController, float ingniteValue, long timeStamp)
    {
        statusController.StatusFireController.AddIngniteValue(ingniteValue, timeStamp);
    }

    public static void MakeFireIngniteAction(TerrainTreeStatusController statusController, float ingniteValue, long timeStamp)
    {
        statusController.StatusTreeFireController.AddIngniteValue(ingniteValue, timeStamp);
    }

    public static void MakeFireIngniteAction(TerrainPlantStatusController statusController, float ingniteValue, long timeStamp)
    {
        statusController.StatusPlantFireController.AddIngniteValue(ingniteValue, timeStamp);
    }

    

    /// <summary>
    /// Server-only ignition check for a creature that is not yet burning. If the fire controller
    /// reports it ignited, an active fire update is applied and sent, and the creature is then made
    /// to react.
    /// </summary>
    public static void CheckFireIngnite(CreatureStatusController statusController, Vector3 firePosition, float burnTime)
    {
        if (!NTSettings.IsServer()) { return; }
        if (statusController.StatusFireController.IsActive) { return; }

        if (statusController.StatusFireController.CheckIngnited())
        {
            NTS_SEFireControllerUpdate nts = new NTS_SEFireControllerUpdate();
            nts.NTIdentityIDObject = statusController.GetNTIdentityID();
            nts.IsActive = true;
            nts.TimeStamp = NTTimeManager.NTTimeGame;
            // The caller's burn time is passed on unchanged for creatures; trees roll their own.
            nts.BurnTime = burnTime;

            NTSEFireControllerUpdate(nts);
            MainManager.NetworkMainManager.NetworkStatusManager.SendSEFireControllerUpdateServer(nts);


            Creature c = statusController.ReferencedObject as Creature;
            // Static creatures are handed to an AI jump action instead of a burning job, and the
            // method returns after it.
            if (c.IsStatic())
            {
                AIAT.AIC_GENERAL_SPM_JumpToTargetWithJumpTime(
                    Creature.TryGetMoveControllerOfCreature(c).GetCurrentTerrainBlock(), 
                    c,
                    SE_ITEMID_STARVING,
                    SE_ITEMID_STARVING, 
                    15f, 
                    90f, 
                    25);
                return;
            }

            // Mobile creatures get a burning job built around the fire position. It is sent only
            // if the job info is valid.
            JobSelectInfo j = NpcJobBurning.CreateJobSelectInfo(statusController.ReferencedObject as Creature, firePosition);
            if (!j.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBurningInit((NTS_NpcJobBurningInit)j.NTS);
            }
        }
    }

    /// <summary>
    /// Tree version of the ignition check. Already burning or burned trees are skipped, and the
    /// burn time comes from the tree's own fire info, not from the caller.
    /// </summary>
    public static void CheckFireIngnite(TerrainTreeStatusController statusController, Vector3 firePosition, float burnTime)
    {
        if (!NTSettings.IsServer()) { return; }
        if (statusController.StatusTreeFireController.IsActive) { return; }
        if (statusController.TerrainTree.IsBurned()) { return; }

        if (statusController.StatusTreeFireController.CheckIngnited())
        {
            NTS_SEFireControllerUpdate nts = new NTS_SEFireControllerUpdate();
            nts.NTIdentityIDObject = statusController.GetNTIdentityID();
            nts.IsActive = true;
            nts.TimeStamp = NTTimeManager.NTTimeGame;
            nts.BurnTime = TRandom.Range(statusController.TerrainTree.ItemTerrainTree.PSITerrainTreeFireInfo.BurnTime);
            // A network seed travels with the packet, so that ReInit of the tree burn effect gives
            // the same result on every side.
            nts.Seed = TRandom.GetRandomSeedNetwork();

            NTSEFireControllerUpdate(nts);
            MainManager.NetworkMainManager.NetworkStatusManager.SendSEFireControllerUpdateServer(nts);
        }
    }

    /// <summary>
    /// Plant version: it skips burning or burned plants and uses the caller's burn time.
    /// </summary>
    public static void CheckFireIngnite(TerrainPlantStatusController statusController, Vector3 firePosition, float burnTime)
    {
        if (!NTSettings.IsServer()) { return; }
        if (statusController.StatusPlantFireController.IsActive) { return; }
        if (statusController.TerrainPlant.IsBurned()) { return; }

        if (statusController.StatusPlantFireController.CheckIngnited())
        {
            NTS_SEFireControllerUpdate nts = new NTS_SEFireControllerUpdate();
            nts.NTIdentityIDObject = statusController.GetNTIdentityID();
            nts.IsActive = true;
            nts.TimeStamp = NTTimeManager.NTTimeGame;
            nts.BurnTime = burnTime;

            NTSEFireControllerUpdate(nts);
            MainManager.NetworkMainManager.NetworkStatusManager.SendSEFireControllerUpdateServer(nts);
        }
    }

    public static void NTSEFireControllerUpdateClient(NTS_SEFireControllerUpdate nts)
    {
        NTSEFireControllerUpdate(nts);
    }

    /// <summary>
    /// Shared apply step for fire updates. It resolves the ID once and, based on the resolved
    /// controller's type, updates the matching fire controller and its visuals.
    /// </summary>
    private static void NTSEFireControllerUpdate(NTS_SEFireControllerUpdate nts)
    {
        StatusController s = StatusController.GetStatusControllerOfNTIdentityID(nts.NTIdentityIDObject);


        CreatureStatusController c = s as CreatureStatusController;
        TerrainTreeStatusController t = s as TerrainTreeStatusController;
        TerrainPlantStatusController p = s as TerrainPlantStatusController;

        // For creatures, the look controller is reset and the burning-active SE is added or
        // removed to match IsActive, so the status panel follows the fire state.
        if (c != null) 
        {
            c.StatusFireController.SetActive(nts.IsActive, nts.TimeStamp, nts.BurnTime);
            CreatureLookController lookController = Creature.TryGetLookControllerOfCreature(c.ReferencedObject);
            lookController.ResetLookController();


            // Add burning active SE
            if (nts.IsActive && !c.SEs.ContainsKey(SE_ITEMID_BURNINGACTIVE))
            {
                c.SEs.Add(SE_ITEMID_BURNINGACTIVE, c.SEBurningActive);
            }
            else if (!nts.IsActive)
            {
                c.SEs.Remove(SE_ITEMID_BURNINGACTIVE);
            }
            
            
            // Re-inits the player-facing view of this creature, if one exists, so it shows the new
            // state.
            PlayerNpcController.TryReInitExistingCreatureS(c.ReferencedObject);
        }

        
        if (t != null)
        {
            t.StatusTreeFireController.SetActive(nts.IsActive, nts.BurnTime, nts.TimeStamp);
            t.TerrainTree.TerrainTreeBurnEffectController.ReInit(nts.Seed);

            // The tree is registered for fire updates by the terrain tree manager. The plant
            // branch below does the same for plants.
            MainManager.TerrainManager.TerrainTreeManager.AddTerrainTreeToUpdateFire(t.TerrainTree);
        }

        if (p != null)
        {
            p.StatusPlantFireController.SetActive(nts.IsActive, nts.TimeStamp);
            TerrainPlantManager.AddTerrainPlantToUpdateFire(p.TerrainPlant);
        }
    }
    #endregion

    #region StatusCorpseController Update

    /// <summary>
    /// Takes value from a corpse's remaining CurrentValue on behalf of an eater. Example: 30 left,
    /// eat 12 gives 18, which is applied and sent. Eat 40 clamps to 0 and the corpse's item
    /// container is destroyed as eaten instead.
    /// </summary>
    public static void NTMakeEatCorpseAction(Creature creatureCorpse, Creature creatureEat, int value)
    {
        int calculateValue = creatureCorpse.LinkedCreatureStatusController.StatusCorpseController.CurrentValue - value;
        if (calculateValue <= 0) { calculateValue = 0; }

        NTS_SECorpseControllerUpdate nts = new NTS_SECorpseControllerUpdate();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDObjectCorpse = NTIdentityManager.GetIDOfObject(creatureCorpse);
        nts.NTIdentityIDObjectEat = NTIdentityManager.GetIDOfObject(creatureEat);
        nts.FullCorpseValue = calculateValue;
        // Totals are sent as absolute values rather than deltas, so receivers overwrite the fields
        // and stay consistent even if an earlier update was lost.
        nts.FullValueByEat = creatureCorpse.LinkedCreatureStatusController.StatusCorpseController.ValueEatenTakenByEat + value;
        nts.FullValueByExplosion = creatureCorpse.LinkedCreatureStatusController.StatusCorpseController.ValueEatenTakenByExplosion;
        nts.FullValueByAcid = creatureCorpse.LinkedCreatureStatusController.StatusCorpseController.ValueEatenTakenByAcid;

        if (calculateValue > 0) 
        {

            NTSECorpseControllerUpdate(nts);
            MainManager.NetworkMainManager.NetworkStatusManager.SendSECorpseControllerUpdateServer(nts);
        }

        // A corpse with nothing left goes through item destruction, so no corpse update packet is
        // sent in that case.
        if (calculateValue <= 0)
        {
            ItemCreator.DestroyItemContainerServer(creatureCorpse.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer, ItemCreator.DESTROY_TYPE.EATEN);
        }
    }

    public static void NTSECorpseControllerUpdateClient(NTS_SECorpseControllerUpdate nts)
    {
        NTSECorpseControllerUpdate(nts);
    }

    /// <summary>
    /// Shared apply step for corpse updates. It stores the eater's last-consumed time stamp, copies
    /// the absolute corpse values and refreshes the dismember look. It also adds the body mass SE
    /// the first time.
    /// </summary>
    private static void NTSECorpseControllerUpdate(NTS_SECorpseControllerUpdate nts)
    {

        Creature creatureCorpse = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDObjectCorpse);
        Creature creatureEat = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDObjectEat);

        if (creatureEat != null)
        {
            creatureEat.LinkedCreatureStatusController.StatusCorpseController.TimeStampLastConsumed = nts.TimeStamp;
        }

        if (creatureCorpse != null)
        {
            creatureCorpse.LinkedCreatureStatusController.StatusCorpseController.CurrentValue = nts.FullCorpseValue;
            creatureCorpse.LinkedCreatureStatusController.StatusCorpseController.ValueEatenTakenByEat = nts.FullValueByEat;
            creatureCorpse.LinkedCreatureStatusController.StatusCorpseController.ValueEatenTakenByExplosion = nts.FullValueByExplosion;
            creatureCorpse.LinkedCreatureStatusController.StatusCorpseController.ValueEatenTakenByAcid = nts.FullValueByAcid;

            creatureCorpse.LinkedCreatureLookController.TryUpdateDismemberController();

            // The ContainsKey check keeps repeated updates from adding the body mass SE twice.
            if (!creatureCorpse.LinkedCreatureStatusController.SEs.ContainsKey(SE_ITEMID_BODYMASS))
            {
                creatureCorpse.LinkedCreatureStatusController.SEs.Add(SE_ITEMID_BODYMASS, creatureCorpse.LinkedCreatureStatusController.SEBodyMass);
            }

            PlayerNpcController.TryReInitExistingCreatureS(creatureCorpse);
        }
        

    }


    /// <summary>
    /// Public entry to the explosion and acid corpse-damage rule, for callers outside this class.
    /// </summary>
    public static void CheckCorpseValueByAddingExplosionDamageDirect(CreatureStatusController statusController, float explosionDamage, float acidDamage)
    {
        CheckCorpseValueByAddingExplosionDamage(statusController, explosionDamage, acidDamage);
    }
    /// <summary>
    /// Applies half of each damage value to a dead creature's corpse, capped so that explosion plus
    /// acid never bring CurrentValue below MAX_MIN_CORPSE_VALUE. Explosion is taken first, then
    /// acid from what remains. Example: value 50, acid 100 and no explosion gives acid 50, capped
    /// to 40, leaving 10.
    /// </summary>
    private static void CheckCorpseValueByAddingExplosionDamage(CreatureStatusController statusController, float explosionDamage, float acidDamage)
    {
        if (!statusController.IsDead()) { return; } // Must be dead - corpse

        int maxDamageByExplosion = statusController.StatusCorpseController.CurrentValue - MAX_MIN_CORPSE_VALUE;
        // A corpse already below the floor gets a negative cap, so it is clamped to 0 and loses
        // nothing more.
        if (maxDamageByExplosion < 0) { maxDamageByExplosion = 0; }

        int damageByExplosion = (int)(explosionDamage * 0.5f);
        if (damageByExplosion > maxDamageByExplosion)
        {
            damageByExplosion = maxDamageByExplosion;
        }


        // This cap subtracts the explosion damage dealt. With a value of 50 and an explosion of 30
        // it gives 50 - 15 - 10 = 25 left for acid.
        int tempValue = statusController.StatusCorpseController.CurrentValue - damageByExplosion - MAX_MIN_CORPSE_VALUE;
        if (tempValue < 0) { tempValue = 0; }
        int maxDamageByAcid = tempValue;

        int damageByAcid = (int)(acidDamage * 0.5f);
        if (damageByAcid > maxDamageByAcid)
        {
            damageByAcid = maxDamageByAcid;
        }

        // When neither kind of damage has an effect, no packet is built or sent.
        if (damageByExplosion <= 0 && damageByAcid <= 0) { return; }

        Log.Writeln(damageByExplosion + " " + damageByAcid);


        int value = statusController.StatusCorpseController.CurrentValue - damageByExplosion - damageByAcid;

        // NTS
        NTS_SECorpseControllerUpdate nts = new NTS_SECorpseControllerUpdate();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDObjectCorpse = NTIdentityManager.GetIDOfObject(statusController.ReferencedObject);
        // -1 marks the packet as having no eater, so the apply step leaves every creature's
        // last-consumed time alone.
        nts.NTIdentityIDObjectEat = -1;
        nts.FullCorpseValue = value;
        nts.FullValueByEat = statusController.StatusCorpseController.ValueEatenTakenByEat;
        nts.FullValueByExplosion = statusController.StatusCorpseController.ValueEatenTakenByExplosion + damageByExplosion;
        nts.FullValueByAcid = statusController.StatusCorpseController.ValueEatenTakenByAcid + damageByAcid;

        NTSECorpseControllerUpdate(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSECorpseControllerUpdateServer(nts);
    }
    #endregion

    #region StatusFoodController NTS

    /// <summary>
    /// Adds value to the creature's food FinalValue and applies and sends it as a food update.
    /// IsFood true sends it through the food branch of the handler, including the overeat check.
    /// </summary>
    public static void NTSendSEFoodControllerUpdateAnimalServer(CreatureStatusController statusController, float value)
    {
        NTS_SEConsumeControllerUpdate nts = new NTS_SEConsumeControllerUpdate();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDObject = statusController.GetNTIdentity().ID;
        nts.NewValue = statusController.StatusFoodController.FinalValue + value;
        nts.IsFood = true; // animal food is handle like food

        NTSEConsumeControllerUpdate(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEConsumeControllerUpdateServer(nts);
    }

    /// <summary>
    /// Feeding from a supply bag: the target's food rises by consumeValue, and the apply step takes
    /// one animal-feed unit from the feeder's bag.
    /// </summary>
    public static void NTSEConsumeControllerFeedUpdateServer(CreatureStatusController statusController, Npc npcFeeder, float consumeValue)
    {
        NTS_SEConsumeControllerUpdate nts = new NTS_SEConsumeControllerUpdate();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDObject = statusController.GetNTIdentity().ID;
        nts.NTIdentityIDObjectFeeder = npcFeeder.NTIdentity.ID;
        nts.NewValue = statusController.StatusFoodController.FinalValue + consumeValue;
        nts.IsFeedSupplyBag = true;

        NTSEConsumeControllerUpdate(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEConsumeControllerUpdateServer(nts);
    }

    /// <summary>
    /// Builds a consume update for a food item, a supply bag, a drink or animal food. Only a plain
    /// item carries its item ID and its own ConsumeValue; the other three use consumeValue and send
    /// -1 as the item ID.
    /// </summary>
    public static void NTSEConsumeControllerUpdateServer(CreatureStatusController statusController, ItemConsumable item, bool isSupplyBag, bool isDrink, bool isAnimal, float consumeValue, byte errorType = 0)
    {
        NTS_SEConsumeControllerUpdate nts = new NTS_SEConsumeControllerUpdate();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDObject = statusController.GetNTIdentity().ID;
        nts.ItemConsumableID = (isSupplyBag || isAnimal || isDrink) ? -1 : item.PSIItem.ID; // We have no item that the non main player has to take
        nts.NewValue = statusController.StatusFoodController.FinalValue + (isSupplyBag || isAnimal || isDrink ? consumeValue : item.PSIConsume.ConsumeValue);
        nts.ErrorType = errorType; // We have only one for now

        // IsFood depends on the item's type, so a non-food consumable leaves the food branch of
        // the handler untouched.
        nts.IsFood = item is ItemFood;
        nts.IsSupplyBag = isSupplyBag;
        nts.IsDrink = isDrink;
        nts.IsAnimal = isAnimal;
        NTSEConsumeControllerUpdate(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEConsumeControllerUpdateServer(nts);
    }

    public static void NTSEConsumeControllerUpdateClient(NTS_SEConsumeControllerUpdate nts)
    {
        NTSEConsumeControllerUpdate(nts);
    }

    /// <summary>
    /// Shared apply step for consume updates. The flags are tested in order and several branches
    /// return early: a feeder bag returns after its unit count, animals and supply bags after their
    /// value update. Only plain items and drinks reach the item-driven mood, trait and SE steps at
    /// the end.
    /// </summary>
    private static void NTSEConsumeControllerUpdate(NTS_SEConsumeControllerUpdate nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null) { return; }

        if (nts.IsFeedSupplyBag)
        {
            statusController.StatusFoodController.UpdateFromServer(nts.TimeStamp, nts.NewValue);

            Npc npcFeeder = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObjectFeeder);
            // Assumes the feeder ID resolves to an NPC; the feeder's animal-feed count is
            // decremented on every side.
            npcFeeder.NpcItemUseController.SupplyBagController.UnitsAnimalFeed--;

            PlayerNpcController.TryReInitExistingCreatureS(npcFeeder);
            return;
        }

        if (nts.IsFood)
        {
            statusController.StatusFoodController.UpdateFromServer(nts.TimeStamp, nts.NewValue);
            // When the food value is over the overeat limit, the count is reset, and the server
            // adds an overeat poisoning of strength 1, which reaches the clients as its own
            // packet.
            if (statusController.StatusFoodController.IsOverEat())
            {
                statusController.StatusFoodController.OverEatCount = 0;
  
                if (NTSettings.IsServer())
                {
                    NTSendAddSEPoisoningsServer(statusController, SE_ITEMID_OVEREATPOISONING, 1);
                }
            }
        }
        if (nts.IsAnimal)
        {
            statusController.StatusFoodController.UpdateFromServer(nts.TimeStamp, nts.NewValue);
            return;
        }
        if (nts.IsSupplyBag)
        {
            statusController.StatusFoodController.UpdateFromServer(nts.TimeStamp, nts.NewValue);
            
            Npc npc = statusController.ReferencedObject as Npc;
            npc.NpcItemUseController.SupplyBagController.UnitsFood--;

            PlayerNpcController.TryReInitExistingCreatureS(npc);
            return;
        }
        // Drinks take one unit from the bag. The server then adds the poisoning SE configured for
        // the bag's drink, with its configured value.
        if (nts.IsDrink)
        {
            Npc npc = statusController.ReferencedObject as Npc;
            npc.NpcItemUseController.SupplyBagController.UnitsDrink--;
            PlayerNpcController.TryReInitExistingCreatureS(npc);

            if (NTSettings.IsServer())
            {
                NTSendAddSEPoisoningsServer(statusController, npc.NpcItemUseController.SupplyBagController.ItemSEIDDrink, npc.NpcItemUseController.SupplyBagController.ConsumeValueDrink);
            }
        }

        ItemConsumable item = ItemDataBase.GetItemByID<ItemConsumable>(nts.ItemConsumableID);
        // If items was not found - so it is not existing, we do not need to proceed any further
        if (item == null) { return; }


        // Add related mood system messages.
        for (int i = 0; i < item.PSIConsume.CausingSMs.Count; i++)
        {
            MoodManager.TryADDSMSelf(statusController, item.PSIConsume.CausingSMs[i], nts.TimeStamp);
        }


        NpcTraitManager.CheckFoodTraitEffect(statusController.ReferencedObject as Npc, item, nts.TimeStamp);

        // Check for adding special effect s by items
        TryAddConsumeSEsServer(statusController, item, nts.TimeStamp);
    }

    /// <summary>
    /// Adds each poisoning SE configured on the item. On food poisoning the NPC also gets a mood
    /// indicator. Clients return inside the loop before the add, because the server sends those SEs
    /// as separate packets.
    /// </summary>
    private static void TryAddConsumeSEsServer(CreatureStatusController statusController, ItemConsumable item, long timeStamp)
    {
        for (int i = 0; i < item.PSIConsume.SEPoisoningInfos.Count; i++)
        {
            int seID = item.PSIConsume.SEPoisoningInfos[i].SEID;
            float seValue = item.PSIConsume.SEPoisoningInfos[i].Value;

            if (seID == SE_ITEMID_FOODPOISONING)
            {
                MoodIndicationManager.TryAddMoodIndicatorToNpc(statusController.ReferencedObject as Npc, MoodIndicationManager.MI_TYPE.FOOD_POISONING, true);
            }

            if (!NTSettings.IsServer()) { return; }
            NTSendAddSEPoisoningsServer(statusController, seID, seValue);
        }
    }

    #endregion

    #region StatusDecay NTS

    /// <summary>
    /// Sends whether the creature is currently decomposing. The controller's SetDecayUpdate applies
    /// it on every side.
    /// </summary>
    public static void NTSEDecayUpdateServer(CreatureStatusController statusController, bool isDecomposing)
    {
        NTS_SEDecayUpdate nts = new NTS_SEDecayUpdate();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDObject = statusController.GetNTIdentity().ID;
        nts.IsDecomposing = isDecomposing;

        NTSEDecayUpdate(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEDecayUpdateServer(nts);

    }

    public static void NTSEDecayUpdateClient(NTS_SEDecayUpdate nts)
    {
        NTSEDecayUpdate(nts);
    }

    private static void NTSEDecayUpdate (NTS_SEDecayUpdate nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null) { return; }
        statusController.SetDecayUpdate(nts);
    }

    #endregion

    #region StatusSleepController NTS

    /// <summary>
    /// Resting mode sent in rest updates. The two sleep modes start sleep recovery; NULL and
    /// LAY_IN_BED do not.
    /// </summary>
    public enum SE_STAY_CONTROLLER_UPDATE_TYPE
    {
        NULL = 0,
        SLEEP_ON_BLOCK = 1,
        SLEEP_IN_BED = 2,
        LAY_IN_BED = 3,
    }

    //player calls this when creature is recovering
    public static void NTSendSEREstControllerUpdateServer(CreatureStatusController statusController, SE_STAY_CONTROLLER_UPDATE_TYPE type, int type2 = 0, bool isBurned = false, float healingFactor = 0f)
    {
        // While AIAnimalManager is collecting a group, the ID is queued and nothing is sent; the
        // group is later sent by NTSendSEREstControllerUpdateAnimalGroupServer. Type2, burn flag
        // and healing factor are not queued.
        if (!NTSettings.IsServer()) { return; }
        if (AIAnimalManager.IS_SEARCH_REST_UPDATE_GROUP)
        {
            AIAnimalManager.SEARCH_REST_UPDATE_GROUP_LIST.Add(statusController.GetNTIdentity().ID);
            return;
        }

        NTS_SERestControllerUpdate nts = new NTS_SERestControllerUpdate();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDObject = statusController.GetNTIdentity().ID;
        nts.Type = (byte)type;
        nts.Type2 = (byte)type2;
        nts.IsBurned = isBurned;
        nts.HealingFactor = healingFactor;

        NTSESleepControllerUpdate(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSERestControllerUpdateServer(nts);
    }

    public static void NTSESleepControllerUpdateClient(NTS_SERestControllerUpdate nts)
    {
        NTSESleepControllerUpdate(nts);
    }

    /// <summary>
    /// Sends one packet for many animals with a shared type. The receiver expands it into single
    /// updates with Type2 0.
    /// </summary>
    public static void NTSendSEREstControllerUpdateAnimalGroupServer(List<int> ntIdentidyIds, SE_STAY_CONTROLLER_UPDATE_TYPE type)
    {
        if (!NTSettings.IsServer()) { return; }

        NTS_SERestControllerAnimalGroupsUpdate nts = new NTS_SERestControllerAnimalGroupsUpdate();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)type;
        nts.NTIdentityIDs = ntIdentidyIds.ToArray();

        NTSESleepControllerUpdateAnimalUpdateClient(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSERestControllerAnimalGroupsUpdateServer(nts);
    }

    /// <summary>
    /// Public because clients receive the group packet here directly. The server also calls it to
    /// apply the same expansion locally.
    /// </summary>
    public static void NTSESleepControllerUpdateAnimalUpdateClient(NTS_SERestControllerAnimalGroupsUpdate nts)
    {
        for (int i = 0; i < nts.NTIdentityIDs.Length; i++)
        {
            NTS_SERestControllerUpdate n = new NTS_SERestControllerUpdate();
            n.TimeStamp = nts.TimeStamp;
            n.Type = nts.Type;
            n.Type2 = 0;
            n.NTIdentityIDObject = nts.NTIdentityIDs[i];
            NTSESleepControllerUpdate(n);
        }
        
    }

    /// <summary>
    /// Shared apply step for rest changes. If the creature was sleeping, the sleep that just ended
    /// is rated for mood and recovery stops. Recovery restarts if the new type is a sleep type. The
    /// last type is then stored, and the healing factor is re-applied to all effects if it changed.
    /// </summary>
    private static void NTSESleepControllerUpdate(NTS_SERestControllerUpdate nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null) { return; }

        CreatureAttributeController cac = Creature.TryGetCreatureAttributeController(statusController.ReferencedObject);

        SE_STAY_CONTROLLER_UPDATE_TYPE type = (SE_STAY_CONTROLLER_UPDATE_TYPE)nts.Type;

        // The checks use the previous type, so they rate the sleep that is ending, not the one
        // starting.
        if (statusController.LastSEStayControllerUpdate == SE_STAY_CONTROLLER_UPDATE_TYPE.SLEEP_ON_BLOCK || statusController.LastSEStayControllerUpdate == SE_STAY_CONTROLLER_UPDATE_TYPE.SLEEP_IN_BED)
        {
            MoodFunctions.CheckOverSleep(statusController, nts.TimeStamp);

            if (statusController.LastSEStayControllerUpdate == SE_STAY_CONTROLLER_UPDATE_TYPE.SLEEP_ON_BLOCK)
                MoodFunctions.CheckSleptNotInBed(statusController, nts.TimeStamp);
            if (statusController.LastSEStayControllerUpdate == SE_STAY_CONTROLLER_UPDATE_TYPE.SLEEP_IN_BED)
                MoodFunctions.CheckSleptInBed(statusController, nts.TimeStamp, statusController.LastSEStayControllerType, nts.IsBurned);




            statusController.StatusSleepController.SetRecovering(nts.TimeStamp, false);
        }

        if (type == SE_STAY_CONTROLLER_UPDATE_TYPE.SLEEP_ON_BLOCK || type == SE_STAY_CONTROLLER_UPDATE_TYPE.SLEEP_IN_BED)
        {
            statusController.StatusSleepController.SetRecovering(nts.TimeStamp, true);
        }

        statusController.LastSEStayControllerUpdate = type;
        statusController.LastSEStayControllerType = nts.Type2;


        // Effective factor is 1 plus the healing-factor attribute, read before and after
        // ChangeHealingFactor so the two can be compared.
        float healingFactor = 1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue((Creature)statusController.ReferencedObject, NpcAttributeManager.ATT_MOD.HEALING_FACTOR);
        statusController.StatusAttributeController.ChangeHealingFactor(nts.HealingFactor);
        float newHealingFactor = 1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue((Creature)statusController.ReferencedObject, NpcAttributeManager.ATT_MOD.HEALING_FACTOR);

        // An unchanged factor leaves the effects alone.
        if (healingFactor == newHealingFactor) { return; }

        // Effects are rescaled in two passes, first with the old factor, then with the reciprocal
        // of the new one. Old attribute 0.5 and new 0 give passes with 1.5 and then 1.
        newHealingFactor = 1 / newHealingFactor;
        UpdateAllHealingFactors(statusController, healingFactor, nts.TimeStamp);
        UpdateAllHealingFactors(statusController, newHealingFactor, nts.TimeStamp);

    }

    

    /// <summary>
    /// Passes the factor to every SE. Injuries report how much damage the change moved, and that
    /// amount is taken out of the bleeding total. Bleeding damage is then rebuilt from the injuries
    /// still bleeding.
    /// </summary>
    private static void UpdateAllHealingFactors(CreatureStatusController statusController, float factor, long timeStamp)
    {
        foreach (KeyValuePair<int, SEBase> i in statusController.SEs)
        {
            float damageByFactor = 0;
            i.Value.UpdateHealingFactor(factor, ref damageByFactor, timeStamp);

            if (i.Value is SEInjury)
            {
                RemoveSEInjuryDamageFromSEBleeding(statusController, damageByFactor);
            }
        }

        RecaluclateBleedingDamageOnly(statusController, timeStamp);
    }

    #endregion

    #region StatusAttributeController NTS

    /// <summary>
    /// The hurt mood check runs everywhere; the speed penalty part is server-only. Hurt factor is
    /// bucketed into 0..3: 0.6 * 4 = 2.4 gives state 2, so run and work speed each change by -0.3.
    /// </summary>
    private static void UpdateStatusAttributeControllerBoth(CreatureStatusController statusController)
    {
        MoodFunctions.CheckHurtFactor(statusController);

        if (!NTSettings.IsServer()) { return; }
        float hurtFactor = statusController.StatusAttributeController.SEInjuryHurtFactor;
        int state = Mathf.Clamp((int)(hurtFactor * 4f), 0, 3);
        int stateSpeed = Mathf.Clamp((int)(hurtFactor * 4f), 0, 3);

        bool sendServer = false;
        if (statusController.StatusAttributeController.LastStateRunSpeedInjuries != state)
        { sendServer = true; }
        if (statusController.StatusAttributeController.LastStateWorkSpeedInjuries != stateSpeed)
        { sendServer = true; }

        // Both cached states are stored before the early return, so the next tick compares against
        // this tick's values.
        statusController.StatusAttributeController.LastStateRunSpeedInjuries = state;
        statusController.StatusAttributeController.LastStateWorkSpeedInjuries = stateSpeed;
        if (!sendServer) { return; }

        float valueRunSpeed = state * INJURY_MODIFIER_RUNSPEED;
        float valueWorkSpeed = stateSpeed * INJURY_MODIFIER_WORKSPEED;
        NTSendCreatureAttributesUpdateServer(statusController, StatusAttributeController.CHANGE_TYPE.INJURIES, valueRunSpeed, valueWorkSpeed);
    }



    /// <summary>
    /// Builds a run and work speed change, applies it locally, then sends it if isSendNetwork is
    /// set. A client returns immediately unless isSendNetwork is false, and then it applies the
    /// change without sending.
    /// </summary>
    private static void NTSendCreatureAttributesUpdateServer(StatusController statusController, StatusAttributeController.CHANGE_TYPE type, float runSpeed, float workSpeed, bool isIgnoreAnimal = false,  bool isSendNetwork = true)
    {
        if (!NTSettings.IsServer() && isSendNetwork) { return; }
        if (isIgnoreAnimal && statusController.ReferencedObject is Animal) { return; }

        NTS_SECreatureAttributesUpdate nts = new NTS_SECreatureAttributesUpdate();
        nts.Type = (byte)type;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDCreature = statusController.GetNTIdentity().ID;
        nts.RunSpeed = runSpeed;
        nts.WorkSpeed = workSpeed;

        NTSECreatureAttributesUpdate(nts);

        if (isSendNetwork)
            MainManager.NetworkMainManager.NetworkStatusManager.SendSECreatureAttributesUpdateServer(nts);
    }
    /// <summary>
    /// Poisoning form of the attribute packet. It carries the SE item ID and a factor instead of
    /// speeds. A factor of 0 is sent when a poisoning finishes recovering.
    /// </summary>
    private static void NTSendCreatureAttributesUpdatePoisoingServer(StatusController statusController, StatusAttributeController.CHANGE_TYPE type, int itemID ,float factor, bool isIgnoreAnimal = false, bool isSendNetwork = true)
    {
        if (!NTSettings.IsServer() && isSendNetwork) { return; }
        if (isIgnoreAnimal && statusController.ReferencedObject is Animal) { return; }

        NTS_SECreatureAttributesUpdate nts = new NTS_SECreatureAttributesUpdate();
        nts.Type = (byte)type;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDCreature = statusController.GetNTIdentity().ID;
        nts.ItemID = itemID;
        nts.Factor = factor;

        NTSECreatureAttributesUpdate(nts);

        if (isSendNetwork)
            MainManager.NetworkMainManager.NetworkStatusManager.SendSECreatureAttributesUpdateServer(nts);
    }


    public static void NTSECreatureAttributesUpdateClient(NTS_SECreatureAttributesUpdate nts)
    {
        NTSECreatureAttributesUpdate(nts);
    }

    /// <summary>
    /// Both kinds of attribute packet end in ChangeRunAndWorkSpeed, with the change type telling
    /// them apart.
    /// </summary>
    private static void NTSECreatureAttributesUpdate(NTS_SECreatureAttributesUpdate nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDCreature);
        if (statusController == null) { return; }

        statusController.StatusAttributeController.ChangeRunAndWorkSpeed(nts);
    }
    #endregion

    #region ComponentAttributes


    /// <summary>
    /// Server-only. When RecheckComponentServer reports a change caused by the build component, the
    /// creature's current craft, cook and research speeds are sent. The server does not apply this
    /// packet locally.
    /// </summary>
    public static void NTCheckCreatureComponentAttributesUpdateServer(CreatureStatusController statusController, BuildComponent b)
    {
        if (!NTSettings.IsServer()) { return; }
        if (!statusController.StatusAttributeController.RecheckComponentServer(b)) { return; }

        NTS_SECreatureComponentsAttributesUpdate nts = new NTS_SECreatureComponentsAttributesUpdate();
        nts.Type = (byte)0;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDCreature = statusController.GetNTIdentity().ID;
        nts.CraftSpeed = statusController.StatusAttributeController.NIAComponentCraftSpeed.Value;
        nts.CookSpeed = statusController.StatusAttributeController.NIAComponentCookSpeed.Value;
        nts.ResearchSpeed = statusController.StatusAttributeController.NIAComponentResearchSpeed.Value;

        MainManager.NetworkMainManager.NetworkStatusManager.SendSESECreatureComponentsAttributesUpdateServer(nts);
    }

    public static void NTSECreatureComponentsAttributesUpdateClient(NTS_SECreatureComponentsAttributesUpdate nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDCreature);
        if (statusController == null) { return; }
        statusController.StatusAttributeController.NTSetComponentAttributesClient(nts);

    }

    #endregion

    /// <summary>
    /// Resets the timer that keeps the health panel visible, so the panel shows again after any
    /// damage. A null controller is ignored.
    /// </summary>
    public static void MAKE_CREATURE_DAMAGE_ACTION(CreatureStatusController statusController, long timeStamp)
    {
        if (statusController == null) { return; }
        statusController.ResetHealthPanelVisibleTimer(timeStamp);
    }


    #region Calculate Health

    /// <summary>
    /// One scratch list shared by all callers. Each call clears it, so a returned list is only
    /// valid until the next call.
    /// </summary>
    static private List<SEBase> sesSorted = new List<SEBase>();
    /// <summary>
    /// Copies the SEs and orders them by TimeStampAdd, oldest first, so health is always rebuilt in
    /// the same order.
    /// </summary>
    private static List<SEBase> GetSESortedList(CreatureStatusController statusController)
    {
        sesSorted.Clear();
        foreach (KeyValuePair<int, SEBase> i in statusController.SEs)
        {
            sesSorted.Add(i.Value);
        }

        sesSorted.Sort((x, y) => { return x.TimeStampAdd.CompareTo(y.TimeStampAdd); });
        return sesSorted;
    }

    /// <summary>
    /// Rebuilds only the bleeding total, from injuries that are still bleeding, at the given time
    /// stamp.
    /// </summary>
    private static void RecaluclateBleedingDamageOnly(CreatureStatusController statusController, long timeStamp)
    {
        statusController.SEBleeding.BleedingDamageSEs = 0;
        List<SEBase> sesSorted = GetSESortedList(statusController);
        foreach (SEBase j in sesSorted)
        {
            if (j is SEInjury)
            {
                SEInjury se = (SEInjury)j;
                if (se.IsBleeding()) { statusController.SEBleeding.BleedingDamageSEs += se.GetBleedingDamageAtTimeStamp(timeStamp); }
            }
        }
    }

    /// <summary>
    /// Rebuilds health from scratch: it resets to MaxHealth and every damage total, then subtracts
    /// each effect's damage at timeStamp. It also gathers the IDs of effects that immobilize and
    /// rebuilds the injury hurt factor. Derived values therefore never drift from the set of active
    /// effects.
    /// </summary>
    private static void RecalculateCreatureStatusController(CreatureStatusController statusController, List<SEBase> ses, long timeStamp)
    {
        statusController.StatusImmobilizedController.ImmobilizedBySEsIDs.Clear();
        statusController.SEBleeding.BleedingDamageSEs = 0;
        statusController.CurrentHealth = statusController.MaxHealth;
        statusController.StatusAttributeController.SEInjuryHurtFactor = 0;
        statusController.CurrentDamageByInjury = 0;
        statusController.CurrentDamageByDisease = 0;
        statusController.CurrentDamageByPoisoning = 0;

        float bleedingDamage = 0;
        float burningDamage = 0;
        float explosionDamage = 0;
        float acidbirnDamage = 0;
        float lightingDamage = 0;

        for (int i = 0; i < ses.Count; i++)
        {
            SEBase j = ses[i];
            // Temporary SEs add their damage to health loss, injury damage and hurt factor alike.
            if (j is SETemporary) // No item check needed - handled by the server
            {
                SETemporary se = (SETemporary)j;
                statusController.CurrentHealth -= se.CurrentDamage;
                statusController.CurrentDamageByInjury += se.CurrentDamage;
                statusController.StatusAttributeController.SEInjuryHurtFactor += se.CurrentDamage;
            }
            if (j is SEInjury)
            {
                
                SEInjury se = (SEInjury)j;
                float damage = se.GetWoundDamageAtTimeStamp(timeStamp);
                
                statusController.CurrentHealth -=damage;
                statusController.CurrentDamageByInjury += damage;
                statusController.StatusAttributeController.SEInjuryHurtFactor += se.GetWoundDamageAtTimeStamp(timeStamp);
                if (se.IsBleeding()) 
                { statusController.SEBleeding.BleedingDamageSEs += se.GetBleedingDamageAtTimeStamp(timeStamp); }
            }
            if (j is SEPoisoning)
            {
                SEPoisoning se = (SEPoisoning)j;
                // Poisoning deals a flat part and a part scaled by MaxHealth. Both go into
                // poisoning damage, not injury damage.
                float damage = se.GetCurrentDamageAtTimeStamp(timeStamp);
                float damageFactor = se.GetCurrentDamageFactorAtTimeStamp(timeStamp, statusController.MaxHealth);
                statusController.CurrentHealth -= damage;
                statusController.CurrentHealth -= damageFactor;
                statusController.CurrentDamageByPoisoning += damage;
                statusController.CurrentDamageByPoisoning += damageFactor;
            }

            if (j.IsImmobilized(timeStamp))
            {
                statusController.StatusImmobilizedController.ImmobilizedBySEsIDs.Add(j.ID);
            }

            // The five shared area-damage SEs are matched by reference. Each damage is truncated
            // to an int, kept for the totals below and taken from health in the same step.
            if (j == statusController.SEBleeding) statusController.CurrentHealth -= bleedingDamage = (int) statusController.SEBleeding.GetTotalBleedDamage(timeStamp);
            if (j == statusController.SEBurning) statusController.CurrentHealth -= burningDamage = (int) statusController.SEBurning.GetFinalDamageAtTimeStamp(timeStamp);
            if (j == statusController.SEExplosion) statusController.CurrentHealth -= explosionDamage = (int) statusController.SEExplosion.GetFinalDamageAtTimeStamp(timeStamp);
            if (j == statusController.SEAcidBurn) statusController.CurrentHealth -= acidbirnDamage = (int) statusController.SEAcidBurn.GetFinalDamageAtTimeStamp(timeStamp);
            if (j == statusController.SELightingStrike) statusController.CurrentHealth -= lightingDamage = (int)statusController.SELightingStrike.GetFinalDamageAtTimeStamp(timeStamp);
        }

        // Area damage joins injury damage only after the loop, so each shared SE is counted once.
        statusController.CurrentDamageByInjury += bleedingDamage;
        statusController.CurrentDamageByInjury += burningDamage;
        statusController.CurrentDamageByInjury += explosionDamage;
        statusController.CurrentDamageByInjury += acidbirnDamage;
        statusController.CurrentDamageByInjury += lightingDamage;

        statusController.StatusAttributeController.SEInjuryHurtFactor += bleedingDamage + burningDamage + explosionDamage + acidbirnDamage; // Lightig strike is not relevant for mood factor
        // The raw hurt total is normalised against MaxHealth by the attribute controller.
        statusController.StatusAttributeController.ReCaluclateSeInjuryHurtFactor(statusController.MaxHealth);

    }

    /// <summary>
    /// Scratch state for UpdateStatusControllerInjuriesBoth, reset at the start of each call.
    /// seIDMortal -1 means no cause has been chosen yet.
    /// </summary>
    static private List<SEBase> sesToRemove = new List<SEBase>();
    static int seIDMortal = -1;
    static StatusManager.KILLTYPE killType = StatusManager.KILLTYPE.DEFAULT;

    /// <summary>
    /// Per-tick injury step. It rebuilds health, advances or ends each injury, expiring and
    /// poisoning SE, removes finished ones, chooses a kill cause when health is gone, clears
    /// finished area effects, then runs the attribute, death, immobilize and dies-in checks in that
    /// order.
    /// </summary>
    private static void UpdateStatusControllerInjuriesBoth(CreatureStatusController statusController)
    {

        sesToRemove.Clear();
        seIDMortal = -1;
        killType = StatusManager.KILLTYPE.DEFAULT;
        long ts = statusController.GetTimeStamp();
        List<SEBase> sesSorted = GetSESortedList(statusController);
        RecalculateCreatureStatusController(statusController, sesSorted, ts);

        // Finished SEs are only collected here and removed after the scan.
        for (int i = 0; i < sesSorted.Count; i ++)
        {
            SEBase j = sesSorted[i];
            if (j is SEInjury)
            {
                SEInjury se = (SEInjury)j;
                CheckBleedingServer(statusController, se);
                // Bleeding is checked before recovery, so an injury whose bleeding just ended is
                // switched to recovery first.
                if (se.IsRecoverFinished(ts))
                {
                    sesToRemove.Add(se);
                }
            }
            else if (j is SEExpire)
            {
                SEExpire se = (SEExpire)j;
                se.RecaluclateState(ts);
                if (se.IsRecoverFinished(ts))
                {
                    sesToRemove.Add(se);
                }
            }
            else if (j is SEPoisoning)
            {
                SEPoisoning se = (SEPoisoning)j;
                se.RecheckState(ts);

                if (se.IsRecoverFinished(ts))
                {
                    // A poisoning that finished recovering sends a 0 factor for its item before
                    // removal, which clears its attribute effect.
                    NTSendCreatureAttributesUpdatePoisoingServer(statusController, StatusAttributeController.CHANGE_TYPE.POISONING, se.ID, 0);
                    sesToRemove.Add(se);
                }
            }
        }

        foreach (SEBase j in sesToRemove)
        {
            NTSendRemoveSEServer(statusController, j.ID);
        }

        #region CheckDieStates

        // Use this primarilly for grouping of all Health Damages - could be done in a better way

        if (statusController.CurrentHealth <= 0 && !statusController.IsDead())
        {
            // When health has run out, an active radiation source makes radiation the cause;
            // otherwise bleeding is chosen. The cause is only set if none was chosen yet.
            if (RadiationManager.IsStatusControllerInActiveRadiation(statusController))
            {
                TrySetKillTypeAndMortalIDIfNotSet(ref killType, ref seIDMortal, StatusManager.KILLTYPE.RADIATION, SE_ITEMID_RADIATIONSICKNESS);
            }
            else
            {
                 TrySetKillTypeAndMortalIDIfNotSet(ref killType, ref seIDMortal, StatusManager.KILLTYPE.BLEEDING, SE_ITEMID_BLEEDING);
            }
           
        }


        if (NTSettings.IsServer() )
        {
            // Dead creatures keep their area effects.
            if (statusController.IsDead()) { return; }

            // Each shared area SE is removed once its recovery is finished; the controller keeps
            // the SE object for later reuse.
            if (statusController.SEs.ContainsKey(SE_ITEMID_BURNING) && statusController.SEBurning.IsRecoverFinished(ts))
            {
                NTSendRemoveSEServer(statusController, SE_ITEMID_BURNING);
            }
            if (statusController.SEs.ContainsKey(SE_ITEMID_EXPLOSION) && statusController.SEExplosion.IsRecoverFinished(ts))
            {
                NTSendRemoveSEServer(statusController, SE_ITEMID_EXPLOSION);
            }
            if (statusController.SEs.ContainsKey(SE_ITEMID_ACIDBURN) && statusController.SEAcidBurn.IsRecoverFinished(ts))
            {
                NTSendRemoveSEServer(statusController, SE_ITEMID_ACIDBURN);
            }
            if (statusController.SEs.ContainsKey(SE_ITEMID_BLEEDING) && statusController.SEBleeding.IsRecoverFinished(ts))
            {
                NTSendRemoveSEServer(statusController, SE_ITEMID_BLEEDING);
            }
            if (statusController.SEs.ContainsKey(SE_ITEMID_LIGHTINGSTRIKE) && statusController.SELightingStrike.IsRecoverFinished(ts))
            {
                NTSendRemoveSEServer(statusController, SE_ITEMID_LIGHTINGSTRIKE);
            }
        }

        // Runs after health was rebuilt, so the kill check sees this tick's health and the chosen
        // kill cause.
        CheckCreatureAttributeEffectsServer(statusController);
        CheckKillCreatureServer(statusController);

        #endregion

        UpdateStatusImmobilizedController(statusController);

        UpdateDiesIn(statusController);
    }


    #endregion

    #region Calculate Creature Death and Immobilized

    /// <summary>
    /// Server-only. Each time the disease timer finishes, every poisoning's LastValue is
    /// recomputed, and an attribute factor is sent only for those whose value changed.
    /// </summary>
    private static void CheckCreatureAttributeEffectsServer(CreatureStatusController statusController)
    {
        if (!NTSettings.IsServer()) { return; }
        if (statusController.IsDead()) { return; }

        statusController.StatusAttributeController.NTTimerUpdateDiseaseAtts.Update();
        if (!statusController.StatusAttributeController.NTTimerUpdateDiseaseAtts.IsFinished()) { return; }

        foreach (KeyValuePair<int, SEBase> i in statusController.SEs)
        {
            if (i.Value is SEPoisoning)
            {
                SEPoisoning se = (SEPoisoning)i.Value;
                float lastValue = se.LastValue;
                se.RecalucateLastValue(NTTimeManager.NTTimeGame);
               
                if (lastValue != se.LastValue)
                {
                    NTSendCreatureAttributesUpdatePoisoingServer(statusController, StatusAttributeController.CHANGE_TYPE.POISONING, se.ID, se.LastValue);
                }
            }
        }
    }

    /// <summary>
    /// Kills at once when a mortal poisoning reaches a value of exactly 1. With active radiation
    /// around, the cause becomes radiation; otherwise the poisoning item ID is stored with
    /// DEFAULT_VALUE.
    /// </summary>
    private static void CheckKillCreaturePoisoningServer(CreatureStatusController statusController, SEPoisoning se)
    {
        if (!NTSettings.IsServer()) { return; }
        if (statusController.IsDead()) { return; }
        if (statusController.IsBlockedAll()) { return; }

        ItemSEPoisoning isp = se.Item as ItemSEPoisoning;
        if (isp == null) { return; }
        if (!isp.IsMortal) { return; }
        if (se.GetCurrentValue(NTTimeManager.NTTimeGame) == 1)
        {
            if (RadiationManager.IsStatusControllerInActiveRadiation(statusController))
            {
                KillCreatureServer(statusController, SE_ITEMID_RADIATIONSICKNESS, StatusManager.KILLTYPE.RADIATION);
            }
            else
            {
                KillCreatureServer(statusController, se.Item.ID, StatusManager.KILLTYPE.DEFAULT_VALUE);
            }
                
        }
    }

    /// <summary>
    /// Order of causes: health at or below 0, using the cause chosen this tick, then an empty food
    /// value (starving), then age past its end (senility). At most one kill per call.
    /// </summary>
    private static void CheckKillCreatureServer(CreatureStatusController statusController)
    {
        if (!NTSettings.IsServer()) { return; }
        if (statusController.IsDead()) { return; }
        if (statusController.IsBlockedAll()) { return; }

        if (statusController.CurrentHealth <= 0)
        {
            KillCreatureServer(statusController, seIDMortal, killType);
        }
        else if (statusController.StatusFoodController.IsZero())
        {
            KillCreatureServer(statusController, SE_ITEMID_STARVING, StatusManager.KILLTYPE.STARVING);
        }
        else if (statusController.StatusAgeController.IsOver(statusController.GetTimeStamp()))
        {
            KillCreatureServer(statusController, SE_ITEMID_SENILITY, StatusManager.KILLTYPE.SENILITY);
        }
    }

    /// <summary>
    /// Used right after an attack. It rebuilds health at the attack's time stamp, so a fatal hit
    /// kills at once instead of on the next tick.
    /// </summary>
    private static void CheckKillCreatureFromAttackServer(CreatureStatusController statusController, int seMortalID, KILLTYPE killType, long timeStamp)
    {
        List<SEBase> sesSorted = GetSESortedList(statusController);
        RecalculateCreatureStatusController(statusController, sesSorted, timeStamp);

        if (statusController.IsDead()) { return; }
        if (statusController.IsBlockedAll()) { return; }

        if (statusController.CurrentHealth <= 0)
        {
            KillCreatureServer(statusController, seMortalID, killType);
        }
    }

    /// <summary>
    /// Sets both outputs only while mortalID is still -1, so the first cause chosen in a tick wins.
    /// </summary>
    private static void TrySetKillTypeAndMortalIDIfNotSet(ref StatusManager.KILLTYPE killtype, ref int mortalID, StatusManager.KILLTYPE newKillType, int newMortalID)
    {
        if (mortalID != -1) { return; }
        killtype = newKillType;
        mortalID = newMortalID;
    }

    #region Bleeding Trigger

    /// <summary>
    /// When an injury's bleeding time is over, the server moves it to recovery. The stamp used is
    /// the moment bleeding finished, not now, so every side's timing matches.
    /// </summary>
    private static void CheckBleedingServer(CreatureStatusController statusController, SEInjury se)
    {
        if (!NTSettings.IsServer()) { return; }
        if (se.IsRecover()) { return; }
        if (!se.IsBleeding()) { return; }
        bool b = se.IsBleedingFinished(statusController.GetTimeStamp());
        if (b)
        {
            NTSendSetRecoverServer(statusController.GetNTIdentity().ID, se.ID, se.GetBleedingFinishedTimeStamp());
        }
    }

    #endregion

    #region Immobilized Trigger

    /// <summary>
    /// Immobilizes at once when a poisoning has reached its immobilizing strength, unless the
    /// creature is dead, already immobilized or fully blocked.
    /// </summary>
    private static void CheckImmobilizedFromPoisoningServer(CreatureStatusController statusController, SEPoisoning se)
    {
        if (!NTSettings.IsServer()) { return; }
        if (statusController.IsDead()) { return; }
        if (statusController.IsImmobilized()) { return; }
        if (statusController.IsBlockedAll()) { return; }

        if (se.IsImmobilized(NTTimeManager.NTTimeGame))
        {
            ImmobilizeCreatureServer(statusController);
        }
    }

    /// <summary>
    /// Decides each tick whether the creature should be immobilized. Reasons are low health, the
    /// food state, or any SE found immobilizing during the rebuild. Two cooldowns stop it from
    /// switching back and forth: the wait timer delays a new immobilize, the active timer delays a
    /// recovery.
    /// </summary>
    private static void UpdateStatusImmobilizedController(CreatureStatusController statusController)
    {
        if (statusController.IsDead()) { return; }
        if (statusController.IsBlockedAll()) { return; }

        // The timers advance on both sides; only the server goes on to decide.
        statusController.StatusImmobilizedController.NTTimerCDImmobilizedByInjuriesActive.Update();
        statusController.StatusImmobilizedController.NTTimerCDImmobilizedByInjuriesWait.Update();

        if (!NTSettings.IsServer()) { return; }

        statusController.StatusImmobilizedController.IsToSetImmobilized = false;

        if (statusController.StatusImmobilizedController.IsImmobilizedHealth())
        {
            statusController.StatusImmobilizedController.IsToSetImmobilized = true;

        }

        if (statusController.StatusFoodController.IsImmobilized())
        {
            statusController.StatusImmobilizedController.IsToSetImmobilized = true;

        }

        if (statusController.StatusImmobilizedController.ImmobilizedBySEsIDs.Count != 0)
        {
            statusController.StatusImmobilizedController.IsToSetImmobilized = true;
        }


        // Immobilizing also sets the active timer with SetMin.
        if (!statusController.IsImmobilized() && statusController.StatusImmobilizedController.IsToSetImmobilized && statusController.StatusImmobilizedController.NTTimerCDImmobilizedByInjuriesWait.IsFinished())
        {
            statusController.StatusImmobilizedController.NTTimerCDImmobilizedByInjuriesActive.SetMin();
            ImmobilizeCreatureServer(statusController);

        }

        // Recovery needs no remaining reason, a finished active timer and
        // IsRemoveImmobilizedAllowed; it then sets the wait and mood timers with SetMin.
        if (statusController.IsImmobilized() && !statusController.StatusImmobilizedController.IsToSetImmobilized)
        {
            if (!statusController.StatusImmobilizedController.NTTimerCDImmobilizedByInjuriesActive.IsFinished()) { return; }

            if (!statusController.StatusImmobilizedController.IsRemoveImmobilizedAllowed()) { return; } // Cannot be set alive - deactivated
            statusController.StatusImmobilizedController.NTTimerCDImmobilizedByInjuriesWait.SetMin();
            statusController.StatusMoodController.NTTimerCDWait.SetMin();
            SetAliveCreatureServer(statusController);
        }
    }

    /// <summary>
    /// The three Test helpers apply the server state changes directly, without any condition
    /// checks.
    /// </summary>
    public static void ImmobilizeTest(Npc npc)
    {
        ImmobilizeCreatureServer(npc.NpcStatusController);
    }
    public static void KillTest(Npc npc)
    {
        KillCreatureServer(npc.NpcStatusController, -1, StatusManager.KILLTYPE.DEFAULT);
    }
    public static void AliveTest(Npc npc)
    {
        SetAliveCreatureServer(npc.NpcStatusController);
    }
    #endregion

    #region Set Creature Dies In

    /// <summary>
    /// DiesIn is -1 unless the food FinalValue is under SHOW_DIES_IN_WHEN, in which case it holds
    /// that value for the status message.
    /// </summary>
    private static void UpdateDiesIn(CreatureStatusController statusController)
    {
        statusController.StatusAttributeController.DiesIn = -1;

        if (statusController.StatusFoodController.FinalValue < SHOW_DIES_IN_WHEN)
        { 
            statusController.StatusAttributeController.DiesIn = statusController.StatusFoodController.FinalValue;
        }

    }

    #endregion

    #region Immobilized Set helper methods

    /// <summary>
    /// Sends an ALIVE state with no item containers or skill info. The combat check then reacts to
    /// the end of the immobilized state.
    /// </summary>
    private static void SetAliveCreatureServer(CreatureStatusController statusController)
    {
        NTS_CreatureStatusState nts = new NTS_CreatureStatusState();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)StatusController.STATE.ALIVE;
        NTS_NpcSkillSyncInfo ntsSkill = NTS_NpcSkillSyncInfo.Null();
        NTS_ItemContainersSpawn ntsItemContainers = NTS_ItemContainersSpawn.Null();

        SendNTCreatureMainStatusUpdateServer(statusController, nts, ntsItemContainers, ntsSkill);
        CombatManager.CheckCombatStopWhenImmobilizeChange(statusController.ReferencedObject);
    }

    /// <summary>
    /// Sends an IMMOBILIZED state. Item containers are created only for a living creature that is
    /// not in a bed and has no linked container yet.
    /// </summary>
    private static void ImmobilizeCreatureServer(CreatureStatusController statusController)
    {
        Creature c = (Creature)statusController.ReferencedObject;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(c);

        NTS_CreatureStatusState nts = new NTS_CreatureStatusState();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Type = (byte)StatusController.STATE.IMMOBILIZED;
        NTS_NpcSkillSyncInfo ntsSkill = NTS_NpcSkillSyncInfo.Null();
        NTS_ItemContainersSpawn ntsItemContainers = NTS_ItemContainersSpawn.Null();

        if (!statusController.IsDead() && statusController.BedNpcSlotCurrent == null && mc.MoveControllerAsItemInfo.LinkedItemContainer == null)
        {
            ntsItemContainers = MainManager.ItemContainerManager.CreateItemContainersDeadCreature(c, mc.GetCurrentTerrainBlock(), AIIF.CalculateWeaponOwnerAfterNpcDrops(c.NTIdentity.OwnerID, statusController.OwnerIDLastHit, c), false);
        }

        SendNTCreatureMainStatusUpdateServer(statusController, nts, ntsItemContainers, ntsSkill);
    }
    /// <summary>
    /// Builds the DEAD state with the mortal SE and kill type, and gives kill skill to the NPC that
    /// hit last. It then creates the dropped item containers and faction reactions before
    /// everything is sent in one update.
    /// </summary>
    private static void KillCreatureServer(CreatureStatusController statusController, int seIDMortal, KILLTYPE killType)
    {
        Creature c = (Creature)statusController.ReferencedObject;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(c);

        NTS_CreatureStatusState nts = new NTS_CreatureStatusState();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.SEIDMortal = seIDMortal;
        nts.Type = (byte)StatusController.STATE.DEAD;
        nts.KillType = (byte)killType;

        NTS_NpcSkillSyncInfo ntsSkill = NTS_NpcSkillSyncInfo.Null();

        Npc n = NTIdentityManager.GetObjectAs<Npc>(statusController.NTIdentityIDLastHit);
        if (n != null)
        {
            // The skill type of the last hit chooses melee or ranged kill skill. Any type other
            // than melee counts as ranged.
            ntsSkill = statusController.SkillTypeLastHit == NpcAttributeManager.SKILL_TYPE.WEAPONS_MEELE ? 
                NpcAttributeManager.ASV_CombatMelee(n, n.ItemCreature.PSICreatureStatusInfo.SkillValueKill) :
                NpcAttributeManager.ASV_CombatRange(n, n.ItemCreature.PSICreatureStatusInfo.SkillValueKill);
        }
        Creature creature = mc.MoveControllerAsItemInfo.LinkedCreature;

        NTS_ItemContainersSpawn ntsItemContainers = NTS_ItemContainersSpawn.Null();


        // Where the drops go, in order: beside the bed for creatures in a bed (or the current
        // block if no block near the bed is found), at the linked creature's position, at the
        // current block when no container is linked yet, or currency only when a container already
        // exists.
        if (statusController.BedNpcSlotCurrent != null) 
        {
            TerrainBlock tb = AIF.GetTerrainBlockAroundBed(statusController);
            if (tb == null) { tb = mc.GetCurrentTerrainBlock();  }

            ntsItemContainers = MainManager.ItemContainerManager.CreateItemContainersDeadCreature(c, tb, AIIF.CalculateWeaponOwnerAfterNpcDrops(c.NTIdentity.OwnerID, statusController.OwnerIDLastHit, c), true);
        }
        else if (mc.MoveControllerAsItemInfo.LinkedCreature != null)
        {
            ntsItemContainers = MainManager.ItemContainerManager.CreateItemContainersDeadCreature(c, TF.GetTerrainBlockByGlobalPosition(mc.MoveControllerAsItemInfo.LinkedCreature.transform.position), AIIF.CalculateWeaponOwnerAfterNpcDrops(c.NTIdentity.OwnerID, statusController.OwnerIDLastHit, c), true);
        }
        else if (mc.MoveControllerAsItemInfo.LinkedItemContainer == null)
        {
            ntsItemContainers = MainManager.ItemContainerManager.CreateItemContainersDeadCreature(c, mc.GetCurrentTerrainBlock(), AIIF.CalculateWeaponOwnerAfterNpcDrops(c.NTIdentity.OwnerID, statusController.OwnerIDLastHit, c), true);
        } else 
        {
            ntsItemContainers = MainManager.ItemContainerManager.CreateItemContainersDeadCreatureCurrencyOnly(c, mc.GetCurrentTerrainBlock(), AIIF.CalculateWeaponOwnerAfterNpcDrops(c.NTIdentity.OwnerID, statusController.OwnerIDLastHit, c));
        }

        // Faction reactions are added only for NPCs that die from starving or radiation.
        Npc npcAffected = statusController.ReferencedObject as Npc;
        if (npcAffected != null) 
        {
            if (killType == KILLTYPE.STARVING)
            {
                AIFactionManager.TryAddFRStarvingServer(npcAffected);
            }
            else if (killType == KILLTYPE.RADIATION)
            {
                List<int> ownerIDs = RadiationManager.GetStatusControllerInActiveRadiationAIPlayerIDs(statusController);
                AIFactionManager.TryAddFRRadiationServer(npcAffected, ownerIDs);
            }
        }

        SendNTCreatureMainStatusUpdateServer(statusController, nts, ntsItemContainers, ntsSkill, creature);
        
    }

    /// <summary>
    /// Wraps state, containers and skill into one packet and applies it locally. It then ends any
    /// breakdown event and sends the packet. The order is fixed: the container rotation is read
    /// before the local apply, and the jobs for the linked creature or container run after the
    /// send.
    /// </summary>
    private static void SendNTCreatureMainStatusUpdateServer(CreatureStatusController statusController, NTS_CreatureStatusState ntsState, NTS_ItemContainersSpawn ntsItemContainers, NTS_NpcSkillSyncInfo ntsSkill, Creature linkedCreature = null)
    {
        NTS_CreatureMainStatusUpdate nts = new NTS_CreatureMainStatusUpdate();
        nts.NTIdentityIDCreature = statusController.GetNTIdentity().ID;
        nts.NTIdentityIDKiller = statusController.NTIdentityIDLastHit;
        nts.ItemContainerRotation = CreateItemContainerRotation(statusController);
        ntsState.IsInBed = CreatureJobOffState.IsInBed(statusController.ReferencedObject);

        Creature c = (Creature)statusController.ReferencedObject;

        nts.NTS_ItemContainersSpawn = ntsItemContainers;
        nts.NTS_CreatureStatusState = ntsState;
        nts.NTS_NpcSkillSyncInfo = ntsSkill;

        // When the state type byte is 2, the prison handling runs before the local apply, and
        // afterwards default jobs are created for a linked creature or the object locked to the
        // linked container.
        if (nts.NTS_CreatureStatusState.Type == 2)
        { 
            AIPrisonManager.NT_AINpcPrisonDieServer(c as Npc, nts.NTS_CreatureStatusState.TimeStamp, NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDKiller));
        }

        NTCreatureMainStatusUpdate(nts);
        MoodManager.TryRemoveNpcBreakDownEventServer(statusController.ReferencedObject as Npc);

        MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureMainStatusUpdateServer(nts);

        if (nts.NTS_CreatureStatusState.Type == 2)
        {
            MoveController mc = Creature.TryGetMoveControllerOfCreature(c);
            if (linkedCreature != null) 
            {
                if (linkedCreature is Npc) { ((Npc)linkedCreature).NpcItemUseController.Clear(); }


                NpcJobManager.TryCreateDefaultJobForNpc(linkedCreature);
                return;
            }
            if (mc.MoveControllerAsItemInfo.LinkedItemContainer != null)

            {

                NpcJobManager.TryCreateDefaultJobForNpc(mc.MoveControllerAsItemInfo.LinkedItemContainer.GetLockedObject());

            }
        }
    }

    /// <summary>
    /// Runs before the new state is applied, so State is the creature's old state. A creature
    /// leaving ALIVE gets a random yaw from 0 to 360; other creatures keep the stored rotation.
    /// </summary>
    private static Vector3 CreateItemContainerRotation(CreatureStatusController statusController)
    {
        MoveController mc = Creature.TryGetMoveControllerOfCreature(statusController.ReferencedObject);

        
        if (statusController.State == StatusController.STATE.ALIVE)
        {
            return new Vector3(0, TRandom.Range(0, 360), 0);
        }
        else
        {
            return mc.MoveControllerAsItemInfo.ItemContainerRotation;
        }
    }

    /// <summary>
    /// Clients spawn the item containers and sync the skill before running the shared apply step,
    /// so both exist when the state changes.
    /// </summary>
    public static void NTCreatureMainStatusUpdateClient(NTS_CreatureMainStatusUpdate nts)
    {
        ItemCreator.SpawnItemContrainersClient(ref nts.NTS_ItemContainersSpawn);
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);

        NTCreatureMainStatusUpdate(nts);
    }

    /// <summary>
    /// Shared apply step for the main status change. It ends combat, clears the immobilize and
    /// decomposing SEs, then applies DEAD, IMMOBILIZED or ALIVE, each with its SEs, mood entries
    /// and AI callbacks. For deaths it then updates relationships, statistics and roles.
    /// </summary>
    private static void NTCreatureMainStatusUpdate(NTS_CreatureMainStatusUpdate nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDCreature);
        if (statusController == null) { return; }

        Creature c = (Creature)statusController.ReferencedObject;
        MoveController mc = Creature.TryGetMoveControllerOfCreature(c);

        CombatManager.SetCreatureInCombatState(c, false); 
        Npc npcKiller = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDKiller);
        StatusController.STATE state = (StatusController.STATE)nts.NTS_CreatureStatusState.Type;

        // Both keys are removed first, so that the Add calls below never meet an existing key when
        // the state changes again.
        statusController.SEs.Remove(SE_ITEMID_IMMOBILIZE);
        statusController.SEs.Remove(SE_ITEMID_DECOMPOSING);

        mc.MoveControllerAsItemInfo.SetItemContainerRotation(nts.ItemContainerRotation);

        if (c is Npc)
        {
            ((Npc)c).NpcItemUseController.AmmoUseController.UnequipAmmo();
        }

        if (state == StatusController.STATE.DEAD)
        {
            if (npcKiller != null) 
            {
                AICF.AICF_StatusControllerKillActionServer(statusController.ReferencedObject, npcKiller);
            }


            // A dead creature is also marked immobilized, and the mortal SE ID is kept for the
            // status panel.
            statusController.StatusAttributeController.SetImmobilized(true, nts.NTS_CreatureStatusState.TimeStamp, true);
            statusController.SetDeadSE(nts.NTS_CreatureStatusState.TimeStamp, nts.NTS_CreatureStatusState.SEIDMortal);
            statusController.SEs.Add(SE_ITEMID_DECOMPOSING, statusController.SEDecomposing);
            statusController.SMs.Add(statusController.SMDead);
            MainManager.NpcManager.SetCreatureMainStatusUpdate(c, nts.NTS_CreatureStatusState);
        }
        else if (state == StatusController.STATE.IMMOBILIZED)
        {
            // The active cooldown starts from the server's time stamp, so each side counts it from
            // the same moment.
            statusController.StatusImmobilizedController.NTTimerCDImmobilizedByInjuriesActive.ReInitFromTimeStamp(nts.NTS_CreatureStatusState.TimeStamp);
            statusController.StatusAttributeController.SetImmobilized(true, nts.NTS_CreatureStatusState.TimeStamp, false);
            statusController.SetImmobilizedSE(nts.NTS_CreatureStatusState.TimeStamp);
            statusController.SEs.Add(SE_ITEMID_IMMOBILIZE, statusController.SEImmobilize);
            // Removes the mood entry with server ID 25 in both the IMMOBILIZED and the ALIVE
            // transition.
            statusController.TryRemoveSMByServerID(25);
            MainManager.NpcManager.SetCreatureMainStatusUpdate(c, nts.NTS_CreatureStatusState);

            if (c.AIController != null) { c.AIController.OnImmobilizeCreature(c, nts.NTS_CreatureStatusState.TimeStamp); }
            if (c is Npc) { AIPrisonManager.OnImmobilizePrisonerAction(c as Npc, nts.NTS_CreatureStatusState.TimeStamp); }
        }
        else if (state == StatusController.STATE.ALIVE)
        {
            
            statusController.StatusAttributeController.SetImmobilized(false, nts.NTS_CreatureStatusState.TimeStamp, false);
            statusController.SetAliveSE(nts.NTS_CreatureStatusState.TimeStamp);
            statusController.TryRemoveSMByServerID(25);

            MainManager.NpcManager.SetCreatureMainStatusUpdate(c, nts.NTS_CreatureStatusState);

            if (c.AIController != null) { c.AIController.OnSetAliveCreature(c, nts.NTS_CreatureStatusState.TimeStamp); }

            // Returning to life removes the container that held the immobilized body.
            mc.MoveControllerAsItemInfo.DestroyLinkedItemContainerWhenSetAlive(nts.NTS_CreatureStatusState.TimeStamp);
        }



        if (state == StatusController.STATE.DEAD) 
        {
            if (npcKiller != null)
            {
                NpcTraitManager.TryMakeTraitActionOnKill(npcKiller, c, nts.NTS_CreatureStatusState.TimeStamp);
                AIStatisticsManager.AddAIPlayerStatisticCreatureFromObject(npcKiller, c.ItemCreature.PSIItem.ID, 0, 1);
                AIRelationShipManager.TryAddRSKilled(c as Npc, npcKiller, nts.NTS_CreatureStatusState.TimeStamp);
            }

            AITameManager.TryMakeAnimalCageOnCreatureDieAction(c, nts.NTS_CreatureStatusState.TimeStamp);
            AITameManager.CheckCreatureDied(c, npcKiller, nts.NTS_CreatureStatusState.TimeStamp);


            // Medic killed action
            AIMedicalManager.NT_RemoveDoctorOnDie_ONDIE(c as Npc);

            // Guard killed action
            AIPrisonManager.NT_RemoveGuardOnDie_ONDIE(c as Npc);

            AIRelationShipManager.TrySetReleationShipLoveOverOnDieBoth(c as Npc, nts.NTS_CreatureStatusState.TimeStamp);
            AIEventTriggerColonistRequestManager.ImpactColonistRequestTimeOnDie(c.NTIdentity.OwnerID);

            AISquadManager.TryUpdateSquadsStillValid(c.NTIdentity.OwnerID);
        }



    }
    #endregion

    #endregion


    #region LinkCreatureToBed
    /// <summary>
    /// Frees the transporter's slot on a bed component, then sends a job that keeps the immobilized
    /// creature in that bed slot.
    /// </summary>
    public static void NTLinkCreatureImmobilizedToBedServer(Npc npcTransporter, BuildComponent buildComponentBed, int slotIndex, ItemUnitResource itemUnit)
    {
        if (buildComponentBed is BuildComponentBed)
        {
            ((BuildComponentBed)buildComponentBed).NT_UnlinkNpcOnSlotServer(npcTransporter, slotIndex);
        }
        
        CreatureJobOffState.SendCreateJobServer(itemUnit.ReferencedObject as Creature, buildComponentBed, slotIndex, CreatureJobOffState.TYPE.BED_IMMOBILIZED, 0, true);
    }


    #endregion

    #region StatusKill

    public enum KILLTYPE
    {
        DEFAULT = 0,
        DEFAULT_VALUE = 1,
        STARVING = 2,
        BLEEDING = 3,
        BURNING = 4,
        EXPLOSION = 5,
        LIGHTING_STRIKE = 6,
        SHOT = 7,
        SENILITY = 8,
        DISEASES = 9,
        MELEE = 10,
        RADIATION = 11,
    }

    /// <summary>
    /// Maps a kill type to a log message key. Types without a key of their own, such as burning or
    /// explosion, use the default key.
    /// </summary>
    public static string GetRightLogInfoDeathMsgKey(CreatureStatusController statusController, KILLTYPE killType)
    {
        if (killType == KILLTYPE.STARVING)
        {
            return "ui_ingame_logmsg_colonist_died_starving";
        }
        else if (killType == KILLTYPE.BLEEDING)
        {
            return "ui_ingame_logmsg_colonist_died_bleeding";
        }
        else if (killType == KILLTYPE.SHOT)
        {
            return "ui_ingame_logmsg_colonist_died_shot";
        }
        else if (killType == KILLTYPE.MELEE)
        {
            return "ui_ingame_logmsg_colonist_died_melee";
        }
        else if (killType == KILLTYPE.SENILITY)
        {
            return "ui_ingame_logmsg_colonist_died_senility";
        }
        else if (killType == KILLTYPE.DEFAULT_VALUE)
        {
            return "ui_ingame_logmsg_colonist_died_value_default";
        }

        return "ui_ingame_logmsg_colonist_died_default";
    }

    #endregion

    #region StatusCaptive

    /// <summary>
    /// Adds or removes the captive SE and the matching attribute infos from the SE item. Adding
    /// uses Add, so the method must not be called twice with isCaptive true without a removal in
    /// between.
    /// </summary>
    public static void SetCaptive(CreatureStatusController statusController, bool isCaptive, long timeStamp)
    {
        if (isCaptive)
        {
            statusController.SEs.Add(SE_ITEMID_CAPTIVE, statusController.SECaptive);
        }
        else
        {
            statusController.SEs.Remove(SE_ITEMID_CAPTIVE);
        }

        ItemSESpecial item = (ItemSESpecial)statusController.SECaptive.Item;
        foreach (NpcAttributeInfo i in item.NpcAttributeInfos)
        {
            // Each info is tagged with the captive cause before it is added or removed.
            i.AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.CAPTIVE;
            if (isCaptive)
            {
                NpcAttributeManager.AddNpcAttributeInfoWeapon(statusController.ReferencedObject as Creature, i, timeStamp);
            }
            else
            {
                NpcAttributeManager.RemoveNpcAttributeInfoWeapon(statusController.ReferencedObject as Creature, i, timeStamp);
            }
        }
    }

    #endregion

    #region StatusBurning

    /// <summary>
    /// A lightning strike applies two SEs in one packet: burning with the burn damage and lightning
    /// strike with the strike damage. The kill check then uses lightning strike as the cause.
    /// </summary>
    public static void NT_AddLightingStrikeServer(CreatureStatusController statusController, ItemAIEvent.AIEventLightningStrikeInfoX psi)
    {
        NTS_SEBurningAddWT ntsBurning = CreateSEBurningServer(statusController, SE_ITEMID_BURNING, SE_ITEMID_BURNING, psi.CreatureLightingBurningDamage);

        NTS_SEBurningAddWT ntsStrike = CreateSEBurningServer(statusController, SE_ITEMID_LIGHTINGSTRIKE, SE_ITEMID_LIGHTINGSTRIKE, psi.CreatureLightingStrikeDamage);

        NTS_SEBurningAddWT[] ntsArray = new NTS_SEBurningAddWT[] { ntsBurning, ntsStrike };
        NTS_SEBurningsAdd nts = new NTS_SEBurningsAdd();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTS_SEBurningAdd = ntsArray;

        NT_SEBurningsAdd(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEBurningsAddServer(nts);
        CheckKillCreatureFromAttackServer(statusController, SE_ITEMID_LIGHTINGSTRIKE, KILLTYPE.LIGHTING_STRIKE, NTTimeManager.NTTimeGame);
    }

    /// <summary>
    /// Builds one burning-style entry. Damage adds to any existing SE of that ID. The shock time is
    /// whichever is longer, a new roll or the remaining one. Immobilize time is rolled when health
    /// minus total damage falls under the item's share; an existing non-zero time replaces it.
    /// </summary>
    private static NTS_SEBurningAddWT CreateSEBurningServer(CreatureStatusController statusController, int seID, int itemID, float damage)
    {
        ItemSEBurning item = ItemDataBase.GetItemSEByID<ItemSEBurning>(itemID);
        // A missing SE item returns the Null entry.
        if (item == null) { return NTS_SEBurningAddWT.Null(); }

        SEBurning seB = null;
        if (statusController.SEs.ContainsKey(seID))
        {
            seB = (SEBurning)statusController.SEs[seID];
        }

        float st = TRandom.Range(item.ShockTime);
        float it = 0;
        float dv = damage;

        if (seB != null)
        {
            dv = seB.CurrentDamage + damage;
        }

        if (seB != null && seB.GetShockTimeLeftAtTimeStamp(NTTimeManager.NTTimeGame) > st)
        {
            st = seB.GetShockTimeLeftAtTimeStamp(NTTimeManager.NTTimeGame);
        }

        // Example: MaxHealth 100, ImmobilizedWhenUnder 0.5, total damage 60: 40 is under 50, so an
        // immobilize time is rolled.
        if (statusController.MaxHealth - dv < statusController.MaxHealth * item.ImmobilizedWhenUnder)
        {
            it = TRandom.Range(item.ImmobilizedTime);
        }

        if (seB != null && seB.CurrentImmobilizedTime != 0 )
        {
            it = seB.GetImmobilizedTime(NTTimeManager.NTTimeGame);
        }

        NTS_SEBurningAddWT nts = new NTS_SEBurningAddWT();
        nts.SEID = seID;
        nts.NTIdentityIDCreature = statusController.GetNTIdentity().ID;
        nts.CurrentDamage = dv;
        nts.ShockTime = st;
        nts.ImmobilizedTime = it;
        return nts;
    }

    /// <summary>
    /// Terrain form of the entry. It carries only the ID and damage; the caller fills in ignite
    /// value and burn time.
    /// </summary>
    private static NTS_SEBurningAddWT CreateSEBurningTerrainStuffServer(StatusController statusController,int seID, int itemID, float damage)
    {
        ItemSEBurning item = ItemDataBase.GetItemSEByID<ItemSEBurning>(itemID);
        if (item == null) { return NTS_SEBurningAddWT.Null(); }

        float dv = damage;

        NTS_SEBurningAddWT nts = new NTS_SEBurningAddWT();
        nts.SEID = seID;
        nts.NTIdentityIDCreature = statusController.GetNTIdentity().ID;
        nts.CurrentDamage = dv;
        return nts;
    }

    /// <summary>
    /// Server entry for fire damage to a creature. It records the dealer, tells the AI, adds the
    /// damage and ignite value onto the current burning SE, and applies and sends the update. It
    /// checks for death, then checks ignition.
    /// </summary>
    public static void BurnStatusControllerServer(CreatureStatusController statusController, object damageDealer, float damageValue, Vector3 firePosition = default(Vector3), float ingniteValue = 0, float burnTime = 0)
    {

        TryAddRightDamageDealer(statusController, damageDealer, NTTimeManager.NTTimeGame, NpcAttributeManager.SKILL_TYPE.WEAPONS_RANGE);
        AICF.AICF_StatusControllerDamageActionServer(statusController.ReferencedObject, damageDealer, damageValue);
        SEBurning seBurning = null;
        if (statusController.SEs.ContainsKey(SE_ITEMID_BURNING))
        {
            seBurning = (SEBurning)statusController.SEs[SE_ITEMID_BURNING];
        }
        NTS_SEBurningAddWT nts1 = new NTS_SEBurningAddWT()
        {
            SEID = SE_ITEMID_BURNING,
            NTIdentityIDCreature = statusController.GetNTIdentity().ID,
            CurrentDamage = damageValue + (seBurning == null ? 0 : seBurning.CurrentDamage),
            IngniteValue = statusController.StatusFireController.IngniteValue + ingniteValue,
            BurnTime = burnTime
        };

        NTS_SEBurningAddWT[] ntsArray = new NTS_SEBurningAddWT[] { nts1 };

        NTS_SEBurningsAdd nts = new NTS_SEBurningsAdd();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTS_SEBurningAdd = ntsArray;

        NT_SEBurningsAdd(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEBurningsAddServer(nts);
        CheckKillCreatureFromAttackServer(statusController, SE_ITEMID_BURNING, KILLTYPE.BURNING, NTTimeManager.NTTimeGame);

        // Runs after the update, so the fire controller already holds the ignite value just added.
        CheckFireIngnite(statusController, firePosition, burnTime);
    }

    /// <summary>
    /// Tree and plant versions only raise the ignite value and then check ignition. They have no
    /// kill check and no damage dealer handling.
    /// </summary>
    public static void BurnStatusControllerTerrainTreeServer(TerrainTreeStatusController statusController, object damageDealer, float damageValue, Vector3 firePosition = default(Vector3), float ingniteValue = 0, float burnTime = 0)
    {
        NTS_SEBurningAddWT nts1 = new NTS_SEBurningAddWT()
        {
            SEID = SE_ITEMID_BURNING,
            NTIdentityIDCreature = statusController.GetNTIdentity().ID,
            CurrentDamage = damageValue,
            IngniteValue = statusController.StatusTreeFireController.IngniteValue + ingniteValue,
            BurnTime = burnTime
        };

        NTS_SEBurningAddWT[] ntsArray = new NTS_SEBurningAddWT[] { nts1 };


        NTS_SEBurningsAdd nts = new NTS_SEBurningsAdd();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTS_SEBurningAdd = ntsArray;

        NT_SEBurningsAdd(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEBurningsAddServer(nts);
        CheckFireIngnite(statusController, firePosition, burnTime);
    }

    public static void BurnStatusControllerTerrainPlantServer(TerrainPlantStatusController statusController, object damageDealer, float damageValue, Vector3 firePosition = default(Vector3), float ingniteValue = 0, float burnTime = 0)
    {
        NTS_SEBurningAddWT nts1 = new NTS_SEBurningAddWT()
        {
            SEID = SE_ITEMID_BURNING,
            NTIdentityIDCreature = statusController.GetNTIdentity().ID,
            CurrentDamage = damageValue,
            IngniteValue = statusController.StatusPlantFireController.IngniteValue + ingniteValue,
            BurnTime = burnTime
        };

        NTS_SEBurningAddWT[] ntsArray = new NTS_SEBurningAddWT[] { nts1 };


        NTS_SEBurningsAdd nts = new NTS_SEBurningsAdd();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTS_SEBurningAdd = ntsArray;

        NT_SEBurningsAdd(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEBurningsAddServer(nts);
        CheckFireIngnite(statusController, firePosition, burnTime);
    }

    public static void NT_SEBurningsAddClient(NTS_SEBurningsAdd nts)
    {
        NT_SEBurningsAdd(nts);
    }

    /// <summary>
    /// Shared apply step for burning packets. Each entry goes to a creature if the ID resolves to
    /// one, otherwise to a tree, then a plant. Terrain objects only gain ignite value, and only
    /// from burning entries.
    /// </summary>
    private static void NT_SEBurningsAdd(NTS_SEBurningsAdd ntss)
    {

        for (int i = 0; i < ntss.NTS_SEBurningAdd.Length; i++)
        {
            NTS_SEBurningAddWT nts = ntss.NTS_SEBurningAdd[i];

            CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDCreature);
            if (statusController == null)
            {
                TerrainTreeStatusController ttsc = GetTerrainTreeStatusController(nts.NTIdentityIDCreature);
                if (ttsc != null)
                {
                    if (nts.SEID == SE_ITEMID_BURNING)
                    {
                        MakeFireIngniteAction(ttsc, nts.IngniteValue, ntss.TimeStamp);
                    }
                }
                else
                {
                    TerrainPlantStatusController tpsc = GetTerrainPlantStatusController(nts.NTIdentityIDCreature);
                    if (tpsc != null)
                    {
                        if (nts.SEID == SE_ITEMID_BURNING)
                        {
                            MakeFireIngniteAction(tpsc, nts.IngniteValue, ntss.TimeStamp);
                        }
                    }
                }

                
                continue; 
            }

            SEBurning seB = null;
            // The SEID picks one of the creature's four shared burning-style SE objects; any other
            // ID is skipped.
            if (nts.SEID == SE_ITEMID_BURNING) { seB = statusController.SEBurning; }
            if (nts.SEID == SE_ITEMID_LIGHTINGSTRIKE) { seB = statusController.SELightingStrike; }
            if (nts.SEID == SE_ITEMID_EXPLOSION) { seB = statusController.SEExplosion; }
            if (nts.SEID == SE_ITEMID_ACIDBURN) { seB = statusController.SEAcidBurn; }

            if (seB == null) { continue; }

            if (!statusController.SEs.ContainsKey(nts.SEID))
            {
                statusController.SEs.Add(nts.SEID, seB);
            }

            // The shared SE is reset, then loaded with the absolute values from the packet.
            // Accumulation happened on the server before sending.
            seB.Reset();
            seB.UpdateFromNTS(ntss.TimeStamp, nts.CurrentDamage, nts.ShockTime, nts.ImmobilizedTime);

            MAKE_CREATURE_DAMAGE_ACTION(statusController, ntss.TimeStamp);

            if (nts.SEID == SE_ITEMID_BURNING)
                MakeFireIngniteAction(statusController, nts.IngniteValue, ntss.TimeStamp);
        }
    }

    /// <summary>
    /// Server entry for explosions hitting creatures. It builds explosion, fire and acid entries
    /// per target into one packet, applies and sends it. Only then does it run, per target, the
    /// kill check, the corpse damage rule and the ignition check, so each check sees the new
    /// damage.
    /// </summary>
    public static void ExplodeStatusControllerServer(List<CombatManager.CombatExplosionEffectInfo> combatExplosionEffectInfos, object damageDealer, Vector3 firePosition)
    {
        
        List<NTS_SEBurningAddWT> ntsWTs = new List<NTS_SEBurningAddWT>();

        for (int i = 0; i < combatExplosionEffectInfos.Count; i ++) 
        {
            CreatureStatusController statusController = combatExplosionEffectInfos[i].StatusController as CreatureStatusController;

            TryAddRightDamageDealer(statusController, damageDealer, NTTimeManager.NTTimeGame, NpcAttributeManager.SKILL_TYPE.WEAPONS_RANGE);
            AICF.AICF_StatusControllerDamageActionServer(statusController.ReferencedObject, damageDealer, combatExplosionEffectInfos[i].ExplosionDamage + combatExplosionEffectInfos[i].FireDamage);

            // Zero amounts add no entry, and if nothing was added the method returns without
            // sending.
            if (combatExplosionEffectInfos[i].ExplosionDamage != 0)
            {
                ntsWTs.Add(CreateSEBurningServer(statusController, SE_ITEMID_EXPLOSION, SE_ITEMID_EXPLOSION, combatExplosionEffectInfos[i].ExplosionDamage));
            }
            if (combatExplosionEffectInfos[i].FireDamage != 0)
            {
                NTS_SEBurningAddWT nts1 = CreateSEBurningServer(statusController, SE_ITEMID_BURNING, SE_ITEMID_BURNING, combatExplosionEffectInfos[i].FireDamage);
                nts1.IngniteValue = combatExplosionEffectInfos[i].IngniteDamage + statusController.StatusFireController.IngniteValue;
                nts1.BurnTime = combatExplosionEffectInfos[i].BurnTime;

                ntsWTs.Add(nts1);
            }

            if (combatExplosionEffectInfos[i].AcidDamage != 0)
            {
                ntsWTs.Add(CreateSEBurningServer(statusController, SE_ITEMID_ACIDBURN, SE_ITEMID_ACIDBURN, combatExplosionEffectInfos[i].AcidDamage));
            }
        }
        
        if (ntsWTs.Count == 0) { return; }


        NTS_SEBurningsAdd nts = new NTS_SEBurningsAdd();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTS_SEBurningAdd = ntsWTs.ToArray();

        NT_SEBurningsAdd(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEBurningsAddServer(nts);

        for (int i = 0; i < combatExplosionEffectInfos.Count; i++)
        {
            CreatureStatusController statusController = combatExplosionEffectInfos[i].StatusController as CreatureStatusController;

            CheckKillCreatureFromAttackServer(statusController, SE_ITEMID_EXPLOSION, KILLTYPE.EXPLOSION, NTTimeManager.NTTimeGame);
            CheckCorpseValueByAddingExplosionDamage(statusController, combatExplosionEffectInfos[i].ExplosionDamage, combatExplosionEffectInfos[i].AcidDamage);
            CheckFireIngnite(statusController, firePosition, combatExplosionEffectInfos[i].BurnTime);
        }



    }

    /// <summary>
    /// Resolves a network ID to a creature's status controller. It returns null when the ID
    /// resolves to no creature; the terrain getters below do the same for trees and plants.
    /// </summary>
    public static CreatureStatusController GetCreatureStatusController(int id)
    {
        Creature c = NTIdentityManager.GetObjectAs<Creature>(id);
        if (c == null) { return null; }
        return Creature.TryGetStatusControllerOfCreature(c);
    }

    public static TerrainTreeStatusController GetTerrainTreeStatusController(int id)
    {
        TerrainTree c = NTIdentityManager.GetObjectAs<TerrainTree>(id);
        if (c == null) { return null; }
        return c.TerrainTreeStatusController;
    }

    public static TerrainPlantStatusController GetTerrainPlantStatusController(int id)
    {
        TerrainPlant c = NTIdentityManager.GetObjectAs<TerrainPlant>(id);
        if (c == null) { return null; }
        return c.TerrainPlantStatusController;
    }

    #endregion

    #region StatusPoisoning

    /// <summary>
    /// Applies a poisoning SE chance entry at creature start, with no damage dealer. Other SE item
    /// types are ignored here.
    /// </summary>
    public static void TryADDSEOnStart(CreatureStatusController statusController, AINpcCreateSEChanceInfo.AINpcCreateSEChance a, long timeStamp)
    {
        ItemSE s = ItemDataBase.GetItemSEByID(a.SEID);

        if (s is ItemSEPoisoning)
        {
            NTS_SEPoisoning nts = new NTS_SEPoisoning();
            nts.ItemID = s.ID;
            nts.Value = a.Value;
            NTAddSEPoisoning(statusController, nts, null, timeStamp);
        }

    }

    /// <summary>
    /// Explosion versions for trees and plants: only fire damage matters, and ignition is checked
    /// after the packet is applied and sent.
    /// </summary>
    public static void ExplodeStatusControllerTerrainTreesServer(List<CombatManager.CombatExplosionEffectInfo> combatExplosionEffectInfos, object damageDealer, Vector3 firePosition)
    {

        List<NTS_SEBurningAddWT> ntsWTs = new List<NTS_SEBurningAddWT>();

        for (int i = 0; i < combatExplosionEffectInfos.Count; i++)
        {
            TerrainTreeStatusController statusController = combatExplosionEffectInfos[i].StatusController as TerrainTreeStatusController;

            if (combatExplosionEffectInfos[i].FireDamage != 0)
            {
                NTS_SEBurningAddWT nts1 = CreateSEBurningTerrainStuffServer(statusController, SE_ITEMID_BURNING, SE_ITEMID_BURNING, combatExplosionEffectInfos[i].FireDamage);
                nts1.IngniteValue = combatExplosionEffectInfos[i].IngniteDamage + statusController.StatusTreeFireController.IngniteValue;
                nts1.BurnTime = combatExplosionEffectInfos[i].BurnTime;

                ntsWTs.Add(nts1);
            }
        }

        if (ntsWTs.Count == 0) { return; }

        NTS_SEBurningsAdd nts = new NTS_SEBurningsAdd();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTS_SEBurningAdd = ntsWTs.ToArray();

        NT_SEBurningsAdd(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEBurningsAddServer(nts);

        for (int i = 0; i < combatExplosionEffectInfos.Count; i++)
        {
            TerrainTreeStatusController statusController = combatExplosionEffectInfos[i].StatusController as TerrainTreeStatusController;

            CheckFireIngnite(statusController, firePosition, combatExplosionEffectInfos[i].BurnTime);
        }
    }

    public static void ExplodeStatusControllerTerrainPlantsServer(List<CombatManager.CombatExplosionEffectInfo> combatExplosionEffectInfos, object damageDealer, Vector3 firePosition)
    {
        List<NTS_SEBurningAddWT> ntsWTs = new List<NTS_SEBurningAddWT>();

        for (int i = 0; i < combatExplosionEffectInfos.Count; i++)
        {
            TerrainPlantStatusController statusController = combatExplosionEffectInfos[i].StatusController as TerrainPlantStatusController;

            if (combatExplosionEffectInfos[i].FireDamage != 0)
            {
                NTS_SEBurningAddWT nts1 = CreateSEBurningTerrainStuffServer(statusController, SE_ITEMID_BURNING, SE_ITEMID_BURNING, combatExplosionEffectInfos[i].FireDamage);
                nts1.IngniteValue = combatExplosionEffectInfos[i].IngniteDamage + statusController.StatusPlantFireController.IngniteValue;
                nts1.BurnTime = combatExplosionEffectInfos[i].BurnTime;

                ntsWTs.Add(nts1);
            }
        }

        if (ntsWTs.Count == 0) { return; }

        NTS_SEBurningsAdd nts = new NTS_SEBurningsAdd();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTS_SEBurningAdd = ntsWTs.ToArray();

        NT_SEBurningsAdd(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEBurningsAddServer(nts);

        for (int i = 0; i < combatExplosionEffectInfos.Count; i++)
        {
            TerrainPlantStatusController statusController = combatExplosionEffectInfos[i].StatusController as TerrainPlantStatusController;

            CheckFireIngnite(statusController, firePosition, combatExplosionEffectInfos[i].BurnTime);
        }
    }

    #region SE_SELF

    /// <summary>
    /// Adds an expiring SE locally under a fresh ID from SEIDSERVER. Only ItemSEExpire items are
    /// used, and nothing is sent.
    /// </summary>
    public static void TryADDSESelf(CreatureStatusController statusController, int seID, long timeStamp)
    {
        ItemSE s = ItemDataBase.GetItemSEByID(seID);

        if (s is ItemSEExpire)
        {
            SEExpire se = new SEExpire();
            se.ID = statusController.SEIDSERVER++;
            se.Item = s;
            se.TimeStampAdd = timeStamp;
            se.TimeStampStart = timeStamp;
            statusController.SEs.Add(se.ID, se);
        }

    }

    /// <summary>
    /// Applies a temporary SE packet. State 0 removes the SE. Any other state updates the existing
    /// one or creates it under the packet's SEID.
    /// </summary>
    public static void NT_SEPermanentFromNTS(NTS_SEPermanent nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null) { return; }
        if (nts.State == 0)
        {
            statusController.SEs.Remove(nts.SEID);
        }
        else
        {
            if (statusController.SEs.ContainsKey(nts.SEID))
            {
                SETemporary se = (SETemporary)statusController.SEs[nts.SEID];
                se.State = nts.State;
            }
            else
            {
                SETemporary se = new SETemporary();
                se.StatusController = statusController;
                se.ID = nts.SEID;
                se.Item = ItemDataBase.GetItemSEByID(nts.ItemID);
                se.State = nts.State;
                statusController.SEs.Add(nts.SEID, se);
            }
        }
    }


    #endregion

    #region ADD SE POISONING HELPER


    /// <summary>
    /// Records who hit last, with skill type, owner and time. The kill code later uses this for
    /// skill and drop ownership. A null dealer changes nothing, and dealers that are neither
    /// creatures nor build components only set the skill type.
    /// </summary>
    private static void TryAddRightDamageDealer(CreatureStatusController statusController, object damageDealer, long timeStamp, NpcAttributeManager.SKILL_TYPE skillType)
    {
        if (damageDealer != null)
        {
            statusController.SkillTypeLastHit = skillType;

            if (damageDealer is Creature)
            {
                statusController.NTIdentityIDLastHit = ((Creature)damageDealer).NTIdentity.ID;
                statusController.OwnerIDLastHit = ((Creature)damageDealer).NTIdentity.OwnerID;
                statusController.TimeStampLastHit = timeStamp;
            }
            if (damageDealer is BuildComponent)
            {
                statusController.NTIdentityIDLastHit = ((BuildComponent)damageDealer).NTIdentity.ID;
                statusController.OwnerIDLastHit = ((BuildComponent)damageDealer).NTIdentity.OwnerID;
                statusController.TimeStampLastHit = timeStamp;
            }
        }


    }

    /// <summary>
    /// Returns 0 for a null controller or an absent SE. The key is assumed to hold a poisoning.
    /// </summary>
    public static float GetPoisoningValue(CreatureStatusController statusController, int itemID, long timeStamp)
    {
        if (statusController == null) { return 0; }
        if (statusController.SEs.ContainsKey(itemID))
        {
            return ((SEPoisoning)statusController.SEs[itemID]).GetCurrentValue(timeStamp);
        }

        return 0;
    }
    #endregion

    #region SEPoisoning NTS

    /// <summary>
    /// Wraps one poisoning add into a packet, applies it locally and sends it.
    /// </summary>
    public static void NTSendAddSEPoisoningsServer(CreatureStatusController statusController, int itemID, float value)
    {
        NTS_SEPoisoningInfos nts = new NTS_SEPoisoningInfos();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDObject = statusController.GetNTIdentity().ID;
        nts.NTS_SEPoisonings = new NTS_SEPoisoning[1];
        nts.NTS_SEPoisonings[0] = new NTS_SEPoisoning()
        {
            ItemID = itemID,
            Value = value,
        };
        NTAddSEPoisonings(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEPoisoningsAddServer(nts);
    }

    /// <summary>
    /// Radiation mass add. Entries already at full strength (1 or more) are removed from the
    /// caller's list. The rest go out in one packet with the damage dealer's ID.
    /// </summary>
    public static void NTAddSEPoisoningsMassServer(List<RadiationManager.CreatureRadiationInfo> radiationInfos, int itemID, object damageDealer)
    {
        for (int i = 0; i < radiationInfos.Count; i++)
        {
            float value = GetPoisoningValue(radiationInfos[i].StatusController, itemID, radiationInfos[i].StatusController.GetTimeStamp());
            // i-- steps back after RemoveAt, so the element that moves into this slot is checked
            // too.
            if (value >= 1) 
            { radiationInfos.RemoveAt(i--); continue; }

        }
        if (radiationInfos.Count == 0) { return; }

        NTS_SEPoisiningInfosMass nts = new NTS_SEPoisiningInfosMass();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.ItemID = itemID;
        nts.NTS_SEPoisiningInfoMassSingles = new NTS_SEPoisiningInfoMassSingle[radiationInfos.Count];
        nts.DamageDealer = NTIdentityManager.GetIDOfObject(damageDealer);

        for (int i = 0; i < radiationInfos.Count; i++)
        {
            nts.NTS_SEPoisiningInfoMassSingles[i] = new NTS_SEPoisiningInfoMassSingle()
            {
                NTIdentityIDObject = radiationInfos[i].StatusController.GetNTIdentity().ID,
                Value = radiationInfos[i].Value
            };
        }

        NTAddSEPoisoningsMass(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEPoisoningsMassAddServer(nts);
    }

    public static void NTAddSEPoisoningsMassClient(NTS_SEPoisiningInfosMass nts)
    {
        NTAddSEPoisoningsMass(nts);
    }

    private static void NTAddSEPoisoningsMass(NTS_SEPoisiningInfosMass nts)
    {
        for (int i = 0; i < nts.NTS_SEPoisiningInfoMassSingles.Length; i++)
        {
            CreatureStatusController statusController = GetCreatureStatusController(nts.NTS_SEPoisiningInfoMassSingles[i].NTIdentityIDObject);
            if (statusController == null) { return; }

            NTAddSEPoisoning(statusController, new NTS_SEPoisoning() { ItemID = nts.ItemID, Value = nts.NTS_SEPoisiningInfoMassSingles[i].Value }, NTIdentityManager.GetObjectAs<object>(nts.DamageDealer), nts.TimeStamp);
        }
        
    }

    public static void NTAddSEPoisoningsClient(NTS_SEPoisoningInfos nts)
    {
        NTAddSEPoisonings(nts);
    }

    private static void NTAddSEPoisonings(NTS_SEPoisoningInfos nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null)
        {
            return;
        }

        for (int i = 0; i < nts.NTS_SEPoisonings.Length; i++)
        {
            NTAddSEPoisoning(statusController, nts.NTS_SEPoisonings[i], null, nts.TimeStamp);
        }
    }

    /// <summary>
    /// Adds or strengthens a poisoning keyed by its item ID. Immune creatures are skipped. New SEs
    /// are created with recovery settings and a log message. Withdrawal and overflow are checked
    /// before the value is raised, then the kill, immobilize and damage steps run.
    /// </summary>
    private static void NTAddSEPoisoning(CreatureStatusController statusController, NTS_SEPoisoning nts, object damageDealer, long timeStamp )
    {
        if (((Creature)statusController.ReferencedObject).ItemCreature.PSICreatureStatusInfo.SEsImmune.Contains(nts.ItemID)) { return; }
        SEPoisoning se = statusController.TryGetSEAs<SEPoisoning>(nts.ItemID);

        bool isNew = false;
        if (se == null)
        {
            isNew = true;
        }

        ItemSEPoisoning item = (ItemSEPoisoning)ItemDataBase.GetItemSEByID(nts.ItemID);

        Creature c = statusController.ReferencedObject as Creature;
        if (isNew == true)
        {
            se = new SEPoisoning();
            
            se.StatusController = statusController;
            se.ID = nts.ItemID;
            se.TimeStampAdd = timeStamp;
            se.Item = item;
            se.CurrentMaxRecoverTime = item.MaxRecoverTime;
            // Radiation recovers at 1 over the creature's radiation healing multiplier: a
            // multiplier of 2 halves the recovery time factor to 0.5.
            se.RecoverTimeMultiplier = nts.ItemID == StatusManager.SE_ITEMID_RADIATIONSICKNESS ? 1/c.ItemCreature.PSICreatureStatusInfo.RadiationHealingTimeMultiplier : 1f;

            se.IsImmune = ((Creature)statusController.ReferencedObject).ItemCreature.PSICreatureStatusInfo.SEsImmune.Contains(nts.ItemID);


            statusController.SEs.Add(se.ID, se);

            if (statusController.GetNTIdentity().IsMainOwner()) 
            {

                LogInfo.AddMsgLinkedPosition(
                    LanguageManager.CreateMsg("ui_ingame_logmsg_sepoisoning_add", 
                    new LMColorMsg(Creature.TryGetNemeOfCreature(statusController.ReferencedObject), MainManager.Constants.COLOR_LM_RED),
                    new LMColorMsg(item.Title, MainManager.Constants.COLOR_LM_YELLOW)), statusController.ReferencedObject);
            }
        }

        TrySetStandWithDrawal(statusController, se, timeStamp);
        // A new SE checks overflow with an added value of 0; an existing one checks with the
        // incoming value.
        TrySetPoisoningOverFlowServer(statusController, se, isNew ? 0 : nts.Value);
        float healingFactor = 1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(c, NpcAttributeManager.ATT_MOD.HEALING_FACTOR);
        // Effective factor is 1 / (1 + healing attribute): attribute 0.25 gives 0.8, so items
        // reacting to healing gain 80% of the sent value.
        healingFactor = 1 / healingFactor;

        se.ReInitByValue(timeStamp, nts.Value * ((item.IsReactingToHealingFactor) ? healingFactor : 1));

        float damage = se.GetDamageFromValue(nts.Value, statusController.MaxHealth);
        // The AI damage reaction needs a damage dealer, so adds without a dealer only hurt.
        if (damage != 0 && damageDealer != null)
        {
            AICF.AICF_StatusControllerDamageActionServer(statusController.ReferencedObject, damageDealer, damage);
        }

        CheckKillCreaturePoisoningServer(statusController, se);
        CheckImmobilizedFromPoisoningServer(statusController, se);
        MAKE_CREATURE_DAMAGE_ACTION(statusController, timeStamp);

        AIAchievementManager.UpdateColonistsSEPoisoningAdd(statusController.GetOwnerID(), nts.ItemID);
    }

    /// <summary>
    /// Server-only. When the poisoning would pass 1, the excess times the item's multiplier is
    /// added to its overflow SE. Current 0.8 plus 0.5 gives 0.3 excess, and a multiplier of 2 adds
    /// 0.6.
    /// </summary>
    private static void TrySetPoisoningOverFlowServer(CreatureStatusController statusController, SEPoisoning se, float addValue)
    {
        if (!NTSettings.IsServer()) { return; }

        ItemSEPoisoning iseNew = (ItemSEPoisoning)se.Item;

        if (iseNew.ItemSEPoisoningOverFlowSE.SEOverFlow == 0) { return; }

        float valueProjExc = se.GetCurrentValue(NTTimeManager.NTTimeGame) + addValue - 1;

        if (valueProjExc <= 0) { return; }

        NTSendAddSEPoisoningsServer(statusController, iseNew.ItemSEPoisoningOverFlowSE.SEOverFlow, valueProjExc * iseNew.ItemSEPoisoningOverFlowSE.OverFlowMultiplier);
    }

    /// <summary>
    /// If this poisoning's follow-up SE is already present, this SE is flagged as having withdrawal
    /// and the follow-up is set standing once.
    /// </summary>
    private static void TrySetStandWithDrawal(CreatureStatusController statusController, SEPoisoning se, long timeStamp)
    {
        ItemSEPoisoning curISE = (ItemSEPoisoning)se.Item;

        if (curISE.ItemSEPoisoningFollowSE.SEFollow == 0) { return; } // No follow SE

        if (!statusController.SEs.ContainsKey(curISE.ItemSEPoisoningFollowSE.SEFollow)) { return; } // Stand with drawal does not exist

        se.HasWithdrawal = true;
        SEPoisoning seFollow = (SEPoisoning)statusController.SEs[curISE.ItemSEPoisoningFollowSE.SEFollow];


        if (seFollow.IsStand) { return; } // Is already standing with drawal - no need to update yet - we have standing with drawal to mitigate spawning more effects
        seFollow.SetStand(timeStamp, true);
    }
    #endregion

    #region SEWithDrawal NTS

    public static void NTSEPoisoningWithdrawalUpdateClient(NTS_SEPoisoningWithdrawalUpdate nts)
    {
        NTSEPoisoningWithdrawalUpdate(nts);
    }

    /// <summary>
    /// Applies a withdrawal update: it sets the follow-up SE's value, ends its standing state and
    /// logs for the owning instance. A missing creature or SE is ignored.
    /// </summary>
    public static void NTSEPoisoningWithdrawalUpdate(NTS_SEPoisoningWithdrawalUpdate nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null) { return; }
        if (!statusController.SEs.ContainsKey(nts.SEID)) { return; }

        SEPoisoning se = (SEPoisoning)statusController.SEs[nts.SEID];
        se.Value = nts.Value;
        se.SetStand(nts.TimeStamp, false);

        if (statusController.GetNTIdentity().IsMainOwner())
        {
            LogInfo.AddMsgLinkedPosition(
                LanguageManager.CreateMsg("ui_ingame_logmsg_sepoisoning_add",
                new LMColorMsg(Creature.TryGetNemeOfCreature(statusController.ReferencedObject), MainManager.Constants.COLOR_LM_RED),
                new LMColorMsg(se.Item.Title, MainManager.Constants.COLOR_LM_YELLOW)), statusController.ReferencedObject);
        }
    }

    /// <summary>
    /// Server-only, run as a poisoning is removed. Without the follow-up SE, the peak is mapped
    /// into the item's peak range; a result of 0 ends here, otherwise a chance roll decides whether
    /// a new follow-up is added. With the follow-up present, its value is raised to at least the
    /// mapped amount and sent as a withdrawal update.
    /// </summary>
    private static void TryAddWithDrawalServer(CreatureStatusController statusController, SEPoisoning se, long timeStamp)
    {
        if (!NTSettings.IsServer()) { return; }

        ItemSEPoisoning item = (ItemSEPoisoning)se.Item;
        if (item.ItemSEPoisoningFollowSE.SEFollow == 0) { return; } // No follow SE
        if (ItemDataBase.GetItemSEByID<ItemSEPoisoning>(item.ItemSEPoisoningFollowSE.SEFollow) == null) { return; }

        bool hasFollowSE = statusController.SEs.ContainsKey(item.ItemSEPoisoningFollowSE.SEFollow);
        if (!hasFollowSE)
        {
            float peak = MathFunctions.Map0To1(se.PeakValue, item.ItemSEPoisoningFollowSE.PeakRange);
            if (peak == 0) { return; }

            float chance = MathFunctions.MapVectorBy(item.ItemSEPoisoningFollowSE.PeakProbability, peak);
            if (!TRandom.GetRandomCheck01(chance)) { return; }

            float value = MathFunctions.MapVectorBy(item.ItemSEPoisoningFollowSE.PeakValue, peak);
            NTSendAddSEPoisoningsServer(statusController, item.ItemSEPoisoningFollowSE.SEFollow, value);
        }
        else
        {
            float peak = MathFunctions.Map0To1(se.PeakValue, item.ItemSEPoisoningFollowSE.PeakRange);
            float value = MathFunctions.MapVectorBy(item.ItemSEPoisoningFollowSE.PeakValue, peak);

            SEPoisoning seFollow = (SEPoisoning)statusController.SEs[item.ItemSEPoisoningFollowSE.SEFollow];
            // Keeps the higher of the computed and existing values, so withdrawal never weakens
            // here.
            value = Mathf.Max(value, seFollow.Value);

            NTS_SEPoisoningWithdrawalUpdate nts = new NTS_SEPoisoningWithdrawalUpdate();
            nts.TimeStamp = NTTimeManager.NTTimeGame;
            nts.NTIdentityIDObject = statusController.GetNTIdentity().ID;
            nts.SEID = seFollow.ID;
            nts.Value = value;

            NTSEPoisoningWithdrawalUpdate(nts);
            MainManager.NetworkMainManager.NetworkStatusManager.SendSEPoisoningWithdrawalUpdateAddServer(nts);
        }
    }

    #endregion

    #region SEInjury NTS

    /// <summary>
    /// Server entry for a new injury. It gets a fresh ID from SEIDSERVER and records the dealer and
    /// AI reaction, then applies and sends. It checks for death at once, and finally calls
    /// SetImmoAfterMin on the dealer's combat controller if it has one. A null item adds nothing.
    /// </summary>
    public static void NTSendAddSEInjuryServer(CreatureStatusController statusController, ItemSEInjury item, float damage, float bleedingDamageDirect, float bleedingDamagePerMinute, float bleedingTime, float recoverTime, float medicateValue, byte bodyPartID, KILLTYPE killType, NTS_NpcSkillSyncInfo ntsSkillInfo, object damageDealer, bool isTarget)
    {
        if (item == null) { return; }

        NTS_SEInjuryAdd nts = new NTS_SEInjuryAdd();
        nts.NTIdentityIDObject = statusController.GetNTIdentity().ID;
        nts.SEID = statusController.SEIDSERVER++;
        nts.ItemID = item.ID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Damage = damage;
        nts.BleedingDamageDirect = bleedingDamageDirect;
        nts.BleedingDamagePerMinute = bleedingDamagePerMinute;
        nts.BleedingTime = bleedingTime;
        nts.RecoverTime = recoverTime;
        nts.BodyPartID = bodyPartID;
        nts.NTS_NpcSkillSyncInfo = ntsSkillInfo;
        nts.IsTarget = isTarget;

        TryAddRightDamageDealer(statusController, damageDealer, NTTimeManager.NTTimeGame, (NpcAttributeManager.SKILL_TYPE)ntsSkillInfo.Type);
        AICF.AICF_StatusControllerDamageActionServer(statusController.ReferencedObject, damageDealer, damage);

        NTAddSeInjury(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEInjuryAddServer(nts);
        CheckKillCreatureFromAttackServer(statusController, nts.SEID, killType, NTTimeManager.NTTimeGame);

        CreatureCombatController combatController = Creature.TryGetCombatControllerOfCreature(damageDealer);
        if (combatController != null)
        {
            combatController.SetImmoAfterMin();
        }
    }

    public static void NTAddSEInjuryClient(NTS_SEInjuryAdd nts)
    {
        NTAddSeInjury(nts);
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
    }

    /// <summary>
    /// Shared apply step for injuries. Times are scaled by the body part's multipliers and by 1 /
    /// (1 + healing attribute). Example: 60 s recovery, multiplier 1 and attribute 0.5 give 60000 /
    /// 1.5 = 40000.
    /// </summary>
    private static void NTAddSeInjury(NTS_SEInjuryAdd nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null) { return; }

        float healingFactor = 1 / (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue((Creature)statusController.ReferencedObject, NpcAttributeManager.ATT_MOD.HEALING_FACTOR));
        StatusBodyPartInfo.StatusBodyPart bodyPart = statusController.StatusBodyPartInfo.GetStatusBodyPartByID(nts.BodyPartID);
        ItemSEInjury item = (ItemSEInjury)ItemDataBase.GetItemSEByID(nts.ItemID);

        SEInjury se = new SEInjury();
        se.StatusController = statusController;
        se.ID = nts.SEID;
        se.Item = item;
        se.Type = nts.BodyPartID;
        se.TimeStampAdd = nts.TimeStamp;
        se.TimeStampBleedingStart = nts.TimeStamp;
        se.TimeStampRecoverStart = nts.TimeStamp;
        se.TimeRecover = (long)(nts.RecoverTime * 1000f * bodyPart.RecoverTimeMultiplier * healingFactor);
        se.BleedingTime = (long)(nts.BleedingTime * 1000f * bodyPart.BleedingTimeMultiplier * healingFactor);
        se.BleedingDamagePerMinute = nts.BleedingDamagePerMinute * bodyPart.BleedingSpeedMultiplier;
        se.Damage = nts.Damage;
        se.BodyPartNameKey = bodyPart.TitleKey;
        // An injury with no bleeding time starts in recovery and never adds to the bleeding SE.
        se.State = nts.BleedingTime <= 0 ? SEInjury.STATE.RECOVER : SEInjury.STATE.BLEEDING;

        statusController.SEs.Add(se.ID, se);
        TryAddSEBleeding(statusController, se, nts.BleedingDamageDirect);

        CreatureLookController lookController = Creature.TryGetLookControllerOfCreature(statusController.ReferencedObject);
        if (lookController != null)
        {
            // Adds a fixed 0.185 to the blood look controller for each injury.
            lookController.AddValueToBloodController(0.185f);
        }

        MAKE_CREATURE_DAMAGE_ACTION(statusController, nts.TimeStamp);

        Npc npcHurt = statusController.ReferencedObject as Npc;
        Npc npcAttacker = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcSkillSyncInfo.NTIdentityIDNpc);
        AIRelationShipManager.AddRSHurt(npcAttacker, npcHurt, nts.TimeStamp, nts.Damage);
    }

    /// <summary>
    /// Bleeding injuries are registered with the single shared bleeding SE, which is cleared when
    /// it is first added, along with their direct bleeding damage.
    /// </summary>
    private static void TryAddSEBleeding(CreatureStatusController statusController, SEInjury se, float bleedingDamageDirect)
    {
        if (!se.IsBleeding()) { return; }

        if (!statusController.SEs.ContainsKey(SE_ITEMID_BLEEDING))
        {
            statusController.SEs.Add(SE_ITEMID_BLEEDING, statusController.SEBleeding);
            statusController.SEBleeding.Clear();
        }

        statusController.SEBleeding.AddDirectSEInjuryDamage(bleedingDamageDirect);
        statusController.SEBleeding.AddSEInjury(se, statusController.GetTimeStamp());
    }

    #endregion

    #region SERemove NTS

    public static void NTSendRemoveSEServer(CreatureStatusController statusController, int seID)
    {
        NTS_SERemove nts = new NTS_SERemove();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDObject = statusController.GetNTIdentity().ID;
        nts.SEID = seID;

        NTRemoveSE(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSERemoveServer(nts);
    }

    public static void NTRemoveSEClient(NTS_SERemove nts)
    {
        NTRemoveSE(nts);
    }

    /// <summary>
    /// Shared removal. Poisonings first drop their mood influence and face expression and check for
    /// withdrawal, which only the server does. The key is then removed, and removing the bleeding
    /// SE also clears its injury list.
    /// </summary>
    private static void NTRemoveSE(NTS_SERemove nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null) { return; }

        if (statusController.SEs.ContainsKey(nts.SEID))
        {
            SEBase se = statusController.SEs[nts.SEID];
            if (se is SEPoisoning)
            {
                MoodFunctions.CheckSEPoisoningMoodInfluence(statusController, (SEPoisoning)se, true);
                TryUpdateFaceExpressionPoisoning(statusController, (SEPoisoning)se, true);
                TryAddWithDrawalServer(statusController, (SEPoisoning)se, nts.TimeStamp);
            }
        }

        statusController.SEs.Remove(nts.SEID);

        if (nts.SEID == SE_ITEMID_BLEEDING)
        {
            statusController.SEBleeding.Clear();
        }
    }

    #endregion

    /// <summary>
    /// Switches an injury to recovery at the given time stamp, not the current time, and sends the
    /// change.
    /// </summary>
    public static void NTSendSetRecoverServer(int ntID, int seID, long timeStamp)
    {
        NTS_SESetRecover nts = new NTS_SESetRecover();
        nts.TimeStamp = timeStamp;
        nts.NTIdentityIDObject = ntID;
        nts.SEID = seID;
        

        NTSetRecover(nts);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSESetRecoverServer(nts);
    }

    public static void NTSetRecoverClient(NTS_SESetRecover nts)
    {
        NTSetRecover(nts);
    }

    /// <summary>
    /// The injury is removed from the bleeding SE before it enters recovery, so it stops adding
    /// bleed damage.
    /// </summary>
    private static void NTSetRecover(NTS_SESetRecover nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null) { return; }

        SEBase se = statusController.SEs[nts.SEID];
        if (se is SEInjury)
        {
            SEInjury seI = (SEInjury)se;
            RemoveSEInjuryFromSEBleeding(statusController, seI, nts.TimeStamp);
            seI.SetRecover(nts.TimeStamp);
        }
    }


    #region SEInjury Helper

    private static void RemoveSEInjuryFromSEBleeding(CreatureStatusController statusController, SEInjury se, long timeStamp)
    {
        statusController.SEBleeding.RemoveSEInjury(se, timeStamp);
    }

    private static void RemoveSEInjuryDamageFromSEBleeding(CreatureStatusController statusController, float value)
    {
        statusController.SEBleeding.RemoveSEInjuryDamage(value);
    }
    #endregion

    #region Merged Medicate Helper
    /// <summary>
    /// Sums the medicate amount every SE still needs at timeStamp; used for the log and treatment
    /// totals.
    /// </summary>
    public static float GetTotalMedicateValue(CreatureStatusController statusController, long timeStamp)
    {
        float totalMedicate = 0;
        foreach (KeyValuePair<int, SEBase> i in statusController.SEs)
        {
            totalMedicate += i.Value.GetRequiredMedicateValue(timeStamp);
        }

        return totalMedicate;
    }

    public static float GetTotalMedicatePoisoningValue(CreatureStatusController statusController, int seID, long timeStamp)
    {
        if (statusController.SEs.ContainsKey(seID))
        {
            return statusController.SEs[seID].GetRequiredMedicatePoisoningValue(timeStamp);
        }
        return 0;
    }

    /// <summary>
    /// Skill gain per unit of medicate actually used; see NTSendMedicateServer.
    /// </summary>
    public static float MEDICATE_BLEEDING_MODIFIER = 0.375f;
    public static float MEDICATE_SKILL_MULTIPLIER = 40;
    public static float MEDICATE_POISONING_SKILL_MULTIPLIER = 2000;
    #endregion

    /// <summary>
    /// Scales both amounts by 1 + the doctor's medicate quality attribute, applies them locally and
    /// measures how much was used. Skill is gained only for what was used: 0.5 general times 40
    /// gives 20, plus 0.01 poisoning times 2000 gives 20, for 40. The packet is sent after the
    /// local apply and includes the skill info.
    /// </summary>
    public static void NTSendMedicateServer(Npc npc, CreatureStatusController statusController, float medicateValue, float medicatePoisoningValue = 0f, int sePoisoningID = -1)
    {
        medicateValue *= 1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.DOCTOR_MEDICATE_QUALITY);
        medicatePoisoningValue *= 1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.DOCTOR_MEDICATE_QUALITY);


        NTS_SEMedicate nts = new NTS_SEMedicate();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDObject = statusController.GetNTIdentity().ID;
        nts.MedicateValue = medicateValue;
        nts.MedicatePoisoningValue = medicatePoisoningValue;
        nts.SEID = sePoisoningID;

        float medicateUsed = NTMedicate(nts);
        float medicatePoisoingUsed = NTMedicatePoisoning(nts);

        int skillValue = (int)(medicateUsed * MEDICATE_SKILL_MULTIPLIER);
        int skillValuePoisoning = (int)(medicatePoisoingUsed * MEDICATE_POISONING_SKILL_MULTIPLIER);


        Log.Writeln(Log.INFO, "Used medicate value: " + medicateUsed + "/" + medicateValue + "/" + GetTotalMedicateValue(statusController, NTTimeManager.NTTimeGame));
        Log.Writeln(Log.INFO, "Used medicate poisoning value: " + medicatePoisoingUsed + "/" + medicatePoisoningValue);


        nts.NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_MedicateServer(npc, skillValue + skillValuePoisoning);
        MainManager.NetworkMainManager.NetworkStatusManager.SendSEMedicateServer(nts);
        AIRelationShipManager.AddRSMedicate(NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcSkillSyncInfo.NTIdentityIDNpc), NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObject), nts.TimeStamp);
    }

    public static void NTMedicateClient(NTS_SEMedicate nts)
    {
        NTMedicate(nts);
        NTMedicatePoisoning(nts);

        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
        AIRelationShipManager.AddRSMedicate(NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcSkillSyncInfo.NTIdentityIDNpc), NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObject), nts.TimeStamp);
    }

    /// <summary>
    /// Spends the medicate amount across SEs in map order. Each SE takes what it needs through the
    /// ref value, and the loop stops when nothing is left. Injuries that reached recovery leave the
    /// bleeding SE; the others give up the damage they healed. Returns the amount used: 10 given
    /// with 3 left returns 7.
    /// </summary>
    private static float NTMedicate(NTS_SEMedicate nts)
    {
        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null) { return 0; }

        float medicateValue = nts.MedicateValue;

        foreach (KeyValuePair<int, SEBase> i in statusController.SEs)
        {
            float diffModified = 0;
            i.Value.Medicate(ref medicateValue, ref diffModified, nts.TimeStamp);

            if (i.Value is SEInjury)
            {
                if (i.Value.IsRecover())
                {
                    RemoveSEInjuryFromSEBleeding(statusController, (SEInjury)i.Value, nts.TimeStamp);
                }
                else
                {
                   
                    RemoveSEInjuryDamageFromSEBleeding(statusController, diffModified);  
                }
            }

           
            if (medicateValue <= 0) { break; }
        }

        return nts.MedicateValue - medicateValue; // the used medicate value
    }

    /// <summary>
    /// Applies poisoning medicate to one SE. It returns 0 when the amount is 0, no SE was named
    /// (-1), or the SE is absent; otherwise it returns the amount used.
    /// </summary>
    private static float NTMedicatePoisoning(NTS_SEMedicate nts)
    {

        CreatureStatusController statusController = GetCreatureStatusController(nts.NTIdentityIDObject);
        if (statusController == null) { return 0; }

        float medicatePoisoningValue = nts.MedicatePoisoningValue;
        if (medicatePoisoningValue == 0 || nts.SEID == -1) { return 0; }

        if (!statusController.SEs.ContainsKey(nts.SEID)) { return 0; }

        statusController.SEs[nts.SEID].MedicatePoisoning(ref medicatePoisoningValue, nts.TimeStamp);

        return nts.MedicatePoisoningValue - medicatePoisoningValue;
    }

    #endregion


    #region Name Callings

    /// <summary>
    /// Current strength of a poisoning SE, or 0 for a null controller, an absent ID or a
    /// non-poisoning SE.
    /// </summary>
    public static float GetSEPoisoningValue(CreatureStatusController statusController, int seID)
    {
        if (statusController == null) { return 0; }
        if (!statusController.SEs.ContainsKey(seID)) { return 0;}

        SEBase se = statusController.SEs[seID];
        if (se is SEPoisoning)
        {
            return ((SEPoisoning)se).GetCurrentValue(NTTimeManager.NTTimeGame);
        }

        return 0;
    }

    // NPCPanel
    public static string CreateSEStrengthStateMessage(int state)
    {
        if (state == 0) { return LanguageManager.GetEntry("status_se_strength00_title"); }
        if (state == 1) { return LanguageManager.GetEntry("status_se_strength01_title"); }
        return LanguageManager.GetEntry("status_se_strength02_title");
    }

    /// <summary>
    /// Dead comes first, then the dies-in countdown when it is set. Otherwise health decides: full
    /// health gives okay, above 0.35 injured, above 0 critical.
    /// </summary>
    public static string CreateSEStatusMessage(CreatureStatusController statusController)
    {
        if (statusController.IsDead()) { return LanguageManager.GetEntry("ui_ingame_sepanel_status_dead"); }
        if (statusController.StatusAttributeController.DiesIn != -1)
        {
            return LanguageManager.GetEntry("ui_ingame_sepanel_status_dies_in") + " " + NTTimeManager.ConvertToCoolMappedValue(statusController.StatusAttributeController.DiesIn);
        }

        float value = statusController.GetHealthValue01();
        if (value >= 1f) { return "okay"; }
        if (value > 0.35f) { return "injured"; }
        if (value > 0f) { return "critical"; }
        return "dead";
    }

    /// <summary>
    /// Pooled panel rows. seInfoStructs is shared and reused by every caller, and
    /// DestroySEInfoStructs hands its rows back to the pool.
    /// </summary>
    static TPool<SEInfoStruct> TPoolSEInfoStructs = new TPool<SEInfoStruct>(1, 1, false);
    static List<SEInfoStruct> seInfoStructs = new List<SEInfoStruct>();
    /// <summary>
    /// Groups SEs by item and type, so several injuries of the same item on the same body part
    /// share one row. Each SE's data is added to its row, and rows are sorted by Priority, highest
    /// first.
    /// </summary>
    public static List<SEInfoStruct> CreateSEInfoStructs(CreatureStatusController statusController)
    {
        seInfoStructs.Clear();

        foreach (KeyValuePair<int, SEBase> i in statusController.SEs)
        {
            SEBase se = i.Value;
            SEInfoStruct seis = SEInfosContainsItem(se.Item, se.Type);
            if (seis == null)
            {
                seis = TPoolSEInfoStructs.GetT();
                seInfoStructs.Add(seis);
            }
            FillUpSEInfoStruct(statusController, seis, se);
        }
        seInfoStructs.Sort((x, y) => { return y.Priority.CompareTo(x.Priority); });
        return seInfoStructs;
    }

    /// <summary>
    /// Linear search for an existing row with the same item and type; returns null if there is
    /// none.
    /// </summary>
    private static SEInfoStruct SEInfosContainsItem(ItemSE item, byte type)
    {
        for (int i = 0; i < seInfoStructs.Count; i++)
        {
            if (seInfoStructs[i].ItemSE == item && seInfoStructs[i].Type == type)
            {
                return seInfoStructs[i];
            }
        }
        return null;
    }

    public static void DestroySEInfoStructs()
    {
        foreach (SEInfoStruct i in seInfoStructs)
        {
            TPoolSEInfoStructs.GiveBackT(i);
        }
        seInfoStructs.Clear();
    }

    /// <summary>
    /// Clears one row and refills it from every SE matching the item and type, which refreshes a
    /// single row without rebuilding the list.
    /// </summary>
    public static void RecreateSpecialSEInfoStruct(CreatureStatusController statusController, ItemSE item, byte type, SEInfoStruct s)
    {
        s.Clear();

        foreach (KeyValuePair<int, SEBase> i in statusController.SEs)
        {
            if (i.Value.Item != item) { continue; }
            if (i.Value.Type != type) { continue; }

            SEBase se = i.Value;
            FillUpSEInfoStruct(statusController, s, se);
        }
    }

    /// <summary>
    /// Adds one SE to a row. The type checks run in order and each later match overwrites Priority,
    /// so a mortal SE always ends at 1. Injury wound damage and bleeding speed add up across the
    /// row, recover and bleeding time keep the highest value, and isRecover follows the last injury
    /// added.
    /// </summary>
    private static void FillUpSEInfoStruct(CreatureStatusController statusController, SEInfoStruct s, SEBase se)
    {
        s.ItemSE = se.Item;
        s.Type = se.Type;
        s.SEs.Add(se);
        long ts = statusController.GetTimeStamp();

        if (se.Item == statusController.SEBurningActive.Item)
        {
            s.Priority = 2;
            s.isRecover = false;
        }

        if (se is SESpecial)
        {
            s.Priority = 1.1f;
            s.isRecover = false;

            if (se.ID == SE_ITEMID_DECOMPOSING) { s.Priority = 1.2f; }
            if (se.ID == SE_ITEMID_BODYMASS) { s.Priority = 1.15f; }
        }
        if (se is SEExpire)
        {
            SEExpire seF = (SEExpire)se;
            s.Priority = 0;
            s.isRecover = true;
            s.RecoverTime = seF.GetRecoverTime(ts);
        }
        if (se is SETemporary)
        {
            SETemporary seT = (SETemporary)se;
            s.Priority = 0.1f;
            s.isRecover = false;
            s.seTemporaryDamage = seT.CurrentDamage;
        }
        if (se is SEInjury)
        {
            SEInjury seI = (SEInjury)se;
            s.Priority = 0.75f;
            s.seInjuryIsBleeding = seI.IsBleeding();

            s.seInjuryWoundDamage += seI.GetWoundDamageAtTimeStamp(ts);
            s.seInjuryRemainingBleedingDamageMedicate += seI.GetRemainingBleedingDamageMedicateAtTimeStamp(ts);

            float timeRecover = seI.GetRecoverTime(ts);
            if (timeRecover > s.RecoverTime) 
            {
                s.RecoverTime = timeRecover; // Show the highest time
            }

            float timeBleeding = seI.GetRemainingBleedingTime(ts);
            if (timeBleeding > s.seInjuryBleedingTime && !seI.IsRecover())
            {
                s.seInjuryBleedingTime = timeBleeding;
            }

            
            s.isRecover = seI.IsRecover();

            s.seInjuryBleedingSpeed += seI.GetBleedingDamagePerMinuteAtTimeStamp(ts);
        }
        if (se is SEBleeding)
        {
            SEBleeding seB = (SEBleeding)se;
            s.Priority = 0.45f;
            s.seBleedingBleedingWounds = seB.SEInjuriesActive.Count;
            s.seBleedingBleedingSpeed = seB.GetTotalBleedSpeed(ts);
            s.seBleedingBleedingTime = seB.GetTotalBleedTime(ts);
            s.seBleedingTotalBleedingDamage = seB.GetTotalBleedDamage(ts);
            s.seBleedingRecoverTime = seB.GetRecoverTime(ts);
            s.isRecover = seB.IsRecover();
        }
        if (se is SEBurning)
        {
            SEBurning seB = (SEBurning)se;
            s.Priority = 0.43f;
            s.seBurningBurningDamage = seB.GetFinalDamageAtTimeStamp(ts);
            s.seBurningShockTime = seB.GetShockTimeLeftAtTimeStamp(ts);
            s.seBurningRecoverTime = seB.GetRecoverTime(ts);
            s.isRecover = seB.IsRecover();
        }
        if (se is SEPoisoning)
        {
            SEPoisoning seP = (SEPoisoning)se;
            // Poisonings the creature is immune to sort last with priority 0; the rest use the
            // item's UI priority.
            s.Priority = seP.IsImmune ? 0f : ((ItemSEPoisoning)seP.Item).UIPriority;
            s.sePoisoningPoisoningDegree = seP.GetCurrentValue(ts);
            s.sePoisoningPeak = seP.PeakValue;
            s.sePoisoningWithdrawalChance = seP.GetWithdrawalChance();
            s.sePoisoningWithdrawalValue = seP.GetWithdrawalValue();
            s.RecoverTime = seP.GetRecoverTime(ts);
            s.isRecover = seP.IsRecover();
        }
        if (se.ID == statusController.MortalSEID)
        {
            s.IsMortal = true;
            s.Priority = 1f;
        }
    }
    #endregion
}
