// J36: the weather follows its plan over game time, and the unlocked console's `weather` sets it at once.
// J30: an AI event (a colonist's breakdown) enters the event list, its slot opens the info panel, OKAY closes it.
// J34: a wild herd spawns on the map (the console's `aievent 75`) with its event listed.
// J36: over game time the day turns to night and the top bar's temperature follows the weather's day curve;
// a lightning strike sets a tree on fire and a colonist ordered from the job list puts it out; the host sends a put-out fire to the co-op clients.
// J37: the game-over event (and with it the new colonist) comes only when no colonist of the player lives.
using System.Linq;
using UnityEngine;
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
		try
		{
			Console("aievent 75 0 0");
			WorldFixture.RunFrames(5);
			Animal[] herd = NpcManager.Animals.Skip(animals).ToArray();
			Assert.NotEmpty(herd);
			Assert.All(herd, a => Assert.Equal(55, a.ItemCreature.PSIItem.ID));
			Assert.DoesNotContain(herd, a => NpcManager.AnimalsMainPlayer.Contains(a));
			Assert.Contains(AIEventManager.AIEvents, e => e.ItemAIEvent.ID == 75);
		}
		// the herd goes again (its animals defend it, and would fight the colonists through later tests)
		finally { WorldFixture.KillHerd(animals, null); }
	}

	// The global schedule's SCAVENGER event at corpses (as AISF's spawn info gives their block) spawns the carrion info's
	// animals; without its data it threw every frame and stopped the AI managers after it (events, quests, taming).
	[Fact]
	public void ScavengerEventSpawnsItsCarrionAnimals()
	{
		// the schedule's own scavenger events may have left carrion groups before
		int animals = NpcManager.Animals.Count, groups = AIAnimalManager.aiControllersAnimalCarrion.Count;
		try
		{
			AIIS at = new AIIS() { TerrainBlockStart = WorldFixture.Plot.Ground(4, 4), SpawnPositionType = AIIS.SPAWN_POSITION_TYPE.TERRAINBLOCK_START };
			Assert.True(AIEventManager.TryAddAIEventAnimalCarrion(NTSettings.MAIN_OWNER_ID, at));
			WorldFixture.RunFrames(5);
			Assert.Equal(groups + 1, AIAnimalManager.aiControllersAnimalCarrion.Count);
			Assert.NotEmpty(AIAnimalManager.aiControllersAnimalCarrion.Last().Creatures);
		}
		finally { WorldFixture.KillHerd(animals, null); }
	}

	[Fact]
	public void DayTurnsToNightAndTheTemperatureFollowsTheTimeOfDay()
	{
		UISpeedPanelScript speed = MainManager.UIManager.UISpeedPanelScript;
		NTTimeManager.SPEEDMODE before = NTTimeManager.CurrentSpeedMode;
		int hour = NTTimeManager.GetHour();
		// fast game time (the speed panel's fast button), sped up by the console's `ff`
		Console("ff 100");
		speed.ButtonActionPlay01();
		try
		{
			WorldFixture.RunFramesUntil(() => !MainManager.WeatherManager.DayManager.IsNightTime, 1000);
			WorldFixture.RunFramesUntil(() => NTTimeManager.GetHour() == 13, 1000);
			Assert.False(MainManager.WeatherManager.DayManager.IsNightTime);
			float noon = TemperatureManager.GlobalTemperature;
			Assert.True(noon > 15, noon + " at noon");

			WorldFixture.RunFramesUntil(() => MainManager.WeatherManager.DayManager.IsNightTime, 1000);
			WorldFixture.RunFramesUntil(() => NTTimeManager.GetHour() == 2, 1000);
			Assert.True(MainManager.WeatherManager.DayManager.IsNightTime);
			Assert.True(TemperatureManager.GlobalTemperature < noon - 5, TemperatureManager.GlobalTemperature + " at night, " + noon + " at noon");
		}
		finally
		{
			// on to the hour it found (the colonists sleep through the night the test leaves)
			WorldFixture.RunFramesUntil(() => NTTimeManager.GetHour() == hour, 2000);
			Console("ff 5");
			if (before == NTTimeManager.SPEEDMODE.STOP) { speed.ButtonActionPlay03(); } else { speed.ButtonActionPlay00(); }
			WorldFixture.RunFrames(2);
		}
	}

	[Fact]
	public void LightningSetsATreeOnFireAndAnOrderedColonistPutsItOut()
	{
		WorldFixture.RunFramesUntil(() => !NTSettings.IS_LOADING_GAME_SERVER, 500);
		UITopNpcSectionMainPanelScript row = MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.UITopNpcSectionMainPanelScripts[1];
		row.ButtonActionNpcName();
		Npc npc = (Npc)MainManager.MainPlayer.PlayerNpcController.CreatureCurrentSelected;
		Vector3 at = npc.NpcMoveController.CurrentPosition;
		// a standing tree on the test's plot, its trees left standing
		TerrainTree tree = WorldFixture.PlotWith<TerrainTree>(p => p.Things<TerrainTree>().Any(t => !t.IsBurned())).Things<TerrainTree>().First(t => !t.IsBurned());

		// what the host's lightning controller does when its draw in a storm hits a tree
		AIEventManager.SpawnLightingStrikeOnObjectServer(tree);
		WorldFixture.RunFrames(2);
		Assert.True(FireManager.GetFireBlockAtIndex(tree.TerrainBlock).IsOnFire());
		// the fire's edge nearest the colonist
		FireBlock fire = FireManager.FireBlocks.Values.Where(f => f.IsOnFire()).OrderBy(f => Vector3.Distance(f.TerrainBlock.TerrainBlockIndex, at)).First();

		// a right click on the burning block gives the job list (what OnFire2Down hands on from its raycast)
		MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc(npc, fire.TerrainBlock, null, null, null, null);
		UINpcActionJobSelectPanelScript list = MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript;
		UINpcActionJobSelectSlotPanelScript extinguish = ((System.Collections.Generic.List<UINpcActionJobSelectSlotPanelScript>)list.GetType()
			.GetField("uiNpcActionJobSelectSlotPanelScripts", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(list))
			.First(slot => slot.gameObject.activeSelf && slot.JobSelectInfo.JobInfo.NpcJobIconType == NpcJobManager.NPCJOB_ICONTYPE.FIRE_EXTINGUISH);
		Assert.True(extinguish.JobSelectInfo.IsValid, extinguish.JobSelectInfo.Msg);
		list.ButtonActionSelectJob(extinguish, 0);
		NTTimeManager.SPEEDMODE before = NTTimeManager.CurrentSpeedMode;
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		try
		{
			WorldFixture.RunFramesUntil(() => !fire.IsOnFire(), 3000);
			Assert.False(fire.IsOnFire(), "still burning, the colonist's job: " + npc.NpcJobController.CurrentJob);
		}
		finally
		{
			// the rest of the fire put out as a colonist's extinguishing does on the host (a fire left burning keeps
			// the colonists fighting it while other tests run)
			foreach (FireBlock burning in FireManager.FireBlocks.Values.Where(f => f.IsOnFire()).ToList()) { FireManager.NTFireBlockExtinguishServer(burning.TerrainBlock); }
			NTTimeManager.SendSyncTimeClient(before);
			WorldFixture.RunFrames(2);
			MainManager.ModeChangeManager.SetModeNull();
		}
		Assert.DoesNotContain(FireManager.FireBlocks.Values, f => f.IsOnFire());
	}

	// a co-op client's connection on the host: it keeps what the host sends it
	class ClientConnection : UnityEngine.Networking.NetworkConnection
	{
		public readonly System.Collections.Generic.List<UnityEngine.Networking.MessageBase> Sent = new System.Collections.Generic.List<UnityEngine.Networking.MessageBase>();
		public override bool SendByChannel(short msgType, UnityEngine.Networking.MessageBase msg, int channelId) { Sent.Add(msg); return true; }
	}

	[Fact]
	public void AColonistsExtinguishOnTheHostIsSentToTheCoopClients()
	{
		WorldFixture.RunFramesUntil(() => !NTSettings.IS_LOADING_GAME_SERVER, 500);
		TerrainTree tree = WorldFixture.PlotWith<TerrainTree>(p => p.Things<TerrainTree>().Any(t => !t.IsBurned())).Things<TerrainTree>().First(t => !t.IsBurned());
		AIEventManager.SpawnLightingStrikeOnObjectServer(tree);
		WorldFixture.RunFrames(2);
		FireBlock fire = FireManager.GetFireBlockAtIndex(tree.TerrainBlock);
		Assert.True(fire.IsOnFire());

		NTClientPool server = MainManager.NetworkMainManager.NetworkMainServer.NTClientPool;
		ClientConnection client = new ClientConnection();
		int id = server.NTClients.Keys.Max() + 1;
		server.NTClients.Add(id, new NTClient(client, 0, id, "client", false, NTClient.STATUS.CONNECTED));
		try
		{
			// what a colonist's finished extinguish job calls on the host
			FireManager.NTFireBlockExtinguishServer(fire.TerrainBlock);
		}
		finally
		{
			server.NTClients.Remove(id);
			foreach (FireBlock burning in FireManager.FireBlocks.Values.Where(f => f.IsOnFire()).ToList()) { FireManager.NTFireBlockExtinguishServer(burning.TerrainBlock); }
			WorldFixture.RunFrames(2);
		}
		Assert.False(fire.IsOnFire());
		Assert.Contains(client.Sent, m => m is NTMS_FireBlockExtinguish sent && sent.NTS_FireBlockExtinguish.FireBlockID == NTIdentityManager.GetTerrainBlockNTID(tree.TerrainBlock));
	}

	[Fact]
	public void GameOverIsNotDeclaredWhileAColonistLives()
	{
		WorldFixture.RunFramesUntil(() => !NTSettings.IS_LOADING_GAME_SERVER, 500);
		Assert.Contains(NpcManager.NpcsMainPlayer, n => n.NpcStatusController.IsAlive());
		// what a colonist's death hands on to the host (NpcManager, on the DEAD state)
		AIEventManager.TryAddAIEventGamOverServer(NTSettings.MAIN_OWNER_ID);
		WorldFixture.RunFrames(2);
		Assert.DoesNotContain(AIEventManager.AIEvents, e => e.ItemAIEvent.ID == AIEventManager.EVENTID_GAMEOVER);
	}
}
