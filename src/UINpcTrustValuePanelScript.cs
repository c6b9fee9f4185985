/*
 * Shows one trust level of a creature in the in-game overview: its title, current-versus-required
 * points with a fill bar, and one icon per trust action. ReInitInGame binds the overview panel and
 * trust data, and it must run before any pointer event, because clicks and hovers are forwarded to
 * that panel. An invisible level hides its points behind a question mark, and a marked level swaps
 * points and bar for a check mark. The main-player flag chooses between the enabled and disabled
 * bar and icon colors. Icons come from a pool that grows on demand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using UnityEngine.EventSystems;

public class UINpcTrustValuePanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] Image imagePanel;

    [SerializeField] Image imageQuestionMark;
    [SerializeField] Image imageCheckMark;

    [SerializeField] TextMeshProUGUI textTitle;
    [SerializeField] TextMeshProUGUI textPoints;

    [SerializeField] GameObject goBar;
    [SerializeField] Image imageBar;

    [SerializeField] Color colorBarsEnabled;
    [SerializeField] Color colorBarDisabled;

    [SerializeField] Color colorIconsEnabled;
    [SerializeField] Color colorIconsDisabled;

    [SerializeField] GameObject prefabIcon;
    [SerializeField] RectTransform parentIcons;

    #region PUBLIC VARIABLES

    public bool IsSelected = false;
    public bool IsEnabled = true;

    public int Index = 0;

    private UICreatureGEOverviewPanelScript UICreatureGEOverviewPanelScript;

    public NpcTrustInfo NpcTrustInfo;

    #endregion

    #region PRIVATE VARIABLES

    private bool isPointerIn = false;

    [SerializeField] private List<Image> uiIcons = new List<Image>();
    #endregion

    public void ReInitInGame(UICreatureGEOverviewPanelScript u, NpcTrustInfo n, float currentTrustLevel, int index, bool isVisible, bool isMarked, bool isMainPlayer)
    {
        this.NpcTrustInfo = n;
        this.UICreatureGEOverviewPanelScript = u;
        textTitle.text = n.Title;
        // Points use the format 0.#, so 7.3 of 10 reads 7.3/10 and the bar fills to about 0.73.
        // Clamp01 keeps an overshoot such as 12 of 10 at a full bar.
        textPoints.text = currentTrustLevel.ToString("0.#") + "/" + n.TrustValueRequired.ToString("0.#");
        imageBar.fillAmount = Mathf.Clamp01(currentTrustLevel / n.TrustValueRequired);

        this.imageBar.color = isMainPlayer ? this.colorBarsEnabled : this.colorBarDisabled;

        this.Index = index;

        // SetUp decides which elements show and TrySetUpIcons fills the icon row. SetEnabled then
        // greys the whole panel when the level isn't visible.
        SetUp(isVisible, isMarked, isMainPlayer);
        TrySetUpIcons(isVisible, isMarked, isMainPlayer);

        SetEnabled(isVisible);

        UpdateSelected();
    }

    private void SetUp(bool isVisible, bool isMarked, bool isMainPlayer)
    {
        // A hidden level shows the question mark in place of the points, check mark and bar.
        if(!isVisible)
        {
            textPoints.enabled = false;
            imageCheckMark.enabled = false;

            imageQuestionMark.enabled = true;

            goBar.SetActive(false);
        }
        else
        {
            textTitle.enabled = true;

            // A marked level replaces the points text and bar with the check mark. An unmarked
            // level shows the points and bar.
            textPoints.enabled = !isMarked;
            imageCheckMark.enabled = isMarked;

            imageQuestionMark.enabled = false;

            goBar.SetActive(!isMarked);
        }

    }

    private void TrySetUpIcons(bool isVisible, bool isMarked, bool isMainPlayer)
    {
        // Every pooled icon is hidden first, so a hidden level shows none and a shorter list
        // leaves no stale icons.
        foreach (var e in this.uiIcons)
        {
            e.gameObject.SetActive(false);
        }

        if (!isVisible)
        {
            return;
        }

        for (int i = 0; i < this.NpcTrustInfo.NpcTrustActions.Count; i++)
        {
            // An index past the pool's end creates a new icon, which CreateAndLinkPanelPrefab
            // links into uiIcons.
            Image a = i < this.uiIcons.Count ? this.uiIcons[i] : UITools.CreateAndLinkPanelPrefab<Image>(prefabIcon, parentIcons, uiIcons);

            a.gameObject.SetActive(true);

            a.sprite = this.NpcTrustInfo.NpcTrustActions[i].SpriteIcon;
            // Icons take the enabled color only when the level is both marked and for the main
            // player.
            a.color = (isMarked && isMainPlayer) ? this.colorIconsEnabled : colorIconsDisabled;
        }
    }

    public void SetEnabled(bool isEnabled)
    {
        this.IsEnabled = isEnabled;
        UpdateSelected();
    }

    /// <summary>
    /// Disabled panels stay at shade 30 and ignore hover and selection. Otherwise hover moves the
    /// shade from 40 to 50, and IsSelected overrides it with 60.
    /// </summary>
    private void UpdateSelected()
    {
        if (!this.IsEnabled)
        {
            this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_30;
            return;
        }

        if (this.isPointerIn)
        {
            this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;
        }
        else
        {
            this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }

        if (this.IsSelected)
        {
            this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_60;
        }
    }

    public void ButtonActionNext()
    {

    }

    public void ButtonActionPrev()
    {

    }

    #region INTERFACES

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        this.UICreatureGEOverviewPanelScript.ButtonActionTrustSlot(this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.isPointerIn = true;
        UpdateSelected();

        // Entering reports the hover and also runs the same slot action as a click.
        this.UICreatureGEOverviewPanelScript.ButtonActionTrustSlotPointerIn(this);
        this.UICreatureGEOverviewPanelScript.ButtonActionTrustSlot(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.isPointerIn = false;
        UpdateSelected();

        // Leaving only reports the hover end and does not repeat the slot action.
        this.UICreatureGEOverviewPanelScript.ButtonActionTrustSlotPointerOut();
    }

    #endregion
}
