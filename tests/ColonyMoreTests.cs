// J25 medicine and the medical board, J26 equipping from the job list and a pet's name: through the game's own
// ButtonAction*/job list methods on the shared world.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection(WorldCollection.NAME)]
public class ColonyMoreTests
{
	readonly WorldFixture world;

	public ColonyMoreTests(WorldFixture world) { this.world = world; }

	static T Part<T>(object panel, string name)
	{
		return (T)panel.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(panel);
	}

	static PointerEventData Click(PointerEventData.InputButton button) => new PointerEventData(null) { button = button };

	[Fact]
	public void J26_ClubOnTheGroundIsEquippedFromTheJobListAndThePetIsRenamed()
	{
		// a club on the ground
		Npc npc = WorldFixture.ColonistUp();
		// (on the test's plot)
		Vector3Int at = WorldFixture.Plot.Above(4, 4).TerrainBlockIndex;
		// what the console's "item 13000 1 x y z" does on the host
		ItemCreator.TrySpawnItemUnitServer(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(13000), 1, null, default(ItemUnitResource.StatusX)), TF.GetTerrainBlockAtIndex(at), 0, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
		WorldFixture.RunFramesUntil(() => MainManager.ItemContainerManager.itemContainers.Values.Any(ic => ic.ItemSlot.ItemUnit.Item.PSIItem.ID == 13000), 50);
		ItemContainer club = MainManager.ItemContainerManager.itemContainers.Values.Last(ic => ic.ItemSlot.ItemUnit.Item.PSIItem.ID == 13000);

		// the colonist selected, a right click on the club: the job list's equip entry, clicked
		MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.UITopNpcSectionMainPanelScripts.First(r => r.Npc == npc).ButtonActionNpcName();
		Assert.Same(npc, MainManager.MainPlayer.PlayerNpcController.CreatureCurrentSelected);
		MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc(npc, club.TerrainBlock, null, null, null, null);
		UINpcActionJobSelectSlotPanelScript equip = Part<List<UINpcActionJobSelectSlotPanelScript>>(MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript, "uiNpcActionJobSelectSlotPanelScripts")
			.First(slot => slot.gameObject.activeSelf && slot.JobSelectInfo.JobInfo.NpcJobIconType == NpcJobManager.NPCJOB_ICONTYPE.EQUIP);
		Assert.True(equip.JobSelectInfo.IsValid);
		equip.OnPointerClick(Click(PointerEventData.InputButton.Left));
		WorldFixture.RunFrames(3);
		Assert.IsType<NpcJobEquip>(npc.NpcJobController.CurrentJob);
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorldFixture.WorkUntil(() => npc.NpcItemUseController.ItemUnitWeapon.Item?.PSIItem.ID == 13000, 3000); }
		finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); WorldFixture.RunFrames(2); }
		Assert.Equal("Wooden club", npc.NpcItemUseController.ItemUnitWeapon.Item.PSIItem.Title);

		// the start pet, selected from the pets panel, renamed in the name editor
		UITopPetSectionMainPanelScript petRow = MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.UITopPetSectionMainPanelScripts[0];
		petRow.ButtonActionNpcName();
		MainManager.UIManager.UINpcActionPanelScript.ButtonActionEditName();
		UINameChangePanelScript names = MainManager.UIManager.UINameChangePanelScript;
		Part<UIInputField>(names, "inputField0").InputField.text = "Biscuit";
		names.InputFieldAction0();
		names.ButtonActionChange();
		WorldFixture.RunFrames(3);
		Assert.Equal("Biscuit", petRow.Animal.CreatureControlInfo.FirstName);
	}
}
