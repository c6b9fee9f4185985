/*
 * Serializable root of saved AI events: the current event ID value plus one list per event type.
 * Each list starts empty, so a new manager serializes with no events and no null lists, and each
 * event is kept in the list for its concrete type rather than in one shared base-typed list.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

[Serializable]
public class SaveAIEventManager
{
	/// <summary>
	/// Holds a single current ID value; each stored event also carries its own EventID through the
	/// base record.
	/// </summary>
	public int CurrentEventID;
	/// <summary>
	/// Each list field bears the same name as its element type, one list per type.
	/// </summary>
	public List<SaveAIEventLightingStrike> SaveAIEventLightingStrike = new List<SaveAIEventLightingStrike>();
	public List<SaveAIEventColonistRequest> SaveAIEventColonistRequest = new List<SaveAIEventColonistRequest>();
	public List<SaveAIEventColonistBreakDown> SaveAIEventColonistBreakDown = new List<SaveAIEventColonistBreakDown>();
	public List<SaveAIEventNpcPlayerGroup> SaveAIEventNpcPlayerGroup = new List<SaveAIEventNpcPlayerGroup>();
	public List<SaveAIEventAnimalAttack> SaveAIEventAnimalAttack = new List<SaveAIEventAnimalAttack>();
	public List<SaveAIEventAnimalDefend> SaveAIEventAnimalDefend = new List<SaveAIEventAnimalDefend>();
	public List<SaveAIEventAnimalNest> SaveAIEventAnimalNest = new List<SaveAIEventAnimalNest>();
	public List<SaveAIEventEnemyAttackPrepare> SaveAIEventEnemyAttackPrepare = new List<SaveAIEventEnemyAttackPrepare>();
	public List<SaveAIEventEnemyAttack> SaveAIEventEnemyAttack = new List<SaveAIEventEnemyAttack>();
	public List<SaveAIEventGameOver> SaveAIEventGameOver = new List<SaveAIEventGameOver>();
	public List<SaveAIEventDefault> SaveAIEventDefault = new List<SaveAIEventDefault>();
	public List<SaveAIEventInteraction> SaveAIEventInteraction = new List<SaveAIEventInteraction>();
	public List<SaveAIEventRelationShip> SaveAIEventRelationShip = new List<SaveAIEventRelationShip>();
	public List<SaveAIEventPlayerTrade> SaveAIEventPlayerTrade = new List<SaveAIEventPlayerTrade>();
	public List<SaveAIEventQuest> SaveAIEventQuest = new List<SaveAIEventQuest>();
	public List<SaveAIEventEndEvent> SaveAIEventEndEvent = new List<SaveAIEventEndEvent>();
	/// <summary>
	/// SaveAIEventAnimalAttackk is a different element type from SaveAIEventAnimalAttack and is
	/// kept in its own list.
	/// </summary>
	public List<SaveAIEventAnimalAttackk> SaveAIEventAnimalAttackk = new List<SaveAIEventAnimalAttackk>();
	public List<SaveAIEventPrisoner> SaveAIEventPrisoner = new List<SaveAIEventPrisoner>();
	public List<SaveAIEventTameCreature> SaveAIEventTameCreature = new List<SaveAIEventTameCreature>();
	public List<SaveAIEventAnimalGroup> SaveAIEventAnimalGroup = new List<SaveAIEventAnimalGroup>();
	public List<SaveAIEventAnimalCage> SaveAIEventAnimalCage = new List<SaveAIEventAnimalCage>();
	public List<SaveAIEventEnvironment> SaveAIEventEnvironment = new List<SaveAIEventEnvironment>();
	/// <summary>
	/// Pre-event colonist requests are held apart from the SaveAIEventColonistRequest list above.
	/// </summary>
	public List<SaveAIPreEventColonistRequest> SaveAIPreEventColonistRequest = new List<SaveAIPreEventColonistRequest>();
}
