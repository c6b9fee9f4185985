/*
 * Draws one row in a creature's mood effect list and passes pointer events to the overview panel
 * that owns it. The overview panel fills the public fields and calls SetAction; the pointer
 * handlers call that stored panel directly, so SetAction must run first. The background colour is
 * worked out again every frame from the enabled flag, the hover state and is2.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using TMPro;


public class UICreatureSMOverviewSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	public RectTransform RectTransformThis;
	[SerializeField]
	public RectTransform RectTransformText;

	[SerializeField]
	public TextMeshProUGUI TextTitle;
	[SerializeField]
	public Image ImageMood;
	[SerializeField]
	public TextMeshProUGUI TextMood;
    [SerializeField]
    public UnityEvent eventClick;

    [SerializeField]
    private Image imagePanel;

	public CreatureStatusController CreatureStatusController;
	public ItemSM ItemSM;
    public bool is2;

	private Action<UICreatureSMOverviewSlotPanelScript> action;

	private UICreatureSMOverviewPanelScript UICreatureSMOverviewPanelScript;

	public void SetAction(UICreatureSMOverviewPanelScript u, Action<UICreatureSMOverviewSlotPanelScript> action)
	{
		this.action = action;
		this.UICreatureSMOverviewPanelScript = u;
	}


    public void SetEnabled(bool isEnabled)
    {
       // The colour is updated at once as well as in the next Update.
       IsEnabled = isEnabled;
        UpdateSelected();
    }

    public bool IsEnabled = true;

    private bool isPointerIn;

    private void Update()
    {
        UpdateSelected();
    }

    /// <summary>
    /// When the slot is disabled, or enabled but not hovered, it gets the same alternating colour.
    /// The hover highlight appears only on an enabled slot.
    /// </summary>
    private void UpdateSelected()
    {
        if (!IsEnabled)
        {
            imagePanel.color = !is2 ?         MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_15;
        }
        else
        {
            if (isPointerIn)
            {
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
            }
            else
            {
                imagePanel.color = !is2 ? MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_15;
            }
        }
    }

    #region POINTER
    public virtual void OnPointerClick(PointerEventData eventData)
	{
		this.UICreatureSMOverviewPanelScript.ButtonActionSMSlot(this);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
        // The hover state is set before the colour update, so the highlight shows in the same
        // frame.
        isPointerIn = true;

        UpdateSelected();

        this.UICreatureSMOverviewPanelScript.ButtonActionSMSlotPointerIn(this);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
        // The hover state is cleared before the detail panel is hidden through the overview panel.
        isPointerIn = false;

        UpdateSelected();

        this.UICreatureSMOverviewPanelScript.ButtonActionSMSlotPointerOut();
	}
    #endregion
}
