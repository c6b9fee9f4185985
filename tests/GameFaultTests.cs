// Faults in the game's code that the job runs showed, each through the path the program joins.
// J32: the diplomacy panel lists the Traders and Raiders (type "faction") under the factions' own parent; a slot opens its info;
// a slot left over when fewer factions are listed is hidden.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class GameFaultTests
{
	readonly WorldFixture world;

	public GameFaultTests(WorldFixture world) { this.world = world; }

	static T Part<T>(object holder, string name) => (T)holder.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(holder);

	[Fact]
	public void J32_DiplomacyPanelListsTheTradersAndRaidersAndTheirSlotOpensTheirInfo()
	{
		UITopMainPanelScript top = MainManager.UIManager.UITopMainPanelScript;
		UITopDiplomacyPanelScript panel = top.UITopDiplomacyPanelScript;
		top.ButtonActionDiplomacyPanel();
		WorldFixture.RunFrames(2);
		try
		{
			Transform parent = Part<Transform>(panel, "parentFactionSlotsFaction");
			List<UITopDiplomacyFactionSlotPanelScript> slots = Part<List<UITopDiplomacyFactionSlotPanelScript>>(panel, "uiFactionSlotsPlayer");
			// the Raiders (103) and the Traders (105)
			foreach (int id in new[] { 103, 105 })
			{
				AIFactionController faction = AIFactionManager.GetAIFactionControllerByAIPlayerID(id);
				UITopDiplomacyFactionSlotPanelScript slot = slots.FirstOrDefault(u => u.AIFactionController == faction && u.gameObject.activeSelf);
				Assert.True(slot != null, "no slot for " + faction.AIFactionInfoContainer.AIFactionInfoGeneral.Title);
				Assert.Same(parent, slot.transform.parent);
				slot.OnPointerClick(Part<UnityEngine.EventSystems.PointerEventData>(MainManager.UIManager, "pointerEventData"));
				WorldFixture.RunFrames(2);
				Assert.Same(faction, panel.UITopDiplomacyFactionInfoPanelScript.AIFactionController);
			}
		}
		finally
		{
			top.ButtonActionDiplomacyPanel();
			WorldFixture.RunFrames(2);
		}
	}

	// A faction that no longer has its AI player (as after a game without it) is left out at the next ReInit: the pooled
	// slot left over is hidden, not shown with a faction from before.
	[Fact]
	public void J32_DiplomacyPanelHidesTheSlotLeftOverWhenFewerFactionsAreListed()
	{
		UITopMainPanelScript top = MainManager.UIManager.UITopMainPanelScript;
		UITopDiplomacyPanelScript panel = top.UITopDiplomacyPanelScript;
		top.ButtonActionDiplomacyPanel();
		WorldFixture.RunFrames(2);
		AIFactionController raiders = AIFactionManager.GetAIFactionControllerByAIPlayerID(103);
		AIPlayer player = raiders.AIPlayer;
		try
		{
			List<UITopDiplomacyFactionSlotPanelScript> slots = Part<List<UITopDiplomacyFactionSlotPanelScript>>(panel, "uiFactionSlotsPlayer");
			int shown = slots.Count(u => u.gameObject.activeSelf);
			raiders.AIPlayer = null;
			panel.ReInit();
			Assert.Equal(shown - 1, slots.Count(u => u.gameObject.activeSelf));
			Assert.DoesNotContain(slots, u => u.gameObject.activeSelf && u.AIFactionController == raiders);
		}
		finally
		{
			raiders.AIPlayer = player;
			panel.ReInit();
			top.ButtonActionDiplomacyPanel();
			WorldFixture.RunFrames(2);
		}
	}
}
