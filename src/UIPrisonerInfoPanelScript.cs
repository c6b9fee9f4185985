/*
 * Shows a detail panel for one prisoner NPC and lets the player change that prisoner's care
 * settings. A caller opens it with the public ReInit, which places and sizes the panel, stores the
 * Npc, and fills both the read-only stats and the settings controls. Update then redraws the stats
 * every frame from AIPrisonManager and the Npc's NpcPrisonerController, while the settings
 * controls are refreshed only on ReInit or after a button changes them. Button handlers write each
 * change through an NTStateUpdate call on the controller and read the result back into the
 * control. The Npc field is the state every method reads, so it must be set before any refresh or
 * handler runs, and Init must run first to wire the food focus callback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPrisonerInfoPanelScript : MonoBehaviour
{
    // KEEP
    [SerializeField]
    private UIShiftHider uiShiftHider;

    /// <summary>
    /// Moved and resized by the ReInit overload that takes a position: x and y become the anchored
    /// position and z the height, while the width is kept.
    /// </summary>
    [SerializeField]
    private RectTransform rectTransform;

    // KEEP
    [SerializeField]
    public UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;

    [SerializeField]
    private TextMeshProUGUI textNpcName;

    /// <summary>
    /// Shows the breakout probability as a percentage, or a fixed 0% while the prisoner's will is
    /// broken.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textOutBreakChance;

    /// <summary>
    /// Title and value of the countdown row. The title swaps between the next-interaction entry and
    /// the will-broken entry, and both texts switch to the negative color in the will-broken case.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textTitleNextInteraction;

    [SerializeField]
    private TextMeshProUGUI textNextInteraction;
    
    /// <summary>
    /// These title labels carry the room's raw value inserted into a localized entry, while the
    /// matching textValue fields below show the per-day morale factor.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textTitleMoraleInfluenceRoomBeauty;

    [SerializeField]
    private TextMeshProUGUI textTitleMoraleInfluenceRoomSize;

    [SerializeField]
    private TextMeshProUGUI textTitleMoraleInfluenceRoomEntertainment;

    [SerializeField]
    private TextMeshProUGUI textTitleMoraleInfluenceRoomDemoralization;

    /// <summary>
    /// Receives the current morale, truncated to a whole number and wrapped in bold and color tags.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textValueMorale;

    [SerializeField]
    private TextMeshProUGUI textValueMoraleInfluenceRoomBeauty;

    [SerializeField]
    private TextMeshProUGUI textValueMoraleInfluenceRoomSize;

    [SerializeField]
    private TextMeshProUGUI textValueMoraleInfluenceRoomEntertainment;

    [SerializeField]
    private TextMeshProUGUI textValueMoraleInfluenceRoomDemoralization;
    
    [SerializeField]
    private TextMeshProUGUI textValueMoraleInfluenceHunger;

    [SerializeField]
    private TextMeshProUGUI textValueMoraleInfluenceNutrition;
    
    [SerializeField]
    private TextMeshProUGUI textValueMoraleInfluenceTotal;

    /// <summary>
    /// The two join-chance title labels embed the days imprisoned and the inmate count; the
    /// break-will section has no title fields of its own.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textTitleChanceJoinDaysImprisoned;

    [SerializeField]
    private TextMeshProUGUI textTitleChanceJoinInmates;
    
    [SerializeField]
    private TextMeshProUGUI textValueChanceJoinMorale;

    [SerializeField]
    private TextMeshProUGUI textValueChanceJoinDaysImprisoned;

    [SerializeField]
    private TextMeshProUGUI textValueChanceJoinInmates;

    [SerializeField]
    private TextMeshProUGUI textValueChanceJoinClosedRoom;

    [SerializeField]
    private TextMeshProUGUI textValueChanceJoinTrait;

    [SerializeField]
    private TextMeshProUGUI textValueChanceJoinCharisma;

    [SerializeField]
    private TextMeshProUGUI textValueChanceJoinTotal;

    /// <summary>
    /// Break-will counterparts of the join-chance values; they are filled from the same influences
    /// except the morale entry and the total.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textValueChanceBreakWillMorale;

    [SerializeField]
    private TextMeshProUGUI textValueChanceBreakWillDaysImprisoned;

    [SerializeField]
    private TextMeshProUGUI textValueChanceBreakWillInmates;

    [SerializeField]
    private TextMeshProUGUI textValueChanceBreakWillClosedRoom;

    [SerializeField]
    private TextMeshProUGUI textValueChanceBreakWillTrait;

    [SerializeField]
    private TextMeshProUGUI textValueChanceBreakWillCharisma;

    [SerializeField]
    private TextMeshProUGUI textValueChanceBreakWillTotal;

    // MANAGE

    [SerializeField]
    private UIButtonCheckMark uiButtonCheckIsMedicateRadiation;

    /// <summary>
    /// Medicine, meal and food time checkboxes mirror flags on NpcPrisonerController and are
    /// enabled only while the prisoner is held by the main owner.
    /// </summary>
    [SerializeField]
    private UIButtonCheckMark uiButtonCheckAllowedMedicineLevel0;

    [SerializeField]
    private UIButtonCheckMark uiButtonCheckAllowedMedicineLevel1;

    [SerializeField]
    private UIButtonCheckMark uiButtonCheckAllowedMedicineLevel2;

    [SerializeField]
    private UIButtonCheckMark uiButtonCheckAllowedMealLevel0;

    [SerializeField]
    private UIButtonCheckMark uiButtonCheckAllowedMealLevel1;

    [SerializeField]
    private UIButtonCheckMark uiButtonCheckAllowedMealLevel2;

    [SerializeField]
    private UIButtonCheckMark uiButtonCheckFoodTime0Enabled;

    [SerializeField]
    private UIButtonCheckMark uiButtonCheckFoodTime1Enabled;

    /// <summary>
    /// Show the time of each food slot as produced by the slot's CreateTimeString.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textValueFoodTimeSlot0;

    [SerializeField]
    private TextMeshProUGUI textValueFoodTimeSlot1;

    /// <summary>
    /// Step buttons for the two food slots; ReInitFoodButtons disables them at the ends of each
    /// slot's index range.
    /// </summary>
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonFoodTimeSlot0Up;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonFoodTimeSlot0Down;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonFoodTimeSlot1Up;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonFoodTimeSlot1Down;

    /// <summary>
    /// Its marked index is the controller's FoodFocus value, and its change callback is
    /// ButtonActionFoodFocus, registered in Init.
    /// </summary>
    [SerializeField]
    private UIRadioButtons uiRadioButtonsFoodFocus;

    // Non serialized

    public Npc Npc;

    public void Init()
    {
        // The callback is registered before the panel is hidden, so the radio group is wired even
        // though the panel starts closed. Npc is not set here, and the button handlers all need
        // it.
        uiRadioButtonsFoodFocus.Init(ButtonActionFoodFocus);
        SetNull();
    }

    public void TryReInitFromCreature(Creature creature)
    {
        // Nothing is refreshed while the panel is hidden, so changes to a creature that is not on
        // screen do no work here.
        if (!uiShiftHider.IS_ACTIVE)
        {
            return;
        }

        // Only a change to the creature currently shown triggers a refresh. Calling the private
        // ReInit keeps the stored position and size.
        if (Npc == creature)
        {
            ReInit(Npc);
        }
    }

    /// <summary>
    /// Entry point for showing the panel. positionAndHeight packs the anchored x and y plus the
    /// panel height in z; for example, (120, -40, 300) places the panel at 120,-40 and makes it 300
    /// units tall.
    /// </summary>
    public void ReInit(Npc npc, Vector3 positionAndHeight, float ySize = -1f)
    {
        uiShiftHider.SetActive(true);

        rectTransform.anchoredPosition = new Vector2(positionAndHeight.x, positionAndHeight.y);
        // Only the height changes; the current width is reused.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, positionAndHeight.z);

        ReInit(npc);
    }

    private void ReInit(Npc npc)
    {
        // Npc has to be stored first, because UpdatePanel and ReInitSettings both read the field
        // rather than taking a parameter.
        Npc = npc;

        UpdatePanel();
        // The settings controls are filled here and not in Update, so between ReInit calls only
        // the button handlers change them.
        ReInitSettings();
    }

    // Update is called once per frame
    void Update()
    {
        // Redraws the stats every frame so that countdowns, morale and chances follow the
        // simulation. SetNull hides the panel but leaves Npc set.
        UpdatePanel();
    }

    private void UpdatePanel()
    {
        // Guards the frames before any prisoner has been assigned.
        if (Npc == null)
        {
            return;
        }


        // Colors are converted to RRGGBBAA hex for TextMeshPro rich-text color tags.
        string htmlStringColorPositive = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);
        string htmlStringColorNegative = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);

        // Npc Name and Icon
        uiNpcFaceSetPanelScript.ReInitFromCreature(Npc, false);
        textNpcName.text = Npc.CreatureControlInfo.FirstName;
        
        // Is Outbreaking
        if (Npc.NpcPrisonerController.IsWillBroken())
        {
            // A prisoner whose will is broken shows no breakout chance, and the countdown shows
            // the time left in that state instead of the time to the next interaction.
            textOutBreakChance.text = 0 + "%";
            textTitleNextInteraction.text = LanguageManager.GetEntry("ui_ingame_prisoner_info_willbroken_title");
            textTitleNextInteraction.color = MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE;
            textNextInteraction.text = NTTimeManager.ConvertToCoolMappedValue(Npc.NpcPrisonerController.GetTimeLeftWillBroken());
            textNextInteraction.color = MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE;
        }
        else
        {
            // The probability is a fraction, so 0.1234 prints as 12.3%.
            textOutBreakChance.text = ((AIPrisonManager.CalculateBreakOutProbability(Npc) * 100f).ToString("0.0")) + "%";
            textTitleNextInteraction.text = LanguageManager.GetEntry("ui_ingame_prisoner_info_nextinteraction_title");
            textTitleNextInteraction.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textNextInteraction.text = NTTimeManager.ConvertToCoolMappedValue(Npc.NpcPrisonerController.GetTimeLeftNextInteraction());
            textNextInteraction.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            // Once the next-interaction timer has run out, the countdown text is replaced by the
            // localized yes entry.
            if (Npc.NpcPrisonerController.NTTimerExpireNextInteraction.IsFinished())
            {
                textNextInteraction.text = LanguageManager.GetEntry("ui_ingame_prisoner_info_nextinteraction_yes_title");
            }
        }

        // Morale Section
        string moraleString = "<b>" + ((int)Npc.NpcPrisonerController.CurrentMorale).ToString() + "</b>";
        // The int cast truncates, so a morale of 49.9 reads 49 in the negative color, while 50.0
        // reads 50 in the positive color.
        if (Npc.NpcPrisonerController.CurrentMorale < 50f)
        {
            moraleString = "<color=#" + htmlStringColorNegative + ">" + moraleString + "</color>";
        }
        else
        {
            moraleString = "<color=#" + htmlStringColorPositive + ">" + moraleString + "</color>";
        }
        // The format 0.# drops a zero decimal, so a beauty of 2.0 shows as 2 and 2.46 as 2.5.
        textTitleMoraleInfluenceRoomBeauty.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_prisoner_info_morale_roombeauty_title", AIPrisonManager.GetRoomBeauty(Npc).ToString("0.#"));
        textTitleMoraleInfluenceRoomSize.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_prisoner_info_morale_roomsize_title", AIPrisonManager.GetRoomSize(Npc).ToString("0.#"));
        textTitleMoraleInfluenceRoomEntertainment.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_prisoner_info_morale_roomentertainment_title", AIPrisonManager.GetRoomEntertainment(Npc).ToString("0.#"));
        textTitleMoraleInfluenceRoomDemoralization.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_prisoner_info_morale_roomdemoralization_title", AIPrisonManager.GetRoomDemoralization(Npc).ToString("0.#"));
        textValueMorale.text = moraleString;

        // While the will is broken, every influence reads as a negative-colored dash instead of a
        // number.
        if (Npc.NpcPrisonerController.IsWillBroken())
        {
            textValueMoraleInfluenceRoomBeauty.text = ConvertToMoralStringNone();
            textValueMoraleInfluenceRoomSize.text = ConvertToMoralStringNone();
            textValueMoraleInfluenceRoomEntertainment.text = ConvertToMoralStringNone();
            textValueMoraleInfluenceRoomDemoralization.text = ConvertToMoralStringNone();
            textValueMoraleInfluenceHunger.text = ConvertToMoralStringNone();
            textValueMoraleInfluenceNutrition.text = ConvertToMoralStringNone();
            textValueMoraleInfluenceTotal.text = ConvertToMoralStringNone();
        }
        else
        {
            // Factors are shown with a plus sign and no percent sign; for example, 1.5 becomes
            // +1.5 in the positive color and -2 becomes -2.0 in the negative color.
            textValueMoraleInfluenceRoomBeauty.text = ConvertToMoralString(AIPrisonManager.GetMoralePerDayFactorByRoomBeauty(Npc), true, false);
            textValueMoraleInfluenceRoomSize.text = ConvertToMoralString(AIPrisonManager.GetMoralePerDayFactorByRoomSize(Npc), true, false);
            textValueMoraleInfluenceRoomEntertainment.text = ConvertToMoralString(AIPrisonManager.GetMoralePerDayFactorByRoomEntertainment(Npc), true, false);
            textValueMoraleInfluenceRoomDemoralization.text = ConvertToMoralString(AIPrisonManager.GetMoralePerDayFactorByRoomDemoralization(Npc), true, false);
            textValueMoraleInfluenceHunger.text = ConvertToMoralString(AIPrisonManager.GetMoralePerDayFactorHunger(Npc), true, false);
            textValueMoraleInfluenceNutrition.text = ConvertToMoralString(AIPrisonManager.GetMoralePerDayFactorNutrition(Npc), true, false);
            textValueMoraleInfluenceTotal.text = ConvertToMoralString(AIPrisonManager.GetFinalMoralPerDayFactor(Npc), true, false);
        }


        // Chance Join
        textTitleChanceJoinDaysImprisoned.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_prisoner_info_decision_daysimprisoned_title", AIPrisonManager.GetDaysImprisoned(Npc.NpcPrisonerController.TimeStampImprisoned).ToString("0.#"));
        textTitleChanceJoinInmates.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_prisoner_info_decision_inmates_title", AIPrisonManager.GetInmatesCount(Npc).ToString());
        // Each influence is fetched separately for its own row, and the total is taken from
        // CalculateChanceJoinSingle rather than summed here.
        decimal chanceJoinSingleMoraleChance = AIPrisonManager.GetMoraleOnState(Npc.NpcPrisonerController.CurrentMorale, AIPrisonManager.MORALE_JOIN_STATE);
        decimal chanceJoinSingleDaysImprisonedChance = AIPrisonManager.GetDaysImprisonedChance(Npc.NpcPrisonerController.TimeStampImprisoned);
        decimal chanceJoinSingleInmatesChanceInfluence = AIPrisonManager.GetInmatesChanceInfluence(Npc);
        decimal chanceJoinSingleClosedRoomChanceInfluence = AIPrisonManager.GetClosedRoomChanceInfluence(Npc);
        decimal chanceJoinSingleTraitChanceInfluence = AIPrisonManager.GetTraitsAsPrisonerInfluence(Npc);
        decimal chanceJoinSingleCharismaChanceInfluence = AIPrisonManager.GetCharismChanceInfluence(Npc);
        decimal chanceJoinSingleTotal = AIPrisonManager.CalculateChanceJoinSingle(Npc, true);
        // The morale chance is formatted here instead of through ConvertToChanceString. Its color
        // therefore follows the 50-morale threshold, not the value's sign, and it gets no plus
        // sign.
        string moraleChanceString = (chanceJoinSingleMoraleChance * 100).ToString("0.0") + "%";
        if (Npc.NpcPrisonerController.CurrentMorale < 50f)
        {
            moraleChanceString = "<color=#" + htmlStringColorNegative + ">" + moraleChanceString + "</color>";
        }
        else
        {
            moraleChanceString = "<color=#" + htmlStringColorPositive + ">" + moraleChanceString + "</color>";
        }

        // While the will is broken, the whole join section shows dashes.
        if (Npc.NpcPrisonerController.IsWillBroken())
        {
            textValueChanceJoinMorale.text = ConvertToChanceStringNone();
            textValueChanceJoinDaysImprisoned.text = ConvertToChanceStringNone();
            textValueChanceJoinInmates.text = ConvertToChanceStringNone();
            textValueChanceJoinClosedRoom.text = ConvertToChanceStringNone();
            textValueChanceJoinTrait.text = ConvertToChanceStringNone();
            textValueChanceJoinCharisma.text = ConvertToChanceStringNone();
            textValueChanceJoinTotal.text = ConvertToChanceStringNone();
        }
        else
        {
            textValueChanceJoinMorale.text = moraleChanceString;
            textValueChanceJoinDaysImprisoned.text = ConvertToChanceString(chanceJoinSingleDaysImprisonedChance, true, true);
            textValueChanceJoinInmates.text = ConvertToChanceString(chanceJoinSingleInmatesChanceInfluence, true, true);
            textValueChanceJoinClosedRoom.text = ConvertToChanceString(chanceJoinSingleClosedRoomChanceInfluence, true, true);
            textValueChanceJoinTrait.text = ConvertToChanceString(chanceJoinSingleTraitChanceInfluence, true, true);
            textValueChanceJoinCharisma.text = ConvertToChanceString(chanceJoinSingleCharismaChanceInfluence, true, true);
            // The total omits the plus sign, so 0.35 prints as 35.0%.
            textValueChanceJoinTotal.text = ConvertToChanceString(chanceJoinSingleTotal, false, true);
        }

        // Chance BreakWill
        decimal chanceBreakWillSingleMoraleChance = AIPrisonManager.GetMoraleOnState(Npc.NpcPrisonerController.CurrentMorale, AIPrisonManager.MORALE_BREAKWILL_STATE);
        // Apart from morale, which uses MORALE_BREAKWILL_STATE, these calls repeat the join
        // section's inputs; only the morale entry and the total differ.
        decimal chanceBreakWillSingleDaysImprisonedChance = AIPrisonManager.GetDaysImprisonedChance(Npc.NpcPrisonerController.TimeStampImprisoned);
        decimal chanceBreakWillSingleInmatesChanceInfluence = AIPrisonManager.GetInmatesChanceInfluence(Npc);
        decimal chanceBreakWillSingleClosedRoomChanceInfluence = AIPrisonManager.GetClosedRoomChanceInfluence(Npc);
        decimal chanceBreakWillSingleTraitChanceInfluence = AIPrisonManager.GetTraitsAsPrisonerInfluence(Npc);
        decimal chanceBreakWillSingleCharismaChanceInfluence = AIPrisonManager.GetCharismChanceInfluence(Npc);
        decimal chanceBreakWillSingleTotal = AIPrisonManager.CalculateChanceBreakWillSingle(Npc, true);
        string breakWillMoraleChanceString = (chanceBreakWillSingleMoraleChance * 100).ToString("0.0") + "%";
        // Colors are inverted relative to the join morale row: a morale of 50 or more paints this
        // chance in the negative color, and below 50 in the positive color.
        if (Npc.NpcPrisonerController.CurrentMorale >= 50f)
        {
            breakWillMoraleChanceString = "<color=#" + htmlStringColorNegative + ">" + breakWillMoraleChanceString + "</color>";
        }
        else
        {
            breakWillMoraleChanceString = "<color=#" + htmlStringColorPositive + ">" + breakWillMoraleChanceString + "</color>";
        }

        if (Npc.NpcPrisonerController.IsWillBroken())
        {
            textValueChanceBreakWillMorale.text = ConvertToChanceStringNone();
            textValueChanceBreakWillDaysImprisoned.text = ConvertToChanceStringNone();
            textValueChanceBreakWillInmates.text = ConvertToChanceStringNone();
            textValueChanceBreakWillClosedRoom.text = ConvertToChanceStringNone();
            textValueChanceBreakWillTrait.text = ConvertToChanceStringNone();
            textValueChanceBreakWillCharisma.text = ConvertToChanceStringNone();
            textValueChanceBreakWillTotal.text = ConvertToChanceStringNone();
        }
        else
        {
            textValueChanceBreakWillMorale.text = breakWillMoraleChanceString;
            textValueChanceBreakWillDaysImprisoned.text = ConvertToChanceString(chanceBreakWillSingleDaysImprisonedChance, true, true);
            textValueChanceBreakWillInmates.text = ConvertToChanceString(chanceBreakWillSingleInmatesChanceInfluence, true, true);
            textValueChanceBreakWillClosedRoom.text = ConvertToChanceString(chanceBreakWillSingleClosedRoomChanceInfluence, true, true);
            textValueChanceBreakWillTrait.text = ConvertToChanceString(chanceBreakWillSingleTraitChanceInfluence, true, true);
            textValueChanceBreakWillCharisma.text = ConvertToChanceString(chanceBreakWillSingleCharismaChanceInfluence, true, true);
            textValueChanceBreakWillTotal.text = ConvertToChanceString(chanceBreakWillSingleTotal, false, true);
        }
    }

    /// <summary>
    /// Placeholder for a morale factor that is not shown: a dash in the negative color.
    /// </summary>
    private static string ConvertToMoralStringNone()
    {
        string htmlStringColorNegative = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
        return "<color=#" + htmlStringColorNegative + ">" + "-" + "</color>";
    }

    /// <summary>
    /// Picks the color by the sign of the value: grey for exactly zero, the negative color below
    /// zero, and the positive color above zero with an optional plus. The number is printed with
    /// one decimal, so a small positive such as 0.01 still gets the plus and the positive color but
    /// reads +0.0.
    /// </summary>
    private static string ConvertToMoralString(decimal value, bool isUsePlus, bool isUsePercent)
    {
        string htmlStringColorPositive = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);
        string htmlStringColorNegative = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
        string htmlStringColorGrey = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_GREY);
        string moraleString = string.Empty;
        if (value == 0)
        {
            moraleString = "<color=#" + htmlStringColorGrey + ">" + (value.ToString("0.0")) + (isUsePercent ? "%" : string.Empty) + "</color>";
        }
        else if (value < 0)
        {
            moraleString = "<color=#" + htmlStringColorNegative + ">" + (value.ToString("0.0")) + (isUsePercent ? "%" : string.Empty) + "</color>";
        }
        else
        {
            moraleString = "<color=#" + htmlStringColorPositive + ">" + (isUsePlus ? "+" : string.Empty) + (value.ToString("0.0")) + (isUsePercent ? "%" : string.Empty) + "</color>";
        }

        return moraleString;
    }

    /// <summary>
    /// Returns the same negative-colored dash as ConvertToMoralStringNone, used for the chance
    /// rows.
    /// </summary>
    private static string ConvertToChanceStringNone()
    {
        string htmlStringColorNegative = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
        return "<color=#" + htmlStringColorNegative + ">" + "-" + "</color>";
    }

    /// <summary>
    /// Same sign-based coloring as ConvertToMoralString, but the fraction is scaled to a percentage
    /// first.
    /// </summary>
    private static string ConvertToChanceString(decimal value, bool isUsePlus, bool isUsePercent)
    {
        string htmlStringColorPositive = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);
        string htmlStringColorNegative = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
        string htmlStringColorGrey = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_GREY);
        string moraleString = string.Empty;

        // Scaling happens before the zero test. For example, 0.125 becomes 12.5 and prints as
        // +12.5% with both flags set, while -0.05 prints as -5.0%.
        value *= 100M;

        if (value == 0)
        {
            moraleString = "<color=#" + htmlStringColorGrey + ">" + (value.ToString("0.0")) + (isUsePercent ? "%" : string.Empty) + "</color>";
        }
        else if (value < 0)
        {
            moraleString = "<color=#" + htmlStringColorNegative + ">" + (value.ToString("0.0")) + (isUsePercent ? "%" : string.Empty) + "</color>";
        }
        else
        {
            moraleString = "<color=#" + htmlStringColorPositive + ">" + (isUsePlus ? "+" : string.Empty) + (value.ToString("0.0")) + (isUsePercent ? "%" : string.Empty) + "</color>";
        }

        return moraleString;
    }


    private void ReInitSettings()
    {
        // Controls are editable only when the main owner holds this prisoner; otherwise they still
        // show the current values but are disabled.
        bool isControlable = Npc.NpcPrisonerController.IsNpcImprisonedBy(NTSettings.MAIN_OWNER_ID);

        uiButtonCheckIsMedicateRadiation.SetOn(Npc.NpcPrisonerController.IsMedicateRadiation);
        uiButtonCheckAllowedMedicineLevel0.SetOn(Npc.NpcPrisonerController.MedicinLevelAllowed0);
        uiButtonCheckAllowedMedicineLevel1.SetOn(Npc.NpcPrisonerController.MedicinLevelAllowed1);
        uiButtonCheckAllowedMedicineLevel2.SetOn(Npc.NpcPrisonerController.MedicinLevelAllowed2);

        uiButtonCheckIsMedicateRadiation.SetEnabled(isControlable);
        uiButtonCheckAllowedMedicineLevel0.SetEnabled(isControlable);
        uiButtonCheckAllowedMedicineLevel1.SetEnabled(isControlable);
        uiButtonCheckAllowedMedicineLevel2.SetEnabled(isControlable);

        uiButtonCheckAllowedMealLevel0.SetOn(Npc.NpcPrisonerController.MealLevelAllowed0);
        uiButtonCheckAllowedMealLevel1.SetOn(Npc.NpcPrisonerController.MealLevelAllowed1);
        uiButtonCheckAllowedMealLevel2.SetOn(Npc.NpcPrisonerController.MealLevelAllowed2);

        // FoodFocus is used directly as the radio index.
        uiRadioButtonsFoodFocus.SetMarkedAtIndex(Npc.NpcPrisonerController.FoodFocus);

        uiButtonCheckAllowedMealLevel0.SetEnabled(isControlable);
        uiButtonCheckAllowedMealLevel1.SetEnabled(isControlable);
        uiButtonCheckAllowedMealLevel2.SetEnabled(isControlable);
        uiRadioButtonsFoodFocus.SetEnabled(isControlable);

        uiButtonCheckFoodTime0Enabled.SetOn(Npc.NpcPrisonerController.FoodTimeSlot0.IsEnabled);
        uiButtonCheckFoodTime1Enabled.SetOn(Npc.NpcPrisonerController.FoodTimeSlot1.IsEnabled);

        uiButtonCheckFoodTime0Enabled.SetEnabled(isControlable);
        uiButtonCheckFoodTime1Enabled.SetEnabled(isControlable);

        textValueFoodTimeSlot0.text = Npc.NpcPrisonerController.FoodTimeSlot0.CreateTimeString();
        textValueFoodTimeSlot1.text = Npc.NpcPrisonerController.FoodTimeSlot1.CreateTimeString();

        // The step buttons need their own range checks, so they are handled in a separate method
        // that the food time handlers also call.
        ReInitFoodButtons();
    }

    private void ReInitFoodButtons()
    {
        // Ownership is checked again here because this method also runs on its own after each food
        // time change.
        bool isControlable = Npc.NpcPrisonerController.IsNpcImprisonedBy(NTSettings.MAIN_OWNER_ID);

        // All four step buttons are first set from ownership, and the bounds checks below can only
        // disable them, so a panel that is not controllable stays fully disabled.
        uiButtonFoodTimeSlot0Up.SetEnabled(isControlable);
        uiButtonFoodTimeSlot0Down.SetEnabled(isControlable);
        uiButtonFoodTimeSlot1Up.SetEnabled(isControlable);
        uiButtonFoodTimeSlot1Down.SetEnabled(isControlable);

        int timeStampFoodSlot0Index = Npc.NpcPrisonerController.FoodTimeSlot0.GetFoodTimeIndex();
        // The buttons treat slot 0 as indices 0 to 11: at 0 the down button is turned off, and at
        // 11 the up button is turned off.
        if (timeStampFoodSlot0Index <= 0)
        {
            uiButtonFoodTimeSlot0Down.SetEnabled(false);
        }

        if (timeStampFoodSlot0Index >= 11)
        {
            uiButtonFoodTimeSlot0Up.SetEnabled(false);
        }

        int timeStampFoodSlot1Index = Npc.NpcPrisonerController.FoodTimeSlot1.GetFoodTimeIndex();
        // Slot 1 covers 12 to 23, so an index of 12 disables its down button and 23 disables its
        // up button.
        if (timeStampFoodSlot1Index <= 12)
        {
            uiButtonFoodTimeSlot1Down.SetEnabled(false);
        }

        if (timeStampFoodSlot1Index >= 23)
        {
            uiButtonFoodTimeSlot1Up.SetEnabled(false);
        }
    }

    public void ButtonActionIsMedicateRadiation()
    {
        // Sends the negated flag through the controller and then reads the flag back, so the
        // checkmark shows the controller's state after the update rather than an assumed toggle.
        // The medicine and meal handlers below follow the same pattern.
        Npc.NpcPrisonerController.NTStateUpdateIsMedicateradiation(!Npc.NpcPrisonerController.IsMedicateRadiation);
        uiButtonCheckIsMedicateRadiation.SetOn(Npc.NpcPrisonerController.IsMedicateRadiation);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionMedicineLevelAllowed0()
    {
        Npc.NpcPrisonerController.NTStateUpdateMedicinLevelAllowed0(!Npc.NpcPrisonerController.MedicinLevelAllowed0);
        uiButtonCheckAllowedMedicineLevel0.SetOn(Npc.NpcPrisonerController.MedicinLevelAllowed0);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionMedicineLevelAllowed1()
    {
        Npc.NpcPrisonerController.NTStateUpdateMedicinLevelAllowed1(!Npc.NpcPrisonerController.MedicinLevelAllowed1);
        uiButtonCheckAllowedMedicineLevel1.SetOn(Npc.NpcPrisonerController.MedicinLevelAllowed1);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionMedicineLevelAllowed2()
    {
        Npc.NpcPrisonerController.NTStateUpdateMedicinLevelAllowed2(!Npc.NpcPrisonerController.MedicinLevelAllowed2);
        uiButtonCheckAllowedMedicineLevel2.SetOn(Npc.NpcPrisonerController.MedicinLevelAllowed2);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionMealLevelAllowed0()
    {
        Npc.NpcPrisonerController.NTStateUpdateMealLevelAllowed0(!Npc.NpcPrisonerController.MealLevelAllowed0);
        uiButtonCheckAllowedMealLevel0.SetOn(Npc.NpcPrisonerController.MealLevelAllowed0);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionMealLevelAllowed1()
    {
        Npc.NpcPrisonerController.NTStateUpdateMealLevelAllowed1(!Npc.NpcPrisonerController.MealLevelAllowed1);
        uiButtonCheckAllowedMealLevel1.SetOn(Npc.NpcPrisonerController.MealLevelAllowed1);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionMealLevelAllowed2()
    {
        Npc.NpcPrisonerController.NTStateUpdateMealLevelAllowed2(!Npc.NpcPrisonerController.MealLevelAllowed2);
        uiButtonCheckAllowedMealLevel2.SetOn(Npc.NpcPrisonerController.MealLevelAllowed2);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    private void ButtonActionFoodFocus(int value)
    {
        // Called by the radio group with the chosen index; the radio marks themselves are not set
        // here.
        Npc.NpcPrisonerController.NTStateUpdateIsFoodFocus(value);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionFoodTime0Enabled()
    {
        // The enabled flag lives on the slot object, but the change still goes through the
        // controller's update call before being read back.
        Npc.NpcPrisonerController.NTStateUpdateFoodTime0Enabled(!Npc.NpcPrisonerController.FoodTimeSlot0.IsEnabled);
        uiButtonCheckFoodTime0Enabled.SetOn(Npc.NpcPrisonerController.FoodTimeSlot0.IsEnabled);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionFoodTime1Enabled()
    {
        Npc.NpcPrisonerController.NTStateUpdateFoodTime1Enabled(!Npc.NpcPrisonerController.FoodTimeSlot1.IsEnabled);
        uiButtonCheckFoodTime1Enabled.SetOn(Npc.NpcPrisonerController.FoodTimeSlot1.IsEnabled);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionFoodTime0Hours(int direction)
    {
        // direction is passed to the controller unchanged. After the index moves, the time text
        // and the step-button limits are refreshed, so a button that has reached an end of the
        // range turns off.
        Npc.NpcPrisonerController.NTStateUpdateFoodTime0Index(direction);
        textValueFoodTimeSlot0.text = Npc.NpcPrisonerController.FoodTimeSlot0.CreateTimeString();

        ReInitFoodButtons();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionFoodTime1Hours(int direction)
    {
        Npc.NpcPrisonerController.NTStateUpdateFoodTime1Index(direction);
        textValueFoodTimeSlot1.text = Npc.NpcPrisonerController.FoodTimeSlot1.CreateTimeString();

        ReInitFoodButtons();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionClose()
    {
        // Only hides the panel. Npc keeps its value, but TryReInitFromCreature does nothing until
        // the panel is shown again.
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        // Shared by Init and ButtonActionClose, and it is the only place in this class where the
        // panel is hidden.
        uiShiftHider.SetActive(false);
    }
}
