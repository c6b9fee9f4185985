// Data that combat, animals and pets read: the wild animals' attack event (ai/ainests/aiattacks.json's aiattack_default, J30),
// the animals' melee injury (creatures/animals, J30/J34) and the pets' trust actions (attributes/trusts, J34).
using System.Linq;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class DataCombatTests
{
	readonly WorldFixture world;

	public DataCombatTests(WorldFixture world) { this.world = world; }

	static void Console(string command)
	{
		MainCommandManager.TryApplyCommand("uc1234");
		try { MainCommandManager.TryApplyCommand(command); }
		finally { MainCommandManager.TryApplyCommand("lc"); }
	}

	static int Injuries() => NpcManager.NpcsMainPlayer.Sum(n => n.NpcStatusController.SEs.Values.OfType<SEInjury>().Count());

	// The console's animal attack (aievent 56) on a colony with a building: the wild animals' attack comes with its goats, and
	// their hits wound the colonists.
	[Fact]
	public void J30_AnimalAttackEventBringsGoatsWhoseHitsWoundColonists()
	{
		WorldFixture.PlaceAndBuild<BuildComponentBed>(4000, () => MainManager.BuildingManager.BuildComponentsBed.Count);
		int animals = NpcManager.Animals.Count;
		int attacks = AIAnimalManager.aiControllersAnimalAttack.Count;
		int injuries = Injuries();
		try
		{
			Console("aievent 56 " + NTSettings.MAIN_OWNER_ID + " 30");
			Assert.Equal(attacks + 1, AIAnimalManager.aiControllersAnimalAttack.Count);
			AIControllerAnimalAttack attack = AIAnimalManager.aiControllersAnimalAttack.Last();
			Assert.NotEmpty(attack.Creatures);
			Assert.All(attack.Creatures, c => Assert.Equal(55, c.ItemCreature.PSIItem.ID));
			Assert.Contains(AIEventManager.AIEvents, e => e.ItemAIEvent.ID == AIEventManager.EVENTID_ANIMALATTACK);
			NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
			WorldFixture.WorkUntil(() => Injuries() > injuries, 6000);
			Assert.True(Injuries() > injuries, "no colonist wounded: " + string.Join(", ", attack.Creatures.Select(c => c.transform.position + "")));
		}
		finally
		{
			NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP);
			WorldFixture.KillHerd(animals, null);
			WorldFixture.RunFrames(3);
		}
	}

	// The start pet (the new game's pet slot), at its start trust: its owner sets it to defend from the pets panel's combat mode
	// button (the trust level's defend_mode action) and may send it to a block (command_normal).
	[Fact]
	public void J34_StartPetDefendsFromThePetsPanelAndMayBeSentToABlock()
	{
		// the start pet (a pet lured since may not trust the colony enough to defend), up and about
		UITopPetSectionMainPanelScript row = MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.UITopPetSectionMainPanelScripts.First(r => r.Animal != null && !r.Animal.IsInteractionBlocked()
			&& AITameManager.GetNpcTrustActionByTrustActionType(r.Animal, AITameManager.TRUST_ACTION_TYPE.DEFEND_MODE, r.Animal.NTIdentity.OwnerID) != null);
		Animal pet = row.Animal;
		bool defending = pet.CreatureCombatController.IsInCombatState;
		try
		{
			row.ButtonActionCombatMode();
			WorldFixture.RunFramesUntil(() => pet.CreatureCombatController.IsInCombatState != defending, 20);
			Assert.NotEqual(defending, pet.CreatureCombatController.IsInCombatState);
			TerrainBlock block = TF.GetTerrainBlockByGlobalPosition(WorldFixture.ColonistOnGround + new Vector3(0f, -0.5f, 0f));
			Assert.NotEqual(AITameManager.ANIMAL_COMMAND_INVALID.NULL, AITameManager.CheckAnimalCommandInfo(pet, AITameManager.TRUST_ACTION_TYPE.COMMAND_NORMAL, pet.NTIdentity.OwnerID, block).AnimalCommandInvalid);
		}
		finally
		{
			if (pet.CreatureCombatController.IsInCombatState != defending) { row.ButtonActionCombatMode(); }
			WorldFixture.RunFrames(5);
		}
	}
}
