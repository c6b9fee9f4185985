/*
 * One faction row in the diplomacy list. It shows the faction's name, banner, diplomacy status and
 * mood value toward the main owner. Its background color depends on lock, highlight, selection and
 * hover state. ReInit fills the texts, and UpdateSelected picks the color. UpdateSelected runs on
 * selection and hover changes and on every highlight frame driven by UITopDiplomacyPanelScript. A
 * click asks that panel to open this faction unless the row is locked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITopDiplomacyFactionSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] public Color colorNormal = default;
    [SerializeField] public Color colorHighLighted = default;
    [SerializeField] public Color colorSelected = default;
    /// <summary>
    /// End color of the highlight blend; colorNormal is the start.
    /// </summary>
    [SerializeField] public Color colorHighLightedBlinking = default;
    [SerializeField] public Color colorLocked = default;

    [SerializeField] private Image imagePanel = default;
    [SerializeField] public UIFactionBannerPanelScript UIFactionBannerPanel = default;
    [SerializeField] private TextMeshProUGUI textName = default;
    [SerializeField] private TextMeshProUGUI textDiplomacyStatus = default;
    [SerializeField] private TextMeshProUGUI textDiplomacyValue = default;

    public AIFactionController AIFactionController;

    public bool IsSelected = false;

    //DEMO
    [SerializeField] private Image imageLocked = default;
    /// <summary>
    /// Set only by ReInit: true in demo mode for a faction flagged as demo-locked. It forces
    /// colorLocked and blocks clicks.
    /// </summary>
    private bool isLocked;

    /// <summary>
    /// The steps build on each other. Default texts come first, then a player-controlled faction
    /// gets its player title and an empty mood text. Last, the demo-lock branch greys the texts and
    /// swaps the colored status for the plain one. The unlocked branch resets only the name color.
    /// </summary>
    public void ReInit(AIFactionController aiFactionController)
    {
        this.AIFactionController = aiFactionController;
        textName.text = aiFactionController.AIFactionInfoContainer.AIFactionInfoGeneral.Title;
        UIFactionBannerPanel.ReInit(aiFactionController, NTSettings.MAIN_OWNER_ID);
        AIPlayerManager.DIPLOMACY_TYPE type = AIPlayerManager.GetDiplomacyType(aiFactionController.AIPlayer.OwnerID, NTSettings.MAIN_OWNER_ID);
        textDiplomacyStatus.text = AIPlayerManager.GetColoredMsgDiplomacy(type);
        // Mood is the faction's total diplomacy value toward the main owner.
        int aiPlayerMoodValue = aiFactionController.AIFactionRelationController.GetTotalDiplomacyValueAIPlayerFrom(NTSettings.MAIN_OWNER_ID);
        MoodManager.CreateMoodText(ref textDiplomacyValue, aiPlayerMoodValue);
        if (aiFactionController.AIPlayer.IsPlayer == true)
        {
            textName.text = aiFactionController.AIPlayer.Title;
            textDiplomacyValue.text = string.Empty;
        }

        //demo
        if (Settings.IS_DEMOMODE == true && aiFactionController.AIFactionInfoContainer.AIFactionInfoGeneral.IsLockedByDemo == true)
        {
            isLocked = true;
            imageLocked.enabled = true;
            textName.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textDiplomacyStatus.text = AIPlayerManager.GetMsgDiplomacy(type);
            textDiplomacyStatus.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textDiplomacyValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
        }
        else
        {
            isLocked = false;
            imageLocked.enabled = false;
            textName.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
    }



    public void UpdateFromHighLight()
    {
        UpdateSelected();
    }

    /// <summary>
    /// Priority is locked, then highlighted, then selected, then hover, then normal. While
    /// highlighted, the color blends by HighLightValue: 0 gives colorNormal, 1 gives
    /// colorHighLightedBlinking, 0.5 the midpoint. A selected row that is highlighted therefore
    /// blinks rather than showing colorSelected.
    /// </summary>
    public virtual void UpdateSelected()
    {
        if (isLocked == true)
        {
            imagePanel.color = colorLocked;
            return;
        }

        bool isHighLighted = MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.IsUITopDiplomacyFactionSlotPanelScriptHighLighted(this);

        if (isHighLighted == true)
            imagePanel.color = Color.Lerp(colorNormal, colorHighLightedBlinking, MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.HighLightValue);
        else if (IsSelected == true)
            imagePanel.color = colorSelected;
        else if (isPointerIn == true)
            imagePanel.color = colorHighLighted;
        else
            imagePanel.color = colorNormal;
    }

    public void SetSelected(bool isSelected)
    {
        IsSelected = isSelected;
        UpdateSelected();
    }

    /// <summary>
    /// Protected so subclasses overriding the pointer handlers can read and set it.
    /// </summary>
    protected bool isPointerIn;
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // Locked rows ignore clicks but still react to hover, although UpdateSelected keeps them
        // at colorLocked.
        if (isLocked == true) return;
        MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.ButtonActionFactionSlot(this.AIFactionController);
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        UpdateSelected();
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();
    }


}
