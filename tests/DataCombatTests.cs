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

	// A goat of a wild herd that the console's `pet trust` takes to the first trust level (as taming does): its owner may set it
	// to defend and send it to a block.
	[Fact]
	public void J34_TrustedAnimalMayDefendAndBeSentToABlock()
	{
		int groups = AIAnimalManager.aiControllersAnimalGroup.Count;
		Animal goat = null;
		try
		{
			Console("aievent 75 0 0");
			WorldFixture.RunFramesUntil(() => AIAnimalManager.aiControllersAnimalGroup.Count > groups, 50);
			goat = (Animal)AIAnimalManager.aiControllersAnimalGroup.Last().Creatures[0];
			int owner = NTSettings.MAIN_OWNER_ID;
			Assert.False(AITameManager.IsTrustTypeValid(goat, AITameManager.TRUST_ACTION_TYPE.DEFEND_MODE, owner));
			Console("pet trust " + goat.NTIdentity.ID + " " + owner + " 100");
			Assert.True(AITameManager.IsTrustTypeValid(goat, AITameManager.TRUST_ACTION_TYPE.DEFEND_MODE, owner));
			TerrainBlock block = TF.GetTerrainBlockByGlobalPosition(WorldFixture.ColonistOnGround + new Vector3(0f, -0.5f, 0f));
			Assert.NotEqual(AITameManager.ANIMAL_COMMAND_INVALID.NULL, AITameManager.CheckAnimalCommandInfo(goat, AITameManager.TRUST_ACTION_TYPE.COMMAND_NORMAL, owner, block).AnimalCommandInvalid);
		}
		finally
		{
			if (goat != null) { WorldFixture.KillHerd(NpcManager.Animals.IndexOf(goat), null); }
			WorldFixture.RunFrames(3);
		}
	}
}
