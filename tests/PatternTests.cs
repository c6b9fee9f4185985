// J05: a colonist pattern saved from the new-game colonists page is read back from its file and loads the same crew.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection(GameCollection.NAME)]
public class PatternTests
{
	const string NAME = "jsteam crew";

	readonly GameFixture game;

	public PatternTests(GameFixture game) { this.game = game; }

	static string Crew()
	{
		return string.Join("\n", NpcMainManager.NpcMainMenuInitInfos.Select(m => JsonUtility.ToJson(m.NpcInitInfo.Save()))
			.Concat(NpcMainManager.PetMainMenuInitInfos.Select(p => JsonUtility.ToJson(p.AnimalInitInfo.Save()))));
	}

	// The pattern panel's slot that shows the named pattern (the slots are made from the panel's prefab).
	static UIMainSavePatternSlotPanelScript Slot(UIMainSavePatternPanelScript panel, string name)
	{
		return panel.GetComponentsInChildren<UIMainSavePatternSlotPanelScript>(true).Single(s => s.gameObject.activeSelf && s.Name == name);
	}

	[Fact]
	public void ColonistPatternSavedAndLoadedBackEqual()
	{
		Assert.True(MainManager.IS_MAIN_LOADED, "the game did not boot");
		UINewGameColonistsPanelScript colonists = MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript;
		UIMainSavePatternPanelScript panel = MainManager.UIManager.UIMainSavePatternPanelScript;
		string file = Application.dataPath + SaveAndLoadManager.LOC_SAVE_PATTERNS + NAME + SaveAndLoadManager.END_PCOLONISTS;
		string crew = Crew();

		colonists.ButtonActionSaveColonistPattern();
		// what the name field's InputFieldActionNewChar hands over from the typed text
		SaveAndLoadManager.CurrentSavePatternName = NAME;
		panel.ButtonActionSaveLoad();
		Assert.True(File.Exists(file));

		NpcMainManager.ReInitNewWorld();
		Assert.NotEqual(crew, Crew());
		// read back from the pattern folder, as the next start does
		SaveAndLoadManager.ReloadSavePatternsColonists();
		colonists.ButtonActionLoadColonistPattern();
		panel.ButtonActionSelectPattern(Slot(panel, NAME));
		panel.ButtonActionSaveLoad();
		Assert.Equal(crew, Crew());

		colonists.ButtonActionLoadColonistPattern();
		panel.ButtonActionSelectPattern(Slot(panel, NAME));
		panel.ButtonActionDelete();
		Assert.False(File.Exists(file));
		Assert.DoesNotContain(SaveAndLoadManager.SavePatternsColonists, p => p.Name == NAME);
	}
}
