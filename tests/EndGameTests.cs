// J37: the space-program complex and its long distance communication system placed from the build menu and built;
// colonists build its three modules and refuel it; the panel's main button opens the end event, whose option starts
// test 1 with its wave (a raid).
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
	public void J37_SpaceProgramBuiltAndItsMainButtonStartsTheEndEventWave()
	{
		AIEndEventManager.AIEndEventController controller = AIEndEventManager.AIEndEventControllers[NTSettings.MAIN_OWNER_ID];
		WorldFixture.ReadyColonists(1000, 30);
		WorldFixture.Place(4600);
		WorldFixture.Place(4601);
		BuildComponentSpaceProgram sp = null;
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try
		{
			// built, then its modules built in turn and refuelled by the colonists: the end event follows each step
			WorldFixture.WorkUntil(() => MainManager.BuildingManager.BuildComponentsSpaceProgram.Count > 0 && MainManager.BuildingManager.BuildComponentsRadioComponent.Count > 0, 6000);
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
		WorldFixture.ReadyColonists(1000, 10);
		WorldFixture.Place(4164);
		System.Func<BuildComponentColonyStone> monument = () => AIEndEventManager.GetBuildComponentDemoMonument(NTSettings.MAIN_OWNER_ID);
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try
		{
			// built: the demo event is offered and the monument holds its sword
			WorldFixture.WorkUntil(() => monument() != null, 6000);
			Assert.NotNull(monument());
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
