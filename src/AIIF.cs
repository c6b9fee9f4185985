/*
 * Static helpers for the aftermath of a creature's death: deciding who owns the weapon it dropped,
 * and rolling which resource item a defending animal leaves behind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AIIF
{
	/// <summary>
	/// A prisoner NPC's weapon goes to its prison owner. Otherwise it goes to the owner if human,
	/// else to the last hitter if human, else -1. Example: AI owner, last hit by human player 3,
	/// gives 3. ownerID must resolve to a player.
	/// </summary>
	public static int CalculateWeaponOwnerAfterNpcDrops(int ownerID, int ownerIDLastHit, Creature deadCreature)
	{
		if (deadCreature is Npc && (deadCreature as Npc).AIController is AIControllerNpcPrisoner)
		{
			return ((deadCreature as Npc).AIController as AIControllerNpcPrisoner).AIPlayerPrisonerOwner.OwnerID;
		}
		AIPlayer aiplayer = AIPlayerManager.GetAIPlayer(ownerID);
		AIPlayer lastHitPlayer = AIPlayerManager.GetAIPlayer(ownerIDLastHit);
		if (aiplayer.IsPlayer)
		{
			return aiplayer.OwnerID;
		}
		if (lastHitPlayer != null && lastHitPlayer.IsPlayer)
		{
			return lastHitPlayer.OwnerID;
		}
		return -1;
	}

	/// <summary>
	/// Only AIControllerAnimalDefend creatures drop items. For each spawn slot matching the
	/// creature's item, a weighted roll on the shared TChance picks one kill item. ItemID -1 means
	/// no drop, and ItemCount needs at least a min and a max. Any failed check returns at once,
	/// skipping later matching slots.
	/// </summary>
	public static void TryCreateItemsAfterDie(Creature creature, List<ItemUnitResource> itemUnitsSpawn)
	{
		if (!(creature.AIController is AIControllerAnimalDefend))
		{
			return;
		}
		AIControllerAnimalDefend aicontrollerAnimalDefend = creature.AIController as AIControllerAnimalDefend;
		foreach (AIAnimalDefendSpawnSlot aiaanimalDefendSpawnSlot in aicontrollerAnimalDefend.GetAIInfo().AIAnimalDefendSpawnSlots)
		{
			if (aiaanimalDefendSpawnSlot.ItemCreatureID == creature.ItemCreature.PSIItem.ID)
			{
				TChance.Clear();
				foreach (AIAnimalKillItemInfo aiaanimalKillItemInfo in aiaanimalDefendSpawnSlot.AIAnimalKillItemInfos)
				{
					TChance.AddTProbability(aiaanimalKillItemInfo, aiaanimalKillItemInfo.Probability);
				}
				TChance.Calculate();
				AIAnimalKillItemInfo rolledItemInfo = TChance.GetWithProbability() as AIAnimalKillItemInfo;
				if (rolledItemInfo == null || rolledItemInfo.ItemID == -1)
				{
					return;
				}
				ItemResource itemByID = ItemDataBase.GetItemByID<ItemResource>(rolledItemInfo.ItemID);
				if (itemByID == null)
				{
					return;
				}
				if (rolledItemInfo.ItemCount.Count < 2)
				{
					return;
				}
				ItemUnitResource itemUnitResource = ItemUnitResource.NewItemUnitResource(itemByID, TRandom.Range(rolledItemInfo.ItemCount[0], rolledItemInfo.ItemCount[1]), null, default(ItemUnitResource.StatusX));
				if (itemUnitResource.IsNullOrZero())
				{
					return;
				}
				itemUnitsSpawn.Add(itemUnitResource);
			}
		}
	}
}
