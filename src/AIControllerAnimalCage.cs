/*
 * Keeps one animal held by an AI player. InitFromAnimal or Load binds it, and UpdateServer
 * rechecks its wants each time the CHECK_WANTS_TIME timer finishes, unless it is asleep.
 * SeachNewJobForServer picks a cage job in DEFAULT, a leave job in FLEE, and otherwise a default
 * job. Any RemoveSomething call marks the controller destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIControllerAnimalCage : AIControllerBase
{
	public enum TYPE
	{
		LOCKED=0,
		FLEE=1,
		DIED=2
	}

	public enum STATE
	{
		DEFAULT = 0,
		FLEE=1,
		DESTROY=2,
	}

	public AIPlayer AIPlayerThis;
	public Animal Animal;

	public TYPE Type;
	public STATE State;

	public const long CHECK_WANTS_TIME = 20000;
	/// <summary>
	/// Starts at CHECK_WANTS_TIME and is restarted from NTTimeGame each time it finishes.
	/// </summary>
	public NTTimerExpire NTTimerCheckWants = new NTTimerExpire(CHECK_WANTS_TIME);

	public override int GetAIPlayerIDThis()
	{
		return AIPlayerThis.OwnerID;
	}

	public void InitFromAnimal(AIPlayer aiPlayerThis, Animal animal)
	{
		AIPlayerThis = aiPlayerThis;
		Animal = animal;

		ReInitCheckWantsTimer();
	}

	public void Load(SaveAIControllerAnimalCage save)
	{
		base.Load(save);
		AIPlayerThis = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerThisID));
		// The animal must still resolve by id, since it is dereferenced at once.
		Animal = NTIdentityManager.GetObjectAs<Animal>(save.AnimalID);
		Animal.AIController = this;
		State = save.State;
		Type = save.Type;
	}

	public SaveAIControllerAnimalCage Save()
	{
		SaveAIControllerAnimalCage save = new SaveAIControllerAnimalCage
		{
			AIPlayerThisID = AIPlayerThis.OwnerID,
			AnimalID = Animal.NTIdentity.ID,
			State = State,
			Type = Type
		};
		Save(save);
		return save;
	}


	public void UpdateServer()
	{
		if (NTTimerCheckWants.IsFinished())
		{
			// The timer restarts before the sleep check, so a sleeping animal waits a full period
			// before the next try.
			ReInitCheckWantsTimer();
				if (Animal.AnimalStatusController.IsSleeping())
				{
					return;
				}
				if (AIAT.AIC_GENERAL_TryUpdateWant(Animal,Creature.TryGetMoveControllerOfCreature(Animal).GetCurrentTerrainBlock(), true))
				{
					return;
				}
		}
	}
	
	
	public override void OnSetAliveCreature(Creature creature, long timeStamp)
	{
		// Ignores the passed creature and always searches for Animal.
		SeachNewJobForServer(Animal);
	}

	void ReInitCheckWantsTimer()
	{
		NTTimerCheckWants.ReInit(NTTimeManager.NTTimeGame, CHECK_WANTS_TIME);
	}


	public void UpdateClient()
	{
	}



	public void SetStateFlee()
	{
		State = STATE.FLEE;
	}

	public void SetStateFree()
	{
		State = STATE.FLEE;
	}



	public void SearchNewJobForServerOutside()
	{
		SeachNewJobForServer(Animal);
	}


	public override void SeachNewJobForServer(object referencedObject)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		Creature cre = (Creature)referencedObject;
		if (!AICF.AICF_IsJobSearchValid(cre))
		{
			return;
		}
		
		if (State == STATE.DEFAULT)
		{
			if (AICF.AICF_CreateCageJobNormal(Animal))
			{
				return;
			}
		}
		else if (State == STATE.FLEE)
		{
			if (AICF.AICF_TryCreateLeaveJobDefaultDirect(cre))
			{
				return;
			}
		}
		// Fallback for DESTROY, or when the state-specific job was not created.
		AICF.AICF_CreateDefaultJobNormal(cre, 5, 15f, new Vector2(-1f, -1f));
	}






	public override bool IsDestoyed()
	{
		return State == STATE.DESTROY;
	}

	public override void RemoveSomething( object removeObject,long timetamp)
	{
		// Any removal, whatever the object, sets DESTROY, so IsDestoyed turns true.
		State = STATE.DESTROY;
	}

	public override void Destroy(long timeStamp){
		base.Destroy(timeStamp);
	}


	public override List<int> GetCreatureInitIDList()
	{
		creatureSpawnIdsDontForgetClearAtBegin.Clear();
		creatureSpawnIdsDontForgetClearAtBegin.Add(Animal.NTIdentity.ID);
		return creatureSpawnIdsDontForgetClearAtBegin;
	}
}
