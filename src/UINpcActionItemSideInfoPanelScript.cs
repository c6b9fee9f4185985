/*
 * Side panel offering three item drop buttons for an NPC. ReInit stores the creature and shows the
 * panel only for an Npc, and ReInitValues passes an item use controller on to the inner use panel.
 * Each drop button sends a client drop request for item slot 0, 1 or 2 only when the stored
 * creature is an Npc, and plays the click sound in every case.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINpcActionItemSideInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    private UINpcItemUsePanelScript UINpcItemUsePanelScript;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonItem0;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonItem1;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonItem2;

    private Creature creature;

    public void ReInit(Creature creature)
    {
        this.creature = creature;

        // The panel is deactivated for any creature that is not an Npc.
        gameObject.SetActive(creature is Npc);
    }

    public void SetEnabled(bool isEnabled)
    {
        uiSelectButtonItem0.SetEnabled(isEnabled);
        uiSelectButtonItem1.SetEnabled(isEnabled);
        uiSelectButtonItem2.SetEnabled(isEnabled);
    }

    public void ReInitValues(NpcItemUseController npcItemUseController)
    {
        UINpcItemUsePanelScript.ReInit(npcItemUseController);
    }

    public void ButtonActionDropItem0()
    {
        if (creature is Npc)
        {
			// The slot index passed matches the button, here 0. Buttons 1 and 2 below pass 1 and
			// 2.
			MainManager.ItemContainerManager.NTSendDropItemWeaponClient((Npc)creature, 0, true);
		}
        AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionDropItem1()
	{
		if (creature is Npc)
		{
			MainManager.ItemContainerManager.NTSendDropItemWeaponClient((Npc)creature, 1, true);
		}
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionDropItem2()
	{
		if (creature is Npc)
		{
			MainManager.ItemContainerManager.NTSendDropItemWeaponClient((Npc)creature, 2, true);
		}
		AudioKeys.Play("aui_ui_click00");
	}
}
