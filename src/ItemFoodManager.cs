/*
 * Ranks food items for a colonist, prisoner or pet, and maps food, consume and butcher keys to
 * enums, names and icons. Each list builder fetches food items from the container manager and has
 * a private scoring method write a sort score into each item's PSIFood. It then sorts with
 * FoodComparer, so the lowest score comes first and cooked food beats raw food on ties. Scores
 * live on the shared item objects, so every builder overwrites them and the most recent build
 * decides what any later reader sees. The static icon tables return sprites only after the
 * LoadBack methods have filled them, and the spawn methods place or remove consumed food on
 * tables, cages or the npc while toggling the carried-item holder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Only PrefabPan and GetRightPan need an instance; every other member is static and can be called
/// without one.
/// </summary>
public class ItemFoodManager : MonoBehaviour
{
    public enum CONSUME_TYPE : int
    {
        DRINK = 0
    }

    /// <summary>
    /// The numeric values double as default sort scores. Scoring starts each item at its enum value
    /// (0..21) and overrides only selected types with negatives, so an unscored type such as BERRY
    /// (9) sorts after every overridden one.
    /// </summary>
    public enum FOOD_TYPE : int
    {
        MEAL_MEAT_BREAD_SPICE = 0,
        MEAL_VEGETABLE_BREAD_SPICE = 1,
        MEAL_BREAD_BREAD_SPICE = 2,
        MEAL_MEAT_BREAD = 3,
        MEAL_VEGETABLE_BREAD = 4,
        MEAL_BREAD_BREAD = 5,
        MEAL_VEGETABLE = 6,
        MEAL_MEAT = 7,
        MEAL_BREAD = 8,
        BERRY = 9,
        MEAT = 10,
        VEGETABLE = 11,
        BREAD = 12,
        SPICE = 13,
        INSECTMEAT = 14,
        SNAILMEAT = 15,
        MEAL_HUMANMEAT = 16,
        HUMANMEAT = 17,
        ANIMALFEED_PLANTS = 18,
        ANIMALFEED_MEAT = 19,
        ANIMALFEED_HUMANMEAT = 20,
        NOT_AUTO_CONSUME = 21
    }

    /// <summary>
    /// An npc's FoodFocus is cast to this enum to choose which meal family the scoring puts first.
    /// </summary>
    public enum NUTRITION_TYPE : int
    {
        MEAT = 0,
        VEGETABLES = 1,
        BREAD = 2,
        HUMANMEAT = 3
    }

    public enum BUTCHER_TYPE : int
    {
        COLONIST = 0,
        ANIMAL = 1,
        INSECT = 2
    }

    /// <summary>
    /// Parses case-insensitively by upper-casing the key. Any failure, including an unknown name or
    /// a null key (ToUpperInvariant throws inside the try), falls back to DRINK, the only member.
    /// Enum.Parse also accepts numeric strings.
    /// </summary>
    public static CONSUME_TYPE GetConsumeTypeFromKey(string key)
    {
        try
        {
            return (CONSUME_TYPE)Enum.Parse(typeof(CONSUME_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return CONSUME_TYPE.DRINK;
        }
    }

    /// <summary>
    /// Same scheme as GetConsumeTypeFromKey; unknown or null keys become COLONIST.
    /// </summary>
    public static BUTCHER_TYPE GetButcherTypeFromKey(string key)
    {
        try
        {
            return (BUTCHER_TYPE)Enum.Parse(typeof(BUTCHER_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return BUTCHER_TYPE.COLONIST;
        }
    }

    /// <summary>
    /// Unknown or null keys become MEAT, so callers cannot tell a misspelled key from a real meat
    /// key.
    /// </summary>
    public static  FOOD_TYPE GetFoodTypeFromKey(string key)
    {
        try
        {
            return (FOOD_TYPE)Enum.Parse(typeof(FOOD_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return FOOD_TYPE.MEAT;
        }
    }

	/// <summary>
	/// Only eight types have localized names: the four raw ingredients, HUMANMEAT and the three
	/// animal feeds. The nine meals, BERRY, INSECTMEAT, SNAILMEAT, MEAL_HUMANMEAT and
	/// NOT_AUTO_CONSUME fall through to the generic unknown value.
	/// </summary>
	public static string GetNameOfFoodType(FOOD_TYPE foodType){
		if (foodType == FOOD_TYPE.MEAT) {
			return LanguageManager.GetEntry ("ui_ingame_foodtype_meat_title");
		}
		if (foodType == FOOD_TYPE.VEGETABLE) {
			return LanguageManager.GetEntry ("ui_ingame_foodtype_vegetable_title");
		}
		if (foodType == FOOD_TYPE.BREAD) {
			return LanguageManager.GetEntry ("ui_ingame_foodtype_bread_title");
		}
		if (foodType == FOOD_TYPE.SPICE) {
			return LanguageManager.GetEntry ("ui_ingame_foodtype_spice_title");
		}
		if (foodType == FOOD_TYPE.HUMANMEAT) {
			return LanguageManager.GetEntry ("ui_ingame_foodtype_humanmeat_title");
		}
		if (foodType == FOOD_TYPE.ANIMALFEED_PLANTS) {
			return LanguageManager.GetEntry ("ui_ingame_foodtype_animalfeed_plants_undertitle");
		}
		if (foodType == FOOD_TYPE.ANIMALFEED_MEAT) {
			return LanguageManager.GetEntry ("ui_ingame_foodtype_animalfeed_meat_undertitle");
		}
		if (foodType == FOOD_TYPE.ANIMALFEED_HUMANMEAT) {
			return LanguageManager.GetEntry ("ui_ingame_foodtype_animalfeed_humanmeat_undertitle");
		}
		return LanguageManager.GetValueUnknown ();
	}

	/// <summary>
	/// True for the nine bread-based meals plus raw MEAT. Other raw ingredients, berries, human
	/// meat and feed return false.
	/// </summary>
	public static bool IsInsectTargetItem(FOOD_TYPE foodType){
		if (foodType == FOOD_TYPE.MEAL_BREAD ||
			foodType == FOOD_TYPE.MEAL_VEGETABLE ||
			foodType == FOOD_TYPE.MEAL_MEAT ||
			foodType == FOOD_TYPE.MEAL_BREAD_BREAD ||
			foodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD ||
			foodType == FOOD_TYPE.MEAL_MEAT_BREAD ||
			foodType == FOOD_TYPE.MEAL_BREAD_BREAD_SPICE ||
			foodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD_SPICE ||
			foodType == FOOD_TYPE.MEAL_MEAT_BREAD_SPICE ||
			foodType == FOOD_TYPE.MEAT
		) {
			return true;
		}
		return false;
	}


	/// <summary>
	/// Same nine meals as IsInsectTargetItem but without raw MEAT; MEAL_HUMANMEAT does not count as
	/// a meal here.
	/// </summary>
	public static bool IsMealItem(FOOD_TYPE foodType){
		if (foodType == FOOD_TYPE.MEAL_BREAD ||
			foodType == FOOD_TYPE.MEAL_VEGETABLE ||
			foodType == FOOD_TYPE.MEAL_MEAT ||
			foodType == FOOD_TYPE.MEAL_BREAD_BREAD ||
			foodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD ||
			foodType == FOOD_TYPE.MEAL_MEAT_BREAD ||
			foodType == FOOD_TYPE.MEAL_BREAD_BREAD_SPICE ||
			foodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD_SPICE ||
			foodType == FOOD_TYPE.MEAL_MEAT_BREAD_SPICE
		) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Static, so one icon table is shared by all instances; it stays empty until LoadBackFoodItems
	/// is called.
	/// </summary>
	public static Dictionary<FOOD_TYPE, Sprite> FoodTypeIconsBack = new Dictionary<FOOD_TYPE, Sprite> ();
    public static Dictionary<BUTCHER_TYPE, Sprite> ButcherTypeIconsBack = new Dictionary<BUTCHER_TYPE, Sprite>();

    /// <summary>
    /// Dictionary.Add throws ArgumentException when a type is added twice. Because unknown keys map
    /// to MEAT, an unknown key after a real meat key, or two unknown keys, also collide.
    /// </summary>
    public static void LoadBackFoodItems(string key, Sprite sprite)
    {
        FOOD_TYPE type = GetFoodTypeFromKey(key);

        FoodTypeIconsBack.Add(type, sprite);
    }

    /// <summary>
    /// Same duplicate rule as LoadBackFoodItems; unknown keys land on COLONIST.
    /// </summary>
    public static void LoadBackButcherItems(string key, Sprite sprite)
    {
        BUTCHER_TYPE type = GetButcherTypeFromKey(key);

        ButcherTypeIconsBack.Add(type, sprite);
    }

    /// <summary>
    /// Returns null instead of throwing for a type with no loaded icon, so callers must handle a
    /// missing sprite.
    /// </summary>
    public static Sprite GetFoodTypeSpriteBack(FOOD_TYPE foodType)
    {
        if (!FoodTypeIconsBack.ContainsKey(foodType))
        {
            return null;
        }
        return FoodTypeIconsBack[foodType];
    }

    /// <summary>
    /// Same null-on-missing contract, for butcher types.
    /// </summary>
    public static Sprite GetButcherdTypeSpriteBack(BUTCHER_TYPE foodType)
    {
        if (!ButcherTypeIconsBack.ContainsKey(foodType))
        {
            return null;
        }
        return ButcherTypeIconsBack[foodType];
    }

    /// <summary>
    /// The three meat meals, at any meal level.
    /// </summary>
    public static bool IsMealForMeatEaterPositive(FOOD_TYPE foodType){
		if(foodType == FOOD_TYPE.MEAL_MEAT || foodType == FOOD_TYPE.MEAL_MEAT_BREAD || foodType == FOOD_TYPE.MEAL_MEAT_BREAD_SPICE){
			return true;
		}
		return false;
	}

	/// <summary>
	/// A meat eater dislikes exactly what a vegetarian likes; delegating keeps the two sets
	/// identical.
	/// </summary>
	public static bool IsMealForMeatEaterNegative(FOOD_TYPE foodType){
		return IsMealForVegetarianPositive(foodType);
	}

	public static bool IsMealForVegetarianPositive(FOOD_TYPE foodType){
		if(foodType == FOOD_TYPE.MEAL_VEGETABLE || foodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD || foodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD_SPICE){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Mirror of IsMealForMeatEaterNegative: a vegetarian dislikes exactly the meat meals.
	/// </summary>
	public static bool IsMealForVegetarianNegative(FOOD_TYPE foodType){
		return IsMealForMeatEaterPositive(foodType);
	}

	/// <summary>
	/// Raw human meat, its meal, and the feed made from it.
	/// </summary>
	public static bool IsMealForCannibalPositive(FOOD_TYPE foodType){
		if (foodType == FOOD_TYPE.HUMANMEAT || foodType == FOOD_TYPE.MEAL_HUMANMEAT || foodType == FOOD_TYPE.ANIMALFEED_HUMANMEAT) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Tests the same three types as IsMealForCannibalPositive.
	/// </summary>
	public static bool IsMealForNotCannibalNegative(FOOD_TYPE foodType){
		if (foodType == FOOD_TYPE.HUMANMEAT || foodType == FOOD_TYPE.MEAL_HUMANMEAT || foodType == FOOD_TYPE.ANIMALFEED_HUMANMEAT) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Spiced meals are level 2, the second-bread meals level 1, and everything else is 0,
	/// including raw items and MEAL_HUMANMEAT. These levels match the MealLevelAllowed0/1/2 flags
	/// checked in the scoring methods.
	/// </summary>
	public static int GetFoodLevelOfType(FOOD_TYPE foodType){
		if(foodType == FOOD_TYPE.MEAL_BREAD_BREAD_SPICE || foodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD_SPICE || foodType == FOOD_TYPE.MEAL_MEAT_BREAD_SPICE){
			return 2;
		}
		if (foodType == FOOD_TYPE.MEAL_BREAD_BREAD || foodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD || foodType == FOOD_TYPE.MEAL_MEAT_BREAD) {
			return 1;
		}
		return 0;
	}
    /// <summary>
    /// Scores one item for a free npc; a lower score is eaten earlier. Meals of allowed levels get
    /// -100..-92 in preference order, and meals of disallowed levels get the matching -50..-42.
    /// Example with MEAT focus: MEAL_MEAT_BREAD_SPICE scores -100 when MealLevelAllowed2 is set.
    /// When it is not set, it scores -50 and ranks behind raw meat at -60.
    /// </summary>
    private static void SetFoodItemByMeat(Npc npc, ItemFood item, NUTRITION_TYPE nutritionType){
        item.PSIFood.CompareValueFoodSort = (int)item.PSIFood.FoodType;
        // Raw ingredients share -60, which places them after every allowed meal but before every
        // disallowed one.
        if (item.PSIFood.FoodType == FOOD_TYPE.MEAT ||
            item.PSIFood.FoodType == FOOD_TYPE.VEGETABLE ||
            item.PSIFood.FoodType == FOOD_TYPE.BREAD ||
            item.PSIFood.FoodType == FOOD_TYPE.SPICE
            ) {
            item.PSIFood.CompareValueFoodSort = -60;
        }
        // A cannibal that is focused on or wants human meat scores this meal -101, below every
        // other score, so it comes first. Otherwise MEAL_HUMANMEAT keeps 16 and sorts after all
        // negative scores.
        if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_HUMANMEAT){
			if(npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.CANNIBAL)
				&& (npc.NpcStatusController.FoodFocusCannibal || npc.NpcStatusController.IsWantCannibal())
				){
               item.PSIFood.CompareValueFoodSort = -101;
			}
		}
		// For MEAT and VEGETABLES focus, the favored family takes the top three scores by level,
		// bread meals the next three, and the other family the last three. A HUMANMEAT focus
		// matches no branch, so only the base and cannibal scores apply.
		if (nutritionType == NUTRITION_TYPE.MEAT){
            if (item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD_SPICE) {
                item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed2 ? -100 : -50;
            }
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed1 ? -99 : -49;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed0 ? -98 :  -48;
			}

			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD_SPICE){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed2 ? -97 : -47;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed1 ? -96 : -46;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed0 ? -95 :  -45;
			}

			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD_SPICE){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed2 ? -94 : -44;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed1 ? -93 : -43;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed0 ? -92 :  -42;
			}
		}else if (nutritionType == NUTRITION_TYPE.VEGETABLES){
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD_SPICE){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed2 ? -100 : -50;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed1 ? -99 : -49;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed0 ? -98 : -48;
			}

			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD_SPICE){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed2 ? -97 : -47;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed1 ? -96 : -46;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed0 ? -95 : -45;
			}


			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD_SPICE){
                item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed2 ? -94 : -44;
            }
            if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed1 ? -93 : -43;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed0 ? -92 : -42;
			}

		}else if (nutritionType == NUTRITION_TYPE.BREAD){
			// With BREAD focus, ranking goes by level first: all spiced meals (-100..-98), then
			// all second-bread meals, then plain meals, with the bread family first within each
			// level.
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD_SPICE){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed2 ? -100 : -50;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD_SPICE){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed2 ? -99 : -49;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD_SPICE){
                item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed2 ? -98 : -48;
            }

			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed1 ? -97 : -47;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed1 ? -96 : -46;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed1 ? -95 : -45;
			}

			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed0 ? -94 : -44;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed0 ? -93 : -44;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT){
				item.PSIFood.CompareValueFoodSort = npc.NpcStatusController.MealLevelAllowed0 ? -92 : -42;
			}
		}
	}

	/// <summary>
	/// Sorts ascending by CompareValueFoodSort, so the most wanted item comes first. On equal
	/// scores a cooked item precedes a raw one, and two items with the same raw flag compare equal.
	/// List.Sort is unstable, so such equal items can end up in any order.
	/// </summary>
	public class FoodComparer : IComparer<ItemFood>
	{
		public int Compare(ItemFood x, ItemFood y)
		{
			if (x.PSIFood.CompareValueFoodSort > y.PSIFood.CompareValueFoodSort)
			{
				return 1;
			}
			else if (y.PSIFood.CompareValueFoodSort > x.PSIFood.CompareValueFoodSort)
			{
				return -1;
			}
			else
			{
				if (!x.PSIFood.IsRaw && y.PSIFood.IsRaw)
				{
					return -1;
				}
				else if (x.PSIFood.IsRaw && !y.PSIFood.IsRaw)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}
	}

	/// <summary>
	/// Builds the eating order for a free npc from all food owned by the npc's owner. It overwrites
	/// each item's score in place and returns the container manager's list, now sorted.
	/// </summary>
	public static List<ItemFood> CreateSortedFoodItemList(Npc npc){

        List<ItemFood> allFoodItems = MainManager.ItemContainerManager.GetAllExistingFoodItemsWOAutoConsume(npc.NTIdentity.OwnerID);

        foreach (ItemFood myItem in allFoodItems)
        {
            myItem.PSIFood.CompareValueFoodSort = (int)myItem.PSIFood.FoodType;
            // FoodFocus is cast straight to NUTRITION_TYPE, so only values 0..3 reach a scoring
            // branch.
            SetFoodItemByMeat (npc, myItem, (NUTRITION_TYPE)npc.NpcStatusController.FoodFocus);
        }

        FoodComparer foodComparer = new FoodComparer();
        allFoodItems.Sort (foodComparer);

		return allFoodItems;
	}

	/// <summary>
	/// Same ranking as CreateSortedFoodItemList, but the food comes from ownerID's containers while
	/// the scores still use npc's focus, meal flags and traits.
	/// </summary>
	public static List<ItemFood> CreateSortedFoodItemListOfOwner(Npc npc, int ownerID){
		List<ItemFood> allFoodItems = MainManager.ItemContainerManager.GetAllExistingFoodItemsWOAutoConsume(ownerID);

		foreach (ItemFood myItem in allFoodItems) {
			myItem.PSIFood.CompareValueFoodSort = (int)myItem.PSIFood.FoodType;
			SetFoodItemByMeat (npc, myItem, (NUTRITION_TYPE)npc.NpcStatusController.FoodFocus);
		}

		FoodComparer foodComparer = new FoodComparer ();
		allFoodItems.Sort (foodComparer);

		return allFoodItems;
	}

	/// <summary>
	/// Prisoner variant of SetFoodItemByMeat. It reads the meal flags from NpcPrisonerController
	/// and has no cannibal trait check. It adds a HUMANMEAT focus where MEAL_HUMANMEAT scores -100
	/// (or -50 if level 0 is not allowed) and raw HUMANMEAT scores -99.
	/// </summary>
	private static void SetFoodItemByNpcPrisonController(Npc npc, ItemFood item, NUTRITION_TYPE nutritionType){
		item.PSIFood.CompareValueFoodSort = (int)item.PSIFood.FoodType;
		if (item.PSIFood.FoodType == FOOD_TYPE.MEAT ||
			item.PSIFood.FoodType == FOOD_TYPE.VEGETABLE ||
			item.PSIFood.FoodType == FOOD_TYPE.BREAD ||
			item.PSIFood.FoodType == FOOD_TYPE.SPICE
		) {
			item.PSIFood.CompareValueFoodSort = -60;
		}
		if (nutritionType == NUTRITION_TYPE.MEAT){
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD_SPICE){
                item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed2 ? -100 : -50;
            }
            if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed1 ? -99 : -49;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed0 ? -98 :  -48;
			}

			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD_SPICE){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed2 ? -97 : -47;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed1 ? -96 : -46;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed0 ? -95 :  -45;
			}

			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD_SPICE){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed2 ? -94 : -44;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed1 ? -93 : -43;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed0 ? -92 :  -42;
			}
		}else if (nutritionType == NUTRITION_TYPE.VEGETABLES){
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD_SPICE){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed2 ? -100 : -50;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed1 ? -99 : -49;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed0 ? -98 : -48;
			}

			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD_SPICE){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed2 ? -97 : -47;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed1 ? -96 : -46;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed0 ? -95 : -45;
			}


			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD_SPICE){
                item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed2 ? -94 : -44;
            }
            if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed1 ? -93 : -43;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed0 ? -92 : -42;
			}

		}else if (nutritionType == NUTRITION_TYPE.BREAD){
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD_SPICE){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed2 ? -100 : -50;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD_SPICE){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed2 ? -99 : -49;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD_SPICE){
                item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed2 ? -98 : -48;
            }

			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed1 ? -97 : -47;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed1 ? -96 : -46;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed1 ? -95 : -45;
			}

			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed0 ? -94 : -44;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed0 ? -93 : -44;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed0 ? -92 : -42;
			}
		} else if (nutritionType == NUTRITION_TYPE.HUMANMEAT){
			if(item.PSIFood.FoodType == FOOD_TYPE.MEAL_HUMANMEAT){
				item.PSIFood.CompareValueFoodSort = npc.NpcPrisonerController.MealLevelAllowed0 ? -100 : -50;
			}
			if(item.PSIFood.FoodType == FOOD_TYPE.HUMANMEAT){
				item.PSIFood.CompareValueFoodSort = -99;
			}
		}
	}

	/// <summary>
	/// Pet scoring ignores meal flags. Feed whose item ID equals the animal's feed ID scores -100,
	/// any other feed -99, and raw ingredients including insect, snail and human meat -60. Plain,
	/// second-bread and spiced meals follow at -50, -40 and -30, so pets prefer simpler meals.
	/// Types not listed, such as BERRY, keep their enum value and sort last.
	/// </summary>
	private static void SetFoodItemByPet(Animal animal, ItemFood item){
		item.PSIFood.CompareValueFoodSort = (int)item.PSIFood.FoodType;
		ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;
		if (item.PSIFood.IsAnimalFeed) {
			if (item.PSIItem.ID == itemAnimal.PSIAnimalFoodInfo.ItemIDAnimalFeed) {
				item.PSIFood.CompareValueFoodSort = -100;
			} else {
				item.PSIFood.CompareValueFoodSort = -99;
			}
		}else if (item.PSIFood.FoodType == FOOD_TYPE.MEAT ||
			item.PSIFood.FoodType == FOOD_TYPE.VEGETABLE ||
			item.PSIFood.FoodType == FOOD_TYPE.BREAD ||
			item.PSIFood.FoodType == FOOD_TYPE.SPICE ||
			item.PSIFood.FoodType == FOOD_TYPE.INSECTMEAT ||
			item.PSIFood.FoodType == FOOD_TYPE.SNAILMEAT ||
			item.PSIFood.FoodType == FOOD_TYPE.MEAL_HUMANMEAT ||
			item.PSIFood.FoodType == FOOD_TYPE.HUMANMEAT
		) {
			item.PSIFood.CompareValueFoodSort = -60;
		}else if (
				item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD || 
                item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT ||
                item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE
                ) {
			item.PSIFood.CompareValueFoodSort = -50;
		}else if (
				item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD || 
				item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD || 
				item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD
				) {
			item.PSIFood.CompareValueFoodSort = -40;
		}else if (
				item.PSIFood.FoodType == FOOD_TYPE.MEAL_BREAD_BREAD_SPICE || 
				item.PSIFood.FoodType == FOOD_TYPE.MEAL_VEGETABLE_BREAD_SPICE || 
				item.PSIFood.FoodType == FOOD_TYPE.MEAL_MEAT_BREAD_SPICE
				) {
			item.PSIFood.CompareValueFoodSort = -30;
		}
	}

	/// <summary>
	/// Builds a prisoner's eating order from the given owner's food and drops every item scoring
	/// -60 or higher: raw ingredients, meals of disallowed levels (-50..-42) and unscored types.
	/// Only allowed meals remain, or, under HUMANMEAT focus, human meat.
	/// </summary>
	public static List<ItemFood> CreateSortedFoodItemListPrisoner(Npc npcPrisoner, int aiPlayerIDOwnerPrisoner){
		List<ItemFood> allFoodItems = MainManager.ItemContainerManager.GetAllExistingFoodItemsWOAutoConsume(aiPlayerIDOwnerPrisoner);

		for (int i = 0; i < allFoodItems.Count; i++) {
			ItemFood curItem = allFoodItems [i];
			curItem.PSIFood.CompareValueFoodSort = (int)curItem.PSIFood.FoodType;
			SetFoodItemByNpcPrisonController (npcPrisoner, curItem, (NUTRITION_TYPE)npcPrisoner.NpcPrisonerController.FoodFocus);
			if (curItem.PSIFood.CompareValueFoodSort >= -60) {
				// RemoveAt(i--) steps the index back so the item shifted into slot i is checked
				// next; without it, the item after each removed one would be skipped.
				allFoodItems.RemoveAt (i--);
			}
		}

		FoodComparer foodComparer = new FoodComparer();
		allFoodItems.Sort (foodComparer);

		return allFoodItems;
	}

	/// <summary>
	/// Nothing is filtered for pets, so even unscored types stay in the list, at its tail.
	/// </summary>
	public static List<ItemFood> CreatuedSortedItemFoodListPet(Animal animal, int aiPlayerID){
		List<ItemFood> allFoodItems = MainManager.ItemContainerManager.GetAllExistingFoodItemsWOAutoConsume(aiPlayerID);

		for (int i = 0; i < allFoodItems.Count; i++) {
			ItemFood curItem = allFoodItems [i];
			curItem.PSIFood.CompareValueFoodSort = (int)curItem.PSIFood.FoodType;
			SetFoodItemByPet (animal, curItem);
		}

		FoodComparer foodComparer = new FoodComparer();
		allFoodItems.Sort (foodComparer);

		return allFoodItems;
	}

	public static List<ItemSubstance> CreateSortedSubstanceItemList(Npc npc){

		//alle substanzen in den container suchen
		List<ItemSubstance> allItems = MainManager.ItemContainerManager.GetAllExistingSubstanceItems ();
		// Returns the substance items exactly as the container manager supplies them; no scoring
		// or sorting happens here.
		return allItems;
	}

	/// <summary>
	/// Repeats the CreateSortedFoodItemList steps and logs one line per item with title, raw flag
	/// and score. Like the builders, it overwrites the items' scores.
	/// </summary>
	public static void PrintFoodList(Npc npc){
		List<ItemFood> allFoodItems = MainManager.ItemContainerManager.GetAllExistingFoodItemsWOAutoConsume(npc.NTIdentity.OwnerID);

		foreach (ItemFood myItem in allFoodItems) {
			myItem.PSIFood.CompareValueFoodSort = (int)myItem.PSIFood.FoodType;
			SetFoodItemByMeat (npc, myItem, (NUTRITION_TYPE)npc.NpcStatusController.FoodFocus);
		}

		FoodComparer foodComparer = new FoodComparer();
		allFoodItems.Sort (foodComparer);
		for (int i = 0; i < allFoodItems.Count; i++) {
			Log.Writeln (allFoodItems [i].PSIItem.Title + " " + allFoodItems [i].PSIFood.IsRaw + " " + allFoodItems [i].PSIFood.CompareValueFoodSort);
		}
	}

	/// <summary>
	/// GetRightPan instantiates this prefab and uses its ItemFoodPanController directly, so the
	/// prefab must carry that component.
	/// </summary>
	[SerializeField]
	public GameObject PrefabPan;

	/// <summary>
	/// Creates a new pan under transform on every call; items that are not ItemFood are shown as
	/// BERRY.
	/// </summary>
	public ItemFoodPanController GetRightPan(Transform transform, Item item){
		GameObject go = Instantiate (PrefabPan, transform);
		ItemFoodPanController ifpc = go.GetComponent<ItemFoodPanController> ();

		if (item is ItemFood) {
			ifpc.ReInit (((ItemFood)item).PSIFood.FoodType);
		} else {
			ifpc.ReInit (FOOD_TYPE.BERRY);
		}

		return ifpc;
	}

	/// <summary>
	/// The holder is made visible before the guard checks, so even an early return leaves it shown.
	/// On spawn, the carried item is hidden and the cage is marked in use; on removal, the carried
	/// item is shown again.
	/// </summary>
	public static void TrySpawnFoodOnCage(Npc npc, BuildComponentAnimalCage b, ItemConsumable itemC, bool isSpawn){
		ItemFood itemF = itemC as ItemFood;

		if (npc != null) {
			npc.NpcItemUseController.IsItemHolderVisible = true;
		}

		if (itemF == null || b == null || BMF.IsBCDestroyed(b) || npc == null) {
			return;
		}

		ItemFoodManager.TryMakeItemUnitTransportVisible (npc, !isSpawn);

		b.SetColonistTameInUse (itemC, isSpawn);
	}

	/// <summary>
	/// Places a meal model on one table slot or removes it. It returns early unless the item is
	/// food with a table prefab and b is a live BuildComponentTable. slotIndex must be a valid
	/// index into TableNpcSlots.
	/// </summary>
	public static void TrySpawnFoodOnTable(Npc npc, BuildComponent b, ItemConsumable itemC, int slotIndex, float endrotation, bool isSpawn){
		ItemFood itemF = itemC as ItemFood;

		if (npc != null) {
			npc.NpcItemUseController.IsItemHolderVisible = true;
		}

		if (itemF == null || BMF.IsBCDestroyed(b) || !(b is BuildComponentTable)
			|| npc == null || itemF.PSIFood.PrefabTableSlot == null) {
			return;
		}

		ItemFoodManager.TryMakeItemUnitTransportVisible (npc, !isSpawn);

		BuildComponentTable bct = b as BuildComponentTable;
		TableSlotController.TableNpcSlot tableSlot = bct.TableSlotController.TableNpcSlots[slotIndex];

		// Removal destroys the slot's model immediately; a slot without a model is left unchanged.
		if (isSpawn == false) {
			if (tableSlot.goFood != null) {
				DestroyImmediate (tableSlot.goFood);
			}
		} else {
			TerrainBlock currentTerrainBlock = npc.NpcMoveController.GetCurrentTerrainBlock ();
			// The model is parented to the slot's work point and turned a half turn past
			// endrotation around the vertical axis.
			tableSlot.goFood = Instantiate (itemF.PSIFood.PrefabTableSlot, tableSlot.TransformWorkPoint);
			tableSlot.goFood.transform.rotation = Quaternion.Euler (0, endrotation + 180f, 0);

			// Moves the model horizontally toward the top-middle of the npc's current terrain
			// block by the fraction DistPrefabTableSlot; zeroing y keeps its height. Example: a
			// block centre 1.0 unit away with a fraction of 0.25 moves the model 0.25 units
			// closer.
			Vector3 vec = TF.GetTerrainBlockGlobalTopMiddlePosition (currentTerrainBlock) - tableSlot.goFood.transform.position;
			vec.y = 0;
			tableSlot.goFood.transform.position = tableSlot.goFood.transform.position + vec * itemF.PSIFood.DistPrefabTableSlot;

			// The new model takes on the table's current transparency visibility.
			tableSlot.SetVisible (b.BuildComponentTransparentConroller.IsVisible);
		}
	}

    /// <summary>
    /// Starts the substance's effect on the npc when spawning and stops it otherwise, then hides
    /// the carried item while in use and shows it afterwards. Non-substance items and a null npc
    /// return before any visibility change.
    /// </summary>
    public static void TrySpawnItemSubstance(Npc npc, ItemConsumable itemC, bool isSpawn)
    {
        ItemSubstance itemS = itemC as ItemSubstance;
        
        if (itemS == null || npc == null)
        {
            return;
        }

		if (isSpawn) {
            npc.NpcEffectController.Play(itemS.PSIToolEffectInfo, null);
        } else {
			npc.NpcEffectController.Stop ();
		}

		ItemFoodManager.TryMakeItemUnitTransportVisible (npc, !isSpawn);
	}

	/// <summary>
	/// The flag is set before SetVisibile re-applies the npc's current visibility, so that refresh
	/// already sees the new value.
	/// </summary>
	public static void TryMakeItemUnitTransportVisible(Npc npc, bool isVisisble){
		npc.NpcItemUseController.IsItemHolderVisible = isVisisble;
		npc.NpcItemUseController.SetVisibile (npc.currentVisibility);
	}
}
