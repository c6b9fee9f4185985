/*
 * Runs a staged fight between two groups of NPCs, NpcsA and NpcsB. Init or Load fills the groups.
 * On the server, OnStartFromEvent sends every B member after the first A member with a melee or
 * ranged hunt job and makes that A member try to flee. CaluclateEventUpdateInfo then decides
 * whether the event is over. Save and Load store the groups as identity IDs, and ContainesAIPlayer
 * tells callers whether any member belongs to a given owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIControllerNpcPlayerGroup : AIControllerBase
{
	public enum TYPE : int
	{
		ATTACK_EACHOTHER_MELEE,
		ATTACK_EACHOTHER_RANGE
	}

	public TYPE Type;
	public bool IsEventOverGeneral;
	public List<Npc> NpcsA = new List<Npc>();
	public List<Npc> NpcsB = new List<Npc>();

	public AIControllerNpcPlayerGroup()
	{
	}

	/// <summary>
	/// The key is upper-cased first, so "attack_eachother_range" gives ATTACK_EACHOTHER_RANGE. Any
	/// key that fails to parse, null included, falls back to ATTACK_EACHOTHER_MELEE.
	/// </summary>
	public static TYPE GetTypeOfKey(string key)
	{
		try
		{
			return (TYPE)Enum.Parse(typeof(TYPE), key.ToUpperInvariant());
		}
		catch
		{
			return TYPE.ATTACK_EACHOTHER_MELEE;
		}
	}

	public void Init(List<Npc> npcsA, List<Npc> npcsB, TYPE type)
	{
		// The lists are copied, so later changes to the caller's lists do not alter the groups.
		this.NpcsA = new List<Npc>(npcsA);
		this.NpcsB = new List<Npc>(npcsB);
		this.Type = type;
	}

	public void Load(SaveAIControllerNpcPlayerGroup save)
	{
		base.Load(save);
		this.Type = save.Type;
		this.IsEventOverGeneral = save.IsEventOverGeneral;
		// IDs that no longer resolve to an Npc are dropped, so a loaded group can be smaller than
		// the saved one. Resolved NPCs are appended to whatever the lists already hold.
		foreach (int id in save.NpcsA)
		{
			Npc npcA = NTIdentityManager.GetObjectAs<Npc>(id);
			if (npcA != null)
			{
				this.NpcsA.Add(npcA);
			}
		}
		foreach (int id in save.NpcsB)
		{
			Npc npcB = NTIdentityManager.GetObjectAs<Npc>(id);
			if (npcB != null)
			{
				this.NpcsB.Add(npcB);
			}
		}
	}

	public SaveAIControllerNpcPlayerGroup Save()
	{
		SaveAIControllerNpcPlayerGroup saveAIControllerNpcPlayerGroup = new SaveAIControllerNpcPlayerGroup();
		saveAIControllerNpcPlayerGroup.Type = this.Type;
		saveAIControllerNpcPlayerGroup.IsEventOverGeneral = this.IsEventOverGeneral;
		foreach (Npc npc in this.NpcsA)
		{
			if (npc != null)
			{
				saveAIControllerNpcPlayerGroup.NpcsA.Add(npc.NTIdentity.ID);
			}
		}
		foreach (Npc npc in this.NpcsB)
		{
			if (npc != null)
			{
				saveAIControllerNpcPlayerGroup.NpcsB.Add(npc.NTIdentity.ID);
			}
		}
		this.Save(saveAIControllerNpcPlayerGroup);
		return saveAIControllerNpcPlayerGroup;
	}

	public void UpdateServer()
	{
	}

	/// <summary>
	/// The event is over when any member slot is null, or when no member of either group is in the
	/// direct hunting state. It is also over when every A member is still fit while every B member
	/// is destroyed, dead or immobilized. Example: one healthy A NPC against a dead and an
	/// immobilized B NPC keeps sideAWins true, so the event ends. With both lists empty, both flags
	/// stay true and the event also ends.
	/// </summary>
	public void CaluclateEventUpdateInfo()
	{
		this.IsEventOverGeneral = false;
		if (this.Type == TYPE.ATTACK_EACHOTHER_MELEE || this.Type == TYPE.ATTACK_EACHOTHER_RANGE)
		{
			bool sideAWins = true;
			bool noneHunting = true;
			foreach (Npc npcA in this.NpcsA)
			{
				if (npcA == null)
				{
					this.IsEventOverGeneral = true;
				}
				if (npcA != null && (npcA.NpcStatusController.IsDestroyed || npcA.NpcStatusController.IsDead() || npcA.NpcStatusController.IsImmobilized()))
				{
					sideAWins = false;
				}
				if (npcA != null && npcA.CreatureCombatController.IsInHuntingDirectState)
				{
					noneHunting = false;
				}
			}
			foreach (Npc npcB in this.NpcsB)
			{
				if (npcB == null)
				{
					this.IsEventOverGeneral = true;
				}
				if (npcB != null && !npcB.NpcStatusController.IsDestroyed && !npcB.NpcStatusController.IsDead() && !npcB.NpcStatusController.IsImmobilized())
				{
					sideAWins = false;
				}
				if (npcB != null && npcB.CreatureCombatController.IsInHuntingDirectState)
				{
					noneHunting = false;
				}
			}
			if (sideAWins || noneHunting)
			{
				this.IsEventOverGeneral = true;
			}
		}
	}

	public void OnStartFromEvent(AIEvent aiEvent)
	{
		if (this.Type == TYPE.ATTACK_EACHOTHER_MELEE)
		{
			if (!NTSettings.IsServer())
			{
				return;
			}
			// Every B member targets the first A member. The count check keeps an empty A list
			// from being indexed.
			foreach (Npc creatureAttack in this.NpcsB)
			{
				if (this.NpcsA.Count != 0)
				{
					AIControllerNpcPlayerGroup.TryAttackColonistMelee(creatureAttack, this.NpcsA[0]);
				}
			}
			if (this.NpcsA.Count != 0 && this.NpcsB.Count != 0)
			{
				// The first A member tries to flee from the first B member only after all attack
				// jobs have been sent.
				AIAT.AGTryFlee(this.NpcsA[0], Creature.TryGetStatusControllerOfCreature(this.NpcsB[0]));
			}
		}
		if (this.Type == TYPE.ATTACK_EACHOTHER_RANGE)
		{
			if (!NTSettings.IsServer())
			{
				return;
			}
			foreach (Npc creatureAttack in this.NpcsB)
			{
				if (this.NpcsA.Count != 0)
				{
					AIControllerNpcPlayerGroup.TryAttackColonistRange(creatureAttack, this.NpcsA[0]);
				}
			}
			if (this.NpcsA.Count != 0 && this.NpcsB.Count != 0)
			{
				AIAT.AGTryFlee(this.NpcsA[0], Creature.TryGetStatusControllerOfCreature(this.NpcsB[0]));
			}
		}
	}

	/// <summary>
	/// This only checks whether the server may search for this NPC; no job is chosen here.
	/// </summary>
	public override void SeachNewJobForServer(object referencedObject)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		Creature npc = (Creature)referencedObject;
		if (!AICF.AICF_IsJobSearchValid(npc))
		{
			return;
		}
	}

	private void CreateBreakDownJobDefault(Npc npc)
	{
		// The go-to-terrain-block job is sent only when the selection is valid.
		JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(npc, 1, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING, 4, null);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
		}
	}

	/// <summary>
	/// Returns false without acting when the target may not be attacked. Otherwise it sends a melee
	/// hunt job, or, if none can be built, the attacker tries to flee from the target. It returns
	/// true when either a job or a flee was started.
	/// </summary>
	public static bool TryAttackColonistMelee(Npc creatureAttack, Creature creatureTarget)
	{
		if (!AIF.IsCreateCombatAttackFromBreakDownAllowed(creatureTarget))
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoHuntInstant(creatureAttack, Creature.TryGetStatusControllerOfCreature(creatureTarget));
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobSelectInfo.NTS, false);
			return true;
		}
		if (AIAT.AGTryFlee(creatureAttack, Creature.TryGetStatusControllerOfCreature(creatureTarget)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Works like the melee version, but tries a ranged hunt job first: ranged, then melee, then
	/// flee.
	/// </summary>
	public static bool TryAttackColonistRange(Npc creatureAttack, Creature creatureTarget)
	{
		if (!AIF.IsCreateCombatAttackFromBreakDownAllowed(creatureTarget))
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfoHuntInstant(creatureAttack, Creature.TryGetStatusControllerOfCreature(creatureTarget));
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatRangeInit((NTS_NpcJobCombatRangeInit)jobSelectInfo.NTS);
			return true;
		}
		jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoHuntInstant(creatureAttack, Creature.TryGetStatusControllerOfCreature(creatureTarget));
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobSelectInfo.NTS, false);
			return true;
		}
		if (AIAT.AGTryFlee(creatureAttack, Creature.TryGetStatusControllerOfCreature(creatureTarget)))
		{
			return true;
		}
		return false;
	}

	public override void RemoveSomething(object removeObject, long timeStamp)
	{
	}

	public override bool IsDestoyed()
	{
		return false;
	}

	/// <summary>
	/// Checks the owner ID of every non-null member in both groups.
	/// </summary>
	public bool ContainesAIPlayer(int aiPlayerID)
	{
		foreach (Npc npc in this.NpcsA)
		{
			if (npc != null && npc.NTIdentity.OwnerID == aiPlayerID)
			{
				return true;
			}
		}
		foreach (Npc npc in this.NpcsB)
		{
			if (npc != null && npc.NTIdentity.OwnerID == aiPlayerID)
			{
				return true;
			}
		}
		return false;
	}
}
