/*
 * Base component shared by npcs and animals. It holds the creature's identity, item data, control
 * info and AI controllers, and offers virtual hooks for update, UI, visibility and movement rules
 * that subclasses override. Static TryGet helpers take any object and return the matching
 * controller when it is an Npc or an Animal, or null otherwise. LinkBaseControllers copies those
 * controllers into common-typed fields. A server-side counter tracks initialization, and
 * IsNTInitServer is true while it equals the current client count.
 */
using UnityEngine;

public class Creature : MonoBehaviour
{
    public enum GENDER
    {
        MALE,
        FEMALE
    }

    // Range in blocks of the short walk an idle creature takes when no job is found.
    public const int MAX_ADDITIONAL_VOLUME_DIF = 4;

    public NTIdentity NTIdentity =  new NTIdentity();
    public int AIControllerIDAfterDied = -1;
    public AIControllerNpcBreakDown AIControllerMentalBreakDown;
    public AIControllerBase AIController;
    public ItemCreature ItemCreature;
    public CreatureControlInfo CreatureControlInfo = new CreatureControlInfo();
    public AICVARS AICVars =  new AICVARS();
    public int UITopPanelIndex = -1;
    /// <summary>
    /// Last computed roof visibility; ResetTranparency compares the new result against it to detect
    /// a change.
    /// </summary>
    public bool currentVisibility = true;

    /// <summary>
    /// Server-side initialization count, compared with NTSettings.CURRENT_CLIENTS() by
    /// IsNTInitServer.
    /// </summary>
    private int ntInitCountServer = 0;
    /// <summary>
    /// Set by ResetTranparency only when visibility flipped during that call, and cleared at the
    /// start of every call.
    /// </summary>
    protected bool isVisibilityChanged = false;

    /// <summary>
    /// Filled by one of the LinkBaseControllers overloads; these fields stay null until then.
    /// </summary>
    public CreatureAnimationController LinkedCreatureAnimationController;
    public CreatureAttributeController LinkedCreatureAttributeController;
    public CreatureJobController LinkedCreatureJobController;
    public CreatureStatusController LinkedCreatureStatusController;
    public MoveController LinkedMoveController;
    public CreatureCombatController LinkedCreatureCombatController;
    public CreatureLookController LinkedCreatureLookController;
    public CreatureInteractController LinkedCreatureInteractController;


    public virtual void Init(long timeStamp)
    {

    }
    public virtual void DestroyCreature()
    {
        MainManager.MainPlayer.PlayerNpcController.TryReInitDestroyedCreature(this);
    }

    public virtual void SetCreatureMainStatusUpdate(NTS_CreatureStatusState nts)
    {

    }
    public virtual void UpdateUI()
    {
       
    }

    public virtual void UpdateUITopPanelIndices()
    {

    }

    public virtual void UpdateCreatureServer()
    {
    }
    public virtual void LateUpdateCreatureServer()
    {
    }
    public virtual void UpdateCreatureClient()
    {
    }
    public virtual void LateUpdateCreatureClient()
    {

    }

    public virtual bool IsInteractionBlocked()
    {
        return AIF.IsCreatureInteractionBlocked(this);
    }

    public virtual void OnLinkAction(object linkedObject)
    {
        
    }

    public virtual void SetAllSpeeds(float speed)
    {
        //do nothing (ovveride in npc and animal)
    }

    /// <summary>
    /// Defaults for plain creatures: not static, cannot break through constructions, and jump range
    /// 1 for both searches. Subclasses override these.
    /// </summary>
    public virtual bool IsStatic()
    {
        return false;
    }
    public virtual bool IsStaticSpawnDespawn()
    {
        return false;
    }
    /// <summary>
    /// These three read fixed flags from the item creature data, so ItemCreature must be set.
    /// </summary>
    public virtual bool IsMeleeCombatStatic()
    {
        return ItemCreature.PSICreatureCombatInfo.IsMeleeCombatStatic;
    }
    public virtual bool IsNotTransportableWeight()
    {
        return ItemCreature.PSICreatureAsItemInfo.IsNotTransportableWeight;
    }
    public virtual bool IsButcherStatic()
    {
        return ItemCreature.PSICreatureAsItemInfo.IsButcherStatic;
    }
    public virtual bool IsCanBreakThroughConstructions()
    {
        return false;
    }
    public virtual int GetJumpRangeNavSearch()
    {
        return 1;
    }
    public virtual int GetJumpRangeDefaultSearch()
    {
        return 1;
    }
    public virtual void ResetTranparency()
    {
        // The creature must be an Npc or an Animal, because the move controller lookup returns
        // null for anything else.
        TerrainBlock terrainBlockCurrent = TryGetMoveControllerOfCreature(this).GetCurrentTerrainBlock();
        isVisibilityChanged = false;
        if (terrainBlockCurrent == null)
        {
            // With no current block, visibility stays as it was and no change is reported.
            return;
        }

        BUILD_TRANSPARENT_MODE build_transparent = TransparentLayerManager.GetBuildTransparentMode(terrainBlockCurrent);

        int minActivationChunkTransparent = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;
        // Visible when the transparency mode shows the roof, or when the block is active and its
        // chunk's y index is at or below the cave transparency layer. For example, with the layer
        // at L, a chunk at y = L counts as visible and one at L + 1 does not.
        bool roofVisibility = TransparentLayerManager.IsRoofVisible(build_transparent) || (terrainBlockCurrent.IsActive && !(minActivationChunkTransparent < terrainBlockCurrent.TerrainChunk3Y.TerrainChunkIndex.y));
        if (roofVisibility == currentVisibility)
        {
            return;
        }
        currentVisibility = roofVisibility;
        isVisibilityChanged = true;
    }
    public virtual void SetVisible(bool isVisible)
    {

    }
    public bool IsNTInitServer()
    {
        // Compares for equality, so the result turns false again if the client count changes
        // afterward.
        return ntInitCountServer == NTSettings.CURRENT_CLIENTS();
    }
    /// <summary>
    /// After the scene is loaded, creation adds one to the count and further calls to
    /// IncreaseNTCountServer are needed to reach the client count. Before that, the count is set to
    /// the client count at once. Example: with 3 clients and the scene loaded, the count becomes 1,
    /// and two more increases make IsNTInitServer true.
    /// </summary>
    public void SetNTInitCountOnCreate()
    {

        if (NTSettings.IS_SCENE_LOADED)
        {
            IncreaseNTCountServer();
        }
        else
        {
            SetNTServerCountInstant();
        }
    }

    private void SetNTServerCountInstant()
    {
        ntInitCountServer = NTSettings.CURRENT_CLIENTS();
    }



    /// <summary>
    /// Logs on the call that brings the count exactly to the client count.
    /// </summary>
    public void IncreaseNTCountServer()
    {
        ntInitCountServer++;
        if (IsNTInitServer())
        {
            Log.Writeln(Log.INFO, "Creature " + gameObject.name + " IsNTInitServer");

        }
    }
    public virtual bool IsPetAIController()
    {
        return AIController != null && AIController.IsPet();
    }

    /// <summary>
    /// True only for a pet whose network owner is the main owner ID.
    /// </summary>
    public virtual bool IsMainPlayerPetAIController()
    {
        return AIController != null && AIController.IsPet() && NTIdentity.OwnerID == NTSettings.MAIN_OWNER_ID;
    }

    /// <summary>
    /// Two overloads map each type's own controllers onto the common-typed fields, so code holding
    /// a Creature can reach them without type checks.
    /// </summary>
    public void LinkBaseControllers(Npc npc)
    {
        LinkedCreatureAnimationController = npc.NpcAnimationController;
        LinkedCreatureAttributeController = npc.NpcAttributeController;
        LinkedCreatureJobController = npc.NpcJobController;
        LinkedCreatureStatusController = npc.NpcStatusController;
        LinkedMoveController = npc.NpcMoveController;
        LinkedCreatureCombatController = npc.CreatureCombatController;
        LinkedCreatureLookController = npc.NpcLookController;
        LinkedCreatureInteractController = npc.NpcInteractController;
    }

    public void LinkBaseControllers(Animal animal)
    {
        LinkedCreatureAnimationController = animal.AnimalAnimationContoller;
        LinkedCreatureAttributeController = animal.AnimalAttributeController;
        LinkedCreatureJobController = animal.AnimalJobController;
        LinkedCreatureStatusController = animal.AnimalStatusController;
        LinkedMoveController = animal.AnimalMoveController;
        LinkedCreatureCombatController = animal.CreatureCombatController;
        LinkedCreatureLookController = animal.AnimalLookController;
        LinkedCreatureInteractController = animal.AnimalInteractController;
    }

    /// <summary>
    /// The Npc-only helpers return null for animals and for any other object.
    /// </summary>
    public static NpcRelationShipController TryGetNpcRelationShipController(object creature)
    {
        if (!(creature is Npc))
        {
            return null;
        }
        return ((Npc)creature).NpcRelationShipController;
    }

    /// <summary>
    /// These helpers accept any object and check Npc before Animal; anything else, including null,
    /// yields null.
    /// </summary>
    public static CreatureAnimationController TryGetCreatureAnimationController(object creature)
    {
        if (creature is Npc)
        {
            return ((Npc)creature).NpcAnimationController;
        }
        if (creature is Animal)
        {
            return ((Animal)creature).AnimalAnimationContoller;
        }
        return null;
    }

    public static CreatureAttributeController TryGetCreatureAttributeController(object creature)
    {
        if (creature is Npc)
        {
            return ((Npc)creature).NpcAttributeController;
        }
        if (creature is Animal)
        {
            return ((Animal)creature).AnimalAttributeController;
        }
        return null;
    }

    public static NpcExpectationController TryGetNpcExpectationController(object creature)
    {
        if (!(creature is Npc))
        {
            return null;
        }
        return ((Npc)creature).NpcAttributeController.NpcExpectationController;
    }

    public static NpcTraitController TryGetNpcTraitController(object creature)
    {
        if (!(creature is Npc))
        {
            return null;
        }
        return ((Npc)creature).NpcAttributeController.NpcTraitController;
    }

    public static CreatureJobController TryGetCreatureJobController(object creature)
    {
        if (creature is Npc)
        {
            return ((Npc)creature).NpcJobController;
        }
        if (creature is Animal)
        {
            return ((Animal)creature).AnimalJobController;
        }
        return null;
    }

    /// <summary>
    /// Returns a fixed placeholder string rather than null for objects that are neither creatures
    /// nor multi-lock containers.
    /// </summary>
    public static string TryGetNemeOfCreature(object creature)
    {
        if (creature is Creature)
        {
            return ((Creature)creature).CreatureControlInfo.FirstName;
        }
        if (creature is ItemContainerMultiLock)
        {
            return "MultiLock";
        }

        return "Unknown";
    }

    public static string TryGetFullNemeOfCreature(object creature)
    {
        if (creature is Creature)
        {
            return ((Creature)creature).CreatureControlInfo.GetFullName();
        }
        if (creature is ItemContainerMultiLock)
        {
            return "MultiLock";
        }

        return "Unknown";
    }
    /// <summary>
    /// Unlike the is-based helpers above, these cast with as and test the result through an
    /// implicit conversion to bool, so a null or mismatched object counts as false.
    /// </summary>
    public static CreatureStatusController TryGetStatusControllerOfCreature(object creature)
    {
        if (creature as Npc)
        {
            return ((Npc)creature).NpcStatusController;
        }
        if (creature as Animal)
        {
            return ((Animal)creature).AnimalStatusController;
        }
        return null;
    }
    public static CreatureStaticPositionController TryGetStaticPositionControllerOfCreature(object creature)
    {
        // Npcs get null here; only animals return a static position controller.
        if (creature as Npc)
        {
            return null;
        }
        if (creature as Animal)
        {
            return ((Animal)creature).CreatureStaticPositionController;
        }
        return null;
    }

    public static MoveController TryGetMoveControllerOfCreature(object creature)
    {
        if(creature as Npc)
        {
            return ((Npc)creature).NpcMoveController;
        }
        if (creature as Animal)
        {
            return ((Animal)creature).AnimalMoveController;
        }
        return null;
    }
    public static CreatureLookController TryGetLookControllerOfCreature(object creature)
    {
        if (creature as Npc)
        {
            return ((Npc)creature).NpcLookController;
        }
        if (creature as Animal)
        {
            return ((Animal)creature).AnimalLookController;
        }
        return null;
    }
    public static CreatureCombatController TryGetCombatControllerOfCreature(object creature)
    {
        if (creature as Npc)
        {
            return ((Npc)creature).CreatureCombatController;
        }
        if (creature as Animal)
        {
            return ((Animal)creature).CreatureCombatController;
        }
        return null;
    }

    /// <summary>
    /// Returns WATCH while the creature is in combat state, and NORMAL otherwise, including for
    /// creatures without a combat controller.
    /// </summary>
    public static CreatureJobGoToTerrainBlock.COMMAND_TYPE GetCommandType(Creature creature)
    {
        CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
        if (creatureCombatController == null)
        {
            return CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL;
        }
        return creatureCombatController.IsInCombatState ? CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH : CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL;
    }

    /// <summary>
    /// Per-creature flags for the AI; both start false.
    /// </summary>
    public class AICVARS
    {
        public bool IsAfterEventOver = false;
        public bool IsJumpedChecked = false;
    }
}
