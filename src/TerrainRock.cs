/*
 * Represents one rock standing on a terrain block. It picks its mesh by index from the item's mesh
 * list, applies a uniform scale and a Y-only rotation, and registers itself in the terrain block
 * info database on its block's top block. Init handles fresh spawns and Load handles restored
 * saves. Both initialise the status controller, set transform data, build meshes, then register.
 * Load differs by rebuilding identity, item and block from saved IDs and by skipping the
 * walkability reset. Static helpers test raycast hits, check whether a block can host a rock and
 * find a block for an NPC mining it.
 */
using UnityEngine;

public partial class TerrainRock : MonoBehaviour
{
    [SerializeField]
    public MeshCollider MeshCollider;
    [SerializeField]
    public MeshFilter MeshFilter;
    [SerializeField]
    public MeshRenderer MeshRenderer;

    public NTIdentity NTIdentity;
    public NTProgressController NTProgressController = new NTProgressController();

    public TProgressLock ProgressLockInNpcProgress = new TProgressLock();

    public TerrainBlock TerrainBlock;

    public ItemTerrainRock ItemTerrainRock;

    public int ObjectIndex = 0;

    public float YRotation = 0;
    public Vector3 ScaleFactor;

    [SerializeField]
    public TerrainRockStatusController TerrainRockStatusController;

    public TerrainRock()
    {
        // Default scale of one on all axes holds until Init or Load sets one.
        ScaleFactor = new Vector3(1f, 1f, 1f);
    }

    public void Init(ItemTerrainRock item, TerrainBlock terrainBlock, float rotation, Vector3 scale, int objectIndex)
    {
        // The status controller is initialised with a zero time stamp, before the item and block
        // are assigned.
        TerrainRockStatusController.Init(this, 0);

        this.ItemTerrainRock = item;

        // Mining progress is re-initialised from the item's MineTime.
        NTProgressController.ReInit(ItemTerrainRock.PSITerrainRock.MineTime);

        TerrainBlock = terrainBlock;
        ScaleFactor = scale;
        YRotation = rotation;
        transform.localScale = ScaleFactor;
        transform.rotation = Quaternion.Euler(new Vector3(0f, YRotation, 0f));
        ObjectIndex = objectIndex;
        // CreateMeshes reads ItemTerrainRock, ObjectIndex and TerrainBlock, so it must follow
        // those assignments.
        CreateMeshes();

        // With add true and isLoad false, the rock is registered and walkable blocks are
        // recomputed.
        TerrainRockManager.MakeTerrainDataBaseAction(this, true, false);
    }

    public void Load(SaveTerrainRock save)
    {
        TerrainRockStatusController.Init(this, 0);

        NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);

        NTProgressController.Load(save.SaveNTProgressController);

        ItemTerrainRock = (ItemTerrainRock)ItemDataBase.GetItemByID(save.ItemID);

        TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(save.NTIdentityIDTerrainBlock);

        ScaleFactor = save.ScaleFactor;
        YRotation = save.YRotation;
        transform.localScale = ScaleFactor;
        transform.rotation = Quaternion.Euler(new Vector3(0f, YRotation, 0f));
        ObjectIndex = save.ObjectIndex;
        CreateMeshes();

        // Here isLoad is true, which skips the walkability reset that Init performs.
        TerrainRockManager.MakeTerrainDataBaseAction(this, true, true);
    }

    public SaveTerrainRock Save()
    {
        return new SaveTerrainRock()
        {
            SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(NTIdentity),
            SaveNTProgressController = NTProgressController.Save(),
            NTIdentityIDTerrainBlock = NTIdentityManager.GetTerrainBlockNTID(TerrainBlock),
            ItemID = ItemTerrainRock.PSIItem.ID,
            ScaleFactor = ScaleFactor,
            YRotation = YRotation,
            ObjectIndex = ObjectIndex
        };
    }

    private void CreateMeshes()
    {
        // ObjectIndex must fall within the item's Meshes list; the collider and the rendered mesh
        // share the same mesh.
        MeshCollider.sharedMesh = ItemTerrainRock.PSITerrainRock.Meshes[ObjectIndex];
        MeshFilter.sharedMesh = ItemTerrainRock.PSITerrainRock.Meshes[ObjectIndex];

        // environment
        EnvironmentManager.EnvironmentTerrainRockMaterialInfo environmentInfo = EnvironmentManager.TryGetEnvironmentTerrainRockMaterialInfo(TerrainBlock.TerrainChunk3Y, ItemTerrainRock);
        // A material defined for the chunk's environment overrides the item's default rock
        // material.
        if (environmentInfo != null)
        {
            MeshRenderer.sharedMaterial = environmentInfo.MaterialN;
        }
        else
        {
            MeshRenderer.sharedMaterial = ItemTerrainRock.PSITerrainRock.MatRock;
        }
    }

    public bool IsBurned()
    {
        FireBlock fireBlock = FireManager.GetFireBlockAtIndex(TerrainBlock);
        // The rock counts as burned while a fire block exists at its block.
        return (fireBlock != null);
    }

    //
    // others
    //

    public static TerrainRock IsHitTerrainRock(RaycastHit hit)
    {
        if (hit.collider.GetComponent<TerrainRock>() != null)
        {
            return (hit.collider.GetComponent<TerrainRock>());
        }
        return null;
    }

    public static bool IsTerrainRockValidOnTerrainBlock(TerrainBlock terrainBlock)
    {
        // A host block must exist and be active, walkable and a grow block. Its top block, as
        // TF.TerrainBlockTopBlock resolves it, must also have no entry in the info database.
        if (terrainBlock == null || terrainBlock.IsActive == false || terrainBlock.IsWalkable == false || terrainBlock.TerrainBlockTypeInfo.IsGrowBlock == false)
        {
            return false;
        }
        TerrainBlock topBlock = TF.TerrainBlockTopBlock(terrainBlock);
        if (MainManager.TerrainBlockInfoDataBase.ContainsTerrainBlockAnything(topBlock))
        {
            return false;
        }

        return true;
    }

    public TerrainBlock GetValidTerrainBlockForNpcJobActionMine(MoveController moveController)
    {
        float cameraRotationX = 0f;
        // The rotation result is discarded; the local only fills the ref parameter.
        return GetValidTerrainBlockForNpcJobActionMine(moveController, ref cameraRotationX);
    }

    public TerrainBlock GetValidTerrainBlockForNpcJobActionMine(MoveController moveController, ref float endRotationY)
    {
        Vector3 endrotation = Vector3.zero;
        TerrainBlock terrainBlock = GetValidTerrainBlockForNpcJobActionMine(moveController, ref endrotation);
        if (terrainBlock != null)
        {
            // The search direction is turned into a yaw angle in degrees. When no block is found,
            // endRotationY keeps its incoming value.
            endRotationY = Quaternion.LookRotation(endrotation, Vector3.up).eulerAngles.y;
            return terrainBlock;
        }
        return null;
    }

    public TerrainBlock GetValidTerrainBlockForNpcJobActionMine(MoveController moveController, ref Vector3 endrotation)
    {
        // Searches around the rock's own block for a block suited to the given MoveController,
        // writing the facing direction into endrotation.
        return (TF.SearchTerrainBlocksAroundTerrainBlockForMoveController(moveController, TerrainBlock, ref endrotation, false));
    }
}
