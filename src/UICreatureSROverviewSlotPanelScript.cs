/*
 * One hoverable relationship row in the overview list. SetAction stores the owning overview panel,
 * and it must run before any pointer event because the handlers call that owner without a null
 * check. Click, enter and exit forward this row's NpcRelationShipInfo to the owner, which opens or
 * hides the detail panel. The background is recomputed every frame from IsEnabled, hover state and
 * is2.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICreatureSROverviewSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    public RectTransform RectTransformThis;

    [SerializeField]
    public RectTransform RectTransformText;

    [SerializeField]
    public TextMeshProUGUI TextTitle;

    [SerializeField]
    public UINpcFaceSetPanelScript uiNpcFacePanelScript;

    [SerializeField]
    public TextMeshProUGUI TextValue;

    [SerializeField]
    private Image imagePanel;

    [SerializeField]
    public Image imageAIPlayerColor;

    [SerializeField]
    public Image imageLove;

    Action<NpcRelationShipInfo> action;

    bool isPointerIn;

    public Npc Npc;

    public NpcRelationShipInfo NpcRelationShipInfo;

    public bool IsEnabled = true;

    /// <summary>
    /// Set by the owner at creation from the row index. It chooses COLOR_PANEL_DEFAULT_15 over the
    /// general background.
    /// </summary>
    public bool is2;

    UICreatureSROverviewPanelScript UICreatureSROverviewPanelScript;

    public void SetAction(UICreatureSROverviewPanelScript u, Action<NpcRelationShipInfo> action)
    {
        this.action = action;
        UICreatureSROverviewPanelScript = u;
    }

    public void SetEnabled(bool isEnabled)
    {
        IsEnabled = isEnabled;
        UpdateSelected();
    }

    private void Update()
    {
        UpdateSelected();
    }

    /// <summary>
    /// A disabled row ignores hover and shows only its alternating shade. An enabled row under the
    /// pointer uses COLOR_PANEL_DEFAULT_40.
    /// </summary>
    private void UpdateSelected()
    {
        if (!IsEnabled)
        {
            imagePanel.color = is2 ? MainManager.Constants.COLOR_PANEL_DEFAULT_15 : MainManager.Constants.COLOR_BACKGROUND_GENERAL;
            return;
        }

        if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
        else
        {
            imagePanel.color = is2 ? MainManager.Constants.COLOR_PANEL_DEFAULT_15 : MainManager.Constants.COLOR_BACKGROUND_GENERAL;
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        UICreatureSROverviewPanelScript.ButtonActionSRSlot(NpcRelationShipInfo);
    }

    /// <summary>
    /// Highlights the row first, then calls the owner's pointer-in and click paths. Both open the
    /// detail panel for this row when the owner has an NPC.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        UpdateSelected();
        UICreatureSROverviewPanelScript.ButtonActionSRSlotPointerIn(NpcRelationShipInfo);
        UICreatureSROverviewPanelScript.ButtonActionSRSlot(NpcRelationShipInfo);
    }

    /// <summary>
    /// Drops the highlight and lets the owner hide the detail panel.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();
        UICreatureSROverviewPanelScript.ButtonActionSRSlotPointerOut();
    }
}
