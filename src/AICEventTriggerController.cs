/*
 * Decides when an AI group reacts to the damage it takes or to elapsed time, and which reaction it
 * picks. Init copies trigger options and their weighted actions from an AINpcGroupStatusInfo. The
 * owner then records damage and kills through AddDamageDealerInfo and AddKillInfo and calls
 * UpdateServer each tick; that call fires each option at most once and returns the chosen actions.
 * A separate turn-to timer runs alongside, and Save and Load carry all of this state across
 * sessions, remapping player IDs on load.
 */
using System.Collections.Generic;
using UnityEngine;

public class AICEventTriggerController
{
	/// <summary>
	/// Pooled health and damage totals read by IsTriggered and GetMaxHealth01; MaxHealth grows
	/// through AddMaxHealth.
	/// </summary>
	public float MaxHealth = 0;
	public float DealedDamage = 0;
	public float DeadDamage = 0;

	public List<AICEventTriggerOption> AICEventTriggerOptions = new List<AICEventTriggerOption>();
	/// <summary>
	/// Damage per AI player ID, created on first hit by AddDamageDealerInfo and read for the health
	/// factors.
	/// </summary>
	public Dictionary<int, DamageByAIPlayer> DamageDealerInfos = new Dictionary<int, DamageByAIPlayer>();
	public List<int> KillInfos = new List<int>();

	public AICEventTriggerTurnTo aiCEventTriggerTurnTo = new AICEventTriggerTurnTo();

	/// <summary>
	/// Buffer returned by UpdateServer and cleared at the start of each call, so a caller that
	/// keeps the list past the next call sees it change.
	/// </summary>
	private List<AICEventTriggerInfo> aiCEventTriggerInfos = new List<AICEventTriggerInfo>();

	public enum TRIGGER_ACTION
	{
		LEAVE,
		ATTACK,
		LEAVE_WITH_REVENGE,
		LEAVE_TRADER_REVENGE,
		TURN_TO_EVENT,
		SPAWN_EVENT_CAPTIVE,
		LEAVE_ATTACKED,
	}

	public enum TRIGGER_TYPE
	{
		HEALTH, //DEFAULT
		TIME,
	}

	public enum TURN_TO_ACTION
	{
		NULL,
		TO_NPC_ATTACK
	}

	public class DamageByAIPlayer
	{
		public int AIPlayerID;
		public float DamageDealed;
	}

	public struct AICInfoStruct
	{
		/// <summary>
		/// Default value with no prisoner and no referenced object, and -2 as the prisoner owner
		/// ID.
		/// </summary>
		public static AICInfoStruct Null()
		{
			return new AICInfoStruct()
			{
				IsImprisonedMember = false,
				ReferencedObject = null,
				AIPlayerIDPrisonerOwner = -2
			};
		}

		public bool IsImprisonedMember;
		public object ReferencedObject;
		public int AIPlayerIDPrisonerOwner;
	}

	public class AICEventTriggerTurnTo
	{
		public bool IsActive = false;
		public TURN_TO_ACTION TurnToAction = TURN_TO_ACTION.TO_NPC_ATTACK;
		public NTTimerCoolDown NTTimerTurnTo = new NTTimerCoolDown(120000);

		public int AIEventItemID = -1;

		public void Init(AINpcGroupStatusInfo a)
		{
			IsActive = a.IsTurnToEventActive;
			TurnToAction = a.TurnToAction;
			// TurnToTime is in seconds and the timer takes milliseconds, so 120 becomes 120000.
			NTTimerTurnTo.ReInit((long) (a.TurnToTime * 1000));
			AIEventItemID = a.TurnToAIEventItemID;
		}

		public void Update()
		{
			// Inactive or NULL-action turn-to timers do not advance, and IsTriggered reports false
			// for them.
			if (!IsActive || TurnToAction == TURN_TO_ACTION.NULL)
				return;
			NTTimerTurnTo.Update();
		}

		public bool IsTriggered()
		{
			if (!IsActive || TurnToAction == TURN_TO_ACTION.NULL)
				return false;
			return NTTimerTurnTo.Check();
		}

		public void Load(SaveAICEventTriggerTurnTo save)
		{
			this.TurnToAction = save.TurnToAction;
			this.IsActive = save.IsActive;
			this.NTTimerTurnTo.Load(save.NTTimerTurnTo);
			this.AIEventItemID = save.AIEventItemID;
		}

		public SaveAICEventTriggerTurnTo Save()
		{
			var data = new SaveAICEventTriggerTurnTo()
			{
				TurnToAction = TurnToAction,
				IsActive = IsActive,
				NTTimerTurnTo = NTTimerTurnTo.Save(),
				AIEventItemID = AIEventItemID
			};
			return data;
		}
	}

	public class AICEventTriggerOption
	{
		public TRIGGER_TYPE TriggerType;
		public bool IsTriggeredByImprisonedMemeber = false;
		public float TriggerWhenUnder = 0;
		public bool IsTriggerOnAIPlayerKill = false;

		public float ProbabilityTrigger = 1f;

		public NTTimerCoolDown NTTimerTrigger = new NTTimerCoolDown(10000);

		public List<AICEventTriggerInfo> AICEventTriggerInfos = new List<AICEventTriggerInfo>();

		public void Load(SaveAICEventTriggerOption save)
		{
			TriggerType = save.TriggerType;
			IsTriggeredByImprisonedMemeber = save.IsTriggeredByImprisonedMemeber;
			TriggerWhenUnder = save.TriggerWhenUnder;
			ProbabilityTrigger = save.ProbabilityTrigger;
			NTTimerTrigger.Load(save.NTTimerTrigger);
			IsTriggerOnAIPlayerKill = save.IsTriggerOnAIPlayerKill;
			foreach (SaveAICEventTriggerInfo s in save.AICEventTriggerInfos)
			{
				var a = new AICEventTriggerInfo();
				a.Load(s);
				AICEventTriggerInfos.Add(a);
			}
		}

		public SaveAICEventTriggerOption Save()
		{
			var data = new SaveAICEventTriggerOption()
			{
				TriggerType = TriggerType,
				IsTriggeredByImprisonedMemeber = IsTriggeredByImprisonedMemeber,
				TriggerWhenUnder = TriggerWhenUnder,
				ProbabilityTrigger = ProbabilityTrigger,
				IsTriggerOnAIPlayerKill = IsTriggerOnAIPlayerKill,
				NTTimerTrigger = NTTimerTrigger.Save()
			};
			foreach (AICEventTriggerInfo a in AICEventTriggerInfos)
			{
				data.AICEventTriggerInfos.Add(a.Save());
			}
			return data;
		}
	}

	public class AICEventTriggerInfo
	{
		public TRIGGER_ACTION TriggerAction;
		public float Probability = 0;
		public float TimeAction = 0;
		public float ValueAction = 0;
		public int IDAction = 0;

		public void Load(SaveAICEventTriggerInfo save)
		{
			TriggerAction = save.TriggerAction;
			Probability = save.Probability;
			TimeAction = save.TimeAction;
			ValueAction = save.ValueAction;
			IDAction = save.IDAction;
		}

		public SaveAICEventTriggerInfo Save()
		{
			var data = new SaveAICEventTriggerInfo()
			{
				TriggerAction = TriggerAction,
				Probability = Probability,
				TimeAction = TimeAction,
				ValueAction = ValueAction,
				IDAction = IDAction
			};
			return data;
		}
	}

	public static TRIGGER_ACTION GetTriggerActionOfKey(string key)
	{
		try
		{
			// Upper-casing makes the match case-insensitive, so "attack" gives ATTACK. An unknown
			// key, or a null one whose ToUpperInvariant throws, falls back to LEAVE.
			return (TRIGGER_ACTION) System.Enum.Parse(typeof(TRIGGER_ACTION), key.ToUpperInvariant());
		}
		catch
		{
			return TRIGGER_ACTION.LEAVE;
		}
	}

	public static TURN_TO_ACTION GetTurnToActionOfKey(string key)
	{
		try
		{
			// Same parsing as GetTriggerActionOfKey, falling back to NULL.
			return (TURN_TO_ACTION) System.Enum.Parse(typeof(TURN_TO_ACTION), key.ToUpperInvariant());
		}
		catch
		{
			return TURN_TO_ACTION.NULL;
		}
	}

	public static TRIGGER_TYPE GetTriggerTypeOfKey(string key)
	{
		try
		{
			// Same parsing as GetTriggerActionOfKey, falling back to HEALTH, the default type.
			return (TRIGGER_TYPE) System.Enum.Parse(typeof(TRIGGER_TYPE), key.ToUpperInvariant());
		}
		catch
		{
			return TRIGGER_TYPE.HEALTH;
		}
	}

	/// <summary>
	/// Appends rather than replaces, so calling it twice doubles the options. Each group option
	/// becomes one AICEventTriggerOption with its trigger time converted from seconds to
	/// milliseconds and its action entries parsed from their string keys.
	/// </summary>
	public void Init(AINpcGroupStatusInfo a)
	{
		aiCEventTriggerTurnTo.Init(a);

		foreach (AINpcGroupStatusInfo.AINpcGroupStatusTriggerOption b in a.AINpcGroupStatusTriggerOptions)
		{
			var c = new AICEventTriggerOption()
			{
				TriggerWhenUnder = b.TriggerWhenUnder,
				IsTriggeredByImprisonedMemeber = b.IsTriggeredByImprisonedMemeber,
				TriggerType = GetTriggerTypeOfKey(b.TriggerType),
				NTTimerTrigger = new NTTimerCoolDown((long) (b.TimeTrigger * 1000)),
				IsTriggerOnAIPlayerKill = b.IsTriggerOnAIPlayerKill,
				ProbabilityTrigger = b.ProbabilityTrigger,
			};

			foreach (AINpcGroupStatusInfo.AINpcGroupStatusTriggerInfo bTrigger in b.AINpcGroupStatusTriggerInfos)
			{
				var triggerInfo = new AICEventTriggerInfo()
				{
					Probability = bTrigger.Probability,
					TriggerAction = GetTriggerActionOfKey(bTrigger.Action),
					TimeAction = bTrigger.TimeAction,
					ValueAction = bTrigger.ValueAction,
					IDAction = bTrigger.IDAction,
				};
				c.AICEventTriggerInfos.Add(triggerInfo);
			}

			AICEventTriggerOptions.Add(c);
		}
	}

	public List<AICEventTriggerInfo> UpdateServer(AICInfoStruct aics)
	{
		aiCEventTriggerInfos.Clear();

		aiCEventTriggerTurnTo.Update();

		// Options that fire are removed with RemoveAt(i--), so the next option slides into index i
		// and is still checked. With options A, B and C and A firing at i 0, i drops to -1, the
		// loop raises it to 0, and B is checked next.
		for (int i = 0; i < AICEventTriggerOptions.Count; i++)
		{
			AICEventTriggerOption a = AICEventTriggerOptions[i];
			bool isTriggeredByPrisonerMember = a.IsTriggeredByImprisonedMemeber && aics.IsImprisonedMember;

			if (a.TriggerType == TRIGGER_TYPE.HEALTH)
			{
				float healthFactor = GetHealthFactor01ByAIHumanPlayers();
				bool isTriggerOnKillPlayer = a.IsTriggerOnAIPlayerKill && IsKillbyAIHumanPlayer();
				// Fires on any of three causes. With MaxHealth 200 and 150 damage from player
				// owners, the factor is 0.25, which is under a TriggerWhenUnder of 0.3.
				if (isTriggeredByPrisonerMember || healthFactor < a.TriggerWhenUnder || isTriggerOnKillPlayer)
				{
					// Returns null when the option has no action entries, so the returned list can
					// hold null entries.
					AICEventTriggerInfo aicEventTriggerInfo = ExecuteTriggerTypeHealth(a);
					aiCEventTriggerInfos.Add(aicEventTriggerInfo);
					AICEventTriggerOptions.RemoveAt(i--);
				}
			}
			else if (a.TriggerType == TRIGGER_TYPE.TIME)
			{
				// TIME options only advance their own timer and fire once it reports done,
				// regardless of health.
				a.NTTimerTrigger.Update();
				if (a.NTTimerTrigger.Check())
				{
					AICEventTriggerInfo aicEventTriggerInfo = ExecuteTriggerTypeHealth(a);
					aiCEventTriggerInfos.Add(aicEventTriggerInfo);
					AICEventTriggerOptions.RemoveAt(i--);
				}
			}
		}

		return aiCEventTriggerInfos;
	}

	/// <summary>
	/// It serves both trigger types. It registers each action with its Probability in the static
	/// TChance helper, draws one, and clears TChance before and after so that no other caller's
	/// entries mix in.
	/// </summary>
	private AICEventTriggerInfo ExecuteTriggerTypeHealth(AICEventTriggerOption a)
	{
		if (a.AICEventTriggerInfos.Count == 0)
			return null;

		TChance.Clear();
		foreach (AICEventTriggerInfo i in a.AICEventTriggerInfos)
		{
			TChance.AddTProbability(i, i.Probability);
		}

		TChance.Calculate();

		var t = (AICEventTriggerInfo) TChance.GetWithProbability();

		TChance.Clear();
		return t;
	}

	/// <summary>
	/// Health left after damage from the owner IDs in AIPlayerManager.PlayerOwnerIDs only, computed
	/// as 1 minus their summed damage over MaxHealth. With MaxHealth 0, the float division gives
	/// NaN when no damage is recorded, so the under-threshold test fails. After any damage it gives
	/// negative infinity, so the test passes.
	/// </summary>
	public float GetHealthFactor01ByAIHumanPlayers()
	{
		float result = 0;

		foreach (int i in AIPlayerManager.PlayerOwnerIDs)
		{
			result += GetDamageByAIPlayerDealed(i);
		}

		return 1 - result / MaxHealth;
	}

	public bool IsKillbyAIHumanPlayer()
	{
		foreach (int i in AIPlayerManager.PlayerOwnerIDs)
		{
			if (KillInfos.Contains(i))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Same ratio, counting only one player's damage.
	/// </summary>
	public float GetHealthFactor01ByAIPlayer(int aiPlayerID)
	{
		float result = GetDamageByAIPlayerDealed(aiPlayerID);
		return 1 - result / MaxHealth;
	}

	public void AddDamageDealerInfo(int aiPlayerID, float damage)
	{
		if (!DamageDealerInfos.ContainsKey(aiPlayerID))
		{
			DamageDealerInfos.Add(aiPlayerID, new DamageByAIPlayer()
			{
				AIPlayerID = aiPlayerID,
			});
		}

		DamageDealerInfos[aiPlayerID].DamageDealed += damage;
	}

	public void AddKillInfo(int aiPlayerID)
	{
		// Keeps each player ID at most once.
		if (!KillInfos.Contains(aiPlayerID))
		{
			KillInfos.Add(aiPlayerID);
		}
	}

	public float GetDamageByAIPlayerDealed(int aiPlayerID)
	{
		if (!DamageDealerInfos.ContainsKey(aiPlayerID))
			return 0;
		return DamageDealerInfos[aiPlayerID].DamageDealed;
	}


	/// <summary>
	/// Player IDs ordered by ascending damage, so the heaviest dealer is last: damage {5: 30, 7:
	/// 10} gives [7, 5].
	/// </summary>
	public List<int> GetDamageDealers()
	{
		var damageInfos = new List<DamageByAIPlayer>();
		foreach (KeyValuePair<int, DamageByAIPlayer> a in DamageDealerInfos)
		{
			damageInfos.Add(a.Value);
		}

		damageInfos.Sort((x, y) => x.DamageDealed.CompareTo(y.DamageDealed));

		var result = new List<int>();
		foreach (DamageByAIPlayer dbap in damageInfos)
		{
			result.Add(dbap.AIPlayerID);
		}

		return result;
	}

	/// <summary>
	/// Adds to existing contents, so it expects a freshly built controller. Saved player IDs go
	/// through NTSettings.GetLoadMappedOwnerID; if two saved IDs map to the same one,
	/// Dictionary.Add throws.
	/// </summary>
	public void Load(SaveAICEventTriggerController save)
	{
		this.MaxHealth = save.MaxHealth;
		this.DealedDamage = save.DealedDamage;
		this.DeadDamage = save.DeadDamage;
		foreach (SaveAICEventTriggerOption sa in save.AICEventTriggerOptions)
		{
			var a = new AICEventTriggerOption();
			a.Load(sa);
			AICEventTriggerOptions.Add(a);
		}

		foreach (SaveAICEventTriggerController.SaveDamageByAIPlayer s in save.DamageDealerInfos)
		{
			var d = new DamageByAIPlayer()
			{
				AIPlayerID = NTSettings.GetLoadMappedOwnerID(s.AIPlayerID),
				DamageDealed = s.DamageDealed
			};
			DamageDealerInfos.Add(d.AIPlayerID, d);
		}

		aiCEventTriggerTurnTo.Load(save.AICEventTriggerTurnTo);
	}

	public SaveAICEventTriggerController Save()
	{
		var data = new SaveAICEventTriggerController()
		{
			MaxHealth = MaxHealth,
			DealedDamage = DealedDamage,
			DeadDamage = DeadDamage
		};
		foreach (AICEventTriggerOption a in AICEventTriggerOptions)
		{
			data.AICEventTriggerOptions.Add(a.Save());
		}

		foreach (KeyValuePair<int, DamageByAIPlayer> kvPair in DamageDealerInfos)
		{
			DamageByAIPlayer i = kvPair.Value;
			// IDs are written as held; remapping happens only in Load.
			data.DamageDealerInfos.Add(new SaveAICEventTriggerController.SaveDamageByAIPlayer()
			{
				AIPlayerID = i.AIPlayerID,
				DamageDealed = i.DamageDealed,
			});
		}

		data.AICEventTriggerTurnTo = aiCEventTriggerTurnTo.Save();

		return data;
	}

	public bool IsTriggered(float treshold)
	{
		if (MaxHealth == 0)
			return false;

		// Strictly greater: dead 30 plus dealt 50 over max 100 is 0.8, which passes a threshold of
		// 0.75 but not one of 0.8.
		if ((DeadDamage + DealedDamage) / MaxHealth > treshold)
			return true;

		return false;
	}

	public float GetMaxHealth01()
	{
		// Has no MaxHealth check like the one in IsTriggered, so callers need MaxHealth above zero
		// for a finite result.
		return 1 - (DeadDamage + DealedDamage) / MaxHealth;
	}

	public void AddMaxHealth(float maxHealth)
	{
		MaxHealth = MaxHealth + maxHealth;
	}

	public void AddDeadDamage(float deadDamage)
	{
		DeadDamage = DeadDamage + deadDamage;
	}

	public void ResetDealedDamage()
	{
		// Only dealt damage resets; DeadDamage and MaxHealth keep their totals.
		DealedDamage = 0;
	}
}
