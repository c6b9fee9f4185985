// J36: the weather follows its plan over game time, and the unlocked console's `weather` sets it at once.
// J30: an AI event (a colonist's breakdown) enters the event list, its slot opens the info panel, OKAY closes it.
// J34: a wild herd spawns on the map (the console's `aievent 75`) with its event listed.
using System.Linq;
using Xunit;

[Collection(WorldCollection.NAME)]
public class ThreatAndWorldTests
{
	readonly WorldFixture world;

	public ThreatAndWorldTests(WorldFixture world) { this.world = world; }

	// the console as the log panel's console tab hands it on: unlocked, one command, locked again
	static void Console(string cmd)
	{
		// the host drops commands while it still finishes loading the world
		WorldFixture.RunFramesUntil(() => !NTSettings.IS_LOADING_GAME_SERVER, 500);
		Assert.False(NTSettings.IS_LOADING_GAME_SERVER);
		MainCommandManager.TryApplyCommand("uc1234");
		try { MainCommandManager.TryApplyCommand(cmd); }
		finally { MainCommandManager.TryApplyCommand("lc"); }
	}

	[Fact]
	public void WeatherCommandSetsRainThenThePlanReturnsToSunny()
	{
		Console("weather 1");
		Assert.Same(WeatherManager.ItemsWeather[1].Weather, MainManager.WeatherManager.CurrentWeather);
		WeatherChangeController.WeatherChangeEntry rain = WeatherManager.WeatherChangeController.WeatherChangeEntrys[0];
		Assert.Equal(1, rain.ItemWeather.ID);
		Assert.True(rain.TimeStampEnd > NTTimeManager.NTTimeGame);

		// the rain's planned time runs out: the host's weather update starts the next entry, clear weather after rain
		rain.TimeStampEnd = NTTimeManager.NTTimeGame - 1;
		WorldFixture.RunFramesUntil(() => MainManager.WeatherManager.CurrentWeather != WeatherManager.ItemsWeather[1].Weather, 200);
		Assert.Same(WeatherManager.ItemsWeather[0].Weather, MainManager.WeatherManager.CurrentWeather);
		Assert.Same(WeatherManager.ItemsWeather[1].Weather, MainManager.WeatherManager.PrevWeather);
		Assert.NotSame(rain, WeatherManager.WeatherChangeController.WeatherChangeEntrys[0]);
		Assert.True(MainCommandManager.IS_CONSOLE_LOCKED);
	}

	[Fact]
	public void WeatherCommandRefusesAnUnknownWeather()
	{
		Weather before = MainManager.WeatherManager.CurrentWeather;
		Console("weather 99");
		Assert.Same(before, MainManager.WeatherManager.CurrentWeather);
	}

	[Fact]
	public void BreakdownEventIsListedOpensOnClickAndOkayClosesIt()
	{
		WorldFixture.RunFramesUntil(() => !NTSettings.IS_LOADING_GAME_SERVER, 500);
		Npc npc = NpcManager.NpcsMainPlayer.Last();
		int before = AIEventManager.AIEvents.Count;
		// what the console's `aievent 6 <npc id>` calls on the host
		AIEventManager.TrySpawnAIEventColonistBreakDownServerFromCommand(npc, -1, 0f);
		WorldFixture.RunFrames(20);
		AIEvent breakdown = AIEventManager.AIEvents.Last();
		Assert.Equal(before + 1, AIEventManager.AIEvents.Count);
		Assert.Equal(AIEventManager.EVENTID_COLONISTBREAKDOWN_DEFAULT, breakdown.ItemAIEvent.ID);

		UIEventPanelScript panel = MainManager.UIManager.UIEventPanelScript;
		UIEventSlotPanelScript slot = panel.UIEventSlotPanelScripts.Single(s => s.AIEvent == breakdown);
		slot.OnPointerClick(null);
		WorldFixture.RunFrames(2);
		Assert.Same(breakdown, panel.UIEventInfoPanelScript.AIEvent);
		Assert.True(panel.UIEventInfoPanelScript.uiShiftHider.IS_ACTIVE);

		panel.UIEventInfoPanelScript.ButtonActionOptionSlot((byte)AIEventColonistBreakDown.COMMAND_TYPE.OKAY);
		WorldFixture.RunFrames(2);
		Assert.False(panel.UIEventInfoPanelScript.uiShiftHider.IS_ACTIVE);
	}

	[Fact]
	public void HerdCommandSpawnsWildGoatsWithTheirEvent()
	{
		int animals = NpcManager.Animals.Count;
		Console("aievent 75 0 0");
		WorldFixture.RunFrames(5);
		Animal[] herd = NpcManager.Animals.Skip(animals).ToArray();
		Assert.NotEmpty(herd);
		Assert.All(herd, a => Assert.Equal(55, a.ItemCreature.PSIItem.ID));
		Assert.DoesNotContain(herd, a => NpcManager.AnimalsMainPlayer.Contains(a));
		Assert.Contains(AIEventManager.AIEvents, e => e.ItemAIEvent.ID == 75);
	}
}
