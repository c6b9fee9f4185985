/*
 * Community room notice board panel: it shows the owner's entertainment value, the floor size, the
 * beauty and whether the room counts. It refreshes on ReInit and again every frame. It needs no
 * Init, and it shows nothing new until a build component is bound.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCNoticeboardNBPanelScript : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textEntertainmentValue;
    [SerializeField]
    private TextMeshProUGUI textRoomSize;
    [SerializeField]
    private TextMeshProUGUI textRoomBeauty;
    [SerializeField]
    private TextMeshProUGUI textIsRoom;

    public BuildComponentNoticeBoard BuildComponent;

    public void ReInit(BuildComponentNoticeBoard b)
    {
        this.BuildComponent = b;

        this.UpdatePanel();
    }

    void Update()
    {
        this.UpdatePanel();
    }

    /// <summary>
    /// Without a referenced room the three numbers show 0. The yes or no text still comes from
    /// GetRoomMsg, with the room possibly null.
    /// </summary>
    private void UpdatePanel()
    {
        if (this.BuildComponent == null)
            return;

        if (this.BuildComponent.ReferencedRoom != null)
        {
            // The entertainment value is computed from the room totals together with this board's
            // owner id, and then formatted with "0.#", so 7.0 shows as "7" and 7.4 as "7.4".
            this.textEntertainmentValue.text = Room.RoomTotalInfo.GetTotalEntertainmentValueAIPlayer(this.BuildComponent.ReferencedRoom.TotalRoomInfo, this.BuildComponent.NTIdentity.OwnerID).ToString("0.#");
        }
        else
        {
            this.textEntertainmentValue.text = 0 + string.Empty;
        }

        if (this.BuildComponent.ReferencedRoom != null)
        {
            this.textRoomSize.text = this.BuildComponent.ReferencedRoom.TotalRoomInfo.FloorsTotal + "m²";
        }
        else
        {
            this.textRoomSize.text = 0 + string.Empty;
        }

        if (this.BuildComponent.ReferencedRoom != null)
        {
            this.textRoomBeauty.text = this.BuildComponent.ReferencedRoom.TotalRoomInfo.TotalBeatuyValue.ToString("0.#");
        }
        else
        {
            this.textRoomBeauty.text = 0 + string.Empty;
        }

        bool isRoomMsg = false;
        UIRoomInfoPanelScript.GetRoomMsg(this.BuildComponent.ReferencedRoom, ref isRoomMsg);

        this.textIsRoom.text = LanguageManager.GetEntry(isRoomMsg ? "ui_general_yes_title" : "ui_general_no_title");
        this.textIsRoom.color = isRoomMsg ? MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
    }
}
