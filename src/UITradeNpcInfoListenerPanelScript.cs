/*
 * Hover target that shows its Npc in the trade screen's NPC info panel on pointer enter and passes
 * null on pointer exit to clear it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UITradeNpcInfoListenerPanelScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Npc Npc;

    public void OnPointerEnter(PointerEventData eventData)
    {
        MainManager.UIManager.UITradeMainPanelScript.UITradeNpcInfoPanelScript.ReInit(Npc);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MainManager.UIManager.UITradeMainPanelScript.UITradeNpcInfoPanelScript.ReInit(null);
    }
}
