/*
 * A clickable relation row in the faction info panel. It colors its background by enabled and
 * hover state, and sends clicks and hovers to UITopDiplomacyFactionInfoPanelScript through the
 * MainManager UI chain.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITopDiplomacyFactionRelationSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] public RectTransform RectTransformThis = default;

    [SerializeField] public RectTransform RectTransformText = default;
    [SerializeField] public TextMeshProUGUI TextTitle = default;
    [SerializeField] public TextMeshProUGUI TextDiplomacyValue = default;
    [SerializeField] public TextMeshProUGUI TextTime = default;

    [SerializeField] private Image imagePanel = default;

    private bool isPointerIn;
    /// <summary>
    /// Picks COLOR_PANEL_DEFAULT_15 over the general background color for the idle and disabled
    /// looks.
    /// </summary>
    public bool is2;

    public AIFactionController AIFactionController;
    public ItemFR ItemFR;

    public bool IsEnabled = true;

    public void SetAction()
    {
    }

    /// <summary>
    /// Recolors at once so the change shows without waiting for the next frame.
    /// </summary>
    public void SetEnabled(bool isEnabled)
    {
        IsEnabled = isEnabled;
        UpdateSelected();
    }


    /// <summary>
    /// The per-frame recolor keeps the background in line with IsEnabled and is2 even when they are
    /// set directly as public fields.
    /// </summary>
    private void Update()
    {
        UpdateSelected();
    }

    void UpdateSelected()
    {
        // Disabled takes priority over hover. The disabled and idle colors are the same, so
        // disabling only removes the hover highlight.
        if (!IsEnabled)
            imagePanel.color = !is2 ? MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_15;
        else if (isPointerIn)
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        else
            imagePanel.color = !is2 ? MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_15;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.UITopDiplomacyFactionInfoPanelScript.ButtonActionSMSlot(this);
    }

    /// <summary>
    /// The flag is set before recoloring so the hover color applies. The panel is then told the
    /// pointer entered and gets the same slot action a click sends.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        UpdateSelected();

        MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.UITopDiplomacyFactionInfoPanelScript.ButtonActionSMSlotPointerIn(this);
        MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.UITopDiplomacyFactionInfoPanelScript.ButtonActionSMSlot(this);
    }

    /// <summary>
    /// Clears hover and tells the info panel the pointer left; the click action is not undone here.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();

        MainManager.UIManager.UITopMainPanelScript.UITopDiplomacyPanelScript.UITopDiplomacyFactionInfoPanelScript.ButtonActionSMSlotPointerOut();
    }
}
