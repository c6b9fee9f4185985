/*
 * Keeps the shared vegetation state for trees, plants and grass: static material lists filled from
 * the item database at load time, plus a vegetation map and a placer that are saved, loaded,
 * cleared and re-initialised together. Each update pushes the current wind bend values into the
 * vegetation materials. On the server only, the same update polls the placer's four timers (trees,
 * plants, burned trees, burned plants). When one fires and a valid block is found, it spawns a
 * tree or a randomly chosen free-growing plant there and drops that block's entry. Colour maps
 * built from the terrain map are bound to the materials as _TerrainTex, and
 * LoadPlantsFromItemLoader ends by running ReloadGrassShader, which builds one texture array per
 * grass item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerrainVegetationManager : MonoBehaviour
{
    //Materials
    private static List<Material> TerrainPlantMaterials = new List<Material>();
    /// <summary>
    /// Grass materials, appended by ReloadGrassShader for every grass item it visits; each one is
    /// also given its own _MainTexArray.
    /// </summary>
    public static List<Material> TerrainGrassMaterials = new List<Material>();
    public static List<Material> TerrainTreeMaterials = new List<Material>();


    /// <summary>
    /// Save, Load, DestroyAll and ReInit each touch this map first and the placer second.
    /// </summary>
    public static TerrainVegetationMap TerrainVegetationMap = new TerrainVegetationMap();
    public static TerrainVegetationPlacer TerrainVegetationPlacer = new TerrainVegetationPlacer();


    /// <summary>
    /// Most recently built array; each grass item builds its own, and arrays from an earlier
    /// load are destroyed when the grass shader reloads.
    /// </summary>
    private static Texture2DArray texArray = null;
    /// <summary>
    /// Every array built by the latest ReloadGrassShader run; the next run destroys all of them
    /// before building new ones, so arrays from an earlier load do not pile up.
    /// </summary>
    private static readonly List<Texture2DArray> grassTexArrays = new List<Texture2DArray>();

    /// <summary>
    /// The grass and plant colour maps are both rebuilt from TexturePlantColorMap; trees and
    /// environment use their own source textures.
    /// </summary>
    public TerrainTexColorMap TerrainTexColorMapGrass = new TerrainTexColorMap();
    public TerrainTexColorMap TerrainTexColorMapPlants = new TerrainTexColorMap();
    public TerrainTexColorMap TerrainTexColorMapTrees = new TerrainTexColorMap();
    public TerrainTexColorMap TerrainTexColorMapEnvironment = new TerrainTexColorMap();


    /// <summary>
    /// Only sets the view-range borders; colour maps and world sizes are set by CreateColorMaps and
    /// ResetWorldSizes.
    /// </summary>
    public void Init()
    {
        ResetPlantViewRange();
    }



  

    //Save
    public static void Load(SaveTerrainVegetationManager save)
    {
        TerrainVegetationMap.Load(save.SaveTerrainVegetationMap);
        TerrainVegetationPlacer.Load(save.SaveTerrainVegetationPlacer);
    }

    public static SaveTerrainVegetationManager Save()
    {
        var v = new SaveTerrainVegetationManager();
        v.SaveTerrainVegetationMap = TerrainVegetationMap.Save();
        v.SaveTerrainVegetationPlacer = TerrainVegetationPlacer.Save();
        return v;
    }



    //New game
    public static void DestroyAll()
    {
        TerrainVegetationMap.DestroyAll();
        TerrainVegetationPlacer.DestroyAll();
    }

    /// <summary>
    /// The map is regenerated from the terrain map and the random value, then the placer restarts
    /// its four timers with fresh random intervals.
    /// </summary>
    public static void ReInit(TerrainMap terrainMap, int random)
    {
        TerrainVegetationMap.ReInit(terrainMap, random);
        TerrainVegetationPlacer.InitNewGame();
    }

    //Update
    public static void UpdateTerrainVegetationManager()
    {
        // Wind bending runs on every peer so clients see it too; the spawning below is decided
        // only on the server.
        UpdateMaterials();
        if (!NTSettings.IsServer()) return;

        // CheckTerrainTree returns true once per elapsed period and has already restarted the
        // timer, so a tick that finds no valid block simply loses that spawn chance instead of
        // retrying next frame.
        if (TerrainVegetationPlacer.CheckTerrainTree())
        {
            var treeBlock = TerrainVegetationPlacer.TryGetTreeBlock(false);
            if (treeBlock != null)
            {
                MainManager.TerrainManager.TerrainTreeManager.SpawnTreeServer(treeBlock);
                // The entry is removed only after a spawn, so the same block cannot be chosen
                // again for another tree.
                TerrainVegetationPlacer.RemoveTreeEntry(treeBlock);
            }
        }
        if (TerrainVegetationPlacer.CheckTerrainPlant())
        {
            var plantBlock = TerrainVegetationPlacer.TryGetPlantBlock(false);
            if (plantBlock != null)
            {
                // Every free-growing plant gets weight 1, so the pick is uniform: with three such
                // plants, each has a one-in-three chance.
                TChance.Clear();
                foreach (var e in TerrainPlantManager.ItemTerrainPlantsFreeGrowing)
                {
                    TChance.AddTProbability(e.PSIItem.ID, 1);
                }
                TChance.Calculate();
                // The drawn value is cast to int and used as an item ID; if no plant item has that
                // ID, nothing spawns and the block stays in the placer for a later tick.
                var item = ItemDataBase.GetItemByID<ItemTerrainPlant>((int)TChance.GetWithProbability());
                if (item != null)
                {
                    MainManager.TerrainManager.TerrainPlantManager.NTTerrainPlantSpawnBlockServer(plantBlock, item);
                    TerrainVegetationPlacer.RemovePlantEntry(plantBlock);
                    TChance.Clear();
                }
            }
        }

        // The burned passes pass true, so only entries flagged as burned are candidates; they run
        // on their own timers, so one update can spawn up to four things.
        if (TerrainVegetationPlacer.CheckTerrainTreeBurned())
        {
            var treeBlock = TerrainVegetationPlacer.TryGetTreeBlock(true);
            if (treeBlock != null)
            {
                MainManager.TerrainManager.TerrainTreeManager.SpawnTreeServer(treeBlock);
                TerrainVegetationPlacer.RemoveTreeEntry(treeBlock);
            }

        }
        if (TerrainVegetationPlacer.CheckTerrainPlantBurned())
        {
            var plantBlock = TerrainVegetationPlacer.TryGetPlantBlock(true);
            if (plantBlock != null)
            {
                TChance.Clear();
                foreach (var e in TerrainPlantManager.ItemTerrainPlantsFreeGrowing)
                {
                    TChance.AddTProbability(e.PSIItem.ID, 1);
                }
                TChance.Calculate();
                var item = ItemDataBase.GetItemByID<ItemTerrainPlant>((int)TChance.GetWithProbability());
                if (item != null)
                {
                    MainManager.TerrainManager.TerrainPlantManager.NTTerrainPlantSpawnBlockServer(plantBlock, item);
                    TerrainVegetationPlacer.RemovePlantEntry(plantBlock);
                    TChance.Clear();
                }
            }

        }


    }


    /// <summary>
    /// Needs the terrain map to exist, since each colour map is rebuilt from one of its textures;
    /// the materials collected at load then receive the new textures as _TerrainTex.
    /// </summary>
    public void CreateColorMaps()
    {
        TerrainTexColorMapGrass.ReInit(TerrainMapManager.TerrainMap.TexturePlantColorMap);
        TerrainTexColorMapPlants.ReInit(TerrainMapManager.TerrainMap.TexturePlantColorMap);
        TerrainTexColorMapTrees.ReInit(TerrainMapManager.TerrainMap.TextureTreeColorMap);
        TerrainTexColorMapEnvironment.ReInit(TerrainMapManager.TerrainMap.TextureEnvironmentColorMap);


        foreach (var m in TerrainPlantMaterials)
        {
            m.SetTexture("_TerrainTex", TerrainTexColorMapPlants.Texture);
        }
        foreach (var m in TerrainGrassMaterials)
        {
            m.SetTexture("_TerrainTex", TerrainTexColorMapGrass.Texture);
        }
        foreach (var m in TerrainTreeMaterials)
        {
            m.SetTexture("_TerrainTex", TerrainTexColorMapTrees.Texture);
        }

        // Transparent trees, terrain blocks and prepared zone plants are not in the lists above,
        // so they are bound separately here.
        MainManager.TerrainManager.TerrainTreeTransparentManager.CreateColorMaps(TerrainTexColorMapTrees.Texture);
        MainManager.TerrainManager.TerrainBlockManager.MaterialTerrainBlocks.SetTexture("_TerrainTex", TerrainTexColorMapEnvironment.Texture);
        MainManager.TerrainManager.TerrainPlantManager.MaterialTerrainZonePlantPrepared.SetTexture("_TerrainTex", TerrainTexColorMapEnvironment.Texture);
    }

    /// <summary>
    /// Called from each update; copies the wind manager's current bend time factor and bend amount
    /// into every tree, plant and grass material so they all sway in step.
    /// </summary>
    private static void UpdateMaterials()
    {
        foreach (var m in TerrainPlantMaterials)
        {
            m.SetFloat("_BendTimeFactor", MainManager.WeatherManager.WindManager.CurrentBendTimeFactor);
            m.SetFloat("_BendValue", MainManager.WeatherManager.WindManager.CurrentBendFactor);
        }
        foreach (var m in TerrainGrassMaterials)
        {
            m.SetFloat("_BendTimeFactor", MainManager.WeatherManager.WindManager.CurrentBendTimeFactor);
            m.SetFloat("_BendValue", MainManager.WeatherManager.WindManager.CurrentBendFactor);
        }
        foreach (var m in TerrainTreeMaterials)
        {
            m.SetFloat("_BendTimeFactor", MainManager.WeatherManager.WindManager.CurrentBendTimeFactor);
            m.SetFloat("_BendValue", MainManager.WeatherManager.WindManager.CurrentBendFactor);
        }

        MainManager.TerrainManager.TerrainTreeTransparentManager.UpdateMaterials();
    }


    /// <summary>
    /// Trees are left out; only plant and grass materials get a distance border.
    /// </summary>
    public void ResetPlantViewRange()
    {
        foreach (var m in TerrainPlantMaterials)
        {
            // The border sits 6 below the view range: a PLANT_VIEW_RANGE of 40 gives a _DistBorder
            // of 34.
            m.SetFloat("_DistBorder", Settings.PLANT_VIEW_RANGE - 6);
        }
        foreach (var m in TerrainGrassMaterials)
        {
            m.SetFloat("_DistBorder", Settings.GRASS_VIEW_RANGE - 6);
        }
    }

    public void ResetWorldSizes()
    {
        foreach (var m in TerrainPlantMaterials)
        {
            // The terrain block size goes into xyz, with w set to 0.
            m.SetVector("_WorldSize", new Vector4(MainManager.TerrainManager.TerrainBlocksSize.x, MainManager.TerrainManager.TerrainBlocksSize.y, MainManager.TerrainManager.TerrainBlocksSize.z, 0));
        }
        foreach (var m in TerrainGrassMaterials)
        {
            m.SetVector("_WorldSize", new Vector4(MainManager.TerrainManager.TerrainBlocksSize.x, MainManager.TerrainManager.TerrainBlocksSize.y, MainManager.TerrainManager.TerrainBlocksSize.z, 0));
        }
        foreach (var m in TerrainTreeMaterials)
        {
            m.SetVector("_WorldSize", new Vector4(MainManager.TerrainManager.TerrainBlocksSize.x, MainManager.TerrainManager.TerrainBlocksSize.y, MainManager.TerrainManager.TerrainBlocksSize.z, 0));
        }
        MainManager.TerrainManager.TerrainPlantManager.MaterialTerrainZonePlantPrepared.SetVector("_WorldSize", new Vector4(MainManager.TerrainManager.TerrainBlocksSize.x, MainManager.TerrainManager.TerrainBlocksSize.y, MainManager.TerrainManager.TerrainBlocksSize.z, 0));
        MainManager.TerrainManager.TerrainTreeTransparentManager.ResetWorldSizes();
    }

    public void ReInitCMD()
    {
        CreateColorMaps();
    }

   

    /// <summary>
    /// Coroutine that adds each tree item's material to the tree list and yields a single frame at
    /// the end.
    /// </summary>
    public static IEnumerator LoadTreesFromItemLoader()
    {
        var items = ItemDataBase.GetSpecificItemListSL(typeof (ItemTerrainTree));
        foreach (var item in items)
        {
            TerrainTreeMaterials.Add(((ItemTerrainTree)item).PSITerrainTree.MatTree);
        }
        yield return null;
    }

    public static IEnumerator LoadPlantsFromItemLoader()
    {
        var items = ItemDataBase.GetSpecificItemListSL(typeof(ItemTerrainPlant));
        foreach (var item in items)
        {
            TerrainPlantMaterials.Add(((ItemTerrainPlant) item).PSITerrainPlant.MatPlant);
        }
        // Waits for the grass coroutine to finish, so plant and grass materials are both in place
        // when this one completes.
        yield return ReloadGrassShader();
    }

    public static IEnumerator ReloadGrassShader()
    {
        var items = ItemDataBase.GetSpecificItemListSL(typeof(ItemTerrainGrass));
        // Destroys every array from the previous run before any new one is built.
        foreach (var old in grassTexArrays)
        {
            if (old != null) UnityEngine.Object.DestroyImmediate(old);
        }
        grassTexArrays.Clear();
        foreach (var item in items)
        {
            TerrainGrassMaterials.Add(((ItemTerrainGrass)item).PSITerrainGrass.MatPlant);

            if (item is ItemTerrainGrass)
            {
                // Destroys the array only when it is not in the list; arrays built earlier in this
                // run are listed, so they are kept.
                if (texArray != null && !grassTexArrays.Contains(texArray))
                {
                    UnityEngine.Object.DestroyImmediate(texArray);
                }


                ItemTerrainGrass itemTerrainGrass = (ItemTerrainGrass)item;
                // Each array is 256x128 RGBA32 with mipmaps and sRGB colour, with one slice per
                // grass texture; each source's top mip is copied into its slice, so every source
                // must supply exactly 256x128 pixels.
                texArray = new Texture2DArray(256, 128, itemTerrainGrass.PSITerrainGrass.Textures.Count, TextureFormat.RGBA32, true, false);
                grassTexArrays.Add(texArray);
                texArray.filterMode = FilterMode.Bilinear;
                texArray.wrapMode = TextureWrapMode.Clamp;
                for (var i = 0; i < itemTerrainGrass.PSITerrainGrass.Textures.Count; i++)
                {
                    texArray.SetPixels(itemTerrainGrass.PSITerrainGrass.Textures[i].GetPixels(0), i, 0);
                }

                // Apply our changes
                texArray.Apply();
                // Each grass item's own material is bound to the array just built for it.
                itemTerrainGrass.PSITerrainGrass.MatPlant.SetTexture("_MainTexArray", texArray);
            }
            // Yields once per grass item, so building many arrays is spread across frames.
            yield return null;
        }
    }
}
