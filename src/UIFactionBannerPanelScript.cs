/*
 * Paints a faction banner: the faction's icon over a full background tinted by its diplomacy
 * relation toward the viewing player ID. A half background is shown in the hostile color only when
 * the faction's relation controller has an entry of type HOSTILE_GROUP_ON_MAP. The AIPlayer
 * overload looks up the controller by owner ID and does nothing if none is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFactionBannerPanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imageBackGroundFull;

    [SerializeField]
    private Image imageBackGroundHalf;

    [SerializeField]
    private Image imageIcon;

    public UIFactionBannerPanelScript()
    {
    }

    public void ReInit(AIPlayer aiplayer, int aiPlayerIDFrom)
    {
        AIFactionController aifactionControllerByAIPlayerID = AIFactionManager.GetAIFactionControllerByAIPlayerID(aiplayer.OwnerID);
        if (aifactionControllerByAIPlayerID == null)
        {
            return;
        }
        this.ReInit(aifactionControllerByAIPlayerID, aiPlayerIDFrom);
    }

    public void ReInit(AIFactionController aiFactionController, int aiPlayerIDFrom)
    {
        this.imageIcon.sprite = aiFactionController.AIFactionInfoContainer.AIFactionInfoGeneral.SpriteFaction;
        AIPlayerManager.DIPLOMACY_TYPE diplomacyType = AIPlayerManager.GetDiplomacyType(aiFactionController.AIPlayer.OwnerID, aiPlayerIDFrom);
        this.imageBackGroundFull.color = AIPlayerManager.CreateDiplomacyBackGroundColor(aiFactionController.AIPlayer, aiPlayerIDFrom);
        if (aiFactionController.AIFactionRelationController.HasFRCBaseOfType(AIFactionManager.FRC_TYPE.HOSTILE_GROUP_ON_MAP))
        {
            this.imageBackGroundHalf.enabled = true;
            this.imageBackGroundHalf.color = AIPlayerManager.GetDiplomacyBackGroundColorHostile();
        }
        else
        {
            // Turning the overlay off here means a reused banner drops an earlier hostile marking.
            this.imageBackGroundHalf.enabled = false;
        }
    }
}
