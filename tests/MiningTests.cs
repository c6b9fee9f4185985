// J22 mining blocks: the pointer on a boulder, and the rules a mine order and a mine drag rest on, on the tests' plots of the
// shared world's flat map (hills come only where a user picks them on the new game's world page: player/inputs/j22-mine-blocks.txt
// mines them).
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class MiningTests
{
	readonly WorldFixture world;

	public MiningTests(WorldFixture world) { this.world = world; }

	static Player Player => MainManager.MainPlayer;
	static PlayerTerrainJobManager JobTool => Player.PlayerTerrainJobController;

	// A drag of the mine tool over the blocks the ray hits, as Fire1 down, held and up do.
	static void DragMine(TerrainBlock from, TerrainBlock to)
	{
		// the mouse above the horizon: a hover over the world would set the blocks again
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		Player.PressPlaneController.TerrainBlockStart = from;
		Player.PressPlaneController.TerrainBlockEnd = to;
		Player.PressPlaneController.IsPressingValidJobFire1 = true;
		WorldFixture.RunFrames(1);
		JobTool.OnFire1Up();
		WorldFixture.RunFrames(5);
	}

	[Fact]
	public void J22_MineOrderTakesOnlyABlockWithABlockAbove_FlatGroundIsRefusedInBothMineModes()
	{
		// bare ground: the test's plot, cleared
		TerrainBlock ground = WorldFixture.Plot.Ground(3, 3);
		Assert.NotNull(ground);
		Assert.False(TF.TerrainBlockTopBlock(ground).IsActive);
		int ordersBefore = TerrainJobManager.TerrainJobsMineBlock.Count;

		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetTerrainJobMenu();
		MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.ButtonActionModeMineBlocks();
		Assert.Equal(PlayerTerrainJobManager.MODE.MINE_TERRRAINBLOCKS, JobTool.Mode);
		PlayerTerrainJobManager.MINE_MODE mineMode = JobTool.MineMode;
		DragMine(ground, ground);
		Assert.False(JobTool.TerrainJobMineBlockInfoTotal.IsAnyValid());
		Assert.Equal(ordersBefore, TerrainJobManager.TerrainJobsMineBlock.Count);

		// Q switches between the block above the hit and the hit block: the open ground is refused either way
		JobTool.KeyActionQ();
		Assert.NotEqual(mineMode, JobTool.MineMode);
		DragMine(ground, ground);
		Assert.False(JobTool.TerrainJobMineBlockInfoTotal.IsAnyValid());
		Assert.Equal(ordersBefore, TerrainJobManager.TerrainJobsMineBlock.Count);
		JobTool.KeyActionQ();
		Assert.Equal(mineMode, JobTool.MineMode);

		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}

	// Two boulders of a plot (the blocks they stand in), the second at the first's x and z or beyond, as one drag takes them.
	static (TerrainBlock, TerrainBlock) TwoBoulders(Plot plot)
	{
		var rocks = plot.Things<TerrainRock>().ConvertAll(r => TF.TerrainBlockTopBlock(r.TerrainBlock));
		foreach (TerrainBlock a in rocks)
		{
			foreach (TerrainBlock b in rocks)
			{
				Vector3Int d = b.TerrainBlockIndex - a.TerrainBlockIndex;
				if (a != b && d.y == 0 && d.x >= 0 && d.x < 10 && d.z >= 0 && d.z < 10) { return (a, b); }
			}
		}
		return (null, null);
	}

	[Fact]
	public void J22_MineDragOverSeveralBoulders_OrdersEachOneAndXTakesThemBack()
	{
		// two boulders on the test's plot that one drag (at most 10 by 10 blocks) takes in: their blocks, above the ground
		(TerrainBlock first, TerrainBlock second) = TwoBoulders(WorldFixture.PlotWith<TerrainRock>(p => TwoBoulders(p).Item1 != null));
		Assert.NotNull(first);

		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetTerrainJobMenu();
		MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.ButtonActionModeMineBlocks();
		DragMine(first, second);
		// one message to the host carries the dragged blocks: each boulder gets its own order
		Assert.NotNull(TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExists(first));
		Assert.NotNull(TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExists(second));

		// the same drag with X held takes the orders back
		Input.SetButton("X", true);
		DragMine(first, second);
		Input.SetButton("X", false);
		WorldFixture.RunFrames(2);
		Assert.Null(TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExists(first));
		Assert.Null(TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExists(second));
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}

	[Fact]
	public void J22_JobLimitWarningStaysWhileTheHoveredTotalIsUnchanged()
	{
		// a boulder's block under the mine tool, the warning threshold at 0: every frame refreshes the panel with the same total
		TerrainBlock rock = TF.TerrainBlockTopBlock(WorldFixture.PlotWith<TerrainRock>(p => p.Things<TerrainRock>().Count > 0).Things<TerrainRock>()[0].TerrainBlock);
		float modifier = Settings.MAX_JOBS_SHOW_MODIFIER;
		Settings.MAX_JOBS_SHOW_MODIFIER = 0f;
		try
		{
			MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetTerrainJobMenu();
			MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.ButtonActionModeMineBlocks();
			Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
			Player.PressPlaneController.TerrainBlockStart = rock;
			Player.PressPlaneController.TerrainBlockEnd = rock;
			WorldFixture.RunFrames(3);
			Assert.Contains("Too many jobs (", MainManager.UIManager.UIContructionInfoPanelScript.textHints.text);
		}
		finally
		{
			Settings.MAX_JOBS_SHOW_MODIFIER = modifier;
			MainManager.ModeChangeManager.SetModeNull();
		}
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}

	[Fact]
	public void J22_PointerOnABoulder_PicksItsBlockAndTheDragOrdersItMined()
	{
		// the boulders on the test's plot, nearest first: the mouse over each in turn until the mine tool's pointer picks one
		var rocks = WorldFixture.PlotWith<TerrainRock>(p => p.Things<TerrainRock>().Count > 0).Things<TerrainRock>();
		rocks.Sort((a, b) => (a.transform.position - Player.transform.position).sqrMagnitude.CompareTo((b.transform.position - Player.transform.position).sqrMagnitude));
		Assert.NotEmpty(rocks);

		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetTerrainJobMenu();
		MainManager.UIManager.UIMainActionMenusPanelScript.UITerrainJobMenuPanelScript.ButtonActionModeMineBlocks();
		UIGameClickAllowedPanel.IS_ON = true;
		TerrainBlock picked = null;
		PlayerMoveController move = Player.PlayerMoveController;
		(Vector3 position, Quaternion rotation) pose = (move.transform.position, move.transform.rotation);
		try
		{
			foreach (TerrainRock rock in rocks.GetRange(0, System.Math.Min(8, rocks.Count)))
			{
				// the camera over the boulder
				move.JumpToPositionInstant(rock.transform.position, move.transform.rotation);
				WorldFixture.RunFrames(3);
				Vector3 screen = MainManager.MainCamera.Camera.WorldToScreenPoint(rock.transform.position + Vector3.up * 0.4f);
				Input.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
				WorldFixture.RunFrames(2);
				if (Player.PressPlaneController.TerrainBlockStart == TF.TerrainBlockTopBlock(rock.TerrainBlock)) { picked = Player.PressPlaneController.TerrainBlockStart; break; }
			}
			Assert.NotNull(picked);
			Assert.True(JobTool.TerrainJobMineBlockInfoTotal.IsAnyValid());
			// Fire1 let go over it: the boulder's block gets its mine order
			DragMine(picked, picked);
			Assert.NotNull(TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExists(picked));
		}
		finally
		{
			move.JumpToPositionInstant(pose.position, pose.rotation);
			move.PlayerWantPosition = move.transform.position = pose.position;
			if (picked != null)
			{
				Input.SetButton("X", true);
				DragMine(picked, picked);
				Input.SetButton("X", false);
				WorldFixture.RunFrames(2);
			}
			UIGameClickAllowedPanel.IS_ON = false;
			Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
			MainManager.ModeChangeManager.SetModeNull();
		}
		Assert.Null(TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExists(picked));
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}

	[Fact]
	public void J22_DugOutGroundBlock_ItsFloorJoinsTheWalkableGround()
	{
		// a bare ground block of the test's plot (nothing stands on it), taken out as a finished mine order takes its blocks
		TerrainBlock ground = WorldFixture.Plot.Ground(3, 3);
		Assert.NotNull(ground);
		TerrainBlock floor = TF.TerrainBlockBottomBlock(ground);
		Assert.Null(floor.TerrainNavLevel);

		BuildStructureManager.DestroyTerrainBlocksServer(ground);
		WorldFixture.RunFrames(2);
		// the block is gone and off the walkable ground; the floor under it is walkable ground a colonist can reach
		Assert.False(ground.IsActive);
		Assert.Null(ground.TerrainNavLevel);
		Assert.True(floor.IsWalkable);
		Assert.NotNull(floor.TerrainNavLevel);
		Assert.True(TerrainPathManager.IsTerrainPathValidOnly(NpcManager.NpcsMainPlayer[0].NpcMoveController, floor));
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}
}
