/*
 * Shows and edits the state of the player's currently selected artillery build component. Init
 * wires the radio buttons and the auto-reload check mark once. ReInit then fills the controls from
 * MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentArtillery and caches
 * it in BuildComponent. UpdatePanel and UpdateFromPlayer rewrite the current and wanted aim texts
 * on each call: the first from the component's own orientation controller, the second from values
 * passed in by the player. Button and slider actions send changes through the component's
 * client-update methods or through the player's build-component controller.
 * Settings.IS_INVOKE_SLIDER_ACTION is shared with the slider handler so that values set by code
 * are not sent back.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIArtilleryPanelScript : MonoBehaviour 
{

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonSetTarget;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonSelectAmmo;
    [SerializeField]
    private UINpcFaceSetPanelScript uiNpcFacePanelScript;

    [SerializeField]
    private Image imageReload;
    [SerializeField]
    private Image imageAiming;
    [SerializeField]
    private TextMeshProUGUI textReload;

    [SerializeField]
    private Image imageCurrentAmmo;
    [SerializeField]
    private TextMeshProUGUI textCountCurrentAmmo;

    [SerializeField]
    private TextMeshProUGUI textRotationYCurrent;
    [SerializeField]
    private TextMeshProUGUI textRotationYWant;
    [SerializeField]
    private TextMeshProUGUI textDistanceCurrent;
    [SerializeField]
    private TextMeshProUGUI textDistanceWant;
    [SerializeField]
    private TextMeshProUGUI textFineTuningCurrent;
    [SerializeField]
    private TextMeshProUGUI textFineTuningWant;
    [SerializeField]
    private TextMeshProUGUI textTimeRequired;

    [SerializeField]
    private UIRadioButtons uiRadioButtonsVis;
    [SerializeField]
    private UIButtonCheckMark uiCheckMarkIsAutoReload;
    [SerializeField]
    private UISlider uiSliderMaxAmmoCount;
    [SerializeField]
    private TextMeshProUGUI textMaxAmmoCountValue;
    [SerializeField]
    private Image imageAmmoWant;

    [SerializeField]
    private CanvasGroup canvasGroupItemWant;

    [SerializeField]
    private GameObject goDevTools;
    [SerializeField]
    private UIButtonCheckMark uIButtonCheckMark;


    /// <summary>
    /// Cached by ReInit and read by the auto-reload and max-ammo handlers. Other methods read the
    /// controller's current artillery directly each time.
    /// </summary>
    public BuildComponentArtillery BuildComponent;

    public void Init()
    {
        uiRadioButtonsVis.Init(ButtonActionVis);
        uiCheckMarkIsAutoReload.SetActionDown(ButtonActionIsAutoReload);
    }



    public void ReInit()
    {
        if (
            MainManager.MainPlayer.PlayerBuildComponentController.
            CurrentBuildComponentArtillery == null)
        {
            return;
        }
        // While this flag is false, SliderActionMaxAmmoCount returns early, so setting the slider
        // below is not treated as a user change. It is set back to true once the fields are
        // filled.
        Settings.IS_INVOKE_SLIDER_ACTION = false;

        BuildComponent =
            MainManager.MainPlayer.PlayerBuildComponentController.
            CurrentBuildComponentArtillery;

        uiRadioButtonsVis.SetMarkedAtIndex((int)Settings.ARTILLERY_VISS);
        uiSelectButtonSelectAmmo.SetEnabled(!
            BuildComponent.IsWFSV());
        uiSelectButtonSetTarget.SetEnabled(!
            BuildComponent.IsWFSV());
        uiCheckMarkIsAutoReload.SetOn(BuildComponent.IsAutoReload);
        // The maximum is set before the value because a Unity Slider clamps its value to the
        // range. With the old maximum in place, a larger stored count would be cut off.
        uiSliderMaxAmmoCount.Slider.maxValue = 
            BuildComponent.CurrentAmmoItem.PSIResource.MaxPerSlot;
        uiSliderMaxAmmoCount.Slider.value = BuildComponent.MaxAmmoCount;
        textMaxAmmoCountValue.text = BuildComponent.MaxAmmoCount.ToString();

        TryReInitNpc();


        Settings.IS_INVOKE_SLIDER_ACTION = true;



        // The click handler is registered again on every ReInit. The dev check mark then mirrors
        // the component's DB_INF_AMMO flag.
        this.uIButtonCheckMark.SetActionClick(ButtonActionDBInfAmmo);
        this.uIButtonCheckMark.SetOn(this.BuildComponent.DB_INF_AMMO);

        // These ownership checks run last, so for the two select buttons they replace the
        // IsWFSV-based enabled state set above. Only the main owner can change settings.
        uiRadioButtonsVis.SetEnabled(BuildComponent.NTIdentity.IsMainOwner());
        uiSelectButtonSetTarget.SetEnabled(BuildComponent.NTIdentity.IsMainOwner());
        uiSelectButtonSelectAmmo.SetEnabled(BuildComponent.NTIdentity.IsMainOwner());
        uiCheckMarkIsAutoReload.SetEnabled(BuildComponent.NTIdentity.IsMainOwner());
        uiSliderMaxAmmoCount.SetEnabled(BuildComponent.NTIdentity.IsMainOwner());
    }

    public void RGS(bool isDev)
    {
        // Shows or hides the dev tools group, which holds the DB_INF_AMMO check mark.
        goDevTools.SetActive(isDev);
    }

    public void ButtonActionDBInfAmmo(UIButtonCheckMark u)
    {
        // Flips the flag directly on the current component rather than through a client-update
        // call, then syncs the check mark to the new value.
        MainManager.MainPlayer.PlayerBuildComponentController.
            CurrentBuildComponentArtillery.
                DB_INF_AMMO =
            !
            MainManager.MainPlayer.PlayerBuildComponentController.
            CurrentBuildComponentArtillery.
                DB_INF_AMMO;
        uIButtonCheckMark.
            SetOn(
                MainManager.MainPlayer.PlayerBuildComponentController.
                CurrentBuildComponentArtillery.
                    DB_INF_AMMO);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void TryReInitNpc()
    {
        if (
            MainManager.MainPlayer.PlayerBuildComponentController.
            CurrentBuildComponentArtillery == null)
        {
            return;
        }

        var BC = MainManager.MainPlayer.PlayerBuildComponentController.
            CurrentBuildComponentArtillery;

        var job = BC.
            GetCurrentNpcJob();
        // When the component's current npc job is an artillery job, its npc's face is shown. Any
        // other job, or none, clears the face panel with null.
        if (job is NpcJobUseArtillery)
        {
            NpcJobUseArtillery jobUseArtillery = (NpcJobUseArtillery)job;
            uiNpcFacePanelScript.ReInitFromCreature(jobUseArtillery.CurrentNpc, false);
        }
        else
        {
            uiNpcFacePanelScript.ReInitFromCreature(null, false);
        }

    }

    public void ButtonActionSetTarget()
    {

        if (
            MainManager.MainPlayer.PlayerBuildComponentController.
            CurrentBuildComponentArtillery == null)
        {
            return;
        }

        // Toggles the controller's mode: SET_TARGET goes to NULL, and any other mode goes to
        // SET_TARGET. The panel is then refreshed straight away.
        MainManager.MainPlayer.PlayerBuildComponentController.
            SetBCArtilleryMode(
                MainManager.MainPlayer.PlayerBuildComponentController.
                BCArtilleryMode == 
                    PlayerBuildComponentController.BCARTILLERY_MODE.SET_TARGET ? 
                        PlayerBuildComponentController.BCARTILLERY_MODE.NULL : 
                        PlayerBuildComponentController.BCARTILLERY_MODE.SET_TARGET);
        UpdatePanel();
        AudioKeys.Play("aui_ui_click00");
    }

    public void UpdatePanel()
    {
        if (
            MainManager.MainPlayer.PlayerBuildComponentController.
            CurrentBuildComponentArtillery == null)
        {
            return;
        }



        var BC = MainManager.MainPlayer.PlayerBuildComponentController.
            CurrentBuildComponentArtillery;

        textRotationYCurrent.text = BC.aoController.CurrentYRotation.ToString("0.00") + "°";
        textDistanceCurrent.text = BC.aoController.CurrentSpeed.ToString("0.00") + string.Empty;
        // Fine tuning is a 0..1 factor shown as a truncated whole percent, so 0.456 becomes 45%.
        textFineTuningCurrent.text = ((int)(BC.aoController.CurrentFineTuning * 100.0f)) + "%";

        textRotationYWant.text = BC.aoController.NextYRotation.ToString("0.00") + "°";
        textDistanceWant.text = BC.aoController.NextSpeed.ToString("0.00") + string.Empty;
        textFineTuningWant.text = ((int)(BC.aoController.NextFineTuning * 100.0f)) + "%";

        // A wanted value is shown in the key color while it still differs from the current one,
        // and in green once the artillery has reached it.
        textRotationYWant.color = BC.aoController.CurrentYRotation != BC.aoController.NextYRotation ?
            MainManager.Constants.COLOR_KEY_TEXT : MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;
        textDistanceWant.color = BC.aoController.CurrentSpeed != BC.aoController.NextSpeed ?
            MainManager.Constants.COLOR_KEY_TEXT : MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;
        textFineTuningWant.color = BC.aoController.CurrentFineTuning != BC.aoController.NextFineTuning ?
            MainManager.Constants.COLOR_KEY_TEXT : MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;

        // The orientated or not-orientated status depends only on fine tuning, and its color is
        // copied from the fine-tuning text.
        textTimeRequired.text = BC.aoController.CurrentFineTuning != BC.aoController.NextFineTuning ?
            LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_msg_status_not_orientated") :
            LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_msg_status_orientated");
        textTimeRequired.color = textFineTuningWant.color;

        imageReload.fillAmount =            
            BC.asController.GetReloadFactor01(
                NTTimeManager.NTTimeGame);
        imageAiming.fillAmount = BC.asController.AimingFactor;


        var NpcUsingThis = BC.GetValidNpcUsingArtillery();

        // Status priority: no ammo first, then reload under 1 (reloading if an npc is operating
        // it, otherwise not reloaded), then fire when reloaded and operated, and finally reloaded.
        if (!BC.IsHasAmmo()
           )
        {
            textReload.text = 
                LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_info_msg_no_ammo")
                ;
        }
        else if (BC.asController.GetReloadFactor01(NTTimeManager.NTTimeGame) < 1)
        {
            // The cast relies on the npc returned by GetValidNpcUsingArtillery having an
            // NpcJobUseArtillery as its current job. Only the USE_ARTILLERY progress state counts
            // as actively operating.
            if (NpcUsingThis != null &&
                    ((NpcJobUseArtillery)NpcUsingThis.NpcJobController.CurrentJob).ProgressState ==
                    NpcJobUseArtillery.PROGESSSTATE.USE_ARTILLERY
                )
            {
                textReload.text = 
                    LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_info_msg_reloading")
                    ;
            }
            else
            {
                textReload.text = 
                    LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_info_msg_not_reloaded")
                    ;
            }
        }
        else if (NpcUsingThis != null &&
            ((NpcJobUseArtillery)NpcUsingThis.NpcJobController.CurrentJob).ProgressState ==
            NpcJobUseArtillery.PROGESSSTATE.USE_ARTILLERY)
        {
            textReload.text = 
                LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_info_msg_fire")
                ;
        }
        else
        {

            textReload.text = 
                LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_info_msg_reloaded")
                ;
        }


        // The object cast makes this a reference comparison that ignores any overloaded operator.
        // The wanted-ammo icon is visible only while the selected ammo differs from the last one
        // used.
        if ((object)BC.LastAmmoItem != BC.CurrentAmmoItem)
        {
            imageAmmoWant.sprite = BC.CurrentAmmoItem.PSIItem.ItemSprite;
            canvasGroupItemWant.alpha = 1;
        }
        else
        {
            canvasGroupItemWant.alpha = 0;
        }


        // An aim whose target terrain block is missing or not walkable overrides the colors and
        // status chosen above with red and the not-reachable message.
        var tb = BuildComponentArtillery.GetValidTerrainBlockArtillery(BC, BC.aoController.NextYRotation);
        if (tb == null || !tb.IsWalkable)
        {
            textRotationYWant.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            textDistanceWant.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            textFineTuningWant.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            textTimeRequired.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            textTimeRequired.text = LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_info_msg_not_reachable");

        }

        // For non-owners the colors are grayed out last, overriding both the key/green and the red
        // choices. The texts stay as set above.
        if (!BC.NTIdentity.IsMainOwner())
        {
            textRotationYWant.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textDistanceWant.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textFineTuningWant.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textTimeRequired.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
        }



        // The ammo icon comes from the item in slot 0 when one is loaded, otherwise from the
        // selected ammo item. The count reads loaded/max, for example 3/10.
        imageCurrentAmmo.sprite = BC.BCI.BCItemSlots[0].ItemUnit.Item != null ? BC.BCI.BCItemSlots[0].ItemUnit.Item.PSIItem.ItemSprite : BC.CurrentAmmoItem.PSIItem.ItemSprite;
        textCountCurrentAmmo.text = BC.BCI.BCItemSlots[0].ItemUnit.Count + "/" + BC.MaxAmmoCount;

    }


    public void UpdateFromPlayer(
        float rotY,
        float distance,
        float finetuning,
        long timeRequired,
        BuildComponentArtillery.FLIGHT_PATH_VALID fp_valid
        )
    {
        // Invalid paths replace all three wanted values with the invalid message. Not-reachable
        // paths keep the numbers but show them in red. Any other result shows the numbers in the
        // key color with the select prompt.
        if (fp_valid == BuildComponentArtillery.FLIGHT_PATH_VALID.INVALID)
        {
            textRotationYWant.text = LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_msg_status_invalid");
            textDistanceWant.text = LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_msg_status_invalid");
            textFineTuningWant.text = LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_msg_status_invalid");

            textRotationYWant.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            textDistanceWant.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            textFineTuningWant.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            textTimeRequired.text = LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_msg_status_invalid");
            textTimeRequired.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
        }
        else if (fp_valid == BuildComponentArtillery.FLIGHT_PATH_VALID.NOT_REACHABLE)
        {
            // Values are formatted the same way as in UpdatePanel, so 12.345 rotation shows as
            // 12.35° and 0.5 fine tuning shows as 50%.
            textRotationYWant.text = (rotY).ToString("0.00") + "°";
            textDistanceWant.text = distance.ToString("0.00") + string.Empty;
            textFineTuningWant.text = ((int)(finetuning * 100.0f)) + "%";

            textRotationYWant.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            textDistanceWant.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            textFineTuningWant.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
            textTimeRequired.text = LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_info_msg_not_reachable");
            textTimeRequired.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
        }
        else
        {
            textRotationYWant.text = (rotY).ToString("0.00") + "°";
            textDistanceWant.text = distance.ToString("0.00") + string.Empty;
            textFineTuningWant.text = ((int)(finetuning * 100.0f)) + "%";

            textRotationYWant.color = MainManager.Constants.COLOR_KEY_TEXT;
            textDistanceWant.color = MainManager.Constants.COLOR_KEY_TEXT;
            textFineTuningWant.color = MainManager.Constants.COLOR_KEY_TEXT;
            textTimeRequired.text = LanguageManager.GetEntry("ui_ingame_bc_menu_artillery_msg_status_select");
            textTimeRequired.color = MainManager.Constants.COLOR_KEY_TEXT;
        }
    }

    public void UpdateMode()
    {
        // Marks the set-target button as selected exactly while the controller is in SET_TARGET
        // mode.
        uiSelectButtonSetTarget.SetSelected(MainManager.MainPlayer.PlayerBuildComponentController.BCArtilleryMode == PlayerBuildComponentController.BCARTILLERY_MODE.SET_TARGET);
    }

    public void ButtonActionSelectAmmo()
    {
        if (
            MainManager.MainPlayer.PlayerBuildComponentController.
            CurrentBuildComponentArtillery == null)
        {
            return;
        }
        var ba = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentArtillery;
        // Opens the item selection panel listing the ammo items of this artillery's item
        // definition, with the current ammo preselected. The chosen item comes back through
        // ButtonActionLinkNewAmmo.
        MainManager.UIManager.UIItemSelectionPanelScript.ReInit(ButtonActionLinkNewAmmo, ItemDataBase.ConvertToListOfItemsS(((ItemBuildComponentArtillery)ba.ItemBuildComponent).PSIWeaponAmmoItemsInfo.AmmoItems), MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentArtillery.CurrentAmmoItem, UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL);

        AudioKeys.Play("aui_ui_click00");

    }

    void ButtonActionLinkNewAmmo(Item item)
    {

        // The current artillery is looked up again when the selection callback runs, rather than
        // captured when the panel opened.
        if (
            MainManager.MainPlayer.PlayerBuildComponentController.
            CurrentBuildComponentArtillery == null)
        {
            return;
        }
        // Sends the ammo change request through the component's client-update call, which is the
        // path this panel uses to change ammo.
        MainManager.MainPlayer.PlayerBuildComponentController.
            CurrentBuildComponentArtillery.
            SendNTChangeAmmoItemClient(item);
    }

    private void ButtonActionVis(int value)
    {
        // Radio index 0 shows this artillery's path, 1 shows all paths, and any other index shows
        // none. Every artillery's path visibility is then rechecked.
        if (value == 0)
        {
            Settings.ARTILLERY_VISS = Settings.ARTILLERY_VIS.THIS;
        }
        else if (value == 1)
        {
            Settings.ARTILLERY_VISS = Settings.ARTILLERY_VIS.ALL;
        }
        else
        {
            Settings.ARTILLERY_VISS = Settings.ARTILLERY_VIS.NONE;
        }
        uiRadioButtonsVis.SetMarkedAtIndex(value);
        MainManager.MainPlayer.PlayerBuildComponentController.CheckAllArtilleryVisFlightPaths();
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionIsAutoReload(UIButtonCheckMark u)
    {
        if (BuildComponent == null)
        {
            return;
        }
        // Requests the toggled auto-reload value from the cached component, then sets the check
        // mark from whatever IsAutoReload reads afterwards.
        BuildComponent.NTStateUpdateClientAutoReload(
            !BuildComponent.IsAutoReload);
        uiCheckMarkIsAutoReload.SetOn(BuildComponent.IsAutoReload);
        AudioKeys.Play("aui_ui_checkbox00");

    }

    public void SliderActionMaxAmmoCount()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
        {
            return;
        }

        if (BuildComponent == null)
        {
            return;
        }
        // The slider value is truncated to an int, so 7.9 would become 7. That value is shown and
        // sent as the new maximum ammo count.
        var val = (int) uiSliderMaxAmmoCount.Slider.value;
        textMaxAmmoCountValue.text = val.ToString();
        BuildComponent.NTStateUpdateClientMaxAmmp(val);
        AudioKeys.Play("aui_ui_slider00");


    }



}
