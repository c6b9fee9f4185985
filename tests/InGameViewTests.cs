// J12, J13, J14 in the world: keys and the mouse reach the game through MainInputManager.Update, as the
// input file drives them (InputScript's own lines).
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection(WorldCollection.NAME)]
public class InGameViewTests
{
	readonly WorldFixture world;

	public InGameViewTests(WorldFixture world) { this.world = world; }

	static void Do(string line, int frames)
	{
		Assert.True(InputScript.RunLine(line));
		WorldFixture.RunFrames(frames);
	}

	static (int, BUILD_TRANSPARENT_MODE) Layer() =>
		(TransparentLayerManager.CurrentTransparentModeSection.Index, TransparentLayerManager.CurrentTransparentModeSection.TransparentMode);

	[Fact]
	public void J12_KeysMoveTheCameraAndSwitchLayers()
	{
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		PlayerMoveController move = MainManager.MainPlayer.PlayerMoveController;
		Vector3 want = move.PlayerWantPosition;
		Settings.TREE_TRANSPARENT_MODE trees = Settings.TREE_TRANSPARENTMODE;
		try
		{
			Do("axis Horizontal 1", 10);
			Do("axis Horizontal 0", 1);
			Assert.NotEqual(want, move.PlayerWantPosition);

			(int, BUILD_TRANSPARENT_MODE) layer = Layer();
			Do("press F", 2);
			Assert.NotEqual(layer, layer = Layer());
			Do("press G", 2);
			Assert.NotEqual(layer, layer = Layer());

			Do("press T", 2);
			Assert.NotEqual(trees, Settings.TREE_TRANSPARENTMODE);
			Do("press T", 2);
			Assert.Equal(trees, Settings.TREE_TRANSPARENTMODE);

			// the top bar's buttons, as the pointer goes down on them
			UITopActionsPanelScript top = MainManager.UIManager.UITopMainPanelScript.UITopActionsPanelScript;
			PointerEventData right = new PointerEventData(null) { button = PointerEventData.InputButton.Right };
			top.UILayerPanelBuild.OnPointerDown(new PointerEventData(null));
			Assert.NotEqual(layer, layer = Layer());
			top.UILayerPanelBuild.OnPointerDown(right);
			Assert.NotEqual(layer, layer = Layer());
			top.UIViewPanelTreeTransparent.OnPointerDown(right);
			Assert.NotEqual(trees, Settings.TREE_TRANSPARENTMODE);
			top.UIViewPanelTreeTransparent.OnPointerDown(right);
			Assert.Equal(trees, Settings.TREE_TRANSPARENTMODE);
		}
		finally
		{
			InputScript.RunLine("axis Horizontal 0");
		}
	}

	[Fact]
	public void J13_SpaceOneAndTwoPauseAndSpeedUpGameTime()
	{
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		NTTimeManager.SPEEDMODE before = NTTimeManager.CurrentSpeedMode;
		try
		{
			Do("press 1", 5);
			Assert.Equal(NTTimeManager.SPEEDMODE.PLAY, NTTimeManager.CurrentSpeedMode);
			long t0 = NTTimeManager.NTTimeGame;
			WorldFixture.RunFrames(100);
			long played = NTTimeManager.NTTimeGame - t0;
			Assert.True(played > 0);

			Do("press Space", 5);
			Assert.Equal(NTTimeManager.SPEEDMODE.STOP, NTTimeManager.CurrentSpeedMode);
			long t1 = NTTimeManager.NTTimeGame;
			WorldFixture.RunFrames(100);
			Assert.Equal(t1, NTTimeManager.NTTimeGame);

			Do("press 2", 5);
			Assert.Equal(NTTimeManager.SPEEDMODE.FAST, NTTimeManager.CurrentSpeedMode);
			long t2 = NTTimeManager.NTTimeGame;
			WorldFixture.RunFrames(100);
			Assert.True(NTTimeManager.NTTimeGame - t2 > played);
		}
		finally
		{
			NTTimeManager.SendSyncTimeClient(before);
			WorldFixture.RunFrames(5);
		}
	}

	[Fact]
	public void J14_PlantInfoPanelOpensOnThePlantFromTheTerrainInfoMenu()
	{
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		UIMainActionMenusPanelScript menus = MainManager.UIManager.UIMainActionMenusPanelScript;
		TerrainPlant plant = (TerrainPlant)HeadlessPlayer.FindInstance(typeof(TerrainPlant));
		Assert.NotNull(plant);
		try
		{
			menus.ButtonActionSetTerrainInfoMenu();
			Assert.True(menus.UITerrainInfoMenuPanelScript.uiShiftHider.IS_ACTIVE);

			// what a Fire1 hit on the plant's status controller opens
			MainManager.ModeChangeManager.SetModeTerrainPlantInfo(plant);
			Assert.False(menus.UITerrainInfoMenuPanelScript.uiShiftHider.IS_ACTIVE);
			Assert.True(menus.UIPlantInfoPanelScript.uiShiftHider.IS_ACTIVE);
			Assert.Same(plant, MainManager.MainPlayer.PlayerVegetationController.CurrentTerrainPlant);
		}
		finally
		{
			MainManager.MainPlayer.PlayerInteractController.OnFire2Down();
			WorldFixture.RunFrames(2);
		}
	}
}
