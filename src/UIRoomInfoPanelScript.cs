/*
 * Shows the details of one Room in a panel of text fields and colours some of them as valid or
 * invalid. Init must run once to wire the room-mode dropdown. ReInit makes the panel visible,
 * stores the linked panel and screen position, then fills every field through InitFromRoom.
 * SetNull hides the panel again. The isActive flag tracks that state between the two calls. The
 * static GetRoomMsg runs an ordered series of room checks and returns the message for the first
 * one that fails.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Selected Room Details panel.
/// </summary>
public class UIRoomInfoPanelScript : MonoBehaviour {
    //serialized
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private TextMeshProUGUI textRoomType;
    [SerializeField]
    private TextMeshProUGUI textTotalLevels;
    [SerializeField]
    private TextMeshProUGUI textBeatyFactor;
    [SerializeField]
    private TextMeshProUGUI textDemoralizeFactor;
    [SerializeField]
    private TextMeshProUGUI textRoomSize;
    [SerializeField]
    private TextMeshProUGUI textTemperature;
    [SerializeField]
    private TextMeshProUGUI textIsOutDoor;
    [SerializeField]
    private TextMeshProUGUI textRoofs;
    [SerializeField]
    private TextMeshProUGUI textConnectors;
    [SerializeField]
    private TextMeshProUGUI textLinkedRooms;
    [SerializeField]
    private TextMeshProUGUI textFloors;
    [SerializeField]
    private TextMeshProUGUI textFurniture;
    [SerializeField]
    private TextMeshProUGUI textTitleID;
    [SerializeField]
    private TextMeshProUGUI textMulitLinks;
    [SerializeField]
    private TextMeshProUGUI textWindows;
    [SerializeField]
    private TextMeshProUGUI textDoors;
    [SerializeField]
    private TextMeshProUGUI textWallComponents;
    [SerializeField]
    private TextMeshProUGUI textBeds;
    [SerializeField]
    private TextMeshProUGUI textInfoMsg;

    /// <summary>
    /// Dropdown that toggles room zone display: entry 0 sets Settings.IS_SHOW_ROOMS to true and
    /// entry 1 sets it to false.
    /// </summary>
    [SerializeField]
    private UIDropDownPanelScript UIDropDownRoomMode;

    //public
    public object LinkedPanel { get; private set; }
    /// <summary>
    /// Last room passed to InitFromRoom; it is null when the panel was cleared with a null room.
    /// </summary>
    public Room Room;
    //private
    private bool isActive;


    /// <summary>
    /// Selects entry 1 after wiring the callback, so the dropdown starts on the entry that
    /// DropDownActionRommMode maps to hiding rooms.
    /// </summary>
    public void Init() { 
        UIDropDownRoomMode.Init(DropDownActionRommMode);
        UIDropDownRoomMode.SetValueWithoutAction(1);
    }

    public void ReInit(Room room, object linkedPanel, Vector2 position) {
        // Activates the GameObject only on the change from hidden to shown; later calls just
        // refill the fields and move the panel.
        if(!isActive) {
            isActive = true;
            gameObject.SetActive(true);
        }

        LinkedPanel = linkedPanel;
        // The position is applied in the parent's anchor space, not in screen pixels.
        rectTransform.anchoredPosition = position;

        InitFromRoom(room);
	}

    /// <summary>
    /// Values other than 0 and 1 change no setting, but they still play the checkbox sound.
    /// </summary>
    private void DropDownActionRommMode(int value) {
        if(value == 0) {
            Settings.IS_SHOW_ROOMS = true;

            // The setting is stored even when there is no BuildingManager; only the zone
            // visibility refresh is skipped.
            if(MainManager.BuildingManager != null) {
                MainManager.BuildingManager.BuildRoomManager.ResetRoomZoneVisibility();
            }
        }
        else if(value == 1) {
            Settings.IS_SHOW_ROOMS = false;

            if(MainManager.BuildingManager != null) {
                MainManager.BuildingManager.BuildRoomManager.ResetRoomZoneVisibility();
            }
        }

        AudioKeys.Play("aui_ui_checkbox00");
    }

    /// <summary>
    /// With a null room, every field shows "-" and the coloured fields return to the general
    /// colour. Otherwise each field is filled from room.TotalRoomInfo.
    /// </summary>
    public void InitFromRoom(Room room) {
        Room = room;
        
        if(room == null) {
            textRoomType.text = "-";
            textRoomSize.text = "-";
            textTotalLevels.text = "-";
            textBeatyFactor.text = "-";
            textDemoralizeFactor.text = "-";
            textTemperature.text = "-";
            textIsOutDoor.text = "-";
            textRoofs.text = "-";
            textConnectors.text = "-";
            textLinkedRooms.text = "-";
            textFloors.text = "-";
            textFurniture.text = "-";
            textTitleID.text = "-";
            textMulitLinks.text = "-";
            textWindows.text = "-";
            textDoors.text = "-";
            textWallComponents.text = "-";
            textBeds.text = "-";
            // The info message is left empty rather than "-", so nothing shows under the details.
            textInfoMsg.text = string.Empty;

            // These five are the fields the room branch colours. The info message colour is left
            // unchanged because its text is empty.
            textIsOutDoor.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textRoofs.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textFloors.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textConnectors.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textLinkedRooms.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
        else {
            textRoomType.text = this.Room.GetRoomTypeName(room.TotalRoomInfo.RoomType);
            // The size label is FloorsTotal with an "m²" suffix, e.g. 12 gives "12m²".
            textRoomSize.text = room.TotalRoomInfo.FloorsTotal + "m²";
            textTotalLevels.text = room.TotalRoomInfo.TotalLevels + string.Empty;
            // The "#.##" format keeps at most two decimals and drops leading and trailing zeros,
            // e.g. 3.456 gives "3.46", 0.5 gives ".5" and 0 gives an empty string.
            textBeatyFactor.text = room.TotalRoomInfo.TotalBeatuyValue.ToString("#.##");
            textDemoralizeFactor.text = room.TotalRoomInfo.TotaleDemoralizeValue.ToString("#.##");
            textTemperature.text = "-";
            textIsOutDoor.text = room.TotalRoomInfo.IsOutDoors ? LanguageManager.GetEntry("ui_ingame_roominfo_roomopentype_outdoors") : LanguageManager.GetEntry("ui_ingame_roominfo_roomopentype_closed");
            textRoofs.text = room.TotalRoomInfo.RoofsCurrent +" / "+ room.TotalRoomInfo.RoofsRequired;
            textFloors.text = room.TotalRoomInfo.FloorsCurrent +" / "+ room.TotalRoomInfo.FloorsRequired;
            // Shows filled connectors over all connectors, e.g. 2 windows + 1 door + 1 wall
            // component against 6 connectors gives "4 / 6".
            textConnectors.text = (room.TotalRoomInfo.TotalWindows + room.TotalRoomInfo.TotalDoors + room.TotalRoomInfo.TotalWallComponents) +" / "+ room.TotalRoomInfo.TotalConnectors + string.Empty;
            textLinkedRooms.text = room.TotalRoomInfo.TotalLinkedRoomsClosed +" / "+ room.TotalRoomInfo.TotalLinkedRooms;
            textFurniture.text = room.TotalRoomInfo.TotalFurniture + string.Empty;
            textTitleID.text = room.ID + string.Empty;
            textMulitLinks.text = room.TotalRoomInfo.MultiLinkedRooms + string.Empty;
            textWindows.text = room.TotalRoomInfo.TotalWindows + string.Empty;
            textDoors.text = room.TotalRoomInfo.TotalDoors + string.Empty;
            textWallComponents.text = room.TotalRoomInfo.TotalWallComponents + string.Empty;
            textBeds.text = room.Beds + string.Empty;

            // An outdoor room is shown in the invalid colour and a closed room in the valid
            // colour.
            textIsOutDoor.color = room.TotalRoomInfo.IsOutDoors ? MainManager.Constants.COLOR_TEXT_GENERAL_INVALID : MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD;
            // Valid only when every linked room is closed, e.g. "3 / 3" is valid and "2 / 3" is
            // invalid.
            textLinkedRooms.color = ((room.TotalRoomInfo.TotalLinkedRoomsClosed != room.TotalRoomInfo.TotalLinkedRooms) ? MainManager.Constants.COLOR_TEXT_GENERAL_INVALID : MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD);
            // Roof and floor colours follow the IsRoof and IsFloor flags, not a comparison of the
            // counts shown in their text.
            textRoofs.color = !room.TotalRoomInfo.IsRoof ? MainManager.Constants.COLOR_TEXT_GENERAL_INVALID : MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD;
            textFloors.color = !room.TotalRoomInfo.IsFloor ? MainManager.Constants.COLOR_TEXT_GENERAL_INVALID : MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD;
            textConnectors.color = ((room.TotalRoomInfo.TotalWindows + room.TotalRoomInfo.TotalDoors + room.TotalRoomInfo.TotalWallComponents) != room.TotalRoomInfo.TotalConnectors ? MainManager.Constants.COLOR_TEXT_GENERAL_INVALID : MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD);
            // The info message always uses the invalid colour, since GetRoomMsg returns text only
            // when a check fails.
            textInfoMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;

            bool isValid = false;
            textInfoMsg.text = GetRoomMsg(room, ref isValid);
        }
        
    }

    /// <summary>
    /// The checks run in this order: connected outdoors, roof present, roof closed, floor present,
    /// floor closed, outdoors. The first failure returns its localized message with isValid false.
    /// Only when all checks pass is isValid true and the result empty.
    /// </summary>
    public static string GetRoomMsg(Room room, ref bool isValid) {
        // Set first so that every early return leaves isValid false.
        isValid = false;

        if(room == null) {
            return LanguageManager.GetEntry("ui_ingame_roominfo_msg_no_room");
        }
        else if(room.TotalRoomInfo.IsConnectedOutDoors) {
            return LanguageManager.GetEntry("ui_ingame_roominfo_msg_room_outdoors");
        }
        else if(!room.TotalRoomInfo.IsRoof) {
            return LanguageManager.GetEntry("ui_ingame_roominfo_msg_roof_incomplete");
        }
        else if(!room.TotalRoomInfo.IsRoofClosed) {
            return LanguageManager.GetEntry("ui_ingame_roominfo_msg_roof_not_closed");
        }
        else if(!room.TotalRoomInfo.IsFloor) {
            return LanguageManager.GetEntry("ui_ingame_roominfo_msg_floor_incomplete");
        }
        else if(!room.TotalRoomInfo.IsFloorClosed) {
            return LanguageManager.GetEntry("ui_ingame_roominfo_msg_floor_not_closed");
        }
        else if(room.TotalRoomInfo.IsOutDoors) {
            return LanguageManager.GetEntry("ui_ingame_roominfo_msg_room_connected_outdoors");
        }

        isValid = true;
        return string.Empty;
    }


    /// <summary>
    /// Sets the player's interaction mode back to NORMAL when a player exists, then clears the
    /// current mode through ModeChangeManager.
    /// </summary>
    public void ButtonActionClose() {
        if(MainManager.MainPlayer != null) {
            MainManager.MainPlayer.PlayerInteractController.SetMode(PlayerInteractController.MODE.NORMAL);
        }

        MainManager.ModeChangeManager.SetModeNull();
        AudioKeys.Play("aui_ui_click00");
    }


    //----- Useful -----

    public void SetNull() {
        // Clearing isActive makes the next ReInit activate the GameObject again.
        LinkedPanel = null;
        isActive = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the flag kept by ReInit and SetNull, not the GameObject's own active state.
    /// </summary>
    public bool IsActive() {
        return isActive;
    }
}
