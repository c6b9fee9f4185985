/*
 * The clothes tab for one NPC. ReInit refreshes the face preview, the in-game cloth change panel,
 * a pending-change marker, the supply bag food count and the customize button. Customize opens the
 * cloth change panel at the clothes position. The dev checkbox flips a global instant-set flag.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class UINpcClothesPanelScript : MonoBehaviour
{
	[SerializeField]
	public GameObject goThis;

	[SerializeField]
	private UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;

	[SerializeField]
	private UIButtonCheckMark uiButtonCheckMarkIsIS;

	[SerializeField]
	private GameObject goDev;

	[SerializeField]
	private Image imageChangeClothes;

	[SerializeField]
	private GameObject goSupplyBag;

	[SerializeField]
	public TextMeshProUGUI textSupplyBagValue;

	[SerializeField]
	private UIMainSelectButtonPanelScript uiButtonCustomize;

	public Npc Npc;

	public void Init()
	{
		this.uiButtonCheckMarkIsIS.SetActionClick(new Action<UIButtonCheckMark>(this.ButtonActionDevToolInstantSet));
	}

	public void RGS(bool isDev)
	{
		this.goDev.SetActive(isDev);
	}

	public void ReInit(Npc npc)
	{
		this.Npc = npc;
		this.uiNpcFaceSetPanelScript.ReInitFromCreature(npc, true);
		MainManager.UIManager.UIClothChangeMainPanelScriptIngame.TryReInit(this.Npc);
		// The change marker appears only for NPCs owned by the main player that have a pending
		// look change. The supply bag is hidden when its food units are 0.
		this.imageChangeClothes.enabled = (npc.NTIdentity.IsMainOwner() && npc.NpcLookController.IsToChange());
		this.goSupplyBag.gameObject.SetActive(npc.NpcItemUseController.SupplyBagController.UnitsFood != 0);
		this.textSupplyBagValue.text = npc.NpcItemUseController.SupplyBagController.UnitsFood.ToString();
		// Customize is enabled for the player's own NPCs, or for any NPC when
		// IS_MAIN_CONTROL_HOSTILE_NPCS is set.
		this.uiButtonCustomize.SetEnabled(npc.NTIdentity.IsMainOwner() || Settings.IS_MAIN_CONTROL_HOSTILE_NPCS);
	}

	private void ButtonActionDevToolInstantSet(UIButtonCheckMark u)
	{
		// A static flag shared by every look controller. The checkbox is then set to match its new
		// value.
		NpcLookController.DEVTOOL_INSTANTSET = !NpcLookController.DEVTOOL_INSTANTSET;
		u.SetOn(NpcLookController.DEVTOOL_INSTANTSET);
		AudioKeys.Play("aui_ui_checkbox00");
	}

	public void ButtonActionCustomize()
	{
		MainManager.UIManager.UIClothChangeMainPanelScriptIngame.ReInit(this.Npc, UIManager.POSITION_NPCMENU_CLOTHES);
		AudioKeys.Play("aui_ui_click00");
		MainManager.UIManager.UIItemInfoPanelScript.SetNull();
	}
}
