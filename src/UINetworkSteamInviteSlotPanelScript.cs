/*
 * Shows one Steam friend as a row in the invite list, with an avatar, a name, a persona badge and
 * an invite button. ReInit copies a STUser into the widgets, and it must run before the first
 * Update because Update reads STUser every frame. Each frame, Update spins the loading image while
 * the avatar is pending and drives the invite cooldown. Pressing invite resets uiTimerExpire to
 * its minimum. That disables the button and shows a fill image until the timer's Check reports
 * true again. ReInitHighLightText writes a separate overlay text that marks part of the name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static MainManager;

public class UINetworkSteamInviteSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imageIcon;
    [SerializeField]
    private Image imageLoading;
    [SerializeField]
    private TextMeshProUGUI textName;
    [SerializeField]
    private TextMeshProUGUI textNameHighLight;
    [SerializeField]
    private Image imagePersonaInfo;
    [SerializeField]
    private UITextMark uiTextMarkPersona;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonInvite;
    [SerializeField]
    private Image imageInviteTimer;
    [SerializeField]
    private UITimerExpire uiTimerExpire = new UITimerExpire(3);

    public STUser STUser;

    /// <summary>
    /// Last result of uiTimerExpire.Check(). Its starting value of true matches the maximum set in
    /// Awake, so the first Update does not toggle the button.
    /// </summary>
    private bool lastState = true;

    private void Awake()
    {
        this.uiTimerExpire.SetMax();
        this.lastState = true;
        this.imageInviteTimer.enabled = false;
    }

    /// <summary>
    /// Fills the row from stUser and keeps it for Update. The disabled-selected flag is cleared
    /// first and is set again below only if the user is already in the lobby.
    /// </summary>
    public void ReInit(STUser stUser)
    {
        this.STUser = stUser;
        this.imageIcon.sprite = stUser.SpriteAvatarMedium;
        this.textName.text = stUser.Name;
        this.uiSelectButtonInvite.SetIsDisabledSelected(false);
        // Online and Away leave the invite button enabled, while Offline and any other persona
        // state disable it. Only the badge colors and label differ between the two pairs.
        if(stUser.EPersonaState == Steamworks.EPersonaState.k_EPersonaStateOnline)
        {
            
            this.textName.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            this.uiTextMarkPersona.SetColorBack(MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED);
            this.uiTextMarkPersona.SetColorText(MainManager.Constants.COLOR_TEXT_GENERAL);
            this.uiTextMarkPersona.SetText("Online");
            this.uiSelectButtonInvite.SetEnabled(true);
        }
        else if(stUser.EPersonaState == Steamworks.EPersonaState.k_EPersonaStateAway)
        {
            this.textName.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            this.uiTextMarkPersona.SetColorBack(MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL);
            this.uiTextMarkPersona.SetColorText(MainManager.Constants.COLOR_TEXT_GENERAL);
            this.uiTextMarkPersona.SetText("Away");
            this.uiSelectButtonInvite.SetEnabled(true);
        }
        else if(stUser.EPersonaState == Steamworks.EPersonaState.k_EPersonaStateOffline)
        {
            this.textName.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            this.uiTextMarkPersona.SetColorBack(MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED);
            this.uiTextMarkPersona.SetColorText(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED);
            this.uiTextMarkPersona.SetText("Offline");
            this.uiSelectButtonInvite.SetEnabled(false);
        }
        else
        {
            this.textName.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            this.uiTextMarkPersona.SetColorBack(MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED);
            this.uiTextMarkPersona.SetColorText(MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED);
            this.uiTextMarkPersona.SetText("Unknown");
            this.uiSelectButtonInvite.SetEnabled(false);
        }
        // A user already in the lobby keeps the button disabled-selected and shows the accepted
        // text instead of the invite text.
        if (stUser.IsInLobby)
        {
            this.uiSelectButtonInvite.SetIsDisabledSelected(true);
            this.uiSelectButtonInvite.SetText(LanguageManager.GetEntry("ui_network_menu_steam_invite_panel_msg_accepted"));
        }
        else
        {
            this.uiSelectButtonInvite.SetText(LanguageManager.GetEntry("ui_network_menu_steam_invite_panel_msg_invite"));
        }
        // While the avatar is still pending, the placeholder icon is hidden and the loading image
        // is shown in its place.
        if(stUser.IsAvatarToUpdate)
        {
            this.imageIcon.enabled = false;
            this.imageLoading.enabled = true;
        }
        else
        {
            this.imageIcon.enabled = true;
            this.imageLoading.enabled = false;
        }
        // Syncs the cooldown fill right away instead of waiting for the next frame.
        this.TryUpdateInviteButton();
    }

    private void Update()
    {
        this.TryUpdateInviteButton();
        this.TryUpdateLoadingImage();
    }

    private void TryUpdateLoadingImage()
    {
        if(!STUser.IsAvatarToUpdate)
        {
            return;
        }

        // Copies one shared static rotation rather than turning this image itself, so every slot
        // with a pending avatar shows the same angle.
        this.imageLoading.rectTransform.localRotation = STClientUpdateManager.rotationLoadingImages;
    }

    /// <summary>
    /// Updates the cooldown fill every call, but changes the button only when Check() flips. While
    /// Check returns false, the button stays disabled and the fill image stays visible. When Check
    /// returns true again, the button is re-enabled and the image is hidden.
    /// </summary>
    private void TryUpdateInviteButton()
    {
        this.imageInviteTimer.fillAmount = this.uiTimerExpire.GetValue01();
        bool value = this.uiTimerExpire.Check();
        if(this.lastState == value)
        {
            return;
        }
        this.lastState = value;
        this.uiSelectButtonInvite.SetEnabled(value);
        this.imageInviteTimer.enabled = !value;
    }
    /// <summary>
    /// A startIndex of -1 clears the overlay. Otherwise endIndex is exclusive and the text after it
    /// is dropped. For example, with Name "Alexander", 2 and 5 give "Al" followed by "exa" inside
    /// the mark tag. Indexes outside the name make Substring throw ArgumentOutOfRangeException.
    /// </summary>
    public void ReInitHighLightText(int startIndex, int endIndex)
    {
        if(startIndex == -1 )
        {
            this.textNameHighLight.text = string.Empty;
        }
        else
        {
            this.textNameHighLight.text = this.STUser.Name.Substring(0, startIndex)+ "<mark=#228C00FF>"+ this.STUser.Name.Substring(startIndex, endIndex- startIndex) + "</mark>";
        }
    }

    public void ButtonActionInvide()
    {
        // Restarting the timer and checking at once disables the button in the same frame as the
        // click, which blocks a second invite during the cooldown.
        this.uiTimerExpire.SetMin();
        this.TryUpdateInviteButton();
        STNetworkManager.InviteToLobby(this.STUser);
        AudioKeys.Play("aui_ui_click00");
    }
}
