/*
 * Drives the menu for the player's current item zone, kept in TerrainZoneTrade. It shows the
 * zone's name panel, a fixed info text, rename and delete buttons, and a priority control. Init
 * wires the priority callbacks and builds the info text once. ReInit caches the zone, shows the
 * panel and sets the name and ownership states. Unlike the plants menu, every action here uses the
 * cached field rather than re-reading the player's current zone.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIZoneMenuTradePanelScript : MonoBehaviour
{

    [SerializeField] private UIShiftHider uiShiftHider = default;

    [SerializeField] private UINamePanelResizer uiNamePanelResizer = default;
    [SerializeField] private UIMainSelectButtonPanelScript uiButtonDelete;
    [SerializeField] private UIMainSelectButtonPanelScript uiButtonEdit;
    [SerializeField] private UIPriorityButtonPanelScript uiPriorityButton = default;
    [SerializeField] public TextMeshProUGUI textInfo = default;

    public TerrainZoneItems TerrainZoneTrade;


    public void Init()
    {
        uiPriorityButton.Init(ButtonActionPriorityUp, ButtonActionPriorityDown);
        // The info text is built once: a meter string for 25 is substituted into the localized
        // entry, and colour markers are then replaced with the key text colour.
        string s = LanguageManager.GetEntryAndReplaceValues("ui_ingame_tardezone_menu_infomsg", new string[] { Settings.CreateMeterString(25) });
        textInfo.text = LanguageManager.ReplaceColors(s, true, MainManager.Constants.COLOR_KEY_TEXT);
    }

    public void ReInit()
    {
        if (MainManager.MainPlayer == null) return;
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems == null) return;

        // Stays set after SetNull, so ReInitOpen and the buttons keep acting on the last zone
        // shown until the next ReInit replaces it.
        TerrainZoneTrade = MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems;

        uiShiftHider.SetActive(true);

        UpdateInfos();
        uiNamePanelResizer.ReInit(TerrainZoneTrade.Name, AIPlayerManager.GetGeneralMaterials(TerrainZoneTrade.NTIdentity.OwnerID).MCs.ColorMenuNamePanels);

        // Rename and delete are enabled only for the zone's main owner.
        uiButtonDelete.SetEnabled(TerrainZoneTrade.NTIdentity.IsMainOwner());
        uiButtonEdit.SetEnabled(TerrainZoneTrade.NTIdentity.IsMainOwner());

        SetPriorityActive();
    }

    public void SetActive()
    {
        uiShiftHider.SetActive(true);
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }

    /// <summary>
    /// Only refreshes the priority value. It does nothing before the first ReInit has cached a
    /// zone.
    /// </summary>
    public void ReInitOpen()
    {
        if (TerrainZoneTrade == null) return;

        uiPriorityButton.ReInit(TerrainZoneTrade.BCMPriorityController.Priority, 9);
    }

    /// <summary>
    /// Only the main owner can change the priority; the displayed value is refreshed either way.
    /// </summary>
    private void SetPriorityActive()
    {
        if (TerrainZoneTrade == null) return;

        uiPriorityButton.SetEnabled(TerrainZoneTrade.NTIdentity.IsMainOwner());
        uiPriorityButton.ReInit(TerrainZoneTrade.BCMPriorityController.Priority, 9);
    }

    /// <summary>
    /// Runs UpdateInfos every frame; its guard makes it return at once when no zone is cached or
    /// the panel is hidden.
    /// </summary>
    protected void Update()
    {
        UpdateInfos();
    }

    public void UpdateInfos()
    {
        if (TerrainZoneTrade == null || !uiShiftHider.IS_ACTIVE) return;

    }

    public void ButtonActionClose()
    {
        MainManager.ModeChangeManager.SetModeNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionEdit()
    {
        if (TerrainZoneTrade == null) return;

        // Opens the rename panel at the plants menu's normal position, with the zone's current
        // name as its starting text.
        MainManager.UIManager.UINameChangePanelScript.ReInitDefault(MainManager.TerrainZoneManager.SendSetNewTerrainZoneName,
            TerrainZoneTrade, UIManager.POSITION_PLANTZONEMENU_NORMAL, TerrainZoneTrade.Name);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionDelete()
    {
        if (TerrainZoneTrade == null) return;

        // Delete only opens a confirmation, whose yes action calls the player zone controller's
        // delete. The item-info panel is closed afterwards.
        MainManager.UIManager.UIIngameSurePanelScript.ReInit(this, () => MainManager.MainPlayer.PlayerZoneController.ButtonDeleteActionYes(), null,
            UIManager.POSITION_PLANTZONEMENU_NORMAL, "ui_ingame_suremenu_msg", TerrainZoneTrade.Name);

        MainManager.UIManager.UIItemInfoPanelScript.SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionPriorityUp()
    {
        if (TerrainZoneTrade == null) return;

        // Raises the priority by 1 and redraws from the value read back. Down does the same with
        // -1 and plays the deeper click.
        TerrainZoneTrade.BCMPriorityController.ChangePriority(1);
        uiPriorityButton.ReInit(TerrainZoneTrade.BCMPriorityController.Priority, 9);

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionPriorityDown()
    {
        if (TerrainZoneTrade == null) return;

        TerrainZoneTrade.BCMPriorityController.ChangePriority(-1);
        uiPriorityButton.ReInit(TerrainZoneTrade.BCMPriorityController.Priority, 9);

        AudioKeys.Play("aui_ui_click00_deep");
    }
}
