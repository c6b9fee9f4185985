/*
 * Declares serializable data classes nested in ItemLoader.JsonItems, one for each item category:
 * rockets, consumables, equipment and weapons, build components, terrain objects and mineral
 * resources. Each class extends a base and adds groups of settings, where each group is an
 * instance of a JsonPSI nested type. A derived class therefore carries the fields of every
 * ancestor; JsonItemWeaponRangeRPG, for example, holds its own groups plus those of
 * JsonItemWeaponRangeAmmo, JsonItemWeaponRange, JsonItemEquipment and JsonItemResource. Every
 * JsonPSI field has an initializer, so each group exists as soon as an object is constructed. The
 * classes hold data only, and JsonItemMineralResource's constructor is the one piece of logic.
 */
using System;

using UnityEngine;

public static partial class ItemLoader
{
	internal partial class JsonItems
	{
		/// <summary>
		/// Extends JsonItemResource with one key string and four JsonPSI groups: rocket, explosion
		/// and two radiation groups. KeyRadiationObject has no initializer, so on a new object it
		/// is null, while every group field is already set.
		/// </summary>
		[Serializable]
		public class JsonItemRocket : JsonItemResource
		{
			public string KeyRadiationObject;

			/// <summary>
			/// The explosion group type here is the same one used by JsonItemWeaponRangeRPG and
			/// JsonItemWeaponRangeThrow, but none of these classes derives from another, so each
			/// declares the field separately.
			/// </summary>
			public JsonPSI.JsonPSIRocket JsonPSIRocket = new JsonPSI.JsonPSIRocket();

			public JsonPSI.JsonPSIExplosion JsonPSIExplosion = new JsonPSI.JsonPSIExplosion();

			public JsonPSI.JsonPSIRadiationSource AmmoPSIRadiationSource = new JsonPSI.JsonPSIRadiationSource();

			public JsonPSI.JsonPSIRadiationExplosion AmmoPSIRadiationExplosion = new JsonPSI.JsonPSIRadiationExplosion();
		}

		/// <summary>
		/// Base class for JsonItemFood and JsonItemSubstance. Both inherit the consume and job icon
		/// groups declared here, so a change to these two fields affects both subclasses.
		/// </summary>
		[Serializable]
		public class JsonItemConsumable : JsonItemResource
		{
			public JsonPSI.JsonPSIConsume JsonPSIConsume = new JsonPSI.JsonPSIConsume();
			
			public JsonPSI.JsonPSIJobIconInfo JsonPSIJobIconInfo = new JsonPSI.JsonPSIJobIconInfo();
		}
		
		/// <summary>
		/// Carries three groups in all: the two inherited from JsonItemConsumable plus the food
		/// group.
		/// </summary>
		[Serializable]
		public class JsonItemFood : JsonItemConsumable
		{
			public JsonPSI.JsonPSIFood JsonPSIFood = new JsonPSI.JsonPSIFood();
		}

		/// <summary>
		/// Alongside the substance group it holds a tool effect group of the same JsonPSI type that
		/// JsonItemBuildComponent declares.
		/// </summary>
		[Serializable]
		public class JsonItemSubstance : JsonItemConsumable
		{
			public JsonPSI.JsonPSISubstance JsonPSISubstance = new JsonPSI.JsonPSISubstance();
			
			public JsonPSI.JsonPSIToolEffectInfo JsonPSIToolEffectInfo = new JsonPSI.JsonPSIToolEffectInfo();
		}

		/// <summary>
		/// Derives from JsonItemResource directly rather than from JsonItemConsumable, so it
		/// carries no consume or job icon group.
		/// </summary>
		[Serializable]
		public class JsonItemButcher : JsonItemResource
		{
			public JsonPSI.JsonPSIButcher JsonPSIButcher = new JsonPSI.JsonPSIButcher();
		}

		/// <summary>
		/// Like JsonItemButcher, this extends JsonItemResource directly and adds a single group,
		/// with no consume data inherited.
		/// </summary>
		[Serializable]
		public class JsonItemMedicine : JsonItemResource
		{
			public JsonPSI.JsonPSIMedicine JsonPSIMedicine = new JsonPSI.JsonPSIMedicine();
		}

		/// <summary>
		/// Base for JsonItemBodyArmor and for the whole weapon hierarchy. Every melee, block and
		/// ranged weapon type inherits these two groups.
		/// </summary>
		[Serializable]
		public class JsonItemEquipment : JsonItemResource
		{
			public JsonPSI.JsonPSIEquipment JsonPSIEquipment = new JsonPSI.JsonPSIEquipment();
			
			public JsonPSI.JsonPSIAIPlayerEquipment JsonPSIAIPlayerEquipment = new JsonPSI.JsonPSIAIPlayerEquipment();
		}

		/// <summary>
		/// Declares the same two group types as JsonItemWeaponBlock: defence and shield info.
		/// Neither class derives from the other, so code that checks for one type does not match
		/// the other.
		/// </summary>
		[Serializable]
		public class JsonItemBodyArmor : JsonItemEquipment
		{
			public JsonPSI.JsonPSICombatInfoDefence JsonPSICombatInfoDefence = new JsonPSI.JsonPSICombatInfoDefence();
			
			public JsonPSI.JsonPSIWeaponShieldInfo JsonPSIWeaponShieldInfo = new JsonPSI.JsonPSIWeaponShieldInfo();
		}

		/// <summary>
		/// Melee weapons add a defence, a melee and a combat skill group to the two equipment
		/// groups they inherit, five groups in total.
		/// </summary>
		[Serializable]
		public class JsonItemWeaponMeele : JsonItemEquipment
		{
			public JsonPSI.JsonPSICombatInfoDefence JsonPSICombatInfoDefence = new JsonPSI.JsonPSICombatInfoDefence();
			
			public JsonPSI.JsonPSICombatInfoMelee JsonPSICombatInfoMelee = new JsonPSI.JsonPSICombatInfoMelee();
			
			public JsonPSI.JsonPSICombatSkillInfo JsonPSICombatSkillInfo = new JsonPSI.JsonPSICombatSkillInfo();
		}
		
		/// <summary>
		/// Holds the defence and shield groups and no melee data, unlike JsonItemWeaponMeele.
		/// </summary>
		[Serializable]
		public class JsonItemWeaponBlock : JsonItemEquipment
		{
			public JsonPSI.JsonPSICombatInfoDefence JsonPSICombatInfoDefence = new JsonPSI.JsonPSICombatInfoDefence();

			public JsonPSI.JsonPSIWeaponShieldInfo JsonPSIWeaponShieldInfo = new JsonPSI.JsonPSIWeaponShieldInfo();
		}

		/// <summary>
		/// Base for bow, gun, ammo-fed and thrown weapons. It carries a melee group as well as a
		/// range group, so every ranged type inherits both, along with defence and combat skill.
		/// </summary>
		[Serializable]
		public class JsonItemWeaponRange : JsonItemEquipment
		{
			public JsonPSI.JsonPSICombatInfoDefence JsonPSICombatInfoDefence = new JsonPSI.JsonPSICombatInfoDefence();
			
			public JsonPSI.JsonPSICombatInfoMelee JsonPSICombatInfoMelee = new JsonPSI.JsonPSICombatInfoMelee();
			
			public JsonPSI.JsonPSICombatInfoRange JsonPSICombatInfoRange = new JsonPSI.JsonPSICombatInfoRange();
			
			public JsonPSI.JsonPSICombatSkillInfo JsonPSICombatSkillInfo = new JsonPSI.JsonPSICombatSkillInfo();
		}

		/// <summary>
		/// Adds only a bow info group, which gives six groups: four from JsonItemWeaponRange and
		/// two from JsonItemEquipment.
		/// </summary>
		[Serializable]
		public class JsonItemWeaponRangeBow : JsonItemWeaponRange
		{
			public JsonPSI.JsonPSIWeaponBowInfo JsonPSIWeaponBowInfo = new JsonPSI.JsonPSIWeaponBowInfo();
		}

		/// <summary>
		/// Declares gun and shell groups. JsonItemWeaponRangeMiniGun and
		/// JsonItemBuildComponentTurret declare the same two types on their own rather than
		/// inheriting them from here.
		/// </summary>
		[Serializable]
		public class JsonItemWeaponRangeGun : JsonItemWeaponRange
		{
			public JsonPSI.JsonPSIWeaponGunInfo JsonPSIWeaponGunInfo = new JsonPSI.JsonPSIWeaponGunInfo();
			
			public JsonPSI.JsonPSIWeaponShellInfo JsonPSIWeaponShellInfo = new JsonPSI.JsonPSIWeaponShellInfo();
		}

		/// <summary>
		/// Base for RPG, flamethrower and minigun types. All three inherit the ammo items group
		/// declared here, and JsonItemBuildComponentArtillery declares the same group type
		/// separately.
		/// </summary>
		[Serializable]
		public class JsonItemWeaponRangeAmmo : JsonItemWeaponRange
		{
			public JsonPSI.JsonPSIWeaponAmmoItemsInfo JsonPSIWeaponAmmoItemsInfo = new JsonPSI.JsonPSIWeaponAmmoItemsInfo();
		}

		/// <summary>
		/// Adds an RPG info group and an explosion group on top of the ammo-fed weapon fields.
		/// </summary>
		[Serializable]
		public class JsonItemWeaponRangeRPG : JsonItemWeaponRangeAmmo
		{
			public JsonPSI.JsonPSIWeaponRPGInfo JsonPSIWeaponRPGInfo = new JsonPSI.JsonPSIWeaponRPGInfo();

			public JsonPSI.JsonPSIExplosion JsonPSIExplosion = new JsonPSI.JsonPSIExplosion();
		}

		/// <summary>
		/// Adds a flame combat group and a flamethrower info group. It still inherits the range and
		/// melee combat groups from JsonItemWeaponRange.
		/// </summary>
		[Serializable]
		public class JsonItemWeaponRangeFlamethrower : JsonItemWeaponRangeAmmo
		{
			public JsonPSI.JsonPSICombatInfoFlame JsonPSICombatInfoFlame = new JsonPSI.JsonPSICombatInfoFlame();
			
			public JsonPSI.JsonPSIWeaponFlamethrowerInfo JsonPSIWeaponFlamethrowerInfo = new JsonPSI.JsonPSIWeaponFlamethrowerInfo();
		}

		/// <summary>
		/// Derives from JsonItemWeaponRangeAmmo, not from JsonItemWeaponRangeGun. It therefore
		/// declares its own gun and shell fields, and a type check for JsonItemWeaponRangeGun does
		/// not match it.
		/// </summary>
		[Serializable]
		public class JsonItemWeaponRangeMiniGun : JsonItemWeaponRangeAmmo
		{
			public JsonPSI.JsonPSIWeaponGunInfo JsonPSIWeaponGunInfo = new JsonPSI.JsonPSIWeaponGunInfo();
			
			public JsonPSI.JsonPSIWeaponShellInfo JsonPSIWeaponShellInfo = new JsonPSI.JsonPSIWeaponShellInfo();
			
			public JsonPSI.JsonPSIWeaponMiniGunInfo JsonPSIWeaponMiniGunInfo = new JsonPSI.JsonPSIWeaponMiniGunInfo();
		}

		/// <summary>
		/// Thrown weapons extend JsonItemWeaponRange directly, so they carry no ammo items group.
		/// The explosion group they declare is the same type that rockets and RPGs use.
		/// </summary>
		[Serializable]
		public class JsonItemWeaponRangeThrow : JsonItemWeaponRange
		{
			public JsonPSI.JsonPSIWeaponThrowInfo JsonPSIWeaponThrowInfo = new JsonPSI.JsonPSIWeaponThrowInfo();

			public JsonPSI.JsonPSIExplosion JsonPSIExplosion = new JsonPSI.JsonPSIExplosion();
		}

		/// <summary>
		/// Extends JsonItem directly instead of JsonItemResource, so it does not inherit anything
		/// that JsonItemResource declares. Its only group is the general clothes group.
		/// </summary>
		[Serializable]
		public class JsonItemClothes : JsonItem
		{
			public JsonPSI.JsonPSIClothesGeneral JsonPSIClothesGeneral = new JsonPSI.JsonPSIClothesGeneral();
		}
		
		/// <summary>
		/// Base for every JsonItemBuildComponent* class. It declares seventeen groups, and each
		/// subclass inherits all of them. A new turret object, for example, creates these seventeen
		/// groups plus its own four, twenty-one in total.
		/// </summary>
		[Serializable]
		public class JsonItemBuildComponent : JsonItem
		{
			public JsonPSI.JsonPSIBuildGeneral JsonPSIBuildGeneral = new JsonPSI.JsonPSIBuildGeneral();
			
			public JsonPSI.JsonPSIBuildBlockInfo JsonPSIBuildBlockInfo = new JsonPSI.JsonPSIBuildBlockInfo();

			public JsonPSI.JsonPSIBuildInfo JsonPSIBuildInfo = new JsonPSI.JsonPSIBuildInfo();
			
			public JsonPSI.JsonPSIBuildRepairInfo JsonPSIBuildRepairInfo = new JsonPSI.JsonPSIBuildRepairInfo();
			
			public JsonPSI.JsonPSIBuildWeatherInfo JsonPSIBuildWeatherInfo = new JsonPSI.JsonPSIBuildWeatherInfo();
			
			public JsonPSI.JsonPSIBuildFailInfo JsonPSIBuildFailInfo = new JsonPSI.JsonPSIBuildFailInfo();
			
			public JsonPSI.JsonPSIBuildStatus JsonPSIBuildStatus = new JsonPSI.JsonPSIBuildStatus();
			
			public JsonPSI.JsonPSIBuildRoomInfo JsonPSIBuildRoomInfo = new JsonPSI.JsonPSIBuildRoomInfo();
			
			public JsonPSI.JsonPSIBuildModules JsonPSIBuildModules = new JsonPSI.JsonPSIBuildModules();
			
			public JsonPSI.JsonPSIBuildDefenceInfo JsonPSIBuildDefenceInfo = new JsonPSI.JsonPSIBuildDefenceInfo();
			
			public JsonPSI.JsonPSIBuildFunctionInfo JsonPSIBuildFunctionInfo = new JsonPSI.JsonPSIBuildFunctionInfo();
			
			public JsonPSI.JsonPSIBuildExplosionInfo JsonPSIBuildExplosionInfo = new JsonPSI.JsonPSIBuildExplosionInfo();
			
			/// <summary>
			/// This tool effect group has the same type as the one in JsonItemSubstance.
			/// </summary>
			public JsonPSI.JsonPSIToolEffectInfo JsonPSIToolEffectInfo = new JsonPSI.JsonPSIToolEffectInfo();

			public JsonPSI.JsonPSIBuildAttackReactInfo JsonPSIBuildAttackReactInfo = new JsonPSI.JsonPSIBuildAttackReactInfo();
			
			public JsonPSI.JsonPSIItemDefenceInfo JsonPSIItemDefenceInfo = new JsonPSI.JsonPSIItemDefenceInfo();
			
			/// <summary>
			/// The fire burn group type also appears on JsonItemTerrainPlant and
			/// JsonItemTerrainTree, each declared separately.
			/// </summary>
			public JsonPSI.JsonPSIFireBurnInfo JsonPSIFireBurnInfo = new JsonPSI.JsonPSIFireBurnInfo();
			
			public JsonPSI.JsonPSIBCMBurnInfo JsonPSIBCMBurnInfo = new JsonPSI.JsonPSIBCMBurnInfo();
		}

		/// <summary>
		/// Adds a test target group to the inherited build component groups.
		/// </summary>
		[Serializable]
		public class JsonItemBuildComponentTestTarget : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildTestTargetInfo JsonPSIBuildTestTargetInfo = new JsonPSI.JsonPSIBuildTestTargetInfo();
		}

		/// <summary>
		/// Holds range combat, gun and shell groups of the same types the ranged weapons use, but
		/// it sits in the build component hierarchy and not under JsonItemEquipment.
		/// </summary>
		[Serializable]
		public class JsonItemBuildComponentTurret : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentTurret JsonPSIBuildComponentTurret = new JsonPSI.JsonPSIBuildComponentTurret();
			
			public JsonPSI.JsonPSICombatInfoRange JsonPSICombatInfoRange = new JsonPSI.JsonPSICombatInfoRange();
			
			public JsonPSI.JsonPSIWeaponGunInfo JsonPSIWeaponGunInfo = new JsonPSI.JsonPSIWeaponGunInfo();
			
			public JsonPSI.JsonPSIWeaponShellInfo JsonPSIWeaponShellInfo = new JsonPSI.JsonPSIWeaponShellInfo();
		}

		[Serializable]
		public class JsonItemBuildComponentWeatherForecastMachine : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentWeatherForecastMachine JsonPSIBuildComponentWeatherForecastMachine = new JsonPSI.JsonPSIBuildComponentWeatherForecastMachine();
		}

		[Serializable]
		public class JsonItemBuildComponentSprinkler : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentSprinkler JsonPSIBuildComponentSprinkler = new JsonPSI.JsonPSIBuildComponentSprinkler();
		}

		[Serializable]
		public class JsonItemBuildComponentColonyStone : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentColonyStone JsonPSIBuildComponentColonyStone = new JsonPSI.JsonPSIBuildComponentColonyStone();
		}

		[Serializable]
		public class JsonItemBuildComponentNest : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentNest JsonPSIBuildComponentNest = new JsonPSI.JsonPSIBuildComponentNest();
		}

		[Serializable]
		public class JsonItemBuildComponentLightningProtector : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentLightningProtector JsonPSIBuildComponentLightningProtector = new JsonPSI.JsonPSIBuildComponentLightningProtector();
		}

		[Serializable]
		public class JsonItemBuildComponentResourceScanner : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentResourceScanner JsonPSIBuildComponentResourceScanner = new JsonPSI.JsonPSIBuildComponentResourceScanner();
		}

		[Serializable]
		public class JsonItemBuildComponentDeepDrilling : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentDeepDrilling JsonPSIBuildComponentDeepDrilling = new JsonPSI.JsonPSIBuildComponentDeepDrilling();
		}

		[Serializable]
		public class JsonItemBuildComponentDisposal : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentDisposal JsonPSIBuildComponentDisposal = new JsonPSI.JsonPSIBuildComponentDisposal();
		}

		[Serializable]
		public class JsonItemBuildComponentReactorComponent : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentReactorComponent JsonPSIBuildComponentReactorComponent = new JsonPSI.JsonPSIBuildComponentReactorComponent();
		}

		/// <summary>
		/// Pairs an artillery weapon group with an ammo items group, the same type that
		/// JsonItemWeaponRangeAmmo declares.
		/// </summary>
		[Serializable]
		public class JsonItemBuildComponentArtillery : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentArtillery JsonPSIBuildComponentArtillery = new JsonPSI.JsonPSIBuildComponentArtillery();
			
			public JsonPSI.JsonPSIWeaponArtilleryInfo JsonPSIWeaponArtilleryInfo = new JsonPSI.JsonPSIWeaponArtilleryInfo();
			
			public JsonPSI.JsonPSIWeaponAmmoItemsInfo JsonPSIWeaponAmmoItemsInfo = new JsonPSI.JsonPSIWeaponAmmoItemsInfo();
		}

		[Serializable]
		public class JsonItemBuildComponentGrave : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentGrave JsonPSIBuildComponentGrave = new JsonPSI.JsonPSIBuildComponentGrave();
		}

		[Serializable]
		public class JsonItemBuildComponentFeeder : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentFeeder JsonPSIBuildComponentFeeder = new JsonPSI.JsonPSIBuildComponentFeeder();
		}

		[Serializable]
		public class JsonItemBuildComponentAnimalCage : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentAnimalCage JsonPSIBuildComponentAnimalCage = new JsonPSI.JsonPSIBuildComponentAnimalCage();
		}

		/// <summary>
		/// Adds a single bed info group to the inherited build component groups.
		/// </summary>
		[Serializable]
		public class JsonItemBuildComponentBed : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildBedInfo JsonPSIBuildBedInfo = new JsonPSI.JsonPSIBuildBedInfo();
		}

		/// <summary>
		/// Declares no fields and carries only what JsonItemBuildComponent holds. The type itself
		/// is what sets it apart.
		/// </summary>
		[Serializable]
		public class JsonItemBuildComponentFurniture : JsonItemBuildComponent
		{
		}
		
		/// <summary>
		/// Declares a single notice board group. Like the entertainment, wall, gathering point,
		/// interaction, radio and space program types that follow, it marks that field with
		/// SerializeField.
		/// </summary>
		[Serializable]
		public class JsonItemBuildComponentNoticeBoard : JsonItemBuildComponent
		{
			[SerializeField]
			public JsonPSI.JsonPSIBuildNoticeBoardInfo JsonPSIBuildNoticeBoardInfo = new JsonPSI.JsonPSIBuildNoticeBoardInfo();
		}

		[Serializable]
		public class JsonItemBuildComponentEntertainment : JsonItemBuildComponent
		{
			[SerializeField]
			public JsonPSI.JsonPSIBuildEntertainmentInfo JsonPSIBuildEntertainmentInfo = new JsonPSI.JsonPSIBuildEntertainmentInfo();
		}
		
		[Serializable]
		public class JsonItemBuildComponentOnWall : JsonItemBuildComponent
		{
			[SerializeField]
			public JsonPSI.JsonPSIBuildOnWallPictureInfo JsonPSIBuildOnWallPictureInfo = new JsonPSI.JsonPSIBuildOnWallPictureInfo();
		}

		[Serializable]
		public class JsonItemBuildComponentGatheringPoint : JsonItemBuildComponent
		{
			[SerializeField]
			public JsonPSI.JsonPSIBuildGatheringPointInfo JsonPSIBuildGatheringPointInfo = new JsonPSI.JsonPSIBuildGatheringPointInfo();
		}

		[Serializable]
		public class JsonItemBuildComponentInteraction : JsonItemBuildComponent
		{
			[SerializeField]
			public JsonPSI.JsonPSIBuildInteractionInfo JsonPSIBuildInteractionInfo = new JsonPSI.JsonPSIBuildInteractionInfo();
		}

		[Serializable]
		public class JsonItemBuildComponentRadioComponent : JsonItemBuildComponent
		{
			[SerializeField]
			public JsonPSI.JsonPSIBuildRadioComponentInfo JsonPSIBuildRadioComponentInfo = new JsonPSI.JsonPSIBuildRadioComponentInfo();
		}
		
		[Serializable]
		public class JsonItemBuildComponentSpaceProgram : JsonItemBuildComponent
		{
			[SerializeField]
			public JsonPSI.JsonPSIBuildSpaceProgramInfo JsonPSIBuildSpaceProgramInfo = new JsonPSI.JsonPSIBuildSpaceProgramInfo();
		}

		/// <summary>
		/// Door and window types each add one info group of their own to the build component
		/// fields.
		/// </summary>
		[Serializable]
		public class JsonItemBuildComponentDoor : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildDoorInfo JsonPSIBuildDoorInfo = new JsonPSI.JsonPSIBuildDoorInfo();
		}

		[Serializable]
		public class JsonItemBuildComponentWindow : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildWindowInfo JsonPSIBuildWindowInfo = new JsonPSI.JsonPSIBuildWindowInfo();
		}

		/// <summary>
		/// Adds a craft info group. JsonItemBuildComponentResourceBurner below adds a resource burn
		/// group in the same way.
		/// </summary>
		[Serializable]
		public class JsonItemBuildComponentCraft : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildCraftInfo JsonPSIBuildCraftInfo = new JsonPSI.JsonPSIBuildCraftInfo();
		}

		[Serializable]
		public class JsonItemBuildComponentResourceBurner : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildResourceBurnInfo JsonPSIBuildResourceBurnInfo = new JsonPSI.JsonPSIBuildResourceBurnInfo();
		}

		/// <summary>
		/// Fence and battlement both declare a cover info group of the same type, each in its own
		/// class.
		/// </summary>
		[Serializable]
		public class JsonItemBuildComponentFence : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentFence JsonPSIBuildComponentFence = new JsonPSI.JsonPSIBuildComponentFence();
			
			public JsonPSI.JsonPSIBuildComponentCoverInfo JsonPSIBuildComponentCoverInfo = new JsonPSI.JsonPSIBuildComponentCoverInfo();
		}

		[Serializable]
		public class JsonItemBuildComponentBattlement : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildComponentBattlement JsonPSIBuildComponentBattlement = new JsonPSI.JsonPSIBuildComponentBattlement();
			
			public JsonPSI.JsonPSIBuildComponentCoverInfo JsonPSIBuildComponentCoverInfo = new JsonPSI.JsonPSIBuildComponentCoverInfo();
		}

		/// <summary>
		/// This and the next four power and cooling types declare no fields. Each holds exactly the
		/// JsonItemBuildComponent groups and differs from the others only by type.
		/// </summary>
		[Serializable]
		public class JsonItemBuildComponentPowerSwitch : JsonItemBuildComponent
		{
		}

		[Serializable]
		public class JsonItemBuildComponentPowerMPConnector : JsonItemBuildComponent
		{
		}

		[Serializable]
		public class JsonItemBuildComponentPowerGenerator : JsonItemBuildComponent
		{
		}

		[Serializable]
		public class JsonItemBuildComponentPowerBattery : JsonItemBuildComponent
		{
		}

		[Serializable]
		public class JsonItemBuildComponentCoolingSystem : JsonItemBuildComponent
		{
		}

		/// <summary>
		/// Adds a science info group to the build component fields.
		/// </summary>
		[Serializable]
		public class JsonItemBuildComponentScience : JsonItemBuildComponent
		{
			public JsonPSI.JsonPSIBuildScienceInfo JsonPSIBuildScienceInfo = new JsonPSI.JsonPSIBuildScienceInfo();
		}

		/// <summary>
		/// Extends JsonItem directly. It shares the like-temperature and fire burn group types with
		/// JsonItemTerrainTree, but its fire info group has a type specific to plants.
		/// </summary>
		[Serializable]
		public class JsonItemTerrainPlant : JsonItem
		{
			public JsonPSI.JsonPSITerrainPlant JsonPSITerrainPlant = new JsonPSI.JsonPSITerrainPlant();
			
			public JsonPSI.JsonPSITerrainPlantStatusInfo JsonPSITerrainPlantStatusInfo = new JsonPSI.JsonPSITerrainPlantStatusInfo();
			
			public JsonPSI.JsonPSILikeTemperature JsonPSILikeTemperature = new JsonPSI.JsonPSILikeTemperature();

			public JsonPSI.JsonPSITerrainPlantFireInfo JsonPSITerrainPlantFireInfo = new JsonPSI.JsonPSITerrainPlantFireInfo();

			public JsonPSI.JsonPSIFireBurnInfo JsonPSIFireBurnInfo = new JsonPSI.JsonPSIFireBurnInfo();
		}

		/// <summary>
		/// Rock and grass each extend JsonItem with a single group of their own.
		/// </summary>
		[Serializable]
		public class JsonItemTerrainRock : JsonItem
		{
			public JsonPSI.JsonPSITerrainRock JsonPSITerrainRock = new JsonPSI.JsonPSITerrainRock();
		}

		[Serializable]
		public class JsonItemTerrainGrass : JsonItem
		{
			public JsonPSI.JsonPSITerrainGrass JsonPSITerrainGrass = new JsonPSI.JsonPSITerrainGrass();
		}

		/// <summary>
		/// Trees keep separate fire info and burn info groups, each with a type specific to trees,
		/// in addition to the shared fire burn group.
		/// </summary>
		[Serializable]
		public class JsonItemTerrainTree : JsonItem
		{
			public JsonPSI.JsonPSITerrainTree JsonPSITerrainTree = new JsonPSI.JsonPSITerrainTree();
			
			public JsonPSI.JsonPSILikeTemperature JsonPSILikeTemperature = new JsonPSI.JsonPSILikeTemperature();

			public JsonPSI.JsonPSITerrainTreeFireInfo JsonPSITerrainTreeFireInfo = new JsonPSI.JsonPSITerrainTreeFireInfo();

			public JsonPSI.JsonPSITerrainTreeBurnInfo JsonPSITerrainTreeBurnInfo = new JsonPSI.JsonPSITerrainTreeBurnInfo();

			public JsonPSI.JsonPSIFireBurnInfo JsonPSIFireBurnInfo = new JsonPSI.JsonPSIFireBurnInfo();
		}

		/// <summary>
		/// Unlike the other classes, this one holds plain values instead of JsonPSI groups, and it
		/// sets some defaults in a constructor.
		/// </summary>
		[Serializable]
		public class JsonItemMineralResource : JsonItem
		{
			/// <summary>
			/// Vector2 is a struct, so without the constructor this field would start at (0, 0).
			/// The constructor gives it (1, 1) instead.
			/// </summary>
			public Vector2 DespositModifier;
			/// <summary>
			/// Title, Sprite and Type have no initializer, so they are null on a new object until
			/// assigned.
			/// </summary>
			public string Title;
			
			public string Sprite;
			
			public int ID;
			
			public string Type;
			
			/// <summary>
			/// The initializer and the constructor both assign 1. A new object therefore starts
			/// with 1 whichever of the two runs last.
			/// </summary>
			public float Probability = 1f;
			
			/// <summary>
			/// These ints and the float have no initializer, so each starts at 0 until assigned.
			/// </summary>
			public int ItemIDGet;
			
			public int ItemCountGet;
			
			public float ItemTimeGet;
			
			public int ItemCountPickUpInit;

			/// <summary>
			/// C# runs field initializers before the constructor body. A new instance therefore
			/// ends with Probability 1 and DespositModifier (1, 1), so reading x and y gives 1 and
			/// 1 rather than 0 and 0.
			/// </summary>
			public JsonItemMineralResource()
			{
				Probability = 1f;
				DespositModifier = new Vector2(1f, 1f);
			}
		}
	}
}
