/*
 * Drives one selectable row in a trait picker list. ReInit binds a trait, the owning picker and a
 * slot index, and shows the title. SetSelected, SetEnabled and SetLocked switch the marker images
 * and the text and panel colors. Pointer events recolor the panel and tell the owning picker where
 * to place its info panel. A click on an enabled, unlocked row sends the trait's ID and this row's
 * Index to the colonist edit panel, so Index must match the slot it is meant to fill. ReInit must
 * run before any pointer event, because the hover and click handlers read the references it sets.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using UnityEngine.EventSystems;

public class UINpcTraitSelectSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] Image imagePanel;

    [SerializeField] TextMeshProUGUI textTitle;

    [SerializeField] Image imageSelected;
    [SerializeField] Image imageSelectedThis;
    [SerializeField] Image imageLocked;

    #region PUBLIC VARIABLES

    public bool IsSelected = false;
    public bool IsThisSelected = false;
    public bool IsConflicting = false;
    public bool IsLocked = false;
    public bool IsEnabled = true;

    public int Index = 0;

    public NpcTraitInfo NpcTraitInfo;

    public UINpcTraitSelectPanelScript UINpcTraitSelectPanelScript;

    #endregion

    #region PRIVATE VARIABLES

    /// <summary>
    /// True between OnPointerEnter and OnPointerExit. UpdateSelected uses it to pick the brighter
    /// hover shade.
    /// </summary>
    private bool isPointerIn = false;

    #endregion

    public void ReInit(UINpcTraitSelectPanelScript u, NpcTraitInfo n, int index)
    {
        this.UINpcTraitSelectPanelScript = u;
        textTitle.text = n.Title;
        this.NpcTraitInfo = n;
        this.Index = index;

        UpdateSelected();
    }

    /// <summary>
    /// Re-reads only the title from the bound trait and leaves colors and state alone. NpcTraitInfo
    /// must already have been set by ReInit.
    /// </summary>
    public void ReloadRLF()
    {
        textTitle.text = this.NpcTraitInfo.Title;
    }

    /// <summary>
    /// Enabled rows get the general text color and the 40 panel shade. Disabled rows get the
    /// disabled text color and a zero-alpha panel. The marker images are not touched here.
    /// </summary>
    public void SetEnabled(bool isEnabled)
    {
        this.IsEnabled = isEnabled;

        if (this.IsEnabled)
        {
            this.textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
        else
        {
            this.textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_0_ALPHA;
        }
    }

    public void SetLocked(bool isLocked)
    {
        this.IsLocked = true;

        this.textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
        this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_0_ALPHA;

        UpdateSelected();

        if(this.IsLocked)
        {
            // A locked row hides both selection markers and shows only the lock icon.
            // UpdateSelected returns early while IsLocked is set, so later hovering no longer
            // recolors this panel.
            this.imageSelectedThis.enabled = false;
            this.imageSelected.enabled = false;

            this.imageLocked.enabled = true;
        }
    }

    /// <summary>
    /// imageSelected marks a row as chosen somewhere, and imageSelectedThis marks it as chosen for
    /// the slot being edited. Each branch calls SetEnabled, and the second branch runs last, so the
    /// final enabled state follows isThisSelected alone. For example, (true, false) shows
    /// imageSelected yet leaves the row enabled and clickable.
    /// </summary>
    public void SetSelected(bool isSelected, bool isThisSelected)
    {
        this.IsSelected = isSelected;
        this.IsThisSelected = isThisSelected;

        if(isSelected)
        {
            this.imageSelected.enabled = true;
            SetEnabled(false);
        }
        else
        {
            this.imageSelected.enabled = false;
            SetEnabled(true);
        }

        if(isThisSelected)
        {
            this.imageSelectedThis.enabled = true;
            SetEnabled(false);
        }
        else
        {
            this.imageSelectedThis.enabled = false;
            SetEnabled(true);
        }
    }

    /// <summary>
    /// Picks the panel shade from the enabled and hover state. Enabled rows go from 40 to 50 on
    /// hover, and disabled rows go from zero alpha to 20. Locked rows keep whatever color SetLocked
    /// gave them.
    /// </summary>
    private void UpdateSelected()
    {
        if(this.IsLocked)
        {
            return;
        }

        if (!this.IsEnabled)
        {
            if (this.isPointerIn)
            {
                this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
            }
            else
            {
                this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_0_ALPHA;
            }
        }
        else
        {
            if (this.isPointerIn)
            {
                this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;
            }
            else
            {
                this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
            }
        }
    }

    #region INTERFACES

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // A row that SetSelected or SetLocked greyed out cannot be picked.
        if (IsEnabled && !IsLocked)
        {
            MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.ButtonActionSelectNewTraitOnIndex(this.NpcTraitInfo.ID, this.Index);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        UpdateSelected();

        // The owning picker receives this row and the new hover flag, so one call serves both
        // enter (true) and exit (false).
        this.UINpcTraitSelectPanelScript.SetInfoPanelAtPosition(this, this.isPointerIn);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();

        this.UINpcTraitSelectPanelScript.SetInfoPanelAtPosition(this, this.isPointerIn);
    }

    #endregion
}
