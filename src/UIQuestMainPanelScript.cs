/*
 * Drives one quest panel in three modes: picking one of an NPC's offered quests, viewing or
 * completing or cancelling a taken quest, and answering a multiplayer invite. ReInitNpc opens the
 * selection list for an event's NPC, and ReInitAIQuest opens a quest controller directly. Both
 * register the AIQUEST exit-key menu and reach ReInitAccept, which fills the quest giver, title,
 * time, difficulty, tasks, players, rewards and buttons. Update repeats most of these refreshes
 * every frame, so timers, task states and button states follow the game. Task, reward and option
 * lists reuse pooled slot panels. Button handlers send select, complete or cancel requests through
 * AIQuestManager, and SetNull clears the panel's state.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Holds one quest context at a time. AIEvent alone backs the selection list. AIQuestController
/// alone backs a quest opened directly. After a slot is picked, both are set, so Back can return to
/// the list. Mode decides what the accept and back buttons do and which texts they show.
/// </summary>
public class UIQuestMainPanelScript : MonoBehaviour
{
    //Constants
    public enum MODE : int {QUEST_SELECT = 0, QUEST_COMPLETE = 1, MP_INVITE = 2}

    /// <summary>
    /// Root hider for the whole panel. Its IS_ACTIVE flag gates the task and reward refreshes. Its
    /// slide-in position switches between the normal spot and the go-to-location spot.
    /// </summary>
    [SerializeField] public UIShiftHider uiShiftHider = null;

    //QuestGiver
    [SerializeField] public UINpcFaceSetPanelScript uiNpcFaceQuestGiver = null;
    /// <summary>
    /// Shows the quest giver's full name. The two fields below hold the diplomacy label and the
    /// info line; all three get dashes when the giver is not an Npc.
    /// </summary>
    [SerializeField] public TextMeshProUGUI textNpcQuestGiver = null;
    [SerializeField] public TextMeshProUGUI textNpcQuestGiverDiplomacy = null;
    [SerializeField] public TextMeshProUGUI textNpcQuestGiverInfo = null;

    /// <summary>
    /// Template for quest option slots. Init deactivates it, and ReInitSlots builds new slots from
    /// it when the pool is too short.
    /// </summary>
    [SerializeField] GameObject prefabSlot = null;
    [SerializeField] RectTransform parentSlot = null;
    /// <summary>
    /// Pool of option slots. Slot i is reused when the list already has that index; otherwise a new
    /// one is made from the prefab and the list is passed to the helper along with it.
    /// </summary>
    [SerializeField] List<UIQuestSelectSlotPanelScript> uiSlots = new List<UIQuestSelectSlotPanelScript>();
    [SerializeField] public UIMainSelectButtonPanelScript uiButtonBackToInteraction = null;

    /// <summary>
    /// Title and value of the NPC's quest-accept cooldown. ReInitQuestAcceptTime shows them only
    /// while that timer is running.
    /// </summary>
    [SerializeField] TextMeshProUGUI textTimeQuestAcceptTitle = null;
    [SerializeField] TextMeshProUGUI textTimeQuestAcceptValue = null;

    [SerializeField] TextMeshProUGUI textTitle = null;
    [SerializeField] TextMeshProUGUI textDescription = null;
    [SerializeField] TextMeshProUGUI textDifficulty = null;
    [SerializeField] TextMeshProUGUI textHint = null;
    [SerializeField] TextMeshProUGUI textPlayers = null;
    [SerializeField] TextMeshProUGUI textReward = null;
    /// <summary>
    /// Remaining time for an active quest, or the quest's full duration before it starts.
    /// </summary>
    [SerializeField] TextMeshProUGUI textTime = null;
    //Tasks
    [SerializeField] GameObject prefabTS = null;
    [SerializeField] RectTransform parentTS = null;
    /// <summary>
    /// Pool of task row slots, filled by ReInitAcceptTasks in the same reuse-or-create way as
    /// uiSlots.
    /// </summary>
    [SerializeField] List<UIQuestTaskSlotPanelScript> uiTSSlots = new List<UIQuestTaskSlotPanelScript>();
    //Rewards
    [SerializeField] GameObject prefabRSI = null;
    [SerializeField] RectTransform parentRSI = null;
    /// <summary>
    /// Pool of reward item slots, used only when the reward type is ITEMS.
    /// </summary>
    [SerializeField] List<UIQuestRewardItemSlotPanelScript> uiRSISlots = new List<UIQuestRewardItemSlotPanelScript>();
    //Multiplayer
    [SerializeField] RectTransform rectTransformPlayerPanel = null;
    /// <summary>
    /// Holds two widths rather than a size. x (500) is the player panel width for multiplayer
    /// quests and y (800) is the width for single-player quests; ReInitMPPlayers keeps the panel's
    /// current height in both cases.
    /// </summary>
    private Vector2 playerPanelsSized = new Vector2(500f, 800f);
    //Difficulty
    [SerializeField] UIQuestDifficultyPanelScript uiQuestDifficultyPanelScript = null;

    /// <summary>
    /// The accept button also serves as the complete button. The return button serves as back,
    /// reject or cancel, depending on Mode.
    /// </summary>
    [SerializeField] public UIMainSelectButtonPanelScript uiButtonAcceptQuest = null;
    [SerializeField] public UIMainSelectButtonPanelScript uiButtonReturnQuest = null;
    [SerializeField] public UIMainSelectButtonPanelScript uiButtonInviteQuest = null;

    [SerializeField] public UIMainSelectButtonPanelScript uiButtonGoToLocationBack = null;
    [SerializeField] public UIMainSelectButtonPanelScript uiButtonGoToLocationQuestGiver = null;
    [SerializeField] public UIMainSelectButtonPanelScript uiButtonGoToLocationQuestTasks = null;

    /// <summary>
    /// The selection-list hider and the detail-view hider below it are always switched as a pair.
    /// When one is set active, the other is set inactive.
    /// </summary>
    [SerializeField] UIShiftHider uiShiftHiderSelection = null;
    [SerializeField] UIShiftHider uiShiftHiderAccept = null;

    //---Multiplayer Invite 
    [SerializeField] UIQuestMPInvitePanel UIQuestMPInvitePanel = null;

    //---- sure post
    [SerializeField] UIShiftHider uiShiftHiderSurePanel = null;
    [SerializeField] TextMeshProUGUI textSure = null;

    /// <summary>
    /// Pulsing highlight behind the complete button. It is enabled only in complete mode when the
    /// quest is completed, and its alpha is animated in UpdateHighLight.
    /// </summary>
    [SerializeField] Image imageQuestCompleteHighLight = null;

    public AIEventInteraction AIEvent = null;
    public AIQuestController AIQuestController = null;
    /// <summary>
    /// Current mode. It is changed only in ReInitAccept, and SetNull leaves it as it is.
    /// </summary>
    public MODE Mode = MODE.QUEST_SELECT;

    /// <summary>
    /// Scratch list reused by ReInitMPPlayers to build the comma-separated player names.
    /// </summary>
    private List<string> aiPlayerNames = new List<string>();
    /// <summary>
    /// Task rows rebuilt on every ReInitAcceptTasks call. lastTasksSlots keeps the row count from
    /// the previous call, so slot objects are switched on or off only when that count changes.
    /// </summary>
    private List<TaskInfo> taskInfos = new List<TaskInfo>();
    private int lastTasksSlots = 0;

    /// <summary>
    /// Scratch list of per-taker currency strings. lastRewarsItemSlots keeps the previous reward
    /// slot count so slots are toggled only when it changes.
    /// </summary>
    private List<string> currencyCounts = new List<string>();
    private int lastRewarsItemSlots = 0;

    /// <summary>
    /// One-time setup. The invite panel is initialised before SetNull, because SetNull calls
    /// SetNull on that panel.
    /// </summary>
    public void Init()
    {
        this.UIQuestMPInvitePanel.Init();

        // The template objects are deactivated so they never show as extra entries. The slot loops
        // activate each copy explicitly.
        prefabSlot.gameObject.SetActive(false);
        prefabRSI.gameObject.SetActive(false);
        prefabTS.gameObject.SetActive(false);

        this.SetNull();

        // Starts with the confirmation panel closed; SetNull does not touch it.
        this.uiShiftHiderSurePanel.SetActive(false);
    }

    // ++++++ EVENT QUEST

    public void ReInitNpc(AIEventInteraction AIEvent)
    {
        this.AIEvent = AIEvent;
        if(this.AIEvent == null)
        {
            this.uiShiftHider.SetActive(false);
            return;
        }

        this.SetUIShiftPosNormal();

        UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.AIQUEST);

        this.ReInitSlots();

        this.ReInitQuestAcceptTime();

        this.uiShiftHiderSelection.SetActive(true);
        this.uiShiftHiderAccept.SetActive(false);

        this.ReInitQuestGiver(this.AIEvent.NpcTarget);
    }

    /// <summary>
    /// Returns to the selection list for the current event without moving the panel or registering
    /// the menu again. It also closes the invite panel left over from the detail view. Does nothing
    /// without an event.
    /// </summary>
    public void TryReInitSelection()
    {
        if(this.AIEvent == null)
        {
            return;
        }

        this.UIQuestMPInvitePanel.SetNull();

        this.ReInitSlots();
        this.ReInitQuestAcceptTime();

        this.uiShiftHiderSelection.SetActive(true);
        this.uiShiftHiderAccept.SetActive(false);

        this.ReInitQuestGiver(this.AIEvent.NpcTarget);
    }

    /// <summary>
    /// Refreshes only the option slots and the accept cooldown, and only while an event is shown.
    /// </summary>
    public void TryReInitSlots()
    {
        if(this.AIEvent == null)
        {
            return;
        }

        this.ReInitSlots();
        this.ReInitQuestAcceptTime();
    }

    /// <summary>
    /// Takes an object because both the event's NpcTarget and a controller's QuestGiver are passed
    /// in. Any value that is not an Npc, including null, gives an empty face and dash placeholders.
    /// It ends by refreshing the buttons, so every caller also gets current button states.
    /// </summary>
    private void ReInitQuestGiver(object linkedObject)
    {
        if(linkedObject is Npc)
        {
            Npc npc = linkedObject as Npc;
            this.uiNpcFaceQuestGiver.ReInitFromCreature(npc, false);
            this.textNpcQuestGiver.text = npc.CreatureControlInfo.GetFullName();
            // Diplomacy is looked up between the local owner (MAIN_OWNER_ID) and the NPC's owner.
            // The same type sets both the bracketed label and its color.
            this.textNpcQuestGiverDiplomacy.text = "[" + AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, npc.NTIdentity.OwnerID)) + "]";
            this.textNpcQuestGiverDiplomacy.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, npc.NTIdentity.OwnerID));
            this.textNpcQuestGiverInfo.text = LanguageManager.GetEntry("aiquests_questgiver_title");
        }
        else
        {
            this.uiNpcFaceQuestGiver.ReInitFromCreature(null, false);
            this.textNpcQuestGiver.text = "-";
            this.textNpcQuestGiverDiplomacy.text = "-";
            this.textNpcQuestGiverDiplomacy.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            this.textNpcQuestGiverInfo.text = "-";
        }

        this.ReInitButtons();
        this.ReInitButtonTexts();
    }

    /// <summary>
    /// Both labels are hidden first, so they stay hidden when there is no event, no target, or a
    /// finished timer. Update calls this every frame, so the remaining time counts down live.
    /// </summary>
    private void ReInitQuestAcceptTime()
    {
        this.textTimeQuestAcceptTitle.enabled = false;
        this.textTimeQuestAcceptValue.enabled = false;

        if(this.AIEvent == null || this.AIEvent.NpcTarget == null)
        {
            return;
        }

        if(!this.AIEvent.NpcTarget.NpcQuestController.NTTimerQuestAppect.IsFinished())
        {
            this.textTimeQuestAcceptTitle.enabled = true;
            this.textTimeQuestAcceptValue.enabled = true;
            this.textTimeQuestAcceptValue.text = NTTimeManager.ConvertToCoolMappedValue(this.AIEvent.NpcTarget.NpcQuestController.NTTimerQuestAppect.GetTimeLeftFloat());
        }
    }

    /// <summary>
    /// Hides every pooled slot, then activates one slot per quest option of the event's NPC. For
    /// example, with 5 pooled slots and 3 options, slots 0 to 2 are shown and slots 3 and 4 stay
    /// hidden; with 7 options, 2 new slots are created. It expects AIEvent and its NpcTarget to be
    /// set.
    /// </summary>
    private void ReInitSlots()
    {
        foreach(UIQuestSelectSlotPanelScript item in this.uiSlots)
        {
            item.gameObject.SetActive(false);
        }

        for(int i=0; i<this.AIEvent.NpcTarget.NpcQuestController.NpcQuestOptions.Count; i++)
        {
            UIQuestSelectSlotPanelScript slot = (i < this.uiSlots.Count) ? this.uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UIQuestSelectSlotPanelScript>(this.prefabSlot, this.parentSlot, this.uiSlots);
            slot.gameObject.SetActive(true);
            // Each slot gets the controller looked up by the option's ID, plus the IsWFSA flag.
            slot.ReInit(AIQuestManager.GetAIQuestControllerByID(this.AIEvent.NpcTarget.NpcQuestController.NpcQuestOptions[i].AIQuestControllerID), AIQuestManager.IsWFSA());
        }
    }

    /// <summary>
    /// Called when a quest option is picked. The panel switches to the detail view in selection
    /// mode, and AIEvent stays set so Back can return to the list.
    /// </summary>
    public void ButtonActionSelectSlot(AIQuestController aiQuestController)
    {
        this.uiShiftHiderSelection.SetActive(false);
        this.uiShiftHiderAccept.SetActive(true);
        this.ReInitAccept(aiQuestController, MODE.QUEST_SELECT);
    }

    // ++++++ AI QUEST

    public void ReInitAIQuest(AIQuestController aiQuestController)
    {
        this.AIQuestController = aiQuestController;
        if(this.AIQuestController == null)
        {
            this.uiShiftHider.SetActive(false);
            return;
        }
        
        this.SetUIShiftPosNormal();

        UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.AIQUEST);

        this.uiShiftHiderSelection.SetActive(false);
        this.uiShiftHiderAccept.SetActive(true);

        // A controller in the MP_INVITE state opens in invite mode. Every other state opens in
        // complete mode.
        this.ReInitAccept(aiQuestController, (this.AIQuestController.State == AIQuestController.STATE.MP_INVITE) ? MODE.MP_INVITE : MODE.QUEST_COMPLETE);
    }

    // +++++++++++++++++
       
    private void ReInitAccept(AIQuestController aiQuestController, MODE mode)
    {
        this.Mode = mode;
        this.AIQuestController = aiQuestController;

        this.ReInitQuestGiver(this.AIQuestController.QuestGiver);

        this.textTitle.text = LanguageManager.GetEntry(this.AIQuestController.TitleKey);
        this.textDescription.text = LanguageManager.GetEntry(this.AIQuestController.DescriptionKey);

        this.ReInitTime();

        this.ReInitAcceptDifficulty();
        
        this.ReInitAcceptTasks();
        this.ReInitMPPlayers();
        this.ReInitAcceptRewards();

        this.ReInitButtons();
        this.ReInitButtonTexts();
    }

    /// <summary>
    /// An ACTIVE quest shows the time left on its expire timer. Any other state shows the
    /// configured Time, so a quest not yet taken shows its full duration.
    /// </summary>
    private void ReInitTime()
    {
        if(this.AIQuestController == null)
        {
            return;
        }

        if(this.AIQuestController.State == AIQuestController.STATE.ACTIVE)
        {
            this.textTime.text = NTTimeManager.ConvertToCoolMappedValue(this.AIQuestController.NTTimerExpire.GetTimeLeftFloat());
        }
        else
        {
            this.textTime.text = NTTimeManager.ConvertToCoolMappedValue(this.AIQuestController.Time);
        }
        
    }

    /// <summary>
    /// For multiplayer quests, joins the Title of each quest taker's AI player with commas and
    /// shows the invite button. The button is enabled only when more than one AI player ID exists.
    /// Otherwise it shows a message, widens the panel and hides the invite button. ReInitButtons
    /// runs afterwards and may override the enabled state.
    /// </summary>
    private void ReInitMPPlayers()
    {
        if(this.AIQuestController.IsMPQuest())
        {
            this.aiPlayerNames.Clear();
            for(int i=0; i<this.AIQuestController.QuestTakers.Count; i++)
            {
                this.aiPlayerNames.Add(AIPlayerManager.GetAIPlayer(this.AIQuestController.QuestTakers[i]).Title);
            }

            this.textPlayers.text = Tools.CreateCommaString(this.aiPlayerNames);
            this.rectTransformPlayerPanel.sizeDelta = new Vector2(this.playerPanelsSized.x, this.rectTransformPlayerPanel.sizeDelta.y);
            this.uiButtonInviteQuest.SetInvisible(false);
            this.uiButtonInviteQuest.SetEnabled(AIPlayerManager.GetAllAIPlayerIDs().Count > 1);
        }
        else
        {
            this.textPlayers.text = LanguageManager.GetEntry("aiquest_players_not_mp_msg");
            this.rectTransformPlayerPanel.sizeDelta = new Vector2(this.playerPanelsSized.y, this.rectTransformPlayerPanel.sizeDelta.y);
            this.uiButtonInviteQuest.SetInvisible(true);
            this.uiButtonInviteQuest.SetEnabled(false);
        }
    }

    /// <summary>
    /// The localization key is the prefix plus the difficulty value as text. The same difficulty
    /// color tints both the label and the difficulty panel.
    /// </summary>
    private void ReInitAcceptDifficulty()
    {
        this.textDifficulty.text = LanguageManager.GetEntry("aiquests_difficulty_" + this.AIQuestController.Difficulty);
        this.textDifficulty.color = MainManager.Constants.COLOR_AIQUEST_DIFFICULTY(this.AIQuestController.Difficulty);

        this.uiQuestDifficultyPanelScript.ReInit(this.AIQuestController.Difficulty, MainManager.Constants.COLOR_AIQUEST_DIFFICULTY(this.AIQuestController.Difficulty));
    }

    /// <summary>
    /// Rebuilds the task rows for the current quest type. An ACTIVE quest shows live completion
    /// states from AIQuestManager checks; any other state shows NULL placeholders. Runs every frame
    /// from Update and after invite changes. It returns early with no controller, a hidden panel,
    /// or a quest giver that is not an Npc. The early returns below on FAILED states do the same.
    /// In every such case taskInfos stays partly filled or cleared, and the slots keep showing
    /// their previous rows.
    /// </summary>
    public void ReInitAcceptTasks()
    {
        if(this.AIQuestController == null || !this.uiShiftHider.IS_ACTIVE)
        {
            return;
        }

        // taskInfos is cleared before the early exits below, so a row count is never carried over
        // into the APPLY step.
        this.taskInfos.Clear();

        // TASK INFOS FORMAT

        int questTaker = this.AIQuestController.GetMainQuestTaker();
        Npc questGiver = this.AIQuestController.QuestGiver as Npc;
        
        if(questGiver == null)
        {
            return;
        }

        //get all green/red colored
        string colorStrPos = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);
        string colorStrNeg = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);

        // Item delivery quests. In the active state, the required count is compared with the
        // taker's total across terrain zones. For example, needing 5 of an item while holding 3
        // shows "(3/5)" in the negative color with state NULL; holding 5 or more turns the row
        // positive and COMPLETED.
        if(this.AIQuestController.QuestType == AIQuestManager.QUEST_TYPE.GIVE_ITEMS)
        {
            if(this.AIQuestController.State == AIQuestController.STATE.ACTIVE)
            {
                foreach(AIQuestInfoTypeItem info in this.AIQuestController.AIQuestInfoTypeItems)
                {
                    int invCountT = TerrainZoneItems.GetCountOfItemValuesTotal(info.ItemID, this.AIQuestController.GetMainQuestTaker());
                    string invCountRich = "<b><color=#" + ((invCountT >= info.Count) ? colorStrPos : colorStrNeg) + ">(" + invCountT + "/" + info.Count + ")</color></b>";
    
                    string rawItemCountTitle = LanguageManager.GetEntryAndReplaceValues("aiquest_task_get_items_title", new string[]{"<b>" + info.Count + " " + ItemDataBase.GetItemByID(info.ItemID).PSIItem.Title + "</b>"});
                    this.taskInfos.Add(new TaskInfo(){Msg = rawItemCountTitle + " " + invCountRich, CompleteState = (invCountT >= info.Count) ? AIQuestController.TASK_COMPLETE_STATE.COMPLETED : AIQuestController.TASK_COMPLETE_STATE.NULL});
                }
            }
            else
            {
                // Before the quest is taken, only the requirement is listed, with no inventory
                // count.
                foreach(AIQuestInfoTypeItem info in this.AIQuestController.AIQuestInfoTypeItems)
                {
                    string rawItemCountTitle = LanguageManager.GetEntryAndReplaceValues("aiquest_task_get_items_title", new string[]{"<b>" + info.Count + " " + ItemDataBase.GetItemByID(info.ItemID).PSIItem.Title + "</b>"});
                    this.taskInfos.Add(new TaskInfo(){Msg = rawItemCountTitle, CompleteState = AIQuestController.TASK_COMPLETE_STATE.NULL});
                }
            }
        }
        else if(this.AIQuestController.QuestType == AIQuestManager.QUEST_TYPE.QUEST_ITEM_NEST)
        {
            if(this.AIQuestController.State == AIQuestController.STATE.ACTIVE)
            {
                AIQuestController.TASK_COMPLETE_STATE destroyState = AIQuestManager.CheckBuildComponentDestroyed(this.AIQuestController, questTaker);
                AIQuestController.TASK_COMPLETE_STATE itemBackState = AIQuestManager.CheckQuestItemBack(this.AIQuestController, questGiver.NpcStatusController.GetAimMiddlePosition(), this.AIQuestController.ItemRange, questTaker);

                AIAnimalQuestCreateInfoContainer container = AINpcCreateManager.GetAIAnimalQuestCreateInfoContainerByKey(this.AIQuestController.AIQuestInfoTypeQuestItemNest.AnimalQuestKey);
                AIAnimalQuestCreateInfo info = container.AIAnimalQuestCreateInfos[0];  

                string rawDestroyTitle = LanguageManager.GetEntryAndReplaceValues("aiquest_task_destroy_title", new string[]{"<b>" + ItemDataBase.TryGetName(info.ItemNestID) + "</b>"});
                string rawItemCountTitle = LanguageManager.GetEntryAndReplaceValues("aiquest_task_bring_back_items_title", new string[]{"<b>" + ItemDataBase.TryGetName(this.AIQuestController.QuestItemID) + "</b>"});
             
                this.taskInfos.Add(new TaskInfo(){Msg = rawDestroyTitle, CompleteState = destroyState});
                this.taskInfos.Add(new TaskInfo(){Msg = rawItemCountTitle, CompleteState = itemBackState});
            }
            else
            {
                AIAnimalQuestCreateInfoContainer container = AINpcCreateManager.GetAIAnimalQuestCreateInfoContainerByKey(this.AIQuestController.AIQuestInfoTypeQuestItemNest.AnimalQuestKey);
                AIAnimalQuestCreateInfo info = container.AIAnimalQuestCreateInfos[0];           

                string rawDestroyTitle = LanguageManager.GetEntryAndReplaceValues("aiquest_task_destroy_title", new string[]{"<b>" + ItemDataBase.TryGetName(info.ItemNestID) + "</b>"});
                string rawItemCountTitle = LanguageManager.GetEntryAndReplaceValues("aiquest_task_bring_back_items_title", new string[]{"<b>" + ItemDataBase.TryGetName(this.AIQuestController.QuestItemID) + "</b>"});
             
                // The nest equipment points are scaled by the multiplayer factor and truncated to
                // an int. For example, 100 points with a factor of 1.25 gives 125. The factor is
                // shown with up to two decimals, so 1.25 shows as "x1.25" and 1.0 as "x1".
                Vector2Int expectedMinMax = NpcCreator.GetExpectedMinMaxFromQuestControllerForNest(this.AIQuestController, (int)(this.AIQuestController.AIQuestNestEquipmentPoints * this.AIQuestController.GetMPEquipmentPointsFactor()));
                string expectedCapacityStr = expectedMinMax.x + " - " + expectedMinMax.y;
                string enemyLevelFactorStr = "x" + this.AIQuestController.GetMPEquipmentPointsFactor().ToString("0.##") + "";

                // This third row, the expected enemy count range, appears only before the quest is
                // active.
                string rawExpectedCountTitle = LanguageManager.GetEntryAndReplaceValues("aiquest_task_bring_expected_enemycount_title", new string[]{expectedCapacityStr, enemyLevelFactorStr});

                this.taskInfos.Add(new TaskInfo(){Msg = rawDestroyTitle, CompleteState = AIQuestController.TASK_COMPLETE_STATE.NULL});
                this.taskInfos.Add(new TaskInfo(){Msg = rawItemCountTitle, CompleteState = AIQuestController.TASK_COMPLETE_STATE.NULL});
                this.taskInfos.Add(new TaskInfo(){Msg = rawExpectedCountTitle, CompleteState = AIQuestController.TASK_COMPLETE_STATE.NULL});
            }
        }
        else if(this.AIQuestController.QuestType == AIQuestManager.QUEST_TYPE.GIVE_CREATURE_CORPSE)
        {
            if(this.AIQuestController.State == AIQuestController.STATE.ACTIVE)
            {
                AIQuestController.TASK_COMPLETE_STATE destroyState = AIQuestManager.CheckCreatureDead(this.AIQuestController, questTaker);
                AIQuestController.TASK_COMPLETE_STATE itemBackState = AIQuestManager.CheckCreatureInRange(this.AIQuestController, questGiver.NpcStatusController.GetAimMiddlePosition(), this.AIQuestController.ItemRange, questTaker);

                if(destroyState == AIQuestController.TASK_COMPLETE_STATE.FAILED || itemBackState == AIQuestController.TASK_COMPLETE_STATE.FAILED)
                {
                    return;
                }

                // Only the first quest creature is named. A null entry shows Settings.UNKNOWN
                // instead of its name.
                Creature creature = this.AIQuestController.AIQuestCreatures[0];
                CreatureStatusController cStatus = Creature.TryGetStatusControllerOfCreature(creature);

                string rawDestroyTitle = LanguageManager.GetEntryAndReplaceValues("aiquest_task_give_creature_corpse", new string[]{(creature == null ? Settings.UNKNOWN : creature.CreatureControlInfo.GetFullName())});
                string rawItemCountTitle = LanguageManager.GetEntry("aiquest_task_give_creature_corpse_bring");
             
                this.taskInfos.Add(new TaskInfo(){Msg = rawDestroyTitle, CompleteState = destroyState});
                this.taskInfos.Add(new TaskInfo(){Msg = rawItemCountTitle, CompleteState = itemBackState});
            }
            else
            {
                // Before acceptance the target is not revealed, so the rows use the "unknown"
                // texts.
                string rawDestroyTitle = LanguageManager.GetEntry("aiquest_task_give_creature_corpse_unknown");
                string rawItemCountTitle = LanguageManager.GetEntry("aiquest_task_give_creature_corpse_bring_unknown");
             
                this.taskInfos.Add(new TaskInfo(){Msg = rawDestroyTitle, CompleteState = AIQuestController.TASK_COMPLETE_STATE.NULL});
                this.taskInfos.Add(new TaskInfo(){Msg = rawItemCountTitle, CompleteState = AIQuestController.TASK_COMPLETE_STATE.NULL});
            }
        }
        else if(this.AIQuestController.QuestType == AIQuestManager.QUEST_TYPE.TRIGGER_EVENT)
        {
            if(this.AIQuestController.State == AIQuestController.STATE.ACTIVE)
            {
                AIQuestController.TASK_COMPLETE_STATE provokeState = AIQuestManager.CheckEventTriggered(this.AIQuestController, questTaker);

                if(provokeState == AIQuestController.TASK_COMPLETE_STATE.FAILED)
                {
                    return;
                }

                string rawTrigger = LanguageManager.GetEntry("aiquest_task_trigger_event_provoke");
     
                this.taskInfos.Add(new TaskInfo(){Msg = rawTrigger, CompleteState = provokeState});
            }
            else
            {
                string rawTrigger = LanguageManager.GetEntry("aiquest_task_trigger_event_provoke");
     
                this.taskInfos.Add(new TaskInfo(){Msg = rawTrigger, CompleteState = AIQuestController.TASK_COMPLETE_STATE.NULL});
            }
        }
        else if(this.AIQuestController.QuestType == AIQuestManager.QUEST_TYPE.PROVIDE_PROTECTION)
        {
            if(this.AIQuestController.State == AIQuestController.STATE.ACTIVE)
            {
                AIQuestController.TASK_COMPLETE_STATE provoteState = AIQuestManager.CheckProvideProtection(this.AIQuestController, questTaker);

                AIQuestController.TASK_COMPLETE_STATE attackState = AIQuestManager.CheckAttackEventsWait(this.AIQuestController, questTaker);
                AIQuestController.TASK_COMPLETE_STATE defeatState = AIQuestManager.CheckAttackEventsDefeat(this.AIQuestController, questTaker);
                AIQuestController.TASK_COMPLETE_STATE optionalState = AIQuestManager.CheckOptionalAllNpcsWeapons(this.AIQuestController, questTaker);

                if(provoteState == AIQuestController.TASK_COMPLETE_STATE.FAILED || attackState == AIQuestController.TASK_COMPLETE_STATE.FAILED || defeatState == AIQuestController.TASK_COMPLETE_STATE.FAILED)
                {
                    return;
                }

                int eventCount = this.AIQuestController.AIQuestInfoAttackEventsCount;

                string rawProvideTitle = LanguageManager.GetEntry("aiquest_task_provideprotection");

                //wait time calc
                string strWaitTime = "-";
                if(this.AIQuestController.AIQuestInfoAttackEventsTimesStart.Count > 0)
                {
                    // Both timestamps are in milliseconds, so dividing by 1000 gives seconds
                    // elapsed since the expire timer started. For example, with the first wave at
                    // 300 s and 120000 ms elapsed, 180 s is shown; after 400 s the clamp shows 0.
                    float timePassed = (NTTimeManager.NTTimeGame - this.AIQuestController.NTTimerExpire.StartTimeStamp) / 1000f;

                    float timeLeftTillWave = Mathf.Clamp(this.AIQuestController.AIQuestInfoAttackEventsTimesStart[0] - timePassed, 0f, float.MaxValue);
                    strWaitTime = NTTimeManager.ConvertToCoolMappedValue(timeLeftTillWave);
                }

                // An event count of 1 or less picks the "_nc" text variants; more events use the
                // plain keys.
                string rawAttackTitle = LanguageManager.GetEntryAndReplaceValues((eventCount <= 1) ? "aiquest_task_bountyhunters_wait_nc" : "aiquest_task_bountyhunters_wait", new string[]{strWaitTime});
                string rawDefeatTitle = LanguageManager.GetEntryAndReplaceValues((eventCount <= 1) ? "aiquest_task_bountyhunters_defeat_nc" : "aiquest_task_bountyhunters_defeat", new string[]{});
                
                string weaponsOfNpcs =  this.GetAIControllerWeaponedNpcsOfAIController(this.AIQuestController);
                // The optional row shows how many of the giver's group members are armed, next to
                // the extra currency for meeting that condition.
                string rawEquipWeapons = LanguageManager.GetEntryAndReplaceValues("aiquest_task_optional_equip_weapons", new string[]{weaponsOfNpcs, "+" + AITradeManager.ConvertToCurrencyString(AIQuestManager.GetAIQuestControllerCurrencyOptionalCount(this.AIQuestController))});

                this.taskInfos.Add(new TaskInfo(){Msg = rawProvideTitle, CompleteState = provoteState});
                this.taskInfos.Add(new TaskInfo(){Msg = rawAttackTitle, CompleteState = attackState});
                this.taskInfos.Add(new TaskInfo(){Msg = rawDefeatTitle, CompleteState = defeatState});
                this.taskInfos.Add(new TaskInfo(){Msg = rawEquipWeapons, CompleteState = optionalState});
            }
            else
            {
                
                // Before acceptance, the wait row shows the first wave's configured start time
                // directly, or "-" when there are no waves.
                int eventCount = this.AIQuestController.AIQuestInfoAttackEventsCount;

                string rawProvideTitle = LanguageManager.GetEntry("aiquest_task_provideprotection");

                //wait time calc
                string strWaitTime = (this.AIQuestController.AIQuestInfoAttackEventsTimesStart.Count == 0) ? "-" : NTTimeManager.ConvertToCoolMappedValue(this.AIQuestController.AIQuestInfoAttackEventsTimesStart[0]);

                string rawAttackTitle = LanguageManager.GetEntryAndReplaceValues((eventCount <= 1) ? "aiquest_task_bountyhunters_wait_nc" : "aiquest_task_bountyhunters_wait", new string[]{strWaitTime});
                string rawDefeatTitle = LanguageManager.GetEntryAndReplaceValues((eventCount <= 1) ? "aiquest_task_bountyhunters_defeat_nc" : "aiquest_task_bountyhunters_defeat", new string[]{});
                
                string weaponsOfNpcs =  this.GetAIControllerWeaponedNpcsOfAIController(this.AIQuestController);
                string rawEquipWeapons = LanguageManager.GetEntryAndReplaceValues("aiquest_task_optional_equip_weapons", new string[]{weaponsOfNpcs, "+" + AITradeManager.ConvertToCurrencyString(AIQuestManager.GetAIQuestControllerCurrencyOptionalCount(this.AIQuestController))});

                this.taskInfos.Add(new TaskInfo(){Msg = rawProvideTitle, CompleteState = AIQuestController.TASK_COMPLETE_STATE.NULL});
                this.taskInfos.Add(new TaskInfo(){Msg = rawAttackTitle, CompleteState = AIQuestController.TASK_COMPLETE_STATE.NULL});
                this.taskInfos.Add(new TaskInfo(){Msg = rawDefeatTitle, CompleteState = AIQuestController.TASK_COMPLETE_STATE.NULL});
                this.taskInfos.Add(new TaskInfo(){Msg = rawEquipWeapons, CompleteState = AIQuestController.TASK_COMPLETE_STATE.NULL});
            }
        }

        // APPLY

        bool taskTypeDifferent = this.taskInfos.Count != this.lastTasksSlots;
        this.lastTasksSlots = this.taskInfos.Count;

        if(taskTypeDifferent)
        {
            foreach(UIQuestTaskSlotPanelScript item in this.uiTSSlots)
            {
                item.gameObject.SetActive(false);
            }
        }

        for(int i=0; i<this.taskInfos.Count; i++)
        {
            UIQuestTaskSlotPanelScript slot = (i < this.uiTSSlots.Count) ? this.uiTSSlots[i] : UITools.CreateAndLinkPanelPrefab<UIQuestTaskSlotPanelScript>(this.prefabTS, this.parentTS, this.uiTSSlots);
            
            if(taskTypeDifferent)
            {
                slot.gameObject.SetActive(true);
            }
            
            slot.ReInit(this.taskInfos[i].Msg, this.taskInfos[i].CompleteState);
        }

        // Forces the task list layout to rebuild now, so the rows resized by new text are placed
        // correctly in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.parentTS);

        // The hint text gets the item range as a meter string with one decimal; for example, 12.34
        // becomes "12.3".
        this.textHint.text = "<i><b>" + LanguageManager.GetEntry("aiquest_hint_title") + "</b>\n" + LanguageManager.GetEntryAndReplaceValues(this.AIQuestController.HintKey, new string[]{Settings.CreateMeterString(this.AIQuestController.ItemRange.ToString("0.#"))}) + "</i>";
    }

    /// <summary>
    /// Returns "armed/total" for the quest giver's NPC group; for example, 2 armed out of 5 gives
    /// "2/5". npcInRange counts the armed members. Returns "-" when the giver is not an Npc or its
    /// controller is not an AIControllerNpcGroup.
    /// </summary>
    private string GetAIControllerWeaponedNpcsOfAIController(AIQuestController aiQuestController)
    {
        Npc controllerOwner = aiQuestController.QuestGiver as Npc;
        if(controllerOwner == null)
        {
            return "-";
        }

        AIControllerNpcGroup group = controllerOwner.AIController as AIControllerNpcGroup;
        if(group == null)
        {
            return "-";
        }

        int npcAll = group.Npcs.Count;
        int npcInRange = 0;
        foreach(Npc npc in group.Npcs)
        {
            if(npc.NpcItemUseController.IsAnyWeaponEquiped())
            {
                npcInRange++;
            }
        }

        return npcInRange + "/" + npcAll;
    }

    /// <summary>
    /// Fills the reward area. A currency reward shows text, an item reward shows pooled item slots,
    /// and currency with a new colonist shows text with a join notice. Uses the same guards as the
    /// task refresh.
    /// </summary>
    private void ReInitAcceptRewards()
    {
        if(this.AIQuestController == null || !this.uiShiftHider.IS_ACTIVE)
        {
            return;
        }

        // The text starts disabled and only the currency branches enable it again, so item rewards
        // and any other reward type show no reward text.
        this.textReward.enabled = false;

        //get count for Clean
        int count = 0;

        if(this.AIQuestController.RewardType == AIQuestManager.REWARD_TYPE.ITEMS)
        {
            count = this.AIQuestController.AIQuestInfoRewardItems.Count;
        }

        bool typeDifferences = (count != this.lastRewarsItemSlots);
        this.lastRewarsItemSlots = count;

        if(typeDifferences)
        {
            foreach(UIQuestRewardItemSlotPanelScript item in this.uiRSISlots)
            {
                item.gameObject.SetActive(false);
            }
        }

        if(this.AIQuestController.RewardType == AIQuestManager.REWARD_TYPE.CURRENCY)
        {
            this.textReward.enabled = true;
            //currency
            if(this.AIQuestController.IsMPSelected())
            {
                this.currencyCounts.Clear();
                for(int i=0; i<this.AIQuestController.QuestTakers.Count; i++)
                {
                    // CurrencyCount is divided by 100 and rounded to two decimals; for example,
                    // 12345 becomes 123.45. With multiplayer selected, each quest taker i gets
                    // that amount times GetMPRewardCurrencyFactor(i). For example, 12000 with a
                    // factor of 0.5 gives 60.
                    this.currencyCounts.Add(AITradeManager.ConvertToCurrencyString(decimal.Round((decimal)(this.AIQuestController.CurrencyCount / 100f * this.AIQuestController.GetMPRewardCurrencyFactor(i)), 2)));
                }

                this.textReward.text = Tools.CreateCommaString(this.currencyCounts);
            }
            else
            {
                this.textReward.text = AITradeManager.ConvertToCurrencyString(decimal.Round((decimal)(this.AIQuestController.CurrencyCount / 100f), 2));
            }
        }
        else if(this.AIQuestController.RewardType == AIQuestManager.REWARD_TYPE.ITEMS)
        {
            //items  
            for(int i=0; i<this.AIQuestController.AIQuestInfoRewardItems.Count; i++)
            {
                UIQuestRewardItemSlotPanelScript slot = (i < this.uiRSISlots.Count) ? this.uiRSISlots[i] : UITools.CreateAndLinkPanelPrefab<UIQuestRewardItemSlotPanelScript>(this.prefabRSI, this.parentRSI, this.uiRSISlots);

                if(typeDifferences)
                {
                    slot.gameObject.SetActive(true);
                }
                
                // Each slot gets the item, its count and its index i.
                slot.ReInit(ItemDataBase.GetItemByID(this.AIQuestController.AIQuestInfoRewardItems[i].ItemID), this.AIQuestController.AIQuestInfoRewardItems[i].Count, i);
            }
        }
        else if(this.AIQuestController.RewardType == AIQuestManager.REWARD_TYPE.CURRENCY_AND_NEWCOLONIST)
        {
            this.textReward.enabled = true;

            // Adds the base amount and the optional bonus into one amount, then appends the notice
            // that the quest giver joins.
            string currencyStr = AITradeManager.ConvertToCurrencyString(this.AIQuestController.CurrencyCount + AIQuestManager.GetAIQuestControllerCurrencyOptionalCount(this.AIQuestController));
            currencyStr += "  |  " + LanguageManager.GetEntry("aiquest_reward_questgiver_join_title");
            this.textReward.text = currencyStr;
        }
    }

    // ++++++ DISPLAY UPDATE

    private void Update()
    {
        this.ReInitQuestAcceptTime();
        this.ReInitTime();

        this.ReInitButtons();
        this.ReInitButtonTexts();

        this.ReInitAcceptTasks();
        this.ReInitAcceptRewards();

        this.UpdateHighLight();
    }

    /// <summary>
    /// Alpha is 0.55 plus 0.45 times the tutorial panel's shared timer value. If that timer runs
    /// from 0 to 1, the alpha pulses between 0.55 and 1.0.
    /// </summary>
    private void UpdateHighLight()
    {
        Color c = this.imageQuestCompleteHighLight.color;
        c.a = 0.55f + 0.45f * MainManager.UIManager.UITutorialPanelScript.syncTimerHighLightNext.CurrentTime;
        this.imageQuestCompleteHighLight.color = c;
    }

    // +++++++ BUTTONS

    private void ReInitButtons()
    {
        this.uiButtonAcceptQuest.SetEnabled(true);
        this.uiButtonReturnQuest.SetEnabled(true);
        this.uiButtonInviteQuest.SetEnabled(true);
        this.uiButtonGoToLocationQuestTasks.SetInvisible(true);
        
        this.imageQuestCompleteHighLight.enabled = false;

        if(this.AIQuestController == null)
        {
            return;
        }

        // The button for going to the task location is shown only when AIQuestManager reports a
        // location for this quest.
        bool gotolocationVisible = AIQuestManager.IsGoToLocationVisible(this.AIQuestController);
        this.uiButtonGoToLocationQuestTasks.SetInvisible(!gotolocationVisible);

        if(this.Mode == MODE.QUEST_COMPLETE)
        {
            // Only the main quest taker may complete the quest, and only once its CompleteState is
            // COMPLETED. The highlight shows completion even to players who are not the main
            // taker.
            bool amQuestTaker = this.AIQuestController.GetMainQuestTaker() == NTSettings.MAIN_OWNER_ID;
            bool iscomplete = this.AIQuestController.CompleteState == AIQuestController.COMPLETE_STATE.COMPLETED;
            this.uiButtonAcceptQuest.SetEnabled(iscomplete && amQuestTaker);
            this.imageQuestCompleteHighLight.enabled = iscomplete;
            this.uiButtonInviteQuest.SetEnabled(false);
        }
        else if(this.Mode == MODE.MP_INVITE)
        {
            this.uiButtonInviteQuest.SetEnabled(false);
            // Once the local owner has accepted the invite, the accept button stays disabled while
            // the others decide.
            if(this.AIQuestController.QuestTakersAccepted.Contains(NTSettings.MAIN_OWNER_ID))
            {
                this.uiButtonAcceptQuest.SetEnabled(false);
            }
            else
            {
                this.uiButtonAcceptQuest.SetEnabled(true);
            }
           
        }
        else
        {
            // In selection mode, inviting requires a multiplayer quest, the local owner as main
            // taker, and at least two AI player IDs.
            this.uiButtonInviteQuest.SetEnabled(this.AIQuestController.IsMPQuest() && this.AIQuestController.GetMainQuestTaker() == NTSettings.MAIN_OWNER_ID && AIPlayerManager.GetAllAIPlayerIDs().Count > 1);
        }

        //WFSA
        if(AIQuestManager.IsWFSA())
        {
            this.uiButtonAcceptQuest.SetEnabled(false);
            this.uiButtonReturnQuest.SetEnabled(false);
            this.uiButtonInviteQuest.SetEnabled(false);
        }
    }

    /// <summary>
    /// Sets the accept and return button labels by mode. Selection mode uses accept or
    /// accept-together and back; invite mode uses accept or wait and reject; complete mode uses
    /// complete or complete-as-taker and cancel.
    /// </summary>
    private void ReInitButtonTexts()
    {
        if(this.AIQuestController == null)
        {
            return;
        }

        if(this.Mode == MODE.QUEST_SELECT)
        {
            if(this.AIQuestController.IsMPSelected())
            {
                this.uiButtonAcceptQuest.SetText(LanguageManager.GetEntry("aiquest_button_accept_mp_title"));
            }
            else
            {
                this.uiButtonAcceptQuest.SetText(LanguageManager.GetEntry("aiquest_button_accept_title"));
            }
            
            this.uiButtonReturnQuest.SetText(LanguageManager.GetEntry("aiquest_button_back_title"));
        }
        else if(this.Mode == MODE.MP_INVITE)
        {
            if(this.AIQuestController.QuestTakersAccepted.Contains(NTSettings.MAIN_OWNER_ID))
            {
                this.uiButtonAcceptQuest.SetText(LanguageManager.GetEntry("aiquest_button_wait_mp_title"));
            }
            else
            {
                this.uiButtonAcceptQuest.SetText(LanguageManager.GetEntry("aiquest_button_accept_mp_title"));
            }

            this.uiButtonReturnQuest.SetText(LanguageManager.GetEntry("aiquest_button_reject_title"));
            
        }
        else
        {
            if(this.AIQuestController.GetMainQuestTaker() == NTSettings.MAIN_OWNER_ID)
            {
                this.uiButtonAcceptQuest.SetText(LanguageManager.GetEntry("aiquest_button_complete_title"));
            }
            else
            {
                this.uiButtonAcceptQuest.SetText(LanguageManager.GetEntry("aiquest_button_complete_questtaker_title"));
            }
            this.uiButtonReturnQuest.SetText(LanguageManager.GetEntry("aiquest_button_cancel_title"));
        }
    }

    /// <summary>
    /// Selection and invite modes send the same select request with true. Complete mode sends the
    /// complete request with false; the cancel confirmation sends that same call with true.
    /// </summary>
    public void ButtonActionAccept()
    {
        if(this.Mode == MODE.QUEST_SELECT)
        {
            AIQuestManager.SendAIQuestSelectClient(this.AIQuestController, true);
        }
        else if(this.Mode == MODE.MP_INVITE)
        {
            AIQuestManager.SendAIQuestSelectClient(this.AIQuestController, true);
        }
        else if(this.Mode == MODE.QUEST_COMPLETE)
        {
            AIQuestManager.NT_SendAIEventQuestCompleteClient(this.AIQuestController, false);
        }

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Selection mode returns to the option list locally, with nothing sent. Complete and invite
    /// modes only open the confirmation panel, with their message recolored in the invalid text
    /// color; the request is sent from ButtonActionCancelSureYes.
    /// </summary>
    public void ButtonActionBack()
    {
        this.UIQuestMPInvitePanel.SetNull();

        if(this.Mode == MODE.QUEST_SELECT)
        {
            this.uiShiftHiderSelection.SetActive(true);
            this.uiShiftHiderAccept.SetActive(false);
        }
        else if(this.Mode == MODE.QUEST_COMPLETE)
        {
            this.textSure.text = LanguageManager.ReplaceColors(LanguageManager.GetEntry("aiquest_cancelpanel_msg"), true, MainManager.Constants.COLOR_TEXT_GENERAL_INVALID);

            this.uiShiftHiderSurePanel.SetActive(true);
            
        }
        else if(this.Mode == MODE.MP_INVITE)
        {
            this.textSure.text = LanguageManager.ReplaceColors(LanguageManager.GetEntry("aiquest_cancelpanel_reject_msg"), true, MainManager.Constants.COLOR_TEXT_GENERAL_INVALID);

            this.uiShiftHiderSurePanel.SetActive(true);
        }

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Confirms a cancel or reject by sending the complete request with true, then closes the
    /// confirmation.
    /// </summary>
    public void ButtonActionCancelSureYes()
    {
        AIQuestManager.NT_SendAIEventQuestCompleteClient(this.AIQuestController, true);
        AudioKeys.Play("aui_ui_click00");
        this.uiShiftHiderSurePanel.SetActive(false);
    }

    public void ButtonActionCancelSureNo()
    {
        AudioKeys.Play("aui_ui_click00");
        this.uiShiftHiderSurePanel.SetActive(false);
    }

    /// <summary>
    /// Opens the invite picker for the current quest; picking a player returns through
    /// ButtonActionInvitePlayer.
    /// </summary>
    public void ButtonActionInvite()
    {
        this.UIQuestMPInvitePanel.ReInit(this.AIQuestController);
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Toggles the picked player in the quest's QuestTakers: removes the player if already listed,
    /// adds the player otherwise. Non-multiplayer quests are ignored. The list is changed locally
    /// with no request sent, then the players, tasks and rewards are refreshed because per-taker
    /// rewards and factors depend on it.
    /// </summary>
    public void ButtonActionInvitePlayer(AIPlayer aiPlayer)
    {
        this.UIQuestMPInvitePanel.SetNull();
        if(!this.AIQuestController.IsMPQuest())
        {
            return;
        }

        if(this.AIQuestController.QuestTakers.Contains(aiPlayer.OwnerID))
        {
            this.AIQuestController.QuestTakers.Remove(aiPlayer.OwnerID);
        }
        else
        {
            this.AIQuestController.QuestTakers.Add(aiPlayer.OwnerID);
        }
        
        this.ReInitMPPlayers();
        this.ReInitAcceptTasks();
        this.ReInitAcceptRewards();

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Selection mode goes to the event's NPC, and other modes go to the controller's quest giver.
    /// The panel slides aside only when the move succeeded.
    /// </summary>
    public void ButtonActionGoToLocationQuestGiver()
    {
        if(this.Mode == MODE.QUEST_SELECT)
        {
            if(this.AIEvent == null)
            {
                return;
            }
            else
            {
                if(LogInfo.TryGoToTargetPositionFromObject(this.AIEvent.NpcTarget))
                {
                    this.SetUIShiftPosGoToLocation();
                    AudioKeys.Play("aui_ingame_gototarget");
                }
            }
        }
        else
        {
            if(this.AIQuestController == null)
            {
                return;
            }
            else
            {
                if(LogInfo.TryGoToTargetPositionFromObject(this.AIQuestController.QuestGiver))
                {
                    this.SetUIShiftPosGoToLocation();
                    AudioKeys.Play("aui_ingame_gototarget");
                }
            }
        }
    }

    /// <summary>
    /// Goes to the quest's task location and slides the panel aside on success.
    /// </summary>
    public void ButtonActionGoToLocationQuestTasks()
    {
        if(this.AIQuestController == null)
        {
            return;
        }

        if(AIQuestManager.TryGoToAIQuestControllerLocation(this.AIQuestController))
        {
            this.SetUIShiftPosGoToLocation();
            AudioKeys.Play("aui_ingame_gototarget");
        }
    }

    public void ButtonActionGoToLocationBack()
    {
        this.SetUIShiftPosNormal();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Slides the panel to the origin and hides the go-back button. In selection mode with an
    /// event, the event info panel is moved too, so the two stay aligned.
    /// </summary>
    public void SetUIShiftPosNormal()
    {
        this.uiShiftHider.SetPosIn(new Vector2(0f, 0f));
        this.uiShiftHider.SetActive(true);

        this.uiButtonGoToLocationBack.SetInvisible(true);
        if(this.Mode == MODE.QUEST_SELECT && this.AIEvent != null)
        {
            MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.SetUIShiftPosNormal();
        }
    }

    public void SetUIShiftPosGoToLocation()
    {
        // The panel is moved 470 units left so the target can be seen while it stays open.
        this.uiShiftHider.SetPosIn(new Vector2(-470f, 0f));
        this.uiShiftHider.SetActive(true);

        this.uiButtonGoToLocationBack.SetInvisible(false);
        if(this.Mode == MODE.QUEST_SELECT && this.AIEvent != null)
        {
            MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.SetUIShiftPosGoToLocation();
        }
    }

    /// <summary>
    /// Clears the panel without sending the event action that ClosePanel sends.
    /// </summary>
    public void ButtonActionBackToInteraction()
    {
        this.SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionClose()
    {
        this.ClosePanel();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// When an event is shown, reports action 2 for it to AIEventManager before clearing the panel.
    /// </summary>
    public void ClosePanel()
    {
        if(this.AIEvent != null)
        {
            AIEventManager.UIAIEventOwnerTypeActionClient(this.AIEvent, 2);
        }

        SetNull();
    }

    /// <summary>
    /// Clears both the event and the controller, hides the panel and the invite picker, and
    /// unregisters the exit-key menu. Mode and the slot pools are left as they are, so the next
    /// open starts from their current state.
    /// </summary>
    public void SetNull()
    {
        this.AIEvent = null;
        this.uiShiftHider.SetActive(false);
        this.AIQuestController = null;
        this.UIQuestMPInvitePanel.SetNull();
        UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.AIQUEST);
    }

    /// <summary>
    /// One task row: its rich-text message and the completion state passed to a task slot.
    /// </summary>
    private struct TaskInfo
    {
        public string Msg;
        public AIQuestController.TASK_COMPLETE_STATE CompleteState;
    }
}
