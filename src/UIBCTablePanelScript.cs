/*
 * Shows slot counts, room status and whether eating is possible for the table the main player
 * currently has selected. No table reference is stored: ReInit and Update both fetch
 * CurrentBuildComponentTable from the main player and return early when the player or the table is
 * null.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class UIBCTablePanelScript : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI textSlotsTotalValue;
    [SerializeField] TextMeshProUGUI textSlotsValidValue;

    [SerializeField] TextMeshProUGUI textIsEatingRoom;
    [SerializeField] TextMeshProUGUI textRoomInfo;


    public void ReInit()
    {
        if (MainManager.MainPlayer == null || MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTable == null)
        {
            return;
        }

        UpdatePanel();
    }


    private void Update()
    {
        UpdatePanel();
    }

    private void UpdatePanel()
    {
        if (MainManager.MainPlayer == null || MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTable == null)
        {
            return;
        }

        BuildComponentTable table = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentTable;

        int totalSlots = table.TableSlotController.TableNpcSlots.Count;
        // Total comes from the slot list size and valid from the controller's own count, so valid
        // can be lower than total.
        int validSlots = table.TableSlotController.GetValidTableSlotCount();

        textSlotsTotalValue.text = totalSlots.ToString();
        textSlotsValidValue.text = validSlots.ToString();

        bool canEatNow = false;
        // GetRoomMsg returns the room text and also sets canEatNow through the ref parameter,
        // which then drives the yes/no label below.
        textRoomInfo.text = UIRoomInfoPanelScript.GetRoomMsg(table.ReferencedRoom, ref canEatNow);

        // The room message is given the invalid color every frame, whatever canEatNow turns out to
        // be.
        textRoomInfo.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;

        textIsEatingRoom.text = LanguageManager.GetEntry(canEatNow ? "ui_general_yes_title" : "ui_general_no_title");
        textIsEatingRoom.color = canEatNow ? MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
    }
}
