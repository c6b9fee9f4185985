// J38: counts of the main player go into the running totals, which the debounced save writes to statistics.json.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection(GameCollection.NAME)]
public class StatisticsTests
{
	const int MAX_FRAMES = 700;
	const int ANIMAL_ID = 25;

	readonly GameFixture game;

	public StatisticsTests(GameFixture game) { this.game = game; }

	/// <summary>
	/// Returns 0 when the id has no entry yet, so a first kill of 2 reads as going from 0 to 2
	/// rather than failing on a missing key.
	/// </summary>
	static int KilledInTotal(AIPlayerStatistic a) =>
		a.CreatureStatistics.TryGetValue(ANIMAL_ID, out AIPlayerStatistic.CreatureStatistic c) ? c.KilledCount : 0;

	/// <summary>
	/// Reads statistics.json into a fresh AIPlayerStatistic, so the count compared is the one on
	/// disk, not the live totals.
	/// </summary>
	static int SavedKilledInTotal()
	{
		ItemLoader.JsonStatistics json = ItemLoader.LoadStatistics<ItemLoader.JsonStatistics>(Application.dataPath + ItemLoader.LOC_STATISTICS);
		AIPlayerStatistic loaded = new AIPlayerStatistic();
		loaded.Load(json.AIPlayerStatistic);
		return KilledInTotal(loaded);
	}

	[Fact]
	public void MainPlayersKillsReachStatisticsFile()
	{
		Assert.True(MainManager.IS_MAIN_LOADED);
		AIPlayerStatistic total = AIStatisticsManager.AIPlayerStatisticTotal;
		int before = KilledInTotal(total);
		// Whether the entry existed decides how the finally block restores it: subtract what was
		// added, or remove the entry.
		bool existed = total.CreatureStatistics.ContainsKey(ANIMAL_ID);
		SaveAndLoadManager.SaveStatistics();
		try
		{
			// another owner's kills stay out of the totals
			AIStatisticsManager.AddAIPlayerStatisticCreature(NTSettings.MAIN_OWNER_ID + 1, ANIMAL_ID, 0, 5);
			Assert.Equal(before, KilledInTotal(total));

			// The killed count rises by the last argument: with before at 3 it reads 5.
			AIStatisticsManager.AddAIPlayerStatisticCreature(NTSettings.MAIN_OWNER_ID, ANIMAL_ID, 1, 2);
			Assert.Equal(before + 2, KilledInTotal(total));
			// Right after the add the file still holds the old count, because the write waits for
			// the debounce.
			Assert.Equal(before, SavedKilledInTotal());

			// Stops as soon as the file shows the change, or after MAX_FRAMES frames.
			for (int i = 0; i < MAX_FRAMES && SavedKilledInTotal() == before; i++) { HeadlessPlayer.RunFrame(); }
			Assert.Equal(before + 2, SavedKilledInTotal());
		}
		finally
		{
			if (existed) { AIStatisticsManager.AddAIPlayerStatisticCreature(total, ANIMAL_ID, -1, -2); }
			else { total.CreatureStatistics.Remove(ANIMAL_ID); }
			// Saves again, so the file matches the restored totals for later tests.
			SaveAndLoadManager.SaveStatistics();
		}
	}
}

// J38 in the world: the statistics panel, opened from the top bar, shows each section's totals in that section's own title row.
[Collection(WorldCollection.NAME)]
public class StatisticsPanelTests
{
	const int ANIMAL_ID = 25;

	public StatisticsPanelTests(WorldFixture world) { }

	/// <summary>
	/// Reads the private section field by name and takes the third text of its title row.
	/// </summary>
	static string TitleTotal(UITopStatisticsWorldPanelScript panel, string section) =>
		((UITopStatisticsWorldPanelScript.UITextContainer)typeof(UITopStatisticsWorldPanelScript).GetField(section, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel)).uiTextTitle.Texts[2].text;

	[Fact]
	public void SectionTotalsShowTheirOwnCounts()
	{
		UITopMainPanelScript top = MainManager.UIManager.UITopMainPanelScript;
		AIPlayerStatistic total = AIStatisticsManager.AIPlayerStatisticTotal;
		bool existed = total.CreatureStatistics.ContainsKey(ANIMAL_ID);
		// Adds one kill straight to the totals, so the creature sum is at least 1 before the panel
		// opens.
		AIStatisticsManager.AddAIPlayerStatisticCreature(total, ANIMAL_ID, 0, 1);
		top.ButtonActionStatisticsPanel();
		try
		{
			WorldFixture.RunFrames(2);
			Assert.True(top.UITopStatisticsPanelScript.uiShiftHider.IS_ACTIVE);
			UITopStatisticsWorldPanelScript panel = top.UITopStatisticsPanelScript.UITopStatisticsWorldPanelScript;
			// Compares against sums over all entries, so the check holds whatever earlier tests
			// left.
			Assert.Equal(total.CreatureStatistics.Values.Sum(c => c.KilledCount).ToString(), TitleTotal(panel, "uiTextContainerPlayerTotalCreatures"));
			Assert.Equal(total.ItemTradeStatistics.Values.Sum(t => t.BarterSold).ToString(), TitleTotal(panel, "uiTextContainerPlayerTotalTrade"));
		}
		finally
		{
			// The same button closes the panel again.
			top.ButtonActionStatisticsPanel();
			if (existed) { AIStatisticsManager.AddAIPlayerStatisticCreature(total, ANIMAL_ID, 0, -1); }
			else { total.CreatureStatistics.Remove(ANIMAL_ID); }
		}
	}
}
