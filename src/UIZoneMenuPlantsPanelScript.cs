/*
 * Drives the menu for the player's currently selected plant zone. It shows the chosen plant, slot
 * and plant counts, and harvest times, and offers buttons to choose or clear the plant, toggle
 * seeding priority, rename, delete, forbid and change priority. ReInit copies the player's current
 * plant zone into TerrainZonePlants and sets every text and enabled state, and Update then calls
 * UpdateInfos each frame while the panel is shown. Choosing a plant passes through two child
 * panels: ButtonActionAdd opens the select list, and that list calls back ButtonActionSelect,
 * which opens the set panel. Init must run first, because it wires the priority button callbacks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIZoneMenuPlantsPanelScript : MonoBehaviour
{

    [SerializeField] private UIShiftHider uiShiftHider = default;

    [SerializeField] private UINamePanelResizer uiNamePanelResizer = default;
    [SerializeField] private UIMainSelectButtonPanelScript uiButtonDelete = default;
    [SerializeField] private UIMainSelectButtonPanelScript uiButtonEdit = default;
    [SerializeField] private UIMainSelectButtonPanelScript uiButtonInfo = default;
    [SerializeField] private Image imagePlant = default;
    [SerializeField] private TextMeshProUGUI textPlantTitle = default;
    [SerializeField] private TextMeshProUGUI textSlotsCount = default;
    [SerializeField] private TextMeshProUGUI textPlantsCount = default;
    [SerializeField] private TextMeshProUGUI textPlantsHarvestCount = default;
    [SerializeField] private TextMeshProUGUI textPlantsHarvestNextTime = default;
    [SerializeField] private TextMeshProUGUI textPlantsHarvestLastTime = default;
    [SerializeField] private UIButtonCheckMark uiButtonCheckMarkPriorizeSeeding = default;
    [SerializeField] public UIZoneMenuPlantsSelectPanelScript uiZoneMenuPlantsSelectPanelScript = default;
    [SerializeField] public UIZoneMenuPlantsSetPanelScript uiZoneMenuPlantsSetPanelScript = default;

    [SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonAdd = default;
    [SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonClear = default;
    [SerializeField] private UIPriorityButtonPanelScript uiPriorityButton = default;
    [SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonForbid = default;

    /// <summary>
    /// The zone captured by the last ReInit. UpdateInfos and several buttons use this field, while
    /// others read the player's current zone directly, so the two can differ until ReInit runs
    /// again.
    /// </summary>
    public TerrainZonePlants TerrainZonePlants;


    /// <summary>
    /// Registers the up and down handlers with the priority control. It is needed once, before the
    /// control is used.
    /// </summary>
    public void Init()
    {
        uiPriorityButton.Init(ButtonActionPriorityUp, ButtonActionPriorityDown);
    }

    public void SetActive()
    {
        uiShiftHider.SetActive(true);
    }

    public void ReInit()
    {
        // With no player or no current plant zone, ReInit returns before showing the panel, so the
        // previous contents and field stay as they were.
        if (MainManager.MainPlayer == null) return;
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants == null) return;

        TerrainZonePlants = MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants;
        if (TerrainZonePlants == null) return;
        uiShiftHider.SetActive(true);

        // There are two display states. With no plant chosen, the menu shows a placeholder title,
        // hides the image, labels the add button "choose" and disables clear. With a plant chosen,
        // it shows the plant's title and sprite and labels the button "change".
        if (TerrainZonePlants.ItemTerrainPlantAllowed == null)
        {
            textPlantTitle.text = LanguageManager.GetEntry("ui_ingame_plantzone_menu_msg_no_plant_selected");
            imagePlant.enabled = false;
            uiSelectButtonAdd.SetText(LanguageManager.GetEntry("ui_general_choose_title"));
            uiSelectButtonClear.SetEnabled(false);
        }
        else
        {
            textPlantTitle.text = TerrainZonePlants.ItemTerrainPlantAllowed.PSIItem.Title;
            imagePlant.enabled = true;
            imagePlant.sprite = TerrainZonePlants.ItemTerrainPlantAllowed.PSIItem.ItemSprite;
            uiSelectButtonAdd.SetText(LanguageManager.GetEntry("ui_general_change_title"));
            uiSelectButtonClear.SetEnabled(true);
        }

        uiButtonCheckMarkPriorizeSeeding.SetOn(TerrainZonePlants.IsPriorizeSeeding);

        // Enabled states are set in two layers. This layer disables the controls when IsWFSV is
        // true, and the ownership check further down can only disable what is still enabled. For
        // example, if IsWFSV is true, add stays disabled even for the owner. If it is false and
        // the player is neither owner nor a debug fake owner, add is disabled further down.
        uiSelectButtonAdd.SetEnabled(!TerrainZonePlants.IsWFSV());
        // This overrides the clear state chosen above, because clear also needs a plant to be
        // chosen.
        uiSelectButtonClear.SetEnabled(!TerrainZonePlants.IsWFSV() && TerrainZonePlants.ItemTerrainPlantAllowed != null);
        uiButtonCheckMarkPriorizeSeeding.SetEnabled(!TerrainZonePlants.IsWFSV());
        // The set button inside the child set panel follows the same IsWFSV rule.
        uiZoneMenuPlantsSetPanelScript.uiSelectButtonSet.SetEnabled(!TerrainZonePlants.IsWFSV());
        uiButtonInfo.SetEnabled(TerrainZonePlants.ItemTerrainPlantAllowed != null);

        // The select list is refreshed even when hidden, so its selected mark follows the zone's
        // current plant.
        uiZoneMenuPlantsSelectPanelScript.ReInitOnly(TerrainZonePlants);
        UpdateInfos();

        // The name panel takes its colour from the owning player's menu name-panel colour.
        uiNamePanelResizer.ReInit(TerrainZonePlants.Name, AIPlayerManager.GetGeneralMaterials(TerrainZonePlants.NTIdentity.OwnerID).MCs.ColorMenuNamePanels);

        // Delete, edit, forbid and priority depend only on IsMainOwner. Add, clear and seeding
        // priority below also accept the debug fake-owner check.
        uiButtonDelete.SetEnabled(TerrainZonePlants.NTIdentity.IsMainOwner());
        uiButtonEdit.SetEnabled(TerrainZonePlants.NTIdentity.IsMainOwner());

        RecheckForbidButton();

        if (uiSelectButtonAdd.IsEnabled) uiSelectButtonAdd.SetEnabled(TerrainZonePlants.NTIdentity.IsMainOwner() || DebugSettings.IS_FAKE_OWNER(TerrainZonePlants.NTIdentity.OwnerID));
        if (uiSelectButtonClear.IsEnabled) uiSelectButtonClear.SetEnabled(TerrainZonePlants.NTIdentity.IsMainOwner() || DebugSettings.IS_FAKE_OWNER(TerrainZonePlants.NTIdentity.OwnerID));
        if (uiButtonCheckMarkPriorizeSeeding.IsEnabled) uiButtonCheckMarkPriorizeSeeding.SetEnabled(TerrainZonePlants.NTIdentity.IsMainOwner() || DebugSettings.IS_FAKE_OWNER(TerrainZonePlants.NTIdentity.OwnerID));

        SetPriorityActive();
    }

    /// <summary>
    /// Refreshes only the priority value and the forbid button, without a full ReInit.
    /// RecheckForbidButton expects TerrainZonePlants to have been set by an earlier ReInit.
    /// </summary>
    public void ReInitOpen()
    {
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants == null) return;

        uiPriorityButton.ReInit(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.BCMPriorityController.Priority, 9);

        RecheckForbidButton();
    }

    /// <summary>
    /// Ownership is read from the cached field, but the forbid highlight comes from the player's
    /// current zone.
    /// </summary>
    private void RecheckForbidButton()
    {
        uiSelectButtonForbid.SetEnabled(TerrainZonePlants.NTIdentity.IsMainOwner());
        uiSelectButtonForbid.SetImageSelectedRed(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.BCMForbidController.IsForbid);
    }

    private void SetPriorityActive()
    {
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants == null) return;

        uiPriorityButton.SetEnabled(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.NTIdentity.IsMainOwner());
        uiPriorityButton.ReInit(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.BCMPriorityController.Priority, 9);
    }

    /// <summary>
    /// Polls every frame. UpdateInfos returns at once when no zone is cached or the panel is
    /// hidden.
    /// </summary>
    protected void Update()
    {
        UpdateInfos();
    }
    
    public void UpdateInfos()
    {
        if (TerrainZonePlants == null || !uiShiftHider.IS_ACTIVE) return;

        textSlotsCount.text = TerrainZonePlants.TerrainBlockZoneAreaDict.Count.ToString();
        textPlantsCount.text = TerrainZonePlants.GetPlantCount().ToString();
        textPlantsHarvestCount.text = TerrainZonePlants.GetPlantHarvestCount().ToString();
        // A next time of float.MaxValue and a last time of 0 are both shown as "-" instead of a
        // converted time.
        float nextTime = TerrainZonePlants.GetPlantNextToHarvestTime();
        float lastTime = TerrainZonePlants.GetPlantLastToHarvestTime();
        textPlantsHarvestNextTime.text = nextTime == float.MaxValue ? "-" : NTTimeManager.ConvertToCoolMappedValue(nextTime);
        textPlantsHarvestLastTime.text = lastTime == 0f ? "-" : NTTimeManager.ConvertToCoolMappedValue(lastTime);
    }

    private void CloseAllStandardPanels()
    {
        MainManager.UIManager.UINameChangePanelScript.SetNull();
        MainManager.UIManager.UIIngameSurePanelScript.SetNull();
        MainManager.UIManager.UIItemInfoPanelScript.SetNull();
    }

    /// <summary>
    /// Closes the shared rename, confirmation and item-info panels as well as this menu's own
    /// select and set panels, so only one sub-panel is open after a button opens its own.
    /// </summary>
    private void CloseAllPanels()
    {
        MainManager.UIManager.UINameChangePanelScript.SetNull();
        MainManager.UIManager.UIIngameSurePanelScript.SetNull();
        MainManager.UIManager.UIItemInfoPanelScript.SetNull();

        uiZoneMenuPlantsSelectPanelScript.SetNull();
        uiZoneMenuPlantsSetPanelScript.SetNull();
    }

    public void CloseInfoMenu()
    {
        MainManager.UIManager.UIItemInfoPanelScript.SetNull();
    }

    /// <summary>
    /// Closing is done by clearing the mode on the mode change manager rather than by hiding this
    /// panel here.
    /// </summary>
    public void ButtonActionClose()
    {
        MainManager.ModeChangeManager.SetModeNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionEdit()
    {
        if (TerrainZonePlants == null) return;

        CloseAllPanels();
        // The rename panel is opened with the current zone's name as its starting text and submits
        // through the zone manager's rename sender.
        MainManager.UIManager.UINameChangePanelScript.ReInitDefault(MainManager.TerrainZoneManager.SendSetNewTerrainZoneName,
            MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants, UIManager.POSITION_PLANTZONEMENU_NORMAL,
            MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.Name);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionInfo()
    {
        if (TerrainZonePlants == null) return;
        if (TerrainZonePlants.ItemTerrainPlantAllowed == null) return;

        // Uses the plant stored on the player's current zone; the guard above checks the cached
        // field.
        CloseAllPanels();
        MainManager.UIManager.UIItemInfoPanelScript.ReInit(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.ItemTerrainPlantAllowed, UIManager.POSITION_PLANTZONEMENU_NORMAL, -1f);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionDelete()
    {
        if (TerrainZonePlants == null) return;

        // Delete only opens a confirmation. Its yes action calls the player zone controller's
        // delete, and no action is passed for no. Unlike the other buttons, only the item-info
        // panel is closed here, not all panels.
        MainManager.UIManager.UIIngameSurePanelScript.ReInit(this, () => MainManager.MainPlayer.PlayerZoneController.ButtonDeleteActionYes(), null,
            UIManager.POSITION_PLANTZONEMENU_NORMAL, "ui_ingame_suremenu_msg", TerrainZonePlants.Name);

        MainManager.UIManager.UIItemInfoPanelScript.SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionAdd()
    {
        if (TerrainZonePlants == null) return;

        CloseAllPanels();
        uiZoneMenuPlantsSelectPanelScript.ReInit(TerrainZonePlants);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionSelect(ItemTerrainPlant item)
    {
        if (TerrainZonePlants == null) return;

        // Passes true when the picked item is already the zone's plant, which shows the mark and
        // disables the set button in the set panel.
        uiZoneMenuPlantsSetPanelScript.ReInit(item, TerrainZonePlants.ItemTerrainPlantAllowed == item);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionClear()
    {
        // Sends the clear request only if a current zone exists, but the panels are closed in
        // either case.
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants != null)
        {
            MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.NTSendClearPlant();
        }
        CloseAllPanels();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionPriorizeSeeding(UIButtonCheckMark u)
    {
        if (TerrainZonePlants == null) return;

        // The check mark is set from IsPriorizeSeeding as read right after the toggle call.
        TerrainZonePlants.NTStateUpdateClientPriorizeSeeding();
        u.SetOn(TerrainZonePlants.IsPriorizeSeeding);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void SetNull()
    {
        // Hides the child and shared panels before hiding this menu itself.
        CloseAllPanels();
        uiShiftHider.SetActive(false);
    }

    public void ButtonActionPriorityUp()
    {
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants == null) return;

        // Raises the priority by 1 and redraws the control from the value read back. Down does the
        // same with -1 and plays a deeper click.
        MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.BCMPriorityController.ChangePriority(1);
        uiPriorityButton.ReInit(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.BCMPriorityController.Priority, 9);

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionPriorityDown()
    {
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants == null) return;

        MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.BCMPriorityController.ChangePriority(-1);
        uiPriorityButton.ReInit(MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.BCMPriorityController.Priority, 9);

        AudioKeys.Play("aui_ui_click00_deep");
    }

    public void ButtonActionForbid()
    {
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants == null) return;

        // After sending the forbid toggle, the sound is chosen from IsForbid as read right after
        // the call: the normal click when it reads forbidden, and the deep click otherwise.
        MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.SendNTUpdateStateBuildForbidModuleClient();
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.BCMForbidController.IsForbid)
            AudioKeys.Play("aui_ui_click00");
        else
            AudioKeys.Play("aui_ui_click00_deep");
    }
}
