// J35: a built bed set to prison on its panel's type drop-down; a raider from the console downed (immo): a colonist's
// job list on it offers the imprison order, the colonist carries him to the prison bed; the bed's slot opens the
// prisoner's panel (meal and medicine levels, feeding times), and the job list on the prisoner offers the interactions.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class PrisonAndEndTests
{
	readonly WorldFixture world;

	public PrisonAndEndTests(WorldFixture world) { this.world = world; }

	static UIBuildComponentPanelScript Panel => MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript;

	static T Part<T>(object panel, string field) => (T)panel.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(panel);

	[Fact]
	public void J35_DownedRaiderImprisonedThenPrisonerPanelSetsCareAndOffersInteractions()
	{
		BuildComponentBed bed = WorldFixture.PlaceAndBuild<BuildComponentBed>(4000, () => MainManager.BuildingManager.BuildComponentsBed.Count);
		// the bed's panel: its type drop-down's prison entry
		MainManager.ModeChangeManager.SetModeBuildComponent(bed);
		UIDropDownMenu types = Part<UIDropDownMenu>(Panel.UIBedPanelScript, "uiDropDownMenuType");
		types.ButtonActionItem(Part<List<UIDropDownMenuItem>>(types, "uiDropDownItems")[bed.GetIndexOfBedType(BuildComponentBed.BED_TYPE.PRISON)]);
		WorldFixture.RunFramesUntil(() => bed.Type == BuildComponentBed.BED_TYPE.PRISON, 20);
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(BuildComponentBed.BED_TYPE.PRISON, bed.Type);

		// a colonist up and about to carry him; a raider from the console, downed
		Npc colonist = WorldFixture.ColonistUp();
		MainCommandManager.TryApplyCommand("uc1234");
		int raids = AINpcManager.aiControllersAttack.Count;
		MainCommandManager.TryApplyCommand("aievent enemyattack 0");
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		Npc raider = null;
		UINpcActionJobSelectPanelScript jobPanel = MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript;
		var slots = Part<List<UINpcActionJobSelectSlotPanelScript>>(jobPanel, "uiNpcActionJobSelectSlotPanelScripts");
		try
		{
			WorldFixture.RunFramesUntil(() => AINpcManager.aiControllersAttack.Count > raids && AINpcManager.aiControllersAttack.Last().Npcs.Count > 0, 3000);
			raider = AINpcManager.aiControllersAttack.Last().Npcs[0];
			StatusManager.ImmobilizeTest(raider);
			WorldFixture.RunFrames(10);
			// a colonist's job list on the downed raider: imprison, clicked; he carries the raider to the prison bed
			jobPanel.ReInit(colonist);
			MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc(colonist, null, raider.NpcStatusController, null, null, null);
			UINpcActionJobSelectSlotPanelScript imprison = slots.Find(s => s.gameObject.activeSelf && s.JobSelectInfo.JobInfo.NpcJobIconType == NpcJobManager.NPCJOB_ICONTYPE.IMPRISON);
			Assert.NotNull(imprison);
			imprison.OnPointerClick(null);
			WorldFixture.WorkUntil(() => bed.BedSlots[0].ReferencedNpc == raider && raider.NpcPrisonerController.IsNpcImprisoned(), 4000);
		}
		finally
		{
			MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00();
			MainManager.NpcJobManager.NpcJobsSelectInfo.Clear(true);
		}
		try
		{
			Assert.True(raider == bed.BedSlots[0].ReferencedNpc, "not in the prison bed; " + WorldFixture.Colonists);
			Assert.True(raider.NpcPrisonerController.IsNpcImprisoned());
			// the bed's slot opens the prisoner's panel: meal level, medicine level, a feeding time
			NpcPrisonerController prisoner = raider.NpcPrisonerController;
			bool meal1 = prisoner.MealLevelAllowed1, medicine2 = prisoner.MedicinLevelAllowed2, time1 = prisoner.FoodTimeSlot1.IsEnabled;
			string time0 = prisoner.FoodTimeSlot0.CreateTimeString();
			MainManager.ModeChangeManager.SetModeBuildComponent(bed);
			Panel.UIBedPanelScript.ButtonActionSelect(0);
			UIPrisonerInfoPanelScript info = MainManager.UIManager.UIPrisonerInfoPanelScript;
			Assert.Same(raider, info.Npc);
			info.ButtonActionMealLevelAllowed1();
			info.ButtonActionMedicineLevelAllowed2();
			info.ButtonActionFoodTime1Enabled();
			info.ButtonActionFoodTime0Hours(1);
			WorldFixture.RunFrames(5);
			info.ButtonActionClose();
			MainManager.ModeChangeManager.SetModeNull();
			Assert.Equal(!meal1, prisoner.MealLevelAllowed1);
			Assert.Equal(!medicine2, prisoner.MedicinLevelAllowed2);
			Assert.Equal(!time1, prisoner.FoodTimeSlot1.IsEnabled);
			Assert.NotEqual(time0, prisoner.FoodTimeSlot0.CreateTimeString());
			// the job list on the prisoner: while he is still down (immobilized) no interaction is offered; once he is
			// up again (the console's alive, game time stopped so the run-away check cannot come): let free, recruit
			jobPanel.ReInit(colonist);
			MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc(colonist, null, raider.NpcStatusController, null, null, null);
			if (!raider.NpcStatusController.IsAlive())
			{
				Assert.DoesNotContain(slots, s => s.gameObject.activeSelf && s.JobSelectInfo.JobInfo.NpcJobIconType == NpcJobManager.NPCJOB_ICONTYPE.INTERACT_PRISONER_LETFREE);
				MainCommandManager.TryApplyCommand("uc1234");
				MainCommandManager.TryApplyCommand("alive " + raider.NTIdentity.ID);
				MainCommandManager.TryApplyCommand("lc");
				WorldFixture.RunFramesUntil(() => raider.NpcStatusController.IsAlive(), 20);
			}
			Assert.True(raider.NpcPrisonerController.IsNpcImprisoned());
			jobPanel.ReInit(colonist);
			MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc(colonist, null, raider.NpcStatusController, null, null, null);
			Assert.Contains(slots, s => s.gameObject.activeSelf && s.JobSelectInfo.JobInfo.NpcJobIconType == NpcJobManager.NPCJOB_ICONTYPE.INTERACT_PRISONER_LETFREE);
			Assert.Contains(slots, s => s.gameObject.activeSelf && s.JobSelectInfo.JobInfo.NpcJobIconType == NpcJobManager.NPCJOB_ICONTYPE.INTERACT_PRISONER_JOIN);
			// a fight among inmates tried for him: his bed in the open lies in no room, so none starts
			Assert.Null(AIPrisonManager.TryAddAIEventPrisonFightInmates(raider, raider));
		}
		finally
		{
			MainManager.NpcJobManager.NpcJobsSelectInfo.Clear(true);
			MainManager.ModeChangeManager.SetModeNull();
			// the prisoner (in a bed in the open, so he would run off once game time runs) and the raid are removed
			MainCommandManager.TryApplyCommand("uc1234");
			if (raider != null) { MainCommandManager.TryApplyCommand("kill " + raider.NTIdentity.ID); }
			MainCommandManager.TryApplyCommand("aievent remove enemyattack");
			MainCommandManager.TryApplyCommand("lc");
		}
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}

	// the prisoner's meal times and meal slots as his panel sets them, through the save's JSON and loaded back
	[Fact]
	public void J35_PrisonerMealTimesAndSlotsAreSavedAndLoaded()
	{
		GameObject holder = new GameObject("prisoner");
		try
		{
			NpcPrisonerController prisoner = holder.AddComponent<NpcPrisonerController>();
			prisoner.Init(null);
			prisoner.FoodTimeSlot0.SetFoodTimeIndex(11);
			prisoner.FoodTimeSlot1.IsEnabled = false;
			string json = JsonUtility.ToJson(prisoner.Save());
			NpcPrisonerController loaded = holder.AddComponent<NpcPrisonerController>();
			loaded.Init(null);
			loaded.Load(JsonUtility.FromJson<SaveNpcPrisonerController>(json));
			Assert.Equal(11, loaded.FoodTimeSlot0.GetFoodTimeIndex());
			Assert.False(loaded.FoodTimeSlot1.IsEnabled);
		}
		finally
		{
			Object.DestroyImmediate(holder);
		}
	}
}
