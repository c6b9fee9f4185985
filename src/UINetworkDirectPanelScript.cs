/*
 * Lets the player edit the direct-connection address, port, name and player count, and host,
 * connect or disconnect. Init copies the current values from NTSettings and NetworkMainManager
 * into the fields and registers the player-count callback. It then calls ReInit, which enables or
 * disables controls by NetworkMainManager.ConnectionState. Field and button handlers pass the
 * input on to NetworkMainManager's Try methods, and the player-count choice is mirrored to the
 * Steam panel and saved.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UINetworkDirectPanelScript : MonoBehaviour
{
    Sprite CurrentAvatarSprite;

    [SerializeField]
    UIInputField uiInputFieldIP;

    [SerializeField]
    UIInputField uiInputFieldPort;

    [SerializeField]
    UIInputField uiInputFieldName;

    [SerializeField]
    UIButtonCheckMark uiButtonCheckMarkUseSteamAvatar;

    [SerializeField]
    public UIRadioButtons uiRadioButtonsPlayerCount;

    [SerializeField]
    UIMainSelectButtonPanelScript uiButtonSelectHost;

    [SerializeField]
    UIMainSelectButtonPanelScript uiButtonSelectConnect;

    [SerializeField]
    UIMainSelectButtonPanelScript uiButtonSelectDisconnect;

    [SerializeField]
    public TextMeshProUGUI textStatus;

    [SerializeField]
    public TextMeshProUGUI textLocked;

    public void Init()
    {
        CurrentAvatarSprite = MainManager.Constants.SPRITE_AVATAR_DEFAULT;

        uiInputFieldIP.InputField.text = NTSettings.NT_IP;
        uiInputFieldPort.InputField.text = MainManager.NetworkMainManager.networkPort.ToString();
        uiInputFieldName.InputField.text = NTSettings.NT_NAME_DIRECT;

        uiRadioButtonsPlayerCount.Init(ActionUIRadioButtonsPlayerCount);
        // A limit of 4 selects radio index 1 and any other value index 0. This mirrors the reverse
        // mapping in ActionUIRadioButtonsPlayerCount.
        uiRadioButtonsPlayerCount.SetMarkedAtIndex(NTSettings.MAX_PLAYERS_DIRECT == 4 ? 1 : 0);

        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.TryResetCoopWarnigs();

        ReInit();
    }

    /// <summary>
    /// Settings are editable only while OFFLINE. WAIT disables everything, and CONNECTED leaves
    /// only disconnect enabled. The Steam avatar checkbox is disabled in all three states, and any
    /// other state leaves the controls as they were.
    /// </summary>
    public void ReInit()
    {
        // Status text is the lowercased state name, for example CONNECTED becomes "connected".
        textStatus.text = NetworkMainManager.ConnectionState.ToString().ToLower();

        // The locked notice shows whenever Steam is not initialized.
        textLocked.enabled = !SteamManager.Initialized;

        if (NetworkMainManager.ConnectionState == NetworkMainManager.CONNECTION_STATE.OFFLINE)
        {
            uiInputFieldIP.SetEnabled(true);
            uiInputFieldPort.SetEnabled(true);
            uiInputFieldName.SetEnabled(true);
            uiRadioButtonsPlayerCount.SetEnabled(true);

            uiButtonSelectHost.SetEnabled(true);
            uiButtonSelectConnect.SetEnabled(true);
            uiButtonSelectDisconnect.SetEnabled(false);
            uiButtonCheckMarkUseSteamAvatar.SetEnabled(false);

            textStatus.color = Color.red;
        }
        else if (NetworkMainManager.ConnectionState == NetworkMainManager.CONNECTION_STATE.WAIT)
        {
            uiInputFieldIP.SetEnabled(false);
            uiInputFieldPort.SetEnabled(false);
            uiInputFieldName.SetEnabled(false);
            uiRadioButtonsPlayerCount.SetEnabled(false);

            uiButtonSelectHost.SetEnabled(false);
            uiButtonSelectConnect.SetEnabled(false);
            uiButtonSelectDisconnect.SetEnabled(false);
            uiButtonCheckMarkUseSteamAvatar.SetEnabled(false);

            textStatus.color = Color.yellow;
        }
        else if (NetworkMainManager.ConnectionState == NetworkMainManager.CONNECTION_STATE.CONNECTED)
        {
            uiInputFieldIP.SetEnabled(false);
            uiInputFieldPort.SetEnabled(false);
            uiInputFieldName.SetEnabled(false);
            uiRadioButtonsPlayerCount.SetEnabled(false);

            uiButtonSelectHost.SetEnabled(false);
            uiButtonSelectConnect.SetEnabled(false);
            uiButtonSelectDisconnect.SetEnabled(true);
            uiButtonCheckMarkUseSteamAvatar.SetEnabled(false);
            // Subtracting 0.2 from each colour channel lowers green from 1 to 0.8. Alpha stays 1
            // because its subtracted component is 0.
            textStatus.color = Color.green - new Color(0.2f, 0.2f, 0.2f, 0f);
        }
    }

    /// <summary>
    /// Index 0 means 2 players, and any other index means 4. Both the direct and Steam limits are
    /// set, and the Steam panel's radio is marked the same, so the two panels always agree. The
    /// coop warnings are refreshed and the settings are written with ItemLoader.SaveInitFile.
    /// </summary>
    void ActionUIRadioButtonsPlayerCount(int index)
    {
        NTSettings.MAX_PLAYERS_DIRECT = index == 0 ? 2 : 4;
        NTSettings.MAX_PLAYERS_STEAM = index == 0 ? 2 : 4;
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkSteamPanelScript.UIRadioButtonsPlayerCount.SetMarkedAtIndex(index);
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.TryResetCoopWarnigs();

        AudioKeys.Play("aui_ui_checkbox00");
        ItemLoader.SaveInitFile();
    }

    /// <summary>
    /// Passes the raw field text on. NetworkMainManager decides whether it is accepted.
    /// </summary>
    public void InputFieldActionIP()
    {
        MainManager.NetworkMainManager.TrySetNetworkAddress(uiInputFieldIP.InputField.text);
    }

    public void InputFieldActionPort()
    {
        MainManager.NetworkMainManager.TrySetNetworkPort(uiInputFieldPort.InputField.text);
    }

    public void InputFieldActionName()
    {
        MainManager.NetworkMainManager.TrySetName(uiInputFieldName.InputField.text);
    }

    /// <summary>
    /// The click sound plays after the host attempt, whether or not the attempt succeeds.
    /// </summary>
    public void ButtonActionHost()
    {
        MainManager.NetworkMainManager.TryStartHost();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionConnect()
    {
        MainManager.NetworkMainManager.TryStartClient();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// The server side stops hosting and any other side stops its client.
    /// </summary>
    public void ButtonActionDisconnect()
    {
        if (NTSettings.IsServer())
        {
            MainManager.NetworkMainManager.TryStopHost();
        }
        else
        {
            MainManager.NetworkMainManager.TryStopClient();
        }
        AudioKeys.Play("aui_ui_click00");
    }
}
