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
		// Reads an instance field by name whether it is public or not; if no field has that name,
		// GetField returns null and the call throws.
		return (T)panel.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(panel);
	}

	static int Meals(BuildComponentCraft stove)
	{
		// Counts items with ID 1250 in every world item container plus the stove's own slots, so a
		// meal is seen whether it was dropped in the world or still sits in the stove.
		return MainManager.ItemContainerManager.itemContainers.Values.Where(c => c != null && c.ItemSlot.ItemUnit.Item != null && c.ItemSlot.ItemUnit.Item.PSIItem.ID == 1250).Sum(c => c.ItemSlot.ItemUnit.Count)
			+ stove.BCI.BCItemSlots.Where(slot => slot.ItemUnit.Item != null && slot.ItemUnit.Item.PSIItem.ID == 1250).Sum(slot => slot.ItemUnit.Count);
	}

	[Fact]
	public void J27_KitchenStoveCooksBerryMealFromQueuedCookJob()
	{
		// The fixture gets the craft component count, and the kitchen type is checked before the
		// panel is driven.
		BuildComponentCraft stove = WorldFixture.PlaceAndBuild<BuildComponentCraft>(4110, () => MainManager.BuildingManager.BuildComponentsCraft.Count);
		Assert.Equal(BuildComponentCraft.COMPONENT_TYPE.KITCHEN, stove.ComponentType);
		WorldFixture.ReadyColonists(1200, 10);

		// Add -> Cook -> the berry meal -> Craft, as the stove's panel does
		MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(stove);
		UIBuildComponentCraftPanelScript panel = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript;
		panel.ButtonActionAdd();
		panel.ButtonActionCraftType(BuildComponentCraft.CRAFT_TYPE.CRAFT);
		// The job select panel and its slots are private, so they are reached by reflection
		// through Part.
		UIBuildComponentCraftJobSelectPanelScript select = Part<UIBuildComponentCraftJobSelectPanelScript>(panel, "uiBuildComponentCraftJobSelectPanelScript");
		Part<System.Collections.Generic.List<UIBuildComponentCraftItemPanelScript>>(select, "uiSlots")
			.First(slot => slot.gameObject.activeSelf && Part<CraftInfo.CraftItem>(slot, "craftItem").ItemUnit.Item.PSIItem.ID == 1250)
			.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
		panel.uiBuildComponentCraftJobSetCookPanelScript.ButtonActionCraft();
		WorldFixture.RunFrames(5);
		CraftInfo craft = stove.CraftInfo;
		// Exactly one job must be queued, and it must be of the cook type.
		Assert.Equal(BuildComponentCraft.CRAFT_TYPE.COOK, Assert.Single(craft.CraftJobs).CraftItem.CraftType);

		// a colonist brings berries and cooks: the meal lands in the world
		int meals = Meals(stove);
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorldFixture.WorkUntil(() => Meals(stove) > meals, 6000); }
		finally
		{
			// Time is stopped and the stove deselected even on failure, since the world is shared
			// with later tests.
			NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP);
			WorldFixture.RunFrames(2);
			MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(null);
		}
		Assert.True(Meals(stove) > meals, "no meal cooked; jobs " + craft.CraftJobs.Count + " " + NTTimeManager.TimeAndDateString + " " + string.Join(",", NpcManager.NpcsMainPlayer.Select(n => n.NpcJobController.CurrentJob + "")));
		// Cooking the meal must also empty the job queue.
		Assert.Empty(craft.CraftJobs);
	}
}
