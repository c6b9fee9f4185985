// J27 cooking: a kitchen stove built, a berry meal queued through its craft panel's Cook path, a colonist cooks it.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class CookingTests
{
	readonly WorldFixture world;

	public CookingTests(WorldFixture world) { this.world = world; }

	static T Part<T>(object panel, string name)
	{
		return (T)panel.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(panel);
	}

	// The stove placed as the build menu's slot and Fire1 place it (the first free block near the colonists), then
	// built by the colonists at fast speed.
	static BuildComponentCraft PlaceAndBuildStove()
	{
		WorldFixture.ReadyColonists(1000, 30);
		PlayerBuildController build = MainManager.MainPlayer.PlayerBuildController;
		build.SetBuildMode((ItemBuildComponent)ItemDataBase.dataBase[4110]);
		BuildFurnitureInfoTotal info = build.BuildFurnitureInfoTotal;
		Vector3 start = NpcManager.NpcsMainPlayer[0].transform.position + new Vector3(0f, 0.5f, 0f);
		TerrainBlock block = null;
		for (int r = 3; r < 12 && block == null; r++)
		{
			foreach (Vector3 off in new[] { new Vector3(r, 0, 0), new Vector3(-r, 0, 0), new Vector3(0, 0, r), new Vector3(0, 0, -r) })
			{
				TerrainBlock tb = TF.GetTerrainBlockByGlobalPosition(start + off);
				info.RecalculateTerrainBlockArea(tb, tb);
				info.RecalculateBuildModeInfosSingle();
				BuildingManager.CheckBuildFurnitureBlocksValid(info, true);
				if (info.IsAnyValid()) { block = tb; break; }
			}
		}
		Assert.NotNull(block);
		System.Func<int> count = () => MainManager.BuildingManager.BuildComponentsCraft.Count;
		int before = count();
		MainManager.NetworkMainManager.NetworkBuildingManager.SendBuildBuildComponentPresFurniture(info);
		build.SetMode(PlayerBuildController.MODE.NULL);
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorldFixture.RunFramesUntil(() => count() > before, 4000); }
		finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); WorldFixture.RunFrames(2); }
		Assert.True(count() > before, "stove not built");
		return MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentCraft>(block);
	}

	static int Meals(BuildComponentCraft stove)
	{
		return MainManager.ItemContainerManager.itemContainers.Values.Where(c => c != null && c.ItemSlot.ItemUnit.Item != null && c.ItemSlot.ItemUnit.Item.PSIItem.ID == 1250).Sum(c => c.ItemSlot.ItemUnit.Count)
			+ stove.BCI.BCItemSlots.Where(slot => slot.ItemUnit.Item != null && slot.ItemUnit.Item.PSIItem.ID == 1250).Sum(slot => slot.ItemUnit.Count);
	}

	[Fact]
	public void J27_KitchenStoveCooksBerryMealFromQueuedCookJob()
	{
		BuildComponentCraft stove = PlaceAndBuildStove();
		Assert.Equal(BuildComponentCraft.COMPONENT_TYPE.KITCHEN, stove.ComponentType);
		WorldFixture.ReadyColonists(1200, 10);

		// Add -> Cook -> the berry meal -> Craft, as the stove's panel does
		MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(stove);
		UIBuildComponentCraftPanelScript panel = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript;
		panel.ButtonActionAdd();
		panel.ButtonActionCraftType(BuildComponentCraft.CRAFT_TYPE.CRAFT);
		UIBuildComponentCraftJobSelectPanelScript select = Part<UIBuildComponentCraftJobSelectPanelScript>(panel, "uiBuildComponentCraftJobSelectPanelScript");
		Part<System.Collections.Generic.List<UIBuildComponentCraftItemPanelScript>>(select, "uiSlots")
			.First(slot => slot.gameObject.activeSelf && Part<CraftInfo.CraftItem>(slot, "craftItem").ItemUnit.Item.PSIItem.ID == 1250)
			.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
		panel.uiBuildComponentCraftJobSetCookPanelScript.ButtonActionCraft();
		WorldFixture.RunFrames(5);
		CraftInfo craft = stove.CraftInfo;
		Assert.Equal(BuildComponentCraft.CRAFT_TYPE.COOK, Assert.Single(craft.CraftJobs).CraftItem.CraftType);

		// a colonist brings berries and cooks: the meal lands in the world
		int meals = Meals(stove);
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorldFixture.RunFramesUntil(() => Meals(stove) > meals, 6000); }
		finally
		{
			NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP);
			WorldFixture.RunFrames(2);
			MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(null);
		}
		Assert.True(Meals(stove) > meals, "no meal cooked; jobs " + craft.CraftJobs.Count + " " + NTTimeManager.TimeAndDateString + " " + string.Join(",", NpcManager.NpcsMainPlayer.Select(n => n.NpcJobController.CurrentJob + "")));
		Assert.Empty(craft.CraftJobs);
	}
}
