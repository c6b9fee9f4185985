/*
 * Holds a list of selected creatures for group commands, gated by IsActive. Adding a creature,
 * resetting from a squad or TryOpen sets IsActive; SetActiveFalse hides the squad path markers,
 * clears job choices and empties the list. Each update pairs creature i with path marker i from a
 * fixed pool and shows that creature's current job path. A right-click resolves its target like
 * the single-NPC command and passes the whole list to the job manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSquadController : MonoBehaviour
{
    public Player Player { get; private set; }


    public bool IsActive;
    /// <summary>
    /// TryAddCreature keeps nulls and duplicates out; TryResetFromSquad copies whatever list it is
    /// given.
    /// </summary>
    public List<Creature> CurrentCreatures = new List<Creature>();

    /// <summary>
    /// The list size seen on the previous update, used to notice changes.
    /// </summary>
    private int lastCreatureCount;

    public void Init(Player player)
    {
        this.Player = player;
    }

    public void TryAddCreature(Creature creature)
    {
        if(creature == null)
        {
            return;
        }

        // Duplicates are ignored, so each creature appears once when added through here.
        if(CurrentCreatures.Contains(creature))
        {
            return;
        }

        CurrentCreatures.Add(creature);

        IsActive = true;
    }

    public void TryRemoveCreature(Creature creature)
    {
        if (creature == null)
        {
            return;
        }

        if (CurrentCreatures.Contains(creature) == false)
        {
            return;
        }

        // Removing does not change IsActive, so the squad may be active with an empty list.
        CurrentCreatures.Remove(creature);
    }

    public bool ContainsCreature(Creature creature)
    {
        if (creature == null)
        {
            return false;
        }

        return CurrentCreatures.Contains(creature);
    }

    public void TryResetFromSquad(List<Creature> creatures)
    {
        // Copies the list, so later changes to the caller's list do not affect the squad.
        this.CurrentCreatures = new List<Creature>(creatures);

        IsActive = true;
    }

    public void TryOpen()
    {
        IsActive = true;
    }

    public void SetActiveFalse()
    {
        if (IsActive == false)
        {
            // Already inactive means already cleaned up, so repeated calls do nothing.
            return;
        }

        IsActive = false;

        foreach (PathTargetController visualisationPathController in MainManager.VisualisationManager.PathControllersNormalSquad)
        {
            visualisationPathController.gameObject.SetActive(false);
            visualisationPathController.SetNull();
        }
        MainManager.NpcJobManager.ClearInitNpcJobsSelectInfo();
        CurrentCreatures.Clear();
    }

    public bool IsAnyCreatureSelected()
    {
        return !(CurrentCreatures.Count == 0);
    }


    public void UpdatePlayerSquadController()
    {
        if (IsActive == false)
        {
            return;
        }

        // If one of three creatures is removed, marker 2 would keep a stale path; hiding every
        // marker on a size change clears it before the loop redraws markers 0 and 1.
        bool countChanged = !(lastCreatureCount == CurrentCreatures.Count);
        lastCreatureCount = CurrentCreatures.Count;

        if (countChanged)
        {
            foreach (PathTargetController visualisationPathController in MainManager.VisualisationManager.PathControllersNormalSquad)
            {
                visualisationPathController.gameObject.SetActive(false);
                visualisationPathController.SetNull();
            }
        }
        

        // Creatures beyond the size of the marker pool get no marker.
        for (int i = 0; i < CurrentCreatures.Count && i < MainManager.VisualisationManager.PathControllersNormalSquad.Count; i++)
        {
            Creature creatureReal = CurrentCreatures[i];
            PathTargetController visualisationPathController = MainManager.VisualisationManager.PathControllersNormalSquad[i];

            CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(creatureReal);
            CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creatureReal);

            if (creatureJobController.CurrentJob != null)
            {
                visualisationPathController.gameObject.SetActive(true);

                visualisationPathController.SetUpNewPath(creatureJobController.CurrentJob.TerrainPathNavigator, creatureReal.IsInteractionBlocked() == false);
                // An end rotation of -1 is replaced by -90 degrees of yaw, as for a single
                // selection.
                visualisationPathController.TransformRotationAxies.rotation = Quaternion.Euler(0, creatureJobController.CurrentJob.TerrainPathNavigator.EndRotationY == -1 ? -90 : creatureJobController.CurrentJob.TerrainPathNavigator.EndRotationY, 0);
            }
            else
            {
                visualisationPathController.gameObject.SetActive(false);
                visualisationPathController.SetNull();
            }
        }
    }

    public void OnFire2Down()
    {
        if (IsActive == false)
        {
            return;
        }

        // Unlike the single-creature command, there is no ownership or blocked check here; the
        // list is sent as it is.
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

            // The item container only supplies its block; it is never promoted to the status
            // target here.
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

            MainManager.NpcJobManager.ReInitNpcJobSelectInfoSquad(CurrentCreatures, jHitTerrainBlock, jHitStatusController, jHitBuildComponent, jHitBuildComponentPre, hitTerrainTree);

            if (jHitTerrainBlock != null)
            {
                TerrainGrassManager.SetGrassCutCoords(jHitTerrainBlock, new Vector3Int(1, 0, 1));
            }
        }
    }

    public void SetAllCreaturesCombatMode(bool isInCombateMode)
    {
        foreach (Creature creature in CurrentCreatures)
        {
            // Each creature goes to both setters; the as casts give null for the type that does
            // not match.
            CombatManager.SetNpcCombatWatchStateClient(creature as Npc, isInCombateMode);
            CombatManager.SetAnimalCombatWatchStateClient(creature as Animal, isInCombateMode);
        }
    }

    public void OnFire1Down()
    {
        if (MainInputManager.IS_LCTRL_PRESSED)
        {
            return;
        }

        // A left-click while active, without left Ctrl, resets the mode.
        if (IsActive == true)
        {
            MainManager.ModeChangeManager.SetModeNull();
        }
    }

    private void OnDestroy()
    {

    }
}
