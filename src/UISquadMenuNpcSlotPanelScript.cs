/*
 * Shows one NPC's face and first name in a squad slot and stores it as Creature; for any creature
 * that is not an Npc it changes nothing.
 */
using TMPro;
using UnityEngine;

public class UISquadMenuNpcSlotPanelScript : MonoBehaviour
{
	[SerializeField] public UINpcFaceSetPanelScript uiNpcFacePanel;
	[SerializeField] public TextMeshProUGUI TextName;
	public Creature Creature;

	public void ReInit(Creature creature)
	{
		if (creature is Npc)
		{
			ReInitNpc(creature as Npc);
		}
	}

	public void ReInitNpc(Npc npc)
	{
		Creature = npc;

		uiNpcFacePanel.ReInitFromCreature(npc, false);
		TextName.text = npc.CreatureControlInfo.FirstName;
	}
}
