/*
 * Builds the new-game scenario screen. For each of three option lists (colonists, items,
 * technologies) it creates one slot panel from a shared prefab, marks a default and, in demo mode,
 * locks some slots. A slot click comes back through the slot's stored callback to the matching
 * Action method. That method unmarks every slot in the column, marks the chosen one and hands the
 * matching data object to NpcMainManager. The difficulty radio buttons and peace-time slider write
 * into AIDifficultyManager and then trigger a new-game network update. Init must run before
 * ReloadSlots, ReInitNewGame or any Action method, because they index into the slot lists it
 * fills.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class UINewGameScenarioPanelScript : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabScenarioSlot = null;
    [SerializeField]
    private Transform parentSlotsColonists = null;
    [SerializeField]
    private Transform parentSlotsItems = null;
    [SerializeField]
    private Transform parentSlotsTechnologies = null;
    [SerializeField]
    private RectTransform rectTransformColonists = null;
    [SerializeField]
    private RectTransform rectTransformItems = null;
    [SerializeField]
    private RectTransform rectTransformTechnologies = null;
    [SerializeField]
    private RectTransform rectTransformScrollRect = null;
    [SerializeField]
    private UIRadioButtons uiRadioButtonsDifficulty = null;
    [SerializeField]
    public TextMeshProUGUI textDifficulty0 = null;
    [SerializeField]
    public TextMeshProUGUI textDifficultyInfo = null;
    [SerializeField]
    private UISlider sliderPeaceTime = null;
    [SerializeField]
    private TextMeshProUGUI textPeaceTime = null;

    /// <summary>
    /// Init and ReloadSlots read these lists. An entry's position is the index its slot passes back
    /// on click, so the same i selects both the entry and its slot.
    /// </summary>
    public List<UIItemScenarioColonist> UIItemScenarioColonists = new List<UIItemScenarioColonist>();
    public List<UIItemScenarioItem> UIItemScenarioItems = new List<UIItemScenarioItem>();
    public List<UIItemScenarioTechnology> UIItemScenarioTechnologies = new List<UIItemScenarioTechnology>();

    /// <summary>
    /// Init hands these lists to CreateAndLinkPanelPrefab as it builds slots. ReloadSlots and the
    /// Action methods index them with the same i as the data lists, so they must hold one slot per
    /// entry, in the same order.
    /// </summary>
    private List<UINewGameScenarioSlotPanelScript> uiSlotsColonists = new List<UINewGameScenarioSlotPanelScript>();
    private List<UINewGameScenarioSlotPanelScript> uiSlotsItems = new List<UINewGameScenarioSlotPanelScript>();
    private List<UINewGameScenarioSlotPanelScript> uiSlotsTechnologies = new List<UINewGameScenarioSlotPanelScript>();

    public void Init()
    {
        // The panel is switched on while slots are built and measured, and switched off again
        // after the layout pass below.
        transform.gameObject.SetActive(true);

        // colonists
        for (int i = 0; i < UIItemScenarioColonists.Count; i++)
        {
            UINewGameScenarioSlotPanelScript elementPanel = UITools.CreateAndLinkPanelPrefab<UINewGameScenarioSlotPanelScript>(prefabScenarioSlot, parentSlotsColonists, uiSlotsColonists);
            elementPanel.gameObject.SetActive(true);
            // ReInit stores the callback and index and clears the mark, so any SetMarked or
            // SetLocked call has to come after it.
            elementPanel.ReInit(UIItemScenarioColonists[i].Title, UIItemScenarioColonists[i].Description, ButtonActionScenarioColonist, i);

            // In demo mode only the first colonist entry stays unlocked and is marked. Outside
            // demo mode the entry at index 1 is marked and nothing is locked.
            if (Settings.IS_DEMOMODE)
            {
                if (i == 0)
                {
                    elementPanel.SetMarked(true);
                }
                if(i > 0)
                {
                    elementPanel.SetLocked(true);
                }
            }
            else if(i == 1)
            {
                elementPanel.SetMarked(true);
            }
        }

        // items
        for (int i = 0; i < UIItemScenarioItems.Count; i++)
        {
            UINewGameScenarioSlotPanelScript elementPanel = UITools.CreateAndLinkPanelPrefab<UINewGameScenarioSlotPanelScript>(prefabScenarioSlot, parentSlotsItems, uiSlotsItems);
            elementPanel.gameObject.SetActive(true);
            elementPanel.ReInit(UIItemScenarioItems[i].Title, UIItemScenarioItems[i].Description, ButtonActionScenarioItem, i);

            // In demo mode entries 0 and 1 stay unlocked and index 1 is marked; index 2 and above
            // are locked. Outside demo mode index 1 is marked as well.
            if (Settings.IS_DEMOMODE)
            {
                if (i == 1)
                {
                    elementPanel.SetMarked(true);
                }
                if (i > 1)
                {
                    elementPanel.SetLocked(true);
                }
            }
            else if (i == 1)
            {
                elementPanel.SetMarked(true);
            }
        }

        // technologies
        for (int i = 0; i < UIItemScenarioTechnologies.Count; i++)
        {
            UINewGameScenarioSlotPanelScript elementPanel = UITools.CreateAndLinkPanelPrefab<UINewGameScenarioSlotPanelScript>(prefabScenarioSlot, parentSlotsTechnologies, uiSlotsTechnologies);
            elementPanel.gameObject.SetActive(true);

            // The description gets the count of ScienceFields minus one substituted as its value;
            // for example, three fields give "2".
            elementPanel.ReInit(UIItemScenarioTechnologies[i].Title, 
                LanguageManager.ReplaceValues(UIItemScenarioTechnologies[i].Description, (UIItemScenarioTechnologies[i].ScienceFields.Count - 1).ToString()), 
                ButtonActionScenarioTechnlology, i);

            if (Settings.IS_DEMOMODE)
            {
                if (i == 0)
                {
                    elementPanel.SetMarked(true);
                }
                if (i > 0)
                {
                    elementPanel.SetLocked(true);
                }
            }
            else if (i == 0)
            {
                elementPanel.SetMarked(true);
            }
        }

        // render layout
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformColonists);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformItems);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformTechnologies);
        float height = Mathf.Max(rectTransformColonists.sizeDelta.y, rectTransformItems.sizeDelta.y, rectTransformTechnologies.sizeDelta.y);
        rectTransformScrollRect.sizeDelta = new Vector2(rectTransformScrollRect.sizeDelta.x, height);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformScrollRect);

        transform.gameObject.SetActive(false);

        // Radio button choices are routed to DropDownActionDifficulty. The initial mark is the
        // current difficulty cast to int, so the button order has to follow that value's order.
        uiRadioButtonsDifficulty.Init(DropDownActionDifficulty);
        uiRadioButtonsDifficulty.SetMarkedAtIndex((int)AIDifficultyManager.CURRRENT_DIFFICULTY);

        // Only the upper bound is set here. The value is read as whole days in
        // SliderActionPeaceTime.
        sliderPeaceTime.Slider.maxValue = 30f;
    }

    /// <summary>
    /// Rewrites text and callbacks on the slots Init created, without creating new ones, so the
    /// data lists must not be longer than the slot lists. ReInit clears each slot's mark, so the
    /// selection has to be marked again afterwards; lock flags are left as they were.
    /// </summary>
    public void ReloadSlots()
    {
        for (int i = 0; i < UIItemScenarioColonists.Count; i++)
        {
            uiSlotsColonists[i].ReInit(UIItemScenarioColonists[i].Title, UIItemScenarioColonists[i].Description, ButtonActionScenarioColonist, i);
        }
        for (int i = 0; i < UIItemScenarioItems.Count; i++)
        {
            uiSlotsItems[i].ReInit(UIItemScenarioItems[i].Title, UIItemScenarioItems[i].Description,ButtonActionScenarioItem, i);
        }
        for (int i = 0; i < UIItemScenarioTechnologies.Count; i++)
        {
            uiSlotsTechnologies[i].ReInit(UIItemScenarioTechnologies[i].Title,
                LanguageManager.ReplaceValues(UIItemScenarioTechnologies[i].Description, (UIItemScenarioTechnologies[i].ScienceFields.Count - 1).ToString()),
                ButtonActionScenarioTechnlology, i);
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformColonists);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformItems);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformTechnologies);
    }

    /// <summary>
    /// Radio button callback: stores the new difficulty, plays the sound, refreshes the text and
    /// notifies the network load manager.
    /// </summary>
    private void DropDownActionDifficulty(int value)
    {
        AIDifficultyManager.SetDifficultyNewGameMenu(value);
        AudioKeys.Play("aui_ui_checkbox00");

        SetDifficultyTexts();

        MainManager.NetworkMainManager.NetworkMainLoadManager.TriggerNewGameUpdate();
    }

    private void SetDifficultyTexts()
    {
        textDifficulty0.text = AIDifficultyManager.GetDescDifficulty0();
    }

    /// <summary>
    /// Resets the selections to colonist 0, item 1 and technology 0, and pushes each one to
    /// NpcMainManager. Difficulty and peace-time controls are enabled only on a server or in single
    /// player; otherwise they are shown disabled with the client info text.
    /// </summary>
    public void ReInitNewGame()
    {
        ActionScenarioColonist(0);
        ActionScenarioItem(1);
        ActionScenarioTechnlology(0);
        uiRadioButtonsDifficulty.SetEnabled(NTSettings.IsServer() || NTSettings.IsSinglePlayer());
        uiRadioButtonsDifficulty.SetMarkedAtIndex((int)AIDifficultyManager.CURRRENT_DIFFICULTY);

        SetDifficultyTexts();
        if (NTSettings.IsServer() || NTSettings.IsSinglePlayer())
        {
            textDifficultyInfo.text = LanguageManager.GetEntry("ui_newgame_menu_scenario_difficulty_desc");
        }
        else
        {
            textDifficultyInfo.text = LanguageManager.GetEntry("ui_newgame_menu_scenario_difficulty_desc_client");
        }

        // While this flag is false, SliderActionPeaceTime returns at once. Setting the slider
        // value here therefore does not write back to AIDifficultyManager or send an update. The
        // flag is turned back on at the end.
        Settings.IS_INVOKE_SLIDER_ACTION = false;
        sliderPeaceTime.SetEnabled(NTSettings.IsServer() || NTSettings.IsSinglePlayer());
        sliderPeaceTime.Slider.value = AIDifficultyManager.CURRENT_PEACETIME_DAYS;

        ReInitPeaceTime();
        Settings.IS_INVOKE_SLIDER_ACTION = true;
    }

    public void SliderActionPeaceTime()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
        {
            return;
        }
        // The cast truncates; for example, 12.7 becomes 12 days.
        int sliderValue = (int)sliderPeaceTime.Slider.value;
        AIDifficultyManager.ResetPeaceTimeDays(sliderValue);
        ReInitPeaceTime();
        AudioKeys.Play("aui_ui_slider00");
        MainManager.NetworkMainManager.NetworkMainLoadManager.TriggerNewGameUpdate();
    }

    /// <summary>
    /// Copies the current difficulty and peace time into the controls and label only, without sound
    /// or network update. It does not touch the slider flag.
    /// </summary>
    public void ReInitFromNTS()
    {
        uiRadioButtonsDifficulty.SetMarkedAtIndex((int)AIDifficultyManager.CURRRENT_DIFFICULTY);
        sliderPeaceTime.Slider.value = AIDifficultyManager.CURRENT_PEACETIME_DAYS;
        ReInitPeaceTime();
    }

    private void ReInitPeaceTime()
    {
        // The label reads AIDifficultyManager's value, not the slider's, so it shows what was
        // actually stored.
        textPeaceTime.text = NTTimeManager.ConvertToDayOnlyMappedValue(AIDifficultyManager.CURRENT_PEACETIME_DAYS);
    }

    //-------------------------COLON--------------------------------
    private void ButtonActionScenarioColonist(int index)
    {
        // Callback handed to each colonist slot: applies the choice and then plays the click.
        ActionScenarioColonist(index);
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    /// <summary>
    /// index must be inside uiSlotsColonists and UIItemScenarioColonists, or the lookups below
    /// throw. Clearing every mark first keeps exactly one slot marked in the column.
    /// </summary>
    private void ActionScenarioColonist(int index)
    {
        foreach (UINewGameScenarioSlotPanelScript uiActionOnlyPanelScript in uiSlotsColonists)
        {
            uiActionOnlyPanelScript.SetMarked(false);
        }
        uiSlotsColonists[index].SetMarked(true);
        NpcMainManager.ReInitStartColonists(UIItemScenarioColonists[index]);
    }

    //-------------------------ITEMS--------------------------------
    private void ButtonActionScenarioItem(int index)
    {
        ActionScenarioItem(index);
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    /// <summary>
    /// Same pattern as the colonist column: one mark, and the chosen entry is sent to
    /// NpcMainManager.ReInitItemsStartValue.
    /// </summary>
    private void ActionScenarioItem(int index)
    {
        foreach (UINewGameScenarioSlotPanelScript uiActionOnlyPanelScript in uiSlotsItems)
        {
            uiActionOnlyPanelScript.SetMarked(false);
        }
        uiSlotsItems[index].SetMarked(true);
        NpcMainManager.ReInitItemsStartValue(UIItemScenarioItems[index]);
    }

    //-------------------------TECH--------------------------------
    private void ButtonActionScenarioTechnlology(int index)
    {
        ActionScenarioTechnlology(index);
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    /// <summary>
    /// Same pattern for technologies, sending the chosen entry to
    /// NpcMainManager.ReInitStartTechnologies.
    /// </summary>
    private void ActionScenarioTechnlology(int index)
    {
        foreach (UINewGameScenarioSlotPanelScript uiActionOnlyPanelScript in uiSlotsTechnologies)
        {
            uiActionOnlyPanelScript.SetMarked(false);
        }
        uiSlotsTechnologies[index].SetMarked(true);
        NpcMainManager.ReInitStartTechnologies(UIItemScenarioTechnologies[index]);
    }

    //-------------------------------------------------------------

    public class UIItemScenarioColonist
    {
        /// <summary>
        /// Title and Description are what the slot shows. The whole object is passed to
        /// NpcMainManager when it is chosen.
        /// </summary>
        public string Title;
        public string Description;
        public int Colonists;
        public int Pets;
        public int MaxSkillLevel;

        public string TitleKey;
        public string DescriptionKey;
    }

    public class UIItemScenarioItem
    {
        public string Title;
        public string Description;
        public List<ItemUnitResource> ItemUnits = new List<ItemUnitResource>();
        public float MaxStartItemsValue;

        public string TitleKey;
        public string DescriptionKey;
    }

    public class UIItemScenarioTechnology
    {
        public string Title;
        public string Description;
        /// <summary>
        /// Besides being passed on with the object, its count sets the value substituted into the
        /// slot description.
        /// </summary>
        public List<int> ScienceFields = new List<int>();

        public string TitleKey;
        public string DescriptionKey;
    }
}
