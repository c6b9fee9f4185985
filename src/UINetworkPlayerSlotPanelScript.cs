/*
 * Shows one network client as a row with its avatar, name, host and "you" marks, ping, bracketed
 * ID and a kick button. ReInit binds an NTClient and must run before UpdatePing, which reads that
 * stored client to refresh ping and ID. ReInitFromSTUserMain fills only avatar, name and ping text
 * from an STUser and binds no client. The disconnect button hands the bound client to the client
 * manager's kick call.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public class UINetworkPlayerSlotPanelScript : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI textName;
    [SerializeField] private UITextMark uiTextMarkHost;     
    [SerializeField] private UITextMark uiTextMarkYou;     
    [SerializeField] private TextMeshProUGUI textPing;     
    [SerializeField] private TextMeshProUGUI textOwnerID;     
    [SerializeField] private UIMainSelectButtonPanelScript buttonDisconnect;     
    [SerializeField] private Image imageIcon;     
    
    public NTClient NTClient;
    
    public void ReInit(NTClient ntClient) {
        NTClient = ntClient;
        imageIcon.sprite = ntClient.GetAvatar();

        // Reset & color marks
        this.uiTextMarkHost.gameObject.SetActive(false);
        this.uiTextMarkYou.gameObject.SetActive(false);

        if (this.NTClient.IsHost) {
            this.uiTextMarkHost.gameObject.SetActive(true);
        }

        if (this.NTClient.IsMain) {
            this.uiTextMarkYou.gameObject.SetActive(true);
        }
        
        // Text name
        this.textName.text = this.NTClient.Name;
        
        // Text ping
        this.textPing.text = "0" + "ms";

        // Button actions
        this.buttonDisconnect.gameObject.SetActive(NetworkServer.active && this.NTClient.IsHost == false);
    }

    public void ReInitFromSTUserMain(STUser stUser) {
        imageIcon.sprite = stUser.SpriteAvatarMedium;
        this.textName.text = stUser.Name;
        // "-" shows that no ping is known, since this path binds no NTClient.
        this.textPing.text = "-";
    }

    public void UpdatePing() {
        this.textPing.text = this.NTClient.Ping + "ms";
        this.textOwnerID.text = "[" + this.NTClient.ID + "]";
    }

    //############################################################################################################################
    // Network Methods
    //############################################################################################################################

    // SERVER ONLY

    public void ButtonActionDisconnectNTClient() {
        MainManager.NetworkMainManager.NetworkClientManager.KickNTClient(this.NTClient);
    }
}
