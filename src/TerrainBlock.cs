using UnityEngine;
using System.IO.Compression;
using System.Collections.Concurrent;

/// <summary>
/// One terrain cell: its block type, owning chunk and nav level, grid index, and per-face
/// visibility and walkability flags; the static arrays hold the shared cube mesh data.
/// </summary>
public class TerrainBlock
{
    /// <summary>
    /// Used where a face's texture is not known; its meaning depends on the shader that reads it.
    /// </summary>
    public const int UV_INDEX_UNKNOWN = 6;

    public TerrainBlockTypeInfo TerrainBlockTypeInfo;
	public TerrainChunk3Y TerrainChunk3Y;
	public TerrainNavLevel TerrainNavLevel;
	public Vector3Int TerrainBlockIndex;
    public bool IsActive;    
    public bool IsWalkableByComponent;
    public bool IsBlockedByItem;
    public bool IsWalkable;
    public bool IsOnFire;
    public bool IsFireBlock;

    public bool VisibleTopCavePlane;

    public bool IsUnknown;
    public bool IsFoundation;
    public bool VisibleTop;
    public bool VisibleBottom;
    public bool VisibleRight;
    public bool VisibleLeft;
    public bool VisibleFront;
    public bool VisibleBack;


    /// <summary>
    /// Face order left, front, right, back, bottom, top, the same order as TEXT_ARRAY_INDICES in
    /// TerrainBlockManager.
    /// </summary>
    public static int INDEX_LEFT = 0;
    public static int INDEX_FRONT = 1;
    public static int INDEX_RIGHT = 2;
    public static int INDEX_BACK = 3;
    public static int INDEX_BOTTOM = 4;
    public static int INDEX_TOP = 5;

    /// <summary>
    /// -1 means no cave layer has been assigned to this block.
    /// </summary>
    public int CaveTransparentLayer = -1;

    /// <summary>
    /// Top middle of the block in world space and inside its chunk, set once when the block is
    /// created (TF.GetTerrainBlockGlobalTopMiddlePositionInstant and its local twin).
    /// </summary>
    public Vector3 GlobalTopMiddlePosition;
    public Vector3 LocalTopMiddlePosition;
    
    


	public TerrainBlock()
	{
	}

    /// <summary>
    /// Reuses a pooled block for a new type; the visibility and walkability flags keep their old
    /// values, so callers reset them as needed.
    /// </summary>
    public void ReInit(TerrainBlockTypeInfo terrainBlockTypeInfo)
    {
        this.IsActive = true;        
        this.TerrainBlockTypeInfo = terrainBlockTypeInfo;
    }

    #region cave visiblity

    /// <summary>
    /// Clears all six face flags together with the cave plane and unknown flags, so a hidden block
    /// draws nothing.
    /// </summary>
    public void SetVisibleFalse()
    {
        VisibleTop = VisibleBottom = VisibleRight = VisibleLeft = VisibleFront = VisibleBack = this.VisibleTopCavePlane = this.IsUnknown = false;
    }

    #endregion



    /// <summary>
    /// Halves every UV in place and is not idempotent: two calls leave a quarter of the original
    /// size. UVS_NORMAL is not touched, so it still holds the original values.
    /// </summary>
    public static void ResizeTerrainBlockUVS()
    {
        for (int i = 0; i < UVS.Length; i++)
        {
            UVS[i] = UVS[i] * 0.5f;
        } 
    }



    /// <summary>
    /// Two triangles per face, always vertices n, n+1, n+2 and n, n+2, n+3 of that face's four,
    /// giving 36 indices for 24 vertices.
    /// </summary>
    public static int[] INDICES = new int[]{
        0, 1, 2,
        0, 2, 3,

        4, 5, 6,
        4, 6, 7,

        8, 9, 10,
        8, 10, 11,

        12, 13, 14,
        12, 14, 15,

        16, 17, 18,
        16, 18, 19,

        20, 21, 22,
        20, 22, 23
    };

	/// <summary>
	/// Four vertices per face in the order right, front, left, back, bottom, top. This differs from
	/// the INDEX_ constants, so the two orders must not be mixed.
	/// </summary>
	public static Vector3[] VERTICES = new Vector3[]
	{
	//Right             0
	new Vector3(1, 0, 1), //A 
	new Vector3(1, 0, 0), //B
	new Vector3(1, 1, 0), //C
	new Vector3(1, 1, 1), //D
	//Front             4
	new Vector3(1, 0, 0), //A
	new Vector3(0, 0, 0), //B
	new Vector3(0, 1, 0), //C
	new Vector3(1, 1, 0), //D
	//Left              8
	new Vector3(0, 0, 0), //A
	new Vector3(0, 0, 1), //B
	new Vector3(0, 1, 1), //C
	new Vector3(0, 1, 0), //D
	//Back              12
	new Vector3(0, 0, 1), //A
	new Vector3(1, 0, 1), //B
	new Vector3(1, 1, 1), //C
	new Vector3(0, 1, 1), //D
	//Bottom            16
	new Vector3(1, 0, 0), //A
	new Vector3(1, 0, 1), //B
	new Vector3(0, 0, 1), //C
	new Vector3(0, 0, 0), //D
	//Top               20
	new Vector3(0, 1, 0), //A
	new Vector3(0, 1, 1), //B
	new Vector3(1, 1, 1), //C
	new Vector3(1, 1, 0), //D
	};


    /// <summary>
    /// One normal per vertex, in the same face order as VERTICES, so index i here belongs to
    /// VERTICES[i].
    /// </summary>
    public static Vector3[] NORMALS = new Vector3[]
    {           
        //Right            0
        new Vector3(1, 0, 0),               
        new Vector3(1, 0, 0),
        new Vector3(1, 0, 0),
        new Vector3(1, 0, 0),

        new Vector3(0, 0, -1),
        new Vector3(0, 0, -1),
        new Vector3(0, 0, -1),
        new Vector3(0, 0, -1),
        new Vector3(-1, 0, 0),
        new Vector3(-1, 0, 0),
        new Vector3(-1, 0, 0),
        new Vector3(-1, 0, 0),

        new Vector3(0, 0, 1),
        new Vector3(0, 0, 1),
        new Vector3(0, 0, 1),
        new Vector3(0, 0, 1),
        new Vector3(0, -1, 0),
        new Vector3(0, -1, 0),
        new Vector3(0, -1, 0),
        new Vector3(0, -1, 0),

        new Vector3(0, 1, 0),
        new Vector3(0, 1, 0),
        new Vector3(0, 1, 0),
        new Vector3(0, 1, 0),
	};


    /// <summary>
    /// Changed in place by ResizeTerrainBlockUVS, so its values depend on how often that has run.
    /// </summary>
    public static Vector2[] UVS = new Vector2[]
	{
		//Right            0
		new Vector2(1, 0),  //A
		new Vector2(0, 0),  //B
		new Vector2(0, 1),  //C
		new Vector2(1, 1),  //D

		//Front            4
		new Vector2(1, 0),  //A
		new Vector2(0, 0),  //B
		new Vector2(0, 1),  //C
        new Vector2(1, 1),  //D

        //Left             8
        new Vector2(1, 0),  //A
		new Vector2(0, 0),  //B
		new Vector2(0, 1),  //C
        new Vector2(1, 1),  //D

        //Back             12
        new Vector2(1, 0),  //A
		new Vector2(0, 0),  //B
        new Vector2(0, 1),  //C
        new Vector2(1, 1),  //D

        //Bottom            16
        new Vector2(1, 1),  //A
		new Vector2(1, 0),  //B
		new Vector2(0, 0),  //C
		new Vector2(0, 1),  //D


        //Top           20
        new Vector2(0, 0),  //A
		new Vector2(0, 1),  //B
		new Vector2(1, 1),  //C
		new Vector2(1, 0),  //D
	};

    /// <summary>
    /// Copy of UVS that nothing in this file scales.
    /// </summary>
    public static Vector2[] UVS_NORMAL = new Vector2[]
    {
        //Right            0
        new Vector2(1, 0),  //A
        new Vector2(0, 0),  //B
        new Vector2(0, 1),  //C
        new Vector2(1, 1),  //D

        //Front            4
        new Vector2(1, 0),  //A
        new Vector2(0, 0),  //B
        new Vector2(0, 1),  //C
        new Vector2(1, 1),  //D

        //Left             8
        new Vector2(1, 0),  //A
        new Vector2(0, 0),  //B
        new Vector2(0, 1),  //C
        new Vector2(1, 1),  //D

        //Back             12
        new Vector2(1, 0),  //A
        new Vector2(0, 0),  //B
        new Vector2(0, 1),  //C
        new Vector2(1, 1),  //D

        //Bottom            16
        new Vector2(1, 1),  //A
		new Vector2(1, 0),  //B
		new Vector2(0, 0),  //C
		new Vector2(0, 1),  //D

        //Top           20
        new Vector2(0, 0),  //A
		new Vector2(0, 1),  //B
		new Vector2(1, 1),  //C
		new Vector2(1, 0),  //D
    };

    /// <summary>
    /// Same layout as VERTICES but with the top at 0.67 instead of 1, for a block lower than a full
    /// cube.
    /// </summary>
    public static Vector3[] VERTICESF = new Vector3[]
    {
	//Right             0
	new Vector3(1, 0, 1), //A 
	new Vector3(1, 0, 0), //B
	new Vector3(1, 0.67f, 0), //C
	new Vector3(1, 0.67f, 1), //D

	//Front             4
	new Vector3(1, 0, 0), //A
	new Vector3(0, 0, 0), //B
	new Vector3(0, 0.67f, 0), //C
	new Vector3(1, 0.67f, 0), //D

	//Left              8
	new Vector3(0, 0, 0), //A
	new Vector3(0, 0, 1), //B
	new Vector3(0, 0.67f, 1), //C
	new Vector3(0, 0.67f, 0), //D

	//Back              12
	new Vector3(0, 0, 1), //A
	new Vector3(1, 0, 1), //B
	new Vector3(1, 0.67f, 1), //C
	new Vector3(0, 0.67f, 1), //D

	//Bottom            16
	new Vector3(1, 0, 0), //A
	new Vector3(1, 0, 1), //B
	new Vector3(0, 0, 1), //C
	new Vector3(0, 0, 0), //D

	//Top               20
	new Vector3(0, 0.67f, 0), //A
	new Vector3(0, 0.67f, 1), //B
	new Vector3(1, 0.67f, 1), //C
	new Vector3(1, 0.67f, 0), //D
    };
}
