/*
 * Displays one expectation slot in a creature overview list. ReInit fills the slot from an
 * expectation container, and ReInitNull turns it into a disabled placeholder. UpdateSelected
 * recolors the slot from the IsDisabled, IsMet and hover flags. Pointer events update the hover
 * flag and pass clicks and hover changes to the owning overview panel, which receives this slot as
 * the argument.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UINpcExpectationValuePanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    #region Fields

    //IMAGE
    [SerializeField]
    private Image imagePanel = null;
    [SerializeField]
    private Image imageCheckMark = null;
    [SerializeField]
    private Image imageTraitInfluence = null;
    [SerializeField]
    private Image imageUnknown = null;

    //TEXT
    [SerializeField]
    private TextMeshProUGUI textTitle = null;

    //SELECTED
    public NpcExpectationInfoContainer NpcExpectationInfoContainer = null;
    public UICreatureGEOverviewPanelScript UICreatureGEOverviewPanelScript = null;
    public bool IsDisabled = false;
    public bool IsMet = false;
    public int Index = -1;

    //BOOL
    private bool isPointerIn = false;

    #endregion

    #region General

    /// <summary>
    /// Stores the owner and the data, then works out the icons. The check mark follows IsMet. The
    /// trait icon shows only for an unmet expectation whose trait lookup returns at least one
    /// entry.
    /// </summary>
    public void ReInit(UICreatureGEOverviewPanelScript u, NpcExpectationInfoContainer n, int index)
    {
        UICreatureGEOverviewPanelScript = u;
        NpcExpectationInfoContainer = n;
        CreateText(n);
        Index = index;
        imageCheckMark.enabled = n.IsMet;
        IsMet = n.IsMet;
        imageTraitInfluence.enabled = n.IsMet == false && NpcTraitManager.IsInfluencedByAnyTrait(n, n.npcTraitInfos).Count > 0;
        IsDisabled = false;
        imageUnknown.enabled = false;
        UpdateSelected();
    }

    /// <summary>
    /// NpcExpectationInfoContainer, Index and IsMet keep their old values; only the visuals and
    /// IsDisabled change. The slot then ignores clicks and no longer passes hover to the owner.
    /// </summary>
    public void ReInitNull()
    {
        textTitle.text = string.Empty;
        IsDisabled = true;
        imageUnknown.enabled = true;
        imageCheckMark.enabled = false;
        imageTraitInfluence.enabled = false;
        UpdateSelected();
    }

    private void CreateText(NpcExpectationInfoContainer n)
    {
        string text = NpcExpectationManager.CreateNpcExpectionInfoTitle(n, null);
        textTitle.text = text;
    }

    #endregion

    #region Update

    /// <summary>
    /// Disabled and met slots share the 15 panel color, and a disabled slot keeps its last text
    /// color. Only an unmet, enabled slot reacts to hover: it uses 50 while the pointer is in and
    /// 40 otherwise.
    /// </summary>
    private void UpdateSelected()
    {
        if (IsDisabled)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_15;
        }
        else
        {
            if (IsMet)
            {
                textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_15;
            }
            else
            {
                textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
                if (isPointerIn)
                {
                    imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;
                }
                else
                {
                    imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
                }
            }
        }
    }

    #endregion

    #region Action

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        //DISABLED
        if (IsDisabled == true)
        {
            return;
        }
        UICreatureGEOverviewPanelScript.ButtonActionExpectationSlot(this);
    }

    /// <summary>
    /// Hover state is recorded and the color refreshed before the disabled check, so a placeholder
    /// still tracks the pointer. Passing the event on relies on the owner that ReInit set.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        UpdateSelected();
        //DISABLED
        if (IsDisabled == true)
        {
            return;
        }
        UICreatureGEOverviewPanelScript.ButtonActionExpectationSlotPointerIn(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();
        //DISABLED
        if (IsDisabled == true)
        {
            return;
        }
        UICreatureGEOverviewPanelScript.ButtonActionExpectationSlotPointerOut();
    }

    #endregion
}
