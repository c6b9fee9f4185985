// J37: the space-program complex and its long distance communication system placed from the build menu and built;
// colonists build its three modules and refuel it; the panel's main button opens the end event, whose option starts
// test 1 with its wave (a raid); each wave ends with its raid (called off from the console) and the next test follows,
// up to the crew's choice, where Launch is refused while the seats are empty. (The launch itself takes the crew off
// the map, which the shared game's other tests would miss: player/inputs/j37-space-launch.txt runs it.)
// J37 demo event: a demo monument (the colony stone's demo kind) built; its panel's demo-event button opens the demo
// event, whose option starts the first wave on the monument.
using System.Linq;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class EndGameTests
{
	readonly WorldFixture world;

	public EndGameTests(WorldFixture world) { this.world = world; }

	static void Console(string cmd)
	{
		MainCommandManager.TryApplyCommand("uc1234");
		try { MainCommandManager.TryApplyCommand(cmd); }
		finally { MainCommandManager.TryApplyCommand("lc"); }
	}

	[Fact]
	public void J37_SpaceProgramBuiltItsTestWavesEndWithTheirRaidsAndLaunchWaitsForTheCrew()
	{
		AIEndEventManager.AIEndEventController controller = AIEndEventManager.AIEndEventControllers[NTSettings.MAIN_OWNER_ID];
		BuildComponentSpaceProgram sp = null;
		try
		{
			// built, then its modules built in turn and refuelled by the colonists: the end event follows each step
			WorldFixture.PlaceAndBuild<BuildComponentSpaceProgram>(4600, () => MainManager.BuildingManager.BuildComponentsSpaceProgram.Count);
			WorldFixture.PlaceAndBuild<BuildComponentRadioComponent>(4601, () => MainManager.BuildingManager.BuildComponentsRadioComponent.Count);
			NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
			sp = MainManager.BuildingManager.BuildComponentsSpaceProgram.Single();
			Assert.Equal(BuildComponentRadioComponent.TYPE.LDCS, MainManager.BuildingManager.BuildComponentsRadioComponent.Single().Type);
			// the colonists may have built a module or more in the same frames
			Assert.Contains(controller.State, new[] { AIEndEventManager.SP_STATE.BUILD_THRUSTERS, AIEndEventManager.SP_STATE.BUILD_SUPPLYMODULE,
				AIEndEventManager.SP_STATE.BUILD_COCKPIT, AIEndEventManager.SP_STATE.REFUEL_SPACESHIP, AIEndEventManager.SP_STATE.START_TEST_0 });
			Assert.IsType<AIEventEndEvent>(AIEventManager.GetAIEventByID(controller.CurrentAIEventID));
			WorldFixture.WorkUntil(() => sp.State == AIEndEventManager.SP_STATE.START_TEST_0, 8000);
			Assert.Equal(AIEndEventManager.SP_STATE.START_TEST_0, controller.State);
			Assert.True(sp.SPTestPrepareInfoAll.IsStartTestPhaseValid());

			// the panel's main button opens the end event; its option starts test 1 with the data's wave
			MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(sp);
			MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCSpaceProgramPanelScript.ButtonActionMain();
			UIEventInfoPanelScript info = MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript;
			Assert.True(info.uiShiftHider.IS_ACTIVE);
			Assert.Same(AIEventManager.GetAIEventByID(controller.CurrentAIEventID), info.AIEvent);
			info.ButtonActionOptionSlot((byte)AIEventEndEvent.COMMAND_TYPE.TRY_START);
			WorldFixture.RunFrames(3);
			Assert.Equal(AIEndEventManager.SP_STATE.WAIT_TEST_0, controller.State);
			Assert.Equal(AIEndEventManager.SP_STATE.WAIT_TEST_0, sp.State);
			AIEndEventManager.AIEndEventDefendStateController wave = controller.AIEndEventDefendController.AIEndEventDefendStateControllers.Single();
			Assert.Equal(AIEndEventManager.AIEndEventDefendStateController.TYPE.ENEMY_ATTACK, wave.Type);

			// each test's wave counts as finished once its raid's event is gone (the console's raid removal, or the colonists
			// fighting it off first): test 2, test 3, then the crew's choice follow
			foreach (AIEndEventManager.SP_STATE next in new[] { AIEndEventManager.SP_STATE.START_TEST_1, AIEndEventManager.SP_STATE.START_TEST_2, AIEndEventManager.SP_STATE.CHOOSE_CREW })
			{
				if (next != AIEndEventManager.SP_STATE.START_TEST_1)
				{
					MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCSpaceProgramPanelScript.ButtonActionMain();
					info.ButtonActionOptionSlot((byte)AIEventEndEvent.COMMAND_TYPE.TRY_START);
					WorldFixture.RunFrames(3);
					wave = controller.AIEndEventDefendController.AIEndEventDefendStateControllers.Last();
				}
				WorldFixture.RunFramesUntil(() => wave.State != AIEndEventManager.AIEndEventDefendStateController.STATE.WAITING, 600);
				int raid = wave.LinkedAIEventID;
				Assert.NotEqual(-1, raid);
				Console("aievent remove enemyattack");
				WorldFixture.RunFramesUntil(() => controller.State == next, 300);
				Assert.Null(AIEventManager.GetAIEventByID(raid));
				Assert.Equal(AIEndEventManager.AIEndEventDefendStateController.STATE.FINISHED, wave.State);
				Assert.Equal(next, controller.State);
				Assert.Equal(next, sp.State);
			}

			// Launch with the seats still empty: the host refuses it and the crew's choice stays open
			MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCSpaceProgramPanelScript.ButtonActionMain();
			Assert.Same(AIEventManager.GetAIEventByID(controller.CurrentAIEventID), info.AIEvent);
			info.ButtonActionOptionSlot((byte)AIEventEndEvent.COMMAND_TYPE.LAUNCH);
			WorldFixture.RunFrames(3);
			Assert.False(sp.SPNpcsInfoAll.IsLaunchSpaceShipValid());
			Assert.Equal(AIEndEventManager.SP_STATE.CHOOSE_CREW, controller.State);
			Assert.Equal(3, NpcManager.NpcsMainPlayer.Count);
		}
		finally
		{
			NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP);
			Console("aievent remove enemyattack");
			MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(null);
			MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.ButtonActionClose();
			// the complex and its system taken down again, so that no later wave comes
			foreach (BuildComponent bc in MainManager.BuildingManager.BuildComponentsSpaceProgram.Cast<BuildComponent>().Concat(MainManager.BuildingManager.BuildComponentsRadioComponent).ToList())
			{
				MainManager.BuildingManager.DestroyBuildComponentWithOutCheck(bc, NTTimeManager.NTTimeGame, null);
			}
			WorldFixture.RunFrames(3);
		}
		Assert.Equal(AIEndEventManager.SP_STATE.NULL, controller.State);
	}

	[Fact]
	public void J37_DemoMonumentsButtonStartsTheDemoEventWave()
	{
		AIEndEventManager.AIDemoEndEventController controller = AIEndEventManager.AIDemoEndEventControllers[NTSettings.MAIN_OWNER_ID];
		System.Func<BuildComponentColonyStone> monument = () => AIEndEventManager.GetBuildComponentDemoMonument(NTSettings.MAIN_OWNER_ID);
		try
		{
			// built: the demo event is offered and the monument holds its sword
			WorldFixture.PlaceAndBuild<BuildComponentColonyStone>(4164, () => monument() == null ? 0 : 1);
			NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
			Assert.Equal(AIEndEventManager.DEMO_STATE.START_ENDEVENT_0, controller.State);
			Assert.Equal(12125, monument().BCI.BCItemSlots[0].ItemUnit.Item.PSIItem.ID);

			// the stone's panel: the demo-event button opens the event, its option starts the first wave
			MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(monument());
			MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCColonyStonePanelScript.ButtonActionStartDemoEvent();
			UIEventInfoPanelScript info = MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript;
			Assert.True(info.uiShiftHider.IS_ACTIVE);
			Assert.Same(AIEventManager.GetAIEventByID(controller.CurrentAIEventID), info.AIEvent);
			info.ButtonActionOptionSlot((byte)AIEventEndEvent.COMMAND_TYPE.TRY_START);
			WorldFixture.RunFrames(3);
			Assert.Equal(AIEndEventManager.DEMO_STATE.WAIT_ENDEVENT_0, controller.State);
			Assert.Equal(AIEndEventManager.DEMO_STATE.WAIT_ENDEVENT_0, monument().DemoState);
			AIEndEventManager.AIEndEventDefendStateController wave = controller.AIEndEventDefendController.AIEndEventDefendStateControllers.Single();
			Assert.Equal(AIEndEventManager.AIEndEventDefendStateController.TARGET.BUILDCOMPONENT_DEMO, wave.Target);
		}
		finally
		{
			NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP);
			Console("aievent remove enemyattack");
			MainManager.MainPlayer.PlayerBuildComponentController.SetBuildComponent(null);
			MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.ButtonActionClose();
			if (monument() != null) { MainManager.BuildingManager.DestroyBuildComponentWithOutCheck(monument(), NTTimeManager.NTTimeGame, null); }
			WorldFixture.RunFrames(3);
		}
		Assert.Equal(AIEndEventManager.DEMO_STATE.NULL, controller.State);
	}
}
