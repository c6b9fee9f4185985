/*
 * Single row in a diplomacy list; its background colour shows enabled state, hover and alternating
 * striping. Pointer enter and exit set isPointerIn and recolour at once. Update also recolours
 * every frame, so changes the owning list makes to is2 or IsEnabled show on the next frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UITopDiplomacyFactionConsequenceSlotPanelScript
/// </summary>
public class UITopDiplomacyFactionConsequenceSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    public RectTransform RectTransformThis;
    [SerializeField]
    public RectTransform RectTransformText;
    [SerializeField]
    public TextMeshProUGUI TextTitle;
    [SerializeField]
    private Image imagePanel;

    private bool isPointerIn = false;

    /// <summary>
    /// The owning list sets this for even-indexed rows. It picks COLOR_PANEL_DEFAULT_15 instead of
    /// the general background.
    /// </summary>
    public bool is2 = false;
    public bool IsEnabled = true;

    public void SetAction()
    {
    }

    public void SetEnabled(bool isEnabled)
    {
        this.IsEnabled = isEnabled;
        UpdateSelected();
    }

    private void Update()
    {
        UpdateSelected();
    }

    private void UpdateSelected()
    {
        // Disabled rows ignore hover and use the same colour as an unhovered row.
        if (!IsEnabled)
        {
            this.imagePanel.color = is2 ? MainManager.Constants.COLOR_PANEL_DEFAULT_15 : MainManager.Constants.COLOR_BACKGROUND_GENERAL;
        }
        else
        {
            if (isPointerIn)
            {
                // Hover uses one colour whatever the stripe, so hovered rows look alike.
                this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
            }
            else
            {
                this.imagePanel.color = is2 ? MainManager.Constants.COLOR_PANEL_DEFAULT_15 : MainManager.Constants.COLOR_BACKGROUND_GENERAL;
            }
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.isPointerIn = true;
        UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.isPointerIn = false;
        UpdateSelected();
    }
}
