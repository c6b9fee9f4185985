/*
 * Shows one AI player's name-panel color, title and diplomacy status toward the main owner; ReInit
 * fills every field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITopDiplomacyPlayerSlotPanelScript : MonoBehaviour
{
    [SerializeField] private Image imageIcon = default;
    [SerializeField] private Image imageColor = default;
    [SerializeField] private TextMeshProUGUI textName = default;
    [SerializeField] private TextMeshProUGUI textDiplomacyStatus = default;


    /// <summary>
    /// The diplomacy type is looked up with the main owner first and the player second; the same
    /// lookup gives both the status text and its color.
    /// </summary>
    public void ReInit(AIPlayer aiPlayer)
    {
        imageColor.color = aiPlayer.AIPlayerMaterialContainer.MCs.ColorNamePanels;
        textName.text = aiPlayer.Title;
        textDiplomacyStatus.text = AIPlayerManager.GetMsgDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, aiPlayer.OwnerID));
        textDiplomacyStatus.color = AIPlayerManager.GetColorDiplomacyType(AIPlayerManager.GetDiplomacyType(NTSettings.MAIN_OWNER_ID, aiPlayer.OwnerID));
    }


}
