// J25 needs and health, J26 names and clothes, J28 research: each through the panels' own ButtonAction*
// methods on the shared world.
using System.Linq;
using System.Reflection;
using Xunit;

[Collection(WorldCollection.NAME)]
public class ColonyTests
{
	readonly WorldFixture world;

	public ColonyTests(WorldFixture world) { this.world = world; }

	// a panel's control that the scene wires (a private [SerializeField])
	static T Part<T>(object panel, string name)
	{
		return (T)panel.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(panel);
	}

	static Npc SelectFirstColonist()
	{
		MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.UITopNpcSectionMainPanelScripts[0].ButtonActionNpcName();
		return MainManager.UIManager.UINpcActionPanelScript.NpcCurrent;
	}

	[Fact]
	public void J25_BedRestAndMedicineSettingsSetForAllColonists()
	{
		Npc npc = SelectFirstColonist();
		UINpcActionPanelScript action = MainManager.UIManager.UINpcActionPanelScript;
		action.UISwitchButtonsPanel.SetButtonClickedAtIndex(2);
		action.UICreatureSEOverviewPanelScript.ButtonActionSettingsMenu();
		UICreatureSESettingsPanelScript settings = action.UICreatureSEOverviewPanelScript.UICreatureSESettingsPanelScript;
		Assert.Same(npc, settings.Creature);
		bool medicine2 = npc.NpcStatusController.MedicinLevelAllowed2;

		Part<UISlider>(settings, "uiSliderStayInBedWhenInjuryHealthUnder").Slider.value = 0.7f;
		settings.SliderActionStayInBedWhenInjuryHealthUnder();
		settings.ButtonActionMedicineLevelAllowed2();
		settings.ButtonActionSetThisForAllNpcsMedicine();
		WorldFixture.RunFrames(5);

		Assert.Equal("70%", Part<TMPro.TextMeshProUGUI>(settings, "textStayInBedWhenInjuryHealthUnder").text);
		Assert.All(NpcManager.NpcsMainPlayer, other =>
		{
			Assert.Equal(0.7f, other.NpcStatusController.StayInBedUntilInjuryHealthOver, 3);
			Assert.Equal(!medicine2, other.NpcStatusController.MedicinLevelAllowed2);
		});

		// back as it was, for all
		Part<UISlider>(settings, "uiSliderStayInBedWhenInjuryHealthUnder").Slider.value = 0.5f;
		settings.SliderActionStayInBedWhenInjuryHealthUnder();
		settings.ButtonActionMedicineLevelAllowed2();
		settings.ButtonActionSetThisForAllNpcsMedicine();
		settings.ButtonActionClose();
		WorldFixture.RunFrames(5);
		Assert.Equal(medicine2, NpcManager.NpcsMainPlayer.Last().NpcStatusController.MedicinLevelAllowed2);
	}

	[Fact]
	public void J25_HungryColonistEatsAndMoodRises()
	{
		Npc npc = NpcManager.NpcsMainPlayer[0];
		StatusFoodController food = npc.NpcStatusController.StatusFoodController;
		// a day and a half without a meal
		food.UpdateFromServer(NTTimeManager.NTTimeGame, food.UnderFoodValue + 20f);
		float hungry = food.FinalValue;
		Assert.True(food.IsHungryNpc());
		int mood = npc.NpcStatusController.StatusMoodController.TotalMood;
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try
		{
			WorldFixture.RunFramesUntil(() => food.FinalValue > hungry + 100f, 8000);
		}
		finally
		{
			NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP);
			WorldFixture.RunFrames(5);
		}
		Assert.True(food.FinalValue > hungry + 100f, "food " + hungry + " -> " + food.FinalValue);
		Assert.False(food.IsHungryNpc());
		Assert.True(npc.NpcStatusController.StatusMoodController.TotalMood > mood, "mood " + mood + " -> " + npc.NpcStatusController.StatusMoodController.TotalMood);
	}

	[Fact]
	public void J26_ColonistRenamedAndEmptyNameRefused()
	{
		Npc npc = SelectFirstColonist();
		string first = npc.CreatureControlInfo.FirstName, last = npc.CreatureControlInfo.LastName;
		UINameChangePanelScript names = MainManager.UIManager.UINameChangePanelScript;
		TMPro.TMP_InputField field0 = Part<UIInputField>(names, "inputField0").InputField;
		TMPro.TMP_InputField field1 = Part<UIInputField>(names, "inputField1").InputField;

		MainManager.UIManager.UINpcActionPanelScript.ButtonActionEditName();
		field0.text = "";
		names.InputFieldAction0();
		names.ButtonActionChange();
		Assert.Equal(first, npc.CreatureControlInfo.FirstName);

		MainManager.UIManager.UINpcActionPanelScript.ButtonActionEditName();
		field0.text = "Rowan";
		names.InputFieldAction0();
		field1.text = "Hale";
		names.InputFieldAction1();
		names.ButtonActionChange();
		Assert.Equal("Rowan", npc.CreatureControlInfo.FirstName);
		Assert.Equal("Hale", npc.CreatureControlInfo.LastName);

		MainManager.UIManager.UINpcActionPanelScript.ButtonActionEditName();
		field0.text = first;
		field1.text = last;
		names.ButtonActionChange();
		Assert.Equal(first, npc.CreatureControlInfo.FirstName);
	}

	[Fact]
	public void J26_ShirtPickedInClothChangePanelAndCleared()
	{
		Npc npc = SelectFirstColonist();
		MainManager.UIManager.UINpcActionPanelScript.UISwitchButtonsPanel.SetButtonClickedAtIndex(4);
		MainManager.UIManager.UINpcActionPanelScript.UINpcClothesPanelScript.ButtonActionCustomize();
		UIClothChangeMainPanelScript clothes = MainManager.UIManager.UIClothChangeMainPanelScriptIngame;
		clothes.ButtonActionCloth0();
		object worn = npc.NpcLookController.ClothesLookSlot0.WantItemClothes.WantValue;

		UIClothChangeItemSlotPanelScript shirt = Part<System.Collections.Generic.List<UIClothChangeItemSlotPanelScript>>(clothes.UIClothChangeSelectPanelScript, "uiItemSlots")
			.First(slot => slot.gameObject.activeSelf && Part<ItemClothes>(slot, "itemClothes") != worn);
		shirt.ButtonActionItemSlot();
		Assert.Equal("Shirt", ((ItemClothes)npc.NpcLookController.ClothesLookSlot0.WantItemClothes.WantValue).PSIItem.Title);
		Assert.True(npc.NpcLookController.IsToChange());

		clothes.ButtonActionClear();
		Assert.Same(worn, npc.NpcLookController.ClothesLookSlot0.WantItemClothes.WantValue);
		Assert.False(npc.NpcLookController.IsToChange());
		clothes.ButtonActionClose();
	}

	[Fact]
	public void J28_FieldResearchedLockedFieldRefusedResearchCancelled()
	{
		UITopMainPanelScript top = MainManager.UIManager.UITopMainPanelScript;
		UITopSciencePanelScript science = top.UITopSciencePanelScript;
		UITopScienceFieldDiscriptionPanelScript description = science.UITopScienceFieldDiscriptionPanelScript;
		ScienceFieldProgressInfosTotal total = MainManager.ScienceManager.ScienceFieldProgressInfosTotalsDict[NTSettings.MAIN_OWNER_ID];
		top.ButtonActionSciencePanel();
		try
		{
			UITopScienceFieldSlotPanelScript carpentry = science.UITopScienceFieldSlotPanelScripts.First(s => s.ScienceFieldProgressInfo.ItemSF.ID == 2);
			UITopScienceFieldSlotPanelScript woodwork = science.UITopScienceFieldSlotPanelScripts.First(s => s.ScienceFieldProgressInfo.ItemSF.ID == 3);

			carpentry.OnPointerClick(null);
			Assert.True(description.UISelectButtonResearch.gameObject.activeSelf);
			description.ButtonActionResearch();
			WorldFixture.RunFrames(5);
			Assert.Equal(2, total.CurrentScienceFieldProgressInfo.ItemSF.ID);

			// woodwork needs carpentry researched first: no Research button, the lock mark
			woodwork.OnPointerClick(null);
			Assert.False(woodwork.ScienceFieldProgressInfo.IsEnabled());
			Assert.False(description.UISelectButtonResearch.gameObject.activeSelf);
			Assert.True(description.imageMarkLocked.enabled);

			science.UITopScienceCurrentPanelScript.ButtonActionCancel();
			WorldFixture.RunFrames(5);
			Assert.Null(total.CurrentScienceFieldProgressInfo);
		}
		finally
		{
			if (science.uiShiftHider.IS_ACTIVE) { top.ButtonActionSciencePanel(); }
		}
	}
}
