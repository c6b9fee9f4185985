/*
 * Runs a single modal panel that reports network connection progress and errors and offers up to
 * three reply buttons. Each static SetPanel method reaches the one instance through
 * MainManager.UIManager. It sets the title, fills or hides the buttons with ReInitButtons or
 * ReInitButtonsNull, and then calls ReInit to show the message. Most error variants also clear the
 * cursor and play an error sound. Scene buttons call ButtonAction0 to ButtonAction2, which run the
 * delegate stored at the same index in buttonActions. While the panel is shown, Update can append
 * an animated line of one to three dots. Several error paths set
 * NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT, and in this file only SetNullDisconnect clears it.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UINetworkConnectInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    UIShiftHider uiShiftHider;

    [SerializeField]
    List<UIMainSelectButtonPanelScript> uiButtonSelectActions;

    [SerializeField]
    TextMeshProUGUI textTitle;

    [SerializeField]
    TextMeshProUGUI textInfo;

    [SerializeField]
    CanvasGroup canvasGroup;

    [SerializeField]
    RectTransform rectTransformText;

    /// <summary>
    /// Delegates matched by index to uiButtonSelectActions. ReInitButtons grows the list on demand
    /// and overwrites its entries.
    /// </summary>
    List<Action> buttonActions = new List<Action>();

    /// <summary>
    /// Gates Update. It is set true only through ReInitBase and set false by Init, SetNull and
    /// SetNullDisconnect.
    /// </summary>
    bool isActive = false;
    bool isMakeDots;
    /// <summary>
    /// The base message without dots, kept so Update can rebuild textInfo each frame instead of
    /// adding dots to dots.
    /// </summary>
    string text;

    /// <summary>
    /// Height of the text rect when no buttons are shown. ReInitButtons swaps in sizeYButtons while
    /// buttons are visible.
    /// </summary>
    [SerializeField]
    float sizeYNormal = 220f;

    [SerializeField]
    float sizeYButtons = 200f;

    /// <summary>
    /// Its IsHold flag follows visibility: true in ReInitBase, false in SetNull and
    /// SetNullDisconnect.
    /// </summary>
    SyncTimerFadePanel syncTimerFadePanel = new SyncTimerFadePanel(0f, 0.1f);
    /// <summary>
    /// Looping dot timer. ReInitBase resets it to 0 and Update advances it, then compares
    /// CurrentTime against 0.33 and 0.66 to pick the dot count.
    /// </summary>
    SyncTimerOneLoop synTimerOLPoints = new SyncTimerOneLoop(0.4f);

    public void Init()
    {
        isActive = false;
        // Hides the panel through the shift hider, so the panel starts closed with full alpha.
        SetNull();
        canvasGroup.alpha = 1f;
    }

    /// <summary>
    /// Hides every button and restores the normal text height. Status panels without buttons call
    /// it directly, and ReInitButtons calls it first.
    /// </summary>
    public void ReInitButtonsNull()
    {
        foreach (UIMainSelectButtonPanelScript uiButton in uiButtonSelectActions)
        {
            uiButton.gameObject.SetActive(false);
        }
        rectTransformText.sizeDelta = new Vector2(rectTransformText.sizeDelta.x, sizeYNormal);
    }

    /// <summary>
    /// actions and msgs pair up by index. msgs decides which buttons become visible and must not be
    /// longer than uiButtonSelectActions. For example, SetPanelCloseInConnectionMode passes two of
    /// each, so buttons 0 and 1 show the yes and no labels and run ExitAllPanelsAndKillConnections
    /// and SetNull, while any further button stays hidden.
    /// </summary>
    public void ReInitButtons(Action[] actions, string[] msgs)
    {
        ReInitButtonsNull();
        for (int i = 0; i < actions.Length; i++)
        {
            // The list gains a slot only when i reaches its count. A first call with three actions
            // leaves it at size 3, and later calls with fewer actions overwrite only the leading
            // slots.
            if (buttonActions.Count == i)
            {
                buttonActions.Add(default(Action));
            }
            buttonActions[i] = actions[i];
        }

        for (int i = 0; i < msgs.Length; i++)
        {
            uiButtonSelectActions[i].SetText(msgs[i]);
            uiButtonSelectActions[i].gameObject.SetActive(true);
        }
        rectTransformText.sizeDelta = new Vector2(rectTransformText.sizeDelta.x, sizeYButtons);
    }

    /// <summary>
    /// Shows the panel with this message. The text is written at once so it appears even when
    /// makeDots is false and Update changes nothing.
    /// </summary>
    public void ReInit(string text, bool makeDots = false)
    {
        ReInitBase();
        isMakeDots = makeDots;
        this.text = text;
        textInfo.text = text;
    }

    void ReInitBase()
    {
        isActive = true;
        syncTimerFadePanel.IsHold = true;

        // Restarting the timer makes each new message begin its dot animation from a single dot.
        synTimerOLPoints.SetTimeValue(0f);

        SetActive(true);
    }

    /// <summary>
    /// Handler for the first button. A null delegate is skipped, but the click sound still plays.
    /// </summary>
    public void ButtonAction0()
    {
        if (buttonActions[0] != null)
        {
            buttonActions[0]();
        }
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Same as ButtonAction0 for the second button slot.
    /// </summary>
    public void ButtonAction1()
    {
        if (buttonActions[1] != null)
        {
            buttonActions[1]();
        }
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Same as ButtonAction0 for the third button slot.
    /// </summary>
    public void ButtonAction2()
    {
        if (buttonActions[2] != null)
        {
            buttonActions[2]();
        }
        AudioKeys.Play("aui_ui_click00");
    }

    private void Update()
    {
        // Nothing animates while the panel is hidden.
        if (!isActive)
        {
            return;
        }

        synTimerOLPoints.UpdateAsync();

        // Dots go on their own line under the message. For example, a CurrentTime of 0.5 is not
        // below 0.33 but is below 0.66, so it gives "\n..".
        if (isMakeDots)
        {
            string dots = string.Empty;
            if (synTimerOLPoints.CurrentTime < 0.33f)
            {
                dots = "\n.";
            }
            else if (synTimerOLPoints.CurrentTime < 0.66f)
            {
                dots = "\n..";
            }
            else
            {
                dots = "\n...";
            }

            // Rebuilt from the stored base text each frame, so the dot count can fall back to one
            // when the timer loops.
            textInfo.text = text + dots;
        }
    }

    /// <summary>
    /// Hides the panel and stops Update. Most SetPanel methods use it as the okay or no button
    /// action.
    /// </summary>
    public void SetNull()
    {
        SetActive(false);
        isActive = false;
        syncTimerFadePanel.IsHold = false;
    }

    /// <summary>
    /// Same as SetNull, but it also lifts the disconnect block. SetPanelErrorOccuredCantHost sets
    /// that block and wires its okay button here.
    /// </summary>
    public void SetNullDisconnect()
    {
        NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT = false;
        SetActive(false);
        isActive = false;
        syncTimerFadePanel.IsHold = false;
    }

    /// <summary>
    /// Yes/no confirmation before leaving while connected. Yes closes all panels and kills
    /// connections, and no only hides this panel. It plays no error sound and leaves the cursor
    /// alone.
    /// </summary>
    public static void SetPanelCloseInConnectionMode()
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.UIManager.UIMainPanelScript.ExitAllPanelsAndKillConnections,
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonyes_title"),
            LanguageManager.GetEntry("ui_buttonno_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit(LanguageManager.GetEntry("ui_network_panel_info_msg_sureclose"));
    }

    /// <summary>
    /// The Steam enter response enum is concatenated after the generic error text, so its name is
    /// shown.
    /// </summary>
    public static void SetPanelSteamFailOnEnterLobby(EChatRoomEnterResponse reason)
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonokay_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_error_occured") +
         "\n" + reason);

        MainManager.ModeChangeManager.SetCursorNull();
        AudioKeys.Play("aui_ui_error00");
    }

    /// <summary>
    /// Shows a fixed English detail line rather than a localized entry, with a single okay button
    /// that closes the panel.
    /// </summary>
    public static void SetPanelSteamFailOnP2PSessionRequestTimeExpired()
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonokay_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_error_occured") +
         "\n" + "P2P session not accepted");

        MainManager.ModeChangeManager.SetCursorNull();
        AudioKeys.Play("aui_ui_error00");
    }

    /// <summary>
    /// Same pattern as the P2P failure, with a fixed lobby-ID detail line.
    /// </summary>
    public static void SetPanelSteamLobbyIDInvalid()
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonokay_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_error_occured") +
         "\n" + "Steam lobby ID invalid");

        MainManager.ModeChangeManager.SetCursorNull();
        AudioKeys.Play("aui_ui_error00");
    }

    /// <summary>
    /// Generic error with a localized detail line about failing to connect. Okay just hides the
    /// panel.
    /// </summary>
    public static void SetPanelErrorOccuredCantConnect()
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonokay_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_error_occured") +
         "\n" + LanguageManager.GetEntry("ui_network_panel_info_msg_error_connect"));

        MainManager.ModeChangeManager.SetCursorNull();
        AudioKeys.Play("aui_ui_error00");
    }

    /// <summary>
    /// Same as the connect error, with the localized disconnect detail line.
    /// </summary>
    public static void SetPanelErrorOccuredDisconnected()
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonokay_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_error_occured") +
         "\n" + LanguageManager.GetEntry("ui_network_panel_info_msg_error_disconnect"));

        MainManager.ModeChangeManager.SetCursorNull();
        AudioKeys.Play("aui_ui_error00");
    }

    public static void SetPanelErrorOccuredCantHost()
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        // The block is set before the panel is built. It stays set until the player presses okay,
        // which runs SetNullDisconnect.
        NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT = true;
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNullDisconnect
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonokay_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_error_occured") +
         "\n" + LanguageManager.GetEntry("ui_network_panel_info_msg_error_host"));

        MainManager.ModeChangeManager.SetCursorNull();
        AudioKeys.Play("aui_ui_error00");
    }

    /// <summary>
    /// Sets the disconnect block, and okay exits all panels and kills connections. Nothing here
    /// clears the block again.
    /// </summary>
    public static void SetPanelErrorOccuredClientDisconnectMainMenu()
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT = true;
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.UIManager.UIMainPanelScript.ExitAllPanelsAndKillConnections
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonokay_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_error_occured") +
         "\n" + LanguageManager.GetEntry("ui_network_panel_info_msg_client_disconnect_mainmenu"));

        MainManager.ModeChangeManager.SetCursorNull();
        AudioKeys.Play("aui_ui_error00");
    }

    /// <summary>
    /// The only variant that uses the error title. The detail is framed after a blank line, so err
    /// "timeout" is shown as "- timeout -".
    /// </summary>
    public static void SetPanelErrorOccuredInLoadingScreen(string err)
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_error_title");
        NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT = true;
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonokay_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_error_in_loadingscreen") +
         "\n\n" + "- " + err + " -");

        MainManager.ModeChangeManager.SetCursorNull();
        AudioKeys.Play("aui_ui_error00");
    }

    public static void SetPanelErrorOccuredClientDisconnectLoadingScreen()
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        // Forces the game to exit before the panel is built, so the message appears over the
        // result of that exit.
        MainManager.ForceExitGame();
        NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT = true;
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonokay_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_error_occured") +
         "\n" + LanguageManager.GetEntry("ui_network_panel_info_msg_client_disconnect_loadingscreen"));

        MainManager.ModeChangeManager.SetCursorNull();
        AudioKeys.Play("aui_ui_error00");
    }

    /// <summary>
    /// On the server the game is saved in an emergency before the time mode is stopped. Okay then
    /// runs EmercencyExit.
    /// </summary>
    public static void SetPanelErrorOccuredClientDisconnectInGame()
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        if (NTSettings.IsServer())
        {
            SaveAndLoadManager.SaveGameEmergency();
        }
        NTTimeManager.ForceStopModeExit();
        NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT = true;
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.NetworkMainManager.EmercencyExit
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonokay_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_error_occured") +
         "\n" + LanguageManager.GetEntry("ui_network_panel_info_msg_client_disconnect_ingame"));

        MainManager.ModeChangeManager.SetCursorNull();
        AudioKeys.Play("aui_ui_error00");
    }

    /// <summary>
    /// Follows the in-game disconnect steps, but the single button is labelled as quitting the game
    /// and runs FatalExit. err is framed in dashes as in the loading-screen error.
    /// </summary>
    public static void SetPanelErrorOccuredFatal(string err)
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        if (NTSettings.IsServer())
        {
            SaveAndLoadManager.SaveGameEmergency();
        }
        NTTimeManager.ForceStopModeExit();
        NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT = true;
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.NetworkMainManager.FatalExit
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonquitgame_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_fatal") +
         "\n\n" + "- " + err + " -");

        MainManager.ModeChangeManager.SetCursorNull();
        AudioKeys.Play("aui_ui_error00");
    }

    /// <summary>
    /// Shows the register-invalid reason name. Unlike the other errors, it keeps the cursor and
    /// plays no sound.
    /// </summary>
    public static void SetPanelErrorOccuredClientRegisterInvalid(NetworkClientManager.REGISTER_INVALID_REASON reason)
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonokay_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_error_occured") +
         "\n" + reason.ToString());
    }

    public static void SetPanelErrorOccuredAlreadyInGame(NetworkClientManager.REGISTER_INVALID_REASON reason)
    {
        // If the panel is already shown, the call returns without changes, so the current message
        // is not replaced.
        if (MainManager.UIManager.UINetworkConnectInfoPanelScript.uiShiftHider.IS_ACTIVE)
        {
            return;
        }

        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtons(new Action[]
        {
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull
        },
        new string[]
        {
            LanguageManager.GetEntry("ui_buttonokay_title")
        });

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit
        (LanguageManager.GetEntry("ui_network_panel_info_msg_already_in_game"));
    }

    /// <summary>
    /// Status panel without buttons, with dots animated. It stays up until another SetPanel call or
    /// SetNull replaces it.
    /// </summary>
    public static void SetPanelTryConnect()
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtonsNull();

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit(LanguageManager.GetEntry("ui_network_panel_info_msg_tryconnect"), true);
    }

    /// <summary>
    /// Same as SetPanelTryConnect, with the lobby-creation message.
    /// </summary>
    public static void SetPanelTryConnectLobby()
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.textTitle.text = LanguageManager.GetEntry("ui_network_panel_info_title");
        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInitButtonsNull();

        MainManager.UIManager.UINetworkConnectInfoPanelScript.ReInit(LanguageManager.GetEntry("ui_network_panel_info_msg_create_lobby"), true);
    }

    /// <summary>
    /// The parameter shadows the isActive field. Only the hider changes here, so callers such as
    /// ReInitBase and SetNull update the field themselves.
    /// </summary>
    public void SetActive(bool isActive)
    {
        this.uiShiftHider.SetActive(isActive);
    }
}
