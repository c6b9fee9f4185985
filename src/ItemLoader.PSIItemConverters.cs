/*
 * Turns data read from JSON (the nested JsonPSI.* records) into the runtime PSI objects the game
 * uses, and declares the serializable JSON item classes for creatures, colonists and animals that
 * carry those records. Each static Convert overload takes one JSON record, builds a new PSI
 * object, copies plain values across, and resolves string keys through lookup helpers such as
 * ItemFunctions, EquipmentBase, ItemFoodManager and ItemContainerManager. Asset paths become
 * sprites, prefabs and textures through ItemLoader, and text keys become localized text through
 * LanguageManager. Nested records are handled by calling the matching overload, so conversion runs
 * down the tree, for example resource status to dynamic explosion to explosion to status entries.
 * C# picks the overload from the static type of the argument, so a new record type needs its own
 * Convert overload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class ItemLoader
{


	partial class JsonItems
	{


		/// <summary>
		/// JSON form of a creature: extends the resource record with one section per creature
		/// aspect, each initialized to a fresh default instance so the sections are not null before
		/// input is read.
		/// </summary>
		[Serializable]
		public class JsonItemCreature : JsonItemResource
		{


			/// <summary>
			/// Each section field starts as its own new instance, so creatures never share a
			/// section object.
			/// </summary>
			public JsonPSI.JsonPSICreatureGenralInfo JsonPSICreatureGenralInfo = new JsonPSI.JsonPSICreatureGenralInfo();
			public JsonPSI.JsonPSICreatureLookInfo JsonPSICreatureLookInfo = new JsonPSI.JsonPSICreatureLookInfo();
			public JsonPSI.JsonPSICreatureLockInfo JsonPSICreatureLockInfo = new JsonPSI.JsonPSICreatureLockInfo();
			public JsonPSI.JsonPSICreatureMoveInfo JsonPSICreatureMoveInfo = new JsonPSI.JsonPSICreatureMoveInfo();
			public JsonPSI.JsonPSICreatureStatusInfo JsonPSICreatureStatusInfo = new JsonPSI.JsonPSICreatureStatusInfo();
			public JsonPSI.JsonPSICreatureFireInfo JsonPSICreatureFireInfo = new JsonPSI.JsonPSICreatureFireInfo();
			public JsonPSI.JsonPSICreatureCombatInfo JsonPSICreatureCombatInfo = new JsonPSI.JsonPSICreatureCombatInfo();
			public JsonPSI.JsonPSICreatureSpawnInfo JsonPSICreatureSpawnInfo = new JsonPSI.JsonPSICreatureSpawnInfo();
			public JsonPSI.JsonPSICreatureGroupInfo JsonPSICreatureGroupInfo = new JsonPSI.JsonPSICreatureGroupInfo();
			public JsonPSI.JsonPSICreatureAsItemInfo JsonPSICreatureAsItemInfo = new JsonPSI.JsonPSICreatureAsItemInfo();
			public JsonPSI.JsonPSICreatureCorpseInfo JsonPSICreatureCorpseInfo = new JsonPSI.JsonPSICreatureCorpseInfo();

			/// <summary>
			/// The butcher section is converted on its own by the JsonPSIButcher overload further
			/// down, which maps its ButcherType key to a type.
			/// </summary>
			public JsonPSI.JsonPSIButcher JsonPSIButcher = new JsonPSI.JsonPSIButcher();


		}


		/// <summary>
		/// JSON form of a colonist: inherits every creature section and adds a skill value plus
		/// tool effect entries.
		/// </summary>
		[Serializable]
		public class JsonItemColonist : JsonItemCreature
		{


			/// <summary>
			/// Defaults to 1000 when the input leaves it unset.
			/// </summary>
			public int SkillValueJoin = 1000;
			/// <summary>
			/// A general list of tool effect entries, kept apart from the named single entries
			/// below.
			/// </summary>
			public List<JsonPSI.JsonPSIToolEffectInfo> JsonPSIToolEffectInfos = new List<JsonPSI.JsonPSIToolEffectInfo>();
			/// <summary>
			/// One named entry per fixed task, each a default instance until the input fills it.
			/// </summary>
			public JsonPSI.JsonPSIToolEffectInfo JsonPSIToolEffectInfoCutTree = new JsonPSI.JsonPSIToolEffectInfo();
			public JsonPSI.JsonPSIToolEffectInfo JsonPSIToolEffectInfoButcherStatic = new JsonPSI.JsonPSIToolEffectInfo();
			public JsonPSI.JsonPSIToolEffectInfo JsonPSIToolEffectInfoMineBlock = new JsonPSI.JsonPSIToolEffectInfo();
			public JsonPSI.JsonPSIToolEffectInfo JsonPSIToolEffectInfoSeedPlant = new JsonPSI.JsonPSIToolEffectInfo();
			public JsonPSI.JsonPSIToolEffectInfo JsonPSIToolEffectInfoHarvestPlant = new JsonPSI.JsonPSIToolEffectInfo();
			public JsonPSI.JsonPSIToolEffectInfo JsonPSIToolEffectInfoSupplyBag = new JsonPSI.JsonPSIToolEffectInfo();
			public JsonPSI.JsonPSIToolEffectInfo JsonPSIToolEffectInfoDrink = new JsonPSI.JsonPSIToolEffectInfo();


		}


		/// <summary>
		/// JSON form of an animal: inherits every creature section and adds animation, food, look,
		/// taming, pet and static position sections.
		/// </summary>
		[Serializable]
		public class JsonItemAnimal : JsonItemCreature
		{


			public JsonPSI.JsonPSIAnimalAnimationInfo JsonPSIAnimalAnimationInfo = new JsonPSI.JsonPSIAnimalAnimationInfo();
			public JsonPSI.JsonPSIAnimalFoodInfo JsonPSIAnimalFoodInfo = new JsonPSI.JsonPSIAnimalFoodInfo();
			public JsonPSI.JsonPSIAnimalLookInfo JsonPSIAnimalLookInfo = new JsonPSI.JsonPSIAnimalLookInfo();
			public JsonPSI.JsonPSITameInfo JsonPSITameInfo = new JsonPSI.JsonPSITameInfo();
			public JsonPSI.JsonPSIPetInfo JsonPSIPetInfo = new JsonPSI.JsonPSIPetInfo();
			public JsonPSI.JsonPSICreatureStaticPositionInfo JsonPSICreatureStaticPositionInfo = new JsonPSI.JsonPSICreatureStaticPositionInfo();


		}


	}


	[Serializable]
	public partial class JsonPSI
	{


		/// <summary>
		/// Marked SerializeField so Unity's serializer includes it; it also starts as a fresh
		/// instance rather than null.
		/// </summary>
		[SerializeField]
		public PSIJobIconInfo PSIJobIconInfo = new PSIJobIconInfo();


		/// <summary>
		/// Builds the base item record; title and description are localized here, while the raw
		/// keys are also kept so the text can be looked up again later.
		/// </summary>
		public static PSIItem Convert(JsonPSI.JsonPSIItem j)
		{
			PSIItem psi = new PSIItem();
			psi.ID = j.ID;
			// GetEntry is given the key and its result is stored as the shown text; TitleKey below
			// keeps the key itself.
			psi.Title = LanguageManager.GetEntry(j.Title);
			psi.Description = LanguageManager.GetEntry(j.Description);
			// The sprite is loaded from the path held in the JSON, so the asset is resolved at
			// conversion time.
			psi.ItemSprite = ItemLoader.LoadSprite(j.ItemSprite);
			psi.IsBlockedByCombinedInfo = j.IsBlockedByCombinedInfo;
			psi.TitleKey = j.Title;
			psi.DescriptionKey = j.Description;

            // The two demo flags are copied as they are; nothing here checks how they combine.
            psi.IsLockedByDemo = j.IsLockedByDemo;
            psi.IsOnlyAvailableInDemo = j.IsOnlyAvailableInDemo;


            return psi;
		}
		/// <summary>
		/// Copies the three sort values straight across; no check or remapping.
		/// </summary>
		public static PSISortInfo Convert(JsonPSI.JsonPSISortInfo j)
		{
			PSISortInfo psi = new PSISortInfo();
			psi.SortResourceOverview = j.SortResourceOverview;
			psi.SortBuildMenu = j.SortBuildMenu;
			psi.SortPriorityMenuBuild = j.SortPriorityMenuBuild;


			return psi;
		}
		/// <summary>
		/// Loads both prefabs from their paths and resolves ResourceType from its string key; the
		/// other fields are plain copies.
		/// </summary>
		public static PSIResource Convert(JsonPSI.JsonPSIResource j)
		{
			PSIResource psi = new PSIResource();
			psi.PrefabItem = ItemLoader.LoadPrefab(j.PrefabItem);
			psi.PrefabTransport = ItemLoader.LoadPrefab(j.PrefabTransport);
			psi.MaxPerSlot = j.MaxPerSlot;
			psi.ValueNewGame = j.ValueNewGame;
			psi.IsValidNewGame = j.IsValidNewGame;
			psi.SupplyValue = j.SupplyValue;
			// The JSON holds the resource type as a string key; GetItemResourceTypeFromKey turns
			// it into the runtime type.
			psi.ResourceType = ItemFunctions.GetItemResourceTypeFromKey(j.ResourceType);
			psi.IsAmmo = j.IsAmmo;
			psi.IsRemovedOnNpcDrop = j.IsRemovedOnNpcDrop;
			return psi;
		}
		/// <summary>
		/// Copies the status values and converts the nested dynamic explosion record through the
		/// JsonPSIExplosionDynamic overload, which in turn converts its min and max explosions.
		/// </summary>
		public static PSIResourceStatus Convert(JsonPSI.JsonPSIResourceStatus j)
		{
			PSIResourceStatus psi = new PSIResourceStatus();
			psi.IsActiveCombatTarget = j.IsActiveCombatTarget;
			psi.MaxHealth = j.MaxHealth;
			psi.MaterialType = j.MaterialType;
			psi.IsExplosive = j.IsExplosive;
			// Always converted, even when IsExplosive is false, so the result always carries an
			// explosion object.
			psi.PSIExplosionDynamic = Convert(j.JsonPSIExplosionDynamic);
			return psi;
		}
		/// <summary>
		/// Plain copy of two values.
		/// </summary>
		public static PSIResourceSecond Convert(JsonPSI.JsonPSIResourceSecond j)
		{
			PSIResourceSecond psi = new PSIResourceSecond();
			psi.IsFuelRod = j.IsFuelRod;
			psi.Value = j.Value;
			return psi;
		}
		/// <summary>
		/// Returns a new empty instance; the JSON record is not read. The next two overloads work
		/// the same way.
		/// </summary>
		public static PSICurrency Convert(JsonPSI.JsonPSICurrency j)
		{
			PSICurrency psi = new PSICurrency();
			return psi;
		}
		public static PSIQuestObject Convert(JsonPSI.JsonPSIQuestObject j)
		{
			PSIQuestObject psi = new PSIQuestObject();
			return psi;
		}
		public static PSIItemSpecial Convert(JsonPSI.JsonPSIItemSpecial j)
		{
			PSIItemSpecial psi = new PSIItemSpecial();
			return psi;
		}
		/// <summary>
		/// Converts each decay entry in input order and appends it to the new object's list.
		/// </summary>
		public static PSIDecay Convert(JsonPSI.JsonPSIDecay j)
		{
			PSIDecay psi = new PSIDecay();
			psi.IsToxicWaste = j.IsToxicWaste;
			// Loops by Count, so an empty input list gives an object with no decay entries.
			for (int i = 0; i < j.JsonPSIDecaySingleInfos.Count; i++)
			{
				psi.PSIDecaySingleInfos.Add(Convert(j.JsonPSIDecaySingleInfos[i]));
			}
			return psi;
		}
		/// <summary>
		/// Both decay type strings are resolved through ItemContainerManager; the rotting time and
		/// states are copied as they are.
		/// </summary>
		public static PSIDecaySingleInfo Convert(JsonPSI.JsonPSIDecaySingleInfo j)
		{
			PSIDecaySingleInfo psi = new PSIDecaySingleInfo();
			psi.DecayPlaceType = ItemContainerManager.GetDecayPlaceType(j.DecayType);
			psi.DecayRotType = ItemContainerManager.GetDecayRotType(j.DecayRotType);
			psi.TimeRotting = j.TimeRotting;
			psi.States = j.States;
			return psi;
		}
		/// <summary>
		/// Craft settings are copied, and the required item units are rebuilt by
		/// ConvertPSIItemUnitsList from the saved ItemID and Count pairs.
		/// </summary>
		public static PSICraft Convert(JsonPSI.JsonPSICraft j)
		{
			PSICraft psi = new PSICraft();
			psi.ItemCount = j.ItemCount;
			psi.ProgressTime = j.ProgressTime;
			psi.SkillValue = j.SkillValue;
			psi.IsAutoSwitchAllowed = j.IsAutoSwitchAllowed;
			psi.PropertyStructItemUnitsRequired = ConvertPSIItemUnitsList(j.PSIItemUnits);
			return psi;
		}
		/// <summary>
		/// Each field holds a value set for the upgrade, copied field by field; the shield-related
		/// sets follow the same pattern as the plain defences.
		/// </summary>
		public static PSIUpgrade Convert(JsonPSI.JsonPSIUpgrade j)
		{
			PSIUpgrade psi = new PSIUpgrade();
			psi.IsUpgrade = j.IsUpgrade;
			psi.ProgressTimes = j.ProgressTimes;
			psi.SkillValues = j.SkillValues;
			psi.MeleeDamages = j.MeleeDamages;
			psi.MeleeForces = j.MeleeForces;
			psi.RangeDamages = j.RangeDamages;
			psi.RangeForces = j.RangeForces;
			psi.RangeSpeeds = j.RangeSpeeds;
			psi.RangeAccuracies = j.RangeAccuracies;
			psi.MeleeDefences = j.MeleeDefences;
			psi.RangeDefences = j.RangeDefences;
			psi.MeleeDamageReductions = j.MeleeDamageReductions;
			psi.RangeDamageReductions = j.RangeDamageReductions;
			psi.ExplosionDefences = j.ExplosionDefences;
			psi.FireDefences = j.FireDefences;
			psi.PoisoningDefences = j.PoisoningDefences;

			psi.MeleeShieldDefences = j.MeleeShieldDefences;
            psi.RangeShieldDefences = j.RangeShieldDefences;
            psi.MeleeShieldDamageReductions = j.MeleeShieldDamageReductions;
            psi.RangeShieldDamageReductions = j.RangeShieldDamageReductions;
            psi.ExplosionShieldDefences = j.ExplosionShieldDefences;
            psi.FireShieldDefences = j.FireShieldDefences;
            psi.PoisoningShieldDefences = j.PoisoningShieldDefences;

            return psi;
		}
		/// <summary>
		/// Same shape as the craft overload, but the converted item units go to
		/// PropertyStructItemUnitsSpawned rather than to required units.
		/// </summary>
		public static PSIDismantle Convert(JsonPSI.JsonPSIDismantle j)
		{
			PSIDismantle psi = new PSIDismantle();
			psi.ItemCount = j.ItemCount;
			psi.ProgressTime = j.ProgressTime;
			psi.SkillValue = j.SkillValue;
			psi.IsAutoSwitchAllowed = j.IsAutoSwitchAllowed;
			psi.PropertyStructItemUnitsSpawned = ConvertPSIItemUnitsList(j.PSIItemUnits);
			return psi;
		}
		/// <summary>
		/// Converts each burn info in input order; foreach needs the input list to be non-null.
		/// </summary>
		public static PSIResourceBurn Convert(JsonPSI.JsonPSIResourceBurn j)
		{
			PSIResourceBurn psi = new PSIResourceBurn();
			foreach (JsonPSI.JsonPSIResourceBurnInfo jpsiInfo in j.JsonPSIResourceBurnInfos)
			{
				psi.PSIResourceBurnInfos.Add(Convert(jpsiInfo));
			}
			return psi;
		}
		/// <summary>
		/// Plain copy of time, skill and required level.
		/// </summary>
		public static PSIResourceBurnInfo Convert(JsonPSI.JsonPSIResourceBurnInfo j)
		{
			PSIResourceBurnInfo psi = new PSIResourceBurnInfo();
			psi.Time = j.Time;
			psi.Skill = j.Skill;
			psi.RequiredLevel = j.RequiredLevel;
			return psi;
		}
		/// <summary>
		/// Loads the rocket prefab from its path; the projectile type is copied without lookup.
		/// </summary>
		public static PSIRocket Convert(JsonPSI.JsonPSIRocket j)
		{
			PSIRocket psi = new PSIRocket();
			psi.PrefabRocket = ItemLoader.LoadPrefab(j.PrefabRocket);
			psi.ProjectileType = j.ProjectileType;
			return psi;
		}
		/// <summary>
		/// Resolves the equipment type key, loads both prefabs and the blood effect textures, and
		/// builds the attribute list with ATT_MOD_CAUSE.UNKNOWN as the stated cause.
		/// </summary>
		public static PSIEquipment Convert(JsonPSI.JsonPSIEquipment j)
		{
			PSIEquipment psi = new PSIEquipment();
			psi.EquipmentType = EquipmentBase.GetEquipmentTypeFromKey(j.EquipmentType);
			psi.PrefabEquipment = ItemLoader.LoadPrefab(j.PrefabEquipment);
			psi.PrefabEquipment2 = ItemLoader.LoadPrefab(j.PrefabEquipment2);
			psi.TexturesBloodEffects = ItemLoader.LoadTextures2D(j.TexturesBloodEffects);
			psi.NpcAttributeInfos = ItemLoader.GetNpcAttributeInfosList(j.JsonNpcAttributeInfos, NpcAttributeManager.ATT_MOD_CAUSE.UNKNOWN);

			return psi;
		}
		/// <summary>
		/// Resolves the AI equipment type from its key and copies the value.
		/// </summary>
		public static PSIAIPlayerEquipment Convert(JsonPSI.JsonPSIAIPlayerEquipment j)
		{
			// Writes the resolved type and value to the log on every call; the key is looked up
			// once here and again for the assignment below.
			Log.Writeln(EquipmentBase.GetAIEquipmentTypeTypeByKey(j.AIEquipmentType) + " " + j.AIEquipmentValue);
			PSIAIPlayerEquipment psi = new PSIAIPlayerEquipment();
			
			psi.AIEquipmentType = EquipmentBase.GetAIEquipmentTypeTypeByKey(j.AIEquipmentType);
			psi.AIEquipmentValue = j.AIEquipmentValue;

			return psi;
		}

		public static PSICombatInfo ConvertCombatInfo(PSICombatInfo psi, JsonPSI.JsonPSICombatInfo j)
		{
			return psi;
		}


		/// <summary>
		/// Copies the injury values from the JSON record into a new object.
		/// </summary>
		public static PSICombatSEinjuryInfo Convert(JsonPSI.JsonPSICombatSEinjuryInfo j)
		{
			PSICombatSEinjuryInfo psi = new PSICombatSEinjuryInfo()
			{
				SEID = j.SEID,
				Damage = j.Damage,
				DamageBuildComponent = j.DamageBuildComponent,
				BleedingDamagePerMinute = j.BleedingDamagePerMinute,
				BleedingTime = j.BleedingTime,
				RecoverTime = j.RecoverTime,
				MedicateValue = j.MedicateValue,
			};
			if (psi.BleedingDamagePerMinute <= 0 && psi.BleedingDamagePerMinute > 0 || psi.BleedingDamagePerMinute > 0 && psi.BleedingDamagePerMinute <= 0)
			{
				throw new Exception("Load Bleeding invalid! ");
			}
			return psi;
		}
		/// <summary>
		/// Builds the ranged combat info; the JSON Range field becomes RangeMax, and the nested
		/// injury and skill records are converted by their own overloads.
		/// </summary>
		public static PSICombatInfoRange Convert(JsonPSI.JsonPSICombatInfoRange j)
		{
			PSICombatInfoRange psi = new PSICombatInfoRange()
			{
				ProjectileType = j.ProjectileType,
				RangeMax = j.Range,
				RangeHunting = j.RangeHunting,
				WeaponRangeForce = j.WeaponRangeForce,
				PSICombatSEinjuryInfo = ItemLoader.JsonPSI.Convert(j.JsonPSICombatSEinjuryInfo),
				PSICombatSkillInfo = ItemLoader.JsonPSI.Convert(j.JsonPSICombatSkillInfo),

			};
			// Each poisoning entry is converted and appended in input order.
			foreach (JsonPSI.JsonPSISEPoisoningInfo jinfo in j.JsonPSISEPoisoningInfos)
			{
				psi.PSISEPoisoningInfos.Add(Convert(jinfo));
			}
			ItemLoader.JsonPSI.ConvertCombatInfo(psi, j);

			return psi;
		}
		public static PSIItemDefenceInfo Convert(JsonPSI.JsonPSIItemDefenceInfo j)
		{
			PSIItemDefenceInfo psi = new PSIItemDefenceInfo()
			{

				FireDefence = j.FireDefence,
				ExplosionDefence = j.ExplosionDefence,
				AcidDefence = j.AcidDefence,

			};
			return psi;
		}
		/// <summary>
		/// Converts the min and max explosions through the JsonPSIExplosion overload, then appends
		/// each dynamic entry in input order.
		/// </summary>
		public static PSIExplosionDynamic Convert(JsonPSI.JsonPSIExplosionDynamic j)
		{
			PSIExplosionDynamic psi = new PSIExplosionDynamic()
			{
				PSIExplosionMin = Convert(j.JsonPSIExplosionMin),
				PSIExplosionMax = Convert(j.JsonPSIExplosionMax)

			};
			// Each dynamic entry carries a trigger value, a trigger factor and an explosion effect
			// ID, converted by the next overload.
			foreach (JsonPSI.JsonPSIExplosionDynamicInfo jinfo in j.JsonPSIExplosionDynamicInfos)
			{
				psi.PSIExplosionDynamicInfos.Add(Convert(jinfo));
			}
			return psi;
		}

		/// <summary>
		/// Plain copy of the trigger values and the effect ID.
		/// </summary>
		public static PSIExplosionDynamicInfo Convert(JsonPSI.JsonPSIExplosionDynamicInfo j)
		{
			PSIExplosionDynamicInfo psi = new PSIExplosionDynamicInfo()
			{

				TriggerValue = j.TriggerValue,
				TriggerFactor = j.TriggerFactor,
				ExplosionEffectID = j.ExplosionEffectID,

			};
			return psi;
		}
		/// <summary>
		/// Copies the damage and range values for each effect type, then converts the explosion's
		/// status entries.
		/// </summary>
		public static PSIExplosion Convert(JsonPSI.JsonPSIExplosion j)
		{
			PSIExplosion psi = new PSIExplosion()
			{

				IsDestroyTreeOnHit = j.IsDestroyTreeOnHit,
				ExplosionEffectID = j.ExplosionEffectID,
				ImmobilizedTime = j.ImmobilizedTime,
				ImmobolizedRange = j.ImmobolizedRange,

				ExplosionDamage = j.ExplosionDamage,
				ExplosionRange = j.ExplosionRange,
				FireDamage = j.FireDamage,
				FireRange = j.FireRange,
				IngniteDamage = j.IngniteDamage,
				IngniteRange = j.IngniteRange,
				AcidDamage = j.AcidDamage,
				AcidRange = j.AcidRange,
				FireSpawnRange = j.FireSpawnRange,
				FireBurnTime = j.FireBurnTime,
				FirePower = j.FirePower,
				FireIgniteTime = j.FireIgniteTime,
			};
			// Each status entry goes through the JsonPSIExplosionSE overload and is appended in
			// input order.
			foreach (JsonPSI.JsonPSIExplosionSE jinfo in j.JsonPSIExplosionSEs)
			{
				psi.PSIExplosionSEs.Add(Convert(jinfo));
			}
			return psi;
		}



		/// <summary>
		/// Copies the status ID and its values, including the component shock range, damage and
		/// over-powered value.
		/// </summary>
		public static PSIExplosionSE Convert(JsonPSI.JsonPSIExplosionSE j)
		{
			PSIExplosionSE psi = new PSIExplosionSE()
			{
				SEID = j.SEID,
				Value = j.Value,
				ValueDirectCreature = j.ValueDirectCreature,
				Range = j.Range,
				ComponentShockRange = j.ComponentShockRange,
				ComponentShockDamage = j.ComponentShockDamage,
				ComponentShockOverPoweredValue = j.ComponentShockOverPoweredValue,
			};
			return psi;
		}

		/// <summary>
		/// Plain copy of position, range, sound range, intensity and time; the field names Itensity
		/// are used as they are.
		/// </summary>
		public static PSIRadiationSource Convert(JsonPSI.JsonPSIRadiationSource j)
		{
			PSIRadiationSource psi = new PSIRadiationSource()
			{
				Position = j.Position,
				Range = j.Range,
				RangeSound = j.RangeSound,

				Itensity = j.Itensity,
				Time = j.Time,
			};
			return psi;
		}

		/// <summary>
		/// Plain copy of range, intensity and the three component shock values.
		/// </summary>
		public static PSIRadiationExplosion Convert(JsonPSI.JsonPSIRadiationExplosion j)
		{
			PSIRadiationExplosion psi = new PSIRadiationExplosion()
			{
				Range = j.Range,
				Itensity = j.Itensity,

				ComponentShockRange = j.ComponentShockRange,
				ComponentShockDamage = j.ComponentShockDamage,
				ComponentShockOverPoweredValue = j.ComponentShockOverPoweredValue,

			};
			return psi;
		}

		/// <summary>
		/// Plain copy of fire damage, ignite damage and burn time.
		/// </summary>
		public static PSICombatInfoFlame Convert(JsonPSI.JsonPSICombatInfoFlame j)
		{
			PSICombatInfoFlame psi = new PSICombatInfoFlame()
			{
				FireDamage = j.FireDamage,
				IngniteDamage = j.IngniteDamage,
				BurnTime = j.BurnTime,


			};
			return psi;
		}

		/// <summary>
		/// Melee counterpart of the ranged overload: copies force, speed and the AOE values,
		/// converts the injury and skill records, then appends the poisoning entries.
		/// </summary>
		public static PSICombatInfoMelee Convert(JsonPSI.JsonPSICombatInfoMelee j)
		{
			PSICombatInfoMelee psi = new PSICombatInfoMelee()
			{

				WeaponMeleeForce = j.WeaponMeleeForce,
				WeaponMeleeSpeed = j.WeaponMeleeSpeed,
				AnimationOffSet = j.AnimationOffSet,
				IsAOE = j.IsAOE,
				RangeAOE = j.RangeAOE,
				CoolDownAOE = j.CoolDownAOE,
				ChanceAOE = j.ChanceAOE,
				PSICombatSEinjuryInfo = ItemLoader.JsonPSI.Convert(j.JsonPSICombatSEinjuryInfo),
				PSICombatSkillInfo = ItemLoader.JsonPSI.Convert(j.JsonPSICombatSkillInfo),

			};
			// Poisoning entries are converted in input order, as in the ranged overload.
			foreach (JsonPSI.JsonPSISEPoisoningInfo jinfo in j.JsonPSISEPoisoningInfos)
			{
				psi.PSISEPoisoningInfos.Add(Convert(jinfo));
			}
			ItemLoader.JsonPSI.ConvertCombatInfo(psi, j);

			return psi;
		}
		/// <summary>
		/// Copies the seven plain weapon defence values and their seven shield counterparts one to
		/// one.
		/// </summary>
		public static PSICombatInfoDefence Convert(JsonPSI.JsonPSICombatInfoDefence j)
		{
			PSICombatInfoDefence psi = new PSICombatInfoDefence()
			{
				WeaponMeleeDefence = j.WeaponMeleeDefence,
				WeaponRangeDefence = j.WeaponRangeDefence,
				WeaponMeleeDamageReduction = j.WeaponMeleeDamageReduction,
				WeaponRangeDamageReduction = j.WeaponRangeDamageReduction,
				WeaponExplosionDefence = j.WeaponExplosionDefence,
				WeaponFireDefence = j.WeaponFireDefence,
				WeaponPoisoningDefence = j.WeaponPoisoningDefence,

				WeaponMeleeShieldDefence = j.WeaponMeleeShieldDefence,
				WeaponRangeShieldDefence = j.WeaponRangeShieldDefence,
				WeaponMeleeShieldDamageReduction = j.WeaponMeleeShieldDamageReduction,
				WeaponRangeShieldDamageReduction = j.WeaponRangeShieldDamageReduction,
				WeaponExplosionShieldDefence = j.WeaponExplosionShieldDefence,
				WeaponFireShieldDefence = j.WeaponFireShieldDefence,
				WeaponPoisoningShieldDefence = j.WeaponPoisoningShieldDefence,

			};
			return psi;
		}
		/// <summary>
		/// Plain copy of the two skill values, for creatures and for construction.
		/// </summary>
		public static PSICombatSkillInfo Convert(JsonPSI.JsonPSICombatSkillInfo j)
		{
			PSICombatSkillInfo psi = new PSICombatSkillInfo()
			{

				SkillValueCreature = j.SkillValueCreature,
				SkillValueConstruction = j.SkillValueConstruction,

			};

			return psi;
		}
		/// <summary>
		/// Holds only the material type.
		/// </summary>
		public static PSIWeaponShieldInfo Convert(JsonPSI.JsonPSIWeaponShieldInfo j)
		{
			PSIWeaponShieldInfo psi = new PSIWeaponShieldInfo()
			{
				MaterialType = j.MaterialType,
			};

			return psi;
		}
		/// <summary>
		/// Loads the second slot sprite, copies the bow timing values and converts the shot audio
		/// record.
		/// </summary>
		public static PSIWeaponBowInfo Convert(JsonPSI.JsonPSIWeaponBowInfo j)
		{
			PSIWeaponBowInfo psi = new PSIWeaponBowInfo()
			{
				SpriteSecondSlot = ItemLoader.LoadSprite(j.SpriteSecondSlot),
				ProjectileType = j.ProjectileType,
				ShootAccuracy = j.ShootAccuracy,
				AimingTime = j.AimingTime,
				BendTime = j.BendTime,
				CoolDownAfterShotTime = j.CoolDownAfterShotTime,
				PSIAudioInfoShot = Convert(j.PSIAudioInfoShot),
			};

			return psi;
		}
		/// <summary>
		/// Like the bow overload, but with burst settings (bullets per shot, extra bursts and the
		/// time between them) instead of bend and cooldown times.
		/// </summary>
		public static PSIWeaponGunInfo Convert(JsonPSI.JsonPSIWeaponGunInfo j)
		{
			PSIWeaponGunInfo psi = new PSIWeaponGunInfo()
			{
				SpriteSecondSlot = ItemLoader.LoadSprite(j.SpriteSecondSlot),
				ProjectileType = j.ProjectileType,
				ShootAccuracy = j.ShootAccuracy,
				AimingTime = j.AimingTime,
				BulletsPerShot = j.BulletsPerShot,
				AdditionalBursts = j.AdditionalBursts,
				TimeBetweenBursts = j.TimeBetweenBursts,
				PSIAudioInfoShot = Convert(j.PSIAudioInfoShot),

			};


			return psi;
		}
		/// <summary>
		/// Copies the timing, accuracy, speed and bullet count values and converts the shot audio
		/// record; no sprite is loaded here.
		/// </summary>
		public static PSIWeaponRPGInfo Convert(JsonPSI.JsonPSIWeaponRPGInfo j)
		{
			PSIWeaponRPGInfo psi = new PSIWeaponRPGInfo()
			{
				AimingTime = j.AimingTime,
				ReloadingTime = j.ReloadingTime,
				ShootAccuracy = j.ShootAccuracy,
				ShootSpeed = j.ShootSpeed,
				BulletsPerShot = j.BulletsPerShot,

				PSIAudioInfoShot = Convert(j.PSIAudioInfoShot),


			};
			return psi;
		}
		/// <summary>
		/// Plain copy of aiming time and item loss per second.
		/// </summary>
		public static PSIWeaponFlamethrowerInfo Convert(JsonPSI.JsonPSIWeaponFlamethrowerInfo j)
		{
			PSIWeaponFlamethrowerInfo psi = new PSIWeaponFlamethrowerInfo()
			{
				AimingTime = j.AimingTime,
				ItemLossPerSecond = j.ItemLossPerSecond,
			};
			return psi;
		}
		/// <summary>
		/// Returns a new instance with no fields set; the JSON record is not read.
		/// </summary>
		public static PSIWeaponMiniGunInfo Convert(JsonPSI.JsonPSIWeaponMiniGunInfo j)
		{
			PSIWeaponMiniGunInfo psi = new PSIWeaponMiniGunInfo()
			{
			};
			return psi;
		}
		/// <summary>
		/// Loads the second slot sprite and the thrown prefab, copies timing and count values, and
		/// converts the throw audio record.
		/// </summary>
		public static PSIWeaponThrowInfo Convert(JsonPSI.JsonPSIWeaponThrowInfo j)
		{
			PSIWeaponThrowInfo psi = new PSIWeaponThrowInfo()
			{
				SpriteSecondSlot = ItemLoader.LoadSprite(j.SpriteSecondSlot),
				AimingTime = j.AimingTime,
				InvisibleTime = j.InvisibleTime,
				ThrowPositionOffsetTime = j.ThrowPositionOffsetTime,
				PrefabThrow = ItemLoader.LoadPrefab(j.PrefabThrow),
				ProjectileType = j.ProjectileType,
				MaxEquipCount = j.MaxEquipCount,
				PSIAudioInfoThrow = Convert(j.PSIAudioInfoThrow),

			};
			return psi;
		}
		/// <summary>
		/// Copies the two flags, then turns each saved ammo unit into a runtime unit with
		/// SaveItemUnitResource.ConvertTo, in input order.
		/// </summary>
		public static PSIWeaponAmmoItemsInfo Convert(JsonPSI.JsonPSIWeaponAmmoItemsInfo j)
		{
			PSIWeaponAmmoItemsInfo psi = new PSIWeaponAmmoItemsInfo()
			{
				IsFuelUse = j.IsFuelUse,
				IsUseServerDelayUpdate = j.IsUseServerDelayUpdate,

			};
			for (int i=0; i<j.AmmoItems.Count; i++)
			{
				psi.AmmoItems.Add(SaveItemUnitResource.ConvertTo(j.AmmoItems[i]));
			}
			return psi;
		}

		/// <summary>
		/// Plain copy of the shell type, speed, spread factor and angular velocity.
		/// </summary>
		public static PSIWeaponShellInfo Convert(JsonPSI.JsonPSIWeaponShellInfo j)
		{
			PSIWeaponShellInfo psi = new PSIWeaponShellInfo()
			{

				ShellType = j.ShellType,
				ShellSpeed = j.ShellSpeed,
				ShellSpreadFactor = j.ShellSpreadFactor,
				ShellAngularVelocity = j.ShellAngularVelocity,

			};
			return psi;
		}
		/// <summary>
		/// Copies the consume values and converts each poisoning entry, appending them in input
		/// order.
		/// </summary>
		public static PSIConsume Convert(JsonPSI.JsonPSIConsume j)
		{
			PSIConsume psi = new PSIConsume()
			{
				ConsumeTime = j.ConsumeTime,
				ConsumeValue = j.ConsumeValue,
				CausingSMs = j.CausingSMs,
				IsAllowedBreakDown = j.IsAllowedBreakDown,
			};
			foreach (JsonPSI.JsonPSISEPoisoningInfo jinfo in j.SEPoisoningInfos)
			{
				psi.SEPoisoningInfos.Add(Convert(jinfo));

			}
			return psi;
		}

		/// <summary>
		/// Loads the valid and invalid job icon sprites from their paths.
		/// </summary>
		public static PSIJobIconInfo Convert(JsonPSI.JsonPSIJobIconInfo j)
		{
			PSIJobIconInfo psi = new PSIJobIconInfo()
			{
				SpriteValid = ItemLoader.LoadSprite(j.SpriteValid),
				SpriteInvalid = ItemLoader.LoadSprite(j.SpriteInvalid),

			};
			return psi;
		}

		/// <summary>
		/// Plain copy of the status ID, value and probability.
		/// </summary>
		public static PSISEPoisoningInfo Convert(JsonPSI.JsonPSISEPoisoningInfo j)
		{
			PSISEPoisoningInfo psi = new PSISEPoisoningInfo()
			{
				SEID = j.SEID,
				Value = j.Value,
				Probability = j.Probability,
			};
			return psi;
		}
		/// <summary>
		/// Loads the table slot prefab, resolves the food type key and copies the flags, then
		/// builds one cook info per JSON entry.
		/// </summary>
		public static PSIFood Convert(JsonPSI.JsonPSIFood j)
		{
			PSIFood psi = new PSIFood()
			{
				PrefabTableSlot = ItemLoader.LoadPrefab(j.PrefabTableSlot),
				DistPrefabTableSlot = j.DistPrefabTableSlot,

				FoodType = ItemFoodManager.GetFoodTypeFromKey(j.FoodType),
				IsRaw = j.IsRaw,
				IsAnimalFeed = j.IsAnimalFeed,
			};
			// For each cook entry, the object is added first and then filled through
			// psi.PSIFoodCookInfos[i], so index i matches the entry just added only while the new
			// PSIFood's list starts empty.
			for (int i=0; i<j.JsonPSIFoodCookInfos.Count; i++)
			{
				psi.PSIFoodCookInfos.Add(new PSIFoodCookInfo()
				{
					RequiredCount = j.JsonPSIFoodCookInfos[i].RequiredCount,
				});
				// Each food type string key in the entry is resolved to a food type and appended.
				foreach (string fkey in j.JsonPSIFoodCookInfos[i].FoodTypes)
				{
					psi.PSIFoodCookInfos[i].FoodTypes.Add(ItemFoodManager.GetFoodTypeFromKey(fkey));
				}
				// Each saved item unit in the entry is converted with
				// SaveItemUnitResource.ConvertTo and appended in input order.
				for (int k=0; k<j.JsonPSIFoodCookInfos[i].Items.Count; k++)
				{
					psi.PSIFoodCookInfos[i].Items.Add(SaveItemUnitResource.ConvertTo(j.JsonPSIFoodCookInfos[i].Items[k]));
				}
			}
			return psi;
		}
		/// <summary>
		/// Loads the prefab and resolves the consume type key through ItemFoodManager.
		/// </summary>
		public static PSISubstance Convert(JsonPSI.JsonPSISubstance j)
		{
			PSISubstance psi = new PSISubstance()
			{
				Prefab = ItemLoader.LoadPrefab(j.Prefab),
				ConsumeType = ItemFoodManager.GetConsumeTypeFromKey(j.ConsumeType),
			};
			return psi;
		}
		/// <summary>
		/// Resolves only the butcher type key; the JSON record holds nothing else that is read
		/// here.
		/// </summary>
		public static PSIButcher Convert(JsonPSI.JsonPSIButcher j)
		{
			PSIButcher psi = new PSIButcher()
			{
				ButcherType = ItemFoodManager.GetButcherTypeFromKey(j.ButcherType),

			};
			return psi;
		}
		/// <summary>
		/// Plain copy of the tool keys and the medicine values.
		/// </summary>
		public static PSIMedicine Convert(JsonPSI.JsonPSIMedicine j)
		{
			PSIMedicine psi = new PSIMedicine()
			{
				CToolKey = j.CToolKey,
				CToolKeyGround = j.CToolKeyGround,
				CToolKeySelf = j.CToolKeySelf,
				MedicineLevel = j.MedicineLevel,
				MedicateTime = j.MedicateTime,
				MedicineValue = j.MedicineValue,
				RadiationRemoveFactor = j.RadiationRemoveFactor,
				ModifierOnGround = j.ModifierOnGround,
			};
			return psi;
		}

		/// <summary>
		/// Resolves the clothes type key, loads the prefab, the sprite and the textures from their
		/// paths, and copies the color settings; the JSON TexturesBloodEffects field becomes
		/// TexturedBloodEffects.
		/// </summary>
		public static PSIClothesGeneral Convert(JsonPSI.JsonPSIClothesGeneral j)
		{
			PSIClothesGeneral psi = new PSIClothesGeneral()
			{
				ClothesType = PSIClothesGeneral.GetTypeFromKey(j.ClothesType),
				PrefabClothes = ItemLoader.LoadPrefab(j.PrefabClothes),
				SpriteSprite = ItemLoader.LoadSprite(j.SpriteSprite),
				TextureSprite = LoadTexture2D(j.TextureSprite),
				TextureBodyNormal = LoadTexture2D(j.TextureBodyNormal),
				TextureBodyMask = LoadTexture2D(j.TextureBodyMask),
				TexturedBloodEffects = ItemLoader.LoadTextures2D(j.TexturesBloodEffects),
				IsDisableTextureColor = j.IsDisableTextureColor,
				IsUseColorMask = j.IsUseColorMask,
				ColorsCount = j.ColorsCount,
				PreferedStartColorIndices = j.PreferedStartColorIndices,
				ColorKeys = j.ColorKeys,
				IsGlasses = j.IsGlasses,


			};
			return psi;
		}

		/// <summary>
		/// Shared by the craft and dismantle overloads: maps each saved ItemID and Count pair to a
		/// new PSIItemUnit in the same order, always returning a new list.
		/// </summary>
		static List<PSIItemUnit> ConvertPSIItemUnitsList(List<SaveItemUnitResource> saves)
		{
			List<PSIItemUnit> list = new List<PSIItemUnit>();
			// An empty input gives an empty list; foreach needs the input list to be non-null.
			foreach (SaveItemUnitResource s in saves)
			{
				list.Add(new PSIItemUnit()
				{
					IDItem = s.ItemID,
					Count = s.Count,
				});
			}
			return list;
		}



	}




}
