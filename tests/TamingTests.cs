// J34: taming through the animal cage: a colonist's right click on a lure cage (filled with its lure food) gives the
// lure order, a goat of a wild herd walks in and is locked, and the tame order from the cage's job list makes it a pet.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class TamingTests
{
	readonly WorldFixture world;

	public TamingTests(WorldFixture world) { this.world = world; }

	static T Part<T>(object panel, string field) => (T)panel.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(panel);

	static UINpcActionJobSelectPanelScript JobList => MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript;

	// The first colonist selected from the colonist bar, the mouse over the cage (the camera moved beside it, on the side
	// where nothing of another test stands between), Fire2: the job list's slot of that kind, if any.
	static UINpcActionJobSelectSlotPanelScript RightClickCage(BuildComponentAnimalCage cage, NpcJobManager.NPCJOB_ICONTYPE kind)
	{
		MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.UITopNpcSectionMainPanelScripts[0].ButtonActionNpcName();
		PlayerMoveController move = MainManager.MainPlayer.PlayerMoveController;
		(Vector3 position, Quaternion rotation) pose = (move.transform.position, move.transform.rotation);
		UIGameClickAllowedPanel.IS_ON = true;
		Vector3 at = cage.transform.position;
		try
		{
			foreach (Vector3 side in new[] { new Vector3(0f, 0f, -8f), new Vector3(8f, 0f, 0f), new Vector3(0f, 0f, 8f), new Vector3(-8f, 0f, 0f), Vector3.zero })
			{
				move.JumpToPositionInstant(at + side, move.transform.rotation);
				WorldFixture.RunFrames(3);
				Assert.True(InputScript.RunLine(System.FormattableString.Invariant($"point {at.x} {at.y} {at.z}")));
				WorldFixture.RunFrames(2);
				Assert.True(InputScript.RunLine("press Fire2"));
				WorldFixture.RunFrames(3);
				if (MainManager.NpcJobManager.NpcJobsSelectInfo.BuildComponent == cage) { break; }
			}
		}
		finally
		{
			move.JumpToPositionInstant(pose.position, pose.rotation);
			move.PlayerWantPosition = move.transform.position = pose.position;
		}
		Creature selected = MainManager.MainPlayer.PlayerNpcController.CreatureCurrentSelected;
		Assert.True(cage == MainManager.NpcJobManager.NpcJobsSelectInfo.BuildComponent, "the right click found no cage; selected " + selected + " blocked " + (selected != null && selected.IsInteractionBlocked())
			+ " click allowed " + MainManager.UIManager.IsInGameClickAllowed + " mode " + MainManager.UIManager.UIMode + " block " + MainManager.NpcJobManager.NpcJobsSelectInfo.TerrainBlock?.TerrainBlockIndex);
		return Part<List<UINpcActionJobSelectSlotPanelScript>>(JobList, "uiNpcActionJobSelectSlotPanelScripts")
			.FirstOrDefault(s => s.gameObject.activeSelf && s.JobSelectInfo.JobInfo.NpcJobIconType == kind);
	}

	static void Run(System.Func<bool> done, int frames)
	{
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorldFixture.WorkUntil(done, frames); }
		finally { NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); WorldFixture.RunFrames(2); }
	}

	[Fact]
	public void J34_CageChosenInTheBuildMenuWithTheMouseOverNoBlockLogsNoException()
	{
		List<string> exceptions = new List<string>();
		Application.LogCallback collect = (condition, stackTrace, type) => { if (type == LogType.Exception) { exceptions.Add(condition + "\n" + stackTrace); } };
		Vector3 mouse = Input.mousePosition;
		Application.logMessageReceived += collect;
		try
		{
			// the mouse above the horizon, so no block is under it; the build menu's mode change clears the start block
			Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height * 100f, 0f));
			MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.BUILD, BuildingManager.BUILD_TYPE_SECTION.CONSTRUCTION);
			MainManager.MainPlayer.PlayerBuildController.SetBuildMode((ItemBuildComponent)ItemDataBase.dataBase[4320]);
			WorldFixture.RunFrames(3);
			Assert.Null(MainManager.MainPlayer.PressPlaneController.TerrainBlockStart);
		}
		finally
		{
			Application.logMessageReceived -= collect;
			MainManager.ModeChangeManager.SetModeNull();
			Input.SetMousePosition(mouse);
			WorldFixture.RunFrames(2);
		}
		Assert.Empty(exceptions);
	}

	[Fact]
	public void J34_LureOrderFromTheCagesJobListEndsWithATamedPet()
	{
		List<BuildComponentAnimalCage> cages = MainManager.BuildingManager.BuildComponentsAnimalCage;
		BuildComponentAnimalCage cage = WorldFixture.PlaceAndBuild<BuildComponentAnimalCage>(4320, () => cages.Count) ?? cages.Last();
		// the cage's panel: lure mode, the goat
		MainManager.ModeChangeManager.SetModeBuildComponent(cage);
		UIBCAnimalCagePanelScript panel = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCAnimalCagePanelScript;
		UIDropDownMenu modes = Part<UIDropDownMenu>(panel, "uiDropDownMenuType");
		modes.ButtonActionItem(Part<List<UIDropDownMenuItem>>(modes, "uiDropDownItems")[(int)BuildComponentAnimalCage.TYPE.LURE]);
		WorldFixture.RunFramesUntil(() => cage.Type == BuildComponentAnimalCage.TYPE.LURE, 20);
		panel.ButtonActionButtonSelectAnimalLure();
		MainManager.UIManager.UINpcSelectionPanelScript.ButtonActionSlot(ItemDataBase.GetItemByID<ItemAnimal>(55));
		WorldFixture.RunFramesUntil(() => cage.ItemAnimalLure != null, 20);
		MainManager.ModeChangeManager.SetModeNull();
		// berries: the colonists carry the goat's lure count into the cage
		WorldFixture.ReadyColonists(1200, 20);
		Run(() => cage.IsOverMax(), 3000);
		Assert.True(cage.IsOverMax(), "lure food in the cage: " + cage.BCI.BCItemSlots[0].ItemUnit.Count);

		// the wild animals that earlier tests' events left (a herd's, an animal attack's goats) killed: the nearest goat is lured,
		// wherever it stands or fights
		WorldFixture.KillHerd(0, null);
		WorldFixture.RunFrames(3);
		// a wild goat herd (event 75) and the cage's lure range over the whole map (the herd enters at a map edge)
		int wild = NpcManager.Animals.Count;
		MainCommandManager.TryApplyCommand("uc1234");
		bool allowed = UIGameClickAllowedPanel.IS_ON;
		Animal goat = null;
		try
		{
			MainCommandManager.TryApplyCommand("aievent 75 0 0");
			if (!DebugSettings.INF_CAGERANGE) { MainCommandManager.TryApplyCommand("debug cagerange"); }
			WorldFixture.RunFramesUntil(() => NpcManager.Animals.Count > wild, 50);

			// the herd's goats rise from the ground at the map's edge: the lure is valid once one stands; a herd that no path
			// from its place reaches the cage (or none placed) is killed and another called. A creature in the cage or its door
			// refuses it too (the list's lure check meets the door first and names no animal in range); at the stopped speed it
			// would stand there for good, so the game runs on until the door is clear
			UINpcActionJobSelectSlotPanelScript lure = RightClickCage(cage, NpcJobManager.NPCJOB_ICONTYPE.LURE_ANIMAL);
			for (int tries = 0; tries < 200 && lure != null && !lure.JobSelectInfo.IsValid; tries++)
			{
				if (tries % 50 == 49)
				{
					WorldFixture.KillHerd(wild, null);
					MainCommandManager.TryApplyCommand("aievent 75 0 0");
				}
				if (AITameManager.IsBuildComponentAnimalCageCloseCageBlocked(cage) != null) { Run(() => AITameManager.IsBuildComponentAnimalCageCloseCageBlocked(cage) == null, 1000); }
				WorldFixture.RunFrames(5);
				lure = RightClickCage(cage, NpcJobManager.NPCJOB_ICONTYPE.LURE_ANIMAL);
			}
			Assert.NotNull(lure);
			Assert.True(lure.JobSelectInfo.IsValid, "lure refused: " + lure.JobSelectInfo.Msg + "; goats " + string.Join(",", NpcManager.Animals.Skip(wild).Select(a => a.transform.position + " dead " + a.AnimalStatusController.IsDead())));
			// the colonist's call at the cage lures the nearest goat; a creature in the cage or its door as the call ends (a
			// colonist or the pet that walks by) blocks it, and the call ends with no goat on its way: the order again, once the
			// door is clear
			for (int calls = 0; calls < 5 && !cage.IsAnimalLocked; calls++)
			{
				if (calls > 0)
				{
					Run(() => AITameManager.IsBuildComponentAnimalCageCloseCageBlocked(cage) == null, 1000);
					lure = RightClickCage(cage, NpcJobManager.NPCJOB_ICONTYPE.LURE_ANIMAL);
					Assert.True(lure != null && lure.JobSelectInfo.IsValid, "lure refused again: " + lure?.JobSelectInfo.Msg);
				}
				JobList.ButtonActionSelectJob(lure, 0);
				Run(() => cage.IsAnimalLocked || (!cage.IsFeedSlotLocked() && !NpcManager.NpcsMainPlayer.Any(n => n.NpcJobController.CurrentJob is NpcJobBuildComponentAction job && job.Type == NpcJobBuildComponentAction.TYPE.LURE_ANIMAL)), 8000);
			}
			Assert.True(cage.IsAnimalLocked, "no goat locked in the cage; " + string.Join(",", NpcManager.NpcsMainPlayer.Select(n => n.NpcJobController.CurrentJob + "")));
			goat = NTIdentityManager.GetObjectAs<Animal>(cage.AnimalLockedID);
			Assert.Equal(55, goat.ItemCreature.PSIItem.ID);

			// a goat's trust goes to 100 by 4-6 a visit, one visit a game day: the console's pet trust raises it (the id as `pet id` lists it)
			MainCommandManager.TryApplyCommand("pet trust " + goat.NTIdentity.ID + " " + NTSettings.MAIN_OWNER_ID + " 98");
			WorldFixture.RunFrames(2);
			// the tame order from the cage's job list (another colonist's own search may have taken the job first)
			UINpcActionJobSelectSlotPanelScript tame = RightClickCage(cage, NpcJobManager.NPCJOB_ICONTYPE.TAME_ANIMAL);
			Assert.NotNull(tame);
			if (tame != null && tame.JobSelectInfo.IsValid) { JobList.ButtonActionSelectJob(tame, 0); }
			// the colonist feeds the goat: it joins as a pet
			Run(() => NpcManager.AnimalsMainPlayer.Contains(goat), 4000);
			Assert.True(NpcManager.AnimalsMainPlayer.Contains(goat), "not tamed; trust " + goat.AnimalStatusController.StatusTameController.GetFullTrustValue(NTSettings.MAIN_OWNER_ID) + " " + string.Join(",", NpcManager.NpcsMainPlayer.Select(n => n.NpcJobController.CurrentJob + "")));
			Assert.False(cage.IsAnimalLocked);
			Assert.Contains(MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.UITopPetSectionMainPanelScripts, s => s.Animal == goat);
		}
		finally
		{
			if (DebugSettings.INF_CAGERANGE) { MainCommandManager.TryApplyCommand("debug cagerange"); }
			MainCommandManager.TryApplyCommand("lc");
			WorldFixture.KillHerd(wild, cage.IsAnimalLocked ? goat : null);
			// the cage back to no mode, so it lures no more of the herd for other tests
			if (!cage.IsAnimalLocked)
			{
				MainManager.ModeChangeManager.SetModeBuildComponent(cage);
				modes.ButtonActionItem(Part<List<UIDropDownMenuItem>>(modes, "uiDropDownItems")[(int)BuildComponentAnimalCage.TYPE.NONE]);
				WorldFixture.RunFrames(5);
				MainManager.ModeChangeManager.SetModeNull();
			}
			UIGameClickAllowedPanel.IS_ON = allowed;
		}
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}
}
