/*
 * Assigns and resolves the integer network IDs that let server and clients refer to the same game
 * object. IDs from 10 up to the terrain block count are computed from a block's 3D grid index and
 * are never stored. IDs above that come from a shared counter, NT_IDENTITY_ID, and are kept with
 * their NTIdentity in the NTIdentities dictionary. On the server the CreateNTId_SC overloads draw
 * a fresh ID and write it back to the caller; on a client they register the ID that was received.
 * ReInit or Load must run before terrain IDs are computed or checked, because both set the grid
 * counts.
 */
using System.Collections.Generic;
using UnityEngine;

public static class NTIdentityManager
{
    public const int NT_ID_INVALID = -1;
    /// <summary>
    /// Next ID handed out for a dynamic identity. It starts at 10 here and is moved to the end of
    /// the terrain range by ReInit.
    /// </summary>
    public static int NT_IDENTITY_ID = 10;

    public const int NT_OWNER_ID_INVALID = -2;
    public const int NT_OWNER_ID_SEARCH_ALL = -5;

    /// <summary>
    /// Terrain block grid size per axis; the product of its three components is the number of
    /// reserved terrain IDs.
    /// </summary>
    public static Vector3Int TERRAINBLOCK_COUNTS;
    /// <summary>
    /// Half-open range [x, y) of terrain block IDs; x is always 10.
    /// </summary>
    public static Vector2Int TERRAINBLOCK_ID_RANGE;
    public static Dictionary<int, NTIdentity> NTIdentities = new Dictionary<int, NTIdentity>();

    public static void Init()
    {

    }
    /// <summary>
    /// Example: counts (4,3,2) give the range [10,34), and the first dynamic ID becomes 34, so
    /// dynamic IDs do not fall inside the terrain range.
    /// </summary>
    public static void ReInit(Vector3Int terrainBlockRange)
    {
        //Ausgangs ID aller NT Objekte in der Welt
        TERRAINBLOCK_COUNTS = terrainBlockRange;
        TERRAINBLOCK_ID_RANGE = new Vector2Int(10, 10 + TERRAINBLOCK_COUNTS.x * TERRAINBLOCK_COUNTS.y * TERRAINBLOCK_COUNTS.z);
        NT_IDENTITY_ID = TERRAINBLOCK_ID_RANGE.y;

        Log.Writeln(Log.INFO, "NTID Reinit [" + TERRAINBLOCK_ID_RANGE.x + "-" + TERRAINBLOCK_ID_RANGE.y + "]");

    }
    /// <summary>
    /// Recomputes the terrain range like ReInit but leaves NT_IDENTITY_ID as it is, so the counter
    /// keeps whatever SetNTIdentityID_LOAD or an earlier call put there.
    /// </summary>
    public static void Load(Vector3Int terrainBlockRange)
    {
        TERRAINBLOCK_COUNTS = terrainBlockRange;
        TERRAINBLOCK_ID_RANGE = new Vector2Int(10, 10 + TERRAINBLOCK_COUNTS.x * TERRAINBLOCK_COUNTS.y * TERRAINBLOCK_COUNTS.z);
        Log.Writeln(Log.INFO, "NTID Reinit [" + TERRAINBLOCK_ID_RANGE.x + "-" + TERRAINBLOCK_ID_RANGE.y + "]");
    }



    /// <summary>
    /// Returns the current counter, then advances it, so after a ReInit with 24 blocks successive
    /// calls yield 34, 35, 36. Unlike CreateNEWNTIdentity, it registers nothing in NTIdentities.
    /// </summary>
    public static int CreateNTIdentityIDServer()
    {
        int id = NT_IDENTITY_ID;
        NT_IDENTITY_ID++;
        return id;
    }
    public static void SetNTIdentityID_LOAD(int id)
    {
        NT_IDENTITY_ID = id;
    }
    public static int GetNTIdentityID_SERVER()
    {
        return NT_IDENTITY_ID;
    }


    public static void SetNTIdentityID_CLIENT(int id)
    {
        NT_IDENTITY_ID = id;
    }

    /// <summary>
    /// Lower bound inclusive, upper bound exclusive: with the range [10,34), IDs 10 and 33 are
    /// terrain IDs and 34 is not.
    /// </summary>
    public static bool IsTerrainBlockIDInRange(int id)
    {
        return id >= TERRAINBLOCK_ID_RANGE.x && id < TERRAINBLOCK_ID_RANGE.y;
    }

    /// <summary>
    /// Inverse of GetTerrainBlockNTID: subtract the base 10, then peel off z, y and x by dividing
    /// by the layer and row sizes. With counts (4,3,2), ID 31 gives 21, then z = 21/12 = 1 with
    /// remainder 9, y = 9/4 = 2, and x = 1.
    /// </summary>
    private static TerrainBlock GetTerrainBlockAtID(int id)
    {
        id -= 10;
        int z = id / (TERRAINBLOCK_COUNTS.x * TERRAINBLOCK_COUNTS.y);
        id -= z * (TERRAINBLOCK_COUNTS.x * TERRAINBLOCK_COUNTS.y);
        int y = id / TERRAINBLOCK_COUNTS.x;
        id -= y * TERRAINBLOCK_COUNTS.x;
        int x = id;
        return TF.GetTerrainBlockAtIndex(new Vector3Int(x, y, z));
    }
    /// <summary>
    /// Row-major encoding with x varying fastest: with counts (4,3,2), index (1,2,1) becomes 1 +
    /// 2*4 + 1*12 + 10 = 31. A null block yields NT_ID_INVALID.
    /// </summary>
    public static int GetTerrainBlockNTID(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
        {
            return NT_ID_INVALID;
        }
        return terrainBlock.TerrainBlockIndex.x
            + terrainBlock.TerrainBlockIndex.y * TERRAINBLOCK_COUNTS.x
            + terrainBlock.TerrainBlockIndex.z * TERRAINBLOCK_COUNTS.x * TERRAINBLOCK_COUNTS.y
            + 10;
    }


    /// <summary>
    /// On the server a new ID is allocated and written into ntID so the caller receives it. On a
    /// client ntID is an input and is registered unchanged. In both cases Dictionary.Add throws if
    /// the ID is already registered.
    /// </summary>
    public static void CreateNTId_SC(ref NTIdentity ntIDentity, object referencedObject, int ownerID, ref int ntID)
    {
        if (NTSettings.IsServer())
        {
            ntIDentity = CreateNEWNTIdentity(referencedObject, ownerID);
            ntID = ntIDentity.ID;
        }
        else
        {
            ntIDentity = CreateNTIdentity(ntID, referencedObject, ownerID);
        }
    }
    public static NTIdentity CreateNTId_SC(object referencedObject, int ownerID, ref int ntID)
    {
        NTIdentity ntIDentity = null;
        if (NTSettings.IsServer())
        {
            ntIDentity = CreateNEWNTIdentity(referencedObject, ownerID);
            ntID = ntIDentity.ID;
        }
        else
        {
            ntIDentity = CreateNTIdentity(ntID, referencedObject, ownerID);
        }
        return ntIDentity;
    }
    /// <summary>
    /// Because nts.ID is passed by ref, a server call fills the ID field of the caller's
    /// NTS_NTIdentity directly.
    /// </summary>
    public static void CreateNTId_SC(ref NTIdentity ntIDentity, object referencedObject, ref NTS_NTIdentity nts)
    {
        CreateNTId_SC(ref ntIDentity, referencedObject, nts.OwnerID, ref nts.ID);
    }

    /// <summary>
    /// Uses the current counter value as the ID and advances the counter before registering the
    /// identity.
    /// </summary>
    public static NTIdentity CreateNEWNTIdentity(object referencedObject, int ownerId = NTSettings.OWNERID_DEFAULT)
    {

        NTIdentity ntIdentity = new NTIdentity(NT_IDENTITY_ID, ownerId, referencedObject);
        NT_IDENTITY_ID++;
        NTIdentities.Add(ntIdentity.ID, ntIdentity);
        return ntIdentity;
    }

    public static NTIdentity CreateNTIdentity(int id, object referencedObject, int ownerId = NTSettings.OWNERID_DEFAULT)
    {
        NTIdentity ntIdentity = new NTIdentity(id, ownerId, referencedObject);
        NTIdentities.Add(ntIdentity.ID, ntIdentity);
        return ntIdentity;
    }

    /// <summary>
    /// The saved owner ID is translated through NTSettings.GetLoadMappedOwnerID, so ownership
    /// follows the current session's player mapping, while the ID itself is kept as saved.
    /// </summary>
    public static NTIdentity LoadNTIdentiy(SaveNTIdentity saveNTIdentity, object referencedObject)
    {
        NTIdentity ntIdentity = new NTIdentity(saveNTIdentity.ID, NTSettings.GetLoadMappedOwnerID(saveNTIdentity.OwnerID), referencedObject);
        NTIdentities.Add(ntIdentity.ID, ntIdentity);
        return ntIdentity;
    }



    /// <summary>
    /// Rebinds an existing ID to another NTIdentity instance and object. The indexer replaces or
    /// adds the entry without throwing on an existing key.
    /// </summary>
    public static void CopyNTIdentidy(NTIdentity ntIdentityFrom, NTIdentity ntIdentityTo, object newReferencedObject)
    {
        ntIdentityTo.Init(ntIdentityFrom.ID, ntIdentityFrom.OwnerID, newReferencedObject);
        NTIdentities[ntIdentityFrom.ID] = ntIdentityTo;
    }

    public static void DestroyNTIdentity(NTIdentity ntIdentity)
    {
        DestroyNTIdentity(ntIdentity.ID);
    }
    public static void DestroyNTIdentity(int id)
    {
        NTIdentities.Remove(id);
    }
    /// <summary>
    /// Returns null for unknown IDs. Terrain IDs are never stored, so they also return null here.
    /// </summary>
    public static NTIdentity GetNTIdentity(int id)
    {
        if (!NTIdentities.ContainsKey(id))
        {
            return null;
        }
        return NTIdentities[id];
    }
    /// <summary>
    /// IDs in the terrain range are answered from the grid alone and never look in NTIdentities.
    /// For stored identities the match uses is, so T may be a base class or interface of the
    /// object; a mismatch or an unknown ID returns default(T).
    /// </summary>
    public static T GetObjectAs<T>(int id)
    {

        //WenN TerrainBlock
        if (IsTerrainBlockIDInRange(id))
        {
            TerrainBlock tb = GetTerrainBlockAtID(id);
            if (tb is T)
            {
                return (T)(object)GetTerrainBlockAtID(id);
            }
            else
            {
                return default(T);
            }
        }

        //Wenn nicht TerrainBlock
        if (!NTIdentities.ContainsKey(id))
        {
            return default(T);
        }

        NTIdentity ntIdentity = NTIdentities[id];
        if (ntIdentity.ReferencedObject is T)
        {

            return (T)ntIdentity.ReferencedObject;
        }
        else
        {
            return default(T);

        }
    }
    /// <summary>
    /// Differs from GetObjectAs in two ways. The object's runtime type must equal T exactly, so
    /// passing a base type as T returns default(T). A terrain-range ID with T other than
    /// TerrainBlock falls through to the dictionary lookup.
    /// </summary>
    public static T GetObjectOfType<T>(int id)
    {

        //WenN TerrainBlock
        if (IsTerrainBlockIDInRange(id) && typeof(T) == typeof(TerrainBlock))
        {
            return (T)(object)GetTerrainBlockAtID(id);
        }

        //Wenn nicht TerrainBlock
        if (!NTIdentities.ContainsKey(id))
        {
            return default(T);
        }

        NTIdentity ntIdentity = NTIdentities[id];
        if (ntIdentity.ReferencedObject.GetType() == typeof(T))
        {

            return (T)ntIdentity.ReferencedObject;
        }
        else
        {
            return default(T);

        }
    }
    /// <summary>
    /// Empties the registry and sets the counter back to 10, the start of the terrain range, until
    /// ReInit moves it again.
    /// </summary>
    public static void ResetToNull()
    {
        NT_IDENTITY_ID = 10;
        NTIdentities.Clear();
    }

    #region SaveLoad
    public static SaveNTIdentity ConvertToSaveNTIdentity(NTIdentity ntIdentity)
    {
        return new SaveNTIdentity
        {
            ID = ntIdentity.ID,
            OwnerID = ntIdentity.OwnerID,
        };
    }

    /// <summary>
    /// ID -1 equals NT_ID_INVALID, so this record stands for an absent identity.
    /// </summary>
    public static SaveNTIdentity SaveNTIdentityNull()
    {
        return new SaveNTIdentity
        {
            ID = -1,
            OwnerID = NT_OWNER_ID_INVALID
        };
    }

    #endregion

    /// <summary>
    /// Checks the listed component types in order and returns the identity of the first match; any
    /// other object, including null, gives null.
    /// </summary>
    public static NTIdentity GetNTidentityOfObject(object o)
    {
        if (o is Creature)
        {
            return ((Creature)o).NTIdentity;
        }
        else if (o is BuildComponentBase)
        {
            return ((BuildComponentBase)o).NTIdentity;
        }
        else if (o is TerrainZone)
        {
            return ((TerrainZone)o).NTIdentity;
        }
        else if (o is ItemContainer)
        {
            return ((ItemContainer)o).NTIdentity;
        }
        else if (o is TerrainJobBase)
        {
            return ((TerrainJobBase)o).NTIdentity;
        }
        else if (o is TerrainTree)
        {
            return ((TerrainTree)o).NTIdentity;
        }
        return null;
    }
    /// <summary>
    /// Returns -1 for an object of none of the listed types.
    /// </summary>
    public static int GetIDOfObject(object o)
    {
        if (o is Creature)
        {
            return ((Creature)o).NTIdentity.ID;
        }
        else if (o is BuildComponentBase)
        {
            return ((BuildComponentBase)o).NTIdentity.ID;
        }
        else if (o is ItemContainer)
        {
            return ((ItemContainer)o).NTIdentity.ID;
        }
        else if (o is TerrainJobBase)
        {
            return ((TerrainJobBase)o).NTIdentity.ID;
        }
        else if (o is TerrainTree)
        {
            return ((TerrainTree)o).NTIdentity.ID;
        }
        return -1;
    }



    /// <summary>
    /// Uses the same type dispatch as GetIDOfObject but returns the owner. An unmatched object
    /// gives NT_OWNER_ID_INVALID (-2), not the -1 used for IDs.
    /// </summary>
    public static int GetOwnerIDOfObject(object o)
    {
        if (o is Creature)
        {
            return ((Creature)o).NTIdentity.OwnerID;
        }
        else if (o is BuildComponentBase)
        {
            return ((BuildComponentBase)o).NTIdentity.OwnerID;
        }
        else if (o is ItemContainer)
        {
            return ((ItemContainer)o).NTIdentity.OwnerID;
        }
        else if (o is TerrainJobBase)
        {
            return ((TerrainJobBase)o).NTIdentity.OwnerID;
        }
        else if (o is TerrainTree)
        {
            return ((TerrainTree)o).NTIdentity.OwnerID;
        }
        return NT_OWNER_ID_INVALID;
    }

    /// <summary>
    /// A destroyed component is stored as NT_ID_INVALID instead of its own ID.
    /// </summary>
    public static int SaveBuildComponent(BuildComponent b)
    {
        if (BMF.IsBCDestroyed(b))
        {
            return NT_ID_INVALID;
        }
        else
        {
            return b.NTIdentity.ID;
        }
    }
}
