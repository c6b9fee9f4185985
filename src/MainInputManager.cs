/*
 * Turns each frame's keyboard, mouse and joystick input into game actions: UI toggles, quick save,
 * camera moves and zoom, building and squad commands, and time speed changes. Update is the only
 * entry point; it calls the other methods in a fixed order and returns early at several gates
 * (force-stop mode, no scene or player, non-game UI mode, a focused text field). Before the
 * methods that use it, Update stores the raw wheel axis and the modifier-key state in public
 * static fields, so other code can read the same values this frame. Every action goes through
 * MainManager, so the player and UI manager must exist before the later steps run.
 */
using System;
using UnityEngine;

public class MainInputManager : MonoBehaviour
{
    /// <summary>
    /// Raw wheel axis for this frame, read once in Update. UpdateButtons and UpdatePlayerMove read
    /// this stored value instead of reading the axis again.
    /// </summary>
    public static float RAW_MOUSEWHEEL_AXIES_THIS_FRAME = 0;
    /// <summary>
    /// True while "LCrtl" or "LShift" is held. Those modifiers send the wheel to the transparency
    /// layers in UpdateButtons, so UpdatePlayerMove skips zooming while this is set.
    /// </summary>
    public static bool IS_ZOOM_BLOCKED = false;
    public static bool IS_X_PRESSED = false;
    /// <summary>
    /// True only on the frame "X" goes down or comes up. IS_X_PRESSED shows whether it is held.
    /// </summary>
    public static bool X_PRESSED_CHANGED = false;
    public static bool IS_LCTRL_PRESSED = false;
    /// <summary>
    /// The ALWAYS flags are updated in Update before any gate, so they show the modifier state even
    /// when the UI or a text field blocks the rest of the input.
    /// </summary>
    public static bool IS_LCTRL_PRESSED_ALWAYS = false;
    public static bool IS_LSHIFT_PRESSED_ALWAYS = false;


    public TerrainBlockInfoData TerrainBlockInfoDataTop;
    public TerrainBlockInfoData TerrainBlockInfoDataBottom;
    public TerrainBlockInfoData TerrainBlockInfoDataRight;
    public TerrainBlockInfoData TerrainBlockInfoDataLeft;
    public TerrainBlockInfoData TerrainBlockInfoDataFront;
    public TerrainBlockInfoData TerrainBlockInfoDataBack;
    private void Update()
    {
        // Runs before the force-stop check, so clicks still reach the dropdown, color picker and
        // invite panels while the rest of the input is halted.
        CheckUI();

        if (NTTimeManager.IsForceStopModeExit) return;

        RAW_MOUSEWHEEL_AXIES_THIS_FRAME = Input.GetAxisRaw("Mouse ScrollWheel");

        // Uses the current-frame modifier state, so UpdatePlayerMove in the same frame already
        // sees the block.
        IS_ZOOM_BLOCKED = Input.GetButton("LCrtl") || Input.GetButton("LShift");

        if (Input.GetButtonDown("F3")) MainManager.UIManager.SetUIVisisble(!UIManager.IS_UI_VISISBLE);
        if (Input.GetButtonDown("F4")) TestThrow0();
        if (Input.GetButtonDown("F5")) SaveAndLoadManager.SaveGameQuick();

        if (Input.GetButtonDown("F8")) MainManager.UIManager.FpsPanelScript.gameObject.SetActive(!MainManager.UIManager.FpsPanelScript.gameObject.activeSelf);

        if (Input.GetButtonDown("F6")) MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull();

        // Reset first, so the flag is true only on frames where the button is reported as held.
        IS_LCTRL_PRESSED_ALWAYS = false;
        if (Input.GetButton("LCrtl")) IS_LCTRL_PRESSED_ALWAYS = true;
        if (Input.GetButtonUp("LCrtl")) IS_LCTRL_PRESSED_ALWAYS = false;

        IS_LSHIFT_PRESSED_ALWAYS = false;
        if (Input.GetButton("LShift")) IS_LSHIFT_PRESSED_ALWAYS = true;
        if (Input.GetButtonUp("LShift")) IS_LSHIFT_PRESSED_ALWAYS = false;

        // Only works during loading. Once the scene is loaded, "2" is handled as a speed or squad
        // key in UpdateButtons instead.
        if (!NTSettings.IS_SCENE_LOADED && Input.GetButtonDown("2"))
        {
            MainManager.UIManager.UILoadingScreenPanelScript.ActiveSpeedInfo();
        }

        // Everything below needs a loaded scene and a player. Before this point, only the F-keys,
        // the modifier flags and the loading-screen key are handled.
        if (MainManager.MainPlayer == null || !NTSettings.IS_SCENE_LOADED) return;

        if (Input.GetButtonDown("F1")) MainManager.UIManager.SetUIMode(MainManager.UIManager.UIMode == UIManager.UIMODE.GAME ? UIManager.UIMODE.NONE : UIManager.UIMODE.GAME);

        // Escape works through a priority chain. It shows a hidden UI first, then closes the
        // confirm panel, then lets UIExitKeyManager close something, and only if nothing took the
        // key does it toggle between GAME and NONE mode.
        if (Input.GetButtonDown("Cancel"))
        {
            if (!UIManager.IS_UI_VISISBLE)
            {
                MainManager.UIManager.SetUIVisisble(true);
                return;
            }
            else if(MainManager.UIManager.UIMainSurePanelScript.uiShiftHider.IS_ACTIVE)
            {
                MainManager.UIManager.UIMainSurePanelScript.SetNull();
                return;
            }
            else if (UIExitKeyManager.OnKeyExit())
            {
                return;
            }
            else
            {
                MainManager.UIManager.SetUIMode(MainManager.UIManager.UIMode == UIManager.UIMODE.GAME ? UIManager.UIMODE.NONE : UIManager.UIMODE.GAME);
            }
        }

        // Outside GAME mode the stored player velocity is set to zero, so the player stops instead
        // of keeping the last velocity.
        if (MainManager.UIManager.UIMode != UIManager.UIMODE.GAME)
        {
            MainManager.MainPlayer.PlayerControlVars.PlayerControlInfo.Velocity = Vector3.zero;
            return;
        }

        // While any of these text inputs has focus, the hotkeys and movement are skipped so that
        // typing letters does not trigger them. The move controller still updates each frame.
        if(MainManager.UIManager.UILogPanelScript.IsFocused()
            || MainManager.UIManager.UINameChangePanelScript.IsFocused()
            || MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCColonyStonePanelScript.IsFocused()
            || MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.IsFocused()
            || MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCResourceBurnerPanelScript.IsFocused()
            || MainManager.UIManager.UIItemProductionPanelScript.IsFocused()
            || MainManager.UIManager.UISquadMenuPanelScript.UINameChangePanelScript.IsFocused()
            )
        {
            MainManager.MainPlayer.PlayerMoveController.UpdatePlayerMoveController();
            return;
        }

        // Order matters: clicks go to the controllers first, then movement input is set, then
        // hotkeys run, and the move controller applies the result last.
        UpdateUseControllerActions();
        UpdatePlayerMove();
        UpdateButtons();
        MainManager.MainPlayer.PlayerMoveController.UpdatePlayerMoveController();
    }

    /// <summary>
    /// Calls through three nested methods so the thrown exception has a multi-level stack.
    /// TestThrow2 throws only when Settings.IS_GAMEMODE is false; otherwise F4 does nothing.
    /// </summary>
    private void TestThrow0()
    {
        TestThrow1();
    }

    private void TestThrow1()
    {
        TestThrow2();
    }

    private void TestThrow2()
    {
        if (!Settings.IS_GAMEMODE) throw new Exception("Test Exception");
    }

    private static void UpdateButtons()
    {
        // One Q press goes to every controller listed here in this order. Each controller decides
        // whether the key applies to its current mode.
        if(Input.GetButtonDown("Q"))
        {
            MainManager.MainPlayer.PlayerBuildController.KeyActionQ();
            MainManager.MainPlayer.PlayerBuildController.SwitchDestroyMode();
            MainManager.MainPlayer.PlayerBuildController.SwitchPowerCableMode();
            MainManager.MainPlayer.PlayerTerrainJobController.KeyActionQ();
            MainManager.MainPlayer.PlayerInteractController.KeyActionQ();
        }
        if (Input.GetButtonDown("F")) TransparentLayerManager.SwitchTransparentMode(-1);
        if (Input.GetButtonDown("G")) TransparentLayerManager.SwitchTransparentMode(1);
        if (Input.GetButtonDown("E")) MainManager.MainPlayer.PlayerBuildController.UpdateE();
        if (Input.GetButtonDown("H")) MainManager.BuildingManager.BuildPowerManager.ResetHighLightedFrom();
        if (Input.GetButtonDown("B")) MainManager.BuildingManager.BuildConstructionManager.ResetHighLighted();
        if (Input.GetButtonDown("Y") || Input.GetButtonDown("Z")) MainManager.BuildingManager.BuildConstructionManager.ResetNpcAssign();
        if (Input.GetButtonDown("I")) MainManager.UIManager.UITopMainPanelScript.OpenTutorial(!MainManager.UIManager.UITutorialPanelScript.uiShiftHider.IS_ACTIVE);
        if (Input.GetButtonDown("C")) TransparentLayerManager.ChangeCaveTransparentLayer(-1);
        if (Input.GetButtonDown("V")) TransparentLayerManager.ChangeCaveTransparentLayer(1);
        if (Input.GetButtonDown("N")) NTTimeManager.TryNotify();
        if (Input.GetButtonDown("M")) MainManager.ModeChangeManager.SetModeMPControlWithBannerFromInput();

        if (Input.GetButtonDown("T")) MainManager.TerrainManager.TerrainTreeTransparentManager.SetModeOnOff();
        if (Input.GetButtonDown("P")) MainManager.MainPlayer.PlayerMoveController.SetRotation(Quaternion.Euler(new Vector3(45, -220, 0)));

        // Both X flags are reset every frame that reaches UpdateButtons. On frames that return
        // early in Update, they keep their last values.
        IS_X_PRESSED = false;
        X_PRESSED_CHANGED = false;
        if (Input.GetButtonDown("X")) X_PRESSED_CHANGED = true;
        if (Input.GetButton("X")) IS_X_PRESSED = true;
        if (Input.GetButtonUp("X"))
        {
            X_PRESSED_CHANGED = true;
            IS_X_PRESSED = false;
        }

        // When AISquadManager.IS_DISABLED is set, IS_LCTRL_PRESSED is not updated and keeps
        // whatever value it last had. This decides which branch below the number keys use.
        if (!AISquadManager.IS_DISABLED)
        {
            IS_LCTRL_PRESSED = false;
            if (Input.GetButton("LCrtl")) IS_LCTRL_PRESSED = true;
            if (Input.GetButtonUp("LCrtl")) IS_LCTRL_PRESSED = false;
        }

        // With the modifier held, keys 1-3 open the squad menu for squad index 0-2, if a valid
        // squad exists for that key. Without it, Space and the number keys send time-speed
        // changes.
        if (IS_LCTRL_PRESSED)
        {
            if (Input.GetButtonDown("Space")) MainManager.ModeChangeManager.SetModeSquadMenuDefault();
            if (Input.GetButtonDown("1"))
            {
                AISquad squad = AISquadManager.GetValidAISquadForKey(NTSettings.MAIN_OWNER_ID, 0);
                if (squad != null) MainManager.ModeChangeManager.SetModeSquadMenu(squad.Creatures);
            }
            if (Input.GetButtonDown("2"))
            {
                AISquad squad = AISquadManager.GetValidAISquadForKey(NTSettings.MAIN_OWNER_ID, 1);
                if (squad != null) MainManager.ModeChangeManager.SetModeSquadMenu(squad.Creatures);
            }
            if (Input.GetButtonDown("3"))
            {
                AISquad squad = AISquadManager.GetValidAISquadForKey(NTSettings.MAIN_OWNER_ID, 2);
                if (squad != null) MainManager.ModeChangeManager.SetModeSquadMenu(squad.Creatures);
            }
        }
        else
        {
            if (Input.GetButtonDown("Space")) NTTimeManager.SendSyncTimeClient(NTTimeManager.GetSpeedModeFromSpace());
            if (Input.GetButtonDown("1")) NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.PLAY);
            if (Input.GetButtonDown("2")) NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
            if (Input.GetButtonDown("3")) { }
        }

        // Pressing LCrtl raises PathLevel and pressing RCrtl lowers it, always kept within 1 to 6.
        // For example, at 6 another LCrtl press keeps it at 6, and at 1 an RCrtl press keeps it at
        // 1.
        if (Input.GetButtonDown("LCrtl")) DebugManagerVisualisation.PathLevel = Mathf.Clamp(DebugManagerVisualisation.PathLevel + 1, 1, 6);
        // While a modifier is held, the stored wheel axis steps the transparency mode (LCrtl) or
        // the cave layer (LShift) by one in the wheel's direction, instead of zooming.
        if (Input.GetButton("LCrtl") && RAW_MOUSEWHEEL_AXIES_THIS_FRAME < 0) TransparentLayerManager.SwitchTransparentMode(-1);
        if (Input.GetButton("LCrtl") && RAW_MOUSEWHEEL_AXIES_THIS_FRAME > 0) TransparentLayerManager.SwitchTransparentMode(1);
        if (Input.GetButton("LShift") && RAW_MOUSEWHEEL_AXIES_THIS_FRAME < 0) TransparentLayerManager.ChangeCaveTransparentLayer(-1);
        if (Input.GetButton("LShift") && RAW_MOUSEWHEEL_AXIES_THIS_FRAME > 0) TransparentLayerManager.ChangeCaveTransparentLayer(1);
        if (Input.GetButtonDown("RCrtl")) DebugManagerVisualisation.PathLevel = Mathf.Clamp(DebugManagerVisualisation.PathLevel - 1, 1, 6);

        // Holding either Ctrl key rotates the camera parent each frame by a fixed speed, in
        // opposite directions.
        if (Input.GetButton("LCrtl")) MainManager.MainPlayer.PlayerMoveController.RotateParent(Settings.CAMACTION_ROTATION_SPEED);
        if (Input.GetButton("RCrtl")) MainManager.MainPlayer.PlayerMoveController.RotateParent(-Settings.CAMACTION_ROTATION_SPEED);
    }

    private static void CheckUI()
    {
        // Runs on every click, even when the game UI blocks clicks, so these panels can react to
        // clicks outside their area.
        if (Input.GetButtonDown("Fire2") || Input.GetButtonDown("Fire1"))
        {
            UIDropDownMenu.MouseCheck();
            MainManager.UIManager.UIColorPickerPanelScript.CheckMouseClickInRect();
            MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkSteamPanelScript.UINetworkSteamInvitePanelScript.CheckMouseClickInRect();
        }
    }

    private static void UpdateUseControllerActions()
    {
        // All mouse-button actions are skipped when the UI does not allow in-game clicks.
        if (!MainManager.UIManager.IsInGameClickAllowed) return;

        // A press goes to every controller in this order. Each controller checks its own mode.
        if (Input.GetButtonDown("Fire2"))
        {
            MainManager.MainPlayer.PlayerNpcController.OnFire2Down();
            MainManager.MainPlayer.PlayerZoneController.OnFire2Down();
            MainManager.MainPlayer.PlayerBuildController.OnFire2Down();
            MainManager.MainPlayer.PlayerClothesController.OnFire2Down();
            MainManager.MainPlayer.PlayerBuildComponentController.OnFire2Down();
            MainManager.MainPlayer.PlayerTerrainJobController.OnFire2Down();
            MainManager.MainPlayer.PlayerInteractController.OnFire2Down();
            MainManager.MainPlayer.PlayerSquadController.OnFire2Down();
        }
        if (Input.GetButton("Fire2"))
        {

        }
        if (Input.GetButtonUp("Fire2"))
        {
            MainManager.MainPlayer.PlayerZoneController.OnFire1Up();
        }
        if (Input.GetButtonDown("Fire1"))
        {
            MainManager.MainPlayer.PlayerNpcController.OnFire1Down();
            MainManager.MainPlayer.PlayerZoneController.OnFire1Down();
            MainManager.MainPlayer.PlayerBuildController.OnFire1Down();
            MainManager.MainPlayer.PlayerInteractController.OnFire1Down();
            MainManager.MainPlayer.PlayerTerrainJobController.OnFire1Down();
            MainManager.MainPlayer.PlayerBuildComponentController.OnFire1Down();
            MainManager.MainPlayer.PlayerSquadController.OnFire1Down();
        }
        // Called every frame the button is held, for dragging actions, between the single Down and
        // Up calls.
        if (Input.GetButton("Fire1"))
        {
            MainManager.MainPlayer.PlayerNpcController.OnFire1Pressed();
            MainManager.MainPlayer.PlayerBuildController.OnFire1Pressed();
            MainManager.MainPlayer.PlayerZoneController.OnFire1Pressed();

            MainManager.MainPlayer.PlayerTerrainJobController.OnFire1Pressed();
        }
        if (Input.GetButtonUp("Fire1"))
        {
            MainManager.MainPlayer.PlayerNpcController.OnFire1Up();
            MainManager.MainPlayer.PlayerTerrainJobController.OnFire1Up();
            MainManager.MainPlayer.PlayerBuildController.OnFire1Up();
            MainManager.MainPlayer.PlayerZoneController.OnFire1Up();
        }
    }

    public static void UpdatePlayerMove()
    {
        // While "Fire3" is held, mouse movement rotates the view: X movement turns around Y, and Y
        // movement tilts around X.
        if (Input.GetButton("Fire3"))
        {
            MainManager.MainPlayer.PlayerMoveController.RotateY(Input.GetAxisRaw("Mouse X"));
            MainManager.MainPlayer.PlayerMoveController.RotateX(Input.GetAxisRaw("Mouse Y"));
        }

        // Zoom happens when in-game clicks are allowed and no modifier is taking the wheel, or
        // whenever the UI is hidden.
        if ((MainManager.UIManager.IsInGameClickAllowed && !IS_ZOOM_BLOCKED) || !UIManager.IS_UI_VISISBLE)
            MainManager.MainPlayer.PlayerMoveController.Zoom(RAW_MOUSEWHEEL_AXIES_THIS_FRAME);

        MainManager.MainPlayer.PlayerMoveController.MovePlayerXZ(CalculateVelocity(MainManager.MainPlayer),1);
    }

    /// <summary>
    /// Builds the movement direction in the player's local frame and flattens it onto the ground
    /// plane. Joystick axes are used only for axes where the keyboard reads zero.
    /// </summary>
    private static Vector3 CalculateVelocity(Player mainPlayer)
    {
        float speedHorizontal = Input.GetAxisRaw("Horizontal");
        float speedVertical = Input.GetAxisRaw("Vertical");

        if (Settings.IS_JOY)
        {
            if (speedHorizontal == 0) speedHorizontal = Input.GetAxisRaw("HorizontalJoy");
            if (speedVertical == 0) speedVertical = Input.GetAxisRaw("VerticalJoy");
        }

        Vector3 hVelocity = mainPlayer.transform.right * speedHorizontal;

        Vector3 vVelocity = mainPlayer.transform.forward * speedVertical;

        Vector3 velocity = hVelocity + vVelocity;
        // The vertical part is removed so a tilted transform does not add up or down motion. For
        // example, input (1,1) gives right+forward with y set to 0, and normalizing keeps the
        // diagonal at length 1, no faster than moving along one axis.
        velocity.y = 0;

        // With no input, the vector is zero and normalized returns zero, so the player does not
        // move.
        return velocity.normalized;
    }
}
