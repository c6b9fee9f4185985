/*
 * Keeps a static registry of block types whose IDs follow registration order, and gives each type
 * six per-face texture-array indices. ReloadShaders builds one 512x512 array slice per registered
 * type, with slice i taken from type i, and binds the array to two materials. It therefore has to
 * run after every type is added. The manager also holds per-block health values created lazily
 * from the type's MineValue, and Save and Load convert them through NTIdentityManager IDs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TerrainBlockManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every manager instance. Keys equal IDs assigned as 0..Count-1,
    /// which the loops below rely on when they index by [i].
    /// </summary>
    public static Dictionary<int, TerrainBlockTypeInfo> TerrainBlockTypeInfos = new Dictionary<int, TerrainBlockTypeInfo>();   

    [SerializeField]
    public Material MaterialTerrainBlocks;
    [SerializeField]
    public Material MaterialTerrainBlocksCave;
    [SerializeField]
    public Material MaterialTerrainBlocksCaveBlack;

    public Texture2DArray TerrainBlockTexture2DArray;

    public Dictionary<TerrainBlock, TerrainBlockHealthInfo> TerrainBlockHealthInfos = new Dictionary<TerrainBlock, TerrainBlockHealthInfo>();


    public static void AddTerrainBlockTypeInfo(TerrainBlockTypeInfo t)
    {
        // The ID is the count before adding: the first type registered gets 0, the second 1, and
        // so on.
        t.ID = TerrainBlockTypeInfos.Count;
        t.TEXT_ARRAY_INDICES = new int[6];
        if (t.ID == 0)
        {
            // Type 0 uses the shared tg array in face order left, front, right, back, bottom, top
            // (the TerrainBlock INDEX_ constants). Its bottom face samples slice 1 and its top
            // face slice 0.
            t.TEXT_ARRAY_INDICES = tg;
        }
        else
        {
            for (int i = 0; i < 6; i++)
            {
                // Any other type samples its own slice on all six faces, e.g. ID 4 gives
                // {4,4,4,4,4,4}.
                t.TEXT_ARRAY_INDICES[i] = t.ID;
            }
        }
        TerrainBlockTypeInfos.Add(t.ID, t);
    }

     

    private static readonly int[] tg = new int[] { -1, -1, -1, -1, 1, 0 };
    // order: left, front, right, back, bottom, top
    

    public static TerrainBlockTypeInfo GetTerrainBlockTypeInfoGrass()
    {
        // Grass, dirt and rock depend purely on registration order 0, 1 and 2; registering types
        // in another order changes what these return.
        return TerrainBlockTypeInfos[0];
    }

   
    public static TerrainBlockTypeInfo GetTerrainBlockTypeInfoDirt()
    {
        return TerrainBlockTypeInfos[1];
    }

    public static TerrainBlockTypeInfo GetTerrainBlockTypeInfoRock()
    {
        return TerrainBlockTypeInfos[2];
    }

    public static TerrainBlockTypeInfo GetTerrainBlockTypeInfoByID(byte id)
    {
        // An unregistered id throws KeyNotFoundException.
        return TerrainBlockTypeInfos[id];
    }

    public static bool IsTerrainBlockInfoDirtOrGrass(int id)
    {
        return id == 0 || id == 1;
    }

    public void Init()
    {
        ReloadShaders();
    }

    public void ResetWorldSizes()
    {
        // Packs TerrainBlocksSize into xyz with w set to 0; only these two materials receive it.
        MaterialTerrainBlocks.SetVector("_WorldSize" ,new Vector4(MainManager.TerrainManager.TerrainBlocksSize.x, MainManager.TerrainManager.TerrainBlocksSize.y, MainManager.TerrainManager.TerrainBlocksSize.z, 0f));
        MaterialTerrainBlocksCave.SetVector("_WorldSize", new Vector4(MainManager.TerrainManager.TerrainBlocksSize.x, MainManager.TerrainManager.TerrainBlocksSize.y, MainManager.TerrainManager.TerrainBlocksSize.z, 0f));
    }

    public void ReloadShaders()
    {
        // Depth equals the type count, and the array uses mipmaps. Each type's Texture must be
        // readable and exactly 512x512 with a matching pixel count, or GetPixels or SetPixels
        // fails.
        TerrainBlockTexture2DArray = new Texture2DArray(512, 512, TerrainBlockManager.TerrainBlockTypeInfos.Count, TextureFormat.RGBA32, true, false);
        TerrainBlockTexture2DArray.filterMode = FilterMode.Bilinear;
        TerrainBlockTexture2DArray.wrapMode = TextureWrapMode.Repeat;
        for (int i = 0; i < TerrainBlockManager.TerrainBlockTypeInfos.Count; i++)
        {
            TerrainBlockTexture2DArray.SetPixels(TerrainBlockManager.TerrainBlockTypeInfos[i].Texture.GetPixels(), i);
        }
        // Apply uploads the slices to the GPU and regenerates the mip levels.
        TerrainBlockTexture2DArray.Apply();

        MaterialTerrainBlocks.SetTexture("_MainTexArray", TerrainBlockTexture2DArray);
        MaterialTerrainBlocksCave.SetTexture("_MainTexArray", TerrainBlockTexture2DArray);
    }

    public static byte GetTerrainBlockInfoByProbability()
    {
        // TChance is shared static state, so it is cleared first to keep weights from earlier
        // calls from adding up.
        TChance.Clear();

        // Starting at 2 leaves out types 0 and 1; the WORock variant below starts at 3 and also
        // leaves out type 2. The cast to byte wraps for IDs above 255.
        for (int i = 2; i < TerrainBlockManager.TerrainBlockTypeInfos.Count; i++)
        {
            TChance.AddTProbability(TerrainBlockManager.TerrainBlockTypeInfos[i], TerrainBlockManager.TerrainBlockTypeInfos[i].Probability);
        }

        return (byte)((TerrainBlockTypeInfo)TChance.GetWithProbability()).ID;
    }

    public static byte GetTerrainBlockInfoByProbabilityWORock()
    {
        TChance.Clear();

        for (int i = 3; i < TerrainBlockManager.TerrainBlockTypeInfos.Count; i++)
        {
            TChance.AddTProbability(TerrainBlockManager.TerrainBlockTypeInfos[i], TerrainBlockManager.TerrainBlockTypeInfos[i].Probability);
        }

        return (byte)((TerrainBlockTypeInfo)TChance.GetWithProbability()).ID;
    }


    // health
    public TerrainBlockHealthInfo GetTerrainBlockHealthInfo(TerrainBlock terrainBlock)
    {
        // The first request creates the record with the type's MineValue. Later requests return
        // the same object, so callers change Value in place.
        if (!TerrainBlockHealthInfos.ContainsKey(terrainBlock))
        {
            TerrainBlockHealthInfo tbhi = new TerrainBlockHealthInfo() { TerrainBlock = terrainBlock, Value = terrainBlock.TerrainBlockTypeInfo.MineValue };
            TerrainBlockHealthInfos.Add(terrainBlock, tbhi);
        }
        return TerrainBlockHealthInfos[terrainBlock];
    }

    public void TryDestroyTerrainBlockHealthInfo(TerrainBlock terrainBlock)
    {
        if (!TerrainBlockHealthInfos.ContainsKey(terrainBlock))
        {
            return;
        }
        // An unregistered block is simply a no-op.
        TerrainBlockHealthInfos.Remove(terrainBlock);
    }

    
    public void Load(SaveTerrainBlocksController save)
    {
        for (int i = 0; i < save.SaveTerrainBlockHealthInfos.Length; i++)
        {
            // Entries are added with Add to whatever is already present, so a block that already
            // has a record, for example one created before loading, throws ArgumentException.
            TerrainBlockHealthInfo tbhi = new TerrainBlockHealthInfo() { TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(save.SaveTerrainBlockHealthInfos[i].SaveTerrainBlock), Value = save.SaveTerrainBlockHealthInfos[i].Value };
            TerrainBlockHealthInfos.Add(tbhi.TerrainBlock, tbhi);
        }
    }

    public SaveTerrainBlocksController Save()
    {
        SaveTerrainBlocksController sc = new SaveTerrainBlocksController();

        // The array length matches the dictionary, and slots are filled in the dictionary's
        // enumeration order.
        sc.SaveTerrainBlockHealthInfos = new SaveTerrainBlockHealthInfo[TerrainBlockHealthInfos.Count];

        int i = 0;
        foreach (KeyValuePair<TerrainBlock, TerrainBlockHealthInfo> kvp in TerrainBlockHealthInfos)
        {
            sc.SaveTerrainBlockHealthInfos[i++] = new SaveTerrainBlockHealthInfo() { SaveTerrainBlock = NTIdentityManager.GetTerrainBlockNTID(kvp.Value.TerrainBlock), Value = kvp.Value.Value };
        }
        return sc;
    }
}
