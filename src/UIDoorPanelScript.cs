/*
 * Lets the main owner of the selected door toggle which groups may pass it: animals, neutrals,
 * enemies, and each connected player and that player's pets. ReInit lays out one row per connected
 * client, registers the handlers, and sets each checkmark from the door's wanted flags. The door
 * is re-read from the main player's controller on every call rather than cached. Each switch
 * handler negates the door's wanted flag for its group, then redraws the checkmark from the door.
 * Update writes the door's TPNL value, formatted by Settings.GetIntByteString, every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIDoorPanelScript : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransformContent;
    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkAnimals;
    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkNeutral;
    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkEnemies;
    [SerializeField]
    private TextMeshProUGUI textBitmask;
    /// <summary>
    /// ReInitPlayerButtons indexes slots 0 to 3, so this list needs at least four rows. Slot 0 is
    /// kept for the main owner.
    /// </summary>
    [SerializeField]
    private List<UIDoorButtonPanelScript> uiButtonsPlayers = new List<UIDoorButtonPanelScript>();
    /// <summary>
    /// Here only its checkmarks' enabled state is set; no handlers or labels are assigned.
    /// </summary>
    [SerializeField]
    private List<UIDoorButtonPanelScript> uiButtonsPlayersPets = new List<UIDoorButtonPanelScript>();

    public void ReInit()
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor == null) { return; }

        // Rows are shown or hidden and filled first, so the enabling loops below also cover the
        // rows just activated.
        ReInitPlayerButtons();

        // Handlers are registered again on every ReInit, together with the initial on state.
        uiButtonCheckMarkAnimals.SetActionClick(SwitchModeAnimals);
        uiButtonCheckMarkAnimals.SetOn(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLAnimalsWant());

        uiButtonCheckMarkNeutral.SetActionClick(SwitchModeNeutral);
        uiButtonCheckMarkNeutral.SetOn(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLNeutralWant());

        uiButtonCheckMarkEnemies.SetActionClick(SwitchModeEnemies);
        uiButtonCheckMarkEnemies.SetOn(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLEnemiesWant());

        // Non-owners see every toggle but cannot change it.
        uiButtonCheckMarkAnimals.SetEnabled(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.NTIdentity.IsMainOwner());
        uiButtonCheckMarkNeutral.SetEnabled(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.NTIdentity.IsMainOwner());
        uiButtonCheckMarkEnemies.SetEnabled(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.NTIdentity.IsMainOwner());

        foreach (UIDoorButtonPanelScript d in uiButtonsPlayers)
        {
            d.UIButtonCheckMark.SetEnabled(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.NTIdentity.IsMainOwner());
            d.UIButtonCheckMarkPet.SetEnabled(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.NTIdentity.IsMainOwner());
        }
        foreach (UIDoorButtonPanelScript d in uiButtonsPlayersPets)
        {
            d.UIButtonCheckMark.SetEnabled(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.NTIdentity.IsMainOwner());
        }
    }

    private void ReInitPlayerButtons()
    {
        // Show one button per connected client, hide the rest
        for (int i = 0; i < 4; i++)
        {
            // With two clients, slots 0 and 1 are shown and slots 2 and 3 are hidden. The
            // activeSelf checks avoid calling SetActive when the state already matches.
            if (i < MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count && uiButtonsPlayers[i].gameObject.activeSelf == false)
            {
                uiButtonsPlayers[i].gameObject.SetActive(true);
            }
            if (i >= MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count && uiButtonsPlayers[i].gameObject.activeSelf == true)
            {
                uiButtonsPlayers[i].gameObject.SetActive(false);
            }
        }
        // Rebuilds the layout immediately so the content's sizes reflect the shown and hidden rows
        // in this same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);

        // Fill in the buttons
        int index = 1;
        foreach (KeyValuePair<int, NTClient> p in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients)
        {
            UIDoorButtonPanelScript uiButton = p.Value.ID == NTSettings.MAIN_OWNER_ID ? uiButtonsPlayers[0] : uiButtonsPlayers[index++];
            uiButton.UIButtonCheckMark.SetActionClick(SwitchModeMainPlayer);
            uiButton.UIButtonCheckMarkPet.SetActionClick(SwitchModeMainPlayerPets);
            // Picks a separate localized template for the main owner and substitutes the client's
            // name into it.
            uiButton.Text.text = LanguageManager.ReplaceValues(LanguageManager.GetEntry(p.Value.ID == NTSettings.MAIN_OWNER_ID ? "ui_ingame_bc_menu_door_msg_pass_colonist_main_player" : "ui_ingame_bc_menu_door_msg_pass_colonist_other_player"), new string[] { p.Value.Name });
            uiButton.OwnerID = p.Value.ID;
            // The on states are read per owner ID from the door's wanted flags for that player and
            // for that player's pets.
            uiButton.UIButtonCheckMark.SetOn(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLMainPlayerWant(uiButton.OwnerID));
            uiButton.UIButtonCheckMarkPet.SetOn(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLMainPlayerPetsWant(uiButton.OwnerID));
        }
    }

    public void SwitchModeMainPlayer(UIButtonCheckMark u)
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor == null) { return; }


        // Finds the row whose passage checkmark is the one clicked. Only uiButtonsPlayers is
        // searched.
        UIDoorButtonPanelScript uiButton = null;
        foreach (UIDoorButtonPanelScript p in uiButtonsPlayers)
        {
            if (p.UIButtonCheckMark == u)
            {
                uiButton = p;
            }
        }

        // Flips the wanted flag for that owner, then reads it back to set the checkmark.
        MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.SwitchTPNLMainPlayer(uiButton.OwnerID, !MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLMainPlayerWant(uiButton.OwnerID));
        uiButton.UIButtonCheckMark.SetOn(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLMainPlayerWant(uiButton.OwnerID));

        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void SwitchModeMainPlayerPets(UIButtonCheckMark u)
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor == null) { return; }


        // Same search, but matching the pet checkmark, again within uiButtonsPlayers only.
        UIDoorButtonPanelScript uiButton = null;
        foreach (UIDoorButtonPanelScript p in uiButtonsPlayers)
        {
            if (p.UIButtonCheckMarkPet == u)
            {
                uiButton = p;
            }
        }

        // Flips that owner's pet flag, then reads it back.
        MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.SwitchTPNLMainPlayerPets(uiButton.OwnerID, !MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLMainPlayerPetsWant(uiButton.OwnerID));
        uiButton.UIButtonCheckMarkPet.SetOn(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLMainPlayerPetsWant(uiButton.OwnerID));

        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void SwitchModeAnimals(UIButtonCheckMark u)
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor == null) { return; }

        // The group toggles negate the door's wanted flag rather than a UI state, so the mark
        // always mirrors the door.
        MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.SwitchTPNLAnimals(!MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLAnimalsWant());
        uiButtonCheckMarkAnimals.SetOn(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLAnimalsWant());

        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void SwitchModeNeutral(UIButtonCheckMark u)
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor == null) { return; }

        MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.SwitchTPNLNeutral(!MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLNeutralWant());
        uiButtonCheckMarkNeutral.SetOn(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLNeutralWant());

        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void SwitchModeEnemies(UIButtonCheckMark u)
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor == null) { return; }

        MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.SwitchTPNLEnemies(!MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLEnemiesWant());
        uiButtonCheckMarkEnemies.SetOn(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.IsTPNLEnemiesWant());

        AudioKeys.Play("aui_ui_checkbox00");
    }


    private void Update()
    {
        // Unlike the other methods, Update also guards against a null MainPlayer.
        if (MainManager.MainPlayer == null || MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor == null) { return; }

        textBitmask.text = Settings.GetIntByteString(MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentDoor.TPNL);
    }

}
