/*
 * Drives the space program panel, which shows one sub-panel for each phase of the build component
 * it is given. ReInit stores the component and calls SetNull on all six sub-panels. It then picks
 * the phase title and the sub-panel that match the component's State, and sets up the main button
 * and the info message from that same State. Each frame, Update pulses the button highlight and
 * refreshes the button and message for the start-test and choose-crew states. ButtonActionMain
 * either toggles pause or asks AIEndEventManager to open the end event. Init is a separate setup
 * step that ReInit does not perform.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCSpaceProgramPanelScript : MonoBehaviour
{
    /// <summary>
    /// Phase title; ReInit rewrites it for every recognised State, using a distinct localisation
    /// key per phase.
    /// </summary>
    [SerializeField] public TextMeshProUGUI textStep = default;
    /// <summary>
    /// Highlight overlay for the main button; its alpha pulses in Update, and whether it shows
    /// follows the button's enabled state in the test and crew phases.
    /// </summary>
    [SerializeField] public Image imageButtonMainHL = default;
    /// <summary>
    /// Main action button; ReInitMainButton sets its label, visibility and enabled flag, and
    /// UpdateButton re-evaluates the enabled flag every frame in the start-test and choose-crew
    /// states.
    /// </summary>
    [SerializeField] public UIMainSelectButtonPanelScript UIButtonMain = default;
    /// <summary>
    /// Status line under the button; colour and Bold style switch to the invalid look whenever a
    /// blocking condition is shown.
    /// </summary>
    [SerializeField] public TextMeshProUGUI textInfoMsg = default;

    /// <summary>
    /// Component whose State selects everything shown; UpdateButton and UpdateInfoMsgs do nothing
    /// while it is null.
    /// </summary>
    public BuildComponentSpaceProgram BuildComponentSpaceProgram = default;
    /// <summary>
    /// Six sub-panels, one per kind of phase; ReInit calls SetNull on all of them and then ReInit
    /// on at most one.
    /// </summary>
    public UIBCSpaceProgramBMPanelScript UIBCSpaceProgramBMPanelScript = default;
    public UIBCSpaceProgramFUPanelScript UIBCSpaceProgramFUPanelScript = default;
    public UIBCSpaceProgramTPPanelScript UIBCSpaceProgramTPPanelScript = default;
    public UIBCSpaceProgramDFPanelScript UIBCSpaceProgramDFPanelScript = default;
    public UIBCSpaceProgramCCPanelScript UIBCSpaceProgramCCPanelScript = default;
    public UIBCSpaceProgramLSPanelScript UIBCSpaceProgramLSPanelScript = default;

    /// <summary>
    /// Forwards Init to each sub-panel; ReInit does not call this, so it has to run once on its own
    /// before the panel is used.
    /// </summary>
    public void Init()
    {
        UIBCSpaceProgramBMPanelScript.Init();
        UIBCSpaceProgramFUPanelScript.Init();
        UIBCSpaceProgramTPPanelScript.Init();
        UIBCSpaceProgramDFPanelScript.Init();
        UIBCSpaceProgramCCPanelScript.Init();
        UIBCSpaceProgramLSPanelScript.Init();
    }

    public void ReInit(BuildComponentSpaceProgram buildComponent)
    {
        // Assigned before the null check, so passing null clears the reference and stops the
        // per-frame refresh, but leaves the sub-panels, title and message as they were.
        BuildComponentSpaceProgram = buildComponent;
        if (BuildComponentSpaceProgram == null)
        {
            return;
        }

        // Every sub-panel is reset first so a panel from the previous phase cannot stay visible;
        // for the test-prepare panel, SetNull deactivates its GameObject.
        UIBCSpaceProgramBMPanelScript.SetNull();
        UIBCSpaceProgramFUPanelScript.SetNull();
        UIBCSpaceProgramTPPanelScript.SetNull();
        UIBCSpaceProgramDFPanelScript.SetNull();
        UIBCSpaceProgramCCPanelScript.SetNull();
        UIBCSpaceProgramLSPanelScript.SetNull();

        // The three build states share the build-module panel and differ only in title key and the
        // module info passed to it.
        if (buildComponent.State == AIEndEventManager.SP_STATE.BUILD_THRUSTERS)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_0_title");
            UIBCSpaceProgramBMPanelScript.ReInit(buildComponent, buildComponent.SPBuildModuleInfoThrusters);
        }
        else if (buildComponent.State == AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_1_title");
            UIBCSpaceProgramBMPanelScript.ReInit(buildComponent, buildComponent.SPBuildModuleInfoSupplyModule);
        }
        else if (buildComponent.State == AIEndEventManager.SP_STATE.BUILD_COCKPIT)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_2_title");
            UIBCSpaceProgramBMPanelScript.ReInit(buildComponent, buildComponent.SPBuildModuleInfoCockpit);
        }
        else if (buildComponent.State == AIEndEventManager.SP_STATE.REFUEL_SPACESHIP)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_3_title");
            // Refuelling uses its own panel fed with the component's refuel info.
            UIBCSpaceProgramFUPanelScript.ReInit(buildComponent, buildComponent.SPRefuelInfoAll);
        }
        else if (buildComponent.State == AIEndEventManager.SP_STATE.START_TEST_0)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_4_title");
            // All three START_TEST states reuse the test-prepare panel with the same
            // SPTestPrepareInfoAll; only the phase title (4, 5 or 6) tells them apart.
            UIBCSpaceProgramTPPanelScript.ReInit(buildComponent, buildComponent.SPTestPrepareInfoAll);
        }
        else if (buildComponent.State == AIEndEventManager.SP_STATE.WAIT_TEST_0)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_4_title");
            // Each WAIT_TEST state shows the panel fed with the LDCS build component that
            // AIEndEventManager looks up by this component's OwnerID; the paired START_TEST state
            // shares its title.
            UIBCSpaceProgramDFPanelScript.ReInit(buildComponent, AIEndEventManager.GetBuildComponentLDCS(buildComponent.NTIdentity.OwnerID));
        }
        else if (buildComponent.State == AIEndEventManager.SP_STATE.START_TEST_1)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_5_title");
            UIBCSpaceProgramTPPanelScript.ReInit(buildComponent, buildComponent.SPTestPrepareInfoAll);
        }
        else if (buildComponent.State == AIEndEventManager.SP_STATE.WAIT_TEST_1)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_5_title");
            UIBCSpaceProgramDFPanelScript.ReInit(buildComponent, AIEndEventManager.GetBuildComponentLDCS(buildComponent.NTIdentity.OwnerID));
        }
        else if (buildComponent.State == AIEndEventManager.SP_STATE.START_TEST_2)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_6_title");
            UIBCSpaceProgramTPPanelScript.ReInit(buildComponent, buildComponent.SPTestPrepareInfoAll);
        }
        else if (buildComponent.State == AIEndEventManager.SP_STATE.WAIT_TEST_2)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_6_title");
            UIBCSpaceProgramDFPanelScript.ReInit(buildComponent, AIEndEventManager.GetBuildComponentLDCS(buildComponent.NTIdentity.OwnerID));
        }
        else if (buildComponent.State == AIEndEventManager.SP_STATE.CHOOSE_CREW)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_7_title");
            // Crew selection is fed with the component's NPC info.
            UIBCSpaceProgramCCPanelScript.ReInit(buildComponent, buildComponent.SPNpcsInfoAll);
        }
        else if (buildComponent.State == AIEndEventManager.SP_STATE.LAUNCH_SPACESHIP)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_8_title");
            // LAUNCH_SPACESHIP and COMPLETED share the LS panel; its title is written before its
            // ReInit, and only that title and the phase title differ between them.
            UIBCSpaceProgramLSPanelScript.TextTitle.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_lspanel_title");
            UIBCSpaceProgramLSPanelScript.ReInit(buildComponent);
        }
        else if (buildComponent.State == AIEndEventManager.SP_STATE.COMPLETED)
        {
            textStep.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_phase_9_title");
            UIBCSpaceProgramLSPanelScript.TextTitle.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_copanel_title");
            UIBCSpaceProgramLSPanelScript.ReInit(buildComponent);
        }

        // Runs after the sub-panel choice and even when State matched no branch; both helpers read
        // the stored field, which is non-null at this point.
        ReInitMainButton();
        ReInitInfoMsg();
    }

    /// <summary>
    /// Sets the message once per ReInit. Style is reset to Normal first because only the failure
    /// branches set Bold, so a previous Bold would otherwise carry over. The state groups do not
    /// overlap, so at most one block writes text. The WAIT, LAUNCH and COMPLETED states only hide
    /// the message and leave its old text in place.
    /// </summary>
    private void ReInitInfoMsg()
    {
        textInfoMsg.fontStyle = FontStyles.Normal;
        // Build and refuel checks run in priority order: paused, then no power, then not
        // functional. For example, a paused component with no power shows only the paused message.
        if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.BUILD_THRUSTERS ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.BUILD_COCKPIT ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.REFUEL_SPACESHIP)
        {
            if (BuildComponentSpaceProgram.IsPauseIconVisible())
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_infosmgs_paused_title");
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                textInfoMsg.fontStyle = FontStyles.Bold;
            }
            else if (!BuildComponentSpaceProgram.BCM.IsPowerValid())
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_no_power");
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                textInfoMsg.fontStyle = FontStyles.Bold;
            }
            else if (!BuildComponentSpaceProgram.BCM.BCMEffectTypeController.CheckIsFunctional())
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_ingame_bcmeffecttype_non_functional");
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                textInfoMsg.fontStyle = FontStyles.Bold;
            }
            else
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_infosmgs_fine_title");
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }
        }
        // Mirrors UpdateInfoMsgs so the correct text is already there before the first Update. The
        // cooldown is checked only once the other start conditions pass, and its remaining time
        // becomes the message text.
        if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_0 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_1 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_2)
        {
            if (!BuildComponentSpaceProgram.SPTestPrepareInfoAll.IsStartTestPhaseValidExcludeTimer())
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_infosmgs_not_ready_title");
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                textInfoMsg.fontStyle = FontStyles.Bold;
            }
            else if (!BuildComponentSpaceProgram.SPTestPrepareInfoAll.NTTimerExpireCoolDown.IsFinished())
            {
                textInfoMsg.text = NTTimeManager.ConvertToCoolMappedValue(BuildComponentSpaceProgram.SPTestPrepareInfoAll.NTTimerExpireCoolDown.GetTimeLeftFloat());
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                textInfoMsg.fontStyle = FontStyles.Bold;
            }
            else
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_infosmgs_fine_title");
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }
        }
        if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.CHOOSE_CREW)
        {
            // Priority is crew first, then test preparation ignoring the timer, then whether
            // launch is valid. A failing launch check with the first two passing still shows the
            // not-ready message.
            if (!BuildComponentSpaceProgram.SPNpcsInfoAll.IsNpcsValid())
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_infosmgs_crew_not_in_title");
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                textInfoMsg.fontStyle = FontStyles.Bold;
            }
            else if (!BuildComponentSpaceProgram.SPTestPrepareInfoAll.IsStartTestPhaseValidExcludeTimer())
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_infosmgs_not_ready_title");
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                textInfoMsg.fontStyle = FontStyles.Bold;
            }
            else if (BuildComponentSpaceProgram.SPNpcsInfoAll.IsLaunchSpaceShipValid())
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_infosmgs_fine_title");
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }
            else
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_infosmgs_not_ready_title");
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                textInfoMsg.fontStyle = FontStyles.Bold;
            }
        }
        // Any state not listed here, including one matching no block above, leaves the message
        // visible.
        if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.WAIT_TEST_0 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.WAIT_TEST_1 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.WAIT_TEST_2 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.LAUNCH_SPACESHIP ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.COMPLETED)
        {
            textInfoMsg.enabled = false;
        }
        else
        {
            textInfoMsg.enabled = true;
        }
    }

    /// <summary>
    /// Resets the button to visible and the highlight to off, so each state branch only sets what
    /// differs from that default.
    /// </summary>
    private void ReInitMainButton()
    {
        UIButtonMain.SetInvisible(false);
        imageButtonMainHL.enabled = false;

        if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.BUILD_THRUSTERS ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.BUILD_COCKPIT ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.REFUEL_SPACESHIP)
        {
            UIButtonMain.SetEnabled(true);
            // The label names the action a press would take: pause while running, continue while
            // paused.
            UIButtonMain.SetText(LanguageManager.GetEntry(!BuildComponentSpaceProgram.IsPaused ? 
                "ui_ingame_bc_menu_spaceprogram_button_pause_title" : 
                "ui_ingame_bc_menu_spaceprogram_button_continue_title"));
        }
        else if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_0 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_1 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_2)
        {
            UIButtonMain.SetText(LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_button_starttest_title"));
            // Uses the full validity check, which, unlike the ExcludeTimer variant used for the
            // message, also involves the cooldown timer. The button is enabled and highlighted
            // only when it passes.
            if (BuildComponentSpaceProgram.SPTestPrepareInfoAll.IsStartTestPhaseValid())
            {
                imageButtonMainHL.enabled = true;
                UIButtonMain.SetEnabled(true);
            }
            else
            {
                UIButtonMain.SetEnabled(false);
            }
        }
        else if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.WAIT_TEST_0 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.WAIT_TEST_1 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.WAIT_TEST_2)
        {
            UIButtonMain.SetInvisible(true);
        }
        else if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.CHOOSE_CREW)
        {
            // The same launch check drives both the enabled flag and the highlight.
            bool isValid = BuildComponentSpaceProgram.SPNpcsInfoAll.IsLaunchSpaceShipValid();
            UIButtonMain.SetEnabled(isValid);
            imageButtonMainHL.enabled = isValid;
            UIButtonMain.SetText(LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_button_start_spaceship_title"));
        }
        else if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.LAUNCH_SPACESHIP || 
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.COMPLETED)
        {
            UIButtonMain.SetInvisible(true);
        }

        // Applied last, so a non-main owner always gets a disabled button whatever the state
        // branch set, while its visibility is kept.
        if (!BuildComponentSpaceProgram.NTIdentity.IsMainOwner())
        {
            UIButtonMain.SetEnabled(false);
        }
    }

    /// <summary>
    /// Runs every frame even with no component; only the highlight pulse works in that case,
    /// because the two helpers return early.
    /// </summary>
    private void Update()
    {
        // Update highlight alpha interval.
        var colorTemp = imageButtonMainHL.color;
        // Alpha is 0.55 plus 0.45 times the shared tutorial highlight timer, so it pulses in step
        // with that timer. For example, CurrentTime 0 gives 0.55, 0.5 gives 0.775 and 1 gives 1.0.
        colorTemp.a = 0.55f + 0.45f * MainManager.UIManager.UITutorialPanelScript.syncTimerHighLightNext.CurrentTime;
        imageButtonMainHL.color = colorTemp;

        UpdateButton();
        UpdateInfoMsgs();
    }

    /// <summary>
    /// Only the start-test states are refreshed per frame because their text includes the ticking
    /// cooldown. Other states keep what ReInitInfoMsg wrote until the next ReInit, so a crew or
    /// power change there does not show until then.
    /// </summary>
    private void UpdateInfoMsgs()
    {
        if (BuildComponentSpaceProgram == null)
        {
            return;
        }

        if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_0 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_1 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_2)
        {
            if (!BuildComponentSpaceProgram.SPTestPrepareInfoAll.IsStartTestPhaseValidExcludeTimer())
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_infosmgs_not_ready_title");
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                textInfoMsg.fontStyle = FontStyles.Bold;
            }
            else if (!BuildComponentSpaceProgram.SPTestPrepareInfoAll.NTTimerExpireCoolDown.IsFinished())
            {
                textInfoMsg.text = NTTimeManager.ConvertToCoolMappedValue(BuildComponentSpaceProgram.SPTestPrepareInfoAll.NTTimerExpireCoolDown.GetTimeLeftFloat());
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                textInfoMsg.fontStyle = FontStyles.Bold;
            }
            else
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_infosmgs_fine_title");
                textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }
        }
    }

    /// <summary>
    /// Adds a check that ReInitMainButton lacks: the button also stays disabled while the end event
    /// for this owner is already open. The highlight then copies the resulting enabled flag. Other
    /// states keep the button as ReInitMainButton left it.
    /// </summary>
    private void UpdateButton()
    {
        if (BuildComponentSpaceProgram == null)
        {
            return;
        }

        if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_0 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_1 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_2)
        {
            UIButtonMain.SetEnabled(BuildComponentSpaceProgram.NTIdentity.IsMainOwner() && 
                !AIEndEventManager.IsEndEventOpen(BuildComponentSpaceProgram.NTIdentity.OwnerID) &&
                BuildComponentSpaceProgram.SPTestPrepareInfoAll.IsStartTestPhaseValid());

            imageButtonMainHL.enabled = UIButtonMain.IsEnabled;
        }

        if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.CHOOSE_CREW)
        {
            UIButtonMain.SetEnabled(BuildComponentSpaceProgram.NTIdentity.IsMainOwner() &&
                !AIEndEventManager.IsEndEventOpen(BuildComponentSpaceProgram.NTIdentity.OwnerID) &&
                BuildComponentSpaceProgram.SPNpcsInfoAll.IsLaunchSpaceShipValid());

            imageButtonMainHL.enabled = UIButtonMain.IsEnabled;
        }
    }

    /// <summary>
    /// Ignored without a component or for a non-main owner, matching the disabled button. Build and
    /// refuel states toggle pause through a client state update and play a click; start-test and
    /// choose-crew states ask for the end event to open. In all other states a press does nothing.
    /// </summary>
    public void ButtonActionMain()
    {
        if (BuildComponentSpaceProgram == null || !BuildComponentSpaceProgram.NTIdentity.IsMainOwner())
        {
            return;
        }

        if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.BUILD_THRUSTERS ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.BUILD_COCKPIT)
        {
            BuildComponentSpaceProgram.SendNTStateUpdateSwitchPauseClient();
            AudioKeys.Play("aui_ui_click00");
        }
        else if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.REFUEL_SPACESHIP)
        {
            BuildComponentSpaceProgram.SendNTStateUpdateSwitchPauseClient();
            AudioKeys.Play("aui_ui_click00");
        }
        else if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_0 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_1 ||
            BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.START_TEST_2)
        {
            // Opens the event for NTSettings.MAIN_OWNER_ID; this branch is reached only after the
            // component's identity passed IsMainOwner.
            AIEndEventManager.TryOpenEvent(NTSettings.MAIN_OWNER_ID);
        }
        else if (BuildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.CHOOSE_CREW)
        {
            AIEndEventManager.TryOpenEvent(NTSettings.MAIN_OWNER_ID);
        }
    }

    /// <summary>
    /// Has an empty body; calling it changes nothing on this panel.
    /// </summary>
    public void SetNull()
    {

    }

}
