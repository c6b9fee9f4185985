/*
 * Handles the player's single selected creature. Selecting it refreshes the UI panels, and each
 * update shows the path of its current job. A right-click raycasts the scene, turns the hit into
 * terrain, building, tree or status targets, and hands them to the job manager as choices for an
 * NPC or a pet. A left-click closes those choices or resets the mode. Static helpers let other
 * code ask for panel refreshes through MainManager.MainPlayer; they do nothing when there is no
 * main player. The path navigator is borrowed from a pool in Init and returned in OnDestroy.
 */
using UnityEngine;

public class PlayerNpcController : MonoBehaviour
{
    public Player Player { get; private set; }
    /// <summary>
    /// Null means nothing is selected; SetUpCreature sets it and also accepts null.
    /// </summary>
    public Creature CreatureCurrentSelected;


    private TerrainPathNavigator terrainPathNavigator;


    public PlayerNpcController()
    {
        // A horizontal plane through the world origin.
        planeEndRotation = new Plane(Vector3.up, Vector3.zero);
    }

    public void Init(Player player)
    {
        this.Player = player;
        this.terrainPathNavigator = TerrainPathManager.GetTerrainPathNavigator();
    }

    public void UpdatePlayerNpcController()
    {
        // With no selection this leaves the path marker as it is; SetUpCreature(null) is what
        // hides it.
        if (CreatureCurrentSelected == null)
        {
            return;
        }

        CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(CreatureCurrentSelected);
        CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(CreatureCurrentSelected);

        if (creatureJobController.CurrentJob != null)
        {
            MainManager.VisualisationManager.PathControllerNormal.gameObject.SetActive(true);
            // The flag passed along is true only when the creature's interaction is not blocked.
            MainManager.VisualisationManager.PathControllerNormal.SetUpNewPath(creatureJobController.CurrentJob.TerrainPathNavigator, CreatureCurrentSelected.IsInteractionBlocked() == false);
            // An end rotation of -1 is replaced by -90 degrees of yaw for the marker.
            MainManager.VisualisationManager.PathControllerNormal.TransformRotationAxies.rotation = Quaternion.Euler(0, creatureJobController.CurrentJob.TerrainPathNavigator.EndRotationY == -1 ? -90 : creatureJobController.CurrentJob.TerrainPathNavigator.EndRotationY, 0);
        }
        else
        {
            MainManager.VisualisationManager.PathControllerNormal.gameObject.SetActive(false);
            MainManager.VisualisationManager.PathControllerNormal.SetNull();
        }
    }

    public void SetUpCreature(Creature creature)
    {
        // The UI panels are reinitialised with the given creature even when it is null.
        this.CreatureCurrentSelected = creature;

        MainManager.UIManager.UINpcActionPanelScript.ReInitFromCreature(this.CreatureCurrentSelected);
        MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.UIEventInfoInteractionPanelScript.TryReInitNpc(creature);

        if (CreatureCurrentSelected != null)
        {
            // A selected creature with blocked interaction drops any open job choices.
            if (CreatureCurrentSelected.IsInteractionBlocked())
            {
                MainManager.NpcJobManager.ClearInitNpcJobsSelectInfo();
            }
        }
        else
        {
            // Deselecting hides the path marker and clears its path and any job choices.
            MainManager.VisualisationManager.PathControllerNormal.gameObject.SetActive(false);
            MainManager.VisualisationManager.PathControllerNormal.SetNull();
            MainManager.NpcJobManager.ClearInitNpcJobsSelectInfo();
        }
    }

    #region ReInit

    public static bool IsExistingCreatureSelected(object creature)
    {
        if (MainManager.MainPlayer == null) { return false; }
        // Compares references, so only the exact selected object matches.
        return (creature == MainManager.MainPlayer.PlayerNpcController.CreatureCurrentSelected);
    }

    public static void TryReInitExistingCreatureS(object creature)
    {
        if (MainManager.MainPlayer == null) { return; }
        MainManager.MainPlayer.PlayerNpcController.TryReInitExistingCreature(creature);
    }

    public static void TryReInitExistngCreatureEquipment()
    {
        if (MainManager.MainPlayer == null) { return; }
        MainManager.MainPlayer.PlayerNpcController.TryReInitExistingCreatureEquipment();
    }

    private void TryReInitExistingCreatureEquipment()
    {
        if (CreatureCurrentSelected != null)
        {
            MainManager.UIManager.UINpcActionPanelScript.UICreatureCIOverviewPanelScript.ResetItems();
        }
    }

    public static void TryReInitUIPrisonerPanel(object creature)
    {
        if (MainManager.MainPlayer == null) { return; }
        // The main player is only checked as a gate; for anything that is not a Creature, the
        // panel gets null.
        MainManager.UIManager.UIPrisonerInfoPanelScript.TryReInitFromCreature(creature as Creature);
    }



    public static void TryReInitExistingItemContainerS(object itemContainer)
    {
        if (MainManager.MainPlayer == null) { return; }
        MainManager.UIManager.UIMainActionMenusPanelScript.UIItemInfoMenuPanelScript.TryReInitThis(itemContainer as ItemContainer);
    }

    private void TryReInitExistingCreature(object creature)
    {
        if (CreatureCurrentSelected == creature)
        {
            // Running SetUpCreature again with the same creature rebuilds its panels with the
            // current data.
            SetUpCreature(CreatureCurrentSelected);
        }
    }


    public static void TryReInitExitsingNamePanelS(object creature)
    {
        if (MainManager.MainPlayer == null)
        {
            return;
        }

        MainManager.MainPlayer.PlayerNpcController.TryReInitExitsingNamePanel(creature);
    }

    private void TryReInitExitsingNamePanel(object creature)
    {
        // Only NPCs that have a name panel get their signs rebuilt; any other object is ignored.
        if (creature is Npc == false)
        {
            return;
        }

        Npc npc = (Npc)creature;

        if (npc.UIIconNpcNamePanelScript == null)
        {
            return;
        }

        npc.UIIconNpcNamePanelScript.ReInitSigns();
    }


    public void TryReInitAttsExistingCreature(object creature)
    {
        if (CreatureCurrentSelected == creature)
        {
            MainManager.UIManager.UINpcActionPanelScript.ReInitAttributes();
        }
    }

    public void TryReInitDestroyedCreature(Creature creature)
    {
        if (CreatureCurrentSelected != creature)
        {
            return;
        }

        // When the selected creature is destroyed, the mode is reset instead of keeping a stale
        // selection.
        MainManager.ModeChangeManager.SetModeNull();
    }

    public void TryReInitExistingNpcsWeapons(Npc npc)
    {
        if (CreatureCurrentSelected != npc)
        {
            return;
        }

        MainManager.UIManager.UINpcActionPanelScript.ReInitWeapons();

        // The NPC's own top section panel is optional and is refreshed only when present.
        if (npc.UITopNpcSectionMainPanelScript != null)
        {
            npc.UITopNpcSectionMainPanelScript.RecheckWeapons();
        }
    }
    #endregion

    #region PocketInput

    Plane planeEndRotation;
    bool isPressingValidJobFire1;
    RaycastHit jobHit;

    public void OnFire1Down()
    {
        // A left-click with left Ctrl held is ignored here.
        if (MainInputManager.IS_LCTRL_PRESSED)
        {
            return;
        }

        if (CreatureCurrentSelected != null)
        {
            // The first click closes open job choices; a click with none open resets the mode. The
            // grass-cut marker is cleared in both cases.
            if (MainManager.NpcJobManager.IsNpcJobSelectInfoActive())
            {
                MainManager.NpcJobManager.ClearInitNpcJobsSelectInfo();
            }
            else
            {
                MainManager.ModeChangeManager.SetModeNull();
            }
            
            TerrainGrassManager.SetGrassCutCoordsNull();

            return;
        }
    }

    public void OnFire1Pressed()
    {
    }

    public void OnFire1Up()
    {
    }

    public void OnFire2Down()
    {
        // A right-click needs a selection that is not blocked and that is either owned by the
        // local player or allowed by the hostile-NPC control setting.
        if (CreatureCurrentSelected == null || CreatureCurrentSelected.IsInteractionBlocked() || (CreatureCurrentSelected.NTIdentity.IsMainOwner() == false && Settings.IS_MAIN_CONTROL_HOSTILE_NPCS == false))
        {
            return;
        }

        // The two checks are independent, so both branches run if both hold.
        if (CreatureCurrentSelected is Npc)
        {
            TryFireDownNpc();
        }

        if (CreatureCurrentSelected.LinkedCreatureStatusController.IsPet())
        {
            TryFireDownPet();
        }
    }

    private void TryFireDownNpc()
    {
        // Casts a ray from the mouse through the main camera, against the NPC-command layer mask
        // and with no length limit.
        Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
        if (Player.RayCastScene(ray, out RaycastHit hRaycastHit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_NPC_COMMAND))
        {
            TerrainBlock jHitTerrainBlock = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hRaycastHit);
            StatusController jHitStatusController = StatusController.IsHitStatusController(hRaycastHit);
            BuildComponent jHitBuildComponent = StatusController.IsHitBuildComponent(hRaycastHit);
            ItemContainer jHitItemContainer = ItemHitListener.IsHitItemContainer(hRaycastHit);
            BuildComponentPre jHitBuildComponentPre = BuildComponentPre.IsHitBuildComponentPre(hRaycastHit);
            // A tree counts only when the hit status controller's object carries a TerrainTree.
            TerrainTree hitTerrainTree = jHitStatusController != null && jHitStatusController.GetComponent<TerrainTree>() != null ? jHitStatusController.GetComponent<TerrainTree>() : null;
            TerrainTreeTransparentMesh jHitTerrainTreeTransparentMesh = TerrainTreeTransparentMesh.TryHitTerrainTreeTransparentMesh(hRaycastHit);


            // A hit on a tree's transparent mesh still resolves to that tree.
            if (hitTerrainTree == null && jHitTerrainTreeTransparentMesh != null)
            {
                hitTerrainTree = jHitTerrainTreeTransparentMesh.TerrainTree;
            }

            // For buildings, trees and unfinished builds, a hit that found no chunk block falls
            // back to the block found through the collider.
            if (jHitBuildComponent != null || hitTerrainTree != null || jHitBuildComponentPre != null)
            {
                if (jHitTerrainBlock == null)
                {
                    jHitTerrainBlock = MainManager.TerrainManager.IsHitTerrainBlockInCollider(hRaycastHit);
                }
            }


            if (jHitItemContainer != null)
            {
                // An item container replaces the terrain block with its own; if it is a combat
                // object, it also becomes the status target.
                jHitTerrainBlock = jHitItemContainer.TerrainBlock;

                if (jHitItemContainer.ItemContainerStatusController.IsCombatObject == true)
                {
                    jHitStatusController = jHitItemContainer.ItemContainerStatusController;
                }
            }

            // Holds only when the hit status controller refers to a Creature. A creature that
            // carries an item container or a build component sends the target to that object's
            // block or component.
            if (jHitStatusController != null && jHitStatusController.ReferencedObject as Creature)
            {
                MoveController moveController = Creature.TryGetMoveControllerOfCreature(jHitStatusController.ReferencedObject as Creature);

                if (moveController.MoveControllerAsItemInfo.LinkedItemContainer != null)
                {
                    jHitTerrainBlock = moveController.MoveControllerAsItemInfo.LinkedItemContainer.TerrainBlock;
                }

                if (moveController.MoveControllerAsItemInfo.LinkedBuildComponent != null)
                {
                    jHitBuildComponent = moveController.MoveControllerAsItemInfo.LinkedBuildComponent;
                }
            }

            // Only called when the selection is an Npc, so the cast matches the NPC variant of the
            // job choice.
            MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc((Npc)CreatureCurrentSelected, jHitTerrainBlock, jHitStatusController, jHitBuildComponent, jHitBuildComponentPre, hitTerrainTree);

            if (jHitTerrainBlock != null)
            {
                // Marks the chosen block for grass cutting with a size of (1, 0, 1).
                TerrainGrassManager.SetGrassCutCoords(jHitTerrainBlock, new Vector3Int(1, 0, 1));
            }
        }
    }

    /// <summary>
    /// Same hit resolution as TryFireDownNpc, except that an item container only supplies its
    /// terrain block and never becomes the status target.
    /// </summary>
    private void TryFireDownPet()
    {
        Ray ray = MainManager.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);
        if (Player.RayCastScene(ray, out RaycastHit hRaycastHit, float.MaxValue, MainManager.Constants.LAYERMASK_PLAYER_NPC_COMMAND))
        {
            TerrainBlock jHitTerrainBlock = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hRaycastHit);
            StatusController jHitStatusController = StatusController.IsHitStatusController(hRaycastHit);
            BuildComponent jHitBuildComponent = StatusController.IsHitBuildComponent(hRaycastHit);
            ItemContainer jHitItemContainer = ItemHitListener.IsHitItemContainer(hRaycastHit);
            BuildComponentPre jHitBuildComponentPre = BuildComponentPre.IsHitBuildComponentPre(hRaycastHit);
            TerrainTree hitTerrainTree = jHitStatusController != null && jHitStatusController.GetComponent<TerrainTree>() != null ? jHitStatusController.GetComponent<TerrainTree>() : null;
            TerrainTreeTransparentMesh jHitTerrainTreeTransparentMesh = TerrainTreeTransparentMesh.TryHitTerrainTreeTransparentMesh(hRaycastHit);


            if (hitTerrainTree == null && jHitTerrainTreeTransparentMesh != null)
            {
                hitTerrainTree = jHitTerrainTreeTransparentMesh.TerrainTree;
            }

            if (jHitBuildComponent != null || hitTerrainTree != null || jHitBuildComponentPre != null)
            {
                if (jHitTerrainBlock == null)
                {
                    jHitTerrainBlock = MainManager.TerrainManager.IsHitTerrainBlockInCollider(hRaycastHit);
                }

            }

            if (jHitItemContainer != null)
            {
                jHitTerrainBlock = jHitItemContainer.TerrainBlock;
            }

            if (jHitStatusController != null && jHitStatusController.ReferencedObject as Creature)
            {
                MoveController moveController = Creature.TryGetMoveControllerOfCreature(jHitStatusController.ReferencedObject as Creature);

                if (moveController.MoveControllerAsItemInfo.LinkedItemContainer != null)
                {
                    jHitTerrainBlock = moveController.MoveControllerAsItemInfo.LinkedItemContainer.TerrainBlock;
                }

                if (moveController.MoveControllerAsItemInfo.LinkedBuildComponent != null)
                {
                    jHitBuildComponent = moveController.MoveControllerAsItemInfo.LinkedBuildComponent;
                }
            }

            // Passes the pet selection as an Animal to the animal variant of the job choice.
            MainManager.NpcJobManager.ReInitNpcJobsSelectInfoAnimal((Animal)CreatureCurrentSelected, jHitTerrainBlock, jHitStatusController, jHitBuildComponent, jHitBuildComponentPre, hitTerrainTree);

            if (jHitTerrainBlock != null)
            {
                TerrainGrassManager.SetGrassCutCoords(jHitTerrainBlock, new Vector3Int(1, 0, 1));
            }
        }
    }

    #endregion

    private void OnDestroy()
    {
        // Gives back the navigator borrowed in Init.
        TerrainPathManager.GiveBackTerrainPathNavigator(this.terrainPathNavigator);
    }
}
