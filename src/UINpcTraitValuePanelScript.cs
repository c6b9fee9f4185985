/*
 * Shows one trait slot of a creature or colonist, and the IS_MAIN_MENU and IS_COLONIST_MENU
 * inspector flags select how it behaves. In the main menu, a click asks the colonist edit panel to
 * open the trait picker for this slot's Index. Elsewhere, clicks and hovers are forwarded to the
 * overview panel bound by ReInitInGame. In the colonist menu, hovering starts a cooldown timer
 * that Update advances each frame; when it fires, the trait's description and effect points are
 * pushed to the shared trait info panel, and leaving the slot clears that panel. A static flag
 * lets the next slot entered show its info at once if the panel was open on the slot just left.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using UnityEngine.EventSystems;
public class UINpcTraitValuePanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] public bool IS_MAIN_MENU = false;
    [SerializeField] public bool IS_COLONIST_MENU = false;

    [SerializeField] Image imagePanel;

    [SerializeField] TextMeshProUGUI textTitle;

    #region PUBLIC VARIABLES

    public bool IsSelected = false;
    public bool IsEnabled = true;

    public int Index = 0;

    /// <summary>
    /// Set only by ReInitInGame. Every non-main-menu pointer event calls into it, so such slots
    /// must be initialised with ReInitInGame rather than ReInit.
    /// </summary>
    private UICreatureGEOverviewPanelScript UICreatureGEOverviewPanelScript;

    public NpcTraitInfo NpcTraitInfo;

    #endregion

    #region PRIVATE VARIABLES

    private bool isPointerIn = false;

    /// <summary>
    /// Shared by all instances. It is set when the pointer leaves a slot whose timer had fired, and
    /// cleared at the start of every instance's Update, so it only bridges a move straight from one
    /// slot to the next.
    /// </summary>
    private static bool isMainClosedThisFrame = false;

    /// <summary>
    /// Hover delay before the info panel opens; 0.33 is passed to the timer's constructor.
    /// </summary>
    private SyncTimerCoolDown syncTimerMainMenu = new SyncTimerCoolDown(0.33f);
    #endregion

    public void ReInit(NpcTraitInfo n, int index)
    {
        this.NpcTraitInfo = n;
        textTitle.text = n.Title;
        this.Index = index;

        UpdateSelected();
    }

    public void ReInitInGame(UICreatureGEOverviewPanelScript u, NpcTraitInfo n, int index)
    {
        this.NpcTraitInfo = n;
        this.UICreatureGEOverviewPanelScript = u;
        textTitle.text = n.Title;
        this.Index = index;

        UpdateSelected();
    }

    /// <summary>
    /// Hover lifts the panel from shade 40 to 50, and IsSelected overrides both with 60.
    /// </summary>
    private void UpdateSelected()
    {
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

    private void Update()
    {
        UpdateMainMenuTimer();
    }

    private void UpdateMainMenuTimer()
    {
        // The flag is cleared before the early return, so idle slots reset it too, and whichever
        // slot updates first each frame clears it.
        isMainClosedThisFrame = false;

        // The timer only advances for colonist-menu slots that are under the pointer.
        if(!IS_COLONIST_MENU || !this.isPointerIn)
        {
            return;
        }

        this.syncTimerMainMenu.UpdateAsync();

        // When Check reports true, the info panel is filled from this trait with the same
        // arguments the enter handler uses.
        if(this.syncTimerMainMenu.Check())
        {
            MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.UITraitInfoPanelScript.ReInit(this.NpcTraitInfo.Description, this.NpcTraitInfo.EffectPoints, this.NpcTraitInfo, false, false, false, true, false);
        }
    }

    #region INTERFACES

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // The two branches are exclusive, so each click goes either to the trait picker or to the
        // overview panel.
        if(IS_MAIN_MENU)
        {
            MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.ButtonActionOpenTraitSelectMenu(this.Index);
        }

        if(!IS_MAIN_MENU)
        {
            this.UICreatureGEOverviewPanelScript.ButtonActionTraitSlot(this);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.isPointerIn = true;
        UpdateSelected();

        // Outside the main menu, entering reports the hover and also runs the same slot action as
        // a click.
        if (!IS_MAIN_MENU)
        {
            this.UICreatureGEOverviewPanelScript.ButtonActionTraitSlotPointerIn(this);
            this.UICreatureGEOverviewPanelScript.ButtonActionTraitSlot(this);
        }

        if (IS_COLONIST_MENU)
        {
            // If the info panel was open on the slot just left, this trait is shown straight away
            // and the timer is set to its maximum. Otherwise SetMin restarts the wait.
            if (UINpcTraitValuePanelScript.isMainClosedThisFrame)
            {
                //SHOW
                MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.UITraitInfoPanelScript.ReInit(this.NpcTraitInfo.Description, this.NpcTraitInfo.EffectPoints, this.NpcTraitInfo, false, false, false, true, false);
                this.syncTimerMainMenu.SetMax();
                UINpcTraitValuePanelScript.isMainClosedThisFrame = false;
            }
            else
            {
                this.syncTimerMainMenu.SetMin();
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.isPointerIn = false;
        UpdateSelected();

        if (!IS_MAIN_MENU)
        {
            this.UICreatureGEOverviewPanelScript.ButtonActionTraitSlotPointerOut();
        }

        if (IS_COLONIST_MENU)
        {
            // Checked before SetMin resets the timer, so the flag records whether the info panel
            // was showing for this slot.
            if(this.syncTimerMainMenu.Check())
            {
                UINpcTraitValuePanelScript.isMainClosedThisFrame = true;
            }

            this.syncTimerMainMenu.SetMin();
            MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.UITraitInfoPanelScript.SetNull();
        }
    }

    #endregion
}
