/*
 * Keeps static registries of nine kinds of animal AI controller and runs their client and server
 * updates, lookup by ID, teardown, save and load. Every network spawn follows one pattern. A
 * server method picks a create-info entry and a placement, packs them with a network seed and the
 * server identity counter into a message, runs the creation locally, then sends the message.
 * Client handlers set their counter from the message and replay the same creation. A respawn timer
 * tops up herds through a spawn-value weighted pick, and a calculator batches herd roaming and
 * sleep commands by distance priority. TRandom, TChance and identity state are shared, so the
 * order of calls inside creation matters.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Static class, so its lists and helpers live for the whole process. Save, Load,
/// GetAIControllerAs, both update loops and DestroyAll all walk the nine controller lists in the
/// same order: herd, nest, defend, quest, attack, pet, cage, carrion, group. A new controller kind
/// has to be added to each of them, and to CheckDestroyAIController, or that method will skip it.
/// </summary>
public static class AIAnimalManager {
    #region Data
    //Behaviours
    public static List<AIControllerAnimalHerd> aiControllersAnimalHerd = new List<AIControllerAnimalHerd>();
    public static List<AIControllerAnimalNest> aiControllersAnimalNest = new List<AIControllerAnimalNest>();
    public static List<AIControllerAnimalDefend> aiControllersAnimalDefend = new List<AIControllerAnimalDefend>();
    public static List<AIControllerAnimalQuest> aiControllersAnimalQuest = new List<AIControllerAnimalQuest>();
    public static List<AIControllerAnimalAttack> aiControllersAnimalAttack = new List<AIControllerAnimalAttack>();
    public static List<AIControllerAnimalPet> aiControllersAnimalPet = new List<AIControllerAnimalPet>();
    public static List<AIControllerAnimalCage> aiControllersAnimalCage = new List<AIControllerAnimalCage>();
    public static List<AIControllerAnimalCarrion> aiControllersAnimalCarrion = new List<AIControllerAnimalCarrion>();
    public static List<AIControllerAnimalGroup> aiControllersAnimalGroup = new List<AIControllerAnimalGroup>();
    
    //Controllers
    public static AIHerdControllerDefaultCaluclator aiHerdControllerDefaultCaluclator = new AIHerdControllerDefaultCaluclator();
    /// <summary>
    /// Owns the cooldown that triggers new herds from UpdateAIAnimalManagerServer. ReInitStartGame
    /// restarts its timer and Save and Load carry the timer state, but Init leaves it alone.
    /// </summary>
    public static AIAnimalGroupRespawnController aiAnimalGroupRespawnController = new AIAnimalGroupRespawnController();

    //Dynamic Creates from Items
    public static Dictionary<string, AIHerdSpawnInfoContainer> AIHerdSpawnInfos = new Dictionary<string, AIHerdSpawnInfoContainer>();
    #endregion

    #region GameContent-Stuff
    /*-------------------AIAnimalHerdSpawnInfos-------------------*/
    public static void LoadAIHerdSpawnInfo(AIHerdSpawnInfoContainer a) {
        // Keyed by the container's KeyThis, which herd spawn messages carry as AIInfoKey. Loading
        // a second container with the same key makes Dictionary.Add throw ArgumentException
        // instead of replacing the first one.
        AIHerdSpawnInfos.Add(a.KeyThis, a);
    }
    /// <summary>
    /// Returns null for an unknown key instead of throwing the KeyNotFoundException that a plain
    /// dictionary indexer would.
    /// </summary>
    public static AIHerdSpawnInfoContainer GetAIHerdSpawnInfoContainerByKey(string key) {
        if (AIAnimalManager.AIHerdSpawnInfos.ContainsKey(key)) {
            return AIAnimalManager.AIHerdSpawnInfos[key];
        }
        return null;
    }

    #endregion
    #region Init/Destroy/Save/Load
    /// <summary>
    /// Resets only the herd priority calculator: it creates new empty priority slots and calls
    /// SetMin on both check timers. Unlike ReInitStartGame, it leaves the respawn cooldown in
    /// whatever state it already had.
    /// </summary>
    public static void Init() {
        AIAnimalManager.aiHerdControllerDefaultCaluclator.ReInitStartGame();
    }
    /// <summary>
    /// Restarts the respawn cooldown with a fresh random draw from ANIMALGROUP_SPAWN_RATE, then
    /// rebuilds the priority slots. The new slots start with empty herd lists, so no roaming or
    /// sleep batches go out until RecheckPriorities fills them again.
    /// </summary>
    public static void ReInitStartGame() {
        AIAnimalManager.aiAnimalGroupRespawnController.Init();
        AIAnimalManager.aiHerdControllerDefaultCaluclator.ReInitStartGame();
    }
    /// <summary>
    /// Clears only the nine controller lists. Destroy is not called on the controllers.
    /// AIHerdSpawnInfos, the respawn timer and the priority slots' herd lists keep their contents;
    /// the slots drop their old herds the next time RecheckPriorities runs.
    /// </summary>
    public static void DestroyAll() {
        AIAnimalManager.aiControllersAnimalHerd.Clear();
        AIAnimalManager.aiControllersAnimalNest.Clear();
        AIAnimalManager.aiControllersAnimalDefend.Clear();
        AIAnimalManager.aiControllersAnimalQuest.Clear();
        AIAnimalManager.aiControllersAnimalAttack.Clear();
        AIAnimalManager.aiControllersAnimalPet.Clear();
        AIAnimalManager.aiControllersAnimalCage.Clear();
        AIAnimalManager.aiControllersAnimalCarrion.Clear();
        AIAnimalManager.aiControllersAnimalGroup.Clear();
    }
    /// <summary>
    /// Collects one save record per live controller plus the respawn timer state. Records follow
    /// list order, and Load appends them in that same order, so herd order after a load matches the
    /// saved order.
    /// </summary>
    public static SaveAIAnimalManager Save() {
        // Herds go into a fixed-size array allocated from the current herd count. Every other kind
        // is appended to a list that the new SaveAIAnimalManager must already hold, because Add is
        // called on those lists without creating them here.
        SaveAIAnimalManager save = new SaveAIAnimalManager() {
            SaveAIAnimalGroupRespawnController = AIAnimalManager.aiAnimalGroupRespawnController.Save(),
            SaveAIAnimalHerdControllers = new SaveAIControllerAnimalHerd[AIAnimalManager.aiControllersAnimalHerd.Count]
        };
        // Array slot i receives herd i, so a herd list of 3 fills indices 0, 1 and 2 and no slot
        // stays null.
        for (int i = 0; i < AIAnimalManager.aiControllersAnimalHerd.Count; i++) {
            save.SaveAIAnimalHerdControllers[i] = AIAnimalManager.aiControllersAnimalHerd[i].Save();
        }
        foreach (AIControllerAnimalNest aineO in AIAnimalManager.aiControllersAnimalNest) {
            save.SaveAIAnimalNestController.Add(aineO.Save());
        }
        foreach (AIControllerAnimalDefend aidO in AIAnimalManager.aiControllersAnimalDefend) {
            save.SaveAIAnimalDefendController.Add(aidO.Save());
        }
        foreach (AIControllerAnimalQuest aiqO in AIAnimalManager.aiControllersAnimalQuest) {
            save.SaveAIAnimalQuestController.Add(aiqO.Save());
        }
        foreach (AIControllerAnimalAttack aianO in AIAnimalManager.aiControllersAnimalAttack) {
            save.SaveAIAnimalAttackController.Add(aianO.Save());
        }
        foreach (AIControllerAnimalPet aiaO in AIAnimalManager.aiControllersAnimalPet) {
            save.SaveAIAnimalPetController.Add(aiaO.Save());
        }
        foreach (AIControllerAnimalCage aicO in AIAnimalManager.aiControllersAnimalCage) {
            save.SaveAIAnimalCageController.Add(aicO.Save());
        }
        foreach (AIControllerAnimalCarrion aicO in AIAnimalManager.aiControllersAnimalCarrion) {
            save.SaveAIAnimalCarrionController.Add(aicO.Save());
        }
        foreach (AIControllerAnimalGroup aiagO in AIAnimalManager.aiControllersAnimalGroup) {
            save.SaveAIAnimalGroupController.Add(aiagO.Save());
        }
        return save;
    }
    /// <summary>
    /// Appends rebuilt controllers to the lists without clearing them. DestroyAll has to run first,
    /// or the previous session's controllers stay next to the loaded ones. Each record gets a fresh
    /// controller object, and that object's own Load restores it.
    /// </summary>
    public static void Load(SaveAIAnimalManager save) {
        AIAnimalManager.aiAnimalGroupRespawnController.Load(save.SaveAIAnimalGroupRespawnController);

        for (int i = 0; i < save.SaveAIAnimalHerdControllers.Length; i++) {
            AIControllerAnimalHerd aiConO = new AIControllerAnimalHerd();
            aiConO.Load(save.SaveAIAnimalHerdControllers[i]);
            AIAnimalManager.aiControllersAnimalHerd.Add(aiConO);
        }
        foreach (SaveAIControllerAnimalNest saveAIControllerAnimalNest in save.SaveAIAnimalNestController) {
            AIControllerAnimalNest aiConO = new AIControllerAnimalNest();
            aiConO.Load(saveAIControllerAnimalNest);
            AIAnimalManager.aiControllersAnimalNest.Add(aiConO);
        }
        foreach (SaveAIControllerAnimalDefend saveAIControllerAnimalDefend in save.SaveAIAnimalDefendController) {
            AIControllerAnimalDefend aiConO = new AIControllerAnimalDefend();
            aiConO.Load(saveAIControllerAnimalDefend);
            AIAnimalManager.aiControllersAnimalDefend.Add(aiConO);
        }
        foreach (SaveAIControllerAnimalQuest saveAIControllerAnimalQuest in save.SaveAIAnimalQuestController) {
            AIControllerAnimalQuest aiConO = new AIControllerAnimalQuest();
            aiConO.Load(saveAIControllerAnimalQuest);
            AIAnimalManager.aiControllersAnimalQuest.Add(aiConO);
        }
        foreach (SaveAIControllerAnimalAttack saveAIControllerAnimalAttack in save.SaveAIAnimalAttackController) {
            AIControllerAnimalAttack aiConO = new AIControllerAnimalAttack();
            aiConO.Load(saveAIControllerAnimalAttack);
            AIAnimalManager.aiControllersAnimalAttack.Add(aiConO);
        }
        foreach (SaveAIControllerAnimalPet saveAIControllerAnimalPet in save.SaveAIAnimalPetController) {
            AIControllerAnimalPet aiConO = new AIControllerAnimalPet();
            aiConO.Load(saveAIControllerAnimalPet);
            AIAnimalManager.aiControllersAnimalPet.Add(aiConO);
        }
        foreach (SaveAIControllerAnimalCage sacC in save.SaveAIAnimalCageController) {
            AIControllerAnimalCage aiC = new AIControllerAnimalCage();
            aiC.Load(sacC);
            AIAnimalManager.aiControllersAnimalCage.Add(aiC);
        }
        foreach (SaveAIControllerAnimalCarrion sacC in save.SaveAIAnimalCarrionController) {
            AIControllerAnimalCarrion aiC = new AIControllerAnimalCarrion();
            aiC.Load(sacC);
            AIAnimalManager.aiControllersAnimalCarrion.Add(aiC);
        }
        foreach (SaveAIControllerAnimalGroup saveAIControllerAnimalGroup in save.SaveAIAnimalGroupController) {
            AIControllerAnimalGroup aiC = new AIControllerAnimalGroup();
            aiC.Load(saveAIControllerAnimalGroup);
            AIAnimalManager.aiControllersAnimalGroup.Add(aiC);
        }
        // Runs after every herd is back in its list, because only RecheckPriorities fills the
        // priority slots. Without this call the loaded herds would get no roaming or sleep batches
        // until NTTimerPriorityCheck next fires.
        AIAnimalManager.aiHerdControllerDefaultCaluclator.RecheckPriorities(AIAnimalManager.aiControllersAnimalHerd);
    }
    #endregion

    #region GeneralStuff
    /// <summary>
    /// Scans the lists in the fixed herd-to-group order and returns the first controller whose ID
    /// matches, so the cost grows with the total number of controllers. The match is cast through
    /// object, which throws InvalidCastException when it is not a T. Passing AIControllerBase
    /// accepts any kind, as NTAISpawnAnimalFromNest does. Returns null when no list holds the ID.
    /// </summary>
    public static T GetAIControllerAs<T>(int id) where T : AIControllerBase {
        foreach (AIControllerAnimalHerd aiConAH in AIAnimalManager.aiControllersAnimalHerd) {
            if (aiConAH.ID == id) return (T)(object)aiConAH;
        }
        foreach (AIControllerAnimalNest aiConAH in AIAnimalManager.aiControllersAnimalNest) {
            if (aiConAH.ID == id) return (T)(object)aiConAH;
        }
        foreach (AIControllerAnimalDefend aiConAH in AIAnimalManager.aiControllersAnimalDefend) {
            if (aiConAH.ID == id) return (T)(object)aiConAH;
        }
        foreach (AIControllerAnimalQuest aiConAH in AIAnimalManager.aiControllersAnimalQuest) {
            if (aiConAH.ID == id) return (T)(object)aiConAH;
        }
        foreach (AIControllerAnimalAttack aiConAH in AIAnimalManager.aiControllersAnimalAttack) {
            if (aiConAH.ID == id) return (T)(object)aiConAH;
        }
        foreach (AIControllerAnimalPet aiConAH in AIAnimalManager.aiControllersAnimalPet) {
            if (aiConAH.ID == id) return (T)(object)aiConAH;
        }
        foreach (AIControllerAnimalCage aiConAH in AIAnimalManager.aiControllersAnimalCage) {
            if (aiConAH.ID == id) return (T)(object)aiConAH;
        }
        foreach (AIControllerAnimalCarrion aiConAH in AIAnimalManager.aiControllersAnimalCarrion) {
            if (aiConAH.ID == id) return (T)(object)aiConAH;
        }
        foreach (AIControllerAnimalGroup aiConAH in AIAnimalManager.aiControllersAnimalGroup) {
            if (aiConAH.ID == id) return (T)(object)aiConAH;
        }
        return null;
    }
    #endregion

    #region GeneralUpdates
    /// <summary>
    /// Calls UpdateClient on every controller, kind by kind. The loops use foreach, so an
    /// UpdateClient that adds to or removes from the list being walked makes List enumeration throw
    /// InvalidOperationException. Such changes have to happen outside these calls.
    /// </summary>
    public static void UpdateAIAnimalManagerClient() {
        foreach (AIControllerAnimalHerd aiConAH in AIAnimalManager.aiControllersAnimalHerd) {
            aiConAH.UpdateClient();
        }
        foreach (AIControllerAnimalNest aiConAH in AIAnimalManager.aiControllersAnimalNest) {
            aiConAH.UpdateClient();
        }
        foreach (AIControllerAnimalDefend aiConAH in AIAnimalManager.aiControllersAnimalDefend) {
            aiConAH.UpdateClient();
        }
        foreach (AIControllerAnimalQuest aiConAH in AIAnimalManager.aiControllersAnimalQuest) {
            aiConAH.UpdateClient();
        }
        foreach (AIControllerAnimalAttack aiConAH in AIAnimalManager.aiControllersAnimalAttack) {
            aiConAH.UpdateClient();
        }
        foreach (AIControllerAnimalPet aiConAH in AIAnimalManager.aiControllersAnimalPet) {
            aiConAH.UpdateClient();
        }
        foreach (AIControllerAnimalCage aiConAH in AIAnimalManager.aiControllersAnimalCage) {
            aiConAH.UpdateClient();
        }
        foreach (AIControllerAnimalCarrion aiConAH in AIAnimalManager.aiControllersAnimalCarrion) {
            aiConAH.UpdateClient();
        }
        foreach (AIControllerAnimalGroup aiConAG in AIAnimalManager.aiControllersAnimalGroup) {
            aiConAG.UpdateClient();
        }
    }
    /// <summary>
    /// Server tick. Herd bookkeeping runs before the controllers in this order: priorities are
    /// rebuilt if their timer fired, batched roaming and sleep commands go out, and the respawn
    /// timer may add a herd. Only then does each controller run UpdateServer. The same foreach rule
    /// as in the client loop applies.
    /// </summary>
    public static void UpdateAIAnimalManagerServer() {
        AIAnimalManager.aiHerdControllerDefaultCaluclator.TryRecheckPriority(AIAnimalManager.aiControllersAnimalHerd);
        AIAnimalManager.aiHerdControllerDefaultCaluclator.Update();
        AIAnimalManager.aiAnimalGroupRespawnController.UpdateServer();

        foreach (AIControllerAnimalHerd aiConAH in AIAnimalManager.aiControllersAnimalHerd) {
            aiConAH.UpdateServer();
        }
        foreach (AIControllerAnimalNest aiConAH in AIAnimalManager.aiControllersAnimalNest) {
            aiConAH.UpdateServer();
        }
        foreach (AIControllerAnimalDefend aiConAH in AIAnimalManager.aiControllersAnimalDefend) {
            aiConAH.UpdateServer();
        }
        foreach (AIControllerAnimalQuest aiConAH in AIAnimalManager.aiControllersAnimalQuest) {
            aiConAH.UpdateServer();
        }
        foreach (AIControllerAnimalAttack aiConAH in AIAnimalManager.aiControllersAnimalAttack) {
            aiConAH.UpdateServer();
        }
        foreach (AIControllerAnimalPet aiConAH in AIAnimalManager.aiControllersAnimalPet) {
            aiConAH.UpdateServer();
        }
        foreach (AIControllerAnimalCage aiConAH in AIAnimalManager.aiControllersAnimalCage) {
            aiConAH.UpdateServer();
        }
        foreach (AIControllerAnimalCarrion aiConAH in AIAnimalManager.aiControllersAnimalCarrion) {
            aiConAH.UpdateServer();
        }
        foreach (AIControllerAnimalGroup aiConAG in AIAnimalManager.aiControllersAnimalGroup) {
            aiConAG.UpdateServer();
        }
    }

    /// <summary>
    /// Detaches an animal from its controller and tears the controller down if that leaves it
    /// finished. Animals without a controller are ignored. AINpcManager gets the first chance, and
    /// when it reports that it handled the animal, nothing below runs.
    /// </summary>
    public static void TryRemoveAnimalFromAIController(Animal animal, long timeStamp, AINpcManager.DESPAWN_TYPE despawnType = AINpcManager.DESPAWN_TYPE.NULL) {
        AIControllerBase aiController = animal.AIController;
        if(aiController == null) {
            return;
        }
        if (AINpcManager.TryRemoveAnimalFromAIController(animal, timeStamp, despawnType)) {
            return;
        }
            // The link is cleared after RemoveSomething and before the destroy check. The animal's
            // current position is passed on, so any group log message is placed where the animal
            // was.
            aiController.RemoveSomething(animal, timeStamp);
            animal.AIController = null;
            AIAnimalManager.CheckDestroyAIController(aiController, timeStamp, despawnType, animal.transform.position);
    }
    /// <summary>
    /// Does nothing unless IsDestoyed reports true. Each kind is tested with its own if, which
    /// calls Destroy and removes the controller from its list. A position equal to Vector3.zero,
    /// the default, suppresses the messages of the herd, nest, defend, quest and attack branches.
    /// The carrion and group branches only choose between left and eliminated, and log eliminated
    /// in every other case.
    /// </summary>
    public static void CheckDestroyAIController(AIControllerBase aiController, long timeStamp, AINpcManager.DESPAWN_TYPE despawnType, Vector3 position = default(Vector3)) {
        if (aiController.IsDestoyed()) {
            // Herds are also pulled out of the priority slots by rebuilding them, because the
            // slots hold their own references to the removed herd.
            if(aiController is AIControllerAnimalHerd) {
                aiController.Destroy(timeStamp);
                AIAnimalManager.aiControllersAnimalHerd.Remove((AIControllerAnimalHerd)aiController);
                AIAnimalManager.aiHerdControllerDefaultCaluclator.RecheckPriorities(AIAnimalManager.aiControllersAnimalHerd);
                // Message choice for herds: LEAVED_MAP gives the yellow left message, TAMED gives
                // the yellow disappeared message, and any other despawn type, including NULL,
                // gives the red eliminated message.
                if(position != Vector3.zero) {
                    if(despawnType == AINpcManager.DESPAWN_TYPE.LEAVED_MAP) {
                        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_animal_group_left", MainManager.Constants.COLOR_LM_YELLOW, new string[] { aiController.GetName() }), position);
                    }else if(despawnType == AINpcManager.DESPAWN_TYPE.TAMED) {
                        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_animal_group_disappeared", MainManager.Constants.COLOR_LM_YELLOW, new string[] { aiController.GetName() }), position);
                    } else {
                        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_animal_group_eliminated", MainManager.Constants.COLOR_LM_RED, new string[] { aiController.GetName() }), position);
                    }
                }
            }
            // Nest, defend, quest and attack controllers log only when they left the map; any
            // other ending removes them without a message.
            if (aiController is AIControllerAnimalNest) {
                aiController.Destroy(timeStamp);
                AIAnimalManager.aiControllersAnimalNest.Remove((AIControllerAnimalNest)aiController);
                if (position != Vector3.zero && despawnType == AINpcManager.DESPAWN_TYPE.LEAVED_MAP) {
                    LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_animal_group_left", MainManager.Constants.COLOR_LM_YELLOW, new string[] { aiController.GetName() }), position);
                }
            }
            if (aiController is AIControllerAnimalDefend) {
                aiController.Destroy(timeStamp);
                AIAnimalManager.aiControllersAnimalDefend.Remove((AIControllerAnimalDefend)aiController);
                if (position != Vector3.zero && despawnType == AINpcManager.DESPAWN_TYPE.LEAVED_MAP) {
                    LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_animal_group_left", MainManager.Constants.COLOR_LM_YELLOW, new string[] { aiController.GetName() }), position);
                }
            }
            if (aiController is AIControllerAnimalQuest) {
                aiController.Destroy(timeStamp);
                AIAnimalManager.aiControllersAnimalQuest.Remove((AIControllerAnimalQuest)aiController);
                if (position != Vector3.zero && despawnType == AINpcManager.DESPAWN_TYPE.LEAVED_MAP) {
                    LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_animal_group_left", MainManager.Constants.COLOR_LM_YELLOW, new string[] { aiController.GetName() }), position);
                }
            }
            if (aiController is AIControllerAnimalAttack) {
                aiController.Destroy(timeStamp);
                AIAnimalManager.aiControllersAnimalAttack.Remove((AIControllerAnimalAttack)aiController);
                if (position != Vector3.zero && despawnType == AINpcManager.DESPAWN_TYPE.LEAVED_MAP) {
                    LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_animal_group_left", MainManager.Constants.COLOR_LM_YELLOW, new string[] { aiController.GetName() }), position);
                }
            }
            // Pet and cage controllers are removed without a log message, whatever the despawn
            // type.
            if (aiController is AIControllerAnimalPet) {
                aiController.Destroy(timeStamp);
                AIAnimalManager.aiControllersAnimalPet.Remove((AIControllerAnimalPet)aiController);
            }
            if (aiController is AIControllerAnimalCage) {
                aiController.Destroy(timeStamp);
                AIAnimalManager.aiControllersAnimalCage.Remove((AIControllerAnimalCage)aiController);
            }
            if (aiController is AIControllerAnimalCarrion) {
                aiController.Destroy(timeStamp);
                AIAnimalManager.aiControllersAnimalCarrion.Remove((AIControllerAnimalCarrion)aiController);
                if (position != Vector3.zero && despawnType == AINpcManager.DESPAWN_TYPE.LEAVED_MAP) {
                    LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_carrion_group_left", MainManager.Constants.COLOR_LM_ORANGE, new string[] { aiController.GetName() }), position);
                } else {
                    LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_carrion_group_eliminated", MainManager.Constants.COLOR_LM_RED, new string[] { aiController.GetName() }), position);
                }
            }
            if (aiController is AIControllerAnimalGroup) {
                aiController.Destroy(timeStamp);
                AIAnimalManager.aiControllersAnimalGroup.Remove((AIControllerAnimalGroup)aiController);
                if (position != Vector3.zero && despawnType == AINpcManager.DESPAWN_TYPE.LEAVED_MAP) {
                    LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_animal_group_left", MainManager.Constants.COLOR_LM_ORANGE, new string[] { aiController.GetName() }), position);
                } else {
                    LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_animal_group_eliminated", MainManager.Constants.COLOR_LM_RED, new string[] { aiController.GetName() }), position);
                }
            }
        }
    }
    #endregion

    #region GroupControllerAttackStuff

    /// <summary>
    /// Static rather than const, so it can change at runtime. It caps the herd list in the respawn
    /// controller, sets how many start groups CreateAnimalsStart tries, and scales each spawn
    /// container's quota in GetAIHerdSpawnInfoPerProbability.
    /// </summary>
    public static int MAX_ANIMAL_GROUPS = 22;
    /// <summary>
    /// Upper bound on job entries in one batched roaming command. A herd whose creature count would
    /// push the batch past it is skipped for that round: 15 entries plus a herd of 8 gives 23, so
    /// that herd is skipped.
    /// </summary>
    public const int MAX_ANIMALS_PER_DEFAULT_UPDATE_COMMAND = 22;
    /// <summary>
    /// Starting limit for the herd IDs gathered into a sleep message and, separately, into a
    /// wake-up message in each TryUpdateSleepAndWakeUp run.
    /// </summary>
    public const int MAX_ANIMALS_GROUPS_PER_SLEEP_UPDATE_COMMAND = 8;
    /// <summary>
    /// Used both as the period of NTTimerPriorityCheck, which rebuilds the priority slots, and as
    /// the update period of the high-priority slot.
    /// </summary>
    public const long PRIORITY_UPDATE_TIME = 20000;
    /// <summary>
    /// After herds are sorted by distance to the nearest NPC, positions 0 to 11 go to the high slot
    /// and the rest to the low slot. With 15 herds that is 12 high and 3 low.
    /// </summary>
    public const long MAX_GROUPS_PRIORITY_HIGH = 12;
    #endregion
    #region Help Methods AnimalAttack
    /// <summary>
    /// Chooses which animal group entry to spawn against the target. With IsUseGroupKey, the key
    /// and index in the AIIS are used as given, with no tech-key check. Otherwise the fixed default
    /// container is scanned from index 0 as fallback, and the loop keeps overwriting the index, so
    /// the highest entry whose tech key is valid wins. If entries 0 and 2 are valid and 1 is not,
    /// index 2 is chosen.
    /// </summary>
    private static void CreateRightAttack(AIPlayer aiPlayerTarget, ref AIAnimalGroupCreateInfoContainer aiInfoContainer, ref int aiInfoIndex, AIIS aiis) {
        if (aiis.IsUseGroupKey) {
            aiInfoContainer = AINpcCreateManager.GetAIAnimalGroupCreateInfoContainerByKey(aiis.AIGroupKey);
            aiInfoIndex = aiis.AIGroupIndex;
            // AIGroupIndex indexes the entry list directly, so it must lie inside that list or
            // this line throws ArgumentOutOfRangeException.
            Log.Writeln(Log.INFO, "AITechKey selected: " + aiInfoContainer.AIAnimalGroupCreateInfos[aiInfoIndex].AITechKey + " | " + aiPlayerTarget);
            return;
        }
        aiInfoContainer = AINpcCreateManager.GetAIAnimalGroupCreateInfoContainerByKey("herd_chicken_default");
        aiInfoIndex = 0;
        for(int i = 0; i < aiInfoContainer.AIAnimalGroupCreateInfos.Count; i ++) {
            if (AIPlayerManager.IsAITechKeyValid(aiPlayerTarget, aiInfoContainer.AIAnimalGroupCreateInfos[i].AITechKey)) {
                 aiInfoIndex = i;
            }
        }
        Log.Writeln(Log.INFO, "AITechKey selected: " + aiInfoContainer.AIAnimalGroupCreateInfos[aiInfoIndex].AITechKey + " | " + aiPlayerTarget);
    }
    /// <summary>
    /// Same selection as the group overload, over carrion entries, with carrionsnails_default as
    /// the fallback container when no group key is given.
    /// </summary>
    private static void CreateRightAttack(AIPlayer aiPlayerTarget, ref AIAnimalCarrionCreateInfoContainer aiInfoContainer, ref int aiInfoIndex, AIIS aiis) {
        if (aiis.IsUseGroupKey) {
            aiInfoContainer = AINpcCreateManager.GetAIAnimalCarrionCreateInfoContainerByKey(aiis.AIGroupKey);
            aiInfoIndex = aiis.AIGroupIndex;
            Log.Writeln(Log.INFO, "AITechKey selected: " + aiInfoContainer.AIAnimalCarrionCreateInfos[aiInfoIndex].AITechKey + " | " + aiPlayerTarget);
            return;
        }
        aiInfoContainer = AINpcCreateManager.GetAIAnimalCarrionCreateInfoContainerByKey("carrionsnails_default");
        aiInfoIndex = 0;
        for (int i = 0; i < aiInfoContainer.AIAnimalCarrionCreateInfos.Count; i++) {
            if (AIPlayerManager.IsAITechKeyValid(aiPlayerTarget, aiInfoContainer.AIAnimalCarrionCreateInfos[i].AITechKey)) {
                aiInfoIndex = i;
            }
        }
        Log.Writeln(Log.INFO, "AITechKey selected: " + aiInfoContainer.AIAnimalCarrionCreateInfos[aiInfoIndex].AITechKey + " | " + aiPlayerTarget);
    }
    /// <summary>
    /// Nest spawns take no AIIS. The fixed ainest_flies container is always used, and the highest
    /// entry valid for the target is chosen, falling back to index 0.
    /// </summary>
    private static void CreateRightAttack(AIPlayer aiPlayerTarget, ref AIAnimalNestCreateInfoContainer aiInfoContainer, ref int aiInfoIndex) {
        aiInfoContainer = AINpcCreateManager.GetAIAnimalNestCreateInfoContainerByKey("ainest_flies");
        aiInfoIndex = 0;
        for (int i = 0; i < aiInfoContainer.AINpcGroupCreateInfos.Count; i ++) {
            if (AIPlayerManager.IsAITechKeyValid(aiPlayerTarget, aiInfoContainer.AINpcGroupCreateInfos[i].AITechKey)) {
                aiInfoIndex = i;
            }
        }
        Log.Writeln(Log.INFO, "AITechKey selected: " + aiInfoContainer.AINpcGroupCreateInfos[aiInfoIndex].AITechKey + " | " + aiPlayerTarget);
    }
    /// <summary>
    /// Same two modes as the group overload, over attack entries, with aiattack_default as the
    /// fallback container.
    /// </summary>
    private static void CreateRightAttack(AIPlayer aiPlayerTarget, ref AIAnimalAttackCreateInfoContainer aiInfoContainer, ref int aiInfoIndex, AIIS aiis) {
        if (aiis.IsUseGroupKey) {
            aiInfoContainer = AINpcCreateManager.GetAIAnimalAttackdCreateInfoContainerByKey(aiis.AIGroupKey);
            aiInfoIndex = aiis.AIGroupIndex;
            Log.Writeln(Log.INFO, "AITechKey selected: " + aiInfoContainer.AIAnimalAttackCreateInfos[aiInfoIndex].AITechKey + " | " + aiPlayerTarget);
            return;
        }
        aiInfoContainer = AINpcCreateManager.GetAIAnimalAttackdCreateInfoContainerByKey("aiattack_default");
        aiInfoIndex = 0;
      
        for (int i = 0; i < aiInfoContainer.AIAnimalAttackCreateInfos.Count; i++) {
            if (AIPlayerManager.IsAITechKeyValid(aiPlayerTarget, aiInfoContainer.AIAnimalAttackCreateInfos[i].AITechKey)) {
                aiInfoIndex = i;
            }
        }
        Log.Writeln(Log.INFO, "AITechKey selected: " + aiInfoContainer.AIAnimalAttackCreateInfos[aiInfoIndex].AITechKey + " | " + aiPlayerTarget);
    }
    /// <summary>
    /// Defend selection has no fallback index. It starts at -1, and when no entry's tech key is
    /// valid for the target the container is set to null. NTTrySendAISpawnAnimalDefendServer treats
    /// that null as failure, so a defend spawns only once the target has at least one matching tech
    /// key.
    /// </summary>
    private static void CreateRightAttack(AIPlayer aiPlayerTarget, ref AIAnimalDefendCreateInfoContainer aiInfoContainer, ref int aiInfoIndex) {
        aiInfoContainer = AINpcCreateManager.GetAIAnimalDefendCreateInfoContainerByKey("aidefend_centipedes");
        aiInfoIndex = -1;
        for (int i = 0; i < aiInfoContainer.AIAnimalDefendCreateInfos.Count; i++) {
            if (AIPlayerManager.IsAITechKeyValid(aiPlayerTarget, aiInfoContainer.AIAnimalDefendCreateInfos[i].AITechKey)) {
                aiInfoIndex = i;
            }
        }
        if (aiInfoIndex == -1) {
            aiInfoContainer = null;
        }
        if (aiInfoContainer != null && aiInfoIndex != -1) {
            Log.Writeln(Log.INFO, "AITechKey selected: " + aiInfoContainer.AIAnimalDefendCreateInfos[aiInfoIndex].AITechKey + " | " + aiPlayerTarget);
        } else {
            Log.Writeln(Log.INFO, "AITechKey selected: invalid");
        }
    }
    /// <summary>
    /// The quest's own AnimalQuestKey selects the container. Then the highest entry valid for the
    /// target is taken, falling back to index 0.
    /// </summary>
    private static void CreateRightAttack(AIPlayer aiPlayerTarget, AIQuestController aiQuestController, ref AIAnimalQuestCreateInfoContainer aiInfoContainer, ref int aiInfoIndex) {
        aiInfoContainer = AINpcCreateManager.GetAIAnimalQuestCreateInfoContainerByKey(aiQuestController.AIQuestInfoTypeQuestItemNest.AnimalQuestKey);
        aiInfoIndex = 0;
        
        for (int i = 0; i < aiInfoContainer.AIAnimalQuestCreateInfos.Count; i++) {
            if (AIPlayerManager.IsAITechKeyValid(aiPlayerTarget, aiInfoContainer.AIAnimalQuestCreateInfos[i].AITechKey)) {
                aiInfoIndex = i;
            }
        }
        Log.Writeln(Log.INFO, "AITechKey selected: " + aiInfoContainer.AIAnimalQuestCreateInfos[aiInfoIndex].AITechKey + " | " + aiPlayerTarget);
    }
    /// <summary>
    /// Fills in start and target blocks on aiis according to its spawn type and returns false when
    /// no placement is found. Any other spawn type returns false.
    /// </summary>
    public static bool CreateStartPoisitonsByAIIS(AIPlayer aiPlayerThis, AIPlayer aiPlayerTarget, AIIS aiis) {
        // Terrain-block placement asks AIMF for a start and target pair for the target owner; a
        // null answer aborts the placement.
        if(aiis.SpawnPositionType == AIIS.SPAWN_POSITION_TYPE.TERRAINBLOCK_START) {
            AIMF_Info aimfInfo = null;
            aimfInfo = AIMF.AIC_ObjectiveDestruction_GetAIMFInfo(aiPlayerThis.GetTPNL(), aiPlayerTarget.OwnerID);
            if (aimfInfo == null) {
                Log.Writeln(Log.ATTSTS, "AIMF = null (0) | Was not able to place attack...");
                return false;
            }
            aiis.TerrainBlockStart = aimfInfo.TerrainBlockStart;
            aiis.TerrainBlockTarget = aimfInfo.TerrainBlockTarget;
            return true;
        } else if (aiis.SpawnPositionType == AIIS.SPAWN_POSITION_TYPE.AROUND_BUILDCOMPONENTS) {
            // Around-building placement needs at least one target building, and only
            // BuildComponentsTarget[0] is searched around.
            if (aiis.BuildComponentsTarget.Count == 0) {
                Log.Writeln(Log.ATTSTS, "AROUND_BUILDCOMPONENTS = null (0) | Was not able to place attack... ");
                return false;
            }
            // Widening search: centerDist is 10, 20, 30 and 40 for i from 0 to 3, and each try
            // asks for 25 blocks. The first radius that yields at least 25 wins; if even 40 falls
            // short, placement fails.
            int distStart = 10;
            int maxDistIncrease = 4;
            int neededBlocks = 25;
            for (int i = 0; i < maxDistIncrease; i ++) {
                int centerDist = distStart + distStart * i;
                List<TerrainBlock> tbsTemp = AIAT.AIC_GENERAL_SPM_SearchTerrainBlocksAroundTerrainBlock(aiis.BuildComponentsTarget[0].TerrainBlock, centerDist, neededBlocks, neededBlocks, true);
                if (tbsTemp.Count < neededBlocks) {
                    continue;
                }
                // The first found block stands for both start and target. The whole list is kept
                // so CreateAIAnimalAttack can put slot i on block i.
                aiis.TerrainBlockStart = tbsTemp[0];
                aiis.TerrainBlockTarget = tbsTemp[0];
                aiis.TerrainBlocks = tbsTemp;
                return true;
            }
            Log.Writeln(Log.ATTSTS, "AROUND_BUILDCOMPONENTS = null (1) | Was not able to place attack...");
            return false;
        }
        return false;
    }
    /// <summary>
    /// Builds the spawn input for an animal group owned by AI player -1, at a place found by AIAT.
    /// The returned AIIS sets IsUseGroupKey, so CreateRightAttack later takes the given key and
    /// index unchanged. Returns null when no place is found, before the create info is read.
    /// </summary>
    public static AIIS TryCreatueAIISGroup(string aiGroupKey, int aiGroupIndex, int equipmentPoints) {
        AIMF_Info aimfInfo = AIAT.AIC_AnimalGroup_SearchNicePlace(AIPlayerManager.GetAIPlayer(-1).GetTPNL(), 15, 15, AIMapManager.SORT_MODE.NEIGHBOUR1, AIMapManager.SORT_MODE2.NEST);
        if (aimfInfo == null) {
            return null;
        }
        AIAnimalGroupCreateInfoContainer aiInfoContainer = AINpcCreateManager.GetAIAnimalGroupCreateInfoContainerByKey(aiGroupKey);
        AIAnimalAttackCreateInfo currentInfo = aiInfoContainer.AIAnimalGroupCreateInfos[aiGroupIndex];
        // Zero means no value was given, so the combined equipment value of all AI players is used
        // instead.
        if (equipmentPoints == 0) {
           equipmentPoints = AIF.CaluclateEquipValueOfAllAIPlayer();
        }
        // Scales by player count: 2 players keep 60%, 3 keep 45%, 4 keep 35%, and any other count
        // is unchanged. The cast truncates, so 1000 with 3 players becomes 450 and 333 becomes
        // 149.
        int playerCount = AIPlayerManager.GetAIPlayerPlayersCount();
        if (playerCount == 2) {
            equipmentPoints = (int)((float)equipmentPoints * 0.6f);
        } else if (playerCount == 3) {
            equipmentPoints = (int)((float)equipmentPoints * 0.45f);
        } else if (playerCount == 4) {
            equipmentPoints = (int)((float)equipmentPoints * 0.35f);
        }
        // Then clamped into the entry's limits: with min 100 and max 400, 450 becomes 400 and 60
        // becomes 100.
        if (equipmentPoints < currentInfo.EquipmentPointsLimitMin) {
            equipmentPoints = currentInfo.EquipmentPointsLimitMin;
        } else if (equipmentPoints > currentInfo.EquipmentPointsLimitMax) {
            equipmentPoints = currentInfo.EquipmentPointsLimitMax;
        }
        // Start and target come from the same AIMF result. TERRAINBLOCK_START makes the group
        // spawner place every slot around the start block.
        AIIS aiis = new AIIS() { EquipmentPoints = equipmentPoints, TerrainBlockStart = aimfInfo.TerrainBlockStart, TerrainBlockTarget = aimfInfo.TerrainBlockTarget, SpawnPositionType = AIIS.SPAWN_POSITION_TYPE.TERRAINBLOCK_START, IsUseGroupKey = true, AIGroupKey = aiGroupKey, AIGroupIndex = aiGroupIndex };
        return aiis;
    }
    #endregion
    #region Animal Group Spawn
    /// <summary>
    /// Applies a group state change on the server, broadcasts it, and only then lets the controller
    /// search a new job, so the search already sees the new state.
    /// </summary>
    public static void NTAIUpdateAnimalGroupServer(AIControllerAnimalGroup aiController, AIControllerAnimalGroup.STATE state) {
        NTS_AIUpdateAnimalGroup nts = new NTS_AIUpdateAnimalGroup() {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIControllerID = aiController.ID,
            State = (byte)state,
        };
        NTAIUpdateAnimalGroup(nts);
        NetworkAISpawnManager.SendAIUpdateAnimalGroupServer(nts);
        // SearchNewJobForServerOutside is not part of the shared handler, so clients never run it.
        aiController.SearchNewJobForServerOutside();
    }
    public static void NTAIUpdateAnimalGroupClient(NTS_AIUpdateAnimalGroup nts) {
        NTAIUpdateAnimalGroup(nts);
    }
    /// <summary>
    /// Shared by server and client. The looked-up controller is used without a null check, so it
    /// must exist. Only LEAVEMAP has an effect here; every other state value is ignored.
    /// </summary>
    public static void NTAIUpdateAnimalGroup(NTS_AIUpdateAnimalGroup nts) {
        AIControllerAnimalGroup aiController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalGroup>(nts.AIControllerID);
        AIControllerAnimalGroup.STATE state = (AIControllerAnimalGroup.STATE)nts.State;
        if (state == AIControllerAnimalGroup.STATE.LEAVEMAP) {
            aiController.SetModeLeaveMap();
        }
    }
    //Send AISPAWN
    public static AIControllerAnimalGroup NTTrySendAISpawnAnimalGroupServer(int aiPlayerIDThis, int aiPlayerIDTarget, AIIS aiis) {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        AIAnimalGroupCreateInfoContainer aiInfoContainer = null;
        int aiInfoIndex = 0;
        AIControllerAnimalGroup.STATE stateType = AIControllerAnimalGroup.STATE.DEFAULT;
        AIControllerAnimalGroup.TYPE aiControllerType = AIControllerAnimalGroup.TYPE.HERD;
        CreateRightAttack(aiPlayerTarget, ref aiInfoContainer, ref aiInfoIndex, aiis);
        if (aiInfoContainer == null) {
            Log.Writeln(Log.ATTSTS, "AIInfo = null | Was not able to place animal group...");
            return null;
        }
        if (aiis.EquipmentPoints == 0) {
            aiis.EquipmentPoints = AIF.CaluclateEquipValueOfAIPlayer(aiPlayerTarget);
            aiis.EquipmentPoints = (int)((float)aiis.EquipmentPoints * 1f);
        }
        // The seed is drawn once here and travels in the message. Local and remote creation both
        // set it, so their random draws line up.
        int seed = TRandom.GetRandomSeedNetwork();
        AIControllerAnimalGroup animalGroup = null;
        animalGroup = NTSendSpawnAnimalGroupServer(aiControllerType, stateType, aiInfoContainer, aiInfoIndex, aiPlayerIDThis, aiPlayerIDTarget, seed, aiis);
        return animalGroup;
    }
    /// <summary>
    /// Packs the spawn into a message, runs the spawn locally, then sends the same message.
    /// NTIdentiyIDInitCLIENT is read before the local spawn, and the client handler passes it to
    /// SetNTIdentityID_CLIENT before replaying, so both sides start from the same identity counter.
    /// The difficulty travels too, because CreateAIAnimalGroup applies it before generating slots.
    /// </summary>
    private static AIControllerAnimalGroup NTSendSpawnAnimalGroupServer(AIControllerAnimalGroup.TYPE type, AIControllerAnimalGroup.STATE stateType, AIAnimalGroupCreateInfoContainer aiInfoContainer, int aiInfoIndex, int aiPlayerIDThis, int aiPlayerIDTarget, int seed, AIIS aiis) {
        NTS_AISpawnAnimalGroup nts = new NTS_AISpawnAnimalGroup() {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerIDThis = aiPlayerIDThis,
            AIPlayerIDTarget = aiPlayerIDTarget,
            Seed = seed,
            NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER(),
            AIAnimalGroupKey = aiInfoContainer.KeyThis,
            AIInfoIndex = aiInfoIndex,
            Type = (byte)type,
            StateType = (byte)stateType,
            DifficultyLevel = (int)AIDifficultyManager.CURRRENT_DIFFICULTY,
            NTS_AIIS = AIIS.ConvertFrom(aiis),
        };
        // The server's own spawn runs first and its controller is returned to the caller; the
        // message goes out afterwards.
        AIControllerAnimalGroup aiControllerAnimalDefend = NTAISpawnAnimalGroup(nts);
        NetworkAISpawnManager.SendAISpawnAnimalGroupServer(nts);
        return aiControllerAnimalDefend;
    }
    /// <summary>
    /// Client replay of a group spawn. When creation succeeds, the new creatures' identity IDs are
    /// reported back to the server; a null controller ends here without a report.
    /// </summary>
    public static void NTAISpawnAnimalGroupClient(NTS_AISpawnAnimalGroup nts) {
        // Set before the replay, so creation on the client starts from the counter value the
        // server had before its own spawn.
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);
        AIControllerBase aIController = NTAISpawnAnimalGroup(nts);
        if (aIController == null) {
            return;
        }
        NetworkAISpawnManager.SendAISpawnCreaturesFinishedClient(aIController.GetCreatureInitIDList());
    }
    /// <summary>
    /// Common server and client path. The network seed is set first, before any lookup or creation
    /// draws random numbers; moving it later would let peers diverge. Terrain blocks are resolved
    /// from their identity IDs, and the AIIS is rebuilt from its network form.
    /// </summary>
    private static AIControllerAnimalGroup NTAISpawnAnimalGroup(NTS_AISpawnAnimalGroup nts) {
        TRandom.SetRandomSeedNetwork(nts.Seed);
        TerrainBlock terrainBlockStart = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_AIIS.TerrainBlockStart);
        TerrainBlock terrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_AIIS.TerrainBlockTarget);
        AIAnimalGroupCreateInfoContainer aiInfoContainerAttack = AINpcCreateManager.GetAIAnimalGroupCreateInfoContainerByKey(nts.AIAnimalGroupKey);
        int aiInfoIndex = nts.AIInfoIndex;
        AIControllerAnimalGroup aiControllerAnimalGroup = AIAnimalManager.CreateAIAnimalGroup((AIControllerAnimalGroup.TYPE)nts.Type, (AIControllerAnimalGroup.STATE)nts.StateType, aiInfoContainerAttack, aiInfoIndex, terrainBlockStart, terrainBlockTarget, nts.AIPlayerIDThis, nts.AIPlayerIDTarget, nts.Seed, nts.DifficultyLevel, nts.TimeStamp, AIIS.ConvertTo(nts.NTS_AIIS));
        return aiControllerAnimalGroup;
    }
    /// <summary>
    /// Builds the group controller and its animals. The controller ID comes from the shared
    /// counter, so every peer must create controllers in the same order for the IDs to match. The
    /// difficulty from the message is applied before the spawn slots are generated.
    /// </summary>
    public static AIControllerAnimalGroup CreateAIAnimalGroup(AIControllerAnimalGroup.TYPE type, AIControllerAnimalGroup.STATE stateType, AIAnimalGroupCreateInfoContainer aiInfoContainer, int aiInfoIndex, TerrainBlock tStart, TerrainBlock tTarget, int aiPlayerIDThis, int aiPlayerIDTarget, int seed, int difficultyLevel, long timeStamp, AIIS aiis) {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        AIAnimalAttackCreateInfo aiCreateInfo = aiInfoContainer.AIAnimalGroupCreateInfos[aiInfoIndex];
        ItemCreature item = ItemDataBase.GetItemByID<ItemCreature>(aiCreateInfo.ItemCreatureID);
        AIControllerAnimalGroup aiControllerAnimalGroup = new AIControllerAnimalGroup();
        aiControllerAnimalGroup.InitID(AIMainManager.GetNextAICONTROLLERID());
        aiControllerAnimalGroup.Init(type, aiPlayerThis, aiPlayerTarget, aiInfoContainer, aiInfoIndex, stateType, item, timeStamp);
        AIDifficultyManager.NTSetDifficultyBoth(difficultyLevel);
        // Slots are generated with the fixed range (0.9, 1.15) and the entry's
        // IsUseCustomEquipmentPoints. The carrion and attack paths pass
        // DIFF_MODIFIER_AIEQUIPMENT_POINTS_ANIMAL_DEFEND and false in these places.
        List<AIAnimalAttackSpawnSlot> attackSpawnInfos = NpcCreator.CreateAIAnimalAttackSpawnSlots(aiCreateInfo.AIAnimalAttackSpawnSlots, aiis.EquipmentPoints, seed, new Vector2(0.9f, 1.15f), aiCreateInfo.IsUseCustomEquipmentPoints);
        // Only TERRAINBLOCK_START places animals; for any other spawn type the controller is still
        // registered but has no members. Null slots are skipped.
        if (aiis.SpawnPositionType == AIIS.SPAWN_POSITION_TYPE.TERRAINBLOCK_START) {
            for (int i = 0; i < attackSpawnInfos.Count; i++) {
                AIAnimalAttackSpawnSlot slot = attackSpawnInfos[i];
                if (slot == null) {
                    continue;
                }
                ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(slot.ItemCreatureID);
                Animal animal = CreateAnimalForGroupController(aiControllerAnimalGroup, aiPlayerThis, itemCreature, tStart, tTarget, timeStamp, aiInfoContainer.AIAnimalGroupCreateInfos[aiInfoIndex].JobDistanceStart, slot.StayTimeAfterSpawn);
                // Each animal receives a random value in [0, GetFromUnderGroundStartOffSet()) from
                // the seeded TRandom, so peers draw the same values in the same order.
                aiControllerAnimalGroup.AddAnimalAfter(animal, TRandom.Range(0f, animal.AnimalAnimationContoller.GetFromUnderGroundStartOffSet()));
            }
        }
        // Terrain chunk meshes are rebuilt once after all animals exist, and only then does the
        // controller join the list. Until this point GetAIControllerAs cannot find it.
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIAnimalManager.aiControllersAnimalGroup.Add(aiControllerAnimalGroup);
        return aiControllerAnimalGroup;
    }
    /// <summary>
    /// Places one group animal. A spawn block is searched within range of tStart, the animal is
    /// created there, reassigned to the AI player's owner ID, linked both ways with the controller
    /// and tied to tTarget.
    /// </summary>
    private static Animal CreateAnimalForGroupController(AIControllerAnimalGroup aiController, AIPlayer aiPlayer, ItemCreature itemCreature, TerrainBlock tStart, TerrainBlock tTarget, long timeStamp, int range, float time) {
        TerrainBlock terrainBlockStart = null;
        AIPathManager.SearchNewTargetTerrainPath(tStart, ref terrainBlockStart, aiPlayer.GetTPNL(), range);
        Animal animal = MainManager.NpcManager.CreateAnimal(itemCreature, terrainBlockStart, timeStamp, false, false, false);
        NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AIController = aiController;
        aiController.AddMember(animal);
        aiController.LinkMember(animal, tTarget);
        // Static spawn/despawn animals switch to range 0 before the second search, so that search
        // has no spread around tTarget, and they are pinned to its result.
        if (animal.IsStaticSpawnDespawn()) {
            range = 0;
        }
        TerrainBlock terrainBlockCurrent = null;
        AIPathManager.SearchNewTargetTerrainPath(tTarget, ref terrainBlockCurrent, aiPlayer.GetTPNL(), range);
        if (animal.IsStaticSpawnDespawn()) {
            animal.AnimalMoveController.SetTerrainBlockCurrent(terrainBlockCurrent);
            animal.AnimalMoveController.UpdateNpcMoveController();
            animal.CreatureStaticPositionController.InitAfter(terrainBlockCurrent, false);
        }
        // The walk job targets terrainBlockStart, the spawn block itself, whereas the carrion and
        // attack variants target terrainBlockCurrent.
        CreatureJobGoToTerrainBlock.CreateJobSelectInfoInstantWay(animal, terrainBlockStart, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL, 0, timeStamp, time);
        animal.AnimalAnimationContoller.SetFloatSpeed(NTTimeManager.SPEED_MODIFIER);
        animal.AnimalMoveController.SetInstant();
        animal.SetAllSpeeds(NTTimeManager.SPEED_MODIFIER);
        ItemExplorationManager.RecheckAnimalSpawn(animal);
        return animal;
    }

    #endregion
    #region Animal Carrion Spawn
    /// <summary>
    /// Builds carrion spawn input from AISF's scavenger search: the start block and equipment
    /// points come from it, and no target block is set. Returns null when AISF finds nothing.
    /// </summary>
    public static AIIS TryCreatueAIISCarrion() {
        AISF.AIScavengersSpawnInfo scavInfo = AISF.TryCreateScavengerSpawnInfo();
        if (scavInfo == null) {
            return null;
        }
        AIIS aiis = new AIIS() { TerrainBlockStart = scavInfo.TerrainBlockStart, SpawnPositionType = AIIS.SPAWN_POSITION_TYPE.TERRAINBLOCK_START, EquipmentPoints = scavInfo.EquipmentPoints};
        return aiis;
    }
    /// <summary>
    /// Same state round trip as for animal groups: apply locally, broadcast, then search a new job
    /// on the server.
    /// </summary>
    public static void NTAIUpdateAnimalCarrionServer(AIControllerAnimalCarrion aiController, AIControllerAnimalCarrion.STATE state) {
        NTS_AIUpdateAnimalCarrion nts = new NTS_AIUpdateAnimalCarrion() {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIControllerID = aiController.ID,
            State = (byte)state,
        };
        NTAIUpdateAnimalCarrion(nts);
        NetworkAISpawnManager.SendAIUpdateAnimalCarrionServer(nts);
        aiController.SearchNewJobForServerOutside();
    }
    public static void NTAIUpdateAnimalCarrionClient(NTS_AIUpdateAnimalCarrion nts) {
        NTAIUpdateAnimalCarrion(nts);
    }
    /// <summary>
    /// Only LEAVEMAP triggers an action, and the looked-up controller must exist.
    /// </summary>
    public static void NTAIUpdateAnimalCarrion(NTS_AIUpdateAnimalCarrion nts) {
        AIControllerAnimalCarrion aiController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalCarrion>(nts.AIControllerID);
        AIControllerAnimalCarrion.STATE state = (AIControllerAnimalCarrion.STATE)nts.State;
        if (state == AIControllerAnimalCarrion.STATE.LEAVEMAP) {
            aiController.SetModeLeaveMap();
        }
    }
    //Send AISPAWN
    public static AIControllerAnimalCarrion NTTrySendAISpawnAnimalCarrionServer(int aiPlayerIDThis, int aiPlayerIDTarget, AIIS aiis) {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        AIAnimalCarrionCreateInfoContainer aiInfoContainer = null;
        int aiInfoIndex = 0;
        AIControllerAnimalCarrion.STATE stateType = AIControllerAnimalCarrion.STATE.DEFAULT;
        CreateRightAttack(aiPlayerTarget, ref aiInfoContainer, ref aiInfoIndex, aiis);
        if (aiInfoContainer == null) {
            Log.Writeln(Log.ATTSTS, "AIInfo = null | Was not able to place animal carrion...");
            return null;
        }
        if (aiis.EquipmentPoints == 0) {
            aiis.EquipmentPoints = AIF.CaluclateEquipValueOfAIPlayer(aiPlayerTarget);
            aiis.EquipmentPoints = (int)((float)aiis.EquipmentPoints * 1f);
        }
        if (aiis.EquipmentPoints < aiInfoContainer.AIAnimalCarrionCreateInfos[aiInfoIndex].EquipmentPointsLimitMin) {
            aiis.EquipmentPoints = aiInfoContainer.AIAnimalCarrionCreateInfos[aiInfoIndex].EquipmentPointsLimitMin;
        } else if (aiis.EquipmentPoints > aiInfoContainer.AIAnimalCarrionCreateInfos[aiInfoIndex].EquipmentPointsLimitMax) {
            aiis.EquipmentPoints = aiInfoContainer.AIAnimalCarrionCreateInfos[aiInfoIndex].EquipmentPointsLimitMax;
        }
        int seed = TRandom.GetRandomSeedNetwork();
        AIControllerAnimalCarrion animalCarrion = null;
        animalCarrion = NTSendSpawnAnimalCarrionServer(stateType, aiInfoContainer, aiInfoIndex, aiPlayerIDThis, aiPlayerIDTarget, seed, aiis);
        return animalCarrion;
    }
    private static AIControllerAnimalCarrion NTSendSpawnAnimalCarrionServer(AIControllerAnimalCarrion.STATE stateType, AIAnimalCarrionCreateInfoContainer aiInfoContainer, int aiInfoIndex, int aiPlayerIDThis, int aiPlayerIDTarget, int seed, AIIS aiis) {
        NTS_AISpawnAnimalCarrion nts = new NTS_AISpawnAnimalCarrion() {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerIDThis = aiPlayerIDThis,
            AIPlayerIDTarget = aiPlayerIDTarget,
            Seed = seed,
            NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER(),
            AIAnimalCarrionKey = aiInfoContainer.KeyThis,
            AIInfoIndex = aiInfoIndex,
            StateType = (byte)stateType,
            DifficultyLevel = (int)AIDifficultyManager.CURRRENT_DIFFICULTY,
            NTS_AIIS = AIIS.ConvertFrom(aiis), 
        };
        AIControllerAnimalCarrion aiControllerAnimalCarrion = NTAISpawnAnimalCarrion(nts);
        NetworkAISpawnManager.SendAISpawnAnimalCarrionServer(nts);
        return aiControllerAnimalCarrion;
    }
    public static void NTAISpawnAnimalCarrionClient(NTS_AISpawnAnimalCarrion nts) {
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);
        AIControllerBase aIController = NTAISpawnAnimalCarrion(nts);
        if (aIController == null) {
            return;
        }
        NetworkAISpawnManager.SendAISpawnCreaturesFinishedClient(aIController.GetCreatureInitIDList());
    }
    private static AIControllerAnimalCarrion NTAISpawnAnimalCarrion(NTS_AISpawnAnimalCarrion nts) {
        TRandom.SetRandomSeedNetwork(nts.Seed);
        TerrainBlock terrainBlockStart = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_AIIS.TerrainBlockStart);
        TerrainBlock terrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_AIIS.TerrainBlockTarget);
        AIAnimalCarrionCreateInfoContainer aiInfoContainer = AINpcCreateManager.GetAIAnimalCarrionCreateInfoContainerByKey(nts.AIAnimalCarrionKey);
        int aiInfoIndex = nts.AIInfoIndex;
        AIControllerAnimalCarrion aiControllerAnimalCarrion = AIAnimalManager.CreateAIAnimalCarrion((AIControllerAnimalCarrion.STATE)nts.StateType, aiInfoContainer, aiInfoIndex, terrainBlockStart, terrainBlockTarget, nts.AIPlayerIDThis, nts.AIPlayerIDTarget, nts.Seed, nts.DifficultyLevel, nts.TimeStamp, AIIS.ConvertTo(nts.NTS_AIIS));
        return aiControllerAnimalCarrion;
    }
    /// <summary>
    /// Mirrors CreateAIAnimalGroup for carrion: counter ID, difficulty set before slot generation,
    /// TERRAINBLOCK_START only, one chunk rebuild, then registration. Init also receives tStart,
    /// and after registration an orange spawned message is logged at the top middle of tStart.
    /// </summary>
    public static AIControllerAnimalCarrion CreateAIAnimalCarrion(AIControllerAnimalCarrion.STATE stateType, AIAnimalCarrionCreateInfoContainer aiInfoContainer, int aiInfoIndex, TerrainBlock tStart, TerrainBlock tTarget, int aiPlayerIDThis, int aiPlayerIDTarget, int seed, int difficultyLevel, long timeStamp, AIIS aiis) {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        AIAnimalAttackCreateInfo aIAnimalAttackCreateInfo = aiInfoContainer.AIAnimalCarrionCreateInfos[aiInfoIndex];
        ItemCreature item = ItemDataBase.GetItemByID<ItemCreature>(aIAnimalAttackCreateInfo.ItemCreatureID);
        AIControllerAnimalCarrion aiControllerAnimalCarrion = new AIControllerAnimalCarrion();
        aiControllerAnimalCarrion.InitID(AIMainManager.GetNextAICONTROLLERID());
        aiControllerAnimalCarrion.Init(aiPlayerThis, aiPlayerTarget, aiInfoContainer, aiInfoIndex, stateType, item, tStart, timeStamp);
        AIDifficultyManager.NTSetDifficultyBoth(difficultyLevel);
        List<AIAnimalAttackSpawnSlot> attackSpawnInfos = NpcCreator.CreateAIAnimalAttackSpawnSlots(aIAnimalAttackCreateInfo.AIAnimalAttackSpawnSlots, aiis.EquipmentPoints, seed, AIDifficultyManager.DIFF_MODIFIER_AIEQUIPMENT_POINTS_ANIMAL_DEFEND, false);
        if (aiis.SpawnPositionType == AIIS.SPAWN_POSITION_TYPE.TERRAINBLOCK_START) {
            for (int i = 0; i < attackSpawnInfos.Count; i++) {
                AIAnimalAttackSpawnSlot slot = attackSpawnInfos[i];
                if (slot == null) {
                    continue;
                }
                ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(slot.ItemCreatureID);
                Animal animal = CreateAnimalForCarrionController(aiControllerAnimalCarrion, aiPlayerThis, itemCreature, tStart, tTarget, timeStamp, aiInfoContainer.AIAnimalCarrionCreateInfos[aiInfoIndex].JobDistanceStart, slot.StayTimeAfterSpawn);
                aiControllerAnimalCarrion.AddAnimalAfter(animal, TRandom.Range(0f, animal.AnimalAnimationContoller.GetFromUnderGroundStartOffSet()));
            }
        }
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIAnimalManager.aiControllersAnimalCarrion.Add(aiControllerAnimalCarrion);
        LogInfo.AddMsgPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_carrion_group_spawned", MainManager.Constants.COLOR_LM_ORANGE, new string[] { aiControllerAnimalCarrion.GetName() }), TF.GetTerrainBlockGlobalTopMiddlePosition(tStart));
        return aiControllerAnimalCarrion;
    }
    /// <summary>
    /// Places one carrion animal. It is linked to tStart rather than tTarget, and its final block
    /// is searched around its own spawn block instead of around the target.
    /// </summary>
    private static Animal CreateAnimalForCarrionController(AIControllerAnimalCarrion aiController, AIPlayer aiPlayer, ItemCreature itemCreature, TerrainBlock tStart, TerrainBlock tTarget, long timeStamp, int range, float time) {
        TerrainBlock terrainBlockStart = null;
        AIPathManager.SearchNewTargetTerrainPath(tStart, ref terrainBlockStart, aiPlayer.GetTPNL(), range);
        Animal animal = MainManager.NpcManager.CreateAnimal(itemCreature, terrainBlockStart, timeStamp, false, false, false);
        NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AIController = aiController;
        aiController.AddMember(animal);
        aiController.LinkMember(animal, tStart);
        if (animal.IsStaticSpawnDespawn()) {
            range = 0;
        }
        // Backdates the last-consumed time by a random part of EatCorpseWaitTime times 1000. A
        // wait time of 60 and a draw of 20 put the stamp 20000 before now, so the members do not
        // share one consumption timestamp.
        long timeStampReset = NTTimeManager.NTTimeGame - (long)(TRandom.Range(0f, aiController.GetAIInfo().EatCorpseWaitTime) * 1000f);
        animal.AnimalStatusController.StatusCorpseController.TimeStampLastConsumed = timeStampReset;
        TerrainBlock terrainBlockCurrent = null;
        AIPathManager.SearchNewTargetTerrainPath(terrainBlockStart, ref terrainBlockCurrent, aiPlayer.GetTPNL(), range);
        if (animal.IsStaticSpawnDespawn()) {
            animal.AnimalMoveController.SetTerrainBlockCurrent(terrainBlockCurrent);
            animal.AnimalMoveController.UpdateNpcMoveController();
            animal.CreatureStaticPositionController.InitAfter(terrainBlockCurrent, false);
        }
        CreatureJobGoToTerrainBlock.CreateJobSelectInfoInstantWay(animal, terrainBlockCurrent, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL, 0, timeStamp, time);
        animal.AnimalAnimationContoller.SetFloatSpeed(NTTimeManager.SPEED_MODIFIER);
        animal.AnimalMoveController.SetInstant();
        animal.SetAllSpeeds(NTTimeManager.SPEED_MODIFIER);
        ItemExplorationManager.RecheckAnimalSpawn(animal);
        return animal;
    }

    #endregion
    #region Animal Pet Stuff
    /// <summary>
    /// Cage controllers take a fresh counter ID and are registered before InitFromAnimal links the
    /// animal. No network message is sent here.
    /// </summary>
    public static AIControllerAnimalCage CreateAnimalCageController(AIPlayer aiPlayerThis, Animal animal, BuildComponentAnimalCage buildComponentAnimalCage) {
        AIControllerAnimalCage aiControllerAnimalCage = new AIControllerAnimalCage();
        aiControllerAnimalCage.InitID(AIMainManager.GetNextAICONTROLLERID());
        AIAnimalManager.aiControllersAnimalCage.Add(aiControllerAnimalCage);
        animal.AIController = aiControllerAnimalCage;
        aiControllerAnimalCage.InitFromAnimal(aiPlayerThis, animal);
        return aiControllerAnimalCage;
    }
    /// <summary>
    /// Pet state round trip: the state is applied through STATESET_DefendBoth on this side,
    /// broadcast, then a new job is searched unless the pet is in a command job.
    /// </summary>
    public static void NTAIUpdateAnimalPetServer(AIControllerAnimalPet aiController, AIControllerAnimalPet.STATE state) {
        NTS_AIUpdateAnimalPet nts = new NTS_AIUpdateAnimalPet() {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIControllerID = aiController.ID,
            State = (byte)state,
        };
        NTAIUpdateAnimalPet(nts);
        NetworkAISpawnManager.SendAIUpdateAnimalPetServer(nts);
        aiController.SearchNewJobForServerOutside();
    }
    public static void NTAIUpdateAnimalPetClient(NTS_AIUpdateAnimalPet nts) {
        NTAIUpdateAnimalPet(nts);
    }
    /// <summary>
    /// STATESET_DefendBoth copies the message's state byte into State. The lookup must find a pet
    /// controller with this ID.
    /// </summary>
    public static void NTAIUpdateAnimalPet(NTS_AIUpdateAnimalPet nts) {
        AIControllerAnimalPet aiController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalPet>(nts.AIControllerID);
        AIControllerAnimalPet.STATE state = (AIControllerAnimalPet.STATE)nts.State;
        aiController.STATESET_DefendBoth(nts);
    }

    /// <summary>
    /// Creates a pet from start data. The controller gets a counter ID and is registered before the
    /// animal exists; CreateAnimalPetForController then builds the animal and links it.
    /// </summary>
    public static AIControllerAnimalPet CreateAnimalPetStart(AnimalInitInfo animalInitInfo, TerrainBlock terrainBlock, float rotation, int ownerID, long timeStamp) {
        AIControllerAnimalPet aiControllerAnimalPet = new AIControllerAnimalPet();
        aiControllerAnimalPet.InitID(AIMainManager.GetNextAICONTROLLERID());
        AIAnimalManager.aiControllersAnimalPet.Add(aiControllerAnimalPet);
        ItemAnimal item = ItemDataBase.GetItemByID<ItemAnimal>(animalInitInfo.ItemID);
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(ownerID);
        CreateAnimalPetForController(animalInitInfo, aiControllerAnimalPet, aiPlayer, item, terrainBlock, rotation, timeStamp);
        return aiControllerAnimalPet;
    }
    /// <summary>
    /// The pet moves onto the navigation layer from GetTPNLPlayerPet and starts through InitStart
    /// with type 0 and a random idle time. Its owner then gets full trust at the start-menu value
    /// and 100 action points before panels and UI are set up.
    /// </summary>
    private static Animal CreateAnimalPetForController(AnimalInitInfo animalInitInfo, AIControllerAnimalPet aiController, AIPlayer aiPlayer, ItemCreature itemCreature, TerrainBlock tStart, float rotation, long timeStamp) {
        Animal animal = MainManager.NpcManager.CreateAnimalPet(animalInitInfo, itemCreature, tStart, timeStamp);
        NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AIController = aiController;
        aiController.InitFromAnimal(aiPlayer, animal);
        animal.AnimalMoveController.ResetTPNL(aiPlayer.GetTPNLPlayerPet());
        byte type = 0;

        CreatureJobGoToTerrainBlock.InitStart(animal, tStart, rotation, type, CreatureJobGoToTerrainBlock.GET_RANDOM_START_DO_NOTHING_TIME());
        animal.AnimalMoveController.SetInstant();
        animal.SetAllSpeeds(NTTimeManager.SPEED_MODIFIER);
        animal.AnimalStatusController.StatusTameController.SetFullTrustValue(aiPlayer.OwnerID, animal.AnimalStatusController.StatusTameController.GetTrustValueOnStartMenu(), NTTimeManager.NTTimeGame);
        animal.AnimalStatusController.StatusTameController.SetFullActionPoints(aiPlayer.OwnerID, 100f);
        NpcManager.TryAddMainOwnerPetPanels(animal);
        animal.UpdateUI();
        ItemExplorationManager.RecheckAnimalSpawn(animal);
        return animal;
    }
  
    /// <summary>
    /// Turns an existing animal into a pet under a caller-supplied controller ID rather than the
    /// counter, so every peer uses the same ID. The plain health panel is destroyed and replaced by
    /// a pet panel, which is initialised, bound to the owner and set to the current health.
    /// </summary>
    public static AIControllerAnimalPet CreateAnimalPetTamed(int aiControllerID, AIPlayer aiPlayer, Animal animal, string name, long timeStamp) {
        AIControllerAnimalPet aiControllerAnimalPet = new AIControllerAnimalPet();
        aiControllerAnimalPet.InitID(aiControllerID);
        AIAnimalManager.aiControllersAnimalPet.Add(aiControllerAnimalPet);
        animal.AIController = aiControllerAnimalPet;
        aiControllerAnimalPet.InitFromAnimal(aiPlayer, animal);
        animal.CreatureControlInfo.FirstName = name;
        animal.AnimalStatusController.StatusTameController.IsPet = true;
        MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconHealthPanelScript(animal.UIIconHealthPanelScript);
        animal.UIIconHealthPanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconHealthPetPanelScript();
        animal.UIIconHealthPanelScript.Init(animal.AnimalStatusController, animal.ItemCreature.PSICreatureStatusInfo.PositionHealthPanel);
        animal.UIIconHealthPanelScript.ReInitFromOwner(animal.NTIdentity.OwnerID);
        animal.UIIconHealthPanelScript.TryReInitAsPet(animal, true);
        animal.UIIconHealthPanelScript.SetHealth(animal.AnimalStatusController.GetHealthValue01());
        NpcManager.TryAddMainOwnerPetPanels(animal);
        return aiControllerAnimalPet;
    }
    /// <summary>
    /// Same body as CreateAnimalPetTamed; it also needs the same caller-supplied ID on every peer.
    /// </summary>
    public static AIControllerAnimalPet CreateAnimalPetBuy(int aiControllerID, AIPlayer aiPlayer, Animal animal, string name, long timeStamp) {
        AIControllerAnimalPet aiControllerAnimalPet = new AIControllerAnimalPet();
        aiControllerAnimalPet.InitID(aiControllerID);
        AIAnimalManager.aiControllersAnimalPet.Add(aiControllerAnimalPet);
        animal.AIController = aiControllerAnimalPet;
        aiControllerAnimalPet.InitFromAnimal(aiPlayer, animal);
        animal.CreatureControlInfo.FirstName = name;
        animal.AnimalStatusController.StatusTameController.IsPet = true;
        MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconHealthPanelScript(animal.UIIconHealthPanelScript);
        animal.UIIconHealthPanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconHealthPetPanelScript();
        animal.UIIconHealthPanelScript.Init(animal.AnimalStatusController, animal.ItemCreature.PSICreatureStatusInfo.PositionHealthPanel);
        animal.UIIconHealthPanelScript.ReInitFromOwner(animal.NTIdentity.OwnerID);
        animal.UIIconHealthPanelScript.TryReInitAsPet(animal, true);
        animal.UIIconHealthPanelScript.SetHealth(animal.AnimalStatusController.GetHealthValue01());
        NpcManager.TryAddMainOwnerPetPanels(animal);
        return aiControllerAnimalPet;
    }

    #endregion
    #region Animal Attack
    /// <summary>
    /// Server entry for an animal attack. Order matters: the create info is chosen first, then
    /// placement fills the AIIS blocks, then equipment points are derived. Any failure returns null
    /// before a seed is drawn or a message is sent. An init type of BUILDCOMPONENTS switches the
    /// attack type to BUILD_COMPONENT. Equipment points are not clamped on this path.
    /// </summary>
    public static AIControllerAnimalAttack NTTrySendAISpawnAnimalAttackServer(int aiPlayerIDThis, int aiPlayerIDTarget, AIIS aiis) {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        AIAnimalAttackCreateInfoContainer aiInfoContainer = null;
        int aiInfoIndex = 0;
        AIControllerAnimalAttack.STATE stateType = AIControllerAnimalAttack.STATE.ATTACK;
        AIControllerAnimalAttack.PREPARE_TYPE prepareType = AIControllerAnimalAttack.PREPARE_TYPE.DEFAULT;
        AIControllerAnimalAttack.ATTACK_TYPE attackType = AIControllerAnimalAttack.ATTACK_TYPE.DEFAULT;
        if(aiis.InitType == AIIS.INIT_TYPE.BUILDCOMPONENTS) {
            attackType = AIControllerAnimalAttack.ATTACK_TYPE.BUILD_COMPONENT;
        }
        CreateRightAttack(aiPlayerTarget, ref aiInfoContainer, ref aiInfoIndex, aiis);
        if (aiInfoContainer == null) {
            Log.Writeln(Log.ATTSTS, "AIInfo = null | Was not able to place animal attack...");
            return null;
        }
        // Placement writes TerrainBlockStart, TerrainBlockTarget and, around buildings,
        // TerrainBlocks into the AIIS that is then sent.
        if (!CreateStartPoisitonsByAIIS(aiPlayerThis, aiPlayerTarget, aiis)) {
            return null;
        }
        if (aiis.EquipmentPoints == 0) {
            aiis.EquipmentPoints = AIF.CaluclateEquipValueOfAIPlayer(aiPlayerTarget);
            aiis.EquipmentPoints = (int)((float)aiis.EquipmentPoints * 1f);
        }
        int seed = TRandom.GetRandomSeedNetwork();
        AIControllerAnimalAttack animalAttack = null;
        animalAttack = NTSendSpawnAnimalAttackServer(stateType, prepareType, attackType, aiInfoContainer, aiInfoIndex, aiPlayerIDThis, aiPlayerIDTarget, seed, aiis);
        return animalAttack;
    }
    /// <summary>
    /// Same message pattern as the other spawns, plus prepare and attack types. The AIIS, in
    /// network form, carries the placement to clients.
    /// </summary>
    private static AIControllerAnimalAttack NTSendSpawnAnimalAttackServer(AIControllerAnimalAttack.STATE stateType, AIControllerAnimalAttack.PREPARE_TYPE prepareType, AIControllerAnimalAttack.ATTACK_TYPE attackType, AIAnimalAttackCreateInfoContainer aiInfoContainer, int aiInfoIndex, int aiPlayerIDThis, int aiPlayerIDTarget, int seed, AIIS aiis) {
        NTS_AISpawnAnimalAttack nts = new NTS_AISpawnAnimalAttack() {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerIDThis = aiPlayerIDThis,
            AIPlayerIDTarget = aiPlayerIDTarget,
            Seed = seed,
            NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER(),
            AIAnimalAttackKey = aiInfoContainer.KeyThis,
            AIInfoIndex = aiInfoIndex,
            StateType = (byte)stateType,
            PrepareType = (byte)prepareType,
            AttackType = (byte)attackType,
            DifficultyLevel = (int)AIDifficultyManager.CURRRENT_DIFFICULTY,
            NTS_AIIS = AIIS.ConvertFrom(aiis),
        };
        AIControllerAnimalAttack aiControllerAnimalDefend = NTAISpawnAnimalAttack(nts);
        NetworkAISpawnManager.SendAISpawnAnimalAttackServer(nts);
        return aiControllerAnimalDefend;
    }
    public static void NTAISpawnAnimalAttackClient(NTS_AISpawnAnimalAttack nts) {
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);
        AIControllerBase aIController = NTAISpawnAnimalAttack(nts);
        if (aIController == null) {
            return;
        }
        NetworkAISpawnManager.SendAISpawnCreaturesFinishedClient(aIController.GetCreatureInitIDList());
    }
    /// <summary>
    /// Seed first, then lookups and creation, as in the other replay paths.
    /// </summary>
    private static AIControllerAnimalAttack NTAISpawnAnimalAttack(NTS_AISpawnAnimalAttack nts) {
        TRandom.SetRandomSeedNetwork(nts.Seed);
        TerrainBlock terrainBlockStart = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_AIIS.TerrainBlockStart);
        TerrainBlock terrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_AIIS.TerrainBlockTarget);
        AIAnimalAttackCreateInfoContainer aiInfoContainerAttack = AINpcCreateManager.GetAIAnimalAttackdCreateInfoContainerByKey(nts.AIAnimalAttackKey);
        int aiInfoIndex = nts.AIInfoIndex;
        AIControllerAnimalAttack aiControllerAnimalDefend = AIAnimalManager.CreateAIAnimalAttack((AIControllerAnimalAttack.STATE)nts.StateType, (AIControllerAnimalAttack.PREPARE_TYPE)nts.PrepareType, (AIControllerAnimalAttack.ATTACK_TYPE)nts.AttackType, aiInfoContainerAttack, aiInfoIndex, terrainBlockStart, terrainBlockTarget, nts.AIPlayerIDThis, nts.AIPlayerIDTarget, nts.Seed, nts.DifficultyLevel, nts.TimeStamp, AIIS.ConvertTo(nts.NTS_AIIS));
        return aiControllerAnimalDefend;
    }
    /// <summary>
    /// Builds the attack controller and its animals. Build-component attacks receive the AIIS
    /// before slot generation. Difficulty is applied before slots are generated with
    /// DIFF_MODIFIER_AIEQUIPMENT_POINTS_ANIMAL_DEFEND.
    /// </summary>
    public static AIControllerAnimalAttack CreateAIAnimalAttack(AIControllerAnimalAttack.STATE stateType, AIControllerAnimalAttack.PREPARE_TYPE prepareType, AIControllerAnimalAttack.ATTACK_TYPE attackType, AIAnimalAttackCreateInfoContainer aiInfoContainer, int aiInfoIndex, TerrainBlock tStart, TerrainBlock tTarget, int aiPlayerIDThis, int aiPlayerIDTarget, int seed, int difficultyLevel, long timeStamp, AIIS aiis) {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);
        AIAnimalAttackCreateInfo aiCreateInfo = aiInfoContainer.AIAnimalAttackCreateInfos[aiInfoIndex];
        ItemCreature item = ItemDataBase.GetItemByID<ItemCreature>(aiCreateInfo.ItemCreatureID);
        AIControllerAnimalAttack aiControllerAnimalAttack = new AIControllerAnimalAttack();
        aiControllerAnimalAttack.InitID(AIMainManager.GetNextAICONTROLLERID());
        aiControllerAnimalAttack.Init(aiPlayerThis, aiPlayerTarget, aiInfoContainer, aiInfoIndex, stateType, prepareType, attackType, item);
        if (attackType == AIControllerAnimalAttack.ATTACK_TYPE.BUILD_COMPONENT) {
            aiControllerAnimalAttack.InitAsBuildComponentAttack(aiis);
        }
        AIDifficultyManager.NTSetDifficultyBoth(difficultyLevel);
        List<AIAnimalAttackSpawnSlot> attackSpawnInfos = NpcCreator.CreateAIAnimalAttackSpawnSlots(aiCreateInfo.AIAnimalAttackSpawnSlots, aiis.EquipmentPoints, seed, AIDifficultyManager.DIFF_MODIFIER_AIEQUIPMENT_POINTS_ANIMAL_DEFEND, false);
        // Terrain-block placement spawns every slot around tStart and walks it toward tTarget
        // using the entry's JobDistanceStart.
        if(aiis.SpawnPositionType == AIIS.SPAWN_POSITION_TYPE.TERRAINBLOCK_START) {
            for (int i = 0; i < attackSpawnInfos.Count; i++) {
                AIAnimalAttackSpawnSlot slot = attackSpawnInfos[i];
                if (slot == null) {
                    continue;
                }
                ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(slot.ItemCreatureID);
                Animal animal = CreateAnimalForAttackController(aiControllerAnimalAttack, aiPlayerThis, itemCreature, tStart, tTarget, timeStamp, aiInfoContainer.AIAnimalAttackCreateInfos[aiInfoIndex].JobDistanceStart, slot.StayTimeAfterSpawn);
                aiControllerAnimalAttack.AddAnimalAfter(animal, TRandom.Range(0f, animal.AnimalAnimationContoller.GetFromUnderGroundStartOffSet()));
            }
        } else if(aiis.SpawnPositionType == AIIS.SPAWN_POSITION_TYPE.AROUND_BUILDCOMPONENTS) {
            // Around-building placement puts slot i on TerrainBlocks[i] with range 0. Slots past
            // the end of the list are skipped, so 30 slots over 25 blocks give at most 25 animals.
            for (int i = 0; i < attackSpawnInfos.Count; i++) {
                AIAnimalAttackSpawnSlot slot = attackSpawnInfos[i];
                if (slot == null || i >= aiis.TerrainBlocks.Count) {
                    continue;
                }
                ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(slot.ItemCreatureID);
                Animal animal = CreateAnimalForAttackController(aiControllerAnimalAttack, aiPlayerThis, itemCreature, aiis.TerrainBlocks[i], aiis.TerrainBlocks[i], timeStamp, 0, slot.StayTimeAfterSpawn);
                aiControllerAnimalAttack.AddAnimalAfter(animal, TRandom.Range(0f, animal.AnimalAnimationContoller.GetFromUnderGroundStartOffSet()));
            }
        }
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        AIAnimalManager.aiControllersAnimalAttack.Add(aiControllerAnimalAttack);
        return aiControllerAnimalAttack;
    }
    /// <summary>
    /// Places one attack animal. Unlike the group variant, its walk job targets the block found
    /// around its spawn block and uses the WATCH command.
    /// </summary>
    private static Animal CreateAnimalForAttackController(AIControllerAnimalAttack aiController, AIPlayer aiPlayer, ItemCreature itemCreature, TerrainBlock tStart, TerrainBlock tTarget, long timeStamp, int range, float time) {
        TerrainBlock terrainBlockStart = null;
        AIPathManager.SearchNewTargetTerrainPath(tStart, ref terrainBlockStart, aiPlayer.GetTPNL(), range);
        Animal animal = MainManager.NpcManager.CreateAnimal(itemCreature, terrainBlockStart, timeStamp, false, false, false);
        NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AIController = aiController;
        aiController.AddMember(animal);
        aiController.LinkMember(animal, tTarget);
        if (animal.IsStaticSpawnDespawn()) {
            range = 0;
        }
        TerrainBlock terrainBlockCurrent = null;
        AIPathManager.SearchNewTargetTerrainPath(terrainBlockStart, ref terrainBlockCurrent, aiPlayer.GetTPNL(), range);
        if (animal.IsStaticSpawnDespawn()) {
            animal.AnimalMoveController.SetTerrainBlockCurrent(terrainBlockCurrent);
            animal.AnimalMoveController.UpdateNpcMoveController();
            animal.CreatureStaticPositionController.InitAfter(terrainBlockCurrent, false);
        }
        CreatureJobGoToTerrainBlock.CreateJobSelectInfoInstantWay(animal, terrainBlockCurrent, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 2, timeStamp, time); 
        animal.AnimalAnimationContoller.SetFloatSpeed(NTTimeManager.SPEED_MODIFIER);
        animal.AnimalMoveController.SetInstant();
        animal.SetAllSpeeds(NTTimeManager.SPEED_MODIFIER);
        ItemExplorationManager.RecheckAnimalSpawn(animal);
        return animal;
    }
    #endregion
    #region Animal Quest
    /// <summary>
    /// Server entry for a quest nest. The info selection, a random rotation and a nest site search
    /// each have to succeed, or null is returned. Equipment points are the quest's nest points
    /// times GetMPEquipmentPointsFactor, truncated: 200 × 1.5 gives 300 and 150 × 1.33 gives 199.
    /// </summary>
    public static AIControllerAnimalQuest NTTrySendAISpawnAnimalQuestServer(int aiPlayerIDThis, int aiPlayerIDTarget, AIQuestController aiQuestController) {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        AIAnimalQuestCreateInfoContainer aiInfoContainer = null;
        int aiInfoIndex = 0;
        CreateRightAttack(aiPlayerTarget, aiQuestController, ref aiInfoContainer, ref aiInfoIndex);
        if (aiInfoContainer == null) {
            Log.Writeln(Log.ATTSTS, "AIInfo = null | Was not able to place animal quest...");
            return null;
        }
        int seed = TRandom.GetRandomSeedNetwork();
        BuildComponentBase.ROATATION_TYPE rotationType = TRandom.GetRandomValueOfEnum<BuildComponentBase.ROATATION_TYPE>(0);
        AIMF_Info aimfInfo = AIAT.AIC_AnimalNest_SearchBuildComponentPlace(ItemDataBase.GetItemByID<ItemBuildComponent>(aiInfoContainer.AIAnimalQuestCreateInfos[aiInfoIndex].ItemNestID), aiPlayerThis.OwnerID, aiPlayerThis.GetTPNL(), 5, 5, rotationType, AIMapManager.SORT_MODE.NEIGHBOUR1, AIMapManager.SORT_MODE2.NEST);
        if (aimfInfo == null) {
            Log.Writeln(Log.ATTSTS, "AIMF = null | Was not able to place animal quest ...");
            return null;
        }
        int equipmentPoints = (int)((float)aiQuestController.AIQuestNestEquipmentPoints * aiQuestController.GetMPEquipmentPointsFactor());
        AIControllerAnimalQuest aiControllerAnimalQuest = null;
        // The site's target block is passed as the only block, and the message uses it for both
        // start and target.
        aiControllerAnimalQuest = NTSendSpawnAnimalQuestAtTerrainBlock(AIControllerAnimalQuest.TYPE.NEST, aiQuestController, aiInfoContainer,aiInfoIndex,aiPlayerIDThis, aiPlayerIDTarget, aimfInfo.TerrainBlockTarget, rotationType, equipmentPoints, seed);
        return aiControllerAnimalQuest;
    }
    private static AIControllerAnimalQuest NTSendSpawnAnimalQuestAtTerrainBlock(AIControllerAnimalQuest.TYPE type, AIQuestController aiQuestController, AIAnimalQuestCreateInfoContainer aiInfoContainer, int aiInfoIndex,  int aiPlayerIDThis, int aiPlayerIDTarget, TerrainBlock terrainBlockStart, BuildComponentBase.ROATATION_TYPE rotationType, int equipmentPoints, int seed) {
        NTS_AISpawnAnimalQuest nts = new NTS_AISpawnAnimalQuest() {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerIDThis = aiPlayerIDThis,
            AIPlayerIDTarget = aiPlayerIDTarget,
            Seed = seed,
            NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER(),
            TerrainBlockStart = NTIdentityManager.GetTerrainBlockNTID(terrainBlockStart),
            TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(terrainBlockStart),
            RotationType = rotationType,
            AIAnimalaQuestKey = aiInfoContainer.KeyThis,
            AIInfoIndex = aiInfoIndex,
            AIQuestControllerID = aiQuestController.ID,
            DifficultyLevel = (int) AIDifficultyManager.CURRRENT_DIFFICULTY,
            EquipmentPoints = equipmentPoints,
            Type = (byte)type,
        };
        AIControllerAnimalQuest aiControllerAnimalQuest = NTAISpawnAnimalQuest(nts);
        NetworkAISpawnManager.SendAISpawnAnimalQuestServer(nts);
        return aiControllerAnimalQuest;
    }
    public static void NTAISpawnAnimalQuestClient(NTS_AISpawnAnimalQuest nts) {
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);
        AIControllerBase aIController = NTAISpawnAnimalQuest(nts);
        if(aIController == null) {
            return;
        }
        NetworkAISpawnManager.SendAISpawnCreaturesFinishedClient(aIController.GetCreatureInitIDList());
    }
    /// <summary>
    /// Replays the quest spawn: seed first, then the blocks, rotation, quest controller and create
    /// info are looked up from the message fields.
    /// </summary>
    private static AIControllerAnimalQuest NTAISpawnAnimalQuest(NTS_AISpawnAnimalQuest nts) {
        TRandom.SetRandomSeedNetwork(nts.Seed);
        TerrainBlock terrainBlockTS = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockStart);
        TerrainBlock terrainBlockTT = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockTarget);
        BuildComponentBase.ROATATION_TYPE roatationType = nts.RotationType;
        // The lookup result is cast with as, so a controller of another type arrives as null.
        AIQuestController aiQuestController = AIQuestManager.GetAIQuestControllerByID(nts.AIQuestControllerID) as AIQuestController;
        AIAnimalQuestCreateInfoContainer aiInfoContainer = AINpcCreateManager.GetAIAnimalQuestCreateInfoContainerByKey(nts.AIAnimalaQuestKey);
        int aiInfoIndex = nts.AIInfoIndex;
        ItemCreature item = ItemDataBase.GetItemByID<ItemCreature>(aiInfoContainer.AIAnimalQuestCreateInfos[aiInfoIndex].ItemCreatureID);
        AIControllerAnimalQuest aiControllerAnimalQuest = AIAnimalManager.CreateAnimalQuest((AIControllerAnimalQuest.TYPE)nts.Type, aiQuestController, aiInfoContainer, aiInfoIndex, item, terrainBlockTS, terrainBlockTT, roatationType, nts.EquipmentPoints, nts.AIPlayerIDThis, nts.AIPlayerIDTarget, nts.DifficultyLevel, nts.Seed, nts.TimeStamp);
        return aiControllerAnimalQuest;
    }
    /// <summary>
    /// Builds the quest controller, links it to the quest controller through Init and places the
    /// nest instantly at tTarget. Animals are spawned next to the nest, one per generated slot. The
    /// nest is initialised only after all of them exist, because it receives the final Creatures
    /// list.
    /// </summary>
    public static AIControllerAnimalQuest CreateAnimalQuest(AIControllerAnimalQuest.TYPE type, AIQuestController aiQuestController, AIAnimalQuestCreateInfoContainer aiInfoContainer, int aiInfoIndex, ItemCreature item, TerrainBlock tStart, TerrainBlock tTarget, BuildComponentBase.ROATATION_TYPE rotationType, int equipmentPoints, int aiPlayerIDThis, int aiPlayerIDTarget, int difficultyLevel, int seed, long timeStamp) {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);
        AIControllerAnimalQuest aiControllerAnimalQuest = new AIControllerAnimalQuest();
        aiControllerAnimalQuest.InitID(AIMainManager.GetNextAICONTROLLERID());
        aiControllerAnimalQuest.Init(type, aiPlayerThis, aiPlayerTarget, aiQuestController, aiInfoContainer, aiInfoIndex, item, tTarget, seed);
        // The nest item comes from the quest's AIQuestInfoTypeQuestItemNest, not from the create
        // info's ItemNestID that the site search in NTTrySendAISpawnAnimalQuestServer used.
        BuildComponentNest buildComponentNest = AIAT.AIC_AnimalHerdNest_TryAddNestInstant(aiControllerAnimalQuest, ItemDataBase.GetItemByID<ItemBuildComponent>(aiQuestController.AIQuestInfoTypeQuestItemNest.ItemNestID), tTarget, rotationType, timeStamp) as BuildComponentNest;
        Log.Writeln("AFTER " + tTarget.TerrainBlockIndex + " " + rotationType + " BC: " + buildComponentNest + " | " + aiQuestController.AIQuestInfoTypeQuestItemNest.ItemNestID);
        AIAnimalQuestCreateInfo aiCreateInfo = aiInfoContainer.AIAnimalQuestCreateInfos[aiInfoIndex];
        AIDifficultyManager.NTSetDifficultyBoth(difficultyLevel);
        // Slots are generated from the quest controller rather than the create info, with the
        // equipment points and seed from the message.
        List<NpcCreator.AnimalQuestSpawnSlot> spawnSlots = NpcCreator.CreateAIAnimalQuestSpawnSlots(aiQuestController, equipmentPoints, seed);
        foreach (NpcCreator.AnimalQuestSpawnSlot animalQuestSpawnInfo in spawnSlots) {
            // Each slot draws its own block near the nest. A slot with no valid block is skipped,
            // so fewer animals than slots can appear.
            TerrainBlock tb = GetValidTerrainBlockNestAnimalsSpawn(buildComponentNest);
            if (tb == null) {
                continue;
            }
            ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(animalQuestSpawnInfo.ItemIDCreature);
            Animal animal = CreateAnimalForQuestController(aiControllerAnimalQuest, aiPlayerThis, itemCreature, tb, timeStamp, 0, animalQuestSpawnInfo.StayTimeAfterSpawn);
            aiControllerAnimalQuest.AddAnimalAfter(animal, TRandom.Range(0f, animal.AnimalAnimationContoller.GetFromUnderGroundStartOffSet()));
        }
        buildComponentNest.InitFromAINestCreateInfoAfterAIControllerSpawned(aiControllerAnimalQuest, aiQuestController, aiControllerAnimalQuest.Creatures, true, seed, timeStamp);
        AIAnimalManager.aiControllersAnimalQuest.Add(aiControllerAnimalQuest);
        return aiControllerAnimalQuest;
    }
    /// <summary>
    /// Places a quest animal. The final block is searched on the animal's own navigation layer
    /// within the create info's JobDistanceStart. Every quest animal is pinned by its static
    /// position controller, not only static-spawn ones.
    /// </summary>
    private static Animal CreateAnimalForQuestController(AIControllerAnimalQuest aiController, AIPlayer aiPlayer, ItemCreature itemCreature, TerrainBlock terrainBlock, long timeStamp, int range, float time) {
        Animal animal = MainManager.NpcManager.CreateAnimal(itemCreature, terrainBlock, timeStamp, false, false, false);
        NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AIController = aiController;
        aiController.AddMember(animal);
        TerrainBlock terrainBlockCurrent = null;
        AIPathManager.SearchNewTargetTerrainPath(terrainBlock, ref terrainBlockCurrent, animal.AnimalMoveController.TPNL, aiController.GetAIInfo().JobDistanceStart);
        animal.AnimalMoveController.SetTerrainBlockCurrent(terrainBlockCurrent);
        animal.AnimalMoveController.UpdateNpcMoveController();
        animal.CreatureStaticPositionController.InitAfter(terrainBlockCurrent, false);
        CreatureJobGoToTerrainBlock.CreateJobSelectInfoInstantWay(animal, terrainBlockCurrent, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 2, timeStamp, time);
        animal.AnimalAnimationContoller.SetFloatSpeed(NTTimeManager.SPEED_MODIFIER);
        animal.AnimalMoveController.SetInstant();
        animal.SetAllSpeeds(NTTimeManager.SPEED_MODIFIER);
        ItemExplorationManager.RecheckAnimalSpawn(animal);
        return animal;
    }
    #endregion
    #region Animal Defend
    /// <summary>
    /// Server entry for a forest defend. Selection fails when no entry is valid for the target.
    /// Points below the entry's MinEquipmentPointsRequired abort the spawn instead of being raised
    /// to the minimum.
    /// </summary>
    public static AIControllerAnimalDefend NTTrySendAISpawnAnimalDefendServer(int aiPlayerIDThis, int aiPlayerIDTarget, int equipmentPoints, TerrainBlock terrainBlock) {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        AIAnimalDefendCreateInfoContainer aiInfoContainer = null;
        int aiInfoIndex = 0;
        CreateRightAttack(aiPlayerTarget, ref aiInfoContainer, ref aiInfoIndex);
        if (aiInfoContainer == null) {
            Log.Writeln(Log.ATTSTS, "AIInfo = null | Was not able to place animal defend...");
            return null;
        }
        if (equipmentPoints == 0) {
            equipmentPoints = AIF.CaluclateEquipValueOfAIPlayer(aiPlayerTarget);
        }
        if (equipmentPoints < aiInfoContainer.AIAnimalDefendCreateInfos[aiInfoIndex].MinEquipmentPointsRequired) {
            Log.Writeln(Log.ATTSTS, "Equipmentpoints to low | Was not able to place animal defend...");
            return null;
        }
        int seed = TRandom.GetRandomSeedNetwork();
        // Slots are built here only to learn how many trees to request; CreateAnimalDefend builds
        // them again from the same seed.
        List<AIAnimalDefendSpawnSlot> animalDefendSpawnInfos = NpcCreator.CreateAIAnimalDefenSpawnSlots(aiInfoContainer.AIAnimalDefendCreateInfos[aiInfoIndex].AIAnimalDefendSpawnSlots, equipmentPoints, seed);
        // Asks AISF for one defended tree per slot around the given block; a null result or zero
        // trees aborts.
        AISF.AISF_AnimalDefendForest fdInfo = AISF.ADF_CreateAnimalDefendForest(aiPlayerIDTarget, terrainBlock, animalDefendSpawnInfos.Count, 20, 10);
        if (fdInfo == null || fdInfo.TerrainTreesDefend.Count == 0) {
            Log.Writeln(Log.ERROR, "AISF = null | Was not able to place animal defend...");
            return null;
        }
        AIControllerAnimalDefend aiControllerAnimalDefend = null;
        aiControllerAnimalDefend = NTSendSpawnAnimalDefendAtTerrainBlock(AIControllerAnimalDefend.TYPE.FOREST_DEFEND, aiInfoContainer, aiInfoIndex, aiPlayerIDThis, aiPlayerIDTarget, equipmentPoints, seed, fdInfo.TerrainTreesDefend);
        return aiControllerAnimalDefend;
    }
    /// <summary>
    /// Defends have no start or target block, so both fields are -1. The trees travel as an
    /// identity ID array in list order, and that order decides which slot each tree gets.
    /// </summary>
    private static AIControllerAnimalDefend NTSendSpawnAnimalDefendAtTerrainBlock(AIControllerAnimalDefend.TYPE type, AIAnimalDefendCreateInfoContainer aiInfoContainer, int aiInfoIndex, int aiPlayerIDThis, int aiPlayerIDTarget, int equipmentPoints, int seed, List<TerrainTree> terrainTrees) {
        NTS_AISpawnAnimalDefend nts = new NTS_AISpawnAnimalDefend() {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerIDThis = aiPlayerIDThis,
            AIPlayerIDTarget = aiPlayerIDTarget,
            EquipmentPoints = equipmentPoints,
            Seed = seed,
            NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER(),
            TerrainBlockStart = -1,
            TerrainBlockTarget = -1,
            AINestKey = aiInfoContainer.KeyThis,
            AIInfoIndex = aiInfoIndex,
            DifficultyLevel = (int)AIDifficultyManager.CURRRENT_DIFFICULTY,
            Type = (byte)type,
            NTIdentityIDSObjects = new int[terrainTrees.Count],
        };
        for(int i = 0; i < terrainTrees.Count; i ++) {
            nts.NTIdentityIDSObjects[i] = terrainTrees[i].NTIdentity.ID;
        }
        AIControllerAnimalDefend aiControllerAnimalDefend = NTAISpawnAnimalDefend(nts);
        NetworkAISpawnManager.SendAISpawnAnimalDefendServer(nts);
        return aiControllerAnimalDefend;
    }
    public static void NTAISpawnAnimalDefendClient(NTS_AISpawnAnimalDefend nts) {
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);
        AIControllerBase aIController = NTAISpawnAnimalDefend(nts);
        if (aIController == null) {
            return;
        }
        NetworkAISpawnManager.SendAISpawnCreaturesFinishedClient(aIController.GetCreatureInitIDList());
    }
    /// <summary>
    /// Rebuilds the tree list in message order, so tree i still pairs with slot i. On the server,
    /// cut-tree jobs near these trees are cancelled within TriggerRangeCutTree + 5, which is 15 for
    /// a trigger range of 10.
    /// </summary>
    private static AIControllerAnimalDefend NTAISpawnAnimalDefend(NTS_AISpawnAnimalDefend nts) {
        TRandom.SetRandomSeedNetwork(nts.Seed);
        TerrainBlock terrainBlockTS = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockStart);
        TerrainBlock terrainBlockTT = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockTarget);
        AIAnimalDefendCreateInfoContainer aiInfoContainer = AINpcCreateManager.GetAIAnimalDefendCreateInfoContainerByKey(nts.AINestKey);
        int aiInfoIndex = nts.AIInfoIndex;
        List<TerrainTree> terrainTrees = new List<TerrainTree>();
        foreach(int val in nts.NTIdentityIDSObjects) {
            terrainTrees.Add(NTIdentityManager.GetObjectAs<TerrainTree>(val));
        }
        ItemCreature item = ItemDataBase.GetItemByID<ItemCreature>(aiInfoContainer.AIAnimalDefendCreateInfos[aiInfoIndex].ItemCreatureID);
        AIControllerAnimalDefend aiControllerAnimalDefend = AIAnimalManager.CreateAnimalDefend((AIControllerAnimalDefend.TYPE)nts.Type, aiInfoContainer, aiInfoIndex, item, terrainBlockTS, terrainBlockTT, nts.EquipmentPoints, nts.AIPlayerIDThis, nts.AIPlayerIDTarget, nts.DifficultyLevel, nts.Seed, nts.TimeStamp, terrainTrees);
        if (NTSettings.IsServer()) {
            TerrainJobManager.RemoveTerrainJobsCutTeeDirectFromAnimalForestDefenseServer(terrainTrees, aiInfoContainer.AIAnimalDefendCreateInfos[aiInfoIndex].TriggerRangeCutTree + 5);
        }
        return aiControllerAnimalDefend;
    }
    /// <summary>
    /// Slot i goes to tree i while i is below both counts, so 6 slots and 4 trees give at most 4
    /// animals. A tree without a valid block or a null slot skips that pair. The controller is
    /// registered even if no animal was created.
    /// </summary>
    public static AIControllerAnimalDefend CreateAnimalDefend(AIControllerAnimalDefend.TYPE type, AIAnimalDefendCreateInfoContainer aiInfoContainer, int aiInfoIndex, ItemCreature item, TerrainBlock tStart, TerrainBlock tTarget, int equipmentPoints, int aiPlayerIDThis, int aiPlayerIDTarget, int difficultyLevel, int seed, long timeStamp, List<TerrainTree> terrainTrees) {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);
        AIControllerAnimalDefend aiControllerAnimalDefend = new AIControllerAnimalDefend();
        aiControllerAnimalDefend.InitID(AIMainManager.GetNextAICONTROLLERID());
        aiControllerAnimalDefend.Init(type, aiPlayerThis, aiPlayerTarget, aiInfoContainer, aiInfoIndex, item, tTarget, seed);
        AIAnimalDefendCreateInfo aiCreateInfo = aiInfoContainer.AIAnimalDefendCreateInfos[aiInfoIndex];
        AIDifficultyManager.NTSetDifficultyBoth(difficultyLevel);
        List<AIAnimalDefendSpawnSlot> spawnSlots = NpcCreator.CreateAIAnimalDefenSpawnSlots(aiCreateInfo.AIAnimalDefendSpawnSlots, equipmentPoints, seed);
        for (int i = 0; i < spawnSlots.Count && i < terrainTrees.Count; i++) {
            TerrainBlock tb = terrainTrees[i].GetRandomValidTerrainBlockAnimalDefend();
            if (tb == null) {
                continue;
            }
            AIAnimalDefendSpawnSlot slot = spawnSlots[i];
            if (slot == null) {
                continue;
            }
            ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(slot.ItemCreatureID);
            Animal animal = CreateAnimalForDefendController(aiControllerAnimalDefend, aiPlayerThis, itemCreature, tb, tb, terrainTrees[i], timeStamp, 0, slot.StayTimeAfterSpawn);
            aiControllerAnimalDefend.AddAnimalAfter(animal, TRandom.Range(0f, animal.AnimalAnimationContoller.GetFromUnderGroundStartOffSet()));
        }
        AIAnimalManager.aiControllersAnimalDefend.Add(aiControllerAnimalDefend);
        return aiControllerAnimalDefend;
    }
    /// <summary>
    /// Places one defend animal; the caller passes range 0. Unlike the group, carrion and attack
    /// variants, no speed or instant-move setup is done here.
    /// </summary>
    private static Animal CreateAnimalForDefendController(AIControllerAnimalDefend aiController, AIPlayer aiPlayer, ItemCreature itemCreature, TerrainBlock tStart, TerrainBlock tTarget, TerrainTree terrainTree, long timeStamp, int range, float time) {
        TerrainBlock terrainBlockStart = null;
        AIPathManager.SearchNewTargetTerrainPath(tStart, ref terrainBlockStart, aiPlayer.GetTPNL(), range);
        Animal animal = MainManager.NpcManager.CreateAnimal(itemCreature, terrainBlockStart, timeStamp, false, false, false);
        NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AIController = aiController;
        aiController.AddMember(animal);
        aiController.LinkMember(animal, tTarget);
        TerrainBlock terrainBlockCurrent = null;
        AIPathManager.SearchNewTargetTerrainPath(terrainBlockStart, ref terrainBlockCurrent, aiPlayer.GetTPNL(), range);
        CreatureJobGoToTerrainBlock.CreateJobSelectInfoInstantWay(animal, terrainBlockCurrent, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 2, timeStamp, time);
        ItemExplorationManager.RecheckAnimalSpawn(animal);
        return animal;
    }
    #endregion
    #region Animal Nest
    /// <summary>
    /// Server entry for a nest attack. The nest site is searched before equipment points are
    /// checked, and points below MinEquipmentPointsRequired abort. The seed is drawn while the
    /// message is built, not beforehand.
    /// </summary>
    public static AIControllerAnimalNest NTTrySendAISpawnAnimalNestServer(int aiPlayerIDThis, int aiPlayerIDTarget, int equipmentPoints) {
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);

        AIAnimalNestCreateInfoContainer aiInfoContainer = null;
        int aiInfoIndex = 0;
        CreateRightAttack(aiPlayerTarget, ref aiInfoContainer, ref aiInfoIndex);
        if (aiInfoContainer == null) {
            Log.Writeln(Log.ATTSTS, "AIInfo = null | Was not able to place animal nest attack...");
            return null;
        }
        BuildComponentBase.ROATATION_TYPE rotationType = TRandom.GetRandomValueOfEnum<BuildComponentBase.ROATATION_TYPE>(0);
        // The site is searched for the chosen entry's nest item with a rotation drawn from
        // TRandom, and that same rotation is sent to clients.
        AIMF_Info aimfInfo = AIAT.AIC_AnimalNest_SearchBuildComponentPlace(ItemDataBase.GetItemByID<ItemBuildComponent>(aiInfoContainer.AINpcGroupCreateInfos[aiInfoIndex].ItemNestID), aiPlayerThis.OwnerID, aiPlayerThis.GetTPNL(), 5, 5, rotationType, AIMapManager.SORT_MODE.NEIGHBOUR1, AIMapManager.SORT_MODE2.NEST);
        if (aimfInfo == null) {
            Log.Writeln(Log.ATTSTS, "AIMF = null | Was not able to place animal nest attack...");
            return null;
        }
        if (equipmentPoints == 0) {
            equipmentPoints = AIF.CaluclateEquipValueOfAIPlayer(aiPlayerTarget);
        }
        if (equipmentPoints < aiInfoContainer.AINpcGroupCreateInfos[aiInfoIndex].MinEquipmentPointsRequired) {
            Log.Writeln(Log.ATTSTS, "Equipmentpoints to low | Was not able to place npc attack...");
            return null;
        }
        AIControllerAnimalNest aiControllerAnimalNest = null;
        aiControllerAnimalNest = NTSendSpawnAnimalNestAtTerrainBlock(aiInfoContainer, aiInfoIndex, aimfInfo.TerrainBlockStart, aimfInfo.TerrainBlockTarget, rotationType, aiPlayerIDThis, aiPlayerIDTarget, equipmentPoints);
        return aiControllerAnimalNest;
    }
    private static AIControllerAnimalNest NTSendSpawnAnimalNestAtTerrainBlock(AIAnimalNestCreateInfoContainer aiInfoContainer, int aiInfoIndex, TerrainBlock tStart, TerrainBlock tTarget, BuildComponentBase.ROATATION_TYPE rotationType, int aiPlayerIDThis, int aiPlayerIDTarget, int equipmentPoints) {
        NTS_AISpawnAnimalNest nts = new NTS_AISpawnAnimalNest() {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerIDThis = aiPlayerIDThis,
            AIPlayerIDTarget = aiPlayerIDTarget,
            EquipmentPoints = equipmentPoints,
            Seed = TRandom.GetRandomSeedNetwork(),
            NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER(),
            TerrainBlockStart = NTIdentityManager.GetTerrainBlockNTID(tStart),
            TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(tTarget),
            RotationType = rotationType,
            AINestKey = aiInfoContainer.KeyThis,
            AIInfoIndex = aiInfoIndex,
            DifficultyLevel = (int)AIDifficultyManager.CURRRENT_DIFFICULTY,
        };
        AIControllerAnimalNest aiControllerAnimalNest = NTAISpawnAnimalNest(nts);
        NetworkAISpawnManager.SendAISpawnAnimalNestServer(nts);
        return aiControllerAnimalNest;
    }
    public static void NTAISpawnAnimalNestClient(NTS_AISpawnAnimalNest nts) {
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);
        AIControllerBase aIController = NTAISpawnAnimalNest(nts);
        if (aIController == null) {
            return;
        }
        NetworkAISpawnManager.SendAISpawnCreaturesFinishedClient(aIController.GetCreatureInitIDList());
    }
    /// <summary>
    /// Creates the controller and animals, then adds the nest as blueprints at the target block
    /// with the sent rotation, instead of the instant placement used for quest and herd nests.
    /// </summary>
    private static AIControllerAnimalNest NTAISpawnAnimalNest(NTS_AISpawnAnimalNest nts) {
        TRandom.SetRandomSeedNetwork(nts.Seed);
        TerrainBlock terrainBlockTS = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockStart);
        TerrainBlock terrainBlockTT = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockTarget);
        BuildComponentBase.ROATATION_TYPE roatationType = nts.RotationType;
        AIAnimalNestCreateInfoContainer aiInfoContainer = AINpcCreateManager.GetAIAnimalNestCreateInfoContainerByKey(nts.AINestKey);
        int aiInfoIndex = nts.AIInfoIndex;
        ItemCreature item = ItemDataBase.GetItemByID<ItemCreature>(aiInfoContainer.AINpcGroupCreateInfos[aiInfoIndex].ItemCreatureID);
        AIControllerAnimalNest aiControllerAnimalNest = AIAnimalManager.CreateAnimalNest(aiInfoContainer, aiInfoIndex, item, terrainBlockTS, terrainBlockTT, nts.EquipmentPoints, nts.AIPlayerIDThis, nts.AIPlayerIDTarget, nts.DifficultyLevel, nts.Seed, nts.TimeStamp);
        AIAT.AIC_AnimalNest_TryAddNestBluePrints(aiControllerAnimalNest, ItemDataBase.GetItemByID<ItemBuildComponent>(aiInfoContainer.AINpcGroupCreateInfos[aiInfoIndex].ItemNestID), terrainBlockTT, roatationType, nts.TimeStamp);
        return aiControllerAnimalNest;
    }
    /// <summary>
    /// Moves tStart down to the walkable block below it and returns null when there is none, before
    /// any controller ID is taken from the counter.
    /// </summary>
    public static AIControllerAnimalNest CreateAnimalNest(AIAnimalNestCreateInfoContainer aiInfoContainer, int aiInfoIndex, ItemCreature item, TerrainBlock tStart, TerrainBlock tTarget, int equipmentPoints, int aiPlayerIDThis, int aiPlayerIDTarget, int difficultyLevel, int seed, long timeStamp) {
        tStart = TF.GetWalkableTerrainBlockInYMinus(tStart);
        if (tStart == null) {
            return null;
        }
        AIPlayer aiPlayerThis = AIPlayerManager.GetAIPlayer(aiPlayerIDThis);
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);
        AIControllerAnimalNest aiControllerAnimalNest = new AIControllerAnimalNest();
        aiControllerAnimalNest.InitID(AIMainManager.GetNextAICONTROLLERID());
        aiControllerAnimalNest.Init(aiPlayerThis, aiPlayerTarget, aiInfoContainer, aiInfoIndex, item, tTarget, equipmentPoints, seed);
        AIAnimalNestCreateInfo aiCreateInfo = aiInfoContainer.AINpcGroupCreateInfos[aiInfoIndex];
        AIDifficultyManager.NTSetDifficultyBoth(difficultyLevel);
        // The clamp to 50–1150 comes after Init received the unclamped value, so only slot
        // generation sees it: 20 becomes 50 and 2000 becomes 1150.
        equipmentPoints = Mathf.Clamp(equipmentPoints, 50, 1150);
        List<AIAnimalNestUnitSlot> spawnSlots = NpcCreator.CreateAIAnimalNestUnitSlots(aiCreateInfo.AIAnimalNestUnitSlots, aiCreateInfo.StartSpawnFactor, equipmentPoints, seed);

        Log.Writeln("EqipmentPoints left: " + equipmentPoints);
        for (int i = 0; i < spawnSlots.Count; i++) {
            ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(spawnSlots[i].ItemCreatureID);
            // Spawns MaxUnits animals per slot and puts each one into combat state at once; no
            // AddAnimalAfter call follows here.
            for (int j = 0; j < spawnSlots[i].MaxUnits; j++) {
                Animal animal = CreateAnimalForNestController(aiControllerAnimalNest, aiPlayerThis, itemCreature, tStart, tTarget, timeStamp, aiCreateInfo.JobDistanceStart, TRandom.Range(aiCreateInfo.JobWaitTimeStart));
                animal.CreatureCombatController.SetCombatState(true);
            }
        }
        // Clears TProbability once all slots are spawned, leaving it empty for its next user.
        TProbability.Clear();
        AIAnimalManager.aiControllersAnimalNest.Add(aiControllerAnimalNest);
        return aiControllerAnimalNest;
    }
    private static Animal CreateAnimalForNestController(AIControllerAnimalNest aiController, AIPlayer aiPlayer, ItemCreature itemCreature, TerrainBlock tStart, TerrainBlock tTarget, long timeStamp, int range, float time) {
        TerrainBlock terrainBlockStart = null;
        AIPathManager.SearchNewTargetTerrainPath(tStart, ref terrainBlockStart, aiPlayer.GetTPNL(), range);
        Animal animal = MainManager.NpcManager.CreateAnimal(itemCreature, terrainBlockStart, timeStamp, false, false, false);
        NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AIController = aiController;
        aiController.AddMember(animal);
        TerrainBlock terrainBlockCurrent = null;
        AIPathManager.SearchNewTargetTerrainPath(tTarget, ref terrainBlockCurrent, aiPlayer.GetTPNL(), range);
        CreatureJobGoToTerrainBlock.CreateJobSelectInfoInstantWay(animal, terrainBlockCurrent, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 2, timeStamp, time);
        ItemExplorationManager.RecheckAnimalSpawn(animal);
        return animal;
    }
    #endregion
    #region Animal From Another

    /// <summary>
    /// Places one animal produced by an existing controller's nest. Age restarts at 0 with the
    /// item's MaxAge. endRotation is applied instantly and also handed to the job, so the animal
    /// faces that way at the end of its walk.
    /// </summary>
    private static Animal CreateAnimalForNestControllerSpawn(AIControllerBase aiController, AIPlayer aiPlayer, ItemCreature itemCreature, TerrainBlock tStart, long timeStamp, int range, float endRotation, float time) {
        TerrainBlock terrainBlockStart = null;
        AIPathManager.SearchNewTargetTerrainPath(tStart, ref terrainBlockStart, aiPlayer.GetTPNL(), range);
        Animal animal = MainManager.NpcManager.CreateAnimal(itemCreature, terrainBlockStart, timeStamp, false, false, false);
        animal.AnimalStatusController.StatusAgeController.Init(0, itemCreature.PSICreatureStatusInfo.MaxAge, timeStamp);
        NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AIController = aiController;
        aiController.AddMember(animal);
        TerrainBlock terrainBlockCurrent = null;
        AIPathManager.SearchNewTargetTerrainPath(terrainBlockStart, ref terrainBlockCurrent, aiPlayer.GetTPNL(), range);
        animal.AnimalMoveController.SetRotationInstant(endRotation);
        CreatureJobGoToTerrainBlock.CreateJobSelectInfoInstantWay(animal, terrainBlockCurrent, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 2, timeStamp, time, endRotation);
        ItemExplorationManager.RecheckAnimalSpawn(animal);
        return animal;
    }
    /// <summary>
    /// Server spawn of one animal for a controller that owns a nest. The slot index and the
    /// direct-spawn flag travel with it: receivers read stay time from the slot, and quest
    /// controllers use the flag to decide on hatching.
    /// </summary>
    public static void NTAISpawnAnimalFromNestServer(AIControllerBase aiController, ItemCreature item, BuildComponent buildComponent, TerrainBlock terrainBlock, float endRotation, int slotIndex, bool isDirectSpawn) {
        NTS_AISpawnAnimalForNest nts = new NTS_AISpawnAnimalForNest() {
            TimeStamp = NTTimeManager.NTTimeGame,
            Seed = TRandom.GetRandomSeedNetwork(),
            NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER(),
            ItemCreatureID = item.PSIItem.ID,
            TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(terrainBlock),
            EndRotation = endRotation,
            AIControllerID = aiController.ID,
            NTIdentiyIDBuildComponentNest = buildComponent.NTIdentity.ID,
            SlotIndex = slotIndex,
            IsDirectSpawn = isDirectSpawn,
        };
        NTAISpawnAnimalFromNest(nts);
        NetworkAISpawnManager.SendAISpawnAnimalForNestServer(nts);
    }
    /// <summary>
    /// Reports the single new animal's ID. The animal is read without a null check, so the
    /// controller must be a herd, nest or quest one.
    /// </summary>
    public static void NTAISpawnAnimalFromNestClient(NTS_AISpawnAnimalForNest nts) {
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);
        Animal animal = NTAISpawnAnimalFromNest(nts);
        NetworkAISpawnManager.SendAISpawnCreaturesFinishedClient(animal.NTIdentity.ID);
    }
    /// <summary>
    /// Dispatches by controller kind. Herds read stay time from GetAIInfoNest, nests from
    /// GetAIInfo, and quests use a fixed 3. Any other kind creates nothing and returns null.
    /// </summary>
    private static Animal NTAISpawnAnimalFromNest(NTS_AISpawnAnimalForNest nts) {
        TRandom.SetRandomSeedNetwork(nts.Seed);
        AIControllerBase aIController = AIAnimalManager.GetAIControllerAs<AIControllerBase>(nts.AIControllerID);
        Animal animal = null;
        if(aIController is AIControllerAnimalHerd) {
            AIControllerAnimalHerd aIControllerEnemy = (AIControllerAnimalHerd)aIController;
            animal = CreateAnimalForNestControllerSpawn(aIControllerEnemy, aIControllerEnemy.AIPlayerThis, ItemDataBase.GetItemByID<ItemCreature>(nts.ItemCreatureID), NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlock), nts.TimeStamp, 0, nts.EndRotation, aIControllerEnemy.GetAIInfoNest().AIAnimalNestUnitSlots[nts.SlotIndex].StayTimeAfterSpawn);
            aIControllerEnemy.AddAnimalAfter(animal, nts);
        } else if(aIController is AIControllerAnimalNest) {
            AIControllerAnimalNest aIControllerEnemy = (AIControllerAnimalNest)aIController;
            animal = CreateAnimalForNestControllerSpawn(aIControllerEnemy, aIControllerEnemy.AIPlayerThis, ItemDataBase.GetItemByID<ItemCreature>(nts.ItemCreatureID), NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlock), nts.TimeStamp, 0, nts.EndRotation, aIControllerEnemy.GetAIInfo().AIAnimalNestUnitSlots[nts.SlotIndex].StayTimeAfterSpawn);
            aIControllerEnemy.AddAnimalAfter(animal, nts);
        } else if(aIController is AIControllerAnimalQuest) {
            AIControllerAnimalQuest aiControllerEnemy = (AIControllerAnimalQuest)aIController;
            animal = CreateAnimalForNestControllerSpawn(aiControllerEnemy, aiControllerEnemy.AIPlayerThis, ItemDataBase.GetItemByID<ItemCreature>(nts.ItemCreatureID), NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlock), nts.TimeStamp, 0, nts.EndRotation, 3f);
            aiControllerEnemy.AddAnimalAfter(animal, nts);
        }
        return animal;
    }

    #endregion
    #region New Herd Spawn
    /// <summary>
    /// Coroutine that tries MAX_ANIMAL_GROUPS start groups, one per frame. A failed attempt is not
    /// retried, so fewer groups can result. Terrain chunks are rebuilt once after the last attempt.
    /// </summary>
    public static IEnumerator CreateAnimalsStart() {
        for (int i = 0; i < MAX_ANIMAL_GROUPS; i++) {
            CreateRandomAnimalGroupStart();
            yield return null;
        }
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
    }
    #endregion
    #region New AIAnimalHerd - AI-Controller

    /// <summary>
    /// True as soon as one nest herd would get a different entry index under the players' current
    /// tech keys.
    /// </summary>
    public static bool CheckIsAnyAnimalHerdNestToEvolveTechKey() {
        foreach (AIControllerAnimalHerd aiControllerAnimalHerd in aiControllersAnimalHerd) {
            if (IsTechKeyEvolved(aiControllerAnimalHerd) != 0) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Runs on each peer from one message. TRandom is seeded from the message so evolve starts draw
    /// identical numbers, and its earlier state is restored afterwards so other random use
    /// continues unaffected. Herds whose result is 0 are left alone.
    /// </summary>
    public static void NTAIControllersStartEvolveTechKeys(NTS_RecheckAITechKeys nts) {
        TRandom.InitState(nts.Seed);
        foreach (AIControllerAnimalHerd aiControllerAnimalHerd in aiControllersAnimalHerd) {
            int aiInfoIndex = IsTechKeyEvolved(aiControllerAnimalHerd);
            if(aiInfoIndex == 0) {
                continue;
            }
            aiControllerAnimalHerd.AICEvolveController.Start(aiControllerAnimalHerd.AIHerdSpawnInfoContainer, aiInfoIndex, nts.TimeStamp);
        }
        TRandom.RestoreState();
    }
    /// <summary>
    /// Broadcasts one controller's evolve to a new entry index, applying it locally first.
    /// </summary>
    public static void NTAIControllersEvolveUpdateServer(AIControllerBase aiController, int newAIInfoIndex) {
        NTS_AIControllersEvolveUpdate nts = new NTS_AIControllersEvolveUpdate() {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIConrollerID = aiController.ID,
            Seed = TRandom.GetRandomSeedNetwork(),
            AIInfoIndex = newAIInfoIndex,
        };
        NTAIControllersEvolveUpdate(nts);
        NetworkAISpawnManager.SendAIControllersEvolveUpdateServer(nts);
    }
    public static void NTAIControllersEvolveUpdateClient(NTS_AIControllersEvolveUpdate nts) {
        NTAIControllersEvolveUpdate(nts);
    }
    /// <summary>
    /// Unlike most replay handlers, a missing controller is tolerated and the update is dropped.
    /// Evolve receives the message's seed and timestamp, then a yellow log entry is linked to the
    /// controller.
    /// </summary>
    private static void NTAIControllersEvolveUpdate(NTS_AIControllersEvolveUpdate nts) {
        AIControllerBase aiController = AIAnimalManager.GetAIControllerAs<AIControllerBase>(nts.AIConrollerID);
        if(aiController == null) {
            return;
        }
        aiController.Evolve(nts.AIInfoIndex, nts.TimeStamp, nts.Seed);
        LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_animal_group_evolved", MainManager.Constants.COLOR_LM_YELLOW, new string[] { aiController.GetName() }), aiController.GetLogInfoObject());
    }

    /// <summary>
    /// Returns the new entry index for a nest herd, or 0 when the herd is not a nest or the index
    /// would stay the same. The computed index is the highest one valid for any AI player: a herd
    /// at 1 with players unlocking up to 3 gets 3. A computed 0 against a current 2 also yields 0,
    /// which reads as no change.
    /// </summary>
    private static int IsTechKeyEvolved(AIControllerAnimalHerd aiController) {
        if (aiController.Type != AIControllerAnimalHerd.TYPE.NEST) {
            return 0;
        }
        int aiInfoIndex = 0;
        // Passes true, so every call logs the chosen tech key, including calls from
        // CheckIsAnyAnimalHerdNestToEvolveTechKey.
        GenerateAIHerdAIInfoIndex(aiController.AIHerdSpawnInfoContainer, ref aiInfoIndex, true);
        if (aiInfoIndex != aiController.AIInfoIndex) {
            return aiInfoIndex;
        }
        return 0;
    }

    #endregion

    #region CreateAIInfo
    /// <summary>
    /// Scratch record for one herd-type pick: the container, its spawn weight, how many herds of
    /// its creature exist and its quota.
    /// </summary>
    private class AIAnimalHerdSpawnChecker {
        public AIHerdSpawnInfoContainer AIHerdSpawnInfoContainer;
        public int ShouldCount;
        public int CountInWorld;
        public float SpawnValue;
    }
    /// <summary>
    /// Static and reused; cleared at the start of every pick.
    /// </summary>
    private static List<AIAnimalHerdSpawnChecker> aiAnimalHerdSpawnCheckers = new List<AIAnimalHerdSpawnChecker>();

    /// <summary>
    /// Picks the herd container for the next spawn. Containers with spawn value 0 are left out, and
    /// so are demo-locked ones in demo mode.
    /// </summary>
    private static AIHerdSpawnInfoContainer GetAIHerdSpawnInfoPerProbability() {
        AIAnimalManager.aiAnimalHerdSpawnCheckers.Clear();
        foreach (KeyValuePair<string, AIHerdSpawnInfoContainer> itemStuff in AIAnimalManager.AIHerdSpawnInfos) {
            if (itemStuff.Value.SpawnValue == 0 || (Settings.IS_DEMOMODE && itemStuff.Value.IsLockedByDemo)) {
                continue;
            }
            AIAnimalManager.aiAnimalHerdSpawnCheckers.Add(new AIAnimalHerdSpawnChecker() {
                AIHerdSpawnInfoContainer = itemStuff.Value,
                SpawnValue = itemStuff.Value.SpawnValue
            });
        }

        // Herds are matched to candidates by creature item, so containers that share a creature
        // item also share the count.
        foreach (AIControllerAnimalHerd aiControllerAnimalHerd in AIAnimalManager.aiControllersAnimalHerd) {
            foreach (AIAnimalHerdSpawnChecker ahsc in AIAnimalManager.aiAnimalHerdSpawnCheckers) {
                if (aiControllerAnimalHerd.ItemAnimal == ahsc.AIHerdSpawnInfoContainer.ItemCreature) {
                    ahsc.CountInWorld += 1;
                }
            }
        }

        float spawnValueSum = 0;
        foreach (AIAnimalHerdSpawnChecker ahsc in AIAnimalManager.aiAnimalHerdSpawnCheckers) {
            spawnValueSum += ahsc.SpawnValue;
        }
        // The quota is MAX_ANIMAL_GROUPS times the container's share of the summed spawn values,
        // truncated. With values 3 and 1 and a maximum of 22, the quotas are 16 and 5.
        foreach (AIAnimalHerdSpawnChecker ahsc in AIAnimalManager.aiAnimalHerdSpawnCheckers) {
            ahsc.ShouldCount = (int)(AIAnimalManager.MAX_ANIMAL_GROUPS * (ahsc.SpawnValue / spawnValueSum));
        }

        TChance.Clear();
        foreach (AIAnimalHerdSpawnChecker ahsc in AIAnimalManager.aiAnimalHerdSpawnCheckers) {
            // Only containers below quota become candidates, each weighted by its spawn value.
            if (ahsc.CountInWorld < ahsc.ShouldCount) {
                TChance.AddTProbability(ahsc, ahsc.SpawnValue);
            }
        }
        TChance.Calculate();
        // When every container is at or over quota, a random remaining candidate is returned, so
        // herds keep spawning past their quotas. Null comes back only when no container qualified
        // at all.
        if (TChance.IsEmpty()) {
            TRandom.ShuffleListRandom(aiAnimalHerdSpawnCheckers);
            if (aiAnimalHerdSpawnCheckers.Count == 0) {
                return null;
            } else {
                return aiAnimalHerdSpawnCheckers[0].AIHerdSpawnInfoContainer;
            }
        }
        // TChance returns the picked object, which is cast back to a checker.
        AIAnimalHerdSpawnChecker ahscWithP = TChance.GetWithProbability() as AIAnimalHerdSpawnChecker;
        if (ahscWithP != null) {
            return ahscWithP.AIHerdSpawnInfoContainer;
        }
        return null;
    }
    /// <summary>
    /// A null pick passes through GenerateAIHerdAIInfoIndex with index 0, because each type test
    /// fails on null; callers check the container for null afterwards.
    /// </summary>
    private static void CreateAIHerdSpawnInfoContainer(ref AIHerdSpawnInfoContainer aiInfo, ref int aiInfoIndex) {
        aiInfo = GetAIHerdSpawnInfoPerProbability();
        aiInfoIndex = 0;
        GenerateAIHerdAIInfoIndex(aiInfo, ref aiInfoIndex, true);
    }
    /// <summary>
    /// Raises aiInfoIndex to the highest entry whose tech key is valid for at least one AI player,
    /// and never lowers it below the value passed in. With entries 0 to 3, player A valid for 0 and
    /// 1 and player B for 0 and 2, the result is 2. Each container type is tested separately.
    /// </summary>
    private static void GenerateAIHerdAIInfoIndex(AIHerdSpawnInfoContainer aiInfo, ref int aiInfoIndex, bool isWriteLog = false) {
        List<int> aiPlayerIDs = AIPlayerManager.GetAllAIPlayerIDs();
        if (aiInfo is AIHerdSpawnInfoContainerDefault) {
            for (int i = 0; i < ((AIHerdSpawnInfoContainerDefault)aiInfo).AIHerdSpawnInfoDefaults.Count; i++) {
                foreach (int j in aiPlayerIDs) {
                    if (AIPlayerManager.IsAITechKeyValid(j, ((AIHerdSpawnInfoContainerDefault)aiInfo).AIHerdSpawnInfoDefaults[i].AITechKey)) {
                        // The index only ever rises, so the order in which players are checked
                        // does not change the result.
                        if (i > aiInfoIndex) {
                            aiInfoIndex = i;
                        }
                    }
                }
            }
            if (isWriteLog) {
                Log.Writeln(Log.INFO, "AITechKey selected: " + ((AIHerdSpawnInfoContainerDefault)aiInfo).AIHerdSpawnInfoDefaults[aiInfoIndex].AITechKey + " | " + aiInfo.KeyThis);
            }
        }
        if (aiInfo is AIHerdSpawnInfoContainerPredator) {
            for (int i = 0; i < ((AIHerdSpawnInfoContainerPredator)aiInfo).AIHerdSpawnInfoPredators.Count; i++) {
                foreach (int j in aiPlayerIDs) {
                    if (AIPlayerManager.IsAITechKeyValid(j, ((AIHerdSpawnInfoContainerPredator)aiInfo).AIHerdSpawnInfoPredators[i].AITechKey)) {
                        if (i > aiInfoIndex) {
                            aiInfoIndex = i;
                        }
                    }
                }
            }
            if (isWriteLog) {
                Log.Writeln(Log.INFO, "AITechKey selected: " + ((AIHerdSpawnInfoContainerPredator)aiInfo).AIHerdSpawnInfoPredators[aiInfoIndex].AITechKey + " | " + aiInfo.KeyThis);
            }
        }
        if (aiInfo is AIHerdSpawnInfoContainerNest) {
            for (int i = 0; i < ((AIHerdSpawnInfoContainerNest)aiInfo).AIHerdSpawnInfoNests.Count; i++) {
                foreach (int j in aiPlayerIDs) {
                    if (AIPlayerManager.IsAITechKeyValid(j, ((AIHerdSpawnInfoContainerNest)aiInfo).AIHerdSpawnInfoNests[i].AITechKey)) {
                        if (i > aiInfoIndex) {
                            aiInfoIndex = i;
                        }
                    }
                }
            }
            if (isWriteLog) {
                Log.Writeln(Log.INFO, "AITechKey selected: " + ((AIHerdSpawnInfoContainerNest)aiInfo).AIHerdSpawnInfoNests[aiInfoIndex].AITechKey + " | " + aiInfo.KeyThis);
            }
        }
    }    
    #endregion

    #region CreateAI-Controller-Default

    /// <summary>
    /// Creates one start group directly, without a network message, for AI player -1. Nest
    /// containers need a nest site, searched with SORT_MODE.START_NEST where runtime spawns use
    /// NEIGHBOUR1. Predator and default containers need a valid spawn block. Any failure logs and
    /// returns null.
    /// </summary>
    private static AIControllerBase CreateRandomAnimalGroupStart() {
        AIHerdSpawnInfoContainer aiInfo = null;
        int aiInfoIndex = 0;
        CreateAIHerdSpawnInfoContainer(ref aiInfo, ref aiInfoIndex);
        if (aiInfo == null) {
            Log.Writeln(Log.ERROR, "Was not able to find animal for herd...");
            return null;
        }
        
        AIControllerBase aIControllerEnemy = null;
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(-1);
        if (aiInfo is AIHerdSpawnInfoContainerNest) {
            ItemBuildComponent itemBuildComponent = ItemDataBase.GetItemByID<ItemBuildComponent>(((AIHerdSpawnInfoContainerNest)aiInfo).AIHerdSpawnInfoNests[aiInfoIndex].ItemNestID);
            BuildComponentBase.ROATATION_TYPE rotationType = TRandom.GetRandomValueOfEnum<BuildComponentBase.ROATATION_TYPE>(0);
            
            AIMF_Info aimfInfo = AIAT.AIC_AnimalNest_SearchBuildComponentPlace(itemBuildComponent, aiPlayer.OwnerID, aiPlayer.GetTPNL(), 5, 5, rotationType, AIMapManager.SORT_MODE.START_NEST, AIMapManager.SORT_MODE2.NEST);
            if (aimfInfo == null) {
                Log.Writeln(Log.ERROR, "Was not able to place animal nest...");
                return null;
            }
            aIControllerEnemy = CreateAnimalHerdNest(aiPlayer, (AIHerdSpawnInfoContainerNest)aiInfo, aiInfoIndex, aiInfo.ItemCreature, aimfInfo.TerrainBlockTarget, rotationType, TRandom.GetRandomSeedNetwork(), NTTimeManager.NTTimeGame);
        } else if (aiInfo is AIHerdSpawnInfoContainerPredator) {
            TerrainBlock terrainBlockTarget = AIMapManager.GetValidTerrainBlockForAnimalSpawn(2147483648);
            if (terrainBlockTarget == null) {
                Log.Writeln(Log.ERROR, "Was not able to place animal herd...");
                return null;
            }
            aIControllerEnemy = CreateAnimalHerdPredator(aiPlayer, (AIHerdSpawnInfoContainerPredator)aiInfo, aiInfoIndex, aiInfo.ItemCreature, terrainBlockTarget, TRandom.GetRandomSeedNetwork(), NTTimeManager.NTTimeGame);
        } else {
            TerrainBlock terrainBlockTarget = AIMapManager.GetValidTerrainBlockForAnimalSpawn(2147483648);
            if (terrainBlockTarget == null) {
                Log.Writeln(Log.ERROR, "Was not able to place animal herd...");
                return null;
            }
            aIControllerEnemy = CreateAnimalHerd(aiPlayer, (AIHerdSpawnInfoContainerDefault)aiInfo, aiInfoIndex, aiInfo.ItemCreature, terrainBlockTarget, TRandom.GetRandomSeedNetwork(), NTTimeManager.NTTimeGame);
        }
        return aIControllerEnemy;
    }

    /// <summary>
    /// Creates a predator herd. TRandom is reinitialised from the seed first, so the Init value,
    /// the herd size and all member placement come from that seed.
    /// </summary>
    public static AIControllerBase CreateAnimalHerdPredator(AIPlayer aiPlayerThis, AIHerdSpawnInfoContainerPredator aiInfo, int aiInfoIndex, ItemCreature item, TerrainBlock terrainBlock, int seed, long timeStamp) {
        TRandom.InitState(seed);
        terrainBlock = TF.GetWalkableTerrainBlockInYMinus(terrainBlock);
        if (terrainBlock == null) {
            return null;
        }
        AIControllerAnimalHerd enemy = new AIControllerAnimalHerd();
        enemy.InitID(AIMainManager.GetNextAICONTROLLERID());
        // Init receives a random value in [0, 0.95 × RespawnTime.x); a RespawnTime.x of 100 gives
        // [0, 95).
        enemy.Init(aiPlayerThis, aiInfo, aiInfoIndex, item, seed, TRandom.Range(0f, aiInfo.AIHerdSpawnInfoPredators[aiInfoIndex].RespawnTime.x * 0.95f), timeStamp, AIControllerAnimalHerd.TYPE.PREDATOR);
        // The herd size is drawn from SpawnRangeStart, and the first animal (j == 0) becomes the
        // alpha.
        int randomCount = TRandom.Range(aiInfo.AIHerdSpawnInfoPredators[aiInfoIndex].SpawnRangeStart, false);
        for (int j = 0; j < randomCount; j++) {
            CreateAnimalForHerdController(enemy, enemy.AIPlayerThis, enemy.ItemAnimal, terrainBlock, (j == 0), timeStamp);
        }
        AIAnimalManager.aiControllersAnimalHerd.Add(enemy);
        return enemy;
    }
    /// <summary>
    /// Creates a nest herd in this order: seeded TRandom, walkable target, controller, instantly
    /// placed nest, then MaxUnits animals per fixed slot next to the nest. Units with no valid
    /// block are skipped. The herd is registered before OnAddBuildComponentAfterInit receives the
    /// nest.
    /// </summary>
    public static AIControllerBase CreateAnimalHerdNest(AIPlayer aiPlayerThis, AIHerdSpawnInfoContainerNest aiInfo, int aiInfoIndex, ItemCreature item, TerrainBlock tTarget, BuildComponentBase.ROATATION_TYPE rotationType, int seed, long timeStamp) {
        TRandom.InitState(seed);
        tTarget = TF.GetWalkableTerrainBlockInYMinus(tTarget);
        if (tTarget == null) {
            return null;
        }
        AIControllerAnimalHerd enemy = new AIControllerAnimalHerd();
        enemy.InitID(AIMainManager.GetNextAICONTROLLERID());
        enemy.Init(aiPlayerThis, aiInfo, aiInfoIndex, item, seed, TRandom.Range(0f, aiInfo.AIHerdSpawnInfoNests[aiInfoIndex].RespawnTime.x * 0.95f), timeStamp, AIControllerAnimalHerd.TYPE.NEST);
        // Instant nest placement; the final argument is true while the scene is not yet loaded.
        BuildComponentNest bcn = AIAT.AIC_AnimalHerdNest_TryAddNestInstant(enemy, ItemDataBase.GetItemByID<ItemBuildComponent>(aiInfo.AIHerdSpawnInfoNests[aiInfoIndex].ItemNestID), tTarget, rotationType, timeStamp, !NTSettings.IS_SCENE_LOADED) as BuildComponentNest;
        // Slot generation here takes the entry's MaxUnits, where the nest attack path takes
        // equipment points.
        List<AIAnimalNestUnitSlot> spawnSlots = NpcCreator.CreateAIAnimalNestUnitSlotsFixed(aiInfo.AIHerdSpawnInfoNests[aiInfoIndex].AIAnimalNestUnitSlots, aiInfo.AIHerdSpawnInfoNests[aiInfoIndex].StartSpawnFactor, aiInfo.AIHerdSpawnInfoNests[aiInfoIndex].MaxUnits, seed);
        for (int i = 0; i < spawnSlots.Count; i++) {
            for (int j = 0; j < spawnSlots[i].MaxUnits; j++) {
                TerrainBlock tb = GetValidTerrainBlockNestAnimalsSpawn(bcn);
                if (tb == null) {
                    continue;
                }
                ItemCreature itemCreature = ItemDataBase.GetItemByID<ItemCreature>(spawnSlots[i].ItemCreatureID);
                CreateAnimalForHerdNestController(enemy, enemy.AIPlayerThis, itemCreature, tb, timeStamp);
            }
        }
        AIAnimalManager.aiControllersAnimalHerd.Add(enemy);
        enemy.OnAddBuildComponentAfterInit(bcn, timeStamp);
        return enemy;

    }
    /// <summary>
    /// Finds a spawn block beside a building. A random block from its action blocks wins if there
    /// is one. Otherwise cubic shells of radius 0 to 9 around its block are scanned, and the first
    /// block valid for movement is taken. Returns null when all ten shells fail.
    /// </summary>
    private static TerrainBlock GetValidTerrainBlockNestAnimalsSpawn(BuildComponent buildComponent) {
        TerrainBlock tb = null;
        List<TerrainBlock> tbs = buildComponent.GetRandomTerrainBlocksForNpcActionDo();
        if (tbs.Count != 0) {
            tb = TRandom.GetRandomValueOfList(tbs);
        }
        if (tb != null) {
            return tb;
        }
        for (int j = 0; j < 10; j++) {
            List<TerrainBlock> tbsTemp = TF.GetTerrainBlocksInCubicBorder(buildComponent.TerrainBlock, j);
            foreach (TerrainBlock tbAgain in tbsTemp) {
                if (TF.IsTerrainBlockValidForMoveController(tbAgain)) {
                    return tbAgain;
                }
            }
        }
        //Did not found rigth TerrainBlock.
        return null;
    }
    /// <summary>
    /// Places a nest herd animal within RANGE_BETAS.y of its block, pins it with the static
    /// position controller and gives it the herd's default start job.
    /// </summary>
    private static Animal CreateAnimalForHerdNestController(AIControllerAnimalHerd aiController, AIPlayer aiPlayer, ItemCreature itemCreature, TerrainBlock terrainBlock, long timeStamp) {
        Animal animal = MainManager.NpcManager.CreateAnimal(itemCreature, terrainBlock, timeStamp, false, false, false);
        NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AIController = aiController;
        aiController.AddMember(animal);
        TerrainBlock terrainBlockCurrent = null;
        AIPathManager.SearchNewTargetTerrainPath(terrainBlock, ref terrainBlockCurrent, animal.AnimalMoveController.TPNL, aiController.RANGE_BETAS.y);
        animal.AnimalMoveController.SetTerrainBlockCurrent(terrainBlockCurrent);
        animal.AnimalMoveController.UpdateNpcMoveController();
        animal.CreatureStaticPositionController.InitAfter(terrainBlockCurrent, true);
        AIControllerAnimalHerd.SetDefaultStartJob(animal, terrainBlockCurrent);
        animal.AnimalAnimationContoller.SetFloatSpeed(NTTimeManager.SPEED_MODIFIER);
        animal.AnimalMoveController.SetInstant();
        animal.SetAllSpeeds(NTTimeManager.SPEED_MODIFIER);
        ItemExplorationManager.RecheckAnimalSpawn(animal);
        return animal;
    }

    /// <summary>
    /// Same steps as CreateAnimalHerdPredator, for default herds, with TYPE.DEFAULT and the default
    /// entries.
    /// </summary>
    public static AIControllerBase CreateAnimalHerd(AIPlayer aiPlayerThis, AIHerdSpawnInfoContainerDefault aiInfo, int aiInfoIndex, ItemCreature item, TerrainBlock terrainBlock, int seed, long timeStamp) {
        TRandom.InitState(seed);
        terrainBlock = TF.GetWalkableTerrainBlockInYMinus(terrainBlock);
        if (terrainBlock == null) {
            return null;
        }
        AIControllerAnimalHerd enemy = new AIControllerAnimalHerd();
        enemy.InitID(AIMainManager.GetNextAICONTROLLERID());
        enemy.Init(aiPlayerThis, aiInfo, aiInfoIndex, item, seed, TRandom.Range(0f, aiInfo.AIHerdSpawnInfoDefaults[aiInfoIndex].RespawnTime.x * 0.95f), timeStamp, AIControllerAnimalHerd.TYPE.DEFAULT);
        int randomCount = TRandom.Range(aiInfo.AIHerdSpawnInfoDefaults[aiInfoIndex].SpawnRangeStart, false);
        for (int j = 0; j < randomCount; j++) {
            CreateAnimalForHerdController(enemy, enemy.AIPlayerThis, enemy.ItemAnimal, terrainBlock, (j == 0), timeStamp);
        }
        AIAnimalManager.aiControllersAnimalHerd.Add(enemy);
        return enemy;
    }
    /// <summary>
    /// The alpha stands exactly on the given block and is stored as CreatureAlpha, the anchor that
    /// later herd member spawns use. Other members get a block within RANGE_BETAS.y.
    /// </summary>
    private static Animal CreateAnimalForHerdController(AIControllerAnimalHerd aiController, AIPlayer aiPlayer, ItemCreature itemCreature, TerrainBlock terrainBlock, bool isAlpha, long timeStamp) {
        Animal animal = MainManager.NpcManager.CreateAnimal(itemCreature, terrainBlock, timeStamp, false, false, false);
        NpcManager.ReAssignAnimalOwner(animal, aiPlayer.OwnerID);
        animal.AIController = aiController;
        aiController.AddMember(animal);
        if (isAlpha) {
            aiController.CreatureAlpha = animal;
            //PLACE ANIMAL
            animal.AnimalMoveController.SetTerrainBlockCurrent(terrainBlock);
            animal.AnimalMoveController.UpdateNpcMoveController();
            AIControllerAnimalHerd.SetDefaultStartJob(animal, terrainBlock);
            animal.AnimalAnimationContoller.SetFloatSpeed(NTTimeManager.SPEED_MODIFIER);
            animal.AnimalMoveController.SetInstant();
        } else {

            TerrainBlock terrainBlockCurrent = null;
            AIPathManager.SearchNewTargetTerrainPath(terrainBlock, ref terrainBlockCurrent, animal.AnimalMoveController.TPNL, aiController.RANGE_BETAS.y);
            animal.AnimalMoveController.SetTerrainBlockCurrent(terrainBlockCurrent);
            animal.AnimalMoveController.UpdateNpcMoveController();
            AIControllerAnimalHerd.SetDefaultStartJob(animal, terrainBlockCurrent);
            animal.AnimalAnimationContoller.SetFloatSpeed(NTTimeManager.SPEED_MODIFIER);
            animal.AnimalMoveController.SetInstant();
        }
        animal.SetAllSpeeds(NTTimeManager.SPEED_MODIFIER);
        ItemExplorationManager.RecheckAnimalSpawn(animal);
        return animal;
    }

    /// <summary>
    /// Casts the creature's item to ItemAnimal, which throws InvalidCastException for any other
    /// item type.
    /// </summary>
    public static byte GetAnimationGoingAroundOfAnimal(Creature creature) {
        return GetAnimationGoingAroundOfAnimal((ItemAnimal)creature.ItemCreature);
    }
    /// <summary>
    /// Weighted pick of a going-around animation index, using each entry's Probability. TChance is
    /// shared, so it is cleared before filling and again after the pick. The index is stored as a
    /// byte.
    /// </summary>
    public static byte GetAnimationGoingAroundOfAnimal(ItemAnimal item) {
        TChance.Clear();
        for (int i = 0; i < item.PSIAnimalAnimationInfo.PSIAnimalAnimationInfosGoingAround.Count; i++) {
            TChance.AddTProbability((byte)item.PSIAnimalAnimationInfo.PSIAnimalAnimationInfosGoingAround[i].Index, item.PSIAnimalAnimationInfo.PSIAnimalAnimationInfosGoingAround[i].Probability);
        }
        TChance.Calculate();
        byte chance = (byte)TChance.GetWithProbability();
        TChance.Clear();
        return chance;
    }
    public static byte GetAnimationGoingAroundCombatOfAnimal(Creature creature) {
        return GetAnimationGoingAroundCombatOfAnimal((ItemAnimal)creature.ItemCreature);
    }
    /// <summary>
    /// Same weighted pick, over the combat animations.
    /// </summary>
    public static byte GetAnimationGoingAroundCombatOfAnimal(ItemAnimal item) {
        TChance.Clear();
        for (int i = 0; i < item.PSIAnimalAnimationInfo.PSIAnimalAnimationInfosGoingAroundCombat.Count; i++) {
            TChance.AddTProbability((byte)item.PSIAnimalAnimationInfo.PSIAnimalAnimationInfosGoingAroundCombat[i].Index, item.PSIAnimalAnimationInfo.PSIAnimalAnimationInfosGoingAroundCombat[i].Probability);
        }
        TChance.Calculate();
        byte chance = (byte)TChance.GetWithProbability();
        TChance.Clear();
        return chance;
    }

    /// <summary>
    /// Sends one herd toward a position right away. The ID must belong to a herd. The herd's
    /// entries start at index 0 in the single-group command.
    /// </summary>
    public static void TryCommandAnimalGroupToPosition(int id, Vector3Int position) {
        AIControllerAnimalHerd aIControllerAnimalHerd = AIAnimalManager.GetAIControllerAs<AIControllerAnimalHerd>(id);
        List<NTS_CreatureJobGoToTerrainBlockInit> ntss = new List<NTS_CreatureJobGoToTerrainBlockInit>();
        List<byte> newGroupIndices = new List<byte>();
        List<TerrainBlock> blockedPathBlocks = new List<TerrainBlock>();
        TerrainBlock terrainBlcok = TF.GetTerrainBlockAtIndex(position);
        newGroupIndices.Add(0);
        aIControllerAnimalHerd.SetNewDefaultJobForHerd(ntss, blockedPathBlocks, terrainBlcok);
        // Pushes TimeStampUpdate 2,000,000 ahead so the priority slots leave the herd alone. With
        // a CheckTime of 55000 it becomes eligible again only 2,055,000 after now, and it sorts
        // last, where it ends each slot's scan.
        aIControllerAnimalHerd.TimeStampUpdate = NTTimeManager.NTTimeGame + 2000000;
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobGoToTerrainBlockAnimalTotalInitServer(NTS_CreatureJobGoToTerrainBlockAnimalTotalInit.Convert(ntss, newGroupIndices));
    }
    #endregion

    #region Communication  With Server
    #region Herd Spawn
    /// <summary>
    /// Server herd spawn. Returns false when no container is picked or no site is found. True means
    /// a message was sent, even if local creation then returned null.
    /// </summary>
    public static bool NTSendAISpawnAnimalHerdServer() {
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(-1);
        AIHerdSpawnInfoContainer aiInfo = null;
        int aiInfoIndex = 0;
        CreateAIHerdSpawnInfoContainer(ref aiInfo, ref aiInfoIndex);
        if (aiInfo == null) {
            Log.Writeln(Log.ERROR, "Was not able to find animal for herd...");
            return false;
        }
        NTS_AIAnimalHerdSpawn nts;
        // Nest herds carry a rotation and the nest site's target block; other herds omit the
        // rotation and use a valid spawn block.
        if (aiInfo is AIHerdSpawnInfoContainerNest) {
            ItemBuildComponent itemBuildComponent = ItemDataBase.GetItemByID<ItemBuildComponent>(((AIHerdSpawnInfoContainerNest)aiInfo).AIHerdSpawnInfoNests[aiInfoIndex].ItemNestID);
            BuildComponentBase.ROATATION_TYPE rotationType = TRandom.GetRandomValueOfEnum<BuildComponentBase.ROATATION_TYPE>(0);
            AIMF_Info aimfInfo = AIAT.AIC_AnimalNest_SearchBuildComponentPlace(itemBuildComponent, aiPlayer.OwnerID, aiPlayer.GetTPNL(), 5, 5, rotationType, AIMapManager.SORT_MODE.NEIGHBOUR1, AIMapManager.SORT_MODE2.NEST);
            if (aimfInfo == null) {
                Log.Writeln(Log.ERROR, "Was not able to place animal nest...");
                return false;
            }
            nts = new NTS_AIAnimalHerdSpawn() {
                TimeStamp = NTTimeManager.NTTimeGame,
                Seed = TRandom.GetRandomSeedNetwork(),
                NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER(),
                TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(aimfInfo.TerrainBlockTarget),
                RotationType = rotationType,
                ItemCreatureID = aiInfo.ItemCreature.PSIItem.ID,
                AIPlayerThis = aiPlayer.OwnerID,
                AIInfoKey = aiInfo.KeyThis,
                AIInfoIndex = aiInfoIndex,
            };
        } else {
            TerrainBlock terrainBlockTarget = AIMapManager.GetValidTerrainBlockForAnimalSpawn(2147483648);
            if (terrainBlockTarget == null) {
                Log.Writeln(Log.ERROR, "Was not able to place animal herd...");
                return false;
            }
            nts = new NTS_AIAnimalHerdSpawn() {
                TimeStamp = NTTimeManager.NTTimeGame,
                Seed = TRandom.GetRandomSeedNetwork(),
                NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER(),
                TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(terrainBlockTarget),
                ItemCreatureID = aiInfo.ItemCreature.PSIItem.ID,
                AIPlayerThis = aiPlayer.OwnerID,
                AIInfoKey = aiInfo.KeyThis,
                AIInfoIndex = aiInfoIndex,
            };
        }
        // The identity counter was read into the message before this local creation, which matches
        // the value clients set before their replay.
        NTAISpawnAnimalHerd(nts);
        NetworkAISpawnManager.SendAISpawnAnimalHerdServer(nts);
        return true;
    }
    public static void NTAISpawnAnimalHerdClient(NTS_AIAnimalHerdSpawn nts) {
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);
        AIControllerBase aIController = NTAISpawnAnimalHerd(nts);
        if (aIController == null) {
            return;
        }
        NetworkAISpawnManager.SendAISpawnCreaturesFinishedClient(aIController.GetCreatureInitIDList());
    }
    /// <summary>
    /// Shared creation path. The container is looked up by key and dispatched by type, and only the
    /// nest branch rebuilds terrain chunks. A green spawned message is logged whenever a controller
    /// results.
    /// </summary>
    private static AIControllerBase NTAISpawnAnimalHerd(NTS_AIAnimalHerdSpawn nts) {
        AIControllerBase aiController = null;
        AIHerdSpawnInfoContainer aiInfo = GetAIHerdSpawnInfoContainerByKey(nts.AIInfoKey);
        int aiInfoIndex = nts.AIInfoIndex;
        BuildComponentBase.ROATATION_TYPE rotationType = nts.RotationType;
        if (aiInfo is AIHerdSpawnInfoContainerNest) {
            aiController = CreateAnimalHerdNest(AIPlayerManager.GetAIPlayer(nts.AIPlayerThis), (AIHerdSpawnInfoContainerNest)aiInfo, aiInfoIndex, ItemDataBase.GetItemByID<ItemCreature>(nts.ItemCreatureID), NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlock), rotationType, nts.Seed, nts.TimeStamp);
            TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        } else if (aiInfo is AIHerdSpawnInfoContainerPredator) {
            aiController = CreateAnimalHerdPredator(AIPlayerManager.GetAIPlayer(nts.AIPlayerThis), (AIHerdSpawnInfoContainerPredator)aiInfo, aiInfoIndex, ItemDataBase.GetItemByID<ItemCreature>(nts.ItemCreatureID), NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlock), nts.Seed, nts.TimeStamp);
        } else {
            aiController = CreateAnimalHerd(AIPlayerManager.GetAIPlayer(nts.AIPlayerThis), (AIHerdSpawnInfoContainerDefault)aiInfo, aiInfoIndex, ItemDataBase.GetItemByID<ItemCreature>(nts.ItemCreatureID), NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlock), nts.Seed, nts.TimeStamp);
        }
        if (aiController != null) {
            LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_animal_group_spawned", MainManager.Constants.COLOR_LM_GREEN, new string[] { aiController.GetName() }), aiController.GetLogInfoObject());
        }
        return aiController;
    }
    /// <summary>
    /// Adds a member at the alpha's current block; a herd without an alpha gets nothing.
    /// </summary>
    public static void TryCreateAnimalForHerdControllerServer(AIControllerAnimalHerd aiController) {
        if (aiController.CreatureAlpha == null) {
            return;
        }
        NTSendAISpawnAnimalServer(aiController, Creature.TryGetMoveControllerOfCreature(aiController.CreatureAlpha).GetCurrentTerrainBlock());
    }
    private static void NTSendAISpawnAnimalServer(AIControllerAnimalHerd aiController, TerrainBlock terrainBlock) {
        NTS_AISpawnAnimal nts = new NTS_AISpawnAnimal() {
            TimeStamp = NTTimeManager.NTTimeGame,
            ItemCreatureID = aiController.ItemAnimal.PSIItem.ID,
            Seed = TRandom.GetRandomSeedNetwork(),
            NTIdentiyIDInitCLIENT = NTIdentityManager.GetNTIdentityID_SERVER(),
            TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(terrainBlock),
            AIControllerID = aiController.ID,
        };
        NTAISpawnAnimal(nts);
        NetworkAISpawnManager.SendAISpawnAnimalServer(nts);
    }
    public static void NTAISpawnAnimalClient(NTS_AISpawnAnimal nts) {
        NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);
        Animal animal = NTAISpawnAnimal(nts);
        NetworkAISpawnManager.SendAISpawnCreaturesFinishedClient(animal.NTIdentity.ID);
    }
    /// <summary>
    /// Seeded replay of a single herd member, placed as a non-alpha within RANGE_BETAS.y of the
    /// block.
    /// </summary>
    private static Animal NTAISpawnAnimal(NTS_AISpawnAnimal nts) {
        TRandom.SetRandomSeedNetwork(nts.Seed);
        AIControllerAnimalHerd aiController = AIAnimalManager.GetAIControllerAs<AIControllerAnimalHerd>(nts.AIControllerID);
        Animal animal = CreateAnimalForHerdController(aiController, aiController.AIPlayerThis, ItemDataBase.GetItemByID<ItemCreature>(nts.ItemCreatureID), NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlock), false, nts.TimeStamp);
        return animal;
    }
    #endregion
    #region Nest Stuff
    /// <summary>
    /// Only sends the update; nothing is applied locally, and both receiving methods below have
    /// empty bodies.
    /// </summary>
    public static void NTAIAnimalHerdUpdateStateServer(AIControllerAnimalHerd aiController, Creature creature) {
        NTS_AIAnimalHerdUpdateState nts = new NTS_AIAnimalHerdUpdateState() {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIControllerID = aiController.ID,
            NTIdentityIDTarget = creature.NTIdentity.ID,
        };
        NetworkAISpawnManager.SendAIAnimalHerdUpdateStateServer(nts);
    }
    public static void NTAIAnimalHerdUpdateStateClient(NTS_AIAnimalHerdUpdateState nts) {

    }
    private static void NTAIAnimalHerdUpdateState(NTS_AIAnimalHerdUpdateState nts) {
        
    }
    #endregion

    #region Sleepstuff
    /// <summary>
    /// Applies a sleep or wake batch locally, then broadcasts it.
    /// </summary>
    public static void NTSendAIAnimalHerdUpdateModeServer(NTS_AIAnimalHerdUpdateSleepMode nts) {
        NTAIAnimalUpdateModeSleep(nts);
        NetworkAISpawnManager.SendAIAnimalHerdUpdateSleepModeServer(nts);
    }
    public static void NTAIAnimalHerdUpdateSleepModeClient(NTS_AIAnimalHerdUpdateSleepMode nts) {
        NTAIAnimalUpdateModeSleep(nts);
    }

    /// <summary>
    /// True only while NTAIAnimalUpdateModeSleep walks its controllers. The list is cleared at the
    /// start of that walk and sent afterwards if it is not empty.
    /// </summary>
    public static bool IS_SEARCH_REST_UPDATE_GROUP = false;
    public static List<int> SEARCH_REST_UPDATE_GROUP_LIST = new List<int>();
    private static void NTAIAnimalUpdateModeSleep(NTS_AIAnimalHerdUpdateSleepMode nts) {

        IS_SEARCH_REST_UPDATE_GROUP = true;
        SEARCH_REST_UPDATE_GROUP_LIST.Clear();
        // Saves TRandom's state and reinitialises it from the message's RandomSeem, passed by ref;
        // RestoreState goes back to the saved state after the loop.
        TRandom.SaveStateAndInitNew(ref nts.RandomSeem);
        for (int i = 0; i < nts.AIControllerIDs.Length; i ++) {
            AIControllerAnimalHerd controller = AIAnimalManager.GetAIControllerAs<AIControllerAnimalHerd>(nts.AIControllerIDs[i]);
            // Type 0 puts each herd to sleep. Any other type wakes it with two calls in a fixed
            // order.
            if(nts.Type == 0) {
                controller.NTSetSleep();
            } else {
                controller.NTSetWakeUp(nts.TimeStamp);
                controller.NTSetWakeUpAfter(nts.TimeStamp);
            }
        }
        TRandom.RestoreState();
        IS_SEARCH_REST_UPDATE_GROUP = false;

        // Runs after the random state is restored and the flag cleared; the collected groups go
        // out in one status update.
        NTSendAIRestUpdatesAnimalGroups(nts.Type);
    }
    private static void NTSendAIRestUpdatesAnimalGroups(byte type) {
        if(SEARCH_REST_UPDATE_GROUP_LIST.Count == 0) {
            return;
        }
        // Type 0 maps to update type 1, and any other type maps to 0.
        StatusManager.NTSendSEREstControllerUpdateAnimalGroupServer(SEARCH_REST_UPDATE_GROUP_LIST, (StatusManager.SE_STAY_CONTROLLER_UPDATE_TYPE)(type == 0 ? 1 : 0));
    }
    /// <summary>
    /// Respawn cooldown for herds.
    /// </summary>
    public class AIAnimalGroupRespawnController {
        private NTTimerCoolDown ntTimerCDRespawn = new NTTimerCoolDown(5000);

        /// <summary>
        /// Reinitialises with a random draw from ANIMALGROUP_SPAWN_RATE multiplied by 1000, so a
        /// draw of 45 gives 45000.
        /// </summary>
        public void Init() {
            ntTimerCDRespawn.ReInit(0, (long)(TRandom.Range(AIDifficultyManager.ANIMALGROUP_SPAWN_RATE) * 1000f));
        }
        public void Load(SaveAIAnimalGroupRespawnController save) {
            ntTimerCDRespawn.Load(save.NTTimerRespawn);
        }
        public SaveAIAnimalGroupRespawnController Save() {
            return new SaveAIAnimalGroupRespawnController() {
                NTTimerRespawn = ntTimerCDRespawn.Save()
            };
        }
        public void UpdateServer() {
            // At or above MAX_ANIMAL_GROUPS herds the timer is not updated at all.
            if (AIAnimalManager.aiControllersAnimalHerd.Count >= AIAnimalManager.MAX_ANIMAL_GROUPS) {
                return;
            }
            ntTimerCDRespawn.Update();
            // The cooldown restarts after each attempt, whether or not the spawn succeeded.
            if (ntTimerCDRespawn.Check()) {
                AIAnimalManager.NTSendAISpawnAnimalHerdServer();
                ntTimerCDRespawn.ReInit(0, (long)(TRandom.Range(AIDifficultyManager.ANIMALGROUP_SPAWN_RATE) * 1000f));
            }
        }
    }
    /// <summary>
    /// Splits herds into high and low priority slots and sends batched roaming and sleep/wake
    /// commands from them.
    /// </summary>
    public class AIHerdControllerDefaultCaluclator {
        //Current Value in milleseonds how ofted to update
        public NTTimerCoolDown NTTimerPriorityCheck = new NTTimerCoolDown(PRIORITY_UPDATE_TIME);

        /// <summary>
        /// Sleep and wake checks run with a 2000 cooldown.
        /// </summary>
        public NTTimerCoolDown NTTimerSleepCheck = new NTTimerCoolDown(2000);
        public AIHerdControllerPrioriySlot AIHerdControllerPrioriySlotHigh = new AIHerdControllerPrioriySlot();
        public AIHerdControllerPrioriySlot AIHerdControllerPrioriySlotLow = new AIHerdControllerPrioriySlot();

        /// <summary>
        /// Reused ID buffer, cleared before the sleep pass and again before the wake pass.
        /// </summary>
        private List<int> idsSleepWakeUp = new List<int>();
        public void ReInitStartGame() {
            AIHerdControllerPrioriySlotHigh = new AIHerdControllerPrioriySlot();
            // High slot: update period PRIORITY_UPDATE_TIME, offset 0, CheckTime 55000. Low slot:
            // period 60000, offset 10000 and the same CheckTime. A herd is processed only if its
            // last update was 55000 or more ago.
            AIHerdControllerPrioriySlotHigh.ReInit(PRIORITY_UPDATE_TIME, 0, 55000, 1);
            AIHerdControllerPrioriySlotLow = new AIHerdControllerPrioriySlot();
            AIHerdControllerPrioriySlotLow.ReInit(Mathf.FloorToInt(60000f), 10000, 55000, 0);

            NTTimerPriorityCheck.SetMin();
            NTTimerSleepCheck.SetMin();
        }
        /// <summary>
        /// Reused buffer for the distance-sorted herd order.
        /// </summary>
        private List<AIControllerAnimalHerd> sortedControllersHerdTotal = new List<AIControllerAnimalHerd>();
        /// <summary>
        /// One priority group. Priority is only used in log output, and the three private lists are
        /// reused scratch buffers for building one command.
        /// </summary>
        public class AIHerdControllerPrioriySlot {
            public int Priority;
            public long CheckTime;
            public NTTimerCoolDown NTTimerUpdate;
            public List<AIControllerAnimalHerd> AIHerdControllers;
            private List<NTS_CreatureJobGoToTerrainBlockInit> ntss;
            private List<byte> newGroupIndices;
            private List<TerrainBlock> blockedPathBlocks;

            public AIHerdControllerPrioriySlot() {
                NTTimerUpdate = new NTTimerCoolDown(20);
                AIHerdControllers = new List<AIControllerAnimalHerd>();
                ntss = new List<NTS_CreatureJobGoToTerrainBlockInit>();
                newGroupIndices = new List<byte>();
                blockedPathBlocks = new List<TerrainBlock>();
            }
            public void ReInit(long ntUpdateTime, long ntUpdateOffset, long checkTime, int priority) {
                NTTimerUpdate.ReInit(0, ntUpdateOffset, ntUpdateTime);
                CheckTime = checkTime;
                Priority = priority;
            }
            /// <summary>
            /// When its timer fires, builds one batched roaming command. Herds are sorted oldest
            /// update first, so the first herd updated within CheckTime ends the scan.
            /// </summary>
            public void UpdateDefault() {
                NTTimerUpdate.Update();
                if (NTTimerUpdate.CheckWithReset()) {
                    ntss.Clear();
                    newGroupIndices.Clear();
                    blockedPathBlocks.Clear();
                    AIHerdControllers.Sort((x, y) => x.TimeStampUpdate.CompareTo(y.TimeStampUpdate));
                    for (int i = 0; i < AIHerdControllers.Count; i++) {
                        // With now at 100000 and CheckTime 55000, a herd updated at 40000 passes
                        // (95000), while one updated at 50000 stops the loop (105000).
                        if (AIHerdControllers[i].TimeStampUpdate + CheckTime > NTTimeManager.NTTimeGame) {
                            break;
                        }
                        // Herds that do not want a default job keep their timestamp and are
                        // checked again at the next firing.
                        if (!AIHerdControllers[i].IsWantDefault()) {
                            continue;
                        }
                        // Herds that would overflow the batch are skipped with continue, so a
                        // smaller herd later in the list can still fit. With 13 entries, a herd of
                        // 12 gives 25 and is skipped, and a herd of 9 gives 22 and fits.
                        if (ntss.Count + AIHerdControllers[i].Creatures.Count > MAX_ANIMALS_PER_DEFAULT_UPDATE_COMMAND) {
                            continue;
                        }
                        // Records where this herd's entries begin in ntss, so herds of 5 and 8 get
                        // 0 and 5.
                        newGroupIndices.Add((byte)ntss.Count);
                        AIHerdControllers[i].SetNewDefaultJobForHerd(ntss, blockedPathBlocks, null);
                        AIHerdControllers[i].TimeStampUpdate = NTTimeManager.NTTimeGame;
                    }
                    //Send Update or print out 0 updates done
                    for (int i = 0; i < ntss.Count; i++) {
                        NTS_CreatureJobGoToTerrainBlockInit nts = ntss[i];
                        // Each end rotation gets a random step added. The element is copied out,
                        // changed and written back with ntss[i] = nts, which keeps the change even
                        // if the element type is a value type.
                        nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation = TerrainPathNavigator.CreateEndRotationFromNTS(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit) + TRandom.CreateRandomDegreeStep(10, 5);
                        ntss[i] = nts;
                    }
                    // Nothing is sent when no herd qualified; both branches log the counts.
                    if (ntss.Count != 0) {
                        Log.Writeln("PriorityUpdate Done! " + Priority + " " + newGroupIndices.Count + " " + ntss.Count);
                        MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobGoToTerrainBlockAnimalTotalInitServer(NTS_CreatureJobGoToTerrainBlockAnimalTotalInit.Convert(ntss, newGroupIndices));
                    } else {
                        Log.Writeln("No priority update to do... " + Priority + " " + newGroupIndices.Count + " " + ntss.Count);
                    }
                }
            }
        }

        /// <summary>
        /// Roaming batches go first, then the sleep/wake check.
        /// </summary>
        public void Update() {
            TryUpdateDefault();
            TryUpdateSleepAndWakeUp();
        }
        private void TryUpdateDefault() {
            AIHerdControllerPrioriySlotHigh.UpdateDefault();
            AIHerdControllerPrioriySlotLow.UpdateDefault();
        }
        /// <summary>
        /// Runs a sleep pass, then a wake pass. In each pass the high slot is walked before the low
        /// slot, so high-priority herds take IDs up to the limit first. Sleep messages carry seed
        /// 0, and wake messages carry a network seed.
        /// </summary>
        private void TryUpdateSleepAndWakeUp() {
            NTTimerSleepCheck.Update();
            if (!NTTimerSleepCheck.CheckWithReset()) {
                return;
            }
            idsSleepWakeUp.Clear();
            int iMax = AIAnimalManager.MAX_ANIMALS_GROUPS_PER_SLEEP_UPDATE_COMMAND;
            TryUpdateSleepAndWakeUp(AIHerdControllerPrioriySlotHigh, true, ref iMax);
            TryUpdateSleepAndWakeUp(AIHerdControllerPrioriySlotLow, true, ref iMax);
            if (idsSleepWakeUp.Count != 0) {
                Log.Writeln("SleepUpdate Done! " + idsSleepWakeUp.Count);
                NTS_AIAnimalHerdUpdateSleepMode nts = NTS_AIAnimalHerdUpdateSleepMode.Convert(idsSleepWakeUp, 0, 0, NTTimeManager.NTTimeGame);
                AIAnimalManager.NTSendAIAnimalHerdUpdateModeServer(nts);
            }
            idsSleepWakeUp.Clear();
            int wakeUpMax = AIAnimalManager.MAX_ANIMALS_GROUPS_PER_SLEEP_UPDATE_COMMAND;
            TryUpdateSleepAndWakeUp(AIHerdControllerPrioriySlotHigh, false, ref wakeUpMax);
            TryUpdateSleepAndWakeUp(AIHerdControllerPrioriySlotLow, false, ref wakeUpMax);
            if (idsSleepWakeUp.Count != 0) {
                Log.Writeln("WakeUpUpdate Done! " + idsSleepWakeUp.Count);
                NTS_AIAnimalHerdUpdateSleepMode nts = NTS_AIAnimalHerdUpdateSleepMode.Convert(idsSleepWakeUp, 1, TRandom.GetRandomSeedNetwork(), NTTimeManager.NTTimeGame);
                AIAnimalManager.NTSendAIAnimalHerdUpdateModeServer(nts);
            }
        }

        /// <summary>
        /// Adds IDs of herds that want the checked change until idsSleepWakeUp reaches count, then
        /// lowers count by the size of the list.
        /// </summary>
        private void TryUpdateSleepAndWakeUp(AIHerdControllerPrioriySlot aController, bool checkSleep, ref int count) {
            for (int i = 0; i < aController.AIHerdControllers.Count; i++) {
                AIControllerAnimalHerd aiController = aController.AIHerdControllers[i];
                if (idsSleepWakeUp.Count >= count) {
                    break;
                }
                if (checkSleep) {
                    if (!aiController.IsWantSleep()) {
                        continue;
                    }
                } else {
                    if (!aiController.IsWantWakeUp()) {
                        continue;
                    }
                }
                aController.AIHerdControllers[i].CreateSleepWakeUpID(idsSleepWakeUp);
            }
            count -= idsSleepWakeUp.Count;
        }
        /// <summary>
        /// Rebuilds priorities when NTTimerPriorityCheck fires.
        /// </summary>
        public void TryRecheckPriority(List<AIControllerAnimalHerd> aiControllersHerdTotal) {
            NTTimerPriorityCheck.Update();
            if (NTTimerPriorityCheck.CheckWithReset()) {
                RecheckPriorities(aiControllersHerdTotal);
            }
        }
        /// <summary>
        /// Sorts herds by squared distance to their nearest NPC, ascending; with no NPCs every
        /// distance stays Infinity. The first MAX_GROUPS_PRIORITY_HIGH herds go to the high slot.
        /// Both slot lists are rebuilt from scratch each time.
        /// </summary>
        public void RecheckPriorities(List<AIControllerAnimalHerd> aiControllersHerdTotal) {
            AIHerdControllerPrioriySlotHigh.AIHerdControllers.Clear();
            AIHerdControllerPrioriySlotLow.AIHerdControllers.Clear();
            TDistanceSearch.Clear();
            foreach (AIControllerAnimalHerd aiControllerAnimalHerd in aiControllersHerdTotal) {
                float minDist = Mathf.Infinity;
                foreach (Npc npc in NpcManager.Npcs) {
                    float dist = aiControllerAnimalHerd.GetMinDistSqr(npc.transform.position);
                    if(dist < minDist) {
                        minDist = dist;
                    }
                }
                TDistanceSearch.AddSortMember(aiControllerAnimalHerd, minDist);
            }
            TDistanceSearch.SortBy(TDistanceSearch.SORTMODE.LOWEST);
            sortedControllersHerdTotal.Clear();
            foreach (TDistanceMember tDistanceMember in TDistanceSearch.TDistanceMembers) {
                sortedControllersHerdTotal.Add((AIControllerAnimalHerd)tDistanceMember.ReferencedObject);
            }
            TDistanceSearch.Clear();

            for (int i = 0; i < sortedControllersHerdTotal.Count; i++) {
                if(i < MAX_GROUPS_PRIORITY_HIGH) {
                    AIHerdControllerPrioriySlotHigh.AIHerdControllers.Add(sortedControllersHerdTotal[i]);
                } else {
                    AIHerdControllerPrioriySlotLow.AIHerdControllers.Add(sortedControllersHerdTotal[i]);
                }
            }
        }
    }

    #endregion
    #region Dismantel Static Animal
    /// <summary>
    /// Server side of butchering a static animal. The skill gain is computed here and sent, so
    /// clients apply the same result before dismantling.
    /// </summary>
    public static void NTAIDismantelAnimalStaticServer(Animal animal, Npc npcButcher, int skillpoints) {
        NTS_AIDismantelAnimalStatic nts = new NTS_AIDismantelAnimalStatic() {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityIDCreature = animal.NTIdentity.ID,
            NTIdentityIDButcher = npcButcher.NTIdentity.ID,
            NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_CraftingServer(npcButcher, skillpoints),
        };
        NTAIDismantelAnimalStatic(nts);
        NetworkAISpawnManager.SendAIDismantelAnimalStaticServer(nts);
    }
    /// <summary>
    /// Clients first apply the server's skill result, then run the same dismantle.
    /// </summary>
    public static void NTAIDismantelAnimalStaticClient(NTS_AIDismantelAnimalStatic nts) {
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
        NTAIDismantelAnimalStatic(nts);
    }
    /// <summary>
    /// Shared dismantle. It records the statistic, runs mood checks with the butcher lock's object,
    /// and destroys any linked item container without sending, since every peer runs this method
    /// itself. Then it destroys the animal with despawn type NULL.
    /// </summary>
    public static void NTAIDismantelAnimalStatic(NTS_AIDismantelAnimalStatic nts) {
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityIDCreature);
        Creature butcher = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDButcher);
        AIStatisticsManager.AddAIPlayerStatisticCreatureFromObject(butcher, animal.ItemCreature.PSIItem.ID, 1, 0);
        MoodFunctions.CheckNpcDestroyed(animal, animal.CreatureStaticPositionController.TProgressLockButcher.GetReferencedObject(), animal.transform.position, nts.TimeStamp, MoodFunctions.NPC_DESTROY_TYPE.BUTCHERED);
        if (animal.AnimalMoveController.MoveControllerAsItemInfo.LinkedItemContainer != null) {
            ItemCreator.DestroyItemContainerServerWithoutSend(animal.AnimalMoveController.MoveControllerAsItemInfo.LinkedItemContainer, nts.TimeStamp, ItemCreator.DESTROY_TYPE.NULL);
        }
        MainManager.NpcManager.DestroyCreature(animal, nts.TimeStamp, AINpcManager.DESPAWN_TYPE.NULL);
    }
    #endregion
    #endregion
}
