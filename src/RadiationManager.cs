/*
 * Tracks radiation sources in a static dictionary and turns them into three effects: a looping
 * global sound, per-NPC radiation overlay intensities, and, on the server, a periodic poisoning
 * status effect (ID 204) on NPCs and animals. The sound's volume follows the nearest source to the
 * camera. Sources are registered through a RadiationSourceInfo, which holds the issued ID so that
 * each owner adds at most one source and can remove it. Separate server entry points handle
 * one-off explosions, which apply status effects to creatures in range and damage and overpower
 * nearby power generators, consumers and batteries. The result goes to clients as an
 * NTS_RadiationShock, which NTRadiationShockClient replays. Init has to run before any update, add
 * or remove, because those read the audio source it creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class RadiationManager
{
	/// <summary>
	/// Created by Init and kept playing in a loop; whether it is heard depends only on its volume.
	/// </summary>
	public static TAudioSource TAudioSourceRadiation;

	public static void Init()
	{
		RadiationManager.TAudioSourceRadiation = MainManager.AudioManager.CreateStaticTAudioSource("Radiation");
		RadiationManager.TAudioSourceRadiation.PSIAudioInfo = PSIAudioInfo.DefaultGlobal(AudioManager.GetTAudioClipByKey("au_radiation_00"));
		RadiationManager.TAudioSourceRadiation.PSIAudioInfo.IsLoop = true;
		RadiationManager.TAudioSourceRadiation.PSIAudioInfo.IsReactingToSpeed = true;
		// The clip starts at once and its volume is set to 0 right after, so later code only
		// raises or lowers the volume. UpdateVolume sets it each time it runs.
		AudioManager.PlayTAudioClipOnTAudioSource(RadiationManager.TAudioSourceRadiation, RadiationManager.TAudioSourceRadiation.PSIAudioInfo.TAudioClips[0], RadiationManager.TAudioSourceRadiation.PSIAudioInfo, Vector3.zero, 0f);
		RadiationManager.TAudioSourceRadiation.AudioSource.volume = 0f;
	}

	/// <summary>
	/// Returns to the state right after Init: no sources, a silent loop, and IDs issued from 2
	/// again. Owners' RadiationSourceInfo IDs are left as they are.
	/// </summary>
	public static void DestroyAll()
	{
		RadiationManager.RadiationSources.Clear();
		RadiationManager.TAudioSourceRadiation.AudioSource.volume = 0f;
		RadiationManager.RADIATIONSOURCEID = 2;
	}

	public static void Load(SaveRadiationManager save)
	{
	}

	/// <summary>
	/// Returns an empty SaveRadiationManager; no source data is written through this method.
	/// </summary>
	public static SaveRadiationManager Save()
	{
		SaveRadiationManager result = new SaveRadiationManager();
		return result;
	}

	public static void UpdateRadiationManagerClient()
	{
		RadiationManager.UpdateVolume();
		RadiationManager.UpdateNpcRadiationImages(false);
	}

	/// <summary>
	/// Runs the same steps as the client update plus the periodic poisoning check. UpdateVolume
	/// runs first because it is where linked sources copy their transform position, so the later
	/// steps see current positions.
	/// </summary>
	public static void UpdateRadiationManagerServer()
	{
		RadiationManager.UpdateVolume();
		RadiationManager.UpdateNpcRadiationImages(false);
		RadiationManager.UpdateRadiationCheck();
	}

	/// <summary>
	/// Volume comes from the loudest single source, not a sum. Example: a source whose 1 - Map0To1
	/// term is 0.5 gives 0.5 × VolumeModifier 0.4 = 0.2, which is then scaled by the effect volume
	/// setting. With no sources the result is 0.
	/// </summary>
	private static void UpdateVolume()
	{
		float maxVolume = 0f;
		foreach (KeyValuePair<int, RadiationManager.RadiationSource> pair in RadiationManager.RadiationSources)
		{
			// Refreshes the position from LinkedTransform; this loop is the only place where
			// positions are refreshed.
			pair.Value.UpdateRadiationSource();
			float distance = (MainManager.MainCamera.transform.position - pair.Value.Position).magnitude;
			float volume = 1f - MathFunctions.Map0To1(distance, pair.Value.RangeSound);
			if (maxVolume < volume)
			{
				maxVolume = volume;
			}
		}
		RadiationManager.TAudioSourceRadiation.AudioSource.volume = maxVolume * RadiationManager.VolumeModifier * AudioManager.GetEffectVolume();
	}

	/// <summary>
	/// Sets each NPC's radiation overlay from its strongest source. Unless forced, it runs only
	/// when the cooldown has elapsed and at least one source exists. Forcing skips both checks and,
	/// through short-circuit evaluation, does not reset the cooldown. This is what lets removing
	/// the last source push 0 to every NPC.
	/// </summary>
	private static void UpdateNpcRadiationImages(bool isMakeAnyWays)
	{
		RadiationManager.ntTimerCDRadiationImage.Update();
		if (!isMakeAnyWays && !RadiationManager.ntTimerCDRadiationImage.CheckWithReset())
		{
			return;
		}
		if (!isMakeAnyWays && RadiationManager.RadiationSources.Count == 0)
		{
			return;
		}
		foreach (Npc npc in NpcManager.Npcs)
		{
			float maxIntensity = 0f;
			foreach (KeyValuePair<int, RadiationManager.RadiationSource> pair in RadiationManager.RadiationSources)
			{
				float distance = (npc.transform.position - pair.Value.Position).magnitude;
				float intensity = 1f - MathFunctions.Map0To1(distance, pair.Value.Range);
				if (maxIntensity < intensity)
				{
					maxIntensity = intensity;
				}
			}
			float rad = 0f;
			// A nonzero intensity is raised to at least 0.4: 0.1 becomes 0.4 and 0.7 stays 0.7. An
			// exact 0 stays 0, so NPCs out of range show nothing.
			if (maxIntensity != 0f)
			{
				rad = Mathf.Clamp(maxIntensity, 0.4f, 1f);
			}
			npc.NpcStatusController.UpdateRadiationAlphaIntensity(rad);
		}
	}

	private static void UpdateRadiationCheck()
	{
		RadiationManager.ntTimerCDRadiationCheck.Update();
		if (RadiationManager.ntTimerCDRadiationCheck.CheckWithReset())
		{
			RadiationManager.MakeRadiationCheck();
		}
	}

	/// <summary>
	/// Returns true at the first source that reaches the controller with nonzero intensity and
	/// whose owner resolves to an AIPlayer with IsPlayer set. Sources with an unknown or non-player
	/// owner are skipped.
	/// </summary>
	public static bool IsStatusControllerInActiveRadiation(CreatureStatusController sController)
	{
		foreach (KeyValuePair<int, RadiationManager.RadiationSource> pair in RadiationManager.RadiationSources)
		{
			float distance = (sController.transform.position - pair.Value.Position).magnitude;
			float falloff = 1f - MathFunctions.Map0To1(distance, pair.Value.Range);
			float intensity = falloff * pair.Value.Itensity;
			AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(pair.Value.AIPlayerID);
			if (aiPlayer != null && aiPlayer.IsPlayer && intensity != 0f)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The returned list is the shared static list, cleared at the start of each call, so its
	/// contents change on the next call. Sources are filtered by the same rules as in
	/// IsStatusControllerInActiveRadiation.
	/// </summary>
	public static List<int> GetStatusControllerInActiveRadiationAIPlayerIDs(CreatureStatusController sController)
	{
		RadiationManager.aiPlayerIDsInRadiation.Clear();
		foreach (KeyValuePair<int, RadiationManager.RadiationSource> pair in RadiationManager.RadiationSources)
		{
			float distance = (sController.transform.position - pair.Value.Position).magnitude;
			float falloff = 1f - MathFunctions.Map0To1(distance, pair.Value.Range);
			float intensity = falloff * pair.Value.Itensity;
			AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(pair.Value.AIPlayerID);
			if (aiPlayer != null && aiPlayer.IsPlayer && intensity != 0f && !RadiationManager.aiPlayerIDsInRadiation.Contains(pair.Value.AIPlayerID))
			{
				RadiationManager.aiPlayerIDsInRadiation.Add(aiPlayer.OwnerID);
			}
		}
		return RadiationManager.aiPlayerIDsInRadiation;
	}

	/// <summary>
	/// Unlike the per-NPC overlay, which takes the strongest source, this sums all sources per
	/// creature. The results go out in one mass call with status effect ID 204 and no damage
	/// dealer.
	/// </summary>
	private static void MakeRadiationCheck()
	{
		RadiationManager.creatureRadiationInfos.Clear();
		RadiationManager.MakeRadiationCheckCreatues<Npc>(NpcManager.Npcs);
		RadiationManager.MakeRadiationCheckCreatues<Animal>(NpcManager.Animals);
		StatusManager.NTAddSEPoisoningsMassServer(RadiationManager.creatureRadiationInfos, 204, null);
	}

	private static void MakeRadiationCheckCreatues<T>(List<T> creatures) where T : Creature
	{
		foreach (T creatureEntry in creatures)
		{
			Creature creature = creatureEntry;
			float totalIntensity = 0f;
			foreach (KeyValuePair<int, RadiationManager.RadiationSource> pair in RadiationManager.RadiationSources)
			{
				float distance = (creature.transform.position - pair.Value.Position).magnitude;
				float falloff = 1f - MathFunctions.Map0To1(distance, pair.Value.Range);
				totalIntensity += falloff * pair.Value.Itensity;
			}
			if (totalIntensity != 0f)
			{
				ItemCreature itemCreature = creature.ItemCreature;
				// Example: a total intensity of 2 and a RadiationResistance of 0.2 give 2 × 0.025
				// × 0.8 = 0.04, then a random factor between 0.99 and 1.01. A resistance of 1
				// yields 0, but the entry is still added because only totalIntensity is checked.
				float value = totalIntensity * 0.025f * (1f - itemCreature.PSICreatureStatusInfo.RadiationResistance);
				value *= TRandom.Range(0.99f, 1.01f);
				RadiationManager.CreatureRadiationInfo item = new RadiationManager.CreatureRadiationInfo
				{
					StatusController = Creature.TryGetStatusControllerOfCreature(creature),
					Value = value
				};
				RadiationManager.creatureRadiationInfos.Add(item);
			}
		}
	}

	/// <summary>
	/// An info that already holds an ID (anything but -1) is left unchanged, so each
	/// RadiationSourceInfo owns at most one source. Remove the existing source first to register a
	/// new one.
	/// </summary>
	public static void AddRadiationSource(RadiationSourceInfo r, PSIRadiationSource psi, Vector3 position, int aiPlayerIDFrom, Transform linkedTransform = null)
	{
		if (r.RadiationSourceID != -1)
		{
			return;
		}
		r.RadiationSourceID = RadiationManager.AddRadiationSource(psi, position, aiPlayerIDFrom, linkedTransform);
	}

	/// <summary>
	/// IDs come from the static counter, which starts at 2 and increases by one per source until
	/// DestroyAll resets it.
	/// </summary>
	private static int AddRadiationSource(PSIRadiationSource psi, Vector3 position, int aiPlayerIDFrom, Transform linkedTransform = null)
	{
		RadiationManager.RadiationSource radiationSource = new RadiationManager.RadiationSource
		{
			ID = RadiationManager.RADIATIONSOURCEID++,
			Range = psi.Range,
			RangeSound = psi.RangeSound,
			Position = position,
			Itensity = psi.Itensity,
			LinkedTransform = linkedTransform,
			AIPlayerID = aiPlayerIDFrom
		};
		RadiationManager.RadiationSources.Add(radiationSource.ID, radiationSource);
		// When this is the first source and the loop is not playing, the overlays and volume are
		// refreshed immediately rather than on the next update.
		if (RadiationManager.RadiationSources.Count == 1 && !RadiationManager.TAudioSourceRadiation.AudioSource.isPlaying)
		{
			RadiationManager.UpdateNpcRadiationImages(true);
			RadiationManager.UpdateVolume();
		}
		return radiationSource.ID;
	}

	/// <summary>
	/// Always sets the info back to -1, even when its ID was already -1 or is no longer registered,
	/// so AddRadiationSource can register again.
	/// </summary>
	public static void RemoveRadiationSource(RadiationSourceInfo r)
	{
		RadiationManager.RemoveRadiationSource(r.RadiationSourceID);
		r.RadiationSourceID = -1;
	}

	private static void RemoveRadiationSource(int id)
	{
		if (id == -1 || !RadiationManager.RadiationSources.ContainsKey(id))
		{
			return;
		}
		RadiationManager.RadiationSources.Remove(id);
		// Removing the last source forces an overlay pass that writes 0 to every NPC and a volume
		// pass that silences the loop. Without the forced pass, the regular update would skip the
		// NPCs, since it returns early while no sources exist.
		if (RadiationManager.RadiationSources.Count == 0)
		{
			RadiationManager.UpdateNpcRadiationImages(true);
			RadiationManager.UpdateVolume();
		}
	}

	/// <summary>
	/// Runs on the server only and handles each status-effect entry of the explosion in turn. For
	/// each entry it clears the creature list, evaluates NPCs then animals, applies the effect with
	/// the given damage dealer, and then shocks power components. One explosion can therefore send
	/// several shock messages.
	/// </summary>
	public static void NTSpawnSEExplosionServer(PSIExplosion psi, Vector3 position, object damageDealer, Collider hitCollider)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		StatusController sControllerHit = StatusController.IsHitStatusController(hitCollider);
		foreach (PSIExplosionSE explosionSE in psi.PSIExplosionSEs)
		{
			RadiationManager.creatureRadiationExplosionInfos.Clear();
			RadiationManager.MakeSEExplosionCheckCreatues<Npc>(NpcManager.Npcs, explosionSE, position, sControllerHit);
			RadiationManager.MakeSEExplosionCheckCreatues<Animal>(NpcManager.Animals, explosionSE, position, sControllerHit);
			StatusManager.NTAddSEPoisoningsMassServer(RadiationManager.creatureRadiationExplosionInfos, explosionSE.SEID, damageDealer);
			RadiationManager.MakeSEExplosionCheckBuildComponents(explosionSE, position);
		}
	}

	private static void MakeSEExplosionCheckCreatues<T>(List<T> creatures, PSIExplosionSE psi, Vector3 position, StatusController sControllerHit) where T : Creature
	{
		foreach (T creatureEntry in creatures)
		{
			Creature creature = creatureEntry;
			if (!creature.ItemCreature.PSICreatureStatusInfo.SEsImmune.Contains(psi.SEID))
			{
				float distance = Vector3.Magnitude(position - Creature.TryGetStatusControllerOfCreature(creature).GetAimMiddlePosition());
				// Falloff is linear, measured from the creature's aim point. Example: with Range
				// 10 and distance 4 the falloff is 0.6, and with Value (2, 8) the value is 2 + 0.6
				// × 6 = 5.6. At a distance of Range or more the falloff is 0, and the value is
				// forced to 0 even when Value.x is not.
				float falloff = 1f - Mathf.Clamp01(distance / psi.Range);
				float value = (falloff == 0f) ? 0f : (psi.Value.x + falloff * (psi.Value.y - psi.Value.x));
				if (value != 0f)
				{
					CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
					CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
					// The creature whose collider was hit directly gets the full Value.y. This
					// applies only when it was in range, because the check runs after the zero
					// test.
					if (sControllerHit == creatureStatusController)
					{
						value = psi.Value.y;
					}
					// Defence comes back as a percentage and is divided by 100. A defence of 25
					// turns 5.6 into 5.6 × 0.75 = 4.2, and a defence of 100 or more blocks the
					// effect entirely.
					float defence = CombatManager.CaluclateEffectDefenceDefence(CombatManager.GetFinalCombatPoisoningDefenceValueAll(creatureCombatController), CombatManager.GetFinalCombatPoisoningDefenceValueShield(creatureCombatController), creatureStatusController.GetAimMiddlePosition() - position, creatureCombatController) / 100f;
					value *= Mathf.Clamp01(1f - defence);
					if (value != 0f)
					{
						RadiationManager.CreatureRadiationInfo item = new RadiationManager.CreatureRadiationInfo
						{
							StatusController = Creature.TryGetStatusControllerOfCreature(creature),
							Value = value
						};
						RadiationManager.creatureRadiationExplosionInfos.Add(item);
					}
				}
			}
		}
	}

	private static void MakeSEExplosionCheckBuildComponents(PSIExplosionSE psi, Vector3 position)
	{
		// The list is cleared before the zero-range early return, so no stale entries remain. A
		// ComponentShockRange of (0,0) disables component shocks for this effect.
		RadiationManager.ntsRadiationShockInfosSingle.Clear();
		if (psi.ComponentShockRange == Vector2.zero)
		{
			return;
		}
		RadiationManager.TryAddSEShockComponents<BCMPowerGeneratorController>(MainManager.BuildingManager.BCMPowerGeneratorControllers, psi, position, BCMOverPoweredController.TYPE.CA);
		RadiationManager.TryAddSEShockComponents<BCMPowerConsumerController>(MainManager.BuildingManager.BCMPowerConsumerControllers, psi, position, BCMOverPoweredController.TYPE.CA);
		RadiationManager.TryAddSEShockComponents<BCMPowerBatteryController>(MainManager.BuildingManager.BCMPowerBatteryControllers, psi, position, BCMOverPoweredController.TYPE.CA);
		// Nothing is sent when no component was in range.
		if (RadiationManager.ntsRadiationShockInfosSingle.Count == 0)
		{
			return;
		}
		NTS_RadiationShock nts = new NTS_RadiationShock
		{
			TimeStamp = NTTimeManager.NTTimeGame,
			NTS_RadiationShockSingleInfos = RadiationManager.ntsRadiationShockInfosSingle.ToArray(),
			Type = 3
		};
		// Power systems are rechecked only after every component has been damaged and overpowered,
		// and the resulting state changes travel in the same message. NPC job finishing runs after
		// the message is sent.
		nts.NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(false);
		MainManager.NetworkMainManager.NetworkCombatManager.SendRadiationShockServer(nts);
		NpcJobManager.ExecuteNpcJobFinishControllerServer();
	}

	/// <summary>
	/// The index counts only components in range and restarts at 0 for each list. It is passed to
	/// SpawnShortCircuit as (int)game time × index, so the first component in each list passes 0.
	/// </summary>
	private static void TryAddSEShockComponents<T>(List<T> buildComponents, PSIExplosionSE psi, Vector3 position, BCMOverPoweredController.TYPE type) where T : BCMPowerController
	{
		int index = 0;
		foreach (T controller in buildComponents)
		{
			BCMPowerController powerController = controller;
			BuildComponent buildComponent = powerController.BCM.buildComponent;
			float sqrDistance = (buildComponent.BuildComponentStatusController.GetAimMiddlePosition() - position).sqrMagnitude;
			// The squared-distance test against ComponentShockRange.y avoids a square root for
			// components out of reach; the real distance is computed only inside the branch.
			if (sqrDistance <= psi.ComponentShockRange.y * psi.ComponentShockRange.y)
			{
				float distance = (buildComponent.BuildComponentStatusController.GetAimMiddlePosition() - position).magnitude;
				float falloff = 1f - MathFunctions.Map0To1(distance, psi.ComponentShockRange);
				float minHealth = buildComponent.BuildComponentStatusController.MaxHealth * 0.05f;
				float health = buildComponent.BuildComponentStatusController.GetCurrentHealth();
				float damage = psi.ComponentShockDamage.x + falloff * (psi.ComponentShockDamage.y - psi.ComponentShockDamage.x);
				float overpoweredTime = TRandom.Range(psi.ComponentShockOverPoweredValue);
				// Health never drops below 5% of MaxHealth, and a component already at or below
				// that floor keeps its current health. Example: MaxHealth 200 gives a floor of 10,
				// so health 30 with damage 50 becomes 10.
				if (health > minHealth)
				{
					health = Mathf.Clamp(health - damage, minHealth, float.MaxValue);
				}
				if (buildComponent.ItemBuildComponent.PSIBuildModules.IsOverLoadBlocked)
				{
					// An overpowered time of -1 is sent for components whose build modules block
					// overload.
					overpoweredTime = -1f;
				}
				NTS_RadiationShockSingleInfo item = new NTS_RadiationShockSingleInfo
				{
					NTIdentityIDObject = buildComponent.NTIdentity.ID,
					CurrentHealth = health,
					OverpoweredTime = overpoweredTime
				};
				RadiationManager.ntsRadiationShockInfosSingle.Add(item);
				if (damage != 0f)
				{
					NpcJobManager.GetAllNpcsAffectedRepairServer(buildComponent);
				}
				CombatManager.DamageBuildComponent(buildComponent, health, 0f, NTTimeManager.NTTimeGame, null);
				// The short-circuit effect is spawned only when the component was not overpowered
				// before this strike, because the overpowered state is set on the next line.
				if (!buildComponent.BCM.IsOverPowered())
				{
					AIEventManager.SpawnShortCircuit(buildComponent.BuildComponentStatusController.GetAimMiddlePosition() + new Vector3(0f, 0.1f, 0f), (int)NTTimeManager.NTTimeGame * index, false);
				}
				buildComponent.BCM.NTSetOverPoweredFromLightingStrike(NTTimeManager.NTTimeGame, overpoweredTime, type);
				index++;
			}
		}
	}

	/// <summary>
	/// Runs on the server only, as one pass for a single radiation explosion. Creatures get status
	/// effect 204 with the given damage dealer, then power components are shocked and reported with
	/// message Type 2.
	/// </summary>
	public static void NTSpawnRadiationExplosionServer(PSIRadiationExplosion psi, Vector3 position, object damageDealer)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		RadiationManager.creatureRadiationExplosionInfos.Clear();
		RadiationManager.MakeRadiationExplosionCheckCreatues<Npc>(NpcManager.Npcs, psi, position);
		RadiationManager.MakeRadiationExplosionCheckCreatues<Animal>(NpcManager.Animals, psi, position);
		StatusManager.NTAddSEPoisoningsMassServer(RadiationManager.creatureRadiationExplosionInfos, 204, damageDealer);
		RadiationManager.MakeRadiationExplosionCheckBuildComponents(psi, position);
	}

	private static void MakeRadiationExplosionCheckCreatues<T>(List<T> creatures, PSIRadiationExplosion psi, Vector3 position) where T : Creature
	{
		foreach (T creatureEntry in creatures)
		{
			Creature creature = creatureEntry;
			float intensity = 0f;
			float distance = (creature.transform.position - position).magnitude;
			float falloff = 1f - MathFunctions.Map0To1(distance, psi.Range);
			// Unlike the periodic check there is no 0.025 scale, so the full falloff × intensity ×
			// (1 - resistance) is applied, jittered by about ±1%.
			intensity = falloff * psi.Itensity;
			if (intensity != 0f)
			{
				ItemCreature itemCreature = creature.ItemCreature;
				float value = intensity * (1f - itemCreature.PSICreatureStatusInfo.RadiationResistance);
				value *= TRandom.Range(0.99f, 1.01f);
				RadiationManager.CreatureRadiationInfo item = new RadiationManager.CreatureRadiationInfo
				{
					StatusController = Creature.TryGetStatusControllerOfCreature(creature),
					Value = value
				};
				RadiationManager.creatureRadiationExplosionInfos.Add(item);
			}
		}
	}

	private static void MakeRadiationExplosionCheckBuildComponents(PSIRadiationExplosion psi, Vector3 position)
	{
		RadiationManager.ntsRadiationShockInfosSingle.Clear();
		if (psi.ComponentShockRange == Vector2.zero)
		{
			return;
		}
		RadiationManager.TryAddRadiationShockComponents<BCMPowerGeneratorController>(MainManager.BuildingManager.BCMPowerGeneratorControllers, psi, position);
		RadiationManager.TryAddRadiationShockComponents<BCMPowerConsumerController>(MainManager.BuildingManager.BCMPowerConsumerControllers, psi, position);
		RadiationManager.TryAddRadiationShockComponents<BCMPowerBatteryController>(MainManager.BuildingManager.BCMPowerBatteryControllers, psi, position);
		if (RadiationManager.ntsRadiationShockInfosSingle.Count == 0)
		{
			return;
		}
		NTS_RadiationShock nts = new NTS_RadiationShock
		{
			TimeStamp = NTTimeManager.NTTimeGame,
			NTS_RadiationShockSingleInfos = RadiationManager.ntsRadiationShockInfosSingle.ToArray(),
			Type = 2
		};
		nts.NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(false);
		MainManager.NetworkMainManager.NetworkCombatManager.SendRadiationShockServer(nts);
		NpcJobManager.ExecuteNpcJobFinishControllerServer();
	}

	private static void TryAddRadiationShockComponents<T>(List<T> buildComponents, PSIRadiationExplosion psi, Vector3 position) where T : BCMPowerController
	{
		foreach (T controller in buildComponents)
		{
			BCMPowerController powerController = controller;
			BuildComponent buildComponent = powerController.BCM.buildComponent;
			float sqrDistance = (buildComponent.BuildComponentStatusController.GetAimMiddlePosition() - position).sqrMagnitude;
			if (sqrDistance <= psi.ComponentShockRange.y * psi.ComponentShockRange.y)
			{
				float distance = (buildComponent.BuildComponentStatusController.GetAimMiddlePosition() - position).magnitude;
				// Whether a component is included depends on ComponentShockRange.y, but its damage
				// falloff is measured over psi.Range.
				float falloff = 1f - MathFunctions.Map0To1(distance, psi.Range);
				float minHealth = buildComponent.BuildComponentStatusController.MaxHealth * 0.05f;
				float health = buildComponent.BuildComponentStatusController.GetCurrentHealth();
				float damage = psi.ComponentShockDamage.x + falloff * (psi.ComponentShockDamage.y - psi.ComponentShockDamage.x);
				float overpoweredTime = TRandom.Range(psi.ComponentShockOverPoweredValue);
				if (health > minHealth)
				{
					health = Mathf.Clamp(health - damage, minHealth, float.MaxValue);
				}
				if (buildComponent.ItemBuildComponent.PSIBuildModules.IsOverLoadBlocked)
				{
					overpoweredTime = -1f;
				}
				NTS_RadiationShockSingleInfo item = new NTS_RadiationShockSingleInfo
				{
					NTIdentityIDObject = buildComponent.NTIdentity.ID,
					CurrentHealth = health,
					OverpoweredTime = overpoweredTime
				};
				RadiationManager.ntsRadiationShockInfosSingle.Add(item);
				if (damage != 0f)
				{
					NpcJobManager.GetAllNpcsAffectedRepairServer(buildComponent);
				}
				CombatManager.DamageBuildComponent(buildComponent, health, 0f, NTTimeManager.NTTimeGame, null);
				// This variant spawns no short-circuit effect and uses overpowered type RS, which
				// the client also checks to skip the effect.
				buildComponent.BCM.NTSetOverPoweredFromLightingStrike(NTTimeManager.NTTimeGame, overpoweredTime, BCMOverPoweredController.TYPE.RS);
			}
		}
	}

	public static void NTRadiationShockClient(NTS_RadiationShock nts)
	{
		// Casts the numeric Type set by the server back to the enum, then replays the stored
		// health and overpowered time for each component in message order.
		BCMOverPoweredController.TYPE type = (BCMOverPoweredController.TYPE)nts.Type;
		for (int i = 0; i < nts.NTS_RadiationShockSingleInfos.Length; i++)
		{
			NTS_RadiationShockSingleInfo shockInfo = nts.NTS_RadiationShockSingleInfos[i];
			BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(shockInfo.NTIdentityIDObject);
			CombatManager.DamageBuildComponent(buildComponent, shockInfo.CurrentHealth, 0f, nts.TimeStamp, null);
			// Follows the server's rule: no effect for RS shocks or for components that are
			// already overpowered.
			if (!buildComponent.BCM.IsOverPowered() && type != BCMOverPoweredController.TYPE.RS)
			{
				AIEventManager.SpawnShortCircuit(buildComponent.BuildComponentStatusController.GetAimMiddlePosition() + new Vector3(0f, 0.1f, 0f), (int)nts.TimeStamp * i, false);
			}
			buildComponent.BCM.NTSetOverPoweredFromLightingStrike(nts.TimeStamp, shockInfo.OverpoweredTime, type);
		}
		// Power-system state changes are applied only for a message flagged IsLast.
		if (nts.IsLast)
		{
			MainManager.BuildingManager.BuildPowerManager.NTSetPowerSystemsStateFromNTS(nts.NTS_PowerSystemStateChanges);
		}
	}

	/// <summary>
	/// Returns null when the ID is not registered.
	/// </summary>
	private static RadiationManager.RadiationSource GetRadiationSourceByID(int id)
	{
		if (RadiationManager.RadiationSources.ContainsKey(id))
		{
			return RadiationManager.RadiationSources[id];
		}
		return null;
	}

	/// <summary>
	/// Next ID to issue; it starts at 2 and DestroyAll resets it to 2.
	/// </summary>
	public static int RADIATIONSOURCEID = 2;

	public static Dictionary<int, RadiationManager.RadiationSource> RadiationSources = new Dictionary<int, RadiationManager.RadiationSource>();

	/// <summary>
	/// Fixed multiplier applied to the loudest source's volume before the effect volume setting.
	/// </summary>
	public static float VolumeModifier = 0.4f;

	/// <summary>
	/// Cooldown that gates the server poisoning check, constructed with 5000.
	/// </summary>
	public static NTTimerCoolDown ntTimerCDRadiationCheck = new NTTimerCoolDown(5000L);

	/// <summary>
	/// Cooldown that gates the non-forced overlay refresh, constructed with 1000.
	/// </summary>
	public static NTTimerCoolDown ntTimerCDRadiationImage = new NTTimerCoolDown(1000L);

	public static NTTimerCoolDown ntTimerFadeOutIn = new NTTimerCoolDown(800L);

	private static List<int> aiPlayerIDsInRadiation = new List<int>();

	/// <summary>
	/// Reused buffer, cleared at the start of each periodic check that fills it.
	/// </summary>
	private static List<RadiationManager.CreatureRadiationInfo> creatureRadiationInfos = new List<RadiationManager.CreatureRadiationInfo>();

	/// <summary>
	/// Shared by both explosion paths and cleared at the start of each pass.
	/// </summary>
	private static List<RadiationManager.CreatureRadiationInfo> creatureRadiationExplosionInfos = new List<RadiationManager.CreatureRadiationInfo>();

	/// <summary>
	/// Shared by both component-shock paths; its contents are copied into the message with ToArray
	/// before being sent.
	/// </summary>
	private static List<NTS_RadiationShockSingleInfo> ntsRadiationShockInfosSingle = new List<NTS_RadiationShockSingleInfo>();

	public partial class RadiationSource
	{
		/// <summary>
		/// Only ID, Position, Range and Itensity are loaded and saved; RangeSound, LinkedTransform
		/// and AIPlayerID are not part of the save.
		/// </summary>
		public void Load(SaveRadiationManager.SaveRadiationSource save)
		{
			this.ID = save.ID;
			this.Position = save.Position;
			this.Range = save.Range;
			this.Itensity = save.Itensity;
		}

		public SaveRadiationManager.SaveRadiationSource Save()
		{
			return new SaveRadiationManager.SaveRadiationSource
			{
				ID = this.ID,
				Position = this.Position,
				Range = this.Range,
				Itensity = this.Itensity
			};
		}

		/// <summary>
		/// A source without a LinkedTransform keeps the position it was created or loaded with.
		/// </summary>
		public void UpdateRadiationSource()
		{
			if (this.LinkedTransform == null)
			{
				return;
			}
			this.Position = this.LinkedTransform.position;
		}

		public int ID;

		public Vector3 Position;

		// Distance range (start, end) over which intensity and sound volume fall from full to none.
		public Vector2 Range;

		public Vector2 RangeSound;

		public float Itensity;

		public Transform LinkedTransform;

		public int AIPlayerID;
	}

	/// <summary>
	/// One creature's computed amount, collected in a list and handed to StatusManager in a single
	/// mass call.
	/// </summary>
	public struct CreatureRadiationInfo
	{
		public CreatureStatusController StatusController;

		public float Value;
	}
}
