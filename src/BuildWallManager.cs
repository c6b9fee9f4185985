/*
 * Builds and caches the catalogue of material-and-colour variants for floors, walls, stairs, roofs
 * and chimneys, and serves material lookups for battlements, fences, beds and burned items.
 * Callers first register material info objects through the Add… methods. Init then expands every
 * material × colour pair into an ItemBuildComponent with its own item-ID range, loads it into
 * ItemDataBase and indexes it by its material and colour IDs. The Get…Material methods create
 * Unity Material instances per item on first request and cache them in static dictionaries, with
 * separate burned variants. Save writes each item's ID together with its material and colour IDs,
 * and Load turns that into a map from saved IDs to the IDs the current catalogue assigned, which
 * GetRightItemID applies. Almost all state is static, so one scene instance must run Init before
 * the static lookups are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// This class handles all ItemBuildComponents concerned with walls.
/// </summary>
public class BuildWallManager : MonoBehaviour {

    /// <summary>
    /// Selection of the replace tool, kept next to the per-category Current… indices;
    /// SetIndicesNull puts all four back to 0 together with every other Current… index in this
    /// class.
    /// </summary>
    public static int CurrentReplaceMat0 = 0;
    public static int CurrentReplaceMat1 = 0;
    public static int CurrentReplaceColor0 = 0;
    public static int CurrentReplaceColor1 = 0;

    /// <summary>
    /// Shared burn textures handed out by TryGetBurnTextureByKey, one per S… size member of
    /// FIRE_TEX_TYPE; the bed materials and the burned material sets take their _BurnTex from here.
    /// </summary>
    [SerializeField] Texture2D TextureBurn1024x1024;
    [SerializeField] Texture2D TextureBurn1024x2048;
    [SerializeField] Texture2D TextureBurn2048x2048;

    /// <summary>
    /// Parsed from text by name in GetFireTexTypeByKey. Enum.Parse also accepts a numeric string
    /// and maps it by position, so "2" gives S1024X2048; reordering the members would silently
    /// change which texture such a key selects.
    /// </summary>
    public enum FIRE_TEX_TYPE //do not change order
    {
        NULL,
        S1024X1024,
        S1024X2048,
        S2048X2048
    }

    /// <summary>
    /// Upper-cases the key first so "s1024x2048" and "S1024X2048" parse alike. A null key throws
    /// NullReferenceException inside the try and an unknown name throws ArgumentException; both are
    /// caught and reported as NULL, so callers never see an exception and only have to test for
    /// NULL.
    /// </summary>
    public static FIRE_TEX_TYPE GetFireTexTypeByKey(string key)
    {
        try
        {
            return (FIRE_TEX_TYPE)Enum.Parse(typeof(FIRE_TEX_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return FIRE_TEX_TYPE.NULL;
        }
    }

    /// <summary>
    /// Instance method because it reads the serialized textures; static callers reach it through
    /// MainManager.BuildingManager.BuildWallManager. NULL and every unparsed key return null.
    /// TryAddMaterialSetBurned checks for null before assigning, while LoadBuildComponentBed passes
    /// the result straight to SetTexture.
    /// </summary>
    public Texture2D TryGetBurnTextureByKey(string key)
    {
        FIRE_TEX_TYPE type = GetFireTexTypeByKey(key);
        if (type == FIRE_TEX_TYPE.S1024X1024)
        {
            return TextureBurn1024x1024;
        }
        else if (type == FIRE_TEX_TYPE.S1024X2048)
        {
            return TextureBurn1024x2048;
        }
        else if (type == FIRE_TEX_TYPE.S2048X2048)
        {
            return TextureBurn2048x2048;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Must run after the category info dictionaries have been filled through the Add… methods,
    /// since every Init step only expands what those dictionaries hold at that moment. Each step
    /// ends by selecting a current item: walls and stairs through their Current… indices, roofs,
    /// chimneys and floors at (0,0). A category without that variant makes the dictionary indexer
    /// throw KeyNotFoundException. A second Init without clearing the dictionaries throws
    /// ArgumentException on the first repeated key. SetIndicesNull then resets all selections
    /// before ISINIT is raised and the construction tab reloads its materials.
    /// </summary>
    public void Init()
    {
        InitWalls();
        InitStairs();
        InitRoofs();
        InitChimneys();
        InitFloors();
        SetIndicesNull();
        ISINIT = true;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabConstructionPanelScript.ReInitMaterials();
    }

    #region save load
    /// <summary>
    /// Only identifying numbers are written: item ID plus both material and colour IDs. Load uses
    /// them to recognise items even after the catalogue has numbered its variants differently,
    /// since the IDs Init assigns depend on how many materials and colours exist and in what order.
    /// </summary>
    public static SaveBuildWallManager Save()
    {
        return new SaveBuildWallManager()
        {
            MaterialInfosFloor = CreateSaveMaterialList(ItemBuildComponents),
            MaterialInfosWall00 = CreateSaveMaterialList(ItemBuildComponentsWall00),
            MaterialInfosWall01 = CreateSaveMaterialList(ItemBuildComponentsWall01),
            MaterialInfosWallWF = CreateSaveMaterialList(ItemBuildComponentsWall00WF),
            MaterialInfosWallDF = CreateSaveMaterialList(ItemBuildComponentsWall00DF),
            MaterialInfosWallCF = CreateSaveMaterialList(ItemBuildComponentsWall00CF),
            MaterialInfosRoof = CreateSaveMaterialList(ItemBuildComponentsRoof),
            MaterialInfosBattlement = CreateSaveMaterialList(ItemBuildComponentsBattlement),
            MaterialInfosFence = CreateSaveMaterialList(ItemBuildComponentsFence),
            MaterialInfosFenceDoor = CreateSaveMaterialList(ItemBuildComponentsFenceDoor),
            MaterialInfosStairFullStraight = CreateSaveMaterialList(ItemBuildComponentsStairStraight00Full),
            MaterialInfosStairFullRight = CreateSaveMaterialList(ItemBuildComponentsStairRight00Full),
            MaterialInfosStairFullLeft = CreateSaveMaterialList(ItemBuildComponentsStairLeft00Full),
            MaterialInfosChimney = CreateSaveMaterialList(ItemBuildComponentsChimneys)
        };
    }

    //stores item id together with the material and color ids of every item in the dictionary
    private static List<SaveBuildWallManager.SaveMatrialInfo> CreateSaveMaterialList<T>(Dictionary<T, ItemBuildComponent> items)
    {
        // The key type T differs by category (Vector2Int or Vector4Int) but only the value is
        // read. Entries appear in dictionary enumeration order, and an empty dictionary yields an
        // empty list rather than null.
        List<SaveBuildWallManager.SaveMatrialInfo> list = new List<SaveBuildWallManager.SaveMatrialInfo>();
        foreach (KeyValuePair<T, ItemBuildComponent> keyValue in items)
        {
            list.Add(new SaveBuildWallManager.SaveMatrialInfo()
            {
                ItemID = keyValue.Value.PSIItem.ID,
                MatID0 = keyValue.Value.PSIBuildMaterial.MaterialID0,
                MatID1 = keyValue.Value.PSIBuildMaterial.MaterialID1,
                ColorID0 = keyValue.Value.PSIBuildMaterial.ColorID0,
                ColorID1 = keyValue.Value.PSIBuildMaterial.ColorID1
            });
        }
        return list;
    }

    /// <summary>
    /// Rebuilds ItemIDReplacers from scratch, matching each saved entry to the current catalogue by
    /// its four material/colour IDs within the same category. It compares against the dictionaries
    /// as they are at call time, so the catalogue must already be built. Example: a saved wall
    /// stored as ID 30205 with material 1, colour 2, whose variant the current catalogue numbers
    /// 30207, yields the mapping 30205→30207 and makes AllSame false.
    /// </summary>
    public static void Load(SaveBuildWallManager save)
    {
        ItemIDReplacers.Clear();
        AddItemIDReplacer(save.MaterialInfosFloor, ItemBuildComponents);
        AddItemIDReplacer(save.MaterialInfosWall00, ItemBuildComponentsWall00);
        AddItemIDReplacer(save.MaterialInfosWall01, ItemBuildComponentsWall01);
        AddItemIDReplacer(save.MaterialInfosWallWF, ItemBuildComponentsWall00WF);
        AddItemIDReplacer(save.MaterialInfosWallDF, ItemBuildComponentsWall00DF);
        AddItemIDReplacer(save.MaterialInfosWallCF, ItemBuildComponentsWall00CF);
        AddItemIDReplacer(save.MaterialInfosRoof, ItemBuildComponentsRoof);
        AddItemIDReplacer(save.MaterialInfosBattlement, ItemBuildComponentsBattlement);
        AddItemIDReplacer(save.MaterialInfosFence, ItemBuildComponentsFence);
        AddItemIDReplacer(save.MaterialInfosFenceDoor, ItemBuildComponentsFenceDoor);
        AddItemIDReplacer(save.MaterialInfosStairFullStraight, ItemBuildComponentsStairStraight00Full);
        AddItemIDReplacer(save.MaterialInfosStairFullRight, ItemBuildComponentsStairRight00Full);
        AddItemIDReplacer(save.MaterialInfosStairFullLeft, ItemBuildComponentsStairLeft00Full);
        AddItemIDReplacer(save.MaterialInfosChimney, ItemBuildComponentsChimneys);

        // AllSame stays true only if every mapping is the identity. An empty map, where nothing
        // was saved or nothing matched, also leaves it true, and GetRightItemID then returns every
        // ID unchanged.
        AllSame = true;
        foreach (KeyValuePair<int, int> keyValue in ItemIDReplacers)
        {
            if (keyValue.Key != keyValue.Value)
            {
                AllSame = false;
            }
        }
        Log.Writeln(Log.INFO, "Material Infos: All same? -> " + AllSame);
    }

    //returns the current item id for an item id stored in a save
    public static int GetRightItemID(int id)
    {
        // Short-circuits when no ID moved. Otherwise IDs found in the map are translated, and any
        // other ID passes through unchanged, including items of categories Save does not record
        // and entries Load could not match.
        if (AllSame)
        {
            return id;
        }
        if (ItemIDReplacers.ContainsKey(id))
        {
            return ItemIDReplacers[id];
        }
        return id;
    }

    /// <summary>
    /// For each saved entry, takes the first current item whose MaterialID0, MaterialID1, ColorID0
    /// and ColorID1 all equal the saved ones. Single-material items compare their second IDs too,
    /// which match as long as both sides hold the same value there. Unmatched entries are only
    /// logged and get no mapping. A saved item ID that appears twice across the lists makes
    /// Dictionary.Add throw ArgumentException and stops Load part-way.
    /// </summary>
    private static void AddItemIDReplacer<T>(List<SaveBuildWallManager.SaveMatrialInfo> save, Dictionary<T, ItemBuildComponent> items)
    {
        foreach (SaveBuildWallManager.SaveMatrialInfo info in save)
        {
            bool isFound = false;
            foreach (KeyValuePair<T, ItemBuildComponent> keyValue in items)
            {
                // Matching goes by material and colour values rather than by item ID because Init
                // numbers items by enumeration order, so adding or removing a material or colour
                // shifts the IDs of every later variant in that category.
                if (info.MatID0 == keyValue.Value.PSIBuildMaterial.MaterialID0 && info.MatID1 == keyValue.Value.PSIBuildMaterial.MaterialID1 &&
                    info.ColorID0 == keyValue.Value.PSIBuildMaterial.ColorID0 && info.ColorID1 == keyValue.Value.PSIBuildMaterial.ColorID1)
                {
                    ItemIDReplacers.Add(info.ItemID, keyValue.Value.PSIItem.ID);
                    isFound = true;
                    // Keeps the first match only, so each saved entry contributes at most one
                    // mapping even if two current items share the same IDs.
                    break;
                }
            }
            if (!isFound)
            {
                Log.Writeln(Log.ERROR, "Material not found!!");
            }
        }
    }

    /// <summary>
    /// Resets all selection state and asks the construction and roof tabs to rebuild their material
    /// lists. The item, info and material dictionaries built by Init are left untouched.
    /// </summary>
    public static void DestroyAll()
    {
        SetIndicesNull();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabConstructionPanelScript.ReInitMaterials();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabRoofPanelScript.ReInitMaterials();
    }

    /// <summary>
    /// Puts every Current… material and colour index back to 0 and clears the remembered last
    /// colour of every material in every category, so menus reopen on the first variant. Init calls
    /// this after all categories are built, and DestroyAll calls it on its own.
    /// </summary>
    private static void SetIndicesNull()
    {
        CurrentReplaceMat0 = 0;
        CurrentReplaceMat1 = 0;
        CurrentReplaceColor0 = 0;
        CurrentReplaceColor1 = 0;
        CurrentWallMat0 = 0;
        CurrentWallMat1 = 0;
        CurrentWallColor0 = 0;
        CurrentWallColor1 = 0;
        CurrentFloorMat0 = 0;
        CurrentFloorColor0 = 0;
        CurrentStairFullMat0 = 0;
        CurrentStairFullColor0 = 0;
        CurrentRoofMat0 = 0;
        CurrentRoofColor0 = 0;
        CurrentBattlementMat0 = 0;
        CurrentBattlementColor0 = 0;
        CurrentFenceMat0 = 0;
        CurrentFenceColor0 = 0;
        CurrentChimneyMat0 = 0;
        CurrentChimneyColor0 = 0;

        UISetAllLastReplaceMaterialColors(0);
        UISetAllLastFloorMaterialColors(0);
        UISetAllLastWallMaterialColors(0);
        UISetAllLastRoofMaterialColors(0);
        UISetAllLastStairMaterialColors(0);
        UISetAllLastChimneyMaterialColors(0);
        UISetAllLastFenceMaterialColors(0);
        UISetAllLastBattlementMaterialColors(0);
    }
    #endregion save load

    #region replacer info 
    /// <summary>
    /// One replace-tool material. It ties together the per-category material IDs (floor, wall,
    /// roof) that GetItemBuildComponentReplace uses, and owns a colour table whose entries carry
    /// per-category colour IDs. A category ID left at -1 matches no catalogue item, so replacing a
    /// component of that category yields null.
    /// </summary>
    public class ReplaceMaterialInfo
    {
        public string Name;
        public int ID;
        public string MaterialIconKey;
        /// <summary>
        /// Colour key the UI last chose for this material, read and written through the
        /// UIGet/UISetLastReplaceMaterialColor methods and reset to 0 by SetIndicesNull.
        /// </summary>
        public int LastMaterialColor;
        public MaterialColorInfoTotal MaterialColorInfoTotal = new MaterialColorInfoTotal();
        
        public int MaterialIDFloor = -1;
        public int MaterialIDWall = -1;
        public int MaterialIDRoof = -1;
    }
    /// <summary>
    /// Both keyed by ReplaceMaterialInfo.ID. Infos0 supplies the first material of every
    /// replacement, Infos1 only the second material of double walls, yet
    /// GetItemBuildComponentReplace requires the requested IDs to exist in both tables for any
    /// category.
    /// </summary>
    public static Dictionary<int, ReplaceMaterialInfo> ReplaceMaterialInfos0 = new Dictionary<int, ReplaceMaterialInfo>();
    public static Dictionary<int, ReplaceMaterialInfo> ReplaceMaterialInfos1 = new Dictionary<int, ReplaceMaterialInfo>();

    private static void UISetAllLastReplaceMaterialColors(int color)
    {
        foreach (KeyValuePair<int, ReplaceMaterialInfo> keyValue in ReplaceMaterialInfos0)
        {
            keyValue.Value.LastMaterialColor = 0;
        }
        foreach (KeyValuePair<int, ReplaceMaterialInfo> keyValue in ReplaceMaterialInfos1)
        {
            keyValue.Value.LastMaterialColor = 0;
        }
    }

    /// <summary>
    /// Unknown material IDs are ignored without throwing; the matching getter returns 0 for them,
    /// the same value a reset entry holds.
    /// </summary>
    public static void UISetLastReplaceMaterialColor0(int matID, int color)
    {
        if (!ReplaceMaterialInfos0.ContainsKey(matID))
        {
            return;
        }
        ReplaceMaterialInfos0[matID].LastMaterialColor = color;
    }

    /// <summary>
    /// Returns 0 both for an unknown material and for one whose last colour was reset, so callers
    /// cannot tell the two apart.
    /// </summary>
    public static int UIGetLastReplaceMaterialColor0(int matID)
    {
        if (!ReplaceMaterialInfos0.ContainsKey(matID))
        {
            return 0;
        }
        return ReplaceMaterialInfos0[matID].LastMaterialColor;
    }

    /// <summary>
    /// Second-material counterpart of UISetLastReplaceMaterialColor0, with the same handling of
    /// unknown IDs.
    /// </summary>
    public static void UISetLastReplaceMaterialColor1(int matID, int color)
    {
        if (!ReplaceMaterialInfos1.ContainsKey(matID))
        {
            return;
        }
        ReplaceMaterialInfos1[matID].LastMaterialColor = color;
    }

    /// <summary>
    /// Second-material counterpart of UIGetLastReplaceMaterialColor0; unknown IDs give 0.
    /// </summary>
    public static int UIGetLastReplaceMaterialColor1(int matID)
    {
        if (!ReplaceMaterialInfos1.ContainsKey(matID))
        {
            return 0;
        }
        return ReplaceMaterialInfos1[matID].LastMaterialColor;
    }
    #endregion replacer info

    #region material info icons
    /// <summary>
    /// Display name and sprite of a material, registered once and looked up by the string that the
    /// category infos store in MaterialIconKey.
    /// </summary>
    public class MaterialIconInfo
    {
        public string Key;
        public string NameMaterial;
        public Sprite SpriteMaterial;
    }
    /// <summary>
    /// Keys must be unique: AddMaterialIconInfo uses Dictionary.Add, which throws ArgumentException
    /// on a repeated key.
    /// </summary>
    public static Dictionary<string, MaterialIconInfo> MaterialIconInfos = new Dictionary<string, MaterialIconInfo>();

    public static void AddMaterialIconInfo(MaterialIconInfo m)
    {
        MaterialIconInfos.Add(m.Key, m);
    }

    /// <summary>
    /// Returns null for a null or unregistered key; GetMaterialIconNameByKey returns
    /// Settings.UNKNOWN in the same case instead.
    /// </summary>
    public static Sprite GetMaterialIconSpriteByKey(string key)
    {
        MaterialIconInfo info = GetMaterialIconInfoByKey(key);
        if (info == null)
        {
            return null;
        }
        return info.SpriteMaterial;
    }

    public static string GetMaterialIconNameByKey(string key)
    {
        MaterialIconInfo info = GetMaterialIconInfoByKey(key);
        if (info == null)
        {
            return Settings.UNKNOWN;
        }
        return info.NameMaterial;
    }

    /// <summary>
    /// Null is tested first because Dictionary.ContainsKey throws ArgumentNullException for a null
    /// key.
    /// </summary>
    public static MaterialIconInfo GetMaterialIconInfoByKey(string key)
    {
        if (key == null || !MaterialIconInfos.ContainsKey(key))
        {
            return null;
        }
        return MaterialIconInfos[key];
    }

    /// <summary>
    /// Registers by the info's ID; a repeated ID throws ArgumentException from Dictionary.Add.
    /// </summary>
    public static void AddReplaceMaterialInfo0(ReplaceMaterialInfo w)
    {
        ReplaceMaterialInfos0.Add(w.ID, w);
    }

    public static void AddReplaceMaterialInfo1(ReplaceMaterialInfo w)
    {
        ReplaceMaterialInfos1.Add(w.ID, w);
    }

    //this function handles the replace item
    public static ItemBuildComponent GetItemBuildComponentReplace(BuildComponent b, int replaceMat0, int replaceColor0, int replaceMat1, int replaceColor1, bool isIgnoreUnlocked)
    {
        // Translates a clicked component plus the replace-tool selection into the catalogue item
        // of the same category and shape. Both replace materials and both colour indices are
        // validated before the category is examined, so an invalid second material returns null
        // even for floors and roofs that only use the first. The result is null when any lookup
        // fails, when no item has that combination, or when it is locked and isIgnoreUnlocked is
        // false.
        if (b == null)
        {
            return null;
        }
        ReplaceMaterialInfo r0 = null;
        ReplaceMaterialInfo r1 = null;
        MaterialColorInfo c0 = null;
        MaterialColorInfo c1 = null;

        if (!ReplaceMaterialInfos0.ContainsKey(replaceMat0))
        {
            return null;
        }
        r0 = ReplaceMaterialInfos0[replaceMat0];

        if (!ReplaceMaterialInfos1.ContainsKey(replaceMat1))
        {
            return null;
        }
        r1 = ReplaceMaterialInfos1[replaceMat1];

        // The range check treats colour IDs as positions 0..Count-1 before using them as
        // dictionary keys: with three colours, 0, 1 and 2 pass, while -1 and 3 return null.
        if (replaceColor0 < 0 || replaceColor0 >= r0.MaterialColorInfoTotal.MaterialColorInfos.Count)
        {
            return null;
        }
        c0 = r0.MaterialColorInfoTotal.MaterialColorInfos[replaceColor0];

        if (replaceColor1 < 0 || replaceColor1 >= r1.MaterialColorInfoTotal.MaterialColorInfos.Count)
        {
            return null;
        }
        c1 = r1.MaterialColorInfoTotal.MaterialColorInfos[replaceColor1];

        //check out what was clicked, floor, roof or wall
        if (b is BuildComponentFoundation)
        {
            // Floors read the replace material's floor IDs; a MaterialIDFloor or ColorIDFloor of
            // -1 finds no floor item and leads to null.
            int tMatID = r0.MaterialIDFloor;
            int tColorID = c0.ColorIDFloor;

            // Counts as unlocked only when the material is unlocked for floors and that material's
            // colour is unlocked for floors; either lock alone blocks the replacement unless
            // isIgnoreUnlocked is set.
            bool isUnlocked = !ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_FLOOR, tMatID) && !ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_FLOOR, tMatID, tColorID);
            ItemBuildComponent item = BuildWallManager.GetItemBuildComponentFloor(tMatID, tColorID);

            if (item != null)
            {
                if (isUnlocked || isIgnoreUnlocked)
                {
                    return item;
                }
            }
        }
        else if (b is BuildComponentRoof)
        {
            // Roofs use the roof IDs of the replace material and colour, checked against the roof
            // lock types, and look the item up in ItemBuildComponentsRoof.
            int tMatID = r0.MaterialIDRoof;
            int tColorID = c0.ColorIDRoof;

            bool isUnlocked = !ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_ROOF, tMatID) && !ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_ROOF, tMatID, tColorID);
            ItemBuildComponent item = BuildWallManager.GetItemBuildComponentRoof(tMatID, tColorID);

            if (item != null)
            {
                if (isUnlocked || isIgnoreUnlocked)
                {
                    return item;
                }
            }
        }
        else if (b is BuildComponentWall)
        {
            //check if wall is default wall (1 material) or double wall (2 materials)
            if (b.ItemBuildComponent.PSIBuildMaterial.UsedMaterials == 2)
            {
                // The clicked wall's own material count decides the shape of the result, so a
                // double wall is replaced by a double wall. Its second material and colour come
                // from r1 and c1, and it counts as unlocked only if all four material and colour
                // checks pass.
                int tMatID0 = r0.MaterialIDWall;
                int tColorID0 = c0.ColorIDWall;
                int tMatID1 = r1.MaterialIDWall;
                int tColorID1 = c1.ColorIDWall;

                bool isUnlocked = !ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_WALL, tMatID0) && !ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_WALL, tMatID0, tColorID0) &&
                    !ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_WALL, tMatID1) && !ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_WALL, tMatID1, tColorID1);
                // Index 1 selects the double-wall catalogue keyed by all four IDs.
                ItemBuildComponent item = BuildWallManager.GetItemBuildComponentWall(1, tMatID0, tColorID0, tMatID1, tColorID1);

                if (item != null)
                {
                    if (isUnlocked || isIgnoreUnlocked)
                    {
                        return item;
                    }
                }
            }
            else
            {
                int tMatID0 = r0.MaterialIDWall;
                int tColorID0 = c0.ColorIDWall;

                bool isUnlocked = !ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_WALL, tMatID0) && !ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_WALL, tMatID0, tColorID0);
                // Index 0 selects single walls; mat1 and color1 are left at their default 0, the
                // same shape of key InitWalls uses for single walls.
                ItemBuildComponent item = BuildWallManager.GetItemBuildComponentWall(0, tMatID0, tColorID0);

                if (item != null)
                {
                    if (isUnlocked || isIgnoreUnlocked)
                    {
                        return item;
                    }
                }
            }
        }
        else if (b is BuildComponentWindowFrame)
        {
            // Window frames reuse the wall IDs and wall lock types but look up index 2, so the
            // replacement keeps the window-frame shape in the new material.
            int tMatID = r0.MaterialIDWall;
            int tColorID = c0.ColorIDWall;

            bool isUnlocked = !ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_WALL, tMatID) && !ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_WALL, tMatID, tColorID);
            ItemBuildComponent item = BuildWallManager.GetItemBuildComponentWall(2, tMatID, tColorID);

            if (item != null)
            {
                if (isUnlocked || isIgnoreUnlocked)
                {
                    return item;
                }
            }
        }
        else if (b is BuildComponentDoorFrame)
        {
            // Door frames likewise use the wall IDs with index 4, the door-frame catalogue.
            int tMatID = r0.MaterialIDWall;
            int tColorID = c0.ColorIDWall;

            bool isUnlocked = !ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_WALL, tMatID) && !ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_WALL, tMatID, tColorID);
            ItemBuildComponent item = BuildWallManager.GetItemBuildComponentWall(4, tMatID, tColorID);

            if (item != null)
            {
                if (isUnlocked || isIgnoreUnlocked)
                {
                    return item;
                }
            }
        }
        else if (b is BuildComponentStair)
        {
            // Stairs take their material and colour from the wall fields of the replace info but
            // are checked against the stair lock types.
            int tMatID = r0.MaterialIDWall;
            int tColorID = c0.ColorIDWall;

            bool isUnlocked = !ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_STAIR, tMatID) && !ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_STAIR, tMatID, tColorID);

            // Expects a stair component's item to be an ItemBuildComponentStair; any other item
            // type makes this cast throw InvalidCastException.
            ItemBuildComponentStair iBS = (ItemBuildComponentStair)(b.ItemBuildComponent);

            // The stair's own type picks straight (0), right (1) or left (2) full stairs; free
            // straight stairs match none of these tests and end at null.
            if (iBS.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.STRAIGHT_FULL)
            {
                ItemBuildComponent item = BuildWallManager.GetItemBuildComponentStair(0, tMatID, tColorID);
                if (item != null)
                {
                    if (isUnlocked || isIgnoreUnlocked)
                    {
                        return item;
                    }
                }
            }
            else if (iBS.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.RIGHT_FULL)
            {
                ItemBuildComponent item = BuildWallManager.GetItemBuildComponentStair(1, tMatID, tColorID);
                if (item != null)
                {
                    if (isUnlocked || isIgnoreUnlocked)
                    {
                        return item;
                    }

                }
            }
            else if (iBS.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.LEFT_FULL)
            {
                ItemBuildComponent item = BuildWallManager.GetItemBuildComponentStair(2, tMatID, tColorID);
                if (item != null)
                {
                    if (isUnlocked || isIgnoreUnlocked)
                    {
                        return item;
                    }
                }
            }
        }
        else if (b is BuildComponentChimney)
        {
            // Chimneys use the wall IDs of the replace info together with the chimney lock types.
            int tMatID = r0.MaterialIDWall;
            int tColorID = c0.ColorIDWall;

            bool isUnlocked = !ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_CHIMNEY, tMatID) && !ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_CHIMNEY, tMatID, tColorID);
            ItemBuildComponent item = BuildWallManager.GetItemBuildComponentChimney(tMatID, tColorID);

            if (item != null)
            {
                if (isUnlocked || isIgnoreUnlocked)
                {
                    return item;
                }
            }
        }

        // Reached for component types without a branch and for every failed lookup or lock check.
        return null;
    }

    /// <summary>
    /// True if the material is unlocked in at least one of the five categories a first replace
    /// material can apply to; the checks stop at the first unlocked category. A material locked
    /// everywhere returns false.
    /// </summary>
    public static bool IsReplaceMaterial0Unlocked(int mat0)
    {
        if (!ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_FLOOR, mat0))
        {
            return true;
        }
        if (!ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_ROOF, mat0))
        {
            return true;
        }
        if (!ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_WALL, mat0))
        {
            return true;
        }
        if (!ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_STAIR, mat0))
        {
            return true;
        }
        if (!ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_CHIMNEY, mat0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The second replace material is only used by double walls in GetItemBuildComponentReplace, so
    /// only the wall material lock is consulted.
    /// </summary>
    public static bool IsReplaceMaterial1Unlocked(int mat1)
    {
        if (!ItemExplorationManager.IsMaterialLocked(ItemExplorationManager.ITEM_LOCK_TYPE.MATERIAL_WALL, mat1))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same idea for colours: the (material, colour) pair counts as unlocked if any of the five
    /// categories has it unlocked.
    /// </summary>
    public static bool IsReplaceColor0Unlocked(int mat0, int color0)
    {
        if (!ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_FLOOR, mat0, color0))
        {
            return true;
        }
        if (!ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_ROOF, mat0, color0))
        {
            return true;
        }
        if (!ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_WALL, mat0, color0))
        {
            return true;
        }
        if (!ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_STAIR, mat0, color0))
        {
            return true;
        }
        if (!ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_CHIMNEY, mat0, color0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Colour of the second replace material, checked against the wall colour lock only, matching
    /// its use for double walls.
    /// </summary>
    public static bool IsReplaceColor1Unlocked(int mat1, int color1)
    {
        if (!ItemExplorationManager.IsMaterialColorLocked(ItemExplorationManager.ITEM_LOCK_TYPE.COLOR_WALL, mat1, color1))
        {
            return true;
        }
        return false;
    }

    #endregion replacer info icons

    #region material color infos
    /// <summary>
    /// Colour variants of one material, keyed by MaterialColorInfo.ID. Each Init step creates one
    /// item per entry, so the entry count sets how many items and item IDs a material produces.
    /// </summary>
    [Serializable]
    public class MaterialColorInfoTotal
    {
        public Dictionary<int, MaterialColorInfo> MaterialColorInfos = new Dictionary<int, MaterialColorInfo>();
    }

    [Serializable]
    public class MaterialColorInfo
    {
        /// <summary>
        /// ColorShader is the tint the Get…Material methods pass to the shaders; ColorIcons is what
        /// GetMaterialColorOfItemBuildComponent0 and 1 return for an item.
        /// </summary>
        public int ID;
        public string Key = "default";
        public Color ColorShader = Color.white;
        public Color ColorIcons = Color.white;
        public Color ColorMaterialIcon = Color.white;
        public Color ColorSelect = Color.white;

        /// <summary>
        /// Per-category colour IDs read by GetItemBuildComponentReplace when this colour sits in a
        /// ReplaceMaterialInfo table; -1 matches no item.
        /// </summary>
        public int ColorIDFloor = -1;
        public int ColorIDWall = -1;
        public int ColorIDRoof = -1;
    }
    #endregion material color infos

    #region Walls

    //store all the prefabs that are necessary for each type of wall
    [SerializeField] Material materialWall00;
    /// <summary>
    /// Templates that the wall builders copy with new Material(...) for every item; the T0
    /// templates receive the half-height textures, the others the full ones.
    /// </summary>
    [SerializeField] Material materialWall00T0;
    [SerializeField] Material materialWallWF00;
    [SerializeField] Material materialWallWF00T0;

    /// <summary>
    /// Burned counterparts of the four templates above, copied by AddMaterialWallBurned.
    /// </summary>
    [SerializeField] Material materialWall00Burned;
    [SerializeField] Material materialWall00T0Burned;
    [SerializeField] Material materialWallWF00Burned;
    [SerializeField] Material materialWallWF00T0Burned;

    /// <summary>
    /// The BC prefabs become PrefabBuildComponent and the BCPre prefabs PrefabBuildComponentPre of
    /// the items InitWalls creates; 00 is used for single and double walls, WF, CF and DF for
    /// window, component and door frames.
    /// </summary>
    [SerializeField] GameObject prefabWall00BC;//normal wall building component
    [SerializeField] GameObject prefabWall00BCPre;//normal wall preview
    [SerializeField] GameObject prefabWall00WFBC;//normal wall building component
    [SerializeField] GameObject prefabWall00WFBCPre;//normal wall preview
    [SerializeField] GameObject prefabWall00CFBC;//normal wall building component
    [SerializeField] GameObject prefabWall00CFBCPre;//normal wall preview
    [SerializeField] GameObject prefabWall00DFBC;//normal wall building component
    [SerializeField] GameObject prefabWall00DFBCPre;//normal wall preview

    /// <summary>
    /// textureOutlineW is set as _TexOutline on wall, double-wall, window-frame and component-frame
    /// materials; door frames get textureOutlineDF. Static builders read these through the scene
    /// instance at MainManager.BuildingManager.BuildWallManager.
    /// </summary>
    [SerializeField] Texture2D textureOutlineW;
    [SerializeField] Texture2D textureOutlineDF;

    /// <summary>
    /// Static copies of the serialized templates, assigned in InitWalls so the static builders can
    /// clone them; they stay null until Init has run.
    /// </summary>
    public static Material MaterialWall00;
    public static Material MaterialWall00T0;
    public static Material MaterialWall00Burned;
    public static Material MaterialWall00T0Burned;
    public static Material MaterialWallWF00;
    public static Material MaterialWallWF00T0;
    public static Material MaterialWallWF00Burned;
    public static Material MaterialWallWF00T0Burned;

    /// <summary>
    /// Everything one first wall material needs: textures per wall shape, burned textures, icons,
    /// its colour table and per-shape PSIMatInfos that InitWalls applies to the items it creates.
    /// </summary>
    public class WallMaterialInfo0
    {
        //is this wall locked be default?
        public bool IsLockedByDemo;

        public string Name;
        public int ID;
        public string TMaterialType;
        public Texture2D TextureWall;
        public Texture2D TextureWallHalf;
        public Texture2D TextureWindowFrame;
        public Texture2D TextureDoorFrame;
        public Texture2D TextureComponentFrame;

        public Texture2D TextureWallBurned;
        public Texture2D TextureWallHalfBurned;
        public Texture2D TextureWindowFrameBurned;
        public Texture2D TextureDoorFrameBurned;
        public Texture2D TextureComponentFrameBurned;
        /// <summary>
        /// Passed to the burned shaders as the _IsUsePreDefinedBurnTex flag, 1 for true and 0 for
        /// false.
        /// </summary>
        public bool IsUsePredefinedTexBurned;

        public Sprite SpriteIconWall;
        public Sprite SpriteIconWindowFrame;
        public Sprite SpriteIconDoorFrame;
        public Sprite SpriteIconComponentFrame;
        public MaterialColorInfoTotal MaterialColorInfoTotal = new MaterialColorInfoTotal();

        public string MaterialIconKey;

        public BuildComponent.CONSTRUCTION_MATERIAL ConstructionMaterial;

        /// <summary>
        /// Colour key the UI last chose for this material, kept through
        /// UIGet/UISetLastWallMaterialColor0 and reset to 0 by SetIndicesNull.
        /// </summary>
        public int LastMaterialColor;

        /// <summary>
        /// MatItemInfoWall00 is applied to single walls. MatItemInfoWall01 of this first material
        /// is combined with the second material's MatItemInfoWall01 for each double wall.
        /// </summary>
        public PSIMatInfos MatItemInfoWall00 = new PSIMatInfos();
        public PSIMatInfos MatItemInfoWall01 = new PSIMatInfos();

        /// <summary>
        /// Applied to window-, component- and door-frame items respectively in their InitWalls
        /// passes.
        /// </summary>
        public PSIMatInfos MatItemInfoWall00WF = new PSIMatInfos();
        public PSIMatInfos MatItemInfoWall00CF = new PSIMatInfos();
        public PSIMatInfos MatItemInfoWall00DF = new PSIMatInfos();
    }
    public static Dictionary<int, WallMaterialInfo0> WallMaterialInfos0 = new Dictionary<int, WallMaterialInfo0>();

    /// <summary>
    /// Second material of double walls only; it has no frame textures because InitWalls pairs it
    /// with plain walls only.
    /// </summary>
    public class WallMaterialInfo1
    {
        //is this wall locked be default?
        public bool IsLockedByDemo;

        public string Name;
        public int ID;
        public string TMaterialType;
        public Texture2D TextureWall;
        public Texture2D TextureWallHalf;
        public Texture2D TextureWallBurned;
        public Texture2D TextureWallHalfBurned;
        public bool IsUsePredefinedTexBurned;
        public Sprite SpriteIconWall;
        public MaterialColorInfoTotal MaterialColorInfoTotal = new MaterialColorInfoTotal();

        public string MaterialIconKey;

        /// <summary>
        /// Unlike the PSIMatInfos fields of WallMaterialInfo0 this one starts null, so it has to be
        /// assigned before InitWalls passes it to CombineAndConvert.
        /// </summary>
        public PSIMatInfos MatItemInfoWall01;

        public int LastMaterialColor;
    }
    public static Dictionary<int, WallMaterialInfo1> WallMaterialInfos1 = new Dictionary<int, WallMaterialInfo1>();

    /// <summary>
    /// Material pair for one item: MatN carries the full texture, MatT the half texture on a T0
    /// template. Preview pairs put the same preview material in both.
    /// </summary>
    public class MaterialTSet
    {
        public Material MatN;
        public Material MatT;
    }
    /// <summary>
    /// Preview pairs set in InitWalls; GetWallMaterialPre returns PreC for double walls and PreN
    /// for every other item.
    /// </summary>
    public static MaterialTSet MaterialWallSetPreN = new MaterialTSet();
    public static MaterialTSet MaterialWallSetPreC = new MaterialTSet();
    /// <summary>
    /// Caches filled on first request by AddMaterialWall, one per wall shape and keyed by item
    /// object. Entries are never removed, so each item's materials are built at most once.
    /// </summary>
    public static Dictionary<ItemBuildComponent, MaterialTSet> Wall00Materials = new Dictionary<ItemBuildComponent, MaterialTSet>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> Wall01Materials = new Dictionary<ItemBuildComponent, MaterialTSet>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> Wall00WFMaterials = new Dictionary<ItemBuildComponent, MaterialTSet>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> Wall00CFMaterials = new Dictionary<ItemBuildComponent, MaterialTSet>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> Wall00DFMaterials = new Dictionary<ItemBuildComponent, MaterialTSet>();

    /// <summary>
    /// Burned caches filled by AddMaterialWallBurned, separate from the normal ones so an item can
    /// hold both at once.
    /// </summary>
    public static Dictionary<ItemBuildComponent, MaterialTSet> Wall00MaterialsBurned = new Dictionary<ItemBuildComponent, MaterialTSet>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> Wall01MaterialsBurned = new Dictionary<ItemBuildComponent, MaterialTSet>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> Wall00WFMaterialsBurned = new Dictionary<ItemBuildComponent, MaterialTSet>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> Wall00CFMaterialsBurned = new Dictionary<ItemBuildComponent, MaterialTSet>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> Wall00DFMaterialsBurned = new Dictionary<ItemBuildComponent, MaterialTSet>();

    /// <summary>
    /// Catalogue indexes filled by InitWalls: single-material shapes are keyed by (material,
    /// colour), double walls by (material0, colour0, material1, colour1).
    /// </summary>
    public static Dictionary<Vector4Int, ItemBuildComponent> ItemBuildComponentsWall00 = new Dictionary<Vector4Int, ItemBuildComponent>();
    public static Dictionary<Vector4Int, ItemBuildComponent> ItemBuildComponentsWall01 = new Dictionary<Vector4Int, ItemBuildComponent>();
    public static Dictionary<Vector4Int, ItemBuildComponent> ItemBuildComponentsWall00WF = new Dictionary<Vector4Int, ItemBuildComponent>();
    public static Dictionary<Vector4Int, ItemBuildComponent> ItemBuildComponentsWall00CF = new Dictionary<Vector4Int, ItemBuildComponent>();
    public static Dictionary<Vector4Int, ItemBuildComponent> ItemBuildComponentsWall00DF = new Dictionary<Vector4Int, ItemBuildComponent>();
    //the current material setting for the wall
    public static int CurrentWallMat0 = 0;
    /// <summary>
    /// Selection the wall tool builds from; SetCurrentItemBuildComponentWall reads all four,
    /// SetIndicesNull resets them.
    /// </summary>
    public static int CurrentWallMat1 = 0;
    public static int CurrentWallColor0 = 0;
    public static int CurrentWallColor1 = 0;

    /// <summary>
    /// Item the wall tool places next, chosen by SetCurrentItemBuildComponentWall from the Current…
    /// indices.
    /// </summary>
    public static ItemBuildComponent CurrentItemBuildComponentWall = null;

    //should be set to true with init and false with save/load/destroy/...
    public static bool ISINIT = false;

    //true if every saved item id matches the current item id
    private static bool AllSame = true;
    //maps item ids stored in a save to the current item ids
    private static Dictionary<int, int> ItemIDReplacers = new Dictionary<int, int>();

    /// <summary>
    /// Copies the serialized templates to statics, builds the preview pairs, then creates items in
    /// five passes: single walls, double walls, window frames, component frames and door frames.
    /// Each pass restarts its counter at its own base ID, so the IDs within a pass follow the
    /// enumeration order of the info dictionaries.
    /// </summary>
    private void InitWalls()
    {
        MaterialWall00 = materialWall00;
        MaterialWall00T0 = materialWall00T0;
        MaterialWallWF00 = materialWallWF00;
        MaterialWallWF00T0 = materialWallWF00T0;

        MaterialWall00Burned = materialWall00Burned;
        MaterialWall00T0Burned = materialWall00T0Burned;
        MaterialWallWF00Burned = materialWallWF00Burned;
        MaterialWallWF00T0Burned = materialWallWF00T0Burned;

        MaterialWallSetPreN = new MaterialTSet()
        {
            MatN = MainManager.BuildingManager.BuildPreManager.MaterialPreWalls,
            MatT = MainManager.BuildingManager.BuildPreManager.MaterialPreWalls
        };
        MaterialWallSetPreC = new MaterialTSet()
        {
            MatN = MainManager.BuildingManager.BuildPreManager.MaterialPreWallsT,
            MatT = MainManager.BuildingManager.BuildPreManager.MaterialPreWallsT
        };

        //create all ItemBuildComponents and save them to a dictionary
        int counter = 0;
        foreach (KeyValuePair<int, WallMaterialInfo0> keyValuePair in WallMaterialInfos0)
        {
            foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor in keyValuePair.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                ItemBuildComponentWall tItemBC = new ItemBuildComponentWall();
                tItemBC.PSIItem = new PSIItem()
                {
                    ID = 30200 + counter++,
                    Title = LanguageManager.GetEntry("item_wall00_title") + " (" + LanguageManager.GetEntry(keyValuePair.Value.Name) + ")",
                    Description = LanguageManager.GetEntry("item_wall00_desc")
                };
                tItemBC.PSIBuildGeneral = new PSIBuildGeneral()
                {
                    BuildTypeArea = BuildingManager.BUILD_TYPE_TYPE.LINE,
                    PrefabBuildComponent = prefabWall00BC,
                    PrefabBuildComponentPre = prefabWall00BCPre,
                    ConstructionMaterial = keyValuePair.Value.ConstructionMaterial
                };
                tItemBC.PSIBuildMaterial = new PSIBuildMaterial()
                {
                    MaterialID0 = keyValuePair.Value.ID,
                    ColorID0 = keyValuePairColor.Value.ID,
                    UsedMaterials = 1,
                    SpriteIconMat0 = keyValuePair.Value.SpriteIconWall,
                    TMaterialType0 = keyValuePair.Value.TMaterialType
                };
                // Every face uses texture index 0 and every corner carries this material's ID.
                tItemBC.PropertyStructItemBuildComponentWall = new PropertyStructItemBuildComponentWall()
                {
                    WallIndexFront = 0,
                    WallIndexRight = 0,
                    WallIndexBack = 0,
                    WallIndexLeft = 0,
                    CornerMatFrontRight = keyValuePair.Value.ID,
                    CornerMatRightBack = keyValuePair.Value.ID,
                    CornerMatBackLeft = keyValuePair.Value.ID,
                    CornerMatLeftFront = keyValuePair.Value.ID,
                    WallType = BuildingManager.WALL_TYPE.WALL
                };
                // Applies the material's per-shape properties before the item is registered, so
                // ItemDataBase receives the finished item.
                keyValuePair.Value.MatItemInfoWall00.Convert(tItemBC);
                ItemDataBase.LoadItemInDataBase(tItemBC);

                // Dictionary.Add throws ArgumentException if the key already exists, for instance
                // when Init runs twice without the dictionaries being cleared.
                ItemBuildComponentsWall00.Add(new Vector4Int(keyValuePair.Value.ID, keyValuePairColor.Value.ID), tItemBC);
            }
        }

        counter = 0;
        //TWO WALLS COMBINED 01
        foreach (KeyValuePair<int, WallMaterialInfo0> keyValuePair0 in WallMaterialInfos0)
        {
            // Every first material × second material × first colour × second colour becomes one
            // item: three first materials of four colours and two second materials of three
            // colours give 3 × 2 × 4 × 3 = 72 items, IDs 30400–30471.
            foreach (KeyValuePair<int, WallMaterialInfo1> keyValuePair1 in WallMaterialInfos1)
            {
                foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor0 in keyValuePair0.Value.MaterialColorInfoTotal.MaterialColorInfos)
                {
                    foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor1 in keyValuePair1.Value.MaterialColorInfoTotal.MaterialColorInfos)
                    {
                        ItemBuildComponentWall tItemBC = new ItemBuildComponentWall();
                        tItemBC.PSIItem = new PSIItem()
                        {
                            ID = 30400 + counter++,
                            Title = LanguageManager.GetEntry("item_wall01_title") + " (" + LanguageManager.GetEntry(keyValuePair0.Value.Name) + "," + LanguageManager.GetEntry(keyValuePair1.Value.Name) + ")",
                            Description = LanguageManager.GetEntry("item_wall01_desc")
                        };
                        tItemBC.PSIBuildGeneral = new PSIBuildGeneral()
                        {
                            BuildTypeArea = BuildingManager.BUILD_TYPE_TYPE.LINE,
                            PrefabBuildComponent = prefabWall00BC,
                            PrefabBuildComponentPre = prefabWall00BCPre,
                            ConstructionMaterial = keyValuePair0.Value.ConstructionMaterial
                        };
                        // Back and left faces use indices 2 and 1 and the back-left corner is -1,
                        // where the single wall uses 0 on every face and the material ID on every
                        // corner.
                        tItemBC.PropertyStructItemBuildComponentWall = new PropertyStructItemBuildComponentWall()
                        {
                            WallIndexFront = 0,
                            WallIndexRight = 0,
                            WallIndexBack = 2,
                            WallIndexLeft = 1,
                            CornerMatFrontRight = keyValuePair0.Value.ID,
                            CornerMatRightBack = keyValuePair0.Value.ID,
                            CornerMatBackLeft = -1,
                            CornerMatLeftFront = keyValuePair0.Value.ID,
                            WallType = BuildingManager.WALL_TYPE.WALL
                        };
                        tItemBC.PSIBuildMaterial = new PSIBuildMaterial()
                        {
                            MaterialID0 = keyValuePair0.Value.ID,
                            MaterialID1 = keyValuePair1.Value.ID,
                            ColorID0 = keyValuePairColor0.Value.ID,
                            ColorID1 = keyValuePairColor1.Value.ID,
                            UsedMaterials = 2,
                            SpriteIconMat0 = keyValuePair0.Value.SpriteIconWall,
                            SpriteIconMat1 = keyValuePair1.Value.SpriteIconWall,
                            TMaterialType0 = keyValuePair0.Value.TMaterialType
                        };
                        // Merges the second material's properties with the first material's before
                        // conversion, so the item reflects both materials.
                        keyValuePair0.Value.MatItemInfoWall01.CombineAndConvert(tItemBC, keyValuePair1.Value.MatItemInfoWall01);
                        ItemDataBase.LoadItemInDataBase(tItemBC);

                        // The four-part key lets GetItemBuildComponentWall(1, …) and
                        // SetCurrentItemBuildComponentWall(1) address one double wall exactly.
                        ItemBuildComponentsWall01.Add(new Vector4Int(keyValuePair0.Value.ID, keyValuePairColor0.Value.ID, keyValuePair1.Value.ID, keyValuePairColor1.Value.ID), tItemBC);
                    }
                }
            }
        }

        counter = 0;
        //FRAME ONE 00WF
        foreach (KeyValuePair<int, WallMaterialInfo0> keyValuePair in WallMaterialInfos0)
        {
            foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor in keyValuePair.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                ItemBuildComponentWall tItemBC = new ItemBuildComponentWall();
                // Window frames start at 31500 and use the window-frame prefabs; the right and
                // left faces use index 1.
                tItemBC.PSIItem = new PSIItem()
                {
                    ID = 31500 + counter++,
                    Title = LanguageManager.GetEntry("item_wall_windowframe00_title") + " (" + LanguageManager.GetEntry(keyValuePair.Value.Name) + ")",
                    Description = LanguageManager.GetEntry("item_wall_windowframe00_desc")
                };
                tItemBC.PSIBuildGeneral = new PSIBuildGeneral()
                {
                    BuildTypeArea = BuildingManager.BUILD_TYPE_TYPE.LINE,
                    PrefabBuildComponent = prefabWall00WFBC,
                    PrefabBuildComponentPre = prefabWall00WFBCPre,
                    ConstructionMaterial = keyValuePair.Value.ConstructionMaterial
                };
                // WallType WINDOWFRAME is what AddMaterialWall and GetWallTexture0 branch on to
                // choose the window-frame texture and template.
                tItemBC.PropertyStructItemBuildComponentWall = new PropertyStructItemBuildComponentWall()
                {
                    WallIndexFront = 0,
                    WallIndexRight = 1,
                    WallIndexBack = 0,
                    WallIndexLeft = 1,
                    CornerMatFrontRight = keyValuePair.Value.ID,
                    CornerMatRightBack = keyValuePair.Value.ID,
                    CornerMatBackLeft = keyValuePair.Value.ID,
                    CornerMatLeftFront = keyValuePair.Value.ID,
                    WallType = BuildingManager.WALL_TYPE.WINDOWFRAME
                };
                tItemBC.PSIBuildMaterial = new PSIBuildMaterial()
                {
                    MaterialID0 = keyValuePair.Value.ID,
                    ColorID0 = keyValuePairColor.Value.ID,
                    UsedMaterials = 1,
                    SpriteIconMat0 = keyValuePair.Value.SpriteIconWindowFrame,
                    TMaterialType0 = keyValuePair.Value.TMaterialType
                };
                keyValuePair.Value.MatItemInfoWall00WF.Convert(tItemBC);
                ItemDataBase.LoadItemInDataBase(tItemBC);

                ItemBuildComponentsWall00WF.Add(new Vector4Int(keyValuePair.Value.ID, keyValuePairColor.Value.ID), tItemBC);
            }
        }

        counter = 0;
        //COMPONENT FRAME 00CF
        foreach (KeyValuePair<int, WallMaterialInfo0> keyValuePair in WallMaterialInfos0)
        {
            foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor in keyValuePair.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                ItemBuildComponentWall tItemBC = new ItemBuildComponentWall();
                // Component frames start at 31700 and use the component-frame prefabs; WallType
                // COMPONENTFRAME selects their texture in the material builders.
                tItemBC.PSIItem = new PSIItem()
                {
                    ID = 31700 + counter++,
                    Title = LanguageManager.GetEntry("item_wall_componentframe00_title") + " (" + LanguageManager.GetEntry(keyValuePair.Value.Name) + ")",
                    Description = LanguageManager.GetEntry("item_wall_componentframe00_desc")
                };
                tItemBC.PSIBuildGeneral = new PSIBuildGeneral()
                {
                    BuildTypeArea = BuildingManager.BUILD_TYPE_TYPE.LINE,
                    PrefabBuildComponent = prefabWall00CFBC,
                    PrefabBuildComponentPre = prefabWall00CFBCPre,
                    ConstructionMaterial = keyValuePair.Value.ConstructionMaterial
                };
                tItemBC.PropertyStructItemBuildComponentWall = new PropertyStructItemBuildComponentWall()
                {
                    WallIndexFront = 0,
                    WallIndexRight = 1,
                    WallIndexBack = 0,
                    WallIndexLeft = 1,
                    CornerMatFrontRight = keyValuePair.Value.ID,
                    CornerMatRightBack = keyValuePair.Value.ID,
                    CornerMatBackLeft = keyValuePair.Value.ID,
                    CornerMatLeftFront = keyValuePair.Value.ID,
                    WallType = BuildingManager.WALL_TYPE.COMPONENTFRAME
                };
                tItemBC.PSIBuildMaterial = new PSIBuildMaterial()
                {
                    MaterialID0 = keyValuePair.Value.ID,
                    ColorID0 = keyValuePairColor.Value.ID,
                    UsedMaterials = 1,
                    SpriteIconMat0 = keyValuePair.Value.SpriteIconComponentFrame,
                    TMaterialType0 = keyValuePair.Value.TMaterialType
                };
                keyValuePair.Value.MatItemInfoWall00CF.Convert(tItemBC);
                ItemDataBase.LoadItemInDataBase(tItemBC);

                ItemBuildComponentsWall00CF.Add(new Vector4Int(keyValuePair.Value.ID, keyValuePairColor.Value.ID), tItemBC);
            }
        }

        counter = 0;
        //DOOR FRAME 00DF
        foreach (KeyValuePair<int, WallMaterialInfo0> keyValuePair in WallMaterialInfos0)
        {
            foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor in keyValuePair.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                ItemBuildComponentWall tItemBC = new ItemBuildComponentWall();
                tItemBC.PSIItem = new PSIItem()
                {
                    ID = 31900 + counter++,//doors start with 900
                    Title = LanguageManager.GetEntry("item_wall_doorframe00_title") + " (" + LanguageManager.GetEntry(keyValuePair.Value.Name) + ")",
                    Description = LanguageManager.GetEntry("item_wall_doorframe00_desc")
                };
                tItemBC.PSIBuildGeneral = new PSIBuildGeneral()
                {
                    BuildTypeArea = BuildingManager.BUILD_TYPE_TYPE.LINE,
                    PrefabBuildComponent = prefabWall00DFBC,
                    PrefabBuildComponentPre = prefabWall00DFBCPre,
                    ConstructionMaterial = keyValuePair.Value.ConstructionMaterial
                };
                // Door frames use index 0 on every face, and WallType DOORFRAME makes the material
                // builders use the door-frame texture and outline.
                tItemBC.PropertyStructItemBuildComponentWall = new PropertyStructItemBuildComponentWall()
                {
                    WallIndexFront = 0,
                    WallIndexRight = 0,
                    WallIndexBack = 0,
                    WallIndexLeft = 0,
                    CornerMatFrontRight = keyValuePair.Value.ID,
                    CornerMatRightBack = keyValuePair.Value.ID,
                    CornerMatBackLeft = keyValuePair.Value.ID,
                    CornerMatLeftFront = keyValuePair.Value.ID,
                    WallType = BuildingManager.WALL_TYPE.DOORFRAME
                };
                tItemBC.PSIBuildMaterial = new PSIBuildMaterial()
                {
                    MaterialID0 = keyValuePair.Value.ID,
                    ColorID0 = keyValuePairColor.Value.ID,
                    UsedMaterials = 1,
                    SpriteIconMat0 = keyValuePair.Value.SpriteIconDoorFrame,
                    TMaterialType0 = keyValuePair.Value.TMaterialType
                };
                keyValuePair.Value.MatItemInfoWall00DF.Convert(tItemBC);
                ItemDataBase.LoadItemInDataBase(tItemBC);

                ItemBuildComponentsWall00DF.Add(new Vector4Int(keyValuePair.Value.ID, keyValuePairColor.Value.ID), tItemBC);
            }
        }

        // Selects the single wall at (CurrentWallMat0, CurrentWallColor0); throws
        // KeyNotFoundException if that variant does not exist.
        SetCurrentItemBuildComponentWall(0);
    }


    /// <summary>
    /// Index picks the shape: 0 single, 1 double, 2 window frame, 3 component frame, 4 door frame;
    /// any other value leaves the current item unchanged. Unlike GetItemBuildComponentWall, an
    /// absent combination throws KeyNotFoundException.
    /// </summary>
    public static void SetCurrentItemBuildComponentWall(int index)
    {
        //The index represents the building part
        if (index == 0)
        {
            CurrentItemBuildComponentWall = ItemBuildComponentsWall00[new Vector4Int(CurrentWallMat0, CurrentWallColor0)];
        }
        else if (index == 1)
        {
            CurrentItemBuildComponentWall = ItemBuildComponentsWall01[new Vector4Int(CurrentWallMat0, CurrentWallColor0, CurrentWallMat1, CurrentWallColor1)];
        }
        else if (index == 2)
        {
            CurrentItemBuildComponentWall = ItemBuildComponentsWall00WF[new Vector4Int(CurrentWallMat0, CurrentWallColor0)];
        }
        else if(index == 3)
        {
            CurrentItemBuildComponentWall = ItemBuildComponentsWall00CF[new Vector4Int(CurrentWallMat0, CurrentWallColor0)];
        }
        else if (index == 4)
        {
            CurrentItemBuildComponentWall = ItemBuildComponentsWall00DF[new Vector4Int(CurrentWallMat0, CurrentWallColor0)];
        }
    }

    /// <summary>
    /// Returns null for an unknown index or combination. The key is built from all four numbers, so
    /// for shapes 0, 2, 3 and 4 callers pass only mat0 and color0 and leave mat1 and color1 at 0.
    /// </summary>
    public static ItemBuildComponent GetItemBuildComponentWall(int index, int mat0, int color0, int mat1 = 0, int color1 = 0)
    {
        Vector4Int tWallVec = new Vector4Int(mat0, color0, mat1, color1);
        //The index represents the building part
        if (index == 0)
        {
            if (ItemBuildComponentsWall00.ContainsKey(tWallVec))
            {
                return ItemBuildComponentsWall00[tWallVec];
            }
        }
        else if (index == 1)
        {
            if (ItemBuildComponentsWall01.ContainsKey(tWallVec))
            {
                return ItemBuildComponentsWall01[tWallVec];
            }
        }
        else if (index == 2)
        {
            if (ItemBuildComponentsWall00WF.ContainsKey(tWallVec))
            {
                return ItemBuildComponentsWall00WF[tWallVec];
            }
        }
        else if(index == 3)
        {
            if (ItemBuildComponentsWall00CF.ContainsKey(tWallVec))
            {
                return ItemBuildComponentsWall00CF[tWallVec];
            }
        }
        else if(index == 4)
        {
            if (ItemBuildComponentsWall00DF.ContainsKey(tWallVec))
            {
                return ItemBuildComponentsWall00DF[tWallVec];
            }
        }

        return null;
    }

    //adds a material that stores the material and color info
    public static void AddWallMaterialInfo0(WallMaterialInfo0 w)
    {
        // Registers by ID; a repeated ID throws ArgumentException, and InitWalls expands whatever
        // is registered when it runs.
        WallMaterialInfos0.Add(w.ID, w);
    }

    //adds a material that stores the material and color info
    public static void AddWallMaterialInfo1(WallMaterialInfo1 w)
    {
        // Registers a second material for double walls; repeated IDs throw as above.
        WallMaterialInfos1.Add(w.ID, w);
    }
    //will return a material created out of the two textures in their [int, int] matIndex color configuration
    public static MaterialTSet GetWallMaterial(ItemBuildComponent itemBuildComponent)
    {
        // Items that are not ItemBuildComponentWall make this cast throw InvalidCastException.
        return AddMaterialWall((ItemBuildComponentWall)itemBuildComponent);
    }

    /// <summary>
    /// Returns the cached pair for the item, or builds, caches and returns a new one. Double walls
    /// are told apart from single walls only by UsedMaterials == 2. A wall type without a branch
    /// returns null and caches nothing. Info and colour dictionaries are indexed directly, so an
    /// item whose IDs have no info throws KeyNotFoundException.
    /// </summary>
    private static MaterialTSet AddMaterialWall(ItemBuildComponentWall itemBuildComponent)
    {
        MaterialTSet tMaterial = null;

        if (itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.WALL && itemBuildComponent.PSIBuildMaterial.UsedMaterials == 2)
        {
            if (Wall01Materials.ContainsKey(itemBuildComponent))
            {
                return Wall01Materials[itemBuildComponent];
            }

            // Both full textures and both shader colours go into one material with _UsedMaterials
            // set to 2; the T copy below repeats this with the half textures.
            Material tMat = new Material(MaterialWall00);
            tMat.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWall);
            tMat.SetTexture("_TexWall2", WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].TextureWall);
            tMat.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMat.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetColor("_ColorTex2", WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID1].ColorShader);
            tMat.SetInt("_UsedMaterials", 2);

            Material tMatT = new Material(MaterialWall00T0);
            tMatT.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalf);
            tMatT.SetTexture("_TexWall2", WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].TextureWallHalf);
            tMatT.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMatT.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetColor("_ColorTex2", WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID1].ColorShader);
            tMatT.SetInt("_UsedMaterials", 2);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            Wall01Materials.Add(itemBuildComponent, tMaterial);
        }
        else if (itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.WALL)//default wall
        {
            if (Wall00Materials.ContainsKey(itemBuildComponent))
            {
                return Wall00Materials[itemBuildComponent];
            }

            // Single walls set only the first texture and colour slot, with _UsedMaterials set to
            // 1; the second slot keeps the template's values.
            Material tMat = new Material(MaterialWall00);
            tMat.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWall);
            tMat.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMat.SetInt("_UsedMaterials", 1);

            Material tMatT = new Material(MaterialWall00T0);
            tMatT.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalf);
            tMatT.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMatT.SetInt("_UsedMaterials", 1);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            Wall00Materials.Add(itemBuildComponent, tMaterial);
        }
        else if (itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.WINDOWFRAME)//wall 00wf
        {
            if (Wall00WFMaterials.ContainsKey(itemBuildComponent))
            {
                return Wall00WFMaterials[itemBuildComponent];
            }

            // Window frames copy the WF templates; their T material gets TextureWallHalf rather
            // than a frame-specific half texture.
            Material tMat = new Material(MaterialWallWF00);
            tMat.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWindowFrame);
            tMat.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMat.SetInt("_UsedMaterials", 1);

            Material tMatT = new Material(MaterialWallWF00T0);
            tMatT.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalf);
            tMatT.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMatT.SetInt("_UsedMaterials", 1);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            Wall00WFMaterials.Add(itemBuildComponent, tMaterial);
        }
        else if (itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.COMPONENTFRAME)//wall 00cf
        {
            if (Wall00CFMaterials.ContainsKey(itemBuildComponent))
            {
                return Wall00CFMaterials[itemBuildComponent];
            }

            // Component frames use the plain wall templates with the component-frame texture.
            Material tMat = new Material(MaterialWall00);
            tMat.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureComponentFrame);
            tMat.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMat.SetInt("_UsedMaterials", 1);

            Material tMatT = new Material(MaterialWall00T0);
            tMatT.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalf);
            tMatT.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMatT.SetInt("_UsedMaterials", 1);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            Wall00CFMaterials.Add(itemBuildComponent, tMaterial);
        }
        else if (itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.DOORFRAME)//wall 00df
        {
            if (Wall00DFMaterials.ContainsKey(itemBuildComponent))
            {
                return Wall00DFMaterials[itemBuildComponent];
            }

            // Door frames are the only shape that gets textureOutlineDF, on both the N and T
            // material.
            Material tMat = new Material(MaterialWall00);
            tMat.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureDoorFrame);
            tMat.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineDF);
            tMat.SetInt("_UsedMaterials", 1);

            Material tMatT = new Material(MaterialWall00T0);
            tMatT.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalf);
            tMatT.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineDF);
            tMatT.SetInt("_UsedMaterials", 1);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            Wall00DFMaterials.Add(itemBuildComponent, tMaterial);
        }
        return tMaterial;
    }

    public static MaterialTSet GetWallMaterialBurned(ItemBuildComponent itemBuildComponent)
    {
        // Same cast requirement as GetWallMaterial: non-wall items throw InvalidCastException.
        return AddMaterialWallBurned((ItemBuildComponentWall)itemBuildComponent);
    }

    /// <summary>
    /// Same branching and caching as AddMaterialWall, but on the burned templates and into separate
    /// caches; the burn textures and predefined-burn flags come from the material infos.
    /// </summary>
    private static MaterialTSet AddMaterialWallBurned(ItemBuildComponentWall itemBuildComponent)
    {
        MaterialTSet tMaterial = null;

        if (itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.WALL && itemBuildComponent.PSIBuildMaterial.UsedMaterials == 2)
        {
            if (Wall01MaterialsBurned.ContainsKey(itemBuildComponent))
            {
                return Wall01MaterialsBurned[itemBuildComponent];
            }

            Material tMat = new Material(MaterialWall00Burned);
            tMat.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWall);
            tMat.SetTexture("_TexWall2", WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].TextureWall);
            tMat.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMat.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetColor("_ColorTex2", WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID1].ColorShader);
            tMat.SetInt("_UsedMaterials", 2);
            // Double walls receive one burn texture per material and one flag per material, so
            // each half can use or skip its predefined burn texture independently.
            tMat.SetTexture("_BurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallBurned);
            tMat.SetTexture("_BurnTex2", WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].TextureWallBurned);
            tMat.SetInt("_IsUsePreDefinedBurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);
            tMat.SetInt("_IsUsePreDefinedBurnTex2", WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].IsUsePredefinedTexBurned ? 1 : 0);

            Material tMatT = new Material(MaterialWall00T0Burned);
            tMatT.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalf);
            tMatT.SetTexture("_TexWall2", WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].TextureWallHalf);
            tMatT.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMatT.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetColor("_ColorTex2", WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID1].ColorShader);
            tMatT.SetInt("_UsedMaterials", 2);
            tMatT.SetTexture("_BurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalfBurned);
            tMatT.SetTexture("_BurnTex2", WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].TextureWallHalfBurned);
            tMatT.SetInt("_IsUsePreDefinedBurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);
            tMatT.SetInt("_IsUsePreDefinedBurnTex2", WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].IsUsePredefinedTexBurned ? 1 : 0);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            Wall01MaterialsBurned.Add(itemBuildComponent, tMaterial);
        }
        else if (itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.WALL)//default wall
        {
            if (Wall00MaterialsBurned.ContainsKey(itemBuildComponent))
            {
                return Wall00MaterialsBurned[itemBuildComponent];
            }

            Material tMat = new Material(MaterialWall00Burned);
            tMat.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWall);
            tMat.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMat.SetInt("_UsedMaterials", 1);
            tMat.SetTexture("_BurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallBurned);
            tMat.SetInt("_IsUsePreDefinedBurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

            Material tMatT = new Material(MaterialWall00T0Burned);
            tMatT.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalf);
            tMatT.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMatT.SetInt("_UsedMaterials", 1);
            tMatT.SetTexture("_BurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalfBurned);
            tMatT.SetInt("_IsUsePreDefinedBurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            Wall00MaterialsBurned.Add(itemBuildComponent, tMaterial);
        }
        else if (itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.WINDOWFRAME)//wall 00wf
        {
            if (Wall00WFMaterialsBurned.ContainsKey(itemBuildComponent))
            {
                return Wall00WFMaterialsBurned[itemBuildComponent];
            }

            Material tMat = new Material(MaterialWallWF00Burned);
            tMat.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWindowFrame);
            tMat.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMat.SetInt("_UsedMaterials", 1);
            tMat.SetTexture("_BurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWindowFrameBurned);
            tMat.SetInt("_IsUsePreDefinedBurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

            Material tMatT = new Material(MaterialWallWF00T0Burned);
            tMatT.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalf);
            tMatT.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMatT.SetInt("_UsedMaterials", 1);
            tMatT.SetTexture("_BurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalfBurned);
            tMatT.SetInt("_IsUsePreDefinedBurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            Wall00WFMaterialsBurned.Add(itemBuildComponent, tMaterial);
        }
        else if (itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.COMPONENTFRAME)//wall 00cf
        {
            if (Wall00CFMaterialsBurned.ContainsKey(itemBuildComponent))
            {
                return Wall00CFMaterialsBurned[itemBuildComponent];
            }

            Material tMat = new Material(MaterialWall00Burned);
            tMat.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureComponentFrame);
            tMat.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMat.SetInt("_UsedMaterials", 1);

            Material tMatT = new Material(MaterialWall00T0Burned);
            tMatT.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalf);
            tMatT.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineW);
            tMatT.SetInt("_UsedMaterials", 1);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            Wall00CFMaterialsBurned.Add(itemBuildComponent, tMaterial);
        }
        else if (itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.DOORFRAME)//wall 00df
        {
            if (Wall00DFMaterialsBurned.ContainsKey(itemBuildComponent))
            {
                return Wall00DFMaterialsBurned[itemBuildComponent];
            }

            Material tMat = new Material(MaterialWall00Burned);
            tMat.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureDoorFrame);
            tMat.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineDF);
            tMat.SetInt("_UsedMaterials", 1);
            tMat.SetTexture("_BurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureDoorFrameBurned);
            tMat.SetInt("_IsUsePreDefinedBurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

            Material tMatT = new Material(MaterialWall00T0Burned);
            tMatT.SetTexture("_TexWall", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalf);
            tMatT.SetColor("_ColorTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetTexture("_TexOutline", MainManager.BuildingManager.BuildWallManager.textureOutlineDF);
            tMatT.SetInt("_UsedMaterials", 1);
            tMatT.SetTexture("_BurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWallHalfBurned);
            tMatT.SetInt("_IsUsePreDefinedBurnTex", WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            Wall00DFMaterialsBurned.Add(itemBuildComponent, tMaterial);
        }
        return tMaterial;
    }

    //returns the preview material for walls
    public static MaterialTSet GetWallMaterialPre(ItemBuildComponent itemBuildComponent)
    {
        // The type test runs first so non-wall items get PreN instead of failing the cast.
        if (itemBuildComponent is ItemBuildComponentWall && ((ItemBuildComponentWall)itemBuildComponent).PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.WALL && itemBuildComponent.PSIBuildMaterial.UsedMaterials == 2)
        {
            return MaterialWallSetPreC;
        }
        else
        {
            return MaterialWallSetPreN;
        }
    }

    /// <summary>
    /// Returns null for an unknown material ID instead of throwing, unlike the material builders,
    /// which index the dictionary directly.
    /// </summary>
    public static WallMaterialInfo0 GetWallMaterialInfo0(ItemBuildComponentWall itemBuildComponent)
    {
        if (!WallMaterialInfos0.ContainsKey(itemBuildComponent.PSIBuildMaterial.MaterialID0))
        {
            return null;
        }
        else
        {
            return WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0];
        }
    }

    /// <summary>
    /// Null if either the material or its colour is unknown.
    /// </summary>
    public static MaterialColorInfo GetWallMaterialInfo0Color(ItemBuildComponentWall itemBuildComponent)
    {
        if (!WallMaterialInfos0.ContainsKey(itemBuildComponent.PSIBuildMaterial.MaterialID0) || !WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos.ContainsKey(itemBuildComponent.PSIBuildMaterial.ColorID0))
        {
            return null;
        }
        else
        {
            return WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0];
        }
    }

    /// <summary>
    /// Picks the full texture matching the wall shape; null for an unknown material or an unlisted
    /// wall type. For a double wall this is the first material's texture, and GetWallTexture1
    /// supplies the second.
    /// </summary>
    public static Texture2D GetWallTexture0(ItemBuildComponentWall itemBuildComponent)
    {
        if (!WallMaterialInfos0.ContainsKey(itemBuildComponent.PSIBuildMaterial.MaterialID0))
        {
            return null;
        }
        else
        {
            if(itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.WALL)
            {
                return WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWall;
            }
            else if(itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.WINDOWFRAME)
            {
                return WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureWindowFrame;
            }
            else if (itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.COMPONENTFRAME)
            {
                return WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureComponentFrame;
            }
            else if (itemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.DOORFRAME)
            {
                return WallMaterialInfos0[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureDoorFrame;
            }
        }
        return null;
    }

    /// <summary>
    /// Reads MaterialID1, which only double walls set; null when no second-material info has that
    /// ID.
    /// </summary>
    public static WallMaterialInfo1 GetWallMaterialInfo1(ItemBuildComponentWall itemBuildComponent)
    {
        if (!WallMaterialInfos1.ContainsKey(itemBuildComponent.PSIBuildMaterial.MaterialID1))
        {
            return null;
        }
        else
        {
            return WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1];
        }
    }
    /// <summary>
    /// Null if the second material or its colour is unknown.
    /// </summary>
    public static MaterialColorInfo GetWallMaterialInfo1Color(ItemBuildComponentWall itemBuildComponent)
    {
        if (!WallMaterialInfos1.ContainsKey(itemBuildComponent.PSIBuildMaterial.MaterialID1) || !WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].MaterialColorInfoTotal.MaterialColorInfos.ContainsKey(itemBuildComponent.PSIBuildMaterial.ColorID1))
        {
            return null;
        }
        else
        {
            return WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID1];
        }
    }
    /// <summary>
    /// Second material's full wall texture, null for an unknown ID.
    /// </summary>
    public static Texture2D GetWallTexture1(ItemBuildComponentWall itemBuildComponent)
    {
        if (!WallMaterialInfos1.ContainsKey(itemBuildComponent.PSIBuildMaterial.MaterialID1))
        {
            return null;
        }
        else
        {
            return WallMaterialInfos1[itemBuildComponent.PSIBuildMaterial.MaterialID1].TextureWall;
        }
    }

    private static void UISetAllLastWallMaterialColors(int color)
    {
        foreach (KeyValuePair<int, WallMaterialInfo0> keyValue in WallMaterialInfos0)
        {
            keyValue.Value.LastMaterialColor = 0;
        }
        foreach (KeyValuePair<int, WallMaterialInfo1> keyValue in WallMaterialInfos1)
        {
            keyValue.Value.LastMaterialColor = 0;
        }
    }

    /// <summary>
    /// Unknown material IDs are ignored; the getter returns 0 for them.
    /// </summary>
    public static void UISetLastWallMaterialColor0(int matID, int color)
    {
        if (!WallMaterialInfos0.ContainsKey(matID))
        {
            return;
        }
        WallMaterialInfos0[matID].LastMaterialColor = color;
    }

    /// <summary>
    /// Returns 0 for unknown IDs as well as for reset entries.
    /// </summary>
    public static int UIGetLastWallMaterialColor0(int matID)
    {
        if (!WallMaterialInfos0.ContainsKey(matID))
        {
            return 0;
        }
        return WallMaterialInfos0[matID].LastMaterialColor;
    }

    /// <summary>
    /// Second-material counterpart of UISetLastWallMaterialColor0.
    /// </summary>
    public static void UISetLastWallMaterialColor1(int matID, int color)
    {
        if (!WallMaterialInfos1.ContainsKey(matID))
        {
            return;
        }
        WallMaterialInfos1[matID].LastMaterialColor = color;
    }

    /// <summary>
    /// Second-material counterpart of UIGetLastWallMaterialColor0.
    /// </summary>
    public static int UIGetLastWallMaterialColor1(int matID)
    {
        if (!WallMaterialInfos1.ContainsKey(matID))
        {
            return 0;
        }
        return WallMaterialInfos1[matID].LastMaterialColor;
    }
    #endregion Walls

    #region Stairs

    //store all the prefabs that are necessary for each type of stair
    [SerializeField] Material materialStair;
    /// <summary>
    /// T0 templates get the T textures of each stair shape; the burned templates are copied only
    /// for full stairs.
    /// </summary>
    [SerializeField] Material materialStairT0;

    [SerializeField] Material materialStairBurned;
    [SerializeField] Material materialStairT0Burned;

    /// <summary>
    /// For each stair shape, BC, BCPre and BM become PrefabBuildComponent, PrefabBuildComponentPre
    /// and PrefabBuildMode of the items InitStairs creates.
    /// </summary>
    [SerializeField] GameObject prefabWallStraight00FreeBC;
    [SerializeField] GameObject prefabWallStraight00FreeBCPre;
    [SerializeField] GameObject prefabWallStraight00FreeBM;

    [SerializeField] GameObject prefabWallStraight00FullBC;
    [SerializeField] GameObject prefabWallStraight00FullBCPre;
    [SerializeField] GameObject prefabWallStraight00FullBM;
    [SerializeField] GameObject prefabWallRight00FullBC;
    [SerializeField] GameObject prefabWallRight00FullBCPre;
    [SerializeField] GameObject prefabWallRight00FullBM;
    [SerializeField] GameObject prefabWallLeft00FullBC;
    [SerializeField] GameObject prefabWallLeft00FullBCPre;
    [SerializeField] GameObject prefabWallLeft00FullBM;

    /// <summary>
    /// Static copies of the stair templates, assigned in InitStairs and null before it runs.
    /// </summary>
    public static Material MaterialStair;
    public static Material MaterialStairT0;
    public static Material MaterialStairBurned;
    public static Material MaterialStairT0Burned;

    #region FREE STAIRS
    /// <summary>
    /// One stair material; the same class serves the free-stair list and the full-stair list. Mask
    /// textures are only handed to the burned full-stair materials.
    /// </summary>
    public class StairMaterialInfo
    {
        //is this wall locked be default?
        public bool IsLockedByDemo;

        public string Name;
        public int ID;
        public string TMaterialType;
        public Texture2D TextureStairStraight00;
        public Texture2D TextureStairStraight00T;
        public Texture2D TextureStairRight00;
        public Texture2D TextureStairRight00T;
        public Texture2D TextureStairLeft00;
        public Texture2D TextureStairLeft00T;

        public Texture2D TextureStairStraight00Burned;
        public Texture2D TextureStairStraight00TBurned;
        public Texture2D TextureStairRight00Burned;
        public Texture2D TextureStairRight00TBurned;
        public Texture2D TextureStairLeft00Burned;
        public Texture2D TextureStairLeft00TBurned;

        public Texture2D TextureStairStraight00Mask;
        public Texture2D TextureStairStraight00TMask;
        public Texture2D TextureStairRight00Mask;
        public Texture2D TextureStairRight00TMask;
        public Texture2D TextureStairLeft00Mask;
        public Texture2D TextureStairLeft00TMask;

        public bool IsUsePredefinedTexBurned;

        public Sprite SpriteIconStairStraight00;
        public Sprite SpriteIconStairRight00;
        public Sprite SpriteIconStairLeft00;
        public MaterialColorInfoTotal MaterialColorInfoTotal = new MaterialColorInfoTotal();

        public string MaterialIconKey;

        public PSIMatInfos MatItemInfoStraight;
        public PSIMatInfos MatItemInfoRight;
        public PSIMatInfos MatItemInfoLeft;

        public BuildComponent.CONSTRUCTION_MATERIAL ConstructionMaterial;

        public int LastMaterialColor;
    }


    /// <summary>
    /// Preview pair set in InitStairs from the normal preview material and returned by
    /// GetStairMaterialPre for every stair.
    /// </summary>
    public static MaterialTSet MaterialStairSetPre = new MaterialTSet();
    public static Dictionary<ItemBuildComponent, MaterialTSet> StairStraight00FreeMaterials = new Dictionary<ItemBuildComponent, MaterialTSet>();
    //stores material infos for all walls via the index they are created in the editor
    public static Dictionary<int, StairMaterialInfo> StairStraight00FreeMaterialInfos = new Dictionary<int, StairMaterialInfo>();
    /// <summary>
    /// Free straight stairs keyed by (material, colour); GetItemBuildComponentStair does not read
    /// this dictionary.
    /// </summary>
    public static Dictionary<Vector2Int, ItemBuildComponent> ItemBuildComponentsStairStraight00Free = new Dictionary<Vector2Int, ItemBuildComponent>();

    /// <summary>
    /// Item the stair tool places next, chosen from the full-stair catalogues by
    /// SetCurrentItemBuildComponentStair.
    /// </summary>
    public static ItemBuildComponent CurrentItemBuildComponentStair = null;
    #endregion free stairs

    #region FULL_STAIRS
    //stores material infos for all walls via the index they are created in the editor
    public static Dictionary<int, StairMaterialInfo> Stair00FullMaterialInfos = new Dictionary<int, StairMaterialInfo>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> StairStraight00FullMaterials = new Dictionary<ItemBuildComponent, MaterialTSet>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> StairRight00FullMaterials = new Dictionary<ItemBuildComponent, MaterialTSet>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> StairLeft00FullMaterials = new Dictionary<ItemBuildComponent, MaterialTSet>();

    public static Dictionary<ItemBuildComponent, MaterialTSet> StairStraight00FullMaterialsBurned = new Dictionary<ItemBuildComponent, MaterialTSet>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> StairRight00FullMaterialsBurned = new Dictionary<ItemBuildComponent, MaterialTSet>();
    public static Dictionary<ItemBuildComponent, MaterialTSet> StairLeft00FullMaterialsBurned = new Dictionary<ItemBuildComponent, MaterialTSet>();

    /// <summary>
    /// Full-stair items by shape, each keyed by (material, colour).
    /// </summary>
    public static Dictionary<Vector2Int, ItemBuildComponent> ItemBuildComponentsStairStraight00Full = new Dictionary<Vector2Int, ItemBuildComponent>();
    public static Dictionary<Vector2Int, ItemBuildComponent> ItemBuildComponentsStairRight00Full = new Dictionary<Vector2Int, ItemBuildComponent>();
    public static Dictionary<Vector2Int, ItemBuildComponent> ItemBuildComponentsStairLeft00Full = new Dictionary<Vector2Int, ItemBuildComponent>();

    //current material for full stairs
    public static int CurrentStairFullMat0 = 0;
    /// <summary>
    /// Full-stair selection read by SetCurrentItemBuildComponentStair and reset by SetIndicesNull.
    /// </summary>
    public static int CurrentStairFullColor0 = 0;

    #endregion FULL_STAIRS

    /// <summary>
    /// Free-stair selection; SetIndicesNull does not reset these two.
    /// </summary>
    public static int CurrentStairFreeMat0 = 0;
    public static int CurrentStairFreeColor0 = 0;

    

    /// <summary>
    /// Creates free straight stairs, then makes three passes over the full-stair infos for
    /// straight, right and left stairs. All three passes enumerate the same dictionary, so a
    /// variant's three IDs are 200 apart: the sixth variant gets 33205, 33405 and 33605. Ends by
    /// selecting the straight full stair at the current full-stair indices.
    /// </summary>
    private void InitStairs()
    {
        //store materials in global variables for easy access when creating new items
        MaterialStair = materialStair;
        MaterialStairT0 = materialStairT0;
        MaterialStairBurned = materialStairBurned;
        MaterialStairT0Burned = materialStairT0Burned;

        MaterialStairSetPre = new MaterialTSet()
        {
            MatN = MainManager.BuildingManager.BuildPreManager.MaterialPreNormal,
            MatT = MainManager.BuildingManager.BuildPreManager.MaterialPreNormal
        };

        //create all ItemBuildComponents and save them to a dictionary
        int counter = 0;

        //FREE STAIRS
        foreach (KeyValuePair<int, StairMaterialInfo> keyValuePair in StairStraight00FreeMaterialInfos)
        {
            foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor in keyValuePair.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                ItemBuildComponentStair tItemBC = new ItemBuildComponentStair();
                tItemBC.PSIItem = new PSIItem()
                {
                    ID = 33000 + counter++, //33000-33199 reserved for free stairs
                    Title = LanguageManager.GetEntry("item_stair_straight00free_title") + " (" + LanguageManager.GetEntry(keyValuePair.Value.Name) + ")",
                    Description = LanguageManager.GetEntry("item_stair_straight00free_desc")
                };
                tItemBC.PSIBuildGeneral = new PSIBuildGeneral()
                {
                    BuildTypeArea = BuildingManager.BUILD_TYPE_TYPE.SINGLE,
                    PrefabBuildMode = prefabWallStraight00FreeBM,
                    PrefabBuildComponent = prefabWallStraight00FreeBC,
                    PrefabBuildComponentPre = prefabWallStraight00FreeBCPre,
                    ConstructionMaterial = keyValuePair.Value.ConstructionMaterial,
                    IsItemClearFromAccessPointsAllowed = true
                };
                // Stairs clear grass and plants where they are built, like floors.
                tItemBC.PSIBuildBlockInfo = new PSIBuildBlockInfo()
                {
                    IsRemovingGrass = true,
                    IsRemovingPlants = true
                };
                tItemBC.PSIBuildMaterial = new PSIBuildMaterial()
                {
                    MaterialID0 = keyValuePair.Value.ID,
                    ColorID0 = keyValuePairColor.Value.ID,
                    UsedMaterials = 1,
                    SpriteIconMat0 = keyValuePair.Value.SpriteIconStairStraight00
                };
                // Free stairs get only their STRAIGHT_FREE type here, no meshes.
                tItemBC.PropertyStructItemBuildComponentStair = new PropertyStructItemBuildComponentStair();
                tItemBC.PropertyStructItemBuildComponentStair.StairType = BuildingManager.STAIR_TYPE.STRAIGHT_FREE;
                keyValuePair.Value.MatItemInfoStraight.Convert(tItemBC);
                ItemDataBase.LoadItemInDataBase(tItemBC);

                ItemBuildComponentsStairStraight00Free.Add(new Vector2Int(keyValuePair.Value.ID, keyValuePairColor.Value.ID), tItemBC);
            }
        }

        counter = 0;
        //FULL STAIRS
        foreach (KeyValuePair<int, StairMaterialInfo> keyValuePair in Stair00FullMaterialInfos)
        {
            foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor in keyValuePair.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                ItemBuildComponentStair tItemBC = new ItemBuildComponentStair();
                tItemBC.PSIItem = new PSIItem()
                {
                    ID = 33200 + counter++, //33200-33399 reserved for straight stairs
                    Title = LanguageManager.GetEntry("item_stair_straight00full_title") + " (" + LanguageManager.GetEntry(keyValuePair.Value.Name) + ")",
                    Description = LanguageManager.GetEntry("item_stair_straight00full_desc")
                };
                tItemBC.PSIBuildGeneral = new PSIBuildGeneral()
                {
                    BuildTypeArea = BuildingManager.BUILD_TYPE_TYPE.SINGLE,
                    PrefabBuildMode = prefabWallStraight00FullBM,
                    PrefabBuildComponent = prefabWallStraight00FullBC,
                    PrefabBuildComponentPre = prefabWallStraight00FullBCPre,
                    ConstructionMaterial = keyValuePair.Value.ConstructionMaterial,
                    IsItemClearFromAccessPointsAllowed = true
                };
                tItemBC.PSIBuildBlockInfo = new PSIBuildBlockInfo()
                {
                    IsRemovingGrass = true,
                    IsRemovingPlants = true
                };
                tItemBC.PSIBuildMaterial = new PSIBuildMaterial()
                {
                    MaterialID0 = keyValuePair.Value.ID,
                    ColorID0 = keyValuePairColor.Value.ID,
                    UsedMaterials = 1,
                    SpriteIconMat0 = keyValuePair.Value.SpriteIconStairStraight00,
                    TMaterialType0 = keyValuePair.Value.TMaterialType
                };
                // Full stairs carry their render meshes from BuildMeshManager, so that manager
                // must be ready before Init runs.
                tItemBC.PropertyStructItemBuildComponentStair = new PropertyStructItemBuildComponentStair()
                {
                    StairType = BuildingManager.STAIR_TYPE.STRAIGHT_FULL,
                    Mesh = MainManager.BuildingManager.BuildMeshManager.MeshStairStraight00Full,
                    MeshT = MainManager.BuildingManager.BuildMeshManager.MeshStairStraight00FullT
                };
                keyValuePair.Value.MatItemInfoStraight.Convert(tItemBC);
                ItemDataBase.LoadItemInDataBase(tItemBC);

                ItemBuildComponentsStairStraight00Full.Add(new Vector2Int(keyValuePair.Value.ID, keyValuePairColor.Value.ID), tItemBC);
            }
        }

        counter = 0;
        //RIGHT FULL STAIRS
        foreach (KeyValuePair<int, StairMaterialInfo> keyValuePair in Stair00FullMaterialInfos)
        {
            foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor in keyValuePair.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                ItemBuildComponentStair tItemBC = new ItemBuildComponentStair();
                tItemBC.PSIItem = new PSIItem()
                {
                    ID = 33400 + counter++, //33400-33599 reserved for right stairs
                    Title = LanguageManager.GetEntry("item_stair_straight00full_title") + " (" + LanguageManager.GetEntry(keyValuePair.Value.Name) + ")",
                    Description = LanguageManager.GetEntry("item_stair_straight00full_desc")
                };
                tItemBC.PSIBuildGeneral = new PSIBuildGeneral()
                {
                    BuildTypeArea = BuildingManager.BUILD_TYPE_TYPE.SINGLE,
                    PrefabBuildMode = prefabWallRight00FullBM,
                    PrefabBuildComponent = prefabWallRight00FullBC,
                    PrefabBuildComponentPre = prefabWallRight00FullBCPre,
                    ConstructionMaterial = keyValuePair.Value.ConstructionMaterial,
                    IsItemClearFromAccessPointsAllowed = true
                };
                tItemBC.PSIBuildBlockInfo = new PSIBuildBlockInfo()
                {
                    IsRemovingGrass = true,
                    IsRemovingPlants = true
                };
                tItemBC.PSIBuildMaterial = new PSIBuildMaterial()
                {
                    MaterialID0 = keyValuePair.Value.ID,
                    ColorID0 = keyValuePairColor.Value.ID,
                    UsedMaterials = 1,
                    SpriteIconMat0 = keyValuePair.Value.SpriteIconStairRight00,
                    TMaterialType0 = keyValuePair.Value.TMaterialType
                };
                tItemBC.PropertyStructItemBuildComponentStair = new PropertyStructItemBuildComponentStair()
                {
                    StairType = BuildingManager.STAIR_TYPE.RIGHT_FULL,
                    Mesh = MainManager.BuildingManager.BuildMeshManager.MeshStairRight00Full,
                    MeshT = MainManager.BuildingManager.BuildMeshManager.MeshStairRight00FullT
                };
                keyValuePair.Value.MatItemInfoRight.Convert(tItemBC);
                ItemDataBase.LoadItemInDataBase(tItemBC);

                ItemBuildComponentsStairRight00Full.Add(new Vector2Int(keyValuePair.Value.ID, keyValuePairColor.Value.ID), tItemBC);
            }
        }

        counter = 0;
        //LEFT FULL STAIRS
        foreach (KeyValuePair<int, StairMaterialInfo> keyValuePair in Stair00FullMaterialInfos)
        {
            foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor in keyValuePair.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                ItemBuildComponentStair tItemBC = new ItemBuildComponentStair();
                tItemBC.PSIItem = new PSIItem()
                {
                    ID = 33600 + counter++, //33600-33799 reserved for left stairs
                    Title = LanguageManager.GetEntry("item_stair_straight00full_title") + " (" + LanguageManager.GetEntry(keyValuePair.Value.Name) + ")",
                    Description = LanguageManager.GetEntry("item_stair_straight00full_desc")
                };
                tItemBC.PSIBuildGeneral = new PSIBuildGeneral()
                {
                    BuildTypeArea = BuildingManager.BUILD_TYPE_TYPE.SINGLE,
                    PrefabBuildMode = prefabWallLeft00FullBM,
                    PrefabBuildComponent = prefabWallLeft00FullBC,
                    PrefabBuildComponentPre = prefabWallLeft00FullBCPre,
                    ConstructionMaterial = keyValuePair.Value.ConstructionMaterial,
                    IsItemClearFromAccessPointsAllowed = true
                };
                tItemBC.PSIBuildBlockInfo = new PSIBuildBlockInfo()
                {
                    IsRemovingGrass = true,
                    IsRemovingPlants = true
                };
                tItemBC.PSIBuildMaterial = new PSIBuildMaterial()
                {
                    MaterialID0 = keyValuePair.Value.ID,
                    ColorID0 = keyValuePairColor.Value.ID,
                    UsedMaterials = 1,
                    SpriteIconMat0 = keyValuePair.Value.SpriteIconStairLeft00,
                    TMaterialType0 = keyValuePair.Value.TMaterialType
                };
                tItemBC.PropertyStructItemBuildComponentStair = new PropertyStructItemBuildComponentStair()
                {
                    StairType = BuildingManager.STAIR_TYPE.LEFT_FULL,
                    Mesh = MainManager.BuildingManager.BuildMeshManager.MeshStairLeft00Full,
                    MeshT = MainManager.BuildingManager.BuildMeshManager.MeshStairLeft00FullT
                };
                keyValuePair.Value.MatItemInfoLeft.Convert(tItemBC);
                ItemDataBase.LoadItemInDataBase(tItemBC);

                ItemBuildComponentsStairLeft00Full.Add(new Vector2Int(keyValuePair.Value.ID, keyValuePairColor.Value.ID), tItemBC);
            }
        }

        SetCurrentItemBuildComponentStair(0);
    }

    /// <summary>
    /// Index 0 straight, 1 right, 2 left; any other index leaves the current item unchanged. An
    /// absent (material, colour) combination throws KeyNotFoundException.
    /// </summary>
    public static void SetCurrentItemBuildComponentStair(int index)
    {
        //The index represents the building part
        if (index == 0)
        {
            CurrentItemBuildComponentStair = ItemBuildComponentsStairStraight00Full[new Vector2Int(CurrentStairFullMat0, CurrentStairFullColor0)];
        }
        else if (index == 1)
        {
            CurrentItemBuildComponentStair = ItemBuildComponentsStairRight00Full[new Vector2Int(CurrentStairFullMat0, CurrentStairFullColor0)];
        }
        else if (index == 2)
        {
            CurrentItemBuildComponentStair = ItemBuildComponentsStairLeft00Full[new Vector2Int(CurrentStairFullMat0, CurrentStairFullColor0)];
        }
    }
    /// <summary>
    /// Builds and caches a normal/half material pair per stair item. Free stairs read
    /// StairStraight00FreeMaterialInfos, full stairs read Stair00FullMaterialInfos. Unknown stair
    /// types return null, and unknown material or colour IDs throw KeyNotFoundException.
    /// </summary>
    public static MaterialTSet GetStairMaterial(ItemBuildComponentStair itemBuildComponent)
    {
        MaterialTSet tMaterial = null;

        //FREE STAIR BASE
        if (itemBuildComponent.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.STRAIGHT_FREE)
        {
            if (StairStraight00FreeMaterials.ContainsKey(itemBuildComponent))
            {
                return StairStraight00FreeMaterials[itemBuildComponent];
            }

            Material tMat = new Material(MaterialStair);
            tMat.SetTexture("_MainTex", StairStraight00FreeMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairStraight00);
            tMat.SetColor("_Color", StairStraight00FreeMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);

            Material tMatT = new Material(MaterialStairT0);
            tMatT.SetTexture("_MainTex", StairStraight00FreeMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairStraight00T);
            tMatT.SetColor("_Color", StairStraight00FreeMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            StairStraight00FreeMaterials.Add(itemBuildComponent, tMaterial);
        }

        //FULL STAIRS LEFT RIGHT STRAIGHT
        if (itemBuildComponent.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.STRAIGHT_FULL)
        {
            if (StairStraight00FullMaterials.ContainsKey(itemBuildComponent))
            {
                return StairStraight00FullMaterials[itemBuildComponent];
            }

            Material tMat = new Material(MaterialStair);
            tMat.SetTexture("_MainTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairStraight00);
            tMat.SetColor("_Color", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);

            Material tMatT = new Material(MaterialStairT0);
            tMatT.SetTexture("_MainTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairStraight00T);
            tMatT.SetColor("_Color", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };
            
            StairStraight00FullMaterials.Add(itemBuildComponent, tMaterial);
        }
        //FULL STAIRS RIGHT
        else if (itemBuildComponent.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.RIGHT_FULL)
        {
            if (StairRight00FullMaterials.ContainsKey(itemBuildComponent))
            {
                return StairRight00FullMaterials[itemBuildComponent];
            }

            Material tMat = new Material(MaterialStair);
            tMat.SetTexture("_MainTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairRight00);
            tMat.SetColor("_Color", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);

            Material tMatT = new Material(MaterialStairT0);
            tMatT.SetTexture("_MainTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairRight00T);
            tMatT.SetColor("_Color", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            StairRight00FullMaterials.Add(itemBuildComponent, tMaterial);
        }
        //FULL WALL LEFT
        else if (itemBuildComponent.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.LEFT_FULL)
        {
            if (StairLeft00FullMaterials.ContainsKey(itemBuildComponent))
            {
                return StairLeft00FullMaterials[itemBuildComponent];
            }

            Material tMat = new Material(MaterialStair);
            tMat.SetTexture("_MainTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairLeft00);
            tMat.SetColor("_Color", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);

            Material tMatT = new Material(MaterialStairT0);
            tMatT.SetTexture("_MainTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairLeft00T);
            tMatT.SetColor("_Color", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            StairLeft00FullMaterials.Add(itemBuildComponent, tMaterial);
        }

        return tMaterial;
    }
    /// <summary>
    /// Burned pairs exist only for the three full-stair shapes; a free stair gets null. Each pair
    /// gets a burn texture and a mask texture per shape.
    /// </summary>
    public static MaterialTSet GetStairMaterialBurned(ItemBuildComponentStair itemBuildComponent)
    {
        MaterialTSet tMaterial = null;

        //FULL STAIRS LEFT RIGHT STRAIGHT
        if (itemBuildComponent.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.STRAIGHT_FULL)
        {
            if (StairStraight00FullMaterialsBurned.ContainsKey(itemBuildComponent))
            {
                return StairStraight00FullMaterialsBurned[itemBuildComponent];
            }

            Material tMat = new Material(MaterialStairBurned);
            tMat.SetTexture("_MainTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairStraight00);
            tMat.SetColor("_ColorTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetTexture("_BurnTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairStraight00Burned);
            tMat.SetTexture("_MaskTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairStraight00Mask);
            tMat.SetInt("_IsUsePreDefinedBurnTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);


            Material tMatT = new Material(MaterialStairT0Burned);
            tMatT.SetTexture("_MainTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairStraight00T);
            tMatT.SetColor("_ColorTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetTexture("_BurnTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairStraight00TBurned);
            tMatT.SetTexture("_MaskTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairStraight00TMask);
            tMatT.SetInt("_IsUsePreDefinedBurnTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            StairStraight00FullMaterialsBurned.Add(itemBuildComponent, tMaterial);
        }
        //FULL STAIRS RIGHT
        else if (itemBuildComponent.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.RIGHT_FULL)
        {
            if (StairRight00FullMaterialsBurned.ContainsKey(itemBuildComponent))
            {
                return StairRight00FullMaterialsBurned[itemBuildComponent];
            }

            Material tMat = new Material(MaterialStairBurned);
            tMat.SetTexture("_MainTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairRight00);
            tMat.SetColor("_Color", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetTexture("_BurnTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairRight00Burned);
            tMat.SetTexture("_MaskTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairRight00Mask);
            tMat.SetInt("_IsUsePreDefinedBurnTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

            Material tMatT = new Material(MaterialStairT0Burned);
            tMatT.SetTexture("_MainTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairRight00T);
            tMatT.SetColor("_Color", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetTexture("_BurnTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairRight00TBurned);
            tMatT.SetTexture("_MaskTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairRight00TMask);
            tMatT.SetInt("_IsUsePreDefinedBurnTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            StairRight00FullMaterialsBurned.Add(itemBuildComponent, tMaterial);
        }
        //FULL WALL LEFT
        else if (itemBuildComponent.PropertyStructItemBuildComponentStair.StairType == BuildingManager.STAIR_TYPE.LEFT_FULL)
        {
            if (StairLeft00FullMaterialsBurned.ContainsKey(itemBuildComponent))
            {
                return StairLeft00FullMaterialsBurned[itemBuildComponent];
            }

            Material tMat = new Material(MaterialStairBurned);
            tMat.SetTexture("_MainTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairLeft00);
            tMat.SetColor("_Color", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMat.SetTexture("_BurnTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairLeft00Burned);
            tMat.SetTexture("_MaskTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairLeft00Mask);
            tMat.SetInt("_IsUsePreDefinedBurnTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

            Material tMatT = new Material(MaterialStairT0Burned);
            tMatT.SetTexture("_MainTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairLeft00T);
            tMatT.SetColor("_Color", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
            tMatT.SetTexture("_BurnTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairLeft00TBurned);
            tMatT.SetTexture("_MaskTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureStairLeft00TMask);
            tMatT.SetInt("_IsUsePreDefinedBurnTex", Stair00FullMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

            tMaterial = new MaterialTSet()
            {
                MatN = tMat,
                MatT = tMatT
            };

            StairLeft00FullMaterialsBurned.Add(itemBuildComponent, tMaterial);
        }


        return tMaterial;
    }

    /// <summary>
    /// Only full stairs are reachable: 0 straight, 1 right, 2 left. Null for any other index or an
    /// unknown combination.
    /// </summary>
    public static ItemBuildComponent GetItemBuildComponentStair(int index, int mat0, int color0)
    {
        Vector2Int stairVec = new Vector2Int(mat0, color0);
        //The index represents the building part
        if (index == 0)
        {
            if (ItemBuildComponentsStairStraight00Full.ContainsKey(stairVec))
            {
                return ItemBuildComponentsStairStraight00Full[stairVec];
            }
        }
        //The index represents the building part
        else if (index == 1)
        {
            if (ItemBuildComponentsStairRight00Full.ContainsKey(stairVec))
            {
                return ItemBuildComponentsStairRight00Full[stairVec];
            }
        }
        //The index represents the building part
        else if (index == 2)
        {
            if (ItemBuildComponentsStairLeft00Full.ContainsKey(stairVec))
            {
                return ItemBuildComponentsStairLeft00Full[stairVec];
            }
        }

        return null;
    }


    //returns the preview material for stairs
    public static MaterialTSet GetStairMaterialPre()
    {
        return MaterialStairSetPre;
    }

    /// <summary>
    /// Looks only in the full-stair infos, so a free-stair item whose material ID is not also a
    /// full-stair material gets null.
    /// </summary>
    public static StairMaterialInfo GetStairMaterialInfo0(ItemBuildComponentStair item)
    {
        if (!Stair00FullMaterialInfos.ContainsKey(item.PSIBuildMaterial.MaterialID0))
        {
            return null;
        }
        else
        {
            return Stair00FullMaterialInfos[item.PSIBuildMaterial.MaterialID0];
        }
    }

    /// <summary>
    /// Null if the full-stair material or its colour is unknown.
    /// </summary>
    public static MaterialColorInfo GetStairMaterialInfo0Color(ItemBuildComponentStair item)
    {
        if (!Stair00FullMaterialInfos.ContainsKey(item.PSIBuildMaterial.MaterialID0) || !Stair00FullMaterialInfos[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos.ContainsKey(item.PSIBuildMaterial.ColorID0))
        {
            return null;
        }
        else
        {
            return Stair00FullMaterialInfos[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0];
        }
    }

    /// <summary>
    /// Registers a free-stair material; repeated IDs throw ArgumentException.
    /// </summary>
    public static void AddStairMaterialInfoFree(StairMaterialInfo m)
    {
        StairStraight00FreeMaterialInfos.Add(m.ID, m);
    }

    /// <summary>
    /// Registers a full-stair material; repeated IDs throw ArgumentException.
    /// </summary>
    public static void AddStairMaterialInfoFull(StairMaterialInfo m)
    {
        Stair00FullMaterialInfos.Add(m.ID, m);
    }

    private static void UISetAllLastStairMaterialColors(int color)
    {
        foreach (KeyValuePair<int, StairMaterialInfo> keyValue in Stair00FullMaterialInfos)
        {
            keyValue.Value.LastMaterialColor = 0;
        }
    }

    /// <summary>
    /// Unknown material IDs are ignored; only full-stair materials keep a last colour here.
    /// </summary>
    public static void UISetLastStairMaterialColor0(int matID, int color)
    {
        if (!Stair00FullMaterialInfos.ContainsKey(matID))
        {
            return;
        }
        Stair00FullMaterialInfos[matID].LastMaterialColor = color;
    }

    public static int UIGetLastStairMaterialColor0(int matID)
    {
        if (!Stair00FullMaterialInfos.ContainsKey(matID))
        {
            return 0;
        }
        return Stair00FullMaterialInfos[matID].LastMaterialColor;
    }
    #endregion Stairs

    #region Roofs
    //store all the prefabs that are necessary for each type of roof
    [SerializeField] Material materialRoof;
    /// <summary>
    /// materialRoof is copied for the roof surface and materialRoofBase for the base, each with a
    /// burned counterpart.
    /// </summary>
    [SerializeField] Material materialRoofBase;

    [SerializeField] Material materialRoofBurned;
    [SerializeField] Material materialRoofBaseBurned;

    [SerializeField] GameObject prefabRoofBC;//normal roof building component
    [SerializeField] GameObject prefabRoofBCPre;//normal roof preview

    public static Material MaterialRoof;
    public static Material MaterialRoofBase;

    public static Material MaterialRoofBurned;
    public static Material MaterialRoofBaseBurned;

    /// <summary>
    /// One roof material: TextureRoof for the surface and two base textures that go into the base
    /// material. InitRoofs uses SpriteIconRoofS as the item icon.
    /// </summary>
    public class RoofMaterialInfo
    {
        //is this wall locked be default?
        public bool IsLockedByDemo;

        public string Name;
        public int ID;
        public string TMaterialType;
        public Texture2D TextureRoof;
        public Texture2D TextureBase;
        public Texture2D TextureBase2;

        public Texture2D TextureRoofBurned;
        public Texture2D TextureBaseBurned;
        public Texture2D TextureBase2Burned;

        public bool IsUsePredefinedTexBurned;

        public Sprite SpriteIconRoofS;
        public Sprite SpriteIconRoofCI;
        public Sprite SpriteIconRoofCO;
        public Sprite SpriteIconRoofT0;
        public Sprite SpriteIconRoofT1;
        public Sprite SpriteIconRoofT2;
        public Sprite SpriteIconRoofT3;
        public Sprite SpriteIconRoofT4;
        public Sprite SpriteIconRoofT5;

        public Sprite SpriteIconRoofB0;
        public Sprite SpriteIconRoofB1;
        public Sprite SpriteIconRoofB2;
        public Sprite SpriteIconRoofB3;
        public Sprite SpriteIconRoofB4;
        public Sprite SpriteIconRoofB5;

        public MaterialColorInfoTotal MaterialColorInfoTotal = new MaterialColorInfoTotal();

        public string MaterialIconKey;

        public PSIMatInfos MatItemInfo;

        public BuildComponent.CONSTRUCTION_MATERIAL ConstructionMaterial;

        public int LastMaterialColor;
    }

    /// <summary>
    /// Pair returned by the roof material builders: one material for the roof surface, one for its
    /// base.
    /// </summary>
    public class MaterialRoofSet
    {
        public Material MatRoof;
        public Material MatBase;
    }

    /// <summary>
    /// Null until InitRoofs sets it; GetChimneyMaterialPre returns it too.
    /// </summary>
    public static MaterialRoofSet MaterialRoofSetPre = null;
    //stores material infos for all walls via the index they are created in the editor
    public static Dictionary<ItemBuildComponent, MaterialRoofSet> RoofMaterials = new Dictionary<ItemBuildComponent, MaterialRoofSet>();
    public static Dictionary<ItemBuildComponent, MaterialRoofSet> RoofMaterialsBurned = new Dictionary<ItemBuildComponent, MaterialRoofSet>();
    public static Dictionary<int, RoofMaterialInfo> RoofMaterialInfos = new Dictionary<int, RoofMaterialInfo>();
    /// <summary>
    /// Roof items keyed by (material, colour), filled by InitRoofs.
    /// </summary>
    public static Dictionary<Vector2Int, ItemBuildComponent> ItemBuildComponentsRoof = new Dictionary<Vector2Int, ItemBuildComponent>();

    //the current material setting for roofs
    public static int CurrentRoofMat0 = 0;
    public static int CurrentRoofColor0 = 0;

    public static ItemBuildComponent CurrentItemBuildComponentRoof = null;


    /// <summary>
    /// One roof item per material and colour with IDs from 34000; more than 200 variants would
    /// reach 34200, where chimneys start. Ends by selecting the (0,0) roof, which must exist.
    /// </summary>
    private void InitRoofs()
    {
        //store materials in global variables for easy access when creating new items
        MaterialRoof = materialRoof;
        MaterialRoofBase = materialRoofBase;

        MaterialRoofBurned = materialRoofBurned;
        MaterialRoofBaseBurned = materialRoofBaseBurned;

        MaterialRoofSetPre = new MaterialRoofSet()
        {
            MatRoof = MainManager.BuildingManager.BuildPreManager.MaterialPreNormal,
            MatBase = MainManager.BuildingManager.BuildPreManager.MaterialPreNormal
        };

        //create all ItemBuildComponents and save them to a dictionary
        int counter = 0;
        foreach (KeyValuePair<int, RoofMaterialInfo> keyValuePair in RoofMaterialInfos)
        {
            foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor in keyValuePair.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                ItemBuildComponentRoof tItemBC = new ItemBuildComponentRoof();
                tItemBC.PSIItem = new PSIItem()
                {
                    ID = 34000 + counter++,
                    Title = LanguageManager.GetEntry("item_roof00_title") + " (" + LanguageManager.GetEntry(keyValuePair.Value.Name) + ")",
                    Description = LanguageManager.GetEntry("item_roof00_desc")
                };
                tItemBC.PSIBuildGeneral = new PSIBuildGeneral()
                {
                    BuildTypeArea = BuildingManager.BUILD_TYPE_TYPE.SINGLE,
                    PrefabBuildComponent = prefabRoofBC,
                    PrefabBuildComponentPre = prefabRoofBCPre,
                    ConstructionMaterial = keyValuePair.Value.ConstructionMaterial
                };
                tItemBC.PSIBuildMaterial = new PSIBuildMaterial()
                {
                    MaterialID0 = keyValuePair.Value.ID,
                    ColorID0 = keyValuePairColor.Value.ID,
                    UsedMaterials = 1,
                    SpriteIconMat0 = keyValuePair.Value.SpriteIconRoofS,
                    TMaterialType0 = keyValuePair.Value.TMaterialType
                };
                keyValuePair.Value.MatItemInfo.Convert(tItemBC);
                ItemDataBase.LoadItemInDataBase(tItemBC);

                ItemBuildComponentsRoof.Add(new Vector2Int(keyValuePair.Value.ID, keyValuePairColor.Value.ID), tItemBC);
            }
        }

        SetCurrentItemBuildComponentRoof(0, 0);
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown combination; GetItemBuildComponentRoof returns
    /// null instead.
    /// </summary>
    public static void SetCurrentItemBuildComponentRoof(int matID, int colorID)
    {
        CurrentItemBuildComponentRoof = ItemBuildComponentsRoof[new Vector2Int(matID, colorID)];
    }

    public static ItemBuildComponent GetItemBuildComponentRoof(int mat0, int color0)
    {
        Vector2Int tVec = new Vector2Int(mat0, color0);
        if (ItemBuildComponentsRoof.ContainsKey(tVec))
        {
            return ItemBuildComponentsRoof[tVec];
        }
        return null;
    }

    /// <summary>
    /// Accepts any item and reads its MaterialID0; null for an unknown roof material.
    /// </summary>
    public static RoofMaterialInfo GetRoofMaterialInfo0(ItemBuildComponent itemBuildComponent)
    {
        if (!RoofMaterialInfos.ContainsKey(itemBuildComponent.PSIBuildMaterial.MaterialID0))
        {
            return null;
        }
        else
        {
            return RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0];
        }
    }

    /// <summary>
    /// Null if the roof material or its colour is unknown.
    /// </summary>
    public static MaterialColorInfo GetRoofMaterialInfo0Color(ItemBuildComponent itemBuildComponent)
    {
        if (!RoofMaterialInfos.ContainsKey(itemBuildComponent.PSIBuildMaterial.MaterialID0) || !RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos.ContainsKey(itemBuildComponent.PSIBuildMaterial.ColorID0))
        {
            return null;
        }
        else
        {
            return RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0];
        }
    }

    public static Texture2D GetRoofTexture0(ItemBuildComponent itemBuildComponent)
    {
        if (!RoofMaterialInfos.ContainsKey(itemBuildComponent.PSIBuildMaterial.MaterialID0))
        {
            return null;
        }
        else
        {
            return RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureRoof;
        }
    }

    /// <summary>
    /// GetBaseTexture0 and GetBaseTexture1 return the two base textures that GetRoofMaterial sets
    /// as _MainTex and _MainTex2 of the base material.
    /// </summary>
    public static Texture2D GetBaseTexture0(ItemBuildComponent itemBuildComponent)
    {
        if (!RoofMaterialInfos.ContainsKey(itemBuildComponent.PSIBuildMaterial.MaterialID0))
        {
            return null;
        }
        else
        {
            return RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureBase;
        }
    }

    public static Texture2D GetBaseTexture1(ItemBuildComponent itemBuildComponent)
    {
        if (!RoofMaterialInfos.ContainsKey(itemBuildComponent.PSIBuildMaterial.MaterialID0))
        {
            return null;
        }
        else
        {
            return RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureBase2;
        }
    }

    //returns the preview material for ROOFS
    public static MaterialRoofSet GetRoofMaterialPre()
    {
        return MaterialRoofSetPre;
    }
    //will return a material created out of the two textures in their [int, int] matIndex color configuration
    public static MaterialRoofSet GetRoofMaterial(ItemBuildComponent itemBuildComponent)
    {
        // Cached per item. Roof and base materials get the same ColorShader tint, and unknown IDs
        // throw KeyNotFoundException.
        MaterialRoofSet tMaterial = null;
        if (RoofMaterials.ContainsKey(itemBuildComponent))
        {
            return RoofMaterials[itemBuildComponent];
        }

        Material tMat = new Material(MaterialRoof);
        tMat.SetTexture("_MainTex", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureRoof);
        tMat.SetColor("_Color", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);

        Material tMatBase = new Material(MaterialRoofBase);
        tMatBase.SetTexture("_MainTex", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureBase);
        tMatBase.SetTexture("_MainTex2", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureBase2);
        tMatBase.SetColor("_Color", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);

        tMaterial = new MaterialRoofSet()
        {
            MatRoof = tMat,
            MatBase = tMatBase
        };

        RoofMaterials.Add(itemBuildComponent, tMaterial);
        return tMaterial;
    }
    //will return a material created out of the two textures in their [int, int] matIndex color configuration
    public static MaterialRoofSet GetRoofMaterialBurned(ItemBuildComponent itemBuildComponent)
    {
        // Burned roof pair, cached separately. Both base flags take the roof material's single
        // IsUsePredefinedTexBurned value.
        MaterialRoofSet tMaterial = null;
        if (RoofMaterialsBurned.ContainsKey(itemBuildComponent))
        {
            return RoofMaterialsBurned[itemBuildComponent];
        }

        Material tMat = new Material(MaterialRoofBurned);
        tMat.SetTexture("_MainTex", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureRoof);
        tMat.SetTexture("_BurnTex", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureRoofBurned);
        tMat.SetColor("_Color", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
        tMat.SetInt("_IsUsePreDefinedBurnTex", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

        Material tMatBase = new Material(MaterialRoofBaseBurned);
        tMatBase.SetTexture("_MainTex", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureBase);
        tMatBase.SetTexture("_MainTex2", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureBase2);
        tMatBase.SetTexture("_BurnTex", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureBaseBurned);
        tMatBase.SetTexture("_BurnTex2", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureBase2Burned);
        tMatBase.SetColor("_Color", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
        tMatBase.SetInt("_IsUsePreDefinedBurnTex", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);
        tMatBase.SetInt("_IsUsePreDefinedBurnTex2", RoofMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

        tMaterial = new MaterialRoofSet()
        {
            MatRoof = tMat,
            MatBase = tMatBase
        };

        RoofMaterialsBurned.Add(itemBuildComponent, tMaterial);
        return tMaterial;
    }
    //adds a material that stores the material and color info
    public static void AddRoofMaterialInfo(RoofMaterialInfo m)
    {
        // Registers a roof material; repeated IDs throw ArgumentException.
        RoofMaterialInfos.Add(m.ID, m);
    }

    private static void UISetAllLastRoofMaterialColors(int color)
    {
        foreach (KeyValuePair<int, RoofMaterialInfo> keyValue in RoofMaterialInfos)
        {
            keyValue.Value.LastMaterialColor = 0;
        }
    }

    /// <summary>
    /// Unknown material IDs are ignored; the getter returns 0 for them.
    /// </summary>
    public static void UISetLastRoofMaterialColor0(int matID, int color)
    {
        if (!RoofMaterialInfos.ContainsKey(matID))
        {
            return;
        }
        RoofMaterialInfos[matID].LastMaterialColor = color;
    }

    public static int UIGetLastRoofMaterialColor0(int matID)
    {
        if (!RoofMaterialInfos.ContainsKey(matID))
        {
            return 0;
        }
        return RoofMaterialInfos[matID].LastMaterialColor;
    }

    #endregion Roofs

    #region Chimneys
    //store all the prefabs that are necessary for each type of chimney
    [SerializeField] Material materialChimney;
    [SerializeField] Material materialChimneyBurned;

    /// <summary>
    /// Chimney items are the only single-placement items here besides stairs that get a build-mode
    /// prefab.
    /// </summary>
    [SerializeField] GameObject prefabChimneyBM;

    [SerializeField] GameObject prefabChimneyBCPre;//normal chimney preview
    [SerializeField] GameObject prefabChimneyBC;//normal chimney building component

    public static Material MaterialChimney;
    public static Material MaterialChimneyBurned;

    /// <summary>
    /// One chimney material: texture, burned texture, icon and colour table that InitChimneys
    /// expands into items.
    /// </summary>
    public class ChimneyMaterialInfo
    {
        //is this wall locked be default?
        public bool IsLockedByDemo;

        public string Name;
        public int ID;
        public string TMaterialType;
        public Texture2D TextureChimney;

        public Texture2D TextureChimneyBurned;
        public bool IsUsePredefinedTexBurned;
        public Sprite SpriteIconChimney;
        public MaterialColorInfoTotal MaterialColorInfoTotal = new MaterialColorInfoTotal();

        public string MaterialIconKey;

        public PSIMatInfos MatItemInfo;

        public BuildComponent.CONSTRUCTION_MATERIAL ConstructionMaterial;

        public int LastMaterialColor;
    }

    /// <summary>
    /// Pair type of the chimney builders; they put the same material instance into both members.
    /// </summary>
    public class MaterialNormalSet
    {
        public Material MatN;
        public Material MatT;
    }

    /// <summary>
    /// Preview set built in InitChimneys; GetChimneyMaterialPre returns MaterialRoofSetPre instead.
    /// </summary>
    public static MaterialNormalSet MaterialSetChimneyPre = null;
    //stores material infos for all walls via the index they are created in the editor
    public static Dictionary<ItemBuildComponent, MaterialNormalSet> ChimneyMaterials = new Dictionary<ItemBuildComponent, MaterialNormalSet>();
    public static Dictionary<ItemBuildComponent, MaterialNormalSet> ChimneyMaterialsBurned = new Dictionary<ItemBuildComponent, MaterialNormalSet>();
    public static Dictionary<int, ChimneyMaterialInfo> ChimneyMaterialInfos = new Dictionary<int, ChimneyMaterialInfo>();
    /// <summary>
    /// Chimney items keyed by (material, colour), filled by InitChimneys.
    /// </summary>
    public static Dictionary<Vector2Int, ItemBuildComponent> ItemBuildComponentsChimneys = new Dictionary<Vector2Int, ItemBuildComponent>();

    //the current material setting for chimney
    public static int CurrentChimneyMat0 = 0;
    public static int CurrentChimneyColor0 = 0;

    public static ItemBuildComponent CurrentItemBuildComponentChimney = null;

    /// <summary>
    /// Chimney items are created as ItemBuildComponentRoof objects with IDs from 34200, and each
    /// gets its own tinted MaterialChimney instance at creation. GetChimneyMaterial builds and
    /// caches a separate pair later. Ends by selecting the (0,0) chimney, which must exist.
    /// </summary>
    private void InitChimneys()
    {
        //store materials in global variables for easy access when creating new items
        MaterialChimney = materialChimney;
        MaterialChimneyBurned = materialChimneyBurned;

        MaterialSetChimneyPre = new MaterialNormalSet()
        {
            MatN = MainManager.BuildingManager.BuildPreManager.MaterialPreNormal,
            MatT = MainManager.BuildingManager.BuildPreManager.MaterialPreNormal
        };

        //create all ItemBuildComponents and save them to a dictionary
        int counter = 0;
        foreach (KeyValuePair<int, ChimneyMaterialInfo> keyValuePair in ChimneyMaterialInfos)
        {
            foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor in keyValuePair.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                ItemBuildComponentRoof tItemBC = new ItemBuildComponentRoof();
                tItemBC.PSIItem = new PSIItem()
                {
                    ID = 34200 + counter++,
                    Title = LanguageManager.GetEntry("item_chimney00_title") + " (" + LanguageManager.GetEntry(keyValuePair.Value.Name) + ")",
                    Description = LanguageManager.GetEntry("item_chimney00_desc")
                };
                tItemBC.PSIBuildGeneral = new PSIBuildGeneral()
                {
                    BuildTypeArea = BuildingManager.BUILD_TYPE_TYPE.SINGLE,
                    PrefabBuildMode = prefabChimneyBM,
                    PrefabBuildComponent = prefabChimneyBC,
                    PrefabBuildComponentPre = prefabChimneyBCPre,
                    ConstructionMaterial = keyValuePair.Value.ConstructionMaterial
                };
                tItemBC.PSIBuildMaterial = new PSIBuildMaterial()
                {
                    MaterialID0 = keyValuePair.Value.ID,
                    ColorID0 = keyValuePairColor.Value.ID,
                    UsedMaterials = 1,
                    SpriteIconMat0 = keyValuePair.Value.SpriteIconChimney,
                    TMaterialType0 = keyValuePair.Value.TMaterialType
                };

                // Built from the loop's colour entry directly, so this material exists even before
                // any GetChimneyMaterial call.
                tItemBC.MaterialChimney = new Material(MaterialChimney);
                tItemBC.MaterialChimney.SetTexture("_MainTex", keyValuePair.Value.TextureChimney);
                tItemBC.MaterialChimney.SetColor("_Color", keyValuePairColor.Value.ColorShader);
                keyValuePair.Value.MatItemInfo.Convert(tItemBC);
                ItemDataBase.LoadItemInDataBase(tItemBC);

                ItemBuildComponentsChimneys.Add(new Vector2Int(keyValuePair.Value.ID, keyValuePairColor.Value.ID), tItemBC);
            }
        }

        SetCurrentItemBuildComponentChimney(0, 0);
    }


    /// <summary>
    /// Null for an unknown combination; SetCurrentItemBuildComponentChimney throws instead.
    /// </summary>
    public static ItemBuildComponent GetItemBuildComponentChimney(int mat0, int color0)
    {
        Vector2Int tVec = new Vector2Int(mat0, color0);
        if (ItemBuildComponentsChimneys.ContainsKey(tVec))
        {
            return ItemBuildComponentsChimneys[tVec];
        }
        return null;
    }

    public static void SetCurrentItemBuildComponentChimney(int matID, int colorID)
    {
        CurrentItemBuildComponentChimney = ItemBuildComponentsChimneys[new Vector2Int(matID, colorID)];
    }

    //returns the preview material for chimney
    public static MaterialRoofSet GetChimneyMaterialPre()
    {
        return MaterialRoofSetPre;//match the roof pre for now
    }
    //will return a material created out of the texture in its [int, int] matIndex color configuration
    public static MaterialNormalSet GetChimneyMaterial(ItemBuildComponent itemBuildComponent)
    {
        // Cached per item; MatN and MatT are the same instance, so a change to one shows in the
        // other.
        MaterialNormalSet tMaterial = null;
        if (ChimneyMaterials.ContainsKey(itemBuildComponent))
        {
            return ChimneyMaterials[itemBuildComponent];
        }

        Material tMat = new Material(MaterialChimney);
        tMat.SetTexture("_MainTex", ChimneyMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureChimney);
        tMat.SetColor("_Color", ChimneyMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
        
        tMaterial = new MaterialNormalSet()
        {
            MatN = tMat,
            MatT = tMat
        };

        ChimneyMaterials.Add(itemBuildComponent, tMaterial);
        return tMaterial;
    }

    //will return a material created out of the texture in its [int, int] matIndex color configuration
    public static MaterialNormalSet GetChimneyMaterialBurned(ItemBuildComponent itemBuildComponent)
    {
        // Burned chimney pair, cached separately and again sharing one instance between MatN and
        // MatT.
        MaterialNormalSet tMaterial = null;
        if (ChimneyMaterialsBurned.ContainsKey(itemBuildComponent))
        {
            return ChimneyMaterialsBurned[itemBuildComponent];
        }

        Material tMat = new Material(MaterialChimneyBurned);
        tMat.SetTexture("_MainTex", ChimneyMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureChimney);
        tMat.SetTexture("_BurnTex", ChimneyMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureChimneyBurned);
        tMat.SetColor("_Color", ChimneyMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
        tMat.SetInt("_IsUsePreDefinedBurnTex", ChimneyMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

        tMaterial = new MaterialNormalSet()
        {
            MatN = tMat,
            MatT = tMat
        };

        ChimneyMaterialsBurned.Add(itemBuildComponent, tMaterial);
        return tMaterial;
    }

    //adds a material that stores the material and color info
    public static void AddChimneyMaterialInfo(ChimneyMaterialInfo m)
    {
        // Registers a chimney material; repeated IDs throw ArgumentException.
        ChimneyMaterialInfos.Add(m.ID, m);
    }

    private static void UISetAllLastChimneyMaterialColors(int color)
    {
        foreach (KeyValuePair<int, ChimneyMaterialInfo> keyValue in ChimneyMaterialInfos)
        {
            keyValue.Value.LastMaterialColor = 0;
        }
    }

    /// <summary>
    /// Unknown material IDs are ignored; the getter returns 0 for them.
    /// </summary>
    public static void UISetLastChimneyMaterialColor0(int matID, int color)
    {
        if (!ChimneyMaterialInfos.ContainsKey(matID))
        {
            return;
        }
        ChimneyMaterialInfos[matID].LastMaterialColor = color;
    }

    public static int UIGetLastChimneyMaterialColor0(int matID)
    {
        if (!ChimneyMaterialInfos.ContainsKey(matID))
        {
            return 0;
        }
        return ChimneyMaterialInfos[matID].LastMaterialColor;
    }
    #endregion Chimneys

    #region Floors
    //store all the prefabs that are necessary for each type of floor
    [SerializeField] Material materialFloor;
    [SerializeField] Material materialFloorBurned;

    [SerializeField] GameObject prefabFloor00BC;//normal floor building component
    [SerializeField] GameObject prefabFloor00BCPre;//normal floor preview

    public static Material MaterialFloor;
    public static Material MaterialFloorBurned;
    /// <summary>
    /// One floor material: texture, burned texture, icon and colour table expanded by InitFloors.
    /// </summary>
    public class FloorMaterialInfo
    {
        //is this wall locked be default?
        public bool IsLockedByDemo;

        public string Name;
        public int ID;
        public string TMaterialType;
        public Texture2D TextureFloor;
        public Sprite SpriteeIconFloor;

        public string MaterialIconKey;

        public Texture2D TextureFloorBurned;
        public bool IsUsePredefinedTexBurned;

        public BuildComponent.CONSTRUCTION_MATERIAL ConstructionMaterial;
        public MaterialColorInfoTotal MaterialColorInfoTotal = new MaterialColorInfoTotal();

        public PSIMatInfos MatItemInfo = new PSIMatInfos();

        public int LastMaterialColor;
    }
    //stores material infos for all walls via the index they are created in the editor
    public static Dictionary<ItemBuildComponent, Material> FloorMaterials = new Dictionary<ItemBuildComponent, Material>();
    public static Dictionary<ItemBuildComponent, Material> FloorMaterialsBurned = new Dictionary<ItemBuildComponent, Material>();
    public static Dictionary<int, FloorMaterialInfo> FloorMaterialInfos = new Dictionary<int, FloorMaterialInfo>();
    /// <summary>
    /// Floor items keyed by (material, colour); Save, the replace tool and the colour search read
    /// this dictionary for floors.
    /// </summary>
    public static Dictionary<Vector2Int, ItemBuildComponent> ItemBuildComponents = new Dictionary<Vector2Int, ItemBuildComponent>();

    //the current material setting for floors
    public static int CurrentFloorMat0 = 0;
    public static int CurrentFloorColor0 = 0;

    /// <summary>
    /// Floor item the floor tool places next, set by SetCurrentItemBuildComponentFloor.
    /// </summary>
    public static ItemBuildComponent CurrentItemBuildComponent = null;

    /// <summary>
    /// Floor IDs run upward from 30000; more than 200 variants would reach 30200, where single
    /// walls start. Floors are built as areas and clear grass and plants. Ends by selecting the
    /// (0,0) floor, which must exist.
    /// </summary>
    public void InitFloors()
    {
        //store materials in global variables for easy access when creating new items
        MaterialFloor = materialFloor;
        MaterialFloorBurned = materialFloorBurned;

        //create all ItemBuildComponents and save them to a dictionary
        int counter = 0;
        foreach (KeyValuePair<int, FloorMaterialInfo> keyValuePair in FloorMaterialInfos)
        {
            foreach (KeyValuePair<int, MaterialColorInfo> keyValuePairColor in keyValuePair.Value.MaterialColorInfoTotal.MaterialColorInfos)
            {
                ItemBuildComponent tItemBC = new ItemBuildComponent();
                tItemBC.PSIItem = new PSIItem()
                {
                    ID = 30000 + counter++,
                    Title = LanguageManager.GetEntry("item_floor00_title") + " (" + LanguageManager.GetEntry(keyValuePair.Value.Name) + ")",
                    Description = LanguageManager.GetEntry("item_floor00_desc")
                };
                tItemBC.PSIBuildGeneral = new PSIBuildGeneral()
                {
                    BuildTypeArea = BuildingManager.BUILD_TYPE_TYPE.AREA,
                    PrefabBuildComponent = prefabFloor00BC,
                    PrefabBuildComponentPre = prefabFloor00BCPre,
                    ConstructionMaterial = keyValuePair.Value.ConstructionMaterial

                };
                tItemBC.PSIBuildBlockInfo = new PSIBuildBlockInfo()
                {
                    IsRemovingGrass = true,
                    IsRemovingPlants = true
                };
                tItemBC.PSIBuildMaterial = new PSIBuildMaterial()
                {
                    MaterialID0 = keyValuePair.Value.ID,
                    ColorID0 = keyValuePairColor.Value.ID,
                    UsedMaterials = 1,
                    SpriteIconMat0 = keyValuePair.Value.SpriteeIconFloor,
                    TMaterialType0 = keyValuePair.Value.TMaterialType
                };
                keyValuePair.Value.MatItemInfo.Convert(tItemBC);
                ItemDataBase.LoadItemInDataBase(tItemBC);

                ItemBuildComponents.Add(new Vector2Int(keyValuePair.Value.ID, keyValuePairColor.Value.ID), tItemBC);
            }
        }

        SetCurrentItemBuildComponentFloor(0, 0);
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown combination; GetItemBuildComponentFloor returns
    /// null instead.
    /// </summary>
    public static void SetCurrentItemBuildComponentFloor(int matID, int colorID)
    {
        CurrentItemBuildComponent = ItemBuildComponents[new Vector2Int(matID, colorID)];
    }

    public static ItemBuildComponent GetItemBuildComponentFloor(int mat0, int color0)
    {
        Vector2Int tVec = new Vector2Int(mat0, color0);
        if (ItemBuildComponents.ContainsKey(tVec))
        {
            return ItemBuildComponents[tVec];
        }
        return null;
    }

    //returns a material with one texture and one color
    public static Material GetFloorMaterial(ItemBuildComponent itemBuildComponent)
    {
        // Floors cache one Material per item rather than a pair; unknown IDs throw
        // KeyNotFoundException.
        Material tMaterial = null;
        if (FloorMaterials.ContainsKey(itemBuildComponent))
        {
            return FloorMaterials[itemBuildComponent];

        }

        tMaterial = new Material(MaterialFloor);
        tMaterial.SetTexture("_TexFloor", FloorMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureFloor);
        tMaterial.SetColor("_ColorTex", FloorMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);

        FloorMaterials.Add(itemBuildComponent, tMaterial);

        return tMaterial;
    }

    //returns a burned material with one texture and one color
    public static Material GetFloorMaterialBurned(ItemBuildComponent itemBuildComponent)
    {
        // Burned floor material, cached separately, with burn texture and predefined-burn flag
        // from the floor info.
        Material tMaterial = null;
        if (FloorMaterialsBurned.ContainsKey(itemBuildComponent))
        {
            return FloorMaterialsBurned[itemBuildComponent];

        }

        tMaterial = new Material(MaterialFloorBurned);
        tMaterial.SetTexture("_TexFloor", FloorMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureFloor);
        tMaterial.SetColor("_ColorTex", FloorMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[itemBuildComponent.PSIBuildMaterial.ColorID0].ColorShader);
        tMaterial.SetTexture("_BurnTex", FloorMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].TextureFloorBurned);
        tMaterial.SetInt("_IsUsePreDefinedBurnTex", FloorMaterialInfos[itemBuildComponent.PSIBuildMaterial.MaterialID0].IsUsePredefinedTexBurned ? 1 : 0);

        FloorMaterialsBurned.Add(itemBuildComponent, tMaterial);

        return tMaterial;
    }

    //returns the preview material for floors
    public static Material GetFloorMaterialPre(ItemBuildComponent itemBuildComponent)
    {
        // Ignores the item; every floor shares the normal preview material.
        return MainManager.BuildingManager.BuildPreManager.MaterialPreNormal;
    }

    /// <summary>
    /// This int overload returns the floor info, not a Material, and null for an unknown ID.
    /// </summary>
    public static FloorMaterialInfo GetFloorMaterial(int matID)
    {
        if (!FloorMaterialInfos.ContainsKey(matID))
        {
            return null;
        }
        else
        {
            return FloorMaterialInfos[matID];
        }
    }

    /// <summary>
    /// Null if either the floor material or the colour is unknown.
    /// </summary>
    public static MaterialColorInfo GetFloorMaterialColor(int matID, int colorID)
    {
        if (!FloorMaterialInfos.ContainsKey(matID) || !FloorMaterialInfos[matID].MaterialColorInfoTotal.MaterialColorInfos.ContainsKey(colorID))
        {
            return null;
        }
        else
        {
            return FloorMaterialInfos[matID].MaterialColorInfoTotal.MaterialColorInfos[colorID];
        }
    }

    public static Texture2D GetFloorTexture(int matID)
    {
        if (!FloorMaterialInfos.ContainsKey(matID))
        {
            return null;
        }
        else
        {
            return FloorMaterialInfos[matID].TextureFloor;
        }
    }

    //adds a material that stores the material and color info
    public static void AddFloorMaterial(FloorMaterialInfo f)
    {
        // Registers a floor material; repeated IDs throw ArgumentException.
        FloorMaterialInfos.Add(f.ID, f);
    }

    private static void UISetAllLastFloorMaterialColors(int color)
    {
        foreach (KeyValuePair<int, FloorMaterialInfo> keyValue in FloorMaterialInfos)
        {
            keyValue.Value.LastMaterialColor = 0;
        }
    }

    /// <summary>
    /// Unknown material IDs are ignored; the getter returns 0 for them.
    /// </summary>
    public static void UISetLastFloorMaterialColor0(int matID, int color)
    {
        if (!FloorMaterialInfos.ContainsKey(matID))
        {
            return;
        }
        FloorMaterialInfos[matID].LastMaterialColor = color;
    }

    public static int UIGetLastFloorMaterialColor0(int matID)
    {
        if (!FloorMaterialInfos.ContainsKey(matID))
        {
            return 0;
        }
        return FloorMaterialInfos[matID].LastMaterialColor;
    }
    #endregion Floor

    /// <summary>
    /// Templates copied once per bed type by LoadBuildComponentBed.
    /// </summary>
    [SerializeField] public Material MaterialBed;
    [SerializeField] public Material MaterialBedBurned;
    /// <summary>
    /// Normal and burned material per bed type of one bed item.
    /// </summary>
    public class BedMaterialInfo
    {
        public Dictionary<BuildComponentBed.BED_TYPE, Material> MaterialsBed = new Dictionary<BuildComponentBed.BED_TYPE, Material>();
        public Dictionary<BuildComponentBed.BED_TYPE, Material> MaterialsBedBurned = new Dictionary<BuildComponentBed.BED_TYPE, Material>();
    }
    /// <summary>
    /// Keyed by bed item; filled by LoadBuildComponentBed and read by GetBedTypeMaterial.
    /// </summary>
    public static Dictionary<ItemBuildComponent, BedMaterialInfo> BedMaterialInfos = new Dictionary<ItemBuildComponent, BedMaterialInfo>();

    /// <summary>
    /// Instance method because it reads the serialized templates and burn textures. The item is
    /// registered before its materials are filled; loading the same item twice, or two infos
    /// sharing a BedType, throws ArgumentException. If TextureTypeBurned does not parse, the burned
    /// material gets null as its _BurnTex.
    /// </summary>
    public void LoadBuildComponentBed(ItemBuildComponentBed item)
    {
        BedMaterialInfo tBedMatInfo = new BedMaterialInfo();
        BedMaterialInfos.Add(item, tBedMatInfo);

        foreach (PSIBuildBedInfo.PSIBedTypeInfo ps in item.PSIBuildBedInfo.PSIBedTypeInfos)
        {
            Material tMat = new Material(MaterialBed);
            tMat.mainTexture = ps.TextureBedType;
            tBedMatInfo.MaterialsBed.Add(ps.BedType, tMat);

            Material tMatBurned = new Material(MaterialBedBurned);
            tMatBurned.SetTexture("_MainTex", ps.TextureBedType);
            tMatBurned.SetTexture("_BurnTex", TryGetBurnTextureByKey(ps.TextureTypeBurned));
            tBedMatInfo.MaterialsBedBurned.Add(ps.BedType, tMatBurned);
        }
    }

    // Returns the Bed Material given the ItemBuildComponentBed and the BedType.
    public static Material GetBedTypeMaterial(ItemBuildComponentBed bed, BuildComponentBed.BED_TYPE bedType, bool isBurned)
    {
        // Throws KeyNotFoundException if the bed was never loaded or lacks that bed type.
        if (isBurned)
        {
            return BedMaterialInfos[bed].MaterialsBedBurned[bedType];
        }
        else
        {
            return BedMaterialInfos[bed].MaterialsBed[bedType];
        }

    }

    /// <summary>
    /// Only forwards to ItemLoader.LoadBuildComponentsBattlementsFromManager; no method in this
    /// class adds to the battlement item or material dictionaries.
    /// </summary>
    public static void LoadBattlementsFromItemLoader()
    {
        ItemLoader.LoadBuildComponentsBattlementsFromManager();
    }
    #region Battlements

    /// <summary>
    /// One battlement material; it stores an existing item ID in ItemIDBattlement instead of having
    /// one generated here.
    /// </summary>
    public class BattlementMaterialInfo
    {
        /// <summary>
        /// If IsLockedByDemo is true the wall will be locked at the start of the game
        /// </summary>
        public bool IsLockedByDemo;

        public string Name;
        public int ItemIDBattlement;
        public int ID;
        public string MaterialIconKey;
        public Texture2D TextureBattlement;

        public Texture2D TextureBattlementBurned;
        public bool IsUsePredefinedTexBurned;

        public int LastMaterialColor;
        public MaterialColorInfoTotal MaterialColorInfoTotal = new MaterialColorInfoTotal();
    }

    //stores material infos for all battlements via the index they are created in the editor
    public static Dictionary<int, BattlementMaterialInfo> BattlementMaterialInfos = new Dictionary<int, BattlementMaterialInfo>();
    //stores an itemBuildComponents for special cases (like clear item from access points) where only the item is known
    //the keys are the material and color indexes
    public static Dictionary<ItemBuildComponent, Material> BattlementMaterials = new Dictionary<ItemBuildComponent, Material>();
    public static Dictionary<ItemBuildComponent, Material> BattlementMaterialsBurned = new Dictionary<ItemBuildComponent, Material>();
    /// <summary>
    /// Battlement items keyed by (material, colour), read by
    /// SetCurrentItemBuildComponentBattlement, Save/Load and the colour search.
    /// </summary>
    public static Dictionary<Vector2Int, ItemBuildComponent> ItemBuildComponentsBattlement = new Dictionary<Vector2Int, ItemBuildComponent>();

    //the current indexs for the basic battlement
    public static int CurrentBattlementMat0 = 0;
    public static int CurrentBattlementColor0 = 0;

    public static ItemBuildComponent CurrentItemBuildComponentBattlement = null;

    /// <summary>
    /// Registers a battlement material; repeated IDs throw ArgumentException.
    /// </summary>
    public static void AddBattlementMaterialInfo(BattlementMaterialInfo w)
    {
        BattlementMaterialInfos.Add(w.ID, w);
    }

    /// <summary>
    /// Null for items without a registered material.
    /// </summary>
    public static Material GetBattlementMaterial(ItemBuildComponent item)
    {
        if (!BattlementMaterials.ContainsKey(item))
        {
            return null;
        }
        return BattlementMaterials[item];
    }

    public static Material GetBattlementMaterialBurned(ItemBuildComponent item)
    {
        if (!BattlementMaterialsBurned.ContainsKey(item))
        {
            return null;
        }
        return BattlementMaterialsBurned[item];
    }

    /// <summary>
    /// Only index 0 is handled; it throws KeyNotFoundException if the current (material, colour)
    /// has no battlement.
    /// </summary>
    public static void SetCurrentItemBuildComponentBattlement(int index)
    {
        //The index represents the building part
        if (index == 0)
        {
            CurrentItemBuildComponentBattlement = ItemBuildComponentsBattlement[new Vector2Int(CurrentBattlementMat0, CurrentBattlementColor0)];
        }
    }

    /// <summary>
    /// Null if either the battlement material or the colour is unknown.
    /// </summary>
    public static MaterialColorInfo GetBattlementMaterialColor(int matID, int colorID)
    {
        if (!BattlementMaterialInfos.ContainsKey(matID) || !BattlementMaterialInfos[matID].MaterialColorInfoTotal.MaterialColorInfos.ContainsKey(colorID))
        {
            return null;
        }
        else
        {
            return BattlementMaterialInfos[matID].MaterialColorInfoTotal.MaterialColorInfos[colorID];
        }
    }

    private static void UISetAllLastBattlementMaterialColors(int color)
    {
        foreach (KeyValuePair<int, BattlementMaterialInfo> keyValue in BattlementMaterialInfos)
        {
            keyValue.Value.LastMaterialColor = 0;
        }
    }

    /// <summary>
    /// Unknown material IDs are ignored; the getter returns 0 for them.
    /// </summary>
    public static void UISetLastBattlementMaterialColor0(int matID, int color)
    {
        if (!BattlementMaterialInfos.ContainsKey(matID))
        {
            return;
        }
        BattlementMaterialInfos[matID].LastMaterialColor = color;
    }

    public static int UIGetLastBattlementMaterialColor0(int matID)
    {
        if (!BattlementMaterialInfos.ContainsKey(matID))
        {
            return 0;
        }
        return BattlementMaterialInfos[matID].LastMaterialColor;
    }

    #endregion Battlements

    /// <summary>
    /// Only forwards to ItemLoader.LoadBuildComponentsFencesFromManager; no method in this class
    /// adds to the fence item or material dictionaries.
    /// </summary>
    public static void LoadFencesFromItemLoader()
    {
        ItemLoader.LoadBuildComponentsFencesFromManager();
    }

    #region Fences
    /// <summary>
    /// One fence material covering both the fence and its door, each with its own existing item ID
    /// and textures.
    /// </summary>
    public class FenceMaterialInfo
    {
        /// <summary>
        /// If IsLockedByDemo is true the wall will be locked at the start of the game
        /// </summary>
        public bool IsLockedByDemo;

        public string Name;
        public int ItemIDFence;
        public int ItemIDFenceDoor;
        public int ID;
        public string MaterialIconKey;
        public Texture2D TextureFence;
        public Texture2D TextureFenceDoor;

        public Texture2D TextureFenceBurned;
        public Texture2D TextureFenceDoorBurned;
        public bool IsUsePredefinedTexBurned;

        public int LastMaterialColor;
        public MaterialColorInfoTotal MaterialColorInfoTotal = new MaterialColorInfoTotal();
    }

    //stores material infos for all fences via the index they are created in the editor
    public static Dictionary<int, FenceMaterialInfo> FenceMaterialInfos = new Dictionary<int, FenceMaterialInfo>();
    //stores an itemBuildComponents for special cases (like clear item from access points) where only the item is known
    //the keys are the material and color indexes
    public static Dictionary<ItemBuildComponent, Material> FenceMaterialsFence = new Dictionary<ItemBuildComponent, Material>();
    public static Dictionary<ItemBuildComponent, Material> FenceMaterialsFenceDoor = new Dictionary<ItemBuildComponent, Material>();
    public static Dictionary<ItemBuildComponent, Material> FenceMaterialsFenceBurned = new Dictionary<ItemBuildComponent, Material>();
    public static Dictionary<ItemBuildComponent, Material> FenceMaterialsFenceDoorBurned = new Dictionary<ItemBuildComponent, Material>();
    /// <summary>
    /// Fence and fence-door items, both keyed by (material, colour).
    /// </summary>
    public static Dictionary<Vector2Int, ItemBuildComponent> ItemBuildComponentsFence = new Dictionary<Vector2Int, ItemBuildComponent>();
    public static Dictionary<Vector2Int, ItemBuildComponent> ItemBuildComponentsFenceDoor = new Dictionary<Vector2Int, ItemBuildComponent>();

    //the current indexs for the basic fence
    public static int CurrentFenceMat0 = 0;
    public static int CurrentFenceColor0 = 0;

    public static ItemBuildComponent CurrentItemBuildComponentFence = null;


    /// <summary>
    /// Registers a fence material; repeated IDs throw ArgumentException.
    /// </summary>
    public static void AddFenceMaterialInfo(FenceMaterialInfo w)
    {
        FenceMaterialInfos.Add(w.ID, w);
    }

    /// <summary>
    /// Index 0 selects the fence and 1 the fence door at the current indices; an absent combination
    /// throws KeyNotFoundException.
    /// </summary>
    public static void SetCurrentItemBuildComponentFence(int index)
    {
        //The index represents the building part
        if (index == 0)
        {
            CurrentItemBuildComponentFence = ItemBuildComponentsFence[new Vector2Int(CurrentFenceMat0, CurrentFenceColor0)];
        }
        else if (index == 1)
        {
            CurrentItemBuildComponentFence = ItemBuildComponentsFenceDoor[new Vector2Int(CurrentFenceMat0, CurrentFenceColor0)];
        }
    }

    /// <summary>
    /// Null if either the fence material or the colour is unknown.
    /// </summary>
    public static MaterialColorInfo GetFenceMaterialColor(int matID, int colorID)
    {
        if (!FenceMaterialInfos.ContainsKey(matID) || !FenceMaterialInfos[matID].MaterialColorInfoTotal.MaterialColorInfos.ContainsKey(colorID))
        {
            return null;
        }
        else
        {
            return FenceMaterialInfos[matID].MaterialColorInfoTotal.MaterialColorInfos[colorID];
        }
    }

    public static Material GetFenceMaterial(ItemBuildComponent item)
    {
        if (!FenceMaterialsFence.ContainsKey(item))
        {
            return null;
        }
        return FenceMaterialsFence[item];
    }

    public static Material GetFenceDoorMaterial(ItemBuildComponent item)
    {
        if (!FenceMaterialsFenceDoor.ContainsKey(item))
        {
            return null;
        }
        return FenceMaterialsFenceDoor[item];
    }

    public static Material GetFenceMaterialBurned(ItemBuildComponent item)
    {
        if (!FenceMaterialsFenceBurned.ContainsKey(item))
        {
            return null;
        }
        return FenceMaterialsFenceBurned[item];
    }

    public static Material GetFenceDoorMaterialBurned(ItemBuildComponent item)
    {
        if (!FenceMaterialsFenceDoorBurned.ContainsKey(item))
        {
            return null;
        }
        return FenceMaterialsFenceDoorBurned[item];
    }

    private static void UISetAllLastFenceMaterialColors(int color)
    {
        foreach (KeyValuePair<int, FenceMaterialInfo> keyValue in FenceMaterialInfos)
        {
            keyValue.Value.LastMaterialColor = 0;
        }
    }

    /// <summary>
    /// Unknown material IDs are ignored; the getter returns 0 for them.
    /// </summary>
    public static void UISetLastFenceMaterialColor0(int matID, int color)
    {
        if (!FenceMaterialInfos.ContainsKey(matID))
        {
            return;
        }
        FenceMaterialInfos[matID].LastMaterialColor = color;
    }

    public static int UIGetLastFenceMaterialColor0(int matID)
    {
        if (!FenceMaterialInfos.ContainsKey(matID))
        {
            return 0;
        }
        return FenceMaterialInfos[matID].LastMaterialColor;
    }
    #endregion Fences

    #region GENERALS
    //returns the main color info of an item build component
    public static Color GetMaterialColorOfItemBuildComponent0(ItemBuildComponent item)
    {
        // Finds the item's category by scanning each catalogue dictionary for the same object, so
        // the cost grows with the total number of variants. For a double wall it reports the first
        // material's colour. Items in none of these dictionaries, such as free stairs, get white.
        foreach (KeyValuePair<Vector2Int, ItemBuildComponent> keyValue in ItemBuildComponents)
        {
            if (keyValue.Value == item)
            {
                return FloorMaterialInfos[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        foreach (KeyValuePair<Vector4Int, ItemBuildComponent> keyValue in ItemBuildComponentsWall00)
        {
            if (keyValue.Value == item)
            {
                return WallMaterialInfos0[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        foreach (KeyValuePair<Vector4Int, ItemBuildComponent> keyValue in ItemBuildComponentsWall01)
        {
            if (keyValue.Value == item)
            {
                return WallMaterialInfos0[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        foreach (KeyValuePair<Vector4Int, ItemBuildComponent> keyValue in ItemBuildComponentsWall00WF)
        {
            if (keyValue.Value == item)
            {
                return WallMaterialInfos0[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        foreach (KeyValuePair<Vector4Int, ItemBuildComponent> keyValue in ItemBuildComponentsWall00DF)
        {
            if (keyValue.Value == item)
            {
                return WallMaterialInfos0[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }
        foreach (KeyValuePair<Vector4Int, ItemBuildComponent> keyValue in ItemBuildComponentsWall00CF)
        {
            if (keyValue.Value == item)
            {
                return WallMaterialInfos0[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        foreach (KeyValuePair<Vector2Int, ItemBuildComponent> keyValue in ItemBuildComponentsRoof)
        {
            if (keyValue.Value == item)
            {
                return RoofMaterialInfos[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        foreach (KeyValuePair<Vector2Int, ItemBuildComponent> keyValue in ItemBuildComponentsStairStraight00Full)
        {
            if (keyValue.Value == item)
            {
                return Stair00FullMaterialInfos[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        foreach (KeyValuePair<Vector2Int, ItemBuildComponent> keyValue in ItemBuildComponentsStairRight00Full)
        {
            if (keyValue.Value == item)
            {
                return Stair00FullMaterialInfos[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        foreach (KeyValuePair<Vector2Int, ItemBuildComponent> keyValue in ItemBuildComponentsStairLeft00Full)
        {
            if (keyValue.Value == item)
            {
                return Stair00FullMaterialInfos[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        foreach (KeyValuePair<Vector2Int, ItemBuildComponent> keyValue in ItemBuildComponentsChimneys)
        {
            if (keyValue.Value == item)
            {
                return ChimneyMaterialInfos[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        foreach (KeyValuePair<Vector2Int, ItemBuildComponent> keyValue in ItemBuildComponentsBattlement)
        {
            if (keyValue.Value == item)
            {
                return BattlementMaterialInfos[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        foreach (KeyValuePair<Vector2Int, ItemBuildComponent> keyValue in ItemBuildComponentsFence)
        {
            if (keyValue.Value == item)
            {
                return FenceMaterialInfos[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        foreach (KeyValuePair<Vector2Int, ItemBuildComponent> keyValue in ItemBuildComponentsFenceDoor)
        {
            if (keyValue.Value == item)
            {
                return FenceMaterialInfos[item.PSIBuildMaterial.MaterialID0].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID0].ColorIcons;
            }
        }

        return Color.white;
    }

    //returns the second color info of an item build component, only for 01 walls
    public static Color GetMaterialColorOfItemBuildComponent1(ItemBuildComponent item)
    {
        // Scans only double walls, where the second material's icon colour is read; every other
        // item gets white.
        foreach (KeyValuePair<Vector4Int, ItemBuildComponent> keyValue in ItemBuildComponentsWall01)
        {
            if (keyValue.Value == item)
            {
                return WallMaterialInfos1[item.PSIBuildMaterial.MaterialID1].MaterialColorInfoTotal.MaterialColorInfos[item.PSIBuildMaterial.ColorID1].ColorIcons;
            }
        }
        return Color.white;
    }

    /// <summary>
    /// Burned materials of an item outside the catalogues above, with burn textures applied from
    /// the size keys in its burn info.
    /// </summary>
    public class MaterialSetBurned
    {
        public Material MaterialBurned;
        public Material MaterialBurned2;
        public bool IsShaderBM = true;//if true the textures fade from bottom to top
    }

    //also different than in the other classes, stores materials for the wall colliders
    public static Dictionary<ItemBuildComponent, MaterialSetBurned> MaterialSetsDoorBurned = new Dictionary<ItemBuildComponent, MaterialSetBurned>();
    /// <summary>
    /// Doors, windows and all other items are kept apart by TryAddMaterialSetBurned.
    /// </summary>
    public static Dictionary<ItemBuildComponent, MaterialSetBurned> MaterialSetsWindowBurned = new Dictionary<ItemBuildComponent, MaterialSetBurned>();
    public static Dictionary<ItemBuildComponent, MaterialSetBurned> MaterialSetsBurned = new Dictionary<ItemBuildComponent, MaterialSetBurned>();

    //add item to dictionary
    public static void TryAddMaterialSetBurned(ItemBuildComponent item)
    {
        // Items without a primary burned material are skipped entirely.
        if (item.PSIBCMBurnInfo.MaterialBurned == null)
        {
            return;
        }

        MaterialSetBurned tSet = new MaterialSetBurned()
        {
            MaterialBurned = item.PSIBCMBurnInfo.MaterialBurned,
            MaterialBurned2 = item.PSIBCMBurnInfo.MaterialBurned2
        };

        if (tSet.MaterialBurned != null)
        {
            // A key that does not parse leaves the material's existing _BurnTex in place.
            Texture2D tex = MainManager.BuildingManager.BuildWallManager.TryGetBurnTextureByKey(item.PSIBCMBurnInfo.TexKey);
            if (tex != null)
            {
                tSet.MaterialBurned.SetTexture("_BurnTex", tex);
            }
        }

        if (tSet.MaterialBurned2 != null)
        {
            Texture2D tex = MainManager.BuildingManager.BuildWallManager.TryGetBurnTextureByKey(item.PSIBCMBurnInfo.TexKey2);
            if (tex != null)
            {
                tSet.MaterialBurned2.SetTexture("_BurnTex", tex);
            }
        }

        // Sorted by item type into door, window or general sets; adding the same item twice throws
        // ArgumentException.
        if (item is ItemBuildComponentDoor)
        {
            BuildWallManager.MaterialSetsDoorBurned.Add(item, tSet);
        }
        else if (item is ItemBuildComponentWindow)
        {
            BuildWallManager.MaterialSetsWindowBurned.Add(item, tSet);
        }
        else
        {
            BuildWallManager.MaterialSetsBurned.Add(item, tSet);
        }
    }

    //tries to return material set
    public static MaterialSetBurned TryGetMaterialSetBurned(ItemBuildComponent itemBuildComponent)
    {
        // Searches only MaterialSetsBurned, so items stored as doors or windows return null here.
        if (!MaterialSetsBurned.ContainsKey(itemBuildComponent))
        {
            return null;
        }
        return MaterialSetsBurned[itemBuildComponent];
    }
    #endregion GENERALS
}
