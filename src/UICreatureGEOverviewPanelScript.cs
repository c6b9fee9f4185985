/*
 * Fills a detail overview panel for one creature, switching its sub-panels by whether the creature
 * is an Npc, a pet Animal, a caged Animal or another Animal. ReInit stores the creature, toggles
 * those sub-panels and calls the matching ReInit* builders, then UpdateActionGEPanel for the job,
 * group, age, relationship and debug texts. The trait, expectation and trust lists reuse pooled
 * slot panels that grow from prefabs as needed, and remember the last item count to decide when to
 * reset slot visibility. The button and pointer callbacks route slot clicks and hovers into shared
 * info panels and open owner and diplomacy menus. Init should run once before the first ReInit, so
 * the info panels start hidden and the prefab templates are inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UICreatureGEOverviewPanelScript : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textJobDiscription;
    [SerializeField]
    private TextMeshProUGUI textProgressState;
    [SerializeField]
    private TextMeshProUGUI textDebug;

    [SerializeField]
    private GameObject prefabTraitSlot;
    [SerializeField]
    private Transform parentTraitSlots;
    /// <summary>
    /// Pool of trait slot panels reused between refreshes. ReInitTraits clones extra ones from
    /// prefabTraitSlot when a creature has more traits than the pool holds, and nothing here
    /// removes slots, so the pool only grows. The expectation and trust lists below follow the same
    /// pattern.
    /// </summary>
    [SerializeField]
    private List<UINpcTraitValuePanelScript> uiTraitSlots;

    [SerializeField]
    private GameObject prefabExpectationSlot;
    [SerializeField]
    private RectTransform parentExpectationSlots;
    [SerializeField]
    private List<UINpcExpectationValuePanelScript> uiExpectationSlots;

    [SerializeField]
    private GameObject prefabTrustSlot;
    [SerializeField]
    private RectTransform parentTrustSlots;
    [SerializeField]
    private List<UINpcTrustValuePanelScript> uiTrustSlots;

    // Object Panels

    [SerializeField]
    private GameObject goNpcPanel;
    [SerializeField]
    private GameObject goPetPanel;
    [SerializeField]
    private GameObject goAnimalPanel;
    [SerializeField]
    private GameObject goOwnerPanel;

    // Object Internal

    private Creature creature;
    [SerializeField]
    public UINpcTraitInfoPanelScript UINpcTraitInfoPanelScript;
    [SerializeField]
    public UINpcExpectationInfoPanelScript UINpcExpectationInfoPanelScript;
    [SerializeField]
    public UINpcTrustInfoPanelScript UINpcTrustInfoPanelScript;
    [SerializeField]
    private TextMeshProUGUI textValueTrustValue;
    [SerializeField]
    private UINpcFaceSetPanelScript uiNpcFaceSetPanelScriptOwner;
    [SerializeField]
    private TextMeshProUGUI textOwnerName;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonChangeOwner;

    [SerializeField]
    private TextMeshProUGUI textAge;
    [SerializeField]
    private TextMeshProUGUI textGroupMembers;
    [SerializeField]
    private TextMeshProUGUI textGroupAttackChange;
    [SerializeField]
    private TextMeshProUGUI textGroupType;

    [SerializeField]
    private TextMeshProUGUI textRelationShipTitle;
    [SerializeField]
    private Image imageReleationShip;

    [SerializeField]
    private TextMeshProUGUI textAIFactionTitle;
    [SerializeField]
    public UIFactionBannerPanelScript UIFactionBannerPanel;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonFaction;

    [SerializeField]
    private TextMeshProUGUI textAIAnimalFeedTitle;
    [SerializeField]
    private TextMeshProUGUI textAIAnimalFeedCount;
    [SerializeField]
    private Image imageItemAnimalFeed;
    [SerializeField]
    private Image imageItemAnimalFeedBack;

    [SerializeField]
    private TextMeshProUGUI textAnimalActionPoints;
    [SerializeField]
    private Image imageAnimalActionPoints;

    #region Init

    /// <summary>
    /// Item counts from the previous refresh of each list, used to detect a count change. The -1
    /// starts make sure the first expectation and trust refresh always counts as changed, since a
    /// real count is never negative. These are not reset when ReInit switches creatures, so only
    /// the count matters.
    /// </summary>
    private Int64 lastCountTraits;
    private Int64 lastCountExpectations = -1;
    private int lastCountTrusts = -1;

    /// <summary>
    /// Hides the three info panels and deactivates the expectation and trust templates. Clones made
    /// from them are then inactive too, and the hasChanged branches of the ReInit* lists switch
    /// them on.
    /// </summary>
    public void Init()
    {
        UINpcTraitInfoPanelScript.SetNull();
        UINpcExpectationInfoPanelScript.SetNull();
        UINpcTrustInfoPanelScript.SetNull();

        prefabTrustSlot.gameObject.SetActive(false);
        prefabExpectationSlot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Later builders read this stored creature, so it is assigned before any of them run.
    /// </summary>
    public void ReInit(Creature creature)
    {
        this.creature = creature;

        if (creature is Animal)
        {
            // Pets get the pet panel, owner panel and trust list, and the Npc and plain animal
            // panels are hidden.
            if (creature.LinkedCreatureStatusController.IsPet())
            {
                goNpcPanel.SetActive(false);
                goPetPanel.SetActive(true);
                goAnimalPanel.SetActive(false);
                goOwnerPanel.SetActive(true);

                ReInitTrusts((creature as Animal));
                ReInitOwner((creature as Animal));
            }
            else
            {
                // A caged non-pet animal shows both the animal panel and the pet panel, and its
                // trust list is built only in that case. An uncaged wild animal gets the animal
                // panel alone.
                Boolean isCaged = (creature as Animal).AnimalStatusController.IsCageLocked();

                goNpcPanel.SetActive(false);
                goPetPanel.SetActive(isCaged);
                goAnimalPanel.SetActive(true);
                goOwnerPanel.SetActive(false);

                if (isCaged)
                {
                    ReInitTrusts((creature as Animal));
                }
            }

            ReInitAIFaction(creature);
            ReInitItemAnimalFeed(creature);
        }
        else if (creature is Npc)
        {
            goNpcPanel.SetActive(true);
            goPetPanel.SetActive(false);
            goAnimalPanel.SetActive(false);
            goOwnerPanel.SetActive(false);

            ReInitTraits(creature as Npc);
            ReInitExpectations(creature as Npc);
            ReInitAIFaction(creature);
            ReInitItemAnimalFeed(creature);
        }

        UpdateActionGEPanel();
    }

    /// <summary>
    /// Keeps the owner button's countdown label current: each frame the owner section is rebuilt
    /// while a pet's owner-switch cooldown timer is still running.
    /// </summary>
    private void LateUpdate()
    {
        if (creature is Animal)
        {
            Animal animal = (creature as Animal);
            if (animal.LinkedCreatureStatusController.IsPet())
            {
                if (!animal.AnimalStatusController.StatusTameController.NTTimerNextOwnerSwitch.IsFinished())
                {
                    ReInitOwner(creature as Animal);
                }
            }
        }
    }

    /// <summary>
    /// A missing owner clears the face display and shows a localized "none" text. Otherwise it
    /// shows the owner's face and first name. The change-owner button is refreshed afterwards in
    /// both cases.
    /// </summary>
    private void ReInitOwner(Animal animal)
    {
        if(animal == null) { return; }

        if (animal.AnimalStatusController.StatusTameController.NpcOwner == null)
        {
            uiNpcFaceSetPanelScriptOwner.ReInitFromCreature(null);
            textOwnerName.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none");
        }
        else
        {
            uiNpcFaceSetPanelScriptOwner.ReInitFromCreature(animal.AnimalStatusController.StatusTameController.NpcOwner);
            textOwnerName.text = animal.AnimalStatusController.StatusTameController.NpcOwner.CreatureControlInfo.FirstName;
        }

        ReInitOwnerButton(animal);
    }
    /// <summary>
    /// The button is enabled only when the animal's identity is the main owner, the animal is a
    /// living pet and the owner-switch cooldown has finished. While the cooldown runs, the label
    /// shows the remaining time, converted by NTTimeManager, and the button stays disabled. Every
    /// other case shows the normal title, disabled.
    /// </summary>
    private void ReInitOwnerButton(Animal animal)
    {
        if (animal == null) { return; }

        if (animal.NTIdentity.IsMainOwner())
        {
            if (animal.AnimalStatusController.IsPet() && !animal.AnimalStatusController.IsDead())
            {
                if (animal.AnimalStatusController.StatusTameController.NTTimerNextOwnerSwitch.IsFinished())
                {
                    uiButtonChangeOwner.SetText(LanguageManager.GetEntry("ui_newgame_menu_world_final_colonist_edit_buttonchengepetowner_title"));
                    uiButtonChangeOwner.SetEnabled(true);
                }
                else
                {
                    uiButtonChangeOwner.SetText(NTTimeManager.ConvertToCoolMappedValue(animal.AnimalStatusController.StatusTameController.NTTimerNextOwnerSwitch.GetTimeLeft()));
                    uiButtonChangeOwner.SetEnabled(false);
                }
            }
            else
            {
                uiButtonChangeOwner.SetText(LanguageManager.GetEntry("ui_newgame_menu_world_final_colonist_edit_buttonchengepetowner_title"));
                uiButtonChangeOwner.SetEnabled(false);
            }
        }
        else
        {
            uiButtonChangeOwner.SetText(LanguageManager.GetEntry("ui_newgame_menu_world_final_colonist_edit_buttonchengepetowner_title"));
            uiButtonChangeOwner.SetEnabled(false);
        }
    }

    public void ReInitTraits(Npc npc)
    {
        // The count is compared before it is stored, so hasChanged reflects the difference from
        // the previous refresh.
        Boolean hasChanged = !(this.lastCountTraits == npc.NpcAttributeController.NpcTraitInfos.Count);
        this.lastCountTraits = npc.NpcAttributeController.NpcTraitInfos.Count;

        // When the count changes, every pooled slot is hidden first, and the loop switches on only
        // the first N. Surplus slots left over from a creature with more traits stay hidden. When
        // the count is unchanged, slot visibility is left as it was.
        if (hasChanged)
        {
            foreach(UINpcTraitValuePanelScript ui in this.uiTraitSlots)
            {
                ui.gameObject.SetActive(false);
            }
        }

        for(int i=0; i < npc.NpcAttributeController.NpcTraitInfos.Count; i++)
        {
            // Indexes past the pool size clone a new slot under parentTraitSlots and pass it the
            // pool list. Slots are reused in order, so slot i always shows trait i.
            UINpcTraitValuePanelScript ui = (i < this.uiTraitSlots.Count) ? (uiTraitSlots[i]) : (UITools.CreateAndLinkPanelPrefab<UINpcTraitValuePanelScript>(this.prefabTraitSlot, this.parentTraitSlots, this.uiTraitSlots));

            if (hasChanged)
            {
                ui.gameObject.SetActive(true);
            }

            ui.ReInitInGame(this, npc.NpcAttributeController.NpcTraitInfos[i], i);
        }
    }

    public void ReInitExpectations(Npc npc)
    {
        Boolean hasChanged = !(this.lastCountExpectations == npc.NpcAttributeController.NpcExpectationInfos.Count);
        this.lastCountExpectations = npc.NpcAttributeController.NpcExpectationInfos.Count;

        if (hasChanged)
        {
            foreach (UINpcExpectationValuePanelScript ui in this.uiExpectationSlots)
            {
                ui.gameObject.SetActive(false);
            }
        }

        // Slots show the expectations in the order NpcExpectationManager sorts them, not in the
        // raw order on the Npc.
        List<NpcExpectationInfoContainer> npcExpectationInfoContainers = NpcExpectationManager.GetSortedNpcExpectationInfos(npc);

        // At least five slots are always filled, and the ones without data are blanked by
        // ReInitNull. For example, 3 expectations give 5 slots with slots 3 and 4 empty, while 7
        // expectations give 7 filled slots.
        int count = npcExpectationInfoContainers.Count < 5 ? 5 : npcExpectationInfoContainers.Count;
        for (int i = 0; i < count; i++)
        {
            UINpcExpectationValuePanelScript ui = (i < this.uiExpectationSlots.Count) ? (uiExpectationSlots[i]) : (UITools.CreateAndLinkPanelPrefab<UINpcExpectationValuePanelScript>(this.prefabExpectationSlot, this.parentExpectationSlots, this.uiExpectationSlots));

            if (hasChanged)
            {
                ui.gameObject.SetActive(true);
            }

            if (i < npcExpectationInfoContainers.Count)
            {
                ui.ReInit(this, npcExpectationInfoContainers[i], i);
            }
            else
            {
                ui.ReInitNull();
            }
        }

        // Update scrollview
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentExpectationSlots);
    }

    public void ReInitTrusts(Animal animal)
    {
        NpcTrustInfoContainer infoContainer = animal.AnimalStatusController.StatusTameController.NpcTrustInfoContainer;

        bool hasChanged = !(this.lastCountTrusts == infoContainer.NpcTrustInfos.Count);
        this.lastCountTrusts = infoContainer.NpcTrustInfos.Count;

        if (hasChanged)
        {
            foreach (UINpcTrustValuePanelScript ui in this.uiTrustSlots)
            {
                ui.gameObject.SetActive(false);
            }
        }


        // All thresholds are checked against the trust value toward the main owner ID, not toward
        // the pet's own owner. The value is shown with at most one decimal.
        float trustValue = animal.AnimalStatusController.StatusTameController.GetFullTrustValue(NTSettings.MAIN_OWNER_ID);
        // Once one tier's requirement is not met, this stays false for every later tier, so tiers
        // unlock only as an unbroken prefix. For example, with trust 25 and requirements 10, 20,
        // 30, 5, tiers 0 and 1 unlock, and tiers 2 and 3 stay locked even though tier 3 needs only
        // 5.
        bool doUnlockSkill = true;
        this.textValueTrustValue.text = trustValue.ToString("0.#");

        for (int i = 0; i < infoContainer.NpcTrustInfos.Count; i++)
        {
            UINpcTrustValuePanelScript ui = (i < uiTrustSlots.Count) ? (uiTrustSlots[i]) : (UITools.CreateAndLinkPanelPrefab<UINpcTrustValuePanelScript>(prefabTrustSlot, parentTrustSlots, uiTrustSlots));

            if (hasChanged)
            {
                ui.gameObject.SetActive(true);
            }

            if (trustValue < infoContainer.NpcTrustInfos[i].TrustValueRequired)
            {
                doUnlockSkill = false;
            }
            // In demo mode the third tier (index 2) is passed false for the flag that follows, and
            // every other tier gets true.
            bool showBannerAsReward = Settings.IS_DEMOMODE && i == 2;
            ui.ReInitInGame(this, infoContainer.NpcTrustInfos[i], trustValue, i, !showBannerAsReward, doUnlockSkill, true);
        }

        // Update Bar
        float animalActionPoints = animal.AnimalStatusController.StatusTameController.GetFullActionPoints(NTSettings.MAIN_OWNER_ID);
        float fillAmount01 = (animalActionPoints / 100.0f);

        imageAnimalActionPoints.fillAmount = fillAmount01;
        textAnimalActionPoints.text = animalActionPoints.ToString("0.#") + "/100";

        LayoutRebuilder.ForceRebuildLayoutImmediate(parentExpectationSlots);
    }

    public void ReInitAIFaction(Creature creature)
    {
        // Creatures that are neither Npcs nor pets hide both the faction title and the faction
        // button and stop here.
        if (creature is Npc == false && creature.LinkedCreatureStatusController.IsPet() == false)
        {
            textAIFactionTitle.enabled = false;
            uiButtonFaction.gameObject.SetActive(false);

            return;
        }

        // The faction is found in two steps: the creature's owner ID gives the AI player, and that
        // player's owner ID gives its faction controller. With no controller, only the button is
        // hidden, and the title keeps its current state.
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(creature.NTIdentity.OwnerID);
        AIFactionController aiFactionController = AIFactionManager.GetAIFactionControllerByAIPlayerID(aiPlayer.OwnerID);

        if (aiFactionController == null)
        {
            uiButtonFaction.gameObject.SetActive(false);
        }
        else
        {
            textAIFactionTitle.enabled = true;
            uiButtonFaction.gameObject.SetActive(true);

            UIFactionBannerPanel.ReInit(aiFactionController, NTSettings.MAIN_OWNER_ID);
        }
    }

    public void ReInitItemAnimalFeed(Creature creature)
    {
        // Feed widgets are shown only for pets. If the creature's item is not an ItemAnimal, the
        // method returns early and leaves the widgets as the last refresh set them.
        if (creature.LinkedCreatureStatusController.IsPet() == false)
        {
            textAIAnimalFeedTitle.enabled = false;
            textAIAnimalFeedCount.enabled = false;
            imageItemAnimalFeed.enabled = false;
            imageItemAnimalFeedBack.enabled = false;

            return;
        }

        ItemAnimal itemAnimal = (creature.ItemCreature as ItemAnimal);

        if(itemAnimal == null)
        {
            return;
        }

        textAIAnimalFeedTitle.enabled = true;
        textAIAnimalFeedCount.enabled = true;
        imageItemAnimalFeed.enabled = true;
        imageItemAnimalFeedBack.enabled = true;

        // Shows how many units the feeder consumes, and the sprite of the feed item looked up by
        // its ID in the item database.
        textAIAnimalFeedCount.text = itemAnimal.PSIAnimalFoodInfo.ConsumeUnitsFeeder.ToString();
        imageItemAnimalFeed.sprite = ItemDataBase.GetItemByID<ItemResource>(itemAnimal.PSIAnimalFoodInfo.ItemIDAnimalFeed).PSIItem.ItemSprite;
    }
    #endregion Init

    #region Data

    public void UpdateActionGEPanel()
    {
        CreatureJobController cjc = Creature.TryGetCreatureJobController(creature);

        // With no current job, the progress text is set to "-". When a job exists, only the
        // description is written, and the progress text keeps its previous value.
        if (cjc.CurrentJob == null)
        {
            textJobDiscription.text = LanguageManager.GetEntry("creature_doing_null");
            textProgressState.text = "-";
        }
        else
        {
            textJobDiscription.text = cjc.CurrentJob.GetDescriptionFromJob();
        }

        // On the server, a creature that has not finished server-side network init has its job
        // text replaced by this marker, even if a job was found above.
        if(NTSettings.IsServer() && creature.IsNTInitServer() == false)
        {
            textJobDiscription.text = "Is not NT_INIT...";
        }

        CreatureStatusController statusController = Creature.TryGetStatusControllerOfCreature(creature);

        // Animal Types
        if (creature is Animal)
        {
            Animal animal = (Animal)creature;
            // Herd and nest animals show their group size, group type and fight-back chance as a
            // percentage: 100 × the creature's default group attack-back chance × the difficulty
            // modifier. For example, a chance of 0.3 with a modifier of 1 gives "30%". Other
            // animals show "-" in all three fields. For Npcs these fields are not touched.
            if (animal.AIController is AIControllerAnimalHerd)
            {
                textGroupMembers.text = ((AIControllerAnimalHerd)animal.AIController).Creatures.Count.ToString();
                textGroupAttackChange.text = ( 100.0f * animal.ItemCreature.PSICreatureCombatInfo.PSICreatureAIHitInfo.ChanceHCDefaultAttackBackGroup * AIDifficultyManager.DIFF_MODIFIER_ANIMAL_FIGHTBACK_PROBABILITY).ToString("0.##") + "%";
                textGroupType.text = animal.AIController.GetTypeName(animal);
            }
            else if (animal.AIController is AIControllerAnimalNest)
            {
                textGroupMembers.text = ((AIControllerAnimalNest)animal.AIController).Creatures.Count.ToString();
                textGroupAttackChange.text = (100.0f * animal.ItemCreature.PSICreatureCombatInfo.PSICreatureAIHitInfo.ChanceHCDefaultAttackBackGroup * AIDifficultyManager.DIFF_MODIFIER_ANIMAL_FIGHTBACK_PROBABILITY).ToString("0.##") + "%";
                textGroupType.text = animal.AIController.GetTypeName(animal);
            }
            else
            {
                textGroupMembers.text = "-";
                textGroupAttackChange.text = "-";
                textGroupType.text = "-";
            }
        }

        CreatureCombatController combatController = Creature.TryGetCombatControllerOfCreature(creature);

        // The age value from the status controller at its current timestamp is formatted by
        // Tools.FormatAge and then shown with up to two decimals.
        textAge.text = Tools.FormatAge(statusController.StatusAgeController.GetAge(statusController.GetTimeStamp())).ToString("0.##");


        // The title and icon are reset each refresh, so an Animal never shows a relationship left
        // over from an earlier Npc. Npcs always get the title, and the icon is chosen by priority:
        // married first, then a love relationship, then a break-up wait timer that is still
        // running. If none applies, the icon stays hidden.
        textRelationShipTitle.enabled = false;
        imageReleationShip.enabled = false;
        if (creature is Npc)
        {
            textRelationShipTitle.enabled = true;

            Npc npc = creature as Npc;

            if (npc.NpcRelationShipController.NpcRelationShipPartnerController.IsMarried())
            {
                imageReleationShip.enabled = true;
                imageReleationShip.sprite = MainManager.Constants.SPRITE_SRMENU_RELATIONSHIP_MARRIAGE;
            }
            else if (npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
            {
                imageReleationShip.enabled = true;
                imageReleationShip.sprite = MainManager.Constants.SPRITE_SRMENU_RELATIONSHIP_PARTNER;
            }
            else if (!npc.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.IsFinished())
            {
                imageReleationShip.enabled = true;
                imageReleationShip.sprite = MainManager.Constants.SPRITE_SRMENU_RELATIONSHIP_BREAKUP;
            }
            else
            {
                // No relationship;
            }
        }

        // Builds a multi-line debug dump of timers and status values. The player-command timer is
        // added only for Npc job controllers, and the conversation and partner timers only when a
        // relationship controller exists.
        if (statusController != null)
        {
            
            string text = "Debug:\n";

            if(cjc is NpcJobController)
            {
                text += "IsPlayerCmd: " + ((NpcJobController)cjc).NTTimerExpirePlayerCommand.GetTimeLeftFloat() + "\n";
            }

            text += "ScheduleType: " + statusController.StatusScheduleController.GetHourTypeAtTimeStamp(NTTimeManager.NTTimeGame) + "\n";

            text += "SleepingController: " + statusController.StatusSleepController.AchievedValue.ToString("0.#") + " | " + statusController.StatusSleepController.FinalValue.ToString("0.#") + " | " + statusController.StatusSleepController.GetRightMappedValue01().ToString("0.##") + "%\n";
            text += "WantSleep: " + statusController.StatusWantController.IsWantSleep() + " | " + statusController.StatusWantController.ntTimerSleepOffset.GetTimeLeftFloat() + " | " + statusController.StatusWantController.ntTimerWakeUpOffset.GetTimeLeftFloat() + "\n";

            text += "FoodController: " + statusController.StatusFoodController.AchievedValue.ToString("0.#") + " | " + statusController.StatusFoodController.FinalValue.ToString("0.#") + " | " + statusController.StatusFoodController.GetRightMappedValue01().ToString("0.##") + "%\n";
            text += "WantFood: " + statusController.StatusWantController.IsWantFood() + "|" + statusController.StatusWantController.ntTimerFoodSearch.GetTimeLeftFloat() + "\n";

            text += "WantRest: " + statusController.StatusWantController.IsWantRest() + "|" + statusController.StatusWantController.ntTimerWantRest.GetTimeLeftFloat() + "\n";

            text += "Mood: " + statusController.StatusMoodController.CurrentValue + "|" + "\n";

            text += "Immobilized: " + statusController.StatusImmobilizedController.NTTimerCDImmobilizedByInjuriesActive.GetTimeLeftFloat() + " | " + statusController.StatusImmobilizedController.NTTimerCDImmobilizedByInjuriesWait.GetTimeLeftFloat() + "\n";
            text += "BreakDown: " + statusController.StatusMoodController.NTTimerExpireBreakDown.GetTimeLeftFloat() + " | " + statusController.StatusMoodController.NTTimerCDWait.GetTimeLeftFloat() + "\n";

            text += "CombateState: " + combatController.IsInCombatState + "\n";


            text += "NTPC: TimeS: " + statusController.NTProgressControllerMedicate.TimeStampStart + "\n";
            text += "NTPC: RequU: " + statusController.NTProgressControllerMedicate.RequiredUnits + "\n";
            text += "NTPC: WorkU: " + statusController.NTProgressControllerMedicate.CurrentWorkerUnits + "\n";
            text += "NTPC: ACHIU: " + statusController.NTProgressControllerMedicate.AchievedUnits + "\n";
            text += "NTPC: WorkC: " + statusController.NTProgressControllerMedicate.IsWorkerConnected + "\n";

            NpcRelationShipController npcRelationShipController = Creature.TryGetNpcRelationShipController(creature);

            if (npcRelationShipController != null)
            {
                text += "C: TalkSelf: " + npcRelationShipController.NpcRelationShipConversationController.NTTimerHasTalkedSelf.GetTimeLeftFloat() + "\n";
                text += "C: TalkSelfAgain: " + npcRelationShipController.NpcRelationShipConversationController.NTTimerHasTalkedSelfAgain.GetTimeLeftFloat() + "\n";
                text += "C: TalkWithOther: " + npcRelationShipController.NpcRelationShipConversationController.NTTimerHasTalkedWithOther.GetTimeLeftFloat() + "\n";
                text += "C: Fight: " + npcRelationShipController.NpcRelationShipConversationController.NTTimerFight.GetTimeLeftFloat() + "\n";

                text += "P: RS: " + npcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAsk.GetTimeLeftFloat() + "\n";
                text += "P: RSA:" + npcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipAskAgain.GetTimeLeftFloat() + "\n";
                text += "P: QU: " + npcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipQuit.GetTimeLeftFloat() + "\n";
                text += "P: QUA: " + npcRelationShipController.NpcRelationShipPartnerController.NTTimerPartnerShipQuitAgain.GetTimeLeftFloat() + "\n";
            }

            textDebug.text = text;
        }
    }

    #endregion Data

    #region User Interfaces

    // Traits

    public void ButtonActionTraitSlot(UINpcTraitValuePanelScript u)
    {
        this.UINpcTraitInfoPanelScript.ReInit(u.NpcTraitInfo.Description, u.NpcTraitInfo.EffectPoints, u.NpcTraitInfo);
    }
    /// <summary>
    /// Starts false and is set true only by ButtonActionTraitSlotPointerOut while the info panel is
    /// open, and nothing here clears it again. So hovering over a trait does nothing until a slot
    /// has been clicked open and the pointer has left it. After that, every hover shows the trait's
    /// info.
    /// </summary>
    Boolean inThisFrame = false;
    public void ButtonActionTraitSlotPointerIn(UINpcTraitValuePanelScript u)
    {
        if (inThisFrame)
        {
            this.UINpcTraitInfoPanelScript.ReInit(u.NpcTraitInfo.Description, u.NpcTraitInfo.EffectPoints, u.NpcTraitInfo);
        }
    }
    /// <summary>
    /// The flag is checked before SetNull, because SetNull presumably closes the panel and IsActive
    /// would then no longer show whether it had been open.
    /// </summary>
    public void ButtonActionTraitSlotPointerOut()
    {
        if (this.UINpcTraitInfoPanelScript.IsActive)
        {
            inThisFrame = true;
        }
        this.UINpcTraitInfoPanelScript.SetNull();
    }

    // Trust

    public void ButtonActionTrustSlot(UINpcTrustValuePanelScript u)
    {
        this.UINpcTrustInfoPanelScript.ReInit(u.NpcTrustInfo, u.Index);
    }
    /// <summary>
    /// Works like inThisFrame, but for trust slots: hovering shows trust info only after a trust
    /// panel has been opened by a click and then left.
    /// </summary>
    Boolean inThisFrameTrust = false;
    public void ButtonActionTrustSlotPointerIn(UINpcTrustValuePanelScript u)
    {
        if (inThisFrameTrust)
        {
            this.UINpcTrustInfoPanelScript.ReInit(u.NpcTrustInfo, u.Index);
        }
    }
    public void ButtonActionTrustSlotPointerOut()
    {
        if (this.UINpcTrustInfoPanelScript.IsActive)
        {
            inThisFrameTrust = true;
        }
        this.UINpcTrustInfoPanelScript.SetNull();
    }

    // Expectations

    public void ButtonActionExpectationSlot(UINpcExpectationValuePanelScript u)
    {
        this.UINpcExpectationInfoPanelScript.ReInit(u.NpcExpectationInfoContainer);
    }
    /// <summary>
    /// Unlike traits and trusts, expectation info opens on every hover, with no prior click needed.
    /// </summary>
    public void ButtonActionExpectationSlotPointerIn(UINpcExpectationValuePanelScript u)
    {
        this.UINpcExpectationInfoPanelScript.ReInit(u.NpcExpectationInfoContainer);
    }
    public void ButtonActionExpectationSlotPointerOut()
    {
        this.UINpcExpectationInfoPanelScript.SetNull();
    }

    // Faction

    public void ButtonActionFaction()
    {
        MainManager.UIManager.UITopMainPanelScript.OpenDiplomacyMenu(creature.NTIdentity.OwnerID, true);
    }

    // Change Owner

    public void ButtonActionChangeOwner()
    {
        MainManager.UIManager.UINpcSelectionPanelScript.ReInit(ActionLinkNpc, UIManager.POSITION_NPCMENU_NORMAL, UINpcSelectionPanelScript.TYPE.PET_OWNER, NTSettings.MAIN_OWNER_ID, creature);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
    }

    /// <summary>
    /// Passes the stored creature, cast to Animal, and the chosen Npc to AITameManager to link the
    /// new owner from the client side.
    /// </summary>
    private void ActionLinkNpc(Npc npc)
    {
        AITameManager.NTLinkOwnerClient(creature as Animal, npc);
    }

    #endregion User Interfaces
}
