/*
 * Holds a two-dimensional grid of terrain cells and a coarser grid with one chunk per 8×8 cells.
 * Each entry carries height, cliff, cave and resource data, written through its public fields.
 * ReInit allocates both grids and works out each entry's edge-neighbour and
 * edge-plus-diagonal-neighbour lists once, so later passes can walk neighbours without bounds
 * checks. Clear resets the per-cell and per-chunk data but keeps the grids and neighbour links.
 * ConvertToTexture2D renders the current state as a colour-coded texture.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainMap
{
    /// <summary>
    /// One grid cell. The byte resource fields use 255 as their empty value, and ConvertToTexture2D
    /// tests for exactly that value.
    /// </summary>
    public class TerrainMapPixel
    {
        public Vector2Int Index;
        public bool IsTree = true;
        public bool IsMarkedSearch;
        public bool IsCliffBorder;
        public int IsCliff;
        public int IsCliffShould;
        public float HillHeight;
        public float HillHeightShould;
        public int IsCliffSide;
        public int IsCave;
        public byte ResourceBlock00 = 255;
        public byte ResourceBlock01 = 255;
        /// <summary>
        /// Seven slots per cell. A newly constructed cell holds 0 in every slot; only Clear fills
        /// the slots with 255, the value ConvertToTexture2D treats as empty.
        /// </summary>
        public byte[] ResourceLayers = new byte[7];
        public byte[] TreeAllowedLayers = new byte[7];
        public byte MineralResource = 255;
        /// <summary>
        /// ReInit fills TSS with the 2 to 4 edge neighbours and TSSC with the 3 to 8
        /// edge-plus-diagonal neighbours. Each cell gets its own list instance, so editing one
        /// cell's list does not touch another's.
        /// </summary>
        public List<TerrainMapPixel> TSS;
        public List<TerrainMapPixel> TSSC;
        public byte RockChunk;

        public TerrainMapPixel()
        {

        }

        /// <summary>
        /// Resets generated data to empty values. Index, IsTree, RockChunk and the neighbour lists
        /// are left untouched, so the grid can be regenerated without calling ReInit again.
        /// </summary>
        public void Clear()
        {
            IsMarkedSearch = false;
            IsCliffBorder = false;
            IsCliff = 0;
            HillHeight = 0;
            IsCliffSide = 0;
            HillHeightShould = 0;
            IsCliffShould = 0;
            IsCave = 0;
            ResourceBlock00 = 255;
            ResourceBlock01 = 255;
            MineralResource = 255;
        
            for (int i = 0; i < 7; i++)
            {
                ResourceLayers[i] = 255;
            }

            for (int i = 0; i < 7; i++)
            {
                TreeAllowedLayers[i] = 255;
            }
        }
    }

    /// <summary>
    /// One entry per 8×8 block of cells. It has the same neighbour-list scheme as a cell, but its
    /// links point to other chunks.
    /// </summary>
    public class TerrainMapChunk
    {
        public Vector2Int Index;
        public int HillHeight = 0;
        public int HillHeightShould = 0;
        public int IsCave = 0;
        public List<TerrainMapChunk> TSS;
        public List<TerrainMapChunk> TSSC;

        public void Clear()
        {
            HillHeight = 0;
            HillHeightShould = 0;
            IsCave = 0;
        }
    }

    public int Width;
    public int Height;
    public int WidthChunk;
    public int HeightChunk;

    /// <summary>
    /// Indexed as [x, y]. Both grids stay null until ReInit runs, so Clear and ConvertToTexture2D
    /// need ReInit first.
    /// </summary>
    public TerrainMapPixel[,] TerrainMapPixels;
    public TerrainMapChunk[,] TerrainMapChunks;

    public Texture2D TexturePlantColorMap;
    public Texture2D TextureTreeColorMap;
    public Texture2D TextureEnvironmentColorMap;

    /// <summary>
    /// Scratch lists shared by all four neighbour builders. This is why each builder copies the
    /// list before returning it; the capacity of 4 grows when a corner variant adds up to 8.
    /// </summary>
    List<TerrainMapPixel> terrainMapPixelsSorounding = new List<TerrainMapPixel>(4);
    List<TerrainMapChunk> terrainMapChunksSorounding = new List<TerrainMapChunk>(4);

    public TerrainMap()
    {

    }

    public void ReInit(int width, int height)
    {
        Width = width;
        Height = height;
        // Integer division drops partial chunks. A 100-wide map gets 12 chunks covering cells 0 to
        // 95, and a map under 8 cells wide gets no chunks at all.
        WidthChunk = Width / 8;
        HeightChunk = Height / 8;
        TerrainMapPixels = new TerrainMapPixel[Width, Height];
        TerrainMapChunks = new TerrainMapChunk[WidthChunk, HeightChunk];

        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                TerrainMapPixels[i, j] = new TerrainMapPixel();
                TerrainMapPixels[i, j].Index = new Vector2Int(i, j);
            }
        }

        // Neighbour lists are built in a second pass because they read other cells. Those cells
        // must all exist first; a single loop would store null for cells not yet created.
        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                TerrainMapPixels[i, j].TSS = GetSouraundingTerrainMapPixel(TerrainMapPixels[i, j]);
                TerrainMapPixels[i, j].TSSC = GetSouraundingTerrainMapPixelPlusCorners(TerrainMapPixels[i, j]);
            }
        }


        for (int i = 0; i < WidthChunk; i++)
        {
            for (int j = 0; j < HeightChunk; j++)
            {
                TerrainMapChunks[i, j] = new TerrainMapChunk();
                TerrainMapChunks[i, j].Index = new Vector2Int(i, j);
            }
        }

        // Same two-pass order as the cells, for the same reason.
        for (int i = 0; i < WidthChunk; i++)
        {
            for (int j = 0; j < HeightChunk; j++)
            {
                TerrainMapChunks[i, j].TSS = GetSouraundingTerrainMapChunks(TerrainMapChunks[i, j]);
                TerrainMapChunks[i, j].TSSC = GetSouraundingTerrainMapChunksPlusCorners(TerrainMapChunks[i, j]);
            }
        }
    }

    public void Clear()
    {
        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                TerrainMapPixels[i, j].Clear();
            }
        }

        for (int i = 0; i < WidthChunk; i++)
        {
            for (int j = 0; j < HeightChunk; j++)
            {
                TerrainMapChunks[i, j].Clear();
            }
        }
    }

    /// <summary>
    /// Adds left, right, down, then up, each only when the cell is not on that border. For example,
    /// at (0,5) on a 10-tall map it returns (1,5), (0,4), (0,6).
    /// </summary>
    List<TerrainMapPixel> GetSouraundingTerrainMapPixel(TerrainMapPixel t)
    {
        terrainMapPixelsSorounding.Clear();

        if (t.Index.x != 0)
        {
            terrainMapPixelsSorounding.Add(TerrainMapPixels[t.Index.x - 1, t.Index.y]);
        }
        if (t.Index.x != Width - 1)
        {
            terrainMapPixelsSorounding.Add(TerrainMapPixels[t.Index.x + 1, t.Index.y]);
        }
        if (t.Index.y != 0)
        {
            terrainMapPixelsSorounding.Add(TerrainMapPixels[t.Index.x, t.Index.y - 1]);
        }
        if (t.Index.y != Height - 1)
        {
            terrainMapPixelsSorounding.Add(TerrainMapPixels[t.Index.x, t.Index.y + 1]);
        }

        return new List<TerrainMapPixel>(terrainMapPixelsSorounding);
    }

    List<TerrainMapPixel> GetSouraundingTerrainMapPixelPlusCorners(TerrainMapPixel t)
    {
        terrainMapPixelsSorounding.Clear();

        if (t.Index.x != 0)
        {
            terrainMapPixelsSorounding.Add(TerrainMapPixels[t.Index.x - 1, t.Index.y]);
        }
        if (t.Index.x != Width - 1)
        {
            terrainMapPixelsSorounding.Add(TerrainMapPixels[t.Index.x + 1, t.Index.y]);
        }
        if (t.Index.y != 0)
        {
            terrainMapPixelsSorounding.Add(TerrainMapPixels[t.Index.x, t.Index.y - 1]);
        }
        if (t.Index.y != Height - 1)
        {
            terrainMapPixelsSorounding.Add(TerrainMapPixels[t.Index.x, t.Index.y + 1]);
        }
        // A diagonal needs both axes away from the border, so a corner cell gets exactly one
        // diagonal and an edge cell gets two.
        if (t.Index.x != 0 && t.Index.y != 0)
        {
            terrainMapPixelsSorounding.Add(TerrainMapPixels[t.Index.x - 1, t.Index.y - 1]);
        }
        if (t.Index.x != 0 && t.Index.y != Height - 1)
        {
            terrainMapPixelsSorounding.Add(TerrainMapPixels[t.Index.x - 1, t.Index.y + 1]);
        }
        if (t.Index.x != Width - 1 && t.Index.y != 0)
        {
            terrainMapPixelsSorounding.Add(TerrainMapPixels[t.Index.x + 1, t.Index.y - 1]);
        }
        if (t.Index.x != Width - 1 && t.Index.y != Height - 1)
        {
            terrainMapPixelsSorounding.Add(TerrainMapPixels[t.Index.x + 1, t.Index.y + 1]);
        }

        return new List<TerrainMapPixel>(terrainMapPixelsSorounding);
    }

    /// <summary>
    /// Mirrors the cell version on the chunk grid, bounded by WidthChunk and HeightChunk instead of
    /// Width and Height.
    /// </summary>
    List<TerrainMapChunk> GetSouraundingTerrainMapChunks(TerrainMapChunk t)
    {
        terrainMapChunksSorounding.Clear();

        if (t.Index.x != 0)
        {
            terrainMapChunksSorounding.Add(TerrainMapChunks[t.Index.x - 1, t.Index.y]);
        }
        if (t.Index.x != WidthChunk - 1)
        {
            terrainMapChunksSorounding.Add(TerrainMapChunks[t.Index.x + 1, t.Index.y]);
        }
        if (t.Index.y != 0)
        {
            terrainMapChunksSorounding.Add(TerrainMapChunks[t.Index.x, t.Index.y - 1]);
        }
        if (t.Index.y != HeightChunk - 1)
        {
            terrainMapChunksSorounding.Add(TerrainMapChunks[t.Index.x, t.Index.y + 1]);
        }

        return new List<TerrainMapChunk>(terrainMapChunksSorounding);
    }

    List<TerrainMapChunk> GetSouraundingTerrainMapChunksPlusCorners(TerrainMapChunk t)
    {
        terrainMapChunksSorounding.Clear();

        if (t.Index.x != 0)
        {
            terrainMapChunksSorounding.Add(TerrainMapChunks[t.Index.x - 1, t.Index.y]);
        }
        if (t.Index.x != WidthChunk - 1)
        {
            terrainMapChunksSorounding.Add(TerrainMapChunks[t.Index.x + 1, t.Index.y]);
        }
        if (t.Index.y != 0)
        {
            terrainMapChunksSorounding.Add(TerrainMapChunks[t.Index.x, t.Index.y - 1]);
        }
        if (t.Index.y != HeightChunk - 1)
        {
            terrainMapChunksSorounding.Add(TerrainMapChunks[t.Index.x, t.Index.y + 1]);
        }
        if (t.Index.x != 0 && t.Index.y != 0)
        {
            terrainMapChunksSorounding.Add(TerrainMapChunks[t.Index.x - 1, t.Index.y - 1]);
        }
        if (t.Index.x != 0 && t.Index.y != HeightChunk - 1)
        {
            terrainMapChunksSorounding.Add(TerrainMapChunks[t.Index.x - 1, t.Index.y + 1]);
        }
        if (t.Index.x != WidthChunk - 1 && t.Index.y != 0)
        {
            terrainMapChunksSorounding.Add(TerrainMapChunks[t.Index.x + 1, t.Index.y - 1]);
        }
        if (t.Index.x != WidthChunk - 1 && t.Index.y != HeightChunk - 1)
        {
            terrainMapChunksSorounding.Add(TerrainMapChunks[t.Index.x + 1, t.Index.y + 1]);
        }

        return new List<TerrainMapChunk>(terrainMapChunksSorounding);
    }

    /// <summary>
    /// Builds a Width by Height texture with one colour per cell. The cell's height sets the
    /// brightness and its most important feature sets the hue.
    /// </summary>
    public Texture2D ConvertToTexture2D()
    {
        Texture2D texture2D = new Texture2D(Width, Height);

        Color[] colors = new Color[Width * Height];
        int p = 0;
        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                TerrainMapPixel t = TerrainMapPixels[i, j];
                // Heights map to 0 to 0.65 with 47 as full scale. HillHeight 23.5 gives v = 0.5
                // and v3 = 0.05; heights of about 30.55 or more saturate at 0.65, and negative
                // heights give 0.
                float v = Mathf.Clamp(t.HillHeight / 47f, 0f, 0.65f);
                float v3 = v / 10f;

                Color c;

                // Checks run in priority order: mineral, ground resource layer 0, chunk resource,
                // cave, cliff, then plain terrain. The three resource checks also depend on the
                // TerrainMapManager display flags, so a hidden resource falls through to the
                // terrain colour.
                if (t.MineralResource != 255 && TerrainMapManager.IS_SHOW_MINERAL_RESOURCES)
                {
                    // Counts only mineral cells that are actually drawn; the total is logged after
                    // the loop.
                    p++;
                    c = new Color(0.41f, 0.23f, 0f, 1f);
                }
                else if (t.ResourceLayers[0] != 255 && TerrainMapManager.IS_SHOW_GROUND_RESOURCES)
                {
                    c = new Color(1f, 1f, v3, 1f);
                }
                else if (t.ResourceBlock00 != 255 && TerrainMapManager.IS_SHOW_CHUNK_RESOURCES)
                {
                    c = new Color(v3, v3, v, 1f);
                }
                else if (t.IsCave != 0)
                {
                    // Grey at half the height brightness (v3 * 5 equals v / 2), so caves stand
                    // apart from the red cliff and green ground cases.
                    c = new Color(v3 * 5, v3 * 5, v3 * 5, 1f);
                }
                else if (t.IsCliff != 0)
                {
                    c = new Color(v, v3, v3, 1f);
                }
                else
                {
                    c = new Color(v3, v, v3, 1f);
                }

                // Index i + j * Width puts x along a row and y as the row number, the layout
                // SetPixels reads for a Width by Height texture.
                colors[i + j * Width] = c;
            }
        }

        texture2D.SetPixels(colors);
        // Clamp stops edge cells from blending with the opposite edge when sampled. Apply uploads
        // the pixels; without it the SetPixels data does not reach the GPU texture.
        texture2D.wrapMode = TextureWrapMode.Clamp;
        texture2D.Apply();

        Log.Writeln("PIXELS " + p);

        return texture2D;
    }
}
