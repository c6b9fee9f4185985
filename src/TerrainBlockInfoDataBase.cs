/*
 * Maps each terrain block to at most one TerrainBlockInfoData entry, which ties the block to a
 * single occupying object and holds its connector type, foundation flag and two blocked flags.
 * AddEntry must run before any SetIs call, because those index the dictionary directly and throw
 * KeyNotFoundException for an unregistered block. The query methods instead answer NULL, false or
 * null when the block is null or unregistered. RemoveEntry succeeds only for the same object that
 * added the entry. GetEntryOfType matches the exact runtime type, while GetEntryAsType also
 * accepts subclasses.
 */
using System.Collections.Generic;
using UnityEngine;


public class TerrainBlockInfoDataBase : MonoBehaviour
{
    /// <summary>
    /// TerrainBlock does not override Equals or GetHashCode here, so keys compare by instance: two
    /// blocks at the same index are separate keys.
    /// </summary>
    public Dictionary<TerrainBlock, TerrainBlockInfoData> TerrainBlockInfoDatas = new Dictionary<TerrainBlock, TerrainBlockInfoData>();    
    

    /// <summary>
    /// Empties the map without calling Destroy on the entries, unlike RemoveEntry.
    /// </summary>
    public void DestroyAll()
    {
        TerrainBlockInfoDatas.Clear();
    }


    #region Add/Remove
    /// <summary>
    /// Registering the same object twice for a block is a no-op; a different object on an already
    /// used block throws. The entry is added before Init, so it is already in the map while its
    /// fields are being set.
    /// </summary>
    public  void AddEntry(TerrainBlock terrainBlock, object referencedObject)
    {
        if(TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            if(TerrainBlockInfoDatas[terrainBlock].ReferencedObject != referencedObject)
            {
                throw new System.Exception("2 BuildComponents use same terrainblock!");
            }
            return;
        }
        TerrainBlockInfoData tbiDds = new TerrainBlockInfoData();

        TerrainBlockInfoDatas.Add(terrainBlock, tbiDds);
        tbiDds.Init(terrainBlock, referencedObject);
    }

    public  void RemoveEntry(TerrainBlock terrainBlock, object referencedObject)
    {
        // Both values are object-typed, so != compares references: only the exact instance that
        // added the entry may remove it, and any other caller or an unknown block throws.
        if (!TerrainBlockInfoDatas.ContainsKey(terrainBlock) || TerrainBlockInfoDatas[terrainBlock].ReferencedObject != referencedObject)
        {
            throw new System.Exception("Cannot remove from BuildComponentTerrainBlockData");
        }

        TerrainBlockInfoData tbdds = TerrainBlockInfoDatas[terrainBlock];

        // Destroy runs on the entry before the key leaves the map.
        tbdds.Destroy();
        TerrainBlockInfoDatas.Remove(terrainBlock);
    }
    #endregion


    #region SetIs
    /// <summary>
    /// The four SetIs methods share one precondition: the block must already have been registered
    /// with AddEntry, or the indexer throws KeyNotFoundException.
    /// </summary>
    public  void SetIsConnectorTerrainBlock(TerrainBlock terrainBlock, BuildComponentBase.CONNECTOR_TYPE connectorType)
    {
        TerrainBlockInfoDatas[terrainBlock].ConnectorType = connectorType;        
    }

    public  void SetIsFoundationTerrainBlock(TerrainBlock terrainBlock, bool value)
    {
        TerrainBlockInfoDatas[terrainBlock].IsFoundation = value;
    }

    public  void SetIsBlockedTerrainBlock(TerrainBlock terrainBlock, bool value)
    {
        TerrainBlockInfoDatas[terrainBlock].IsBlocked = value;
    }

    public  void SetIsBlockedByPreTerrainBlock(TerrainBlock terrainBlock, bool value)
    {
        TerrainBlockInfoDatas[terrainBlock].IsBlockedByPre = value;
    }
    #endregion



    #region IS
    public  BuildComponentBase.CONNECTOR_TYPE IsConnectorTerrainBlock(TerrainBlock terrainBlock, System.Type type = null)
    {
        if (terrainBlock == null)
        {
            return BuildComponentBase.CONNECTOR_TYPE.NULL;
        }

        if (!TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            return BuildComponentBase.CONNECTOR_TYPE.NULL;
        }

        // The filter compares exact runtime types. For example, passing typeof(BuildComponentBase)
        // when the stored object is a subclass of it returns NULL, not the connector type.
        if (type != null && TerrainBlockInfoDatas[terrainBlock].ReferencedObject.GetType() != type)
        {
            return BuildComponentBase.CONNECTOR_TYPE.NULL;
        }

        return TerrainBlockInfoDatas[terrainBlock].ConnectorType;
    }

    public  bool IsFoundationTerrainBlock(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
        {
            return false;
        }

        if (!TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            return false;
        }

        return TerrainBlockInfoDatas[terrainBlock].IsFoundation;
    }

    public  bool IsBlockedTerrainBlockAndPre(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
        {
            return false;
        }

        if (!TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            return false;
        }

        // True when either flag is set: a real block or a pre-placement block both count.
        return TerrainBlockInfoDatas[terrainBlock].IsBlocked || TerrainBlockInfoDatas[terrainBlock].IsBlockedByPre;
    }

    public  bool IsBlockedByTerrainBlock(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
        {
            return false;
        }

        if (!TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            return false;
        }

        return TerrainBlockInfoDatas[terrainBlock].IsBlocked;
    }

    public  bool IsBlockedByPreTerrainBlock(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
        {
            return false;
        }

        if (!TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            return false;
        }

        return TerrainBlockInfoDatas[terrainBlock].IsBlockedByPre;
    }




    public  bool IsRoofBaseTerrainBlock(TerrainBlock terrainBlock, int ownerID)
    {
        if (terrainBlock == null)
        {
            return false;
        }

        if (!TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            return false;
        }

        // Accepts BuildComponentBase and any subclass; any other stored object, such as a plain
        // object, makes the method return false.
        BuildComponentBase bcBase = GetEntryAsType<BuildComponentBase>(terrainBlock);

        if(bcBase == null)
        {
            return false;
        }

        // Both checks require the stored component's OwnerID to equal ownerID, so another owner's
        // wall or door frame returns false.
        bool wallToRoof = TerrainBlockInfoDatas[terrainBlock].ConnectorType == BuildComponentBase.CONNECTOR_TYPE.WALL_TO_ROOF && bcBase.NTIdentity.OwnerID == ownerID;
        bool doorFrame = TerrainBlockInfoDatas[terrainBlock].ConnectorType == BuildComponentBase.CONNECTOR_TYPE.DOOR_FRAME && bcBase.NTIdentity.OwnerID == ownerID;

        return wallToRoof || doorFrame;
    }

    public  bool IsRoofBaseOtherOwnerTerrainBlock(TerrainBlock terrainBlock, int ownerID)
    {
        if (terrainBlock == null)
        {
            return false;
        }

        if (!TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            return false;
        }

        BuildComponentBase bcBase = GetEntryAsType<BuildComponentBase>(terrainBlock);

        if (bcBase == null)
        {
            return false;
        }

        // Unlike IsRoofBaseTerrainBlock, a WALL_TO_ROOF entry counts here when its OwnerID differs
        // from ownerID.
        if (TerrainBlockInfoDatas[terrainBlock].ConnectorType == BuildComponentBase.CONNECTOR_TYPE.WALL_TO_ROOF && bcBase.NTIdentity.OwnerID != ownerID)
        {
            return true;
        }

        if (TerrainBlockInfoDatas[terrainBlock].ConnectorType == BuildComponentBase.CONNECTOR_TYPE.DOOR_FRAME && bcBase.NTIdentity.OwnerID == ownerID)
        {
            return true;
        }

        return false;
    }

    
    public  BuildComponent ContainsTerrainBlockBuildComponent(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
        {
            return null;
        }

        // Returns the stored object only when it is a BuildComponent or a subclass; a registered
        // block holding any other object yields null.
        if (TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            object referencedObject = TerrainBlockInfoDatas[terrainBlock].ReferencedObject;

            if (referencedObject is BuildComponent)
            {
                return (BuildComponent)referencedObject;
            }
            return null;
        }

        return null;
    }

    public  bool ContainsTerrainBlockAnything(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
        {
            return false;
        }

        // True for any registered block, whatever type the stored object has.
        if (TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            return true;
        }

        return false;
    }
    #endregion



    // type 
    public  T GetEntryOfType<T>(TerrainBlock terrainBlock) where T : class
    {
        if (terrainBlock == null)
        {
            return null;
        }

        if (!TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            return null;
        }

        object referencedObject = TerrainBlockInfoDatas[terrainBlock].ReferencedObject;

        // GetType() == typeof(T) rejects subclasses: asking for a base class returns null for a
        // derived instance. GetEntryAsType below uses "is" and accepts them.
        if (referencedObject.GetType() == typeof(T))
        {
            return (T)referencedObject;
        }
        else
        {
            return null;
        }
    }

    // type or inheritance
    public  T GetEntryAsType<T>(TerrainBlock terrainBlock) where T : class
    {
        if (terrainBlock == null)
        {
            return null;
        }

        if (!TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            return null;
        }

        object referencedObject = TerrainBlockInfoDatas[terrainBlock].ReferencedObject;

        if (referencedObject is T)
        {
            return (T)referencedObject;
        }
        else
        {
            return null;
        }
    }



    public  BuildComponentPre IsBlockByAnyBuildComponentPre(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
        {
            return null;
        }

        if (!TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            return null;
        }

        // Returns the occupying BuildComponentPre itself rather than a bool; any other stored type
        // yields null.
        object referencedObject = TerrainBlockInfoDatas[terrainBlock].ReferencedObject;

        if (referencedObject as BuildComponentPre)
        {
            return (BuildComponentPre)referencedObject;
        }

        return null;
    }

    public  TerrainBlockInfoData GetTerrainBlockDataInfoAtTerrainBlock(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
        {
            return null;
        }

        if (!TerrainBlockInfoDatas.ContainsKey(terrainBlock))
        {
            return null;
        }

        // Returns the live entry, so a caller can change its flags directly without going through
        // the SetIs methods.
        return TerrainBlockInfoDatas[terrainBlock];
    }
}



/// <summary>
/// One record per registered block. Its flags start at default values: false, and the enum's
/// default for ConnectorType. They change only through the SetIs methods or a direct write.
/// </summary>
[System.Serializable]
public class TerrainBlockInfoData
{
    public TerrainBlock TerrainBlock;
    public object ReferencedObject;

    public BuildComponentBase.CONNECTOR_TYPE ConnectorType;

    public bool IsFoundation;

    public bool IsBlocked;
    public bool IsBlockedByPre;

    public object ReferencedReplaceObject;    




    public TerrainBlockInfoData()
    {
    }

    /// <summary>
    /// Sets only the block and the object; ConnectorType and the flags keep their defaults until
    /// set.
    /// </summary>
    public void Init(TerrainBlock terrainBlock, object referencedObject)
    {
        TerrainBlock = terrainBlock;
        ReferencedObject = referencedObject;        
    }

    public void Destroy()
    {

    }

    public BuildComponent GetReferencesBuildComponent()
    {
        // Uses the same "is" test as ContainsTerrainBlockBuildComponent, so subclasses of
        // BuildComponent are returned too.
        if (ReferencedObject is BuildComponent)
        {
            return (BuildComponent)ReferencedObject;
        }

        return null;
    }
}
