/*
 * Fills the skills tab. ReInit stores the NPC and refreshes one row for each entry in its skill
 * values, finding the row by the integer value of its SKILL_TYPE.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class UINpcActionSKPanelScript : MonoBehaviour
{
	[SerializeField]
	public List<UINpcSkillValuePanelScript> uiNpcSkillValuePanelScripts;

	private Npc npc;

	public void Init()
	{
	}

	public void ReInit(Npc npc)
	{
		this.npc = npc;
		foreach (KeyValuePair<NpcAttributeManager.SKILL_TYPE, NpcAttributeController.NpcSkill> keyValuePair in npc.NpcAttributeController.SkillValues)
		{
			this.uiNpcSkillValuePanelScripts[(int)keyValuePair.Key].ReInitFromNpcSkill(npc, keyValuePair.Value, false);
		}
	}
}
