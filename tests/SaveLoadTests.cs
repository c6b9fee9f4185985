// J06/J02/J07: Escape opens the in-game menu, Save Game writes a named save through the save thread, Exit game
// tears the world down to the main menu, and the load list (grouped by world) deletes, renames and loads saves
// back into GAME mode.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class SaveLoadTests : System.IDisposable
{
	const int MAX_SAVE_FRAMES = 3000;
	const int MAX_EXIT_FRAMES = 2000;
	const int MAX_LOAD_FRAMES = 20000;

	readonly WorldFixture world;

	public SaveLoadTests(WorldFixture world) { this.world = world; }

	// a test that failed in the in-game menu leaves the world to the next tests as the menu's Escape does
	public void Dispose()
	{
		if (NTSettings.IS_SCENE_LOADED && MainManager.UIManager.UIMode == UIManager.UIMODE.MAIN) { MainManager.UIManager.SetUIMode(UIManager.UIMODE.GAME); }
	}

	static UIMainPanelScript Menu => MainManager.UIManager.UIMainPanelScript;
	static UISaveLoadPanelScript Panel => Menu.UISaveLoadPanelScript;
	static UIMainSurePanelScript Sure => MainManager.UIManager.UIMainSurePanelScript;

	[Fact]
	public void SaveExitAndLoadBringBackColonistsItemsAndGameTime()
	{
		string name = SaveFromMenu("roundtrip");
		var colonists = Colonists();
		var items = Items();
		long time = NTTimeManager.NTTimeGame;
		Panel.ButtonActionSave();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		Assert.True(SaveAndLoadManager.IsSaving);
		Until(() => !SaveAndLoadManager.IsSaving, MAX_SAVE_FRAMES);
		Assert.True(File.Exists(SavePath(name, SaveAndLoadManager.END_SHEAD)));
		Assert.True(File.Exists(SavePath(name, SaveAndLoadManager.END_SDATA)));
		Assert.Contains(SaveAndLoadManager.SaveFileInfos, s => s.SaveHead.Name == name);

		ExitToMainMenu();

		Menu.ButtonActionLoadGame();
		Menu.UINetworkSelectPanelScript.ButtonActionSinglePlayer();
		Assert.Equal(UIMainPanelScript.MAIN_MENU_MODE.LOAD_GAME, Menu.MainMenuMode);
		LoadSelected(name);

		Assert.Equal(colonists, Colonists());
		Assert.Equal(items, Items());
		Assert.Equal(time, NTTimeManager.NTTimeGame);
	}

	[Fact]
	public void LoadListDeletesOneAndSeveralSavesRenamesTheWorldAndLoadsItUnderTheNewName()
	{
		string worldName = TerrainMapManager.WorldName;
		string keep = SaveFromMenu("keep");
		Panel.ButtonActionSave();
		Until(() => !SaveAndLoadManager.IsSaving, MAX_SAVE_FRAMES);
		string extra = SaveFromMenu("extra");
		Panel.ButtonActionSave();
		Until(() => !SaveAndLoadManager.IsSaving, MAX_SAVE_FRAMES);
		Input.PressButton("F5");
		WorldFixture.RunFrames(2);
		Until(() => !SaveAndLoadManager.IsSaving, MAX_SAVE_FRAMES);
		string quick = worldName + "_QuickSave";
		Assert.True(File.Exists(SavePath(quick, SaveAndLoadManager.END_SDATA)));
		ExitToMainMenu();
		string onExit = worldName + "_OnExit";
		Menu.ButtonActionLoadGame();
		Menu.UINetworkSelectPanelScript.ButtonActionSinglePlayer();

		// one save: select, Delete, Yes
		FileSlot(quick).ButtonActionSelect();
		Panel.ButtonActionDelete();
		Assert.True(Sure.uiShiftHider.IS_ACTIVE);
		Assert.Contains(quick, SureText());
		Sure.ButtonAction0();
		Assert.DoesNotContain(SaveAndLoadManager.SaveFileInfos, s => s.SaveHead.Name == quick);
		Assert.False(File.Exists(SavePath(quick, SaveAndLoadManager.END_SHEAD)));

		// two at once: selected with Ctrl held
		Input.SetButton("LCrtl", true);
		WorldFixture.RunFrames(2);
		FileSlot(extra).ButtonActionSelect();
		FileSlot(onExit).ButtonActionSelect();
		Input.SetButton("LCrtl", false);
		WorldFixture.RunFrames(2);
		Assert.Equal(2, SaveAndLoadManager.CurrentSaveFileInfosMulti.Count);
		Panel.ButtonActionDelete();
		Sure.ButtonAction0();
		Assert.DoesNotContain(SaveAndLoadManager.SaveFileInfos, s => s.SaveHead.Name == extra || s.SaveHead.Name == onExit);
		Assert.False(File.Exists(SavePath(extra, SaveAndLoadManager.END_SDATA)));
		Assert.False(File.Exists(SavePath(onExit, SaveAndLoadManager.END_SDATA)));
		Assert.Contains(SaveAndLoadManager.SaveFileInfos, s => s.SaveHead.Name == keep);

		// rename the world: an empty name is refused, a new one moves every save of the group
		Slots().First(s => s.SaveDictInfo != null && s.SaveDictInfo.WorldName == worldName).ButtonActionEditWorldName();
		Sure.uiInputFieldRename.InputField.text = "";
		Sure.InputActionRenameAny();
		Assert.False(SaveAndLoadManager.IsCurrentSaveDictRenameValid());
		string newWorld = "Oldhaven";
		Sure.uiInputFieldRename.InputField.text = newWorld;
		Sure.InputActionRenameAny();
		Sure.ButtonAction0();
		string renamed = newWorld + "_keep";
		Assert.Null(SaveAndLoadManager.TryGetSaveDictByWorldName(worldName));
		Assert.Contains(SaveAndLoadManager.SaveDictInfos, d => d.WorldName == newWorld && d.SaveFileInfos.Any(s => s.SaveHead.Name == renamed));
		Assert.False(File.Exists(SavePath(keep, SaveAndLoadManager.END_SDATA)));
		Assert.True(File.Exists(SavePath(renamed, SaveAndLoadManager.END_SDATA)));

		LoadSelected(renamed);
		Assert.Equal(newWorld, TerrainMapManager.WorldName);
	}

	[Fact]
	public void SaveWhoseFileCannotBeWrittenEndsUnlistedAndTheNextSaveIsWritten()
	{
		// a folder stands where the save's data file goes: the write fails, as on a full disk or a locked file
		string failed = TerrainMapManager.WorldName + "_failed";
		Directory.CreateDirectory(SavePath(failed, SaveAndLoadManager.END_SDATA));
		try
		{
			Assert.Equal(failed, SaveFromMenu("failed"));
			Panel.ButtonActionSave();
			Until(() => !SaveAndLoadManager.IsSaving, MAX_SAVE_FRAMES);
			Assert.False(SaveAndLoadManager.IsSaving);
			Assert.DoesNotContain(SaveAndLoadManager.SaveFileInfos, s => s.SaveHead.Name == failed);
		}
		finally
		{
			Directory.Delete(SavePath(failed, SaveAndLoadManager.END_SDATA));
		}
		string next = SaveFromMenu("next");
		Panel.ButtonActionSave();
		Until(() => !SaveAndLoadManager.IsSaving, MAX_SAVE_FRAMES);
		Assert.True(File.Exists(SavePath(next, SaveAndLoadManager.END_SHEAD)));
		Assert.Contains(SaveAndLoadManager.SaveFileInfos, s => s.SaveHead.Name == next);
	}

	// Frames until done: maxFrames and no less real time than they stand for (the save thread writes on the clock, not the frames)
	static void Until(System.Func<bool> done, int maxFrames)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; !done() && (i < maxFrames || clock.Elapsed.TotalSeconds < maxFrames * HeadlessPlayer.FrameSeconds); i++) { HeadlessPlayer.RunFrame(); }
	}

	// Escape, Save Game, a typed name (the world's prefix is added): the name the save gets; an autosave still writing is awaited
	// first (a save refuses to start beside another)
	static string SaveFromMenu(string typed)
	{
		Until(() => !SaveAndLoadManager.IsSaving, MAX_SAVE_FRAMES);
		Input.PressButton("Cancel");
		WorldFixture.RunFrames(3);
		Assert.Equal(UIManager.UIMODE.MAIN, MainManager.UIManager.UIMode);
		Menu.ButtonActionSaveGame();
		Assert.Equal(UIMainPanelScript.MAIN_MENU_MODE.SAVE_GAME, Menu.MainMenuMode);
		UIInputField field = (UIInputField)typeof(UISaveLoadPanelScript).GetField("InputFieldSaveName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Panel);
		field.InputField.text = typed;
		Panel.ButtonActionInputFieldSaveName();
		string name = TerrainMapManager.WorldName + "_" + typed;
		Assert.Equal(name, SaveAndLoadManager.CurrentSaveFileName);
		return name;
	}

	// Escape, Exit game, Yes: the world is torn down and the main menu is back
	static void ExitToMainMenu()
	{
		Input.PressButton("Cancel");
		WorldFixture.RunFrames(3);
		Menu.ButtonActionExitGame();
		Sure.ButtonAction0();
		Until(() => !NTSettings.IS_SCENE_LOADED && MainManager.MainPlayer == null && !SaveAndLoadManager.IsSaving, MAX_EXIT_FRAMES);
		Assert.Null(MainManager.MainPlayer);
		Assert.Empty(NpcManager.Npcs);
		Assert.Equal(UIManager.UIMODE.MAIN, MainManager.UIManager.UIMode);
		Assert.Equal(UIMainPanelScript.MAIN_MENU_MODE.MAIN_MENU, Menu.MainMenuMode);
	}

	// In the load list: the save's row, Ready, the loading screen, then the game
	static void LoadSelected(string name)
	{
		FileSlot(name).ButtonActionSelect();
		Assert.Equal(name, SaveAndLoadManager.CurrentSaveFileInfo.SaveHead.Name);
		Panel.UISaveLoadReadyPanelScript.ButtonActionReady();
		Until(() => NTSettings.IS_SCENE_LOADED && MainManager.UIManager.UIMode == UIManager.UIMODE.GAME, MAX_LOAD_FRAMES);
		Assert.True(NTSettings.IS_SCENE_LOADED);
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		Assert.NotNull(MainManager.MainPlayer);
	}

	static List<UISaveLoadSlotPanelScript> Slots()
	{
		return (List<UISaveLoadSlotPanelScript>)typeof(UISaveLoadPanelScript).GetField("uiSaveLoadSlotPanels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Panel);
	}

	static UISaveLoadSlotPanelScript FileSlot(string name)
	{
		return Slots().First(s => s.SaveDictInfo == null && s.SaveInfo != null && s.SaveInfo.SaveHead.Name == name);
	}

	static string SureText()
	{
		return ((TMPro.TextMeshProUGUI)typeof(UIMainSurePanelScript).GetField("textInfo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Sure)).text;
	}

	static string SavePath(string name, string ending) => Application.dataPath + SaveAndLoadManager.LOC_SAVE_FILES + name + ending;

	static List<string> Colonists()
	{
		return NpcManager.NpcsMainPlayer.Select(n => n.CreatureControlInfo.FirstName + " " + n.CreatureControlInfo.LastName + " " + Round(n.transform.position)).OrderBy(s => s).ToList();
	}

	static List<string> Items()
	{
		return MainManager.ItemContainerManager.itemContainers.Values.Select(c => c.TerrainBlock.TerrainBlockIndex + " " + c.ItemSlot.ItemUnit.Item.PSIItem.ID + " x" + c.ItemSlot.ItemUnit.Count).OrderBy(s => s).ToList();
	}

	static string Round(Vector3 p) => p.x.ToString("F2") + "," + p.y.ToString("F2") + "," + p.z.ToString("F2");
}
