// J12, J13, J14 in the world: keys and the mouse reach the game through MainInputManager.Update, as the
// input file drives them (InputScript's own lines).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection(WorldCollection.NAME)]
public class InGameViewTests
{
	readonly WorldFixture world;

	public InGameViewTests(WorldFixture world) { this.world = world; }

	/// <summary>
	/// Runs one input line through InputScript and fails the test if the line is refused. It then
	/// runs the given number of frames so that MainInputManager.Update reads the key or axis, for
	/// example 10 frames with Horizontal held at 1.
	/// </summary>
	static void Do(string line, int frames)
	{
		Assert.True(InputScript.RunLine(line));
		WorldFixture.RunFrames(frames);
	}

	/// <summary>
	/// Pairs the current transparency section's index with its mode. One tuple comparison then
	/// catches a change in either of them.
	/// </summary>
	static (int, BUILD_TRANSPARENT_MODE) Layer() =>
		(TransparentLayerManager.CurrentTransparentModeSection.Index, TransparentLayerManager.CurrentTransparentModeSection.TransparentMode);

	[Fact]
	public void J12_KeysMoveTheCameraAndSwitchLayers()
	{
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		PlayerMoveController move = MainManager.MainPlayer.PlayerMoveController;
		// Both are taken before any key is pressed: the want position shows whether the axis moved
		// the player, and the tree mode shows whether two presses of T bring it back.
		Vector3 want = move.PlayerWantPosition;
		Settings.TREE_TRANSPARENT_MODE trees = Settings.TREE_TRANSPARENTMODE;
		try
		{
			Do("axis Horizontal 1", 10);
			// Releases the axis. Otherwise the held value would keep moving the player in every
			// later frame and every later test.
			Do("axis Horizontal 0", 1);
			Assert.NotEqual(want, move.PlayerWantPosition);
			// the camera rides on the player's camera holder: it is where the player moved
			Assert.True(Vector3.Distance(move.transform.position, MainManager.MainCamera.transform.position) < 0.01f);

			(int, BUILD_TRANSPARENT_MODE) layer = Layer();
			Do("press F", 2);
			// The arguments are evaluated left to right, so the old layer is passed first and only
			// then is the new one stored. Each check compares against the step before it and
			// carries the new layer on to the next check.
			Assert.NotEqual(layer, layer = Layer());
			Do("press G", 2);
			Assert.NotEqual(layer, layer = Layer());

			Do("press T", 2);
			Assert.NotEqual(trees, Settings.TREE_TRANSPARENTMODE);
			// The second press must return the starting mode, so T switches between exactly these
			// two modes.
			Do("press T", 2);
			Assert.Equal(trees, Settings.TREE_TRANSPARENTMODE);

			// the top bar's buttons, as the pointer goes down on them
			UITopActionsPanelScript top = MainManager.UIManager.UITopMainPanelScript.UITopActionsPanelScript;
			PointerEventData right = new PointerEventData(null) { button = PointerEventData.InputButton.Right };
			// A fresh PointerEventData has the Left button by default. The build layer panel is
			// checked with both the left button and the right button.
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
			// Released here as well, so an assertion that fails while the axis is held does not
			// leave it held.
			InputScript.RunLine("axis Horizontal 0");
		}
	}

	[Fact]
	public void J13_SpaceOneAndTwoPauseAndSpeedUpGameTime()
	{
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		// Put back in the finally block, so later tests start at the same speed they had before
		// this one.
		NTTimeManager.SPEEDMODE before = NTTimeManager.CurrentSpeedMode;
		try
		{
			Do("press 1", 5);
			Assert.Equal(NTTimeManager.SPEEDMODE.PLAY, NTTimeManager.CurrentSpeedMode);
			// game time follows the real clock: its pace is game time a real millisecond (a loaded machine's frames vary)
			long t0 = NTTimeManager.NTTimeGame;
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			WorldFixture.RunFrames(100);
			long played = NTTimeManager.NTTimeGame - t0;
			// Game milliseconds per real millisecond. For example, 500 game ms over 500 real ms
			// gives 1. The pace is measured against the clock rather than the frame count because
			// frame lengths vary.
			double pace = played / clock.Elapsed.TotalMilliseconds;
			Assert.True(played > 0);

			Do("press Space", 5);
			Assert.Equal(NTTimeManager.SPEEDMODE.STOP, NTTimeManager.CurrentSpeedMode);
			long t1 = NTTimeManager.NTTimeGame;
			WorldFixture.RunFrames(100);
			// While stopped, 100 frames must leave the game time unchanged.
			Assert.Equal(t1, NTTimeManager.NTTimeGame);

			Do("press 2", 5);
			Assert.Equal(NTTimeManager.SPEEDMODE.FAST, NTTimeManager.CurrentSpeedMode);
			long t2 = NTTimeManager.NTTimeGame;
			// Restarted so that the stopped phase is not counted in the divisor of the fast pace.
			clock.Restart();
			WorldFixture.RunFrames(100);
			double fast = (NTTimeManager.NTTimeGame - t2) / clock.Elapsed.TotalMilliseconds;
			Assert.True(fast > pace, "fast " + fast + " game ms a real ms, play " + pace);
		}
		finally
		{
			NTTimeManager.SendSyncTimeClient(before);
			WorldFixture.RunFrames(5);
		}
	}

	// the first of the world's things (the prefab that the scene holds is none of them)
	static T InWorld<T>(Func<TerrainChunk3Y, IEnumerable<T>> things) where T : Component
	{
		// Skips nulls and throws if the world holds none of the things asked for.
		return MainManager.TerrainManager.TerrainChunks3Y.Cast<TerrainChunk3Y>().SelectMany(things).First(t => t != null);
	}

	// the first of the world's things that the pointer over it hits first (a building, item or creature of another test
	// may stand before one)
	static T Clickable<T>(Func<TerrainChunk3Y, IEnumerable<T>> things) where T : Component
	{
		// Maps a raycast hit to the component of type T on the hit collider or on one of its
		// parents.
		return Clickable(MainManager.TerrainManager.TerrainChunks3Y.Cast<TerrainChunk3Y>().SelectMany(things), hit => hit.collider.GetComponentInParent<T>());
	}

	static T Clickable<T>(IEnumerable<T> things, Func<RaycastHit, T> hitThing) where T : Component
	{
		// Tries at most 30 candidates. A candidate counts only if the first hit of the ray from
		// the mouse position resolves to that very thing.
		foreach (T t in things.Where(t => t != null).Take(30))
		{
			PointAt(t.transform.position);
			List<RaycastHit> hits = Player.RayCastMultiScene(MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition), float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_INTERACT_FULL);
			if (hits.Count > 0 && hitThing(hits[0]) == t) { return t; }
		}
		// Assert.Fail throws, so the return only satisfies the compiler.
		Assert.Fail("none in sight: " + typeof(T));
		return null;
	}

	// the camera jumps to the thing (as a log message's click does), the mouse points at it
	static void PointAt(Vector3 position)
	{
		PlayerMoveController move = MainManager.MainPlayer.PlayerMoveController;
		// Keeps the current rotation. The three frames let the camera arrive before the mouse is
		// placed.
		move.JumpToPositionInstant(position, move.transform.rotation);
		WorldFixture.RunFrames(3);
		// Invariant formatting keeps a dot as the decimal separator in any culture. The extra 0.4
		// on y points the mouse just above the thing's origin.
		Assert.True(InputScript.RunLine(FormattableString.Invariant($"point {position.x} {position.y + 0.4f} {position.z}")));
	}

	// the mouse over the thing, Fire1
	static void Fire1At(Vector3 position)
	{
		PointAt(position);
		Do("press Fire1", 3);
	}

	[Fact]
	public void J14_Fire1OnAPlantARockATreeAndAnItemOpensTheirInfoPanels()
	{
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		UIMainActionMenusPanelScript menus = MainManager.UIManager.UIMainActionMenusPanelScript;
		// an item on the ground (wood dropped on the test's plot: the colonists may have stored all others)
		WorldFixture.ReadyColonists(1000, 1);
		// The click gate, the mouse and the camera pose are all saved so that the finally block
		// can put them back.
		bool allowed = UIGameClickAllowedPanel.IS_ON;
		Vector3 mouse = Input.mousePosition;
		PlayerMoveController move = MainManager.MainPlayer.PlayerMoveController;
		(Vector3 position, Quaternion rotation) pose = (move.transform.position, move.transform.rotation);
		try
		{
			TerrainPlant plant = Clickable(c => c.TerrainChunkPlantsDict.Values.SelectMany(e => e.TerrainPlants.Values));
			TerrainRock rock = Clickable(c => c.TerrainChunkRocksDict.Values.SelectMany(e => e.TerrainRocks.Values));
			TerrainTree tree = Clickable(c => c.TerrainChunkTreesDict.Values.SelectMany(e => e.TerrainTrees.Values));
			// Only containers that have a hit listener can be hit. The item's own static check
			// serves as the hit mapper.
			ItemContainer item = Clickable(MainManager.ItemContainerManager.itemContainers.Values.Where(i => i.ItemHitListener != null).Reverse(), ItemHitListener.IsHitItemContainer);
			// Opens the game's click gate through the panel's pointer-enter, as the input file
			// would; without it Fire1 reaches no world thing.
			Assert.True(InputScript.RunLine("click UIGameClickAllowedPanel.OnPointerEnter MainManager.UIManager.pointerEventData"));

			Fire1At(plant.transform.position);
			Assert.True(menus.UIPlantInfoPanelScript.uiShiftHider.IS_ACTIVE);
			Assert.Same(plant, MainManager.MainPlayer.PlayerVegetationController.CurrentTerrainPlant);

			Fire1At(rock.transform.position);
			Assert.True(menus.UIPlantInfoPanelScript.uiShiftHider.IS_ACTIVE);
			Assert.Same(rock, MainManager.MainPlayer.PlayerVegetationController.CurrentTerrainRock);

			Fire1At(tree.transform.position);
			Assert.True(menus.UIPlantInfoPanelScript.uiShiftHider.IS_ACTIVE);
			Assert.Same(tree, MainManager.MainPlayer.PlayerVegetationController.CurrentTerrainTree);

			Fire1At(item.transform.position);
			// Clicking an item closes the plant panel and opens the item info panel instead.
			Assert.False(menus.UIPlantInfoPanelScript.uiShiftHider.IS_ACTIVE);
			Assert.True(menus.UIItemInfoMenuPanelScript.uiShiftHider.IS_ACTIVE);
		}
		finally
		{
			// Fire2 down undoes the selection, and only then are the mouse and the pose restored.
			MainManager.MainPlayer.PlayerInteractController.OnFire2Down();
			UIGameClickAllowedPanel.IS_ON = allowed;
			Input.SetMousePosition(mouse);
			move.JumpToPositionInstant(pose.position, pose.rotation);
			// The want position is reset together with the transform, because the axis moves the
			// want position apart from the transform.
			move.PlayerWantPosition = move.transform.position = pose.position;
			WorldFixture.RunFrames(2);
		}
	}

	[Fact]
	public void J14_TerrainInfoMenuTellsTheBlockAndThePlantUnderTheMouse()
	{
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		UIMainActionMenusPanelScript menus = MainManager.UIManager.UIMainActionMenusPanelScript;
		// Only the plant's position is needed here, so no raycast check is made.
		TerrainPlant plant = InWorld(c => c.TerrainChunkPlantsDict.Values.SelectMany(e => e.TerrainPlants.Values));
		Vector3 mouse = Input.mousePosition;
		PlayerMoveController move = MainManager.MainPlayer.PlayerMoveController;
		(Vector3 position, Quaternion rotation) pose = (move.transform.position, move.transform.rotation);
		try
		{
			menus.ButtonActionSetTerrainInfoMenu();
			menus.UITerrainInfoMenuPanelScript.ButtonActionTypeNormal();
			Assert.True(menus.UITerrainInfoMenuPanelScript.uiShiftHider.IS_ACTIVE);
			move.JumpToPositionInstant(plant.transform.position, move.transform.rotation);
			WorldFixture.RunFrames(3);
			Vector3 p = plant.transform.position;
			Assert.True(InputScript.RunLine(FormattableString.Invariant($"point {p.x} {p.y + 0.4f} {p.z}")));
			WorldFixture.RunFrames(3);
			// The information message must begin with the block entry in the current language.
			Assert.StartsWith(LanguageManager.GetEntry("ui_main_action_terraininfo_information_msg_block"), PlayerInteractController.InfoMsg);

			// The roof type switches the interact mode to ROOM while the menu stays open.
			menus.UITerrainInfoMenuPanelScript.ButtonActionTypeRoof();
			Assert.Equal(PlayerInteractController.MODE.ROOM, MainManager.MainPlayer.PlayerInteractController.Mode);
			Assert.True(menus.UITerrainInfoMenuPanelScript.uiShiftHider.IS_ACTIVE);
		}
		finally
		{
			// Set back to the normal type before Fire2, so the next test does not start in room
			// mode.
			menus.UITerrainInfoMenuPanelScript.ButtonActionTypeNormal();
			MainManager.MainPlayer.PlayerInteractController.OnFire2Down();
			Input.SetMousePosition(mouse);
			move.JumpToPositionInstant(pose.position, pose.rotation);
			move.PlayerWantPosition = move.transform.position = pose.position;
			WorldFixture.RunFrames(2);
		}
	}
}
