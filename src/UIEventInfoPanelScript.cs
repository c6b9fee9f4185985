/*
 * Shows the details of one selected AI event: its title, countdown, description, an optional hint,
 * the answer option buttons and a list of detail lines whose content depends on the concrete event
 * subtype. ReInit is the entry point. It closes whatever was open, stores the event, builds the
 * option slots, fills the shared text through InitBase, and then hands off to one type-specific
 * handler through ReInitPanels. Option slots and list slots are pooled: existing instances are
 * hidden and reused, and new ones are created from prefabs only when no free instance is left.
 * Heights are derived in a fixed order: the option block height is summed first, and the scroll
 * view then gets what remains of SIZE_SCROLL_VIEW after the options and the hint. Outside code
 * keeps an open panel current through TryReInitFromAIController, TryReInitFromAIEvent and
 * UpdateInfoPanel.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel has no visibility flag of its own. Whether it is shown is always read from
/// uiShiftHider.IS_ACTIVE, so hiding the hider is enough to make every refresh method here a no-op.
/// </summary>
public class UIEventInfoPanelScript : MonoBehaviour
{

    /// <summary>
    /// Slides the panel in and out and reports whether it is shown. ReInit, the refresh methods and
    /// IsSelected all test its IS_ACTIVE flag.
    /// </summary>
    [SerializeField]
    public UIShiftHider uiShiftHider;

    /// <summary>
    /// The event currently bound to the panel, compared by reference in IsSelected,
    /// TryReInitFromAIEvent and CloseIfAIEventContainer. SetNull hides the panel but keeps this
    /// reference. Only CloseIfAIEventContainer clears it.
    /// </summary>
    public AIEvent AIEvent;

    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private TextMeshProUGUI textTime;

    /// <summary>
    /// Template for option buttons. Init deactivates it so the template itself never appears among
    /// the options.
    /// </summary>
    [SerializeField]
    private GameObject prefabOptionSlot;
    [SerializeField]
    private RectTransform parentOptionSlots;
    /// <summary>
    /// Container of the option buttons. CreateOptionSlots moves its anchored y by
    /// START_OPTION_PANEL plus the summed option height, so the block grows upward as options are
    /// added.
    /// </summary>
    [SerializeField]
    private RectTransform rectTrasformOptions;
    /// <summary>
    /// Its height is recomputed in ReBuildBase as whatever is left of SIZE_SCROLL_VIEW after the
    /// options and the hint.
    /// </summary>
    [SerializeField]
    private RectTransform rectTrasformScrollView;
    [SerializeField]
    private RectTransform rectTrasformContent;
    /// <summary>
    /// Background behind the description. ReBuildBase copies the measured height of
    /// rectTrasformInfoText0 onto it. Clear hides it and InitBase shows it again.
    /// </summary>
    [SerializeField]
    private RectTransform rectTrasformInfoText0Image;
    [SerializeField]
    private RectTransform rectTrasformInfoText0;
    [SerializeField]
    private TextMeshProUGUI textInfo0;

    /// <summary>
    /// Hint text. TryReInitHint disables it when there is no hint and sizes
    /// rectTransformTextHintContent to it when there is one.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textHint;
    /// <summary>
    /// Wrapper whose height is 0 without a hint and equal to the hint text height with one.
    /// ReBuildBase subtracts this height from the scroll view.
    /// </summary>
    [SerializeField]
    private RectTransform rectTransformTextHintContent;

    /// <summary>
    /// The three component panels below are hidden at the start of every InitBase. Only the type
    /// handlers that need one switch it back on.
    /// </summary>
    [SerializeField]
    private UIShowAttackComponent uiShowAttackComponent;
    [SerializeField]
    private UIShowFactionComponent uiShowFactionComponent;
    [SerializeField]
    private UIShowTargetComponent uiShowTargetkComponent;
    /// <summary>
    /// Parent of the pooled list lines. Clear hides it, so an event type whose handler never shows
    /// it ends up with no list at all.
    /// </summary>
    [SerializeField]
    private RectTransform rectTransformList0;
    [SerializeField]
    private GameObject prefabListComponent;

    /// <summary>
    /// Shown only when the event reports IsGoToLocationVisible. Its action is
    /// ButtonActionGoToLocation.
    /// </summary>
    [SerializeField]
    public UIMainSelectButtonPanelScript uiButtonGoToLocation;
    /// <summary>
    /// Back button paired with the go-to-location shift. It is hidden in the normal position and
    /// visible in the shifted one.
    /// </summary>
    [SerializeField]
    public UIMainSelectButtonPanelScript uiButtonGoToLocationBack;

    /// <summary>
    /// GOInfoPanel and the interaction panel are mutually exclusive. ReInit shows the interaction
    /// panel only for AIEventInteraction and the info panel for every other event.
    /// </summary>
    [SerializeField]
    public GameObject GOInfoPanel;
    [SerializeField]
    public UIEventInfoInteractionPanelScript UIEventInfoInteractionPanelScript;

    /// <summary>
    /// Base y offset of the option block. For example, two options with SIZEY 40 and a spacing of 4
    /// give optionPanelsLength 84 and an anchored y of 20 + 84 = 104.
    /// </summary>
    [SerializeField]
    public float START_OPTION_PANEL = 20f;
    /// <summary>
    /// Gap added between consecutive options, but not after the last one.
    /// </summary>
    [SerializeField]
    public float START_OPTION_PANELS_SPACE = 4;
    /// <summary>
    /// Total height shared by the scroll view, the option block and the hint. With options summing
    /// to 84 and a 30-high hint, the scroll view gets 458 − 84 − 30 = 344.
    /// </summary>
    [SerializeField]
    public float SIZE_SCROLL_VIEW = 458f;
    [SerializeField]
    public float SCROLL_VIEW_SPACE = 5;

    /// <summary>
    /// Pool of option buttons. Index i of this list always displays option i of the current event.
    /// Entries are reused across events and never removed.
    /// </summary>
    [SerializeField]
    private List<UIEventInfoOptionSlotPanelScript> uiOptionsSlots = new List<UIEventInfoOptionSlotPanelScript>();
    /// <summary>
    /// Pool of list lines. An inactive entry counts as free for GetUIListSlot0, and an active one
    /// counts as in use.
    /// </summary>
    [SerializeField]
    private List<UIEventInfoListSlotPanelScript> uiListSlots0 = new List<UIEventInfoListSlotPanelScript>();

    /// <summary>
    /// Written by CreateOptionSlots and read by ReBuildBase. For this reason CreateOptionSlots must
    /// run before InitBase on each ReInit.
    /// </summary>
    private float optionPanelsLength;
    private float scrollPanelsLength;

    /// <summary>
    /// Option count of the previous build. When the new count differs, every option slot is hidden
    /// first so that slots left over from a longer list do not stay visible.
    /// </summary>
    private int lastOptionCount;

    /// <summary>
    /// Hides the option template and then closes the panel through ButtonActionClose. That also
    /// plays the click sound and removes the exit-key registration.
    /// </summary>
    public void Init()
    {
        prefabOptionSlot.gameObject.SetActive(false);

        ButtonActionClose();
    }

    /// <summary>
    /// Closes the current panel, including the trade and quest panels, before a new event is shown.
    /// Unlike SetNullWithTryCloseDialog, it sends no action for interaction events.
    /// </summary>
    private void CloseEventMenusOnNew()
    {
        SetNull();
    }

    /// <summary>
    /// Rebuilds the whole panel for aiEvent. If the same event is clicked again while its panel is
    /// already open, the view jumps to the event's location instead of playing the popup sound.
    /// Events flagged IsNotOpeningOnClick only run their own action, and the panel stays closed.
    /// </summary>
    public void ReInit(AIEvent aiEvent, bool isFromClick)
    {
        // Must be read before CloseEventMenusOnNew, because SetNull deactivates the hider and
        // IS_ACTIVE would then always be false.
        bool wasActive = uiShiftHider.IS_ACTIVE;
        CloseEventMenusOnNew();

        // Kept only to detect a repeat click on the event that is already shown.
        AIEvent oldAIEvent = this.AIEvent;
        this.AIEvent = aiEvent;

        // The panel has already been hidden by CloseEventMenusOnNew. On this path AIEvent still
        // points at the new event while nothing is displayed.
        if (this.AIEvent.ItemAIEvent.IsNotOpeningOnClick)
        {
            this.AIEvent.OnNotOpenOnClickAction();
            return;
        }

        // Shows the panel at its normal x position of 0 and hides the back button, undoing any
        // earlier go-to-location shift.
        SetUIShiftPosNormal();

        GOInfoPanel.SetActive(!(this.AIEvent is AIEventInteraction));
        UIEventInfoInteractionPanelScript.gameObject.SetActive(this.AIEvent is AIEventInteraction);

        // Resets the title, hides the description block and the list, and lets each step below
        // switch on only what it needs.
        Clear();

        // Order matters. CreateOptionSlots sets optionPanelsLength, which InitBase uses through
        // ReBuildBase. ReInitPanels runs last so that end-event handlers can overwrite the title,
        // description and hint that InitBase wrote.
        CreateOptionSlots(this.AIEvent);
        InitBase(this.AIEvent);
        ReInitPanels();

        if (this.AIEvent is AIEventInteraction)
        {
            this.UIEventInfoInteractionPanelScript.ReInit((AIEventInteraction)aiEvent);
        }

        // Registers the panel with the exit-key manager so the exit key can close it. SetNull
        // removes the registration.
        UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.AIEVENT);

        // Example: the player clicks event A and the panel opens with the popup sound. Clicking A
        // again while it is open calls ButtonActionGoToLocation(true). Clicking A after closing
        // the panel, or clicking a different event B, plays the popup sound again.
        if (wasActive && isFromClick && oldAIEvent != null && oldAIEvent == this.AIEvent)
        { 
            ButtonActionGoToLocation(true);
        }
        else
        { 
            AudioKeys.Play("aui_ui_popup00");
        }
    }

    /// <summary>
    /// Dispatches to the handler for the event's runtime type. The checks are independent `if`
    /// statements rather than an else chain, so an event that passes several `is` tests runs every
    /// matching handler in the order written.
    /// </summary>
    private void ReInitPanels()
    {
        if (this.AIEvent is AIEventLightingStrike)
        {
            ReInitLightingStrike((AIEventLightingStrike)this.AIEvent);
        }

        if (this.AIEvent is AIEventColonistRequest)
        {
            ReInitColonistRequest((AIEventColonistRequest)this.AIEvent);
        }
        if (this.AIEvent is AIEventColonistBreakDown)
        {
            ReInitColonistBreakDown((AIEventColonistBreakDown)this.AIEvent);
        }
        if (this.AIEvent is AIEventNpcPlayerGroup)
        {
            ReInitNpcPlayerGroup((AIEventNpcPlayerGroup)this.AIEvent);
        }

        if (this.AIEvent is AIEventAnimalAttack)
        {
            ReInitAnimalHerdAttack((AIEventAnimalAttack)this.AIEvent);
        }
        if (this.AIEvent is AIEventAnimalAttackk)
        {
            ReInitAnimalAttack((AIEventAnimalAttackk)this.AIEvent);
        }
        if (this.AIEvent is AIEventAnimalGroup)
        {
            ReInitAnimalGroup((AIEventAnimalGroup)this.AIEvent);
        }
        if (this.AIEvent is AIEventAnimalCage)
        {
            ReInitAnimalCage((AIEventAnimalCage)this.AIEvent);
        }
        if (this.AIEvent is AIEventAnimalNest)
        {
            ReInitAnimalNest((AIEventAnimalNest)this.AIEvent);
        }
        if (this.AIEvent is AIEventAnimalDefend)
        {
            ReInitAnimalDefend((AIEventAnimalDefend)this.AIEvent);
        }

        if (this.AIEvent is AIEventEnemyAttackPrepare)
        {
            ReInitEnemyAttackPrepare((AIEventEnemyAttackPrepare)this.AIEvent);
        }
        if (this.AIEvent is AIEventEnemyAttack)
        {
            ReInitEnemyAttack((AIEventEnemyAttack)this.AIEvent);
        }

        if (this.AIEvent is AIEventQuest)
        {
            ReInitQuest((AIEventQuest)this.AIEvent);
        }

        // End events split on DemoState. A non-NULL demo state uses the demo texts indexed by
        // DemoState, and NULL uses the regular texts indexed by State. The two conditions are
        // complementary, so exactly one of the two handlers runs.
        if (this.AIEvent is AIEventEndEvent && ((AIEventEndEvent)this.AIEvent).DemoState != AIEndEventManager.DEMO_STATE.NULL)
        {
            ReInitDemoEndEvent((AIEventEndEvent)this.AIEvent);
        }
        if (this.AIEvent is AIEventEndEvent && ((AIEventEndEvent)this.AIEvent).DemoState == AIEndEventManager.DEMO_STATE.NULL)
        {
            ReInitEndEvent((AIEventEndEvent)this.AIEvent);
        }

        if (this.AIEvent is AIEventRelationShip)
        {
            ReInitRelationShip((AIEventRelationShip)this.AIEvent);
        }

        if (this.AIEvent is AIEventPrisoner)
        {
            ReInitPrisoner((AIEventPrisoner)this.AIEvent);
        }

        if (this.AIEvent is AIEventEnvironment)
        {
            ReInitEnvironment((AIEventEnvironment)this.AIEvent);
        }

        if (this.AIEvent is AIEventInteraction)
        {
            this.UIEventInfoInteractionPanelScript.ReInit((AIEventInteraction)this.AIEvent);
        }

    }

    /// <summary>
    /// Lets an AI controller refresh the attack lists when its NPCs change. Only a shown
    /// enemy-attack or attack-prepare event that belongs to exactly this controller is redrawn.
    /// Every other case returns without any change.
    /// </summary>
    public void TryReInitFromAIController(AIControllerBase aiController)
    {
        if (!uiShiftHider.IS_ACTIVE)
            return;

        if (this.AIEvent is AIEventEnemyAttackPrepare && ((AIEventEnemyAttackPrepare)this.AIEvent).AIController == aiController)
        {
            ReInitEnemyAttackPrepare((AIEventEnemyAttackPrepare)this.AIEvent);
        }
        if (this.AIEvent is AIEventEnemyAttack && ((AIEventEnemyAttack)this.AIEvent).AIController == aiController)
        {
            ReInitEnemyAttack((AIEventEnemyAttack)this.AIEvent);
        }
    }

    /// <summary>
    /// Re-runs only the type handlers for the shown event. The title, description, hint and option
    /// buttons keep the state written by the last ReInit.
    /// </summary>
    public void TryReInitFromAIEvent(AIEvent aiEvent)
    {
        if (!uiShiftHider.IS_ACTIVE || this.AIEvent != aiEvent)
            return;

        ReInitPanels();
    }

    /// <summary>
    /// Refreshes the countdown text while the panel is shown. For end events it also re-evaluates
    /// whether the first option button may be pressed.
    /// </summary>
    public void UpdateInfoPanel()
    {
        if (uiShiftHider.IS_ACTIVE && this.AIEvent != null)
        {
            textTime.text = this.AIEvent.TimeLeft();

            if (this.AIEvent is AIEventEndEvent)
            {
                UpdateEndEvent();
            }
        }
    }

    /// <summary>
    /// Resets the per-event display. The title is emptied, and the description block and the list
    /// are hidden until InitBase and the handlers switch them on again.
    /// </summary>
    private void Clear()
    {
        textTitle.text = string.Empty;
        rectTrasformInfoText0Image.gameObject.SetActive(false);
        rectTransformList0.gameObject.SetActive(false);
        scrollPanelsLength = 0;
    }

    /// <summary>
    /// Fills the parts common to all events and sizes the layout. The color type chooses one color
    /// for both the title and the highlighted words in the description. DEFAULT or a special event
    /// gives normal, RED gives red, and YELLOW gives yellow. Any other color type leaves the title
    /// color and the description text from the previous event.
    /// </summary>
    private void InitBase(AIEvent aiEvent)
    {
        uiShowAttackComponent.gameObject.SetActive(false);
        uiShowFactionComponent.gameObject.SetActive(false);
        uiShowTargetkComponent.gameObject.SetActive(false);

        if ((this.AIEvent.ItemAIEvent.ColorType == AIEventManager.COLORTYPE.DEFAULT || this.AIEvent.IsSpecialEvent()) )
        {
            textTitle.color = MainManager.Constants.COLOR_AIEVENTINFO_TEXT_TITLE_NORMAL;
            // ReplaceColors receives the same color as the title, so the colored spans in the
            // description match the title.
            textInfo0.text = LanguageManager.ReplaceColors(this.AIEvent.ItemAIEvent.Description, true, MainManager.Constants.COLOR_AIEVENTINFO_TEXT_TITLE_NORMAL);
        }   
        else if (this.AIEvent.ItemAIEvent.ColorType == AIEventManager.COLORTYPE.RED)
        {
            textTitle.color = MainManager.Constants.COLOR_AIEVENTINFO_TEXT_TITLE_RED;
            textInfo0.text = LanguageManager.ReplaceColors(this.AIEvent.ItemAIEvent.Description, true, MainManager.Constants.COLOR_AIEVENTINFO_TEXT_TITLE_RED);
        }
        else if (this.AIEvent.ItemAIEvent.ColorType == AIEventManager.COLORTYPE.YELLOW)
        {
            textTitle.color = MainManager.Constants.COLOR_AIEVENTINFO_TEXT_TITLE_YELLOW;
            textInfo0.text = LanguageManager.ReplaceColors(this.AIEvent.ItemAIEvent.Description, true, MainManager.Constants.COLOR_AIEVENTINFO_TEXT_TITLE_YELLOW);
        }



        // GetName and TimeLeft are read from the event on every call. UpdateInfoPanel later keeps
        // only the time text current.
        textTitle.text = this.AIEvent.GetName();
        textTime.text = this.AIEvent.TimeLeft();

        rectTrasformInfoText0Image.gameObject.SetActive(true);

        // The hint has to be sized before ReBuildBase, because ReBuildBase subtracts the hint
        // container's height from the scroll view.
        TryReInitHint(aiEvent.ItemAIEvent.Hint);

        ReBuildBase();

        uiButtonGoToLocation.gameObject.SetActive(aiEvent.IsGoToLocationVisible());
    }

    /// <summary>
    /// Empty or null hints collapse the hint container to height 0, so the scroll view gains that
    /// space. A non-empty hint is written and laid out, and the container then takes the text's
    /// measured height. For example, a two-line hint measuring 36 makes the container 36 high.
    /// </summary>
    private void TryReInitHint(string hint)
    {
        if (string.IsNullOrEmpty(hint))
        {
            textHint.enabled = false;
            rectTransformTextHintContent.sizeDelta = new Vector2(rectTransformTextHintContent.sizeDelta.x, 0);
        }
        else
        { 
            textHint.enabled = true;
            textHint.text = hint;
            // Forces the layout to run now, so that sizeDelta.y already reflects the new text when
            // it is read on the next line instead of only after the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(textHint.rectTransform);

            rectTransformTextHintContent.sizeDelta = new Vector2(rectTransformTextHintContent.sizeDelta.x, textHint.rectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// Fits the description background to its text, then gives the scroll view the height that
    /// remains. This must run after CreateOptionSlots and TryReInitHint, whose results it reads.
    /// </summary>
    private void ReBuildBase()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformInfoText0);
        // Copies the text's measured height onto the background. Only y is changed, and the width
        // stays as set in the layout.
        rectTrasformInfoText0Image.sizeDelta = new Vector2(rectTrasformInfoText0Image.sizeDelta.x, rectTrasformInfoText0.sizeDelta.y);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformInfoText0Image);
        // Example: SIZE_SCROLL_VIEW 458, option block 84 and hint 0 give a scroll view of 374.
        // Adding a 30-high hint shrinks it to 344.
        rectTrasformScrollView.sizeDelta = new Vector2(rectTrasformScrollView.sizeDelta.x, SIZE_SCROLL_VIEW - optionPanelsLength - rectTransformTextHintContent.sizeDelta.y);
    }

    /// <summary>
    /// Reinit all infos that contain informations about this AIEvent 
    /// (names, owner infos, akteur infos...)
    /// </summary>
    private void ReInitLightingStrike(AIEventLightingStrike aiEvent)
    {
        // GROUND strikes list the combined effect messages for the main owner. Any other type
        // lists one message per effect info, skipping infos whose OwnerID is not
        // NTSettings.MAIN_OWNER_ID.
        rectTransformList0.gameObject.SetActive(true);
        // Every handler hides all pooled lines first. GetUIListSlot0 then refills from the start
        // of the pool, and lines from the previous event cannot remain.
        SetAllInfoMsgPanelsAvtiveFalse();

        if (aiEvent.Type == AIEventLightingStrike.TYPE.GROUND)
        { 
            List<string> msgs = aiEvent.AIEventBCEffectInfos.CreateMsgsCombinedItem(NTSettings.MAIN_OWNER_ID);
            for(int i = 0; i < msgs.Count; i++)
            { 
                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, msgs[i]);
            }
        }
        else
        { 
            for(int i = 0; i < aiEvent.AIEventBCEffectInfos.Infos.Count; i++)
            { 
                if(aiEvent.AIEventBCEffectInfos.Infos[i].OwnerID != NTSettings.MAIN_OWNER_ID)
                {
                    continue;
                }

                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, AIEventEffectInfo.CreateMsg(aiEvent.AIEventBCEffectInfos.Infos[i]));
            }
        }

        // The list is rebuilt before the content that contains it, so that the content's size
        // already includes the new list height.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    /// <summary>
    /// Environment events show no list. Clear left the list hidden, and only the layouts are
    /// refreshed.
    /// </summary>
    private void ReInitEnvironment(AIEventEnvironment aiEvent)
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    /// <summary>
    /// Shows the faction component and lists the controller's NPCs and animals. For CAPTIVES_FLEE,
    /// only the controller's captives are listed and the animal section stays empty.
    /// </summary>
    private void ReInitColonistRequest(AIEventColonistRequest aiEvent)
    {
        rectTransformList0.gameObject.SetActive(true);
        SetAllInfoMsgPanelsAvtiveFalse();

        uiShowFactionComponent.gameObject.SetActive(true);
        uiShowFactionComponent.ReInit(aiEvent, aiEvent.AIController);

        List<Npc> npcs = aiEvent.AIController.Npcs;
        if(aiEvent.Type == AIEventColonistRequest.TYPE.CAPTIVES_FLEE)
        {
            npcs = aiEvent.AIController.GetNpcsCaptives();
        }

        for (int i = 0; i < npcs.Count; i++)
        {
            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            Npc npc = npcs[i];
            if (npc != null)
            {
                string npcName = npc.CreatureControlInfo.GetFullName();
                // NPCs with one of these trader or barter interaction types get the interaction
                // type message appended to their name through the DEF_VALUE_S pattern. Any other
                // interaction type shows the full name alone.
                if (npc.NpcInteractController.InteractType == CreatureInteractController.INTERACT_TYPE.WANDERER_BARTER || npc.NpcInteractController.InteractType == CreatureInteractController.INTERACT_TYPE.TRADER_WEAPONS || npc.NpcInteractController.InteractType == CreatureInteractController.INTERACT_TYPE.TRADER_FOOD || npc.NpcInteractController.InteractType == CreatureInteractController.INTERACT_TYPE.TRADER_MATERIALS || npc.NpcInteractController.InteractType == CreatureInteractController.INTERACT_TYPE.TRADER_SPECIAL || npc.NpcInteractController.InteractType == CreatureInteractController.INTERACT_TYPE.TRADER_SUSPICIOUS || npc.NpcInteractController.InteractType == CreatureInteractController.INTERACT_TYPE.TRADER_COLONISTS || npc.NpcInteractController.InteractType == CreatureInteractController.INTERACT_TYPE.TRADE_ITEM || npc.NpcInteractController.InteractType == CreatureInteractController.INTERACT_TYPE.TRADER_ANIMALS || npc.NpcInteractController.InteractType == CreatureInteractController.INTERACT_TYPE.TRADER_INSECTS)
                {
                    npcName += LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[] { CreatureInteractController.GetInteractTypeMsg(npc.NpcInteractController.InteractType) });
                }

                uiListSlot0.ReInit(null, npcName);
            }
            else
            {
                // A null entry still takes a list slot and shows Settings.UNKNOWN, so the line
                // count equals the number of entries.
                uiListSlot0.ReInit(null, npcs[i] == null ? Settings.UNKNOWN : npcs[i].CreatureControlInfo.GetFullName());
            }
        }
        

        List<Animal> animals = aiEvent.AIController.Animals;
        if (aiEvent.Type == AIEventColonistRequest.TYPE.CAPTIVES_FLEE)
        {
            // Replacing the list, rather than skipping the loop, makes the loop below run zero
            // times for fleeing captives.
            animals = new List<Animal>();
        }

        for (int i = 0; i < animals.Count; i++)
        {
            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            Animal animal = animals[i];
            if (animal != null)
            {
                // An animal line uses the first name, not the full name, followed by its species
                // title through the DEF_VALUE_S pattern.
                string animalName = animal.CreatureControlInfo.FirstName;
                animalName += LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[] { animal.ItemCreature.PSIItem.Title });
                uiListSlot0.ReInit(null, animalName);
            }
            else
            {
                uiListSlot0.ReInit(null, animals[i] == null ? Settings.UNKNOWN : animals[i].CreatureControlInfo.GetFullName());
            }
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    private void ReInitColonistBreakDown(AIEventColonistBreakDown aiEvent)
    {
        // A single line names the colonist, or shows Settings.UNKNOWN when the event has no NPC.
        rectTransformList0.gameObject.SetActive(true);
        SetAllInfoMsgPanelsAvtiveFalse();

        UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
        uiListSlot0.ReInit(null, aiEvent.Npc == null ? Settings.UNKNOWN : aiEvent.Npc.CreatureControlInfo.GetFullName());

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    private void ReInitNpcPlayerGroup(AIEventNpcPlayerGroup aiEvent)
    {
        // NpcsA entries use the victim message and NpcsB entries the hunter message. Each line is
        // colored by comparing the NPC's OwnerID with the main owner, and null entries show
        // Settings.UNKNOWN.
        rectTransformList0.gameObject.SetActive(true);
        SetAllInfoMsgPanelsAvtiveFalse();

        foreach (Npc npc in aiEvent.AIController.NpcsA)
        { 
            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            uiListSlot0.ReInit(null, npc == null ? Settings.UNKNOWN : AIFactionManager.ReplaceAndColorMsg("aievent_infopanel_playergroup_effect_victim", npc.CreatureControlInfo.GetFullName(), npc.NTIdentity.OwnerID, NTSettings.MAIN_OWNER_ID));

        }

        foreach (Npc npc in aiEvent.AIController.NpcsB)
        {
            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            uiListSlot0.ReInit(null, npc == null ? Settings.UNKNOWN : AIFactionManager.ReplaceAndColorMsg("aievent_infopanel_playergroup_effect_hunter", npc.CreatureControlInfo.GetFullName(), npc.NTIdentity.OwnerID, NTSettings.MAIN_OWNER_ID));

        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    /// <summary>
    /// Reinit all infos that contain informations about this AIEvent 
    /// (names, owner infos, akteur infos...)
    /// </summary>
    private void ReInitAnimalHerdAttack(AIEventAnimalAttack aiEvent)
    {
        // Lists the attacking creatures grouped by species with a count per species. The creatures
        // come from the herd, carrion or group controller depending on Type, and any other type
        // yields an empty list.
        rectTransformList0.gameObject.SetActive(true);
        SetAllInfoMsgPanelsAvtiveFalse();

        // typeSums and typeSumsSorted are static and shared, so every tally has to clear them
        // first. Otherwise counts from the previous event would carry over.
        typeSums.Clear();
        typeSumsSorted.Clear();

        // ANIMAL_HERD and ANIMAL_HERD_PREDATOR read the same herd controller and are tallied in
        // the same way.
        if (aiEvent.Type == AIEventAnimalAttack.TYPE.ANIMAL_HERD)
        {
            foreach (Creature creature in aiEvent.GetAIControllerAnimalHerd().Creatures)
            {
                if (typeSums.ContainsKey(creature.ItemCreature))
                {
                    TypeSum sum = typeSums[creature.ItemCreature];
                    // TypeSum is a struct, so the value read from the dictionary is a copy. The
                    // incremented copy must be written back on the next line, or the stored count
                    // would stay unchanged.
                    sum.Count++;
                    typeSums[creature.ItemCreature] = sum;
                }
                else
                {
                    typeSums.Add(creature.ItemCreature, new TypeSum() { ReferencedObject = creature.ItemCreature, Count = 1 });
                }
            }
        }
        else if (aiEvent.Type == AIEventAnimalAttack.TYPE.ANIMAL_HERD_PREDATOR)
        {
            foreach (Creature creature in aiEvent.GetAIControllerAnimalHerd().Creatures)
            {
                if (typeSums.ContainsKey(creature.ItemCreature))
                {
                    TypeSum sum = typeSums[creature.ItemCreature];
                    sum.Count++;
                    typeSums[creature.ItemCreature] = sum;
                }
                else
                {
                    typeSums.Add(creature.ItemCreature, new TypeSum() { ReferencedObject = creature.ItemCreature, Count = 1 });
                }
            }
        }
        else if (aiEvent.Type == AIEventAnimalAttack.TYPE.ANIMAL_CARRION)
        {
            foreach (Creature creature in aiEvent.GetAIControllerAnimalCarrion().Creatures)
            {
                if (typeSums.ContainsKey(creature.ItemCreature))
                {
                    TypeSum sum = typeSums[creature.ItemCreature];
                    sum.Count++;
                    typeSums[creature.ItemCreature] = sum;
                }
                else
                {
                    typeSums.Add(creature.ItemCreature, new TypeSum() { ReferencedObject = creature.ItemCreature, Count = 1 });
                }
            }
        }
        else if (aiEvent.Type == AIEventAnimalAttack.TYPE.ANIMAL_GROUP)
        {
            foreach (Creature creature in aiEvent.GetAIControllerAnimalGroup().Creatures)
            {
                if (typeSums.ContainsKey(creature.ItemCreature))
                {
                    TypeSum sum = typeSums[creature.ItemCreature];
                    sum.Count++;
                    typeSums[creature.ItemCreature] = sum;
                }
                else
                {
                    typeSums.Add(creature.ItemCreature, new TypeSum() { ReferencedObject = creature.ItemCreature, Count = 1 });
                }
            }
        }

        // Dictionary enumeration order is not a sort order, so the sums are copied into a list and
        // sorted by species ID below.
        foreach(KeyValuePair<object, TypeSum> val in typeSums)
        {
            typeSumsSorted.Add(val.Value);
        }

        // Ascending PSIItem.ID gives a fixed line order. Example: three creatures of ID 7 and two
        // of ID 3 give two lines, first ID 3 with count 2 and then ID 7 with count 3.
        typeSumsSorted.Sort((TypeSum x, TypeSum y) => ((ItemCreature)x.ReferencedObject).PSIItem.ID.CompareTo(((ItemCreature)y.ReferencedObject).PSIItem.ID));

        foreach (TypeSum sum in typeSumsSorted)
        {
            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            // Each line is the species title followed by the count, inserted through the
            // DEF_TIMES_X_S pattern.
            uiListSlot0.ReInit(null, ((ItemCreature)sum.ReferencedObject).PSIItem.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { sum.Count.ToString() }));
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }
    private void ReInitAnimalCage(AIEventAnimalCage aiEvent)
    {
        // A cage always holds exactly one animal, so the list has one line with count 1.
        // aiEvent.Animal must not be null.
        rectTransformList0.gameObject.SetActive(true);
        SetAllInfoMsgPanelsAvtiveFalse();

        typeSums.Clear();
        typeSumsSorted.Clear();

        // The dictionary was just cleared, so this Add cannot meet an existing key.
        typeSums.Add(aiEvent.Animal.ItemCreature, new TypeSum() { ReferencedObject = aiEvent.Animal.ItemCreature, Count = 1 });

        foreach (KeyValuePair<object, TypeSum> val in typeSums)
        {
            typeSumsSorted.Add(val.Value);
        }

        typeSumsSorted.Sort((TypeSum x, TypeSum y) => ((ItemCreature)x.ReferencedObject).PSIItem.ID.CompareTo(((ItemCreature)y.ReferencedObject).PSIItem.ID));

        foreach (TypeSum sum in typeSumsSorted)
        {
            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            uiListSlot0.ReInit(null, ((ItemCreature)sum.ReferencedObject).PSIItem.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { sum.Count.ToString() }));
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    private void ReInitAnimalGroup(AIEventAnimalGroup aiEvent)
    {
        // Tallies every creature of the group controller by species, using the same counting and
        // ID ordering as the herd attack.
        rectTransformList0.gameObject.SetActive(true);
        SetAllInfoMsgPanelsAvtiveFalse();

        typeSums.Clear();
        typeSumsSorted.Clear();

        foreach (Creature creature in aiEvent.GetAIControllerAnimalGroup().Creatures)
        {
            if (typeSums.ContainsKey(creature.ItemCreature))
            {
                TypeSum sum = typeSums[creature.ItemCreature];
                sum.Count++;
                typeSums[creature.ItemCreature] = sum;
            }
            else
            {
                typeSums.Add(creature.ItemCreature, new TypeSum() { ReferencedObject = creature.ItemCreature, Count = 1 });
            }
        }

        foreach (KeyValuePair<object, TypeSum> val in typeSums)
        {
            typeSumsSorted.Add(val.Value);
        }

        typeSumsSorted.Sort((TypeSum x, TypeSum y) => ((ItemCreature)x.ReferencedObject).PSIItem.ID.CompareTo(((ItemCreature)y.ReferencedObject).PSIItem.ID));

        foreach (TypeSum sum in typeSumsSorted)
        {
            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            uiListSlot0.ReInit(null, ((ItemCreature)sum.ReferencedObject).PSIItem.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { sum.Count.ToString() }));
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    /// <summary>
    /// Reinit all infos that contain informations about this AIEvent 
    /// (names, owner infos, akteur infos...)
    /// </summary>
    private void ReInitAnimalAttack(AIEventAnimalAttackk aiEvent)
    {
        // Shows the target component for this attack, then tallies the controller's creatures by
        // species.
        rectTransformList0.gameObject.SetActive(true);
        SetAllInfoMsgPanelsAvtiveFalse();

        uiShowTargetkComponent.gameObject.SetActive(true);
        uiShowTargetkComponent.ReInit(aiEvent, aiEvent.AIController);

        typeSums.Clear();
        typeSumsSorted.Clear();

        foreach (Creature creature in aiEvent.AIController.Creatures)
        {
            if (typeSums.ContainsKey(creature.ItemCreature))
            {
                TypeSum sum = typeSums[creature.ItemCreature];
                sum.Count++;
                typeSums[creature.ItemCreature] = sum;
            }
            else
            {
                typeSums.Add(creature.ItemCreature, new TypeSum() { ReferencedObject = creature.ItemCreature, Count = 1 });
            }
        }

        foreach (KeyValuePair<object, TypeSum> val in typeSums)
        {
            typeSumsSorted.Add(val.Value);
        }

        typeSumsSorted.Sort((TypeSum x, TypeSum y) => ((ItemCreature)x.ReferencedObject).PSIItem.ID.CompareTo(((ItemCreature)y.ReferencedObject).PSIItem.ID));

        foreach (TypeSum sum in typeSumsSorted)
        {
            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            uiListSlot0.ReInit(null, ((ItemCreature)sum.ReferencedObject).PSIItem.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { sum.Count.ToString() }));
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    /// <summary>
    /// NEST and ATTACK_FINAL count every creature of the nest. ATTACK and DEFEND count only
    /// creatures whose job state matches the event type.
    /// </summary>
    private void ReInitAnimalNest(AIEventAnimalNest aiEvent)
    {
        rectTransformList0.gameObject.SetActive(true);
        SetAllInfoMsgPanelsAvtiveFalse();

        // Each branch clears the shared tallies itself. A Type outside the four handled values
        // therefore leaves the list shown but empty.
        if (aiEvent.Type == AIEventAnimalNest.TYPE.NEST)
        {
            typeSums.Clear();
            typeSumsSorted.Clear();

            foreach (Creature creature in aiEvent.AIController.Creatures)
            {
                if (typeSums.ContainsKey(creature.ItemCreature))
                {
                    TypeSum sum = typeSums[creature.ItemCreature];
                    sum.Count++;
                    typeSums[creature.ItemCreature] = sum;
                }
                else
                {
                    typeSums.Add(creature.ItemCreature, new TypeSum() { ReferencedObject = creature.ItemCreature, Count = 1 });
                }
            }

            foreach (KeyValuePair<object, TypeSum> val in typeSums)
            {
                typeSumsSorted.Add(val.Value);
            }

            typeSumsSorted.Sort((TypeSum x, TypeSum y) => ((ItemCreature)x.ReferencedObject).PSIItem.ID.CompareTo(((ItemCreature)y.ReferencedObject).PSIItem.ID));

            foreach (TypeSum sum in typeSumsSorted)
            {
                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, ((ItemCreature)sum.ReferencedObject).PSIItem.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { sum.Count.ToString() }));
            }
        }
        else if (aiEvent.Type == AIEventAnimalNest.TYPE.ATTACK)
        {
            typeSums.Clear();
            typeSumsSorted.Clear();

            foreach (Creature creature in aiEvent.AIController.Creatures)
            {
                // Asks the controller's state controller for this creature's job state and skips
                // any creature not currently in ATTACK.
                if (aiEvent.AIController.AICCreatureStateController.GetState<AIControllerAnimalNest.JOB_STATE>(creature) != AIControllerAnimalNest.JOB_STATE.ATTACK) continue;
                if (typeSums.ContainsKey(creature.ItemCreature))
                {
                    TypeSum sum = typeSums[creature.ItemCreature];
                    sum.Count++;
                    typeSums[creature.ItemCreature] = sum;
                }
                else
                {
                    typeSums.Add(creature.ItemCreature, new TypeSum() { ReferencedObject = creature.ItemCreature, Count = 1 });
                }
            }

            foreach (KeyValuePair<object, TypeSum> val in typeSums)
            {
                typeSumsSorted.Add(val.Value);
            }

            typeSumsSorted.Sort((TypeSum x, TypeSum y) => ((ItemCreature)x.ReferencedObject).PSIItem.ID.CompareTo(((ItemCreature)y.ReferencedObject).PSIItem.ID));

            foreach (TypeSum sum in typeSumsSorted)
            {
                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, ((ItemCreature)sum.ReferencedObject).PSIItem.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { sum.Count.ToString() }));
            }
        }
        else if (aiEvent.Type == AIEventAnimalNest.TYPE.DEFEND)
        {
            typeSums.Clear();
            typeSumsSorted.Clear();

            foreach (Creature creature in aiEvent.AIController.Creatures)
            {
                // Same filter as the ATTACK branch, but only creatures in the DEFEND job state are
                // kept.
                if (aiEvent.AIController.AICCreatureStateController.GetState<AIControllerAnimalNest.JOB_STATE>(creature) != AIControllerAnimalNest.JOB_STATE.DEFEND) continue;
                if (typeSums.ContainsKey(creature.ItemCreature))
                {
                    TypeSum sum = typeSums[creature.ItemCreature];
                    sum.Count++;
                    typeSums[creature.ItemCreature] = sum;
                }
                else
                {
                    typeSums.Add(creature.ItemCreature, new TypeSum() { ReferencedObject = creature.ItemCreature, Count = 1 });
                }
            }

            foreach (KeyValuePair<object, TypeSum> val in typeSums)
            {
                typeSumsSorted.Add(val.Value);
            }

            typeSumsSorted.Sort((TypeSum x, TypeSum y) => ((ItemCreature)x.ReferencedObject).PSIItem.ID.CompareTo(((ItemCreature)y.ReferencedObject).PSIItem.ID));

            foreach (TypeSum sum in typeSumsSorted)
            {
                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, ((ItemCreature)sum.ReferencedObject).PSIItem.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { sum.Count.ToString() }));
            }
        }
        else if (aiEvent.Type == AIEventAnimalNest.TYPE.ATTACK_FINAL)
        {
            typeSums.Clear();
            typeSumsSorted.Clear();

            foreach (Creature creature in aiEvent.AIController.Creatures)
            {
                if (typeSums.ContainsKey(creature.ItemCreature))
                {
                    TypeSum sum = typeSums[creature.ItemCreature];
                    sum.Count++;
                    typeSums[creature.ItemCreature] = sum;
                }
                else
                {
                    typeSums.Add(creature.ItemCreature, new TypeSum() { ReferencedObject = creature.ItemCreature, Count = 1 });
                }
            }

            foreach (KeyValuePair<object, TypeSum> val in typeSums)
            {
                typeSumsSorted.Add(val.Value);
            }

            typeSumsSorted.Sort((TypeSum x, TypeSum y) => ((ItemCreature)x.ReferencedObject).PSIItem.ID.CompareTo(((ItemCreature)y.ReferencedObject).PSIItem.ID));

            foreach (TypeSum sum in typeSumsSorted)
            {
                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, ((ItemCreature)sum.ReferencedObject).PSIItem.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { sum.Count.ToString() }));
            }
        }

        

        // Runs for every nest type, including one that produced no lines.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    private void ReInitAnimalDefend(AIEventAnimalDefend aiEvent)
    {
        rectTransformList0.gameObject.SetActive(true);
        SetAllInfoMsgPanelsAvtiveFalse();

        typeSums.Clear();
        typeSumsSorted.Clear();

        // The target component is shown only for DEFEND and ATTACK, each with its own title. Any
        // other type shows only the creature tally.
        if (aiEvent.Type == AIEventAnimalDefend.TYPE.DEFEND)
        {
            uiShowTargetkComponent.gameObject.SetActive(true);
            uiShowTargetkComponent.ReInit(aiEvent, aiEvent.AIController);
            uiShowTargetkComponent.UpdateTitle(LanguageManager.GetEntry("ui_ingame_event_info_attackinfo_trigger_title"));
        }
        else if (aiEvent.Type == AIEventAnimalDefend.TYPE.ATTACK)
        {
            uiShowTargetkComponent.gameObject.SetActive(true);
            uiShowTargetkComponent.ReInit(aiEvent, aiEvent.AIController);
            uiShowTargetkComponent.UpdateTitle(LanguageManager.GetEntry("ui_ingame_event_info_attackinfo_target_title"));
        }

        // The tally covers every creature of the controller, whatever the Type. Only the target
        // component depends on the type.
        foreach (Creature creature in aiEvent.AIController.Creatures)
        {
            if (typeSums.ContainsKey(creature.ItemCreature))
            {
                TypeSum sum = typeSums[creature.ItemCreature];
                sum.Count++;
                typeSums[creature.ItemCreature] = sum;
            }
            else
            {
                typeSums.Add(creature.ItemCreature, new TypeSum() { ReferencedObject = creature.ItemCreature, Count = 1 });
            }
        }

        foreach (KeyValuePair<object, TypeSum> val in typeSums)
        {
            typeSumsSorted.Add(val.Value);
        }

        typeSumsSorted.Sort((TypeSum x, TypeSum y) => ((ItemCreature)x.ReferencedObject).PSIItem.ID.CompareTo(((ItemCreature)y.ReferencedObject).PSIItem.ID));

        foreach (TypeSum sum in typeSumsSorted)
        {
            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            uiListSlot0.ReInit(null, ((ItemCreature)sum.ReferencedObject).PSIItem.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { sum.Count.ToString() }));
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    /// <summary>
    /// Reinit all infos that contain informations about this AIEvent 
    /// (names, owner infos, akteur infos...)
    /// </summary>
    private void ReInitEnemyAttackPrepare(AIEventEnemyAttackPrepare aiEvent)
    {
        // Shows the attack component with the event's second description, then lists each attacker
        // with its weapons.
        uiShowAttackComponent.gameObject.SetActive(true);
        uiShowAttackComponent.ReInit(aiEvent, aiEvent.AIController, aiEvent.ItemAIEvent.Description2);

        rectTransformList0.gameObject.SetActive(true);
        SetAllInfoMsgPanelsAvtiveFalse();

        foreach (Npc npc in aiEvent.AIController.Npcs)
        {
            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            string value = Settings.UNKNOWN;
            if (npc != null)
            {
                value = npc.CreatureControlInfo.GetFullName();
                // The suffix depends on the NPC's gear. With both a weapon and a block item, both
                // names go into DEF_VALUE2_S. With only a weapon, its name goes into DEF_VALUE_S.
                // With no weapon the full name is shown alone, even when a block item is set.
                if (!npc.NpcItemUseController.ItemUnitWeapon.IsNull() && !npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull())
                {
                    value += LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE2_S, new string[] { 
                        npc.NpcItemUseController.ItemUnitWeapon.GetName(),
                        npc.NpcItemUseController.ItemUnitWeaponBlock.GetName() });
                }
                else if (!npc.NpcItemUseController.ItemUnitWeapon.IsNull())
                {
                    value += LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[] {
                        npc.NpcItemUseController.ItemUnitWeapon.GetName() });
                }
            }

            // A null NPC shows Settings.UNKNOWN. Otherwise value holds the name plus any weapon
            // suffix built above.
            uiListSlot0.ReInit(null, npc == null ? Settings.UNKNOWN : value);
        }


        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    private void ReInitEnemyAttack(AIEventEnemyAttack aiEvent)
    {
        // Builds the same attack component and weapon-annotated attacker list as
        // ReInitEnemyAttackPrepare, for an attack already in progress.
        uiShowAttackComponent.gameObject.SetActive(true);
        uiShowAttackComponent.ReInit(aiEvent, aiEvent.AIController, aiEvent.ItemAIEvent.Description2);

        rectTransformList0.gameObject.SetActive(true);
        SetAllInfoMsgPanelsAvtiveFalse();

        foreach (Npc npc in aiEvent.AIController.Npcs)
        {
            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();

            string value = Settings.UNKNOWN;
            if (npc != null)
            {
                value = npc.CreatureControlInfo.GetFullName();
                if (!npc.NpcItemUseController.ItemUnitWeapon.IsNull() && !npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull())
                {
                    value += LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE2_S, new string[] {
                        npc.NpcItemUseController.ItemUnitWeapon.GetName(),
                        npc.NpcItemUseController.ItemUnitWeaponBlock.GetName() });
                }
                else if (!npc.NpcItemUseController.ItemUnitWeapon.IsNull())
                {
                    value += LanguageManager.GetEntryAndReplaceValues(PCT.DEF_VALUE_S, new string[] {
                        npc.NpcItemUseController.ItemUnitWeapon.GetName() });
                }
            }

            uiListSlot0.ReInit(null, npc == null ? Settings.UNKNOWN : value);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    private void ReInitQuest(AIEventQuest aiEvent)
    {
        // Only the nest-attack quest type fills the panel: a target component titled with the
        // trigger title, and a species tally of the controller's creatures. Every other quest type
        // leaves the list hidden, as Clear set it.
        if (aiEvent.Type == AIEventQuest.TYPE.QUEST_ITEM_NEST_ATTACK)
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            typeSums.Clear();
            typeSumsSorted.Clear();

            uiShowTargetkComponent.gameObject.SetActive(true);
            uiShowTargetkComponent.ReInit(aiEvent, aiEvent.AIController);
            uiShowTargetkComponent.UpdateTitle(LanguageManager.GetEntry("ui_ingame_event_info_attackinfo_trigger_title"));

            foreach (Creature creature in aiEvent.AIController.Creatures)
            {
                if (typeSums.ContainsKey(creature.ItemCreature))
                {
                    TypeSum sum = typeSums[creature.ItemCreature];
                    sum.Count++;
                    typeSums[creature.ItemCreature] = sum;
                }
                else
                {
                    typeSums.Add(creature.ItemCreature, new TypeSum() { ReferencedObject = creature.ItemCreature, Count = 1 });
                }
            }

            foreach (KeyValuePair<object, TypeSum> val in typeSums)
            {
                typeSumsSorted.Add(val.Value);
            }

            typeSumsSorted.Sort((TypeSum x, TypeSum y) => ((ItemCreature)x.ReferencedObject).PSIItem.ID.CompareTo(((ItemCreature)y.ReferencedObject).PSIItem.ID));

            foreach (TypeSum sum in typeSumsSorted)
            {
                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, ((ItemCreature)sum.ReferencedObject).PSIItem.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { sum.Count.ToString() }));
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
        }
    }

    /// <summary>
    /// Reinit all infos that contain informations about this AIEvent 
    /// (names, owner infos, akteur infos...)
    /// </summary>
    private void ReInitRelationShip(AIEventRelationShip aiEvent)
    {
        // Only these four relationship types list anything. Each NPC line is colored by comparing
        // its owner with the main owner. Imprisoned NPCs use the message key with the prisoner
        // addition. Entries of GetNpcs are dereferenced directly, so they must be non-null.
        if (aiEvent.Type == AIEventRelationShip.TYPE.PARTNER || aiEvent.Type == AIEventRelationShip.TYPE.FIGHT || aiEvent.Type == AIEventRelationShip.TYPE.MARRIAGE || aiEvent.Type == AIEventRelationShip.TYPE.BREAKUP)
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            // enableColorMsg is set to true here, so the colored branch is the one that runs.
            bool enableColorMsg = true;

            List<Npc> npcs = aiEvent.GetNpcs();
            if (enableColorMsg)
            {
                foreach (Npc npc in npcs)
                {
                    UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                    if (npc.NpcPrisonerController.IsNpcImprisoned())
                    {
                        uiListSlot0.ReInit(null, AIFactionManager.ReplaceAndColorMsgPlusImprisoned("aievent_airelationship_breakup_effect_default_plus_prisoner", npc.CreatureControlInfo.GetFullName(), npc.NTIdentity.OwnerID, NTSettings.MAIN_OWNER_ID));

                    }
                    else
                    {
                        uiListSlot0.ReInit(null, AIFactionManager.ReplaceAndColorMsg("aievent_airelationship_breakup_effect_default", npc.CreatureControlInfo.GetFullName(), npc.NTIdentity.OwnerID, NTSettings.MAIN_OWNER_ID));

                    }
                }
            }
            else
            {
                foreach (Npc npc in npcs)
                {
                    UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                    uiListSlot0.ReInit(null, npc.CreatureControlInfo.GetFullName());
                }
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
        }
    }

    private void ReInitPrisoner(AIEventPrisoner aiEvent)
    {
        // Each prisoner type shows one line with the prisoner's name, except FIGHT_INMATES, which
        // lists both teams. aiEvent.Npc is dereferenced directly on every single-name branch.
        if (aiEvent.Type == AIEventPrisoner.TYPE.PRISONER_JOINED)
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            uiListSlot0.ReInit(null, aiEvent.Npc.CreatureControlInfo.GetFullName());

            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
        }
        else if (aiEvent.Type == AIEventPrisoner.TYPE.PRISONER_BREAKWILL)
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            uiListSlot0.ReInit(null, aiEvent.Npc.CreatureControlInfo.GetFullName());

            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
        }
        else if (aiEvent.Type == AIEventPrisoner.TYPE.FIGHT_INMATES)
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            // Without a prison event the list is still shown, but it stays empty.
            if (aiEvent.AIPrisonEvent != null)
            {
                // Team 0 and team 1 use different message keys, so the two sides are told apart.
                // Null entries show Settings.UNKNOWN.
                foreach (Npc npc in aiEvent.AIPrisonEvent.NpcsInvolvedTeam0)
                {
                    UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                    uiListSlot0.ReInit(null, npc == null ? Settings.UNKNOWN : AIFactionManager.ReplaceAndColorMsg("aievent_infopanel_prisoner_fight_inmates_effect_team0", npc.CreatureControlInfo.GetFullName(), npc.NTIdentity.OwnerID, NTSettings.MAIN_OWNER_ID));

                }
                foreach (Npc npc in aiEvent.AIPrisonEvent.NpcsInvolvedTeam1)
                {
                    UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                    uiListSlot0.ReInit(null, npc == null ? Settings.UNKNOWN : AIFactionManager.ReplaceAndColorMsg("aievent_infopanel_prisoner_fight_inmates_effect_team1", npc.CreatureControlInfo.GetFullName(), npc.NTIdentity.OwnerID, NTSettings.MAIN_OWNER_ID));

                }
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
        }
        else if (aiEvent.Type == AIEventPrisoner.TYPE.BREAKOUT)
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            uiListSlot0.ReInit(null, aiEvent.Npc.CreatureControlInfo.GetFullName());

            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        }
        else if (aiEvent.Type == AIEventPrisoner.TYPE.RUNAWAY)
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            uiListSlot0.ReInit(null, aiEvent.Npc.CreatureControlInfo.GetFullName());

            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        }
        else if (aiEvent.Type == AIEventPrisoner.TYPE.WEAPONFOUND)
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
            uiListSlot0.ReInit(null, aiEvent.Npc.CreatureControlInfo.GetFullName());

            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        }
    }

    /// <summary>
    /// Replaces the base texts with the demo entry for the current DemoState. Example: a DemoState
    /// with integer value 2 gives index 1, so the second sprite, title, description, hint and list
    /// of AIEventEndEventInfo are used. Every one of these arrays must have at least index + 1
    /// entries.
    /// </summary>
    private void ReInitDemoEndEvent(AIEventEndEvent aiEvent)
    {
        int index = (int)aiEvent.DemoState - 1;
        // A DemoState that casts to 0 gives index −1, and the method returns with InitBase's texts
        // left in place.
        if (index < 0)
            return;

        Sprite sprite = aiEvent.ItemAIEvent.AIEventEndEventInfo.Sprites[index];
        string title = aiEvent.ItemAIEvent.AIEventEndEventInfo.Titles[index];
        string desc = aiEvent.ItemAIEvent.AIEventEndEventInfo.Descriptions[index];
        string hint = aiEvent.ItemAIEvent.AIEventEndEventInfo.Hints[index];
        string listText = aiEvent.ItemAIEvent.AIEventEndEventInfo.Lists[index];

        textTitle.text = title;
        textInfo0.text = desc;

        // Re-runs the hint sizing and ReBuildBase, because the replaced description and hint
        // change the heights that InitBase measured.
        TryReInitHint(hint);
        ReBuildBase();

        // The list text holds one line per newline. Example: "a\nb" gives two list lines, "a" and
        // "b". An empty text leaves the list hidden.
        if (!string.IsNullOrEmpty(listText))
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            string[] msgArray = new string[0];
            if (!string.IsNullOrEmpty(listText))
            {
                msgArray = listText.Split('\n');
            }
            List<string> res = new List<string>(msgArray);

            foreach (string s in res)
            {
                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, s);
            }
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);
    }

    /// <summary>
    /// Keeps the first option button in step with the space program's readiness. During the three
    /// START_TEST states it is enabled only while the test phase is valid. During CHOOSE_CREW it is
    /// enabled only while a launch is valid. Any other state, or no program for the event's owner,
    /// leaves the button as it is.
    /// </summary>
    private void UpdateEndEvent()
    {
        BuildComponentSpaceProgram buildComponentSpaceProgram = AIEndEventManager.GetBuildComponentSpaceProgram(this.AIEvent.GetOwnerIDSingle());
        if (buildComponentSpaceProgram == null)
            return;

        if (buildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_0 || buildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_1 || buildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_2)
        {
            //options
            if (uiOptionsSlots.Count == 0) return;
            uiOptionsSlots[0].SetEnabled(buildComponentSpaceProgram.SPTestPrepareInfoAll.IsStartTestPhaseValid());
        }
        if (buildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.CHOOSE_CREW)
        {
            //options
            if (uiOptionsSlots.Count == 0) return;
            uiOptionsSlots[0].SetEnabled(buildComponentSpaceProgram.SPNpcsInfoAll.IsLaunchSpaceShipValid());
        }
    }
    /// <summary>
    /// Regular end event: like the demo variant, but indexed by State − 1. It adds progress lines
    /// for the space program before the static list lines, and finally updates the option button.
    /// </summary>
    private void ReInitEndEvent(AIEventEndEvent aiEvent)
    {
        int index = (int)aiEvent.State - 1;
        // A State that casts to 0 gives index −1, and the method returns before any text is
        // replaced.
        if (index < 0)
            return;

        Sprite sprite = aiEvent.ItemAIEvent.AIEventEndEventInfo.Sprites[index];
        string title = aiEvent.ItemAIEvent.AIEventEndEventInfo.Titles[index];
        string desc = aiEvent.ItemAIEvent.AIEventEndEventInfo.Descriptions[index];
        string hint = aiEvent.ItemAIEvent.AIEventEndEventInfo.Hints[index];
        string listText = aiEvent.ItemAIEvent.AIEventEndEventInfo.Lists[index];

        textTitle.text = title;
        textInfo0.text = desc;

        TryReInitHint(hint);
        ReBuildBase();


        BuildComponentSpaceProgram spcp = AIEndEventManager.GetBuildComponentSpaceProgram(aiEvent.GetOwnerIDSingle());
        // Without a space program for the event's owner, the method returns after the base texts.
        // The progress lines, the static list lines, the layout rebuild and the UpdateEndEvent
        // call are then all skipped.
        if (spcp == null)
            return;

        List<string> msgs = new List<string>();

        // Each build state adds two lines, one to research and one to build the module for that
        // state. The module's title is inserted into both, highlighted by
        // GetEntryAndReplaceValuesHL.
        if (aiEvent.State == AIEndEventManager.SP_STATE.BUILD_THRUSTERS)
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            msgs.Add(LanguageManager.GetEntryAndReplaceValuesHL("ui_ingame_event_info_endevent_msg_reserach", true, false, new string[] { spcp.SPBuildModuleInfoThrusters.PSI.Title }));
            msgs.Add(LanguageManager.GetEntryAndReplaceValuesHL("ui_ingame_event_info_endevent_msg_build", true, false, new string[] { spcp.SPBuildModuleInfoThrusters.PSI.Title }));

            for (int i = 0; i < msgs.Count; i++)
            {
                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, msgs[i]);
            }
        }
        else if (aiEvent.State == AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE)
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            msgs.Add(LanguageManager.GetEntryAndReplaceValuesHL("ui_ingame_event_info_endevent_msg_reserach", true, false, new string[] { spcp.SPBuildModuleInfoSupplyModule.PSI.Title }));
            msgs.Add(LanguageManager.GetEntryAndReplaceValuesHL("ui_ingame_event_info_endevent_msg_build", true, false, new string[] { spcp.SPBuildModuleInfoSupplyModule.PSI.Title }));

            for (int i = 0; i < msgs.Count; i++)
            {
                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, msgs[i]);
            }
        }
        else if (aiEvent.State == AIEndEventManager.SP_STATE.BUILD_COCKPIT)
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            msgs.Add(LanguageManager.GetEntryAndReplaceValuesHL("ui_ingame_event_info_endevent_msg_reserach", true, false, new string[] { spcp.SPBuildModuleInfoCockpit.PSI.Title }));
            msgs.Add(LanguageManager.GetEntryAndReplaceValuesHL("ui_ingame_event_info_endevent_msg_build", true, false, new string[] { spcp.SPBuildModuleInfoCockpit.PSI.Title }));

            for (int i = 0; i < msgs.Count; i++)
            {
                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, msgs[i]);
            }
        }
        else if(aiEvent.State == AIEndEventManager.SP_STATE.REFUEL_SPACESHIP)
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            // Walks the slots of the refuel inventory. A slot whose item counts as thruster fuel
            // adds a refuel line, and one whose item counts as supply adds a load line. An item
            // that is both adds both lines.
            foreach(BCIBSlot bcibSlot in spcp.SPRefuelInfoAll.BCIB.BCIBSlots)
            {
                if (spcp.SPRefuelInfoAll.IsItemTruster(bcibSlot.ItemUnitResource.Item))
                { 
                    // The item text is the title followed by the current count and the required
                    // count through DEF_OF2. Example: 3 held of 10 required inserts 3 and 10.
                    string itemTitle = bcibSlot.ItemUnitResource.Item.PSIItem.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_OF2, new string[] { bcibSlot.ItemUnitResource.Count.ToString(), bcibSlot.RequiredCount.ToString() });
                    msgs.Add(LanguageManager.GetEntryAndReplaceValuesHL("ui_ingame_event_info_endevent_msg_refuel", true, false, new string[] { spcp.SPBuildModuleInfoThrusters.PSI.Title, itemTitle}));
                }
                if (spcp.SPRefuelInfoAll.IsItemSupply(bcibSlot.ItemUnitResource.Item))
                { 
                    string itemTitle = bcibSlot.ItemUnitResource.Item.PSIItem.Title + LanguageManager.GetEntryAndReplaceValues(PCT.DEF_OF2, new string[] { bcibSlot.ItemUnitResource.Count.ToString(), bcibSlot.RequiredCount.ToString() });
                    msgs.Add(LanguageManager.GetEntryAndReplaceValuesHL("ui_ingame_event_info_endevent_msg_load", true, false, new string[] { spcp.SPBuildModuleInfoSupplyModule.PSI.Title, itemTitle }));
                }
            }

            for (int i = 0; i < msgs.Count; i++)
            {
                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, msgs[i]);
            }
        }

        // Static list lines from the event data are added after the progress lines. They use the
        // same newline split as in the demo variant.
        if (!string.IsNullOrEmpty(listText))
        {
            rectTransformList0.gameObject.SetActive(true);
            SetAllInfoMsgPanelsAvtiveFalse();

            string[] msgArray = new string[0];
            if (!string.IsNullOrEmpty(listText))
            {
                msgArray = listText.Split('\n');
            }
            List<string> res = new List<string>(msgArray);

            foreach (string s in res)
            {
                UIEventInfoListSlotPanelScript uiListSlot0 = GetUIListSlot0();
                uiListSlot0.ReInit(null, s);
            }
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformList0);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformContent);

        // Sets the first option's enabled state now, so the button is correct as soon as the panel
        // opens rather than only after the next UpdateInfoPanel.
        UpdateEndEvent();
    }

    /// <summary>
    /// Returns the first inactive pooled list line in pool order. When none is free, a new one is
    /// created from prefabListComponent under rectTransformList0 with uiListSlots0 passed along.
    /// The result is activated before it is returned, so successive calls hand out different lines.
    /// </summary>
    private UIEventInfoListSlotPanelScript GetUIListSlot0()
    {
        UIEventInfoListSlotPanelScript result = null;

        foreach (UIEventInfoListSlotPanelScript ui in uiListSlots0)
        {
            if (!ui.gameObject.activeSelf)
            {
                result = ui;
                break;
            }
        }

        if (result == null)
        {
            result = UITools.CreateAndLinkPanelPrefab<UIEventInfoListSlotPanelScript>(prefabListComponent, rectTransformList0, uiListSlots0);
        }

        result.gameObject.SetActive(true);

        return result;
    }

    /// <summary>
    /// Frees every pooled list line by deactivating it. Nothing is destroyed, so later handlers
    /// reuse these instances through GetUIListSlot0.
    /// </summary>
    private void SetAllInfoMsgPanelsAvtiveFalse()
    {
        foreach (UIEventInfoListSlotPanelScript ui in uiListSlots0)
        {
            ui.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the option buttons for aiEvent and sums their height into optionPanelsLength. For end
    /// events, only options whose EnabledOnEndEventIndices contains the current index are kept.
    /// That index is DemoState − 1 when a demo state is set and State − 1 otherwise.
    /// </summary>
    private void CreateOptionSlots(AIEvent aiEvent)
    {
        List<ItemAIEventAnswerOption> itemAIEventAnswerOptions = aiEvent.ItemAIEvent.ItemAIEventAnswerOptionSection.ItemAIEventAnswerOptions;

        if (aiEvent is AIEventEndEvent)
        {
            int index = 0;
            if (((AIEventEndEvent)this.AIEvent).DemoState != AIEndEventManager.DEMO_STATE.NULL)
            {
                index = (int)((AIEventEndEvent)this.AIEvent).DemoState - 1;
            }
            if (((AIEventEndEvent)this.AIEvent).DemoState == AIEndEventManager.DEMO_STATE.NULL)
            {
                index = (int)((AIEventEndEvent)this.AIEvent).State - 1;
            }

            // Filters a copy of the list, because new List<T>(collection) copies the elements. The
            // option list held by the event's ItemAIEvent stays complete for later states.
            itemAIEventAnswerOptions = new List<ItemAIEventAnswerOption>(itemAIEventAnswerOptions);

            for (int i = 0; i < itemAIEventAnswerOptions.Count; i++)
            {
                if (!itemAIEventAnswerOptions[i].EnabledOnEndEventIndices.Contains(index))
                {
                    // RemoveAt shifts the remaining items left, so i is decremented to re-check
                    // the same position. Example: with [a, b, c] and a removed at i = 0, i becomes
                    // −1, then 0 after the increment, and b is checked next.
                    itemAIEventAnswerOptions.RemoveAt(i--);
                }
            }
        }

        optionPanelsLength = 0;

        if (aiEvent == null)
        {
            return;
        }

        // With an unchanged count, every visible slot is overwritten in place below. With a
        // changed count, all slots are hidden first, and only the first Count are shown again.
        bool sizeChange = !(lastOptionCount == itemAIEventAnswerOptions.Count);

        if (sizeChange)
        {
            foreach (UIEventInfoOptionSlotPanelScript ui in uiOptionsSlots)
            {
                ui.gameObject.SetActive(false);
            }
        }

        lastOptionCount = itemAIEventAnswerOptions.Count;

        int length = itemAIEventAnswerOptions.Count;
        for (int i = 0; i < length; i++)
        {
            ItemAIEventAnswerOption itemAIEventAnswerOption = itemAIEventAnswerOptions[i];

            // Reuses the slot at index i when the pool is long enough. Otherwise a new slot is
            // created from prefabOptionSlot under parentOptionSlots with the pool passed along.
            UIEventInfoOptionSlotPanelScript uiOptionSlot = uiOptionsSlots.Count > i ? uiOptionsSlots[i] : UITools.CreateAndLinkPanelPrefab<UIEventInfoOptionSlotPanelScript>(prefabOptionSlot, parentOptionSlots, uiOptionsSlots);
            uiOptionSlot.gameObject.SetActive(true);
            uiOptionSlot.ReInit(itemAIEventAnswerOption.Title, itemAIEventAnswerOption.Type, itemAIEventAnswerOption.IsHighLight);
            // Resets any disabled state that UpdateEndEvent may have left on this slot for an
            // earlier event.
            uiOptionSlot.SetEnabled(true);

            // Example: three options with SIZEY 40 and spacing 4 give 40 + 4 + 40 + 4 + 40 = 128.
            // The anchored y then becomes 20 + 128 = 148.
            optionPanelsLength += uiOptionSlot.SIZEY;

            if (i != length - 1)
            {
                optionPanelsLength += START_OPTION_PANELS_SPACE;
            }
        }

        // The layout is rebuilt before the container is moved, so that the option positions are
        // settled inside it.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrasformOptions);

        rectTrasformOptions.anchoredPosition = new Vector2(rectTrasformOptions.anchoredPosition.x, START_OPTION_PANEL + optionPanelsLength);
    }

    /// <summary>
    /// Forwards the pressed option's type byte, together with the shown event, to AIEventManager,
    /// then plays the click sound. The panel is not closed here.
    /// </summary>
    public void ButtonActionOptionSlot(byte type)
    {
        AIEventManager.UIAIEventOwnerTypeActionClient(this.AIEvent, type);
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Quest and player-trade events count as selected only while their own panels are open. Any
    /// other event counts as selected while this panel shows it. All three checks also require
    /// reference equality with the shown event.
    /// </summary>
    public bool IsSelected(AIEvent aiEvent)
    {
        if(aiEvent is AIEventQuest)
        {
            return this.AIEvent == aiEvent && MainManager.UIManager.UIQuestMainPanelScript.uiShiftHider.IS_ACTIVE;
        }

        if (aiEvent is AIEventPlayerTrade)
        {
            return this.AIEvent == aiEvent && MainManager.UIManager.UITradeMainPanelScript.uiShiftHider.IS_ACTIVE;
        }

        return this.AIEvent == aiEvent && uiShiftHider.IS_ACTIVE;
    }

    /// <summary>
    /// Does nothing without a current event. The panel shifts aside, optionally with a sound, only
    /// when TryGoToLocation succeeds for the main owner. On failure the panel stays where it is.
    /// </summary>
    public void ButtonActionGoToLocation(bool isPlayerSound)
    {
        if (this.AIEvent == null)
        {
            return;
        }

        if(this.AIEvent.TryGoToLocation(NTSettings.MAIN_OWNER_ID))
        {
            SetUIShiftPosGoToLocation();
            if(isPlayerSound)
                AudioKeys.Play("aui_ingame_gototarget");
        }
    }

    /// <summary>
    /// Returns the panel from the go-to-location shift to its normal position, with a click sound.
    /// </summary>
    public void ButtonActionGoToLocationBack()
    {
        SetUIShiftPosNormal();

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Normal slide-in position at x 0, with the back button hidden. It also activates the hider,
    /// so this call shows the panel.
    /// </summary>
    public void SetUIShiftPosNormal()
    {
        uiShiftHider.SetPosIn(new Vector2(0,0));
        uiShiftHider.SetActive(true);
        uiButtonGoToLocationBack.SetInvisible(true);
    }

    /// <summary>
    /// Shifts the panel 480 units to the left and makes the back button visible. The panel stays
    /// active.
    /// </summary>
    public void SetUIShiftPosGoToLocation()
    {
        uiShiftHider.SetPosIn(new Vector2(-480, 0));
        uiShiftHider.SetActive(true);
        uiButtonGoToLocationBack.SetInvisible(false);
    }

    /// <summary>
    /// Closes the panel only if it shows exactly this event, for example when that event ends. The
    /// reference is cleared first, so IsSelected and the refresh methods stop matching it.
    /// </summary>
    public void CloseIfAIEventContainer(AIEvent aiEvent)
    {
        if (this.AIEvent == aiEvent)
        {
            this.AIEvent = null;
            SetNull();
        }

    }

    /// <summary>
    /// Close button: closes like SetNullWithTryCloseDialog and plays the click sound.
    /// </summary>
    public void ButtonActionClose()
    {
        SetNullWithTryCloseDialog();

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// For interaction events, action type 2 is sent for the shown event before the panel closes.
    /// Every other event type is closed directly.
    /// </summary>
    public void SetNullWithTryCloseDialog()
    {
        if (this.AIEvent != null && this.AIEvent is AIEventInteraction)
        {
            AIEventManager.UIAIEventOwnerTypeActionClient(this.AIEvent, 2);
        }

        SetNull();
    }

    /// <summary>
    /// Hides this panel together with the trade and quest panels and drops the exit-key
    /// registration. AIEvent keeps its value, so UpdateInfoPanel stops only because the hider is no
    /// longer active.
    /// </summary>
    public void SetNull()
    {
        uiShiftHider.SetActive(false);
        MainManager.UIManager.UITradeMainPanelScript.SetNull();
        MainManager.UIManager.UIQuestMainPanelScript.SetNull();

        UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.AIEVENT);
    }

    /// <summary>
    /// Static scratch storage shared by every instance and every species tally. It is keyed by the
    /// ItemCreature instance, cleared at the start of each tally, and left filled between calls.
    /// </summary>
    private static Dictionary<object, TypeSum> typeSums = new Dictionary<object, TypeSum>();
    private static List<TypeSum> typeSumsSorted = new List<TypeSum>();

    /// <summary>
    /// One species and the number of its creatures. It is a value type, so changed copies must be
    /// written back into typeSums.
    /// </summary>
    struct TypeSum
    {
        public object ReferencedObject;
        public int Count;
    }
}
