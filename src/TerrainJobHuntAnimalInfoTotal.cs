/*
 * Builds a selection of terrain blocks for animal-hunting jobs. It finds the animal standing on
 * each block, decides whether a hunt job can be created there, or removed while X is held, and
 * sends the chosen animals to TerrainJobManager. RecalculateTerrainBlockArea fills the block list,
 * and RecalculateSingles produces the visualize dictionary, the per-block infos holding the
 * animal, and the animal list. CreateInfoMsg lists the fight-back chance per creature type. It
 * only re-initializes the panel when the set of types or the projected job count changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TerrainJobHuntAnimalInfoTotal
{
    public MeshFilter MeshFilterBlocksValid;

    public MeshFilter MeshFilterInvalid;

    /// <summary>
    /// Filled by TF.RecalculateTerrainBlocksZoneArea; loops skip its null entries.
    /// </summary>
    public List<TerrainBlock> TerrainBlockArea = new List<TerrainBlock>(128);

    public Dictionary<TerrainBlock, TerrainBlockVisualize> TerrainBlocksVisualizeDict = new Dictionary<TerrainBlock, TerrainBlockVisualize>();

    public List<TerrainJobHuntAnimalInfoSingle> TerrainJobHuntAnimalInfosSingle = new List<TerrainJobHuntAnimalInfoSingle>();

    /// <summary>
    /// Animals accepted by the latest RecalculateSingles; Execute sends this list and then clears
    /// it.
    /// </summary>
    private List<Animal> AnimalsFound = new List<Animal>();

    /// <summary>
    /// Projected job count from the last panel rebuild; part of the rebuild test in CreateInfoMsg.
    /// </summary>
    private int lastJobsCount;

    public Vector3Int Area = Vector3Int.zero;

    /// <summary>
    /// Distinct creature types with a valid tile in the current CreateInfoMsg call.
    /// </summary>
    private List<ItemCreature> infoMsgAnimalsFound = new List<ItemCreature>();

    /// <summary>
    /// A separate copy of the previous call's types, compared against the current ones to detect a
    /// change.
    /// </summary>
    private List<ItemCreature> infoMsganimalsFoundLast = new List<ItemCreature>();

    private List<string> infoMsgMsgsFound = new List<string>();

    public void Init()
    {
        MeshFilterBlocksValid = MainManager.VisualisationManager.MeshFilterHuntAnimalsValid;
        MeshFilterInvalid = MainManager.VisualisationManager.MeshFilterHuntAnimalsInvalid;
        MeshFilterBlocksValid.mesh = new Mesh();
        MeshFilterInvalid.mesh = new Mesh();
    }

    public void Execute()
    {
        // Recalculating first makes the sent animals match the current area, X state, animal
        // positions and job count.
        RecalculateSingles();
        if (AnimalsFound.Count != 0)
        {
            if (!MainInputManager.IS_X_PRESSED)
            {
                TerrainJobManager.NTSendCreateTerrainJobHuntAnimalClient(AnimalsFound);
            }
            else
            {
                TerrainJobManager.NTSendRemoveTerrainJobHuntAnimalClient(AnimalsFound);
            }
            AnimalsFound.Clear();
        }
    }

    public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
    {
        // Without a start block the list stays empty and the area keeps 1 x 0 x 1.
        Area = new Vector3Int(1, 0, 1);
        TerrainBlockArea.Clear();
        if (!(terrainBlockStart == null))
        {
            Area = TF.RecalculateTerrainBlocksZoneArea(TerrainBlockArea, terrainBlockStart, terrainBlockEnd);
        }
    }

    public void RecalculateSingles()
    {
        TerrainBlocksVisualizeDict.Clear();
        TerrainJobHuntAnimalInfosSingle.Clear();
        AnimalsFound.Clear();
        // Read once and combined with acceptedCount, so the limit also covers animals accepted
        // earlier in this pass.
        int terrainJobsHuntAnimalCount = TerrainJobManager.GetTerrainJobsHuntAnimalCount(NTSettings.MAIN_OWNER_ID);
        int acceptedCount = 0;
        foreach (TerrainBlock areaBlock in TerrainBlockArea)
        {
            if (areaBlock == null)
            {
                continue;
            }
            // The animal is looked up at the bottom block returned for the area block; no animal
            // there means the tile is invalid.
            TerrainBlock terrainBlock = TF.TerrainBlockBottomBlock(areaBlock);
            Animal animal = null;
            if (terrainBlock != null)
            {
                animal = MainManager.NpcManager.CheckIfAnimalIsOnTerrainBlock(terrainBlock);
            }
            bool isValid = animal != null;
            if (isValid)
            {
                TerrainJobHuntAnimal terrainJobHuntAnimal = TerrainJobManager.CheckIfTerrainJobsHuntAnimalAlreadyExists(animal);
                if (!MainInputManager.IS_X_PRESSED)
                {
                    // Creating fails for an existing job, a dead animal, a reached limit, or when
                    // IsTerrainJobAnimalHuntValid rejects the animal. Only accepted animals raise
                    // acceptedCount.
                    if (terrainJobHuntAnimal != null || (animal != null && animal.AnimalStatusController.IsDead()) || terrainJobsHuntAnimalCount + acceptedCount >= Settings.MAX_JOBS_HUNTANIMALS || !TerrainJobManager.IsTerrainJobAnimalHuntValid(animal))
                    {
                        isValid = false;
                    }
                    else
                    {
                        AnimalsFound.Add(animal);
                        acceptedCount++;
                    }
                }
                else if (terrainJobHuntAnimal == null || !terrainJobHuntAnimal.NTIdentity.IsMainOwner())
                {
                    isValid = false;
                }
                else
                {
                    AnimalsFound.Add(animal);
                }
            }
            // Dictionary.Add throws on a duplicate key, so no block may appear twice in the area
            // list.
            TerrainBlocksVisualizeDict.Add(areaBlock, new TerrainBlockVisualize
            {
                TerrainBlock = areaBlock,
                IsValid = isValid,
                Color = Color.white
            });
            // Stores the animal rather than the block. Animal is null for empty tiles, which
            // CreateInfoMsg skips.
            TerrainJobHuntAnimalInfosSingle.Add(new TerrainJobHuntAnimalInfoSingle
            {
                Animal = animal,
                IsValid = isValid
            });
        }
        // A second pass, so that RecalculateVisibility sees the complete dictionary; the changed
        // copy is written back.
        foreach (TerrainBlock areaBlock in TerrainBlockArea)
        {
            if (areaBlock != null)
            {
                TerrainBlockVisualize tbv = TerrainBlocksVisualizeDict[areaBlock];
                MainManager.TerrainManager.TerrainBlockVisManager.RecalculateVisibility(ref tbv, TerrainBlocksVisualizeDict);
                TerrainBlocksVisualizeDict[areaBlock] = tbv;
            }
        }
    }

    public void CreateInfoMsg(bool isAlwaysCreating = false)
    {
        // With 4 existing jobs and 3 valid tiles, the projected count is 7 when creating and 1
        // while X is held.
        int jobsCountChange = ((!MainInputManager.IS_X_PRESSED) ? 1 : (-1)) * GetNewJobsCount();
        int terrainJobsHuntAnimalCount = TerrainJobManager.GetTerrainJobsHuntAnimalCount(NTSettings.MAIN_OWNER_ID);
        int projectedJobsCount = terrainJobsHuntAnimalCount + jobsCountChange;
        infoMsgAnimalsFound.Clear();
        infoMsgMsgsFound.Clear();
        infoMsgMsgsFound.Add(TKeySpriteDecoder.X_TO_DELETE);
        // Same warning scale as the other selections: (projected - threshold) / (limit -
        // threshold) goes from 0 at the threshold to 1 at the limit.
        float warnThreshold = (float)Settings.MAX_JOBS_HUNTANIMALS * Settings.MAX_JOBS_SHOW_MODIFIER;
        if ((float)projectedJobsCount > warnThreshold)
        {
            Color color = MainManager.Constants.GETTEXTGRADINVALID(((float)projectedJobsCount - warnThreshold) / ((float)Settings.MAX_JOBS_HUNTANIMALS - warnThreshold));
            infoMsgMsgsFound.Add("<color=#" + ColorUtility.ToHtmlStringRGBA(color) + ">" + LanguageManager.GetEntryAndReplaceValues("ui_main_action_terrainjobs_warn_max_count", projectedJobsCount + "/" + Settings.MAX_JOBS_HUNTANIMALS) + "</color>");
        }
        foreach (TerrainJobHuntAnimalInfoSingle terrainJobHuntAnimalInfosSingle in TerrainJobHuntAnimalInfosSingle)
        {
            // Each creature type gets one line, from its first valid tile. The chance is
            // Clamp01(group chance × difficulty modifier) × 100. For example, 0.5 × 1.5 gives
            // "75%", while 0.8 × 1.5 clamps to "100%".
            if (!(terrainJobHuntAnimalInfosSingle.Animal == null) && !infoMsgAnimalsFound.Contains(terrainJobHuntAnimalInfosSingle.Animal.ItemCreature) && terrainJobHuntAnimalInfosSingle.IsValid)
            {
                infoMsgAnimalsFound.Add(terrainJobHuntAnimalInfosSingle.Animal.ItemCreature);
                ItemCreature itemCreature = terrainJobHuntAnimalInfosSingle.Animal.ItemCreature;
                infoMsgMsgsFound.Add(LanguageManager.GetEntryAndReplaceValues("ui_main_action_terrainjobs_hunt_warn_attack_probability", itemCreature.PSIItem.Title, (Mathf.Clamp01(itemCreature.PSICreatureCombatInfo.PSICreatureAIHitInfo.ChanceHCDefaultAttackBackGroup * AIDifficultyManager.DIFF_MODIFIER_ANIMAL_FIGHTBACK_PROBABILITY) * 100f).ToString("0.#") + "%"));
            }
        }
        // The current list has no repeats and the last list is a copy of an earlier one, so equal
        // counts plus containment mean the same set of types. If nothing changed, the panel is
        // left untouched.
        if (infoMsgAnimalsFound.Count != infoMsganimalsFoundLast.Count || !infoMsgAnimalsFound.All(infoMsganimalsFoundLast.Contains) || lastJobsCount != projectedJobsCount || isAlwaysCreating)
        {
            lastJobsCount = projectedJobsCount;
            // The types are copied into the other list instead of sharing it, because the current
            // list is cleared on the next call.
            infoMsganimalsFoundLast.Clear();
            foreach (ItemCreature itemCreature in infoMsgAnimalsFound)
            {
                infoMsganimalsFoundLast.Add(itemCreature);
            }
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(LanguageManager.GetEntry("ui_main_action_terrainjobs_hunt_button_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, infoMsgMsgsFound);
        }
    }

    /// <summary>
    /// Counts valid tiles from the last RecalculateSingles; this is the size of the job change in
    /// CreateInfoMsg.
    /// </summary>
    private int GetNewJobsCount()
    {
        int newJobsCount = 0;
        foreach (TerrainJobHuntAnimalInfoSingle terrainJobHuntAnimalInfosSingle in TerrainJobHuntAnimalInfosSingle)
        {
            if (terrainJobHuntAnimalInfosSingle.IsValid)
            {
                newJobsCount++;
            }
        }
        return newJobsCount;
    }

    /// <summary>
    /// While X is held the remove cursor is shown; otherwise the hunt cursor is shown.
    /// </summary>
    public void SetCursor()
    {
        if (MainInputManager.IS_X_PRESSED)
        {
            ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoSTerrainJobHuntAnimalRemove);
        }
        else
        {
            ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoSTerrainJobHuntAnimal);
        }
    }

    public void CreateMesh()
    {
        TerrainMeshCreator.CreateTerrainBlockVisualizeMesh(this);
    }

    /// <summary>
    /// Empties the area and the visualize data and rebuilds the mesh. The infos and the animal list
    /// are left as the last pass made them.
    /// </summary>
    public void Clear()
    {
        TerrainBlockArea.Clear();
        TerrainBlocksVisualizeDict.Clear();
        TerrainMeshCreator.CreateTerrainBlockVisualizeMesh(this);
    }

    public void SetVisible(bool isVisisble)
    {
        MeshFilterBlocksValid.gameObject.SetActive(isVisisble);
        MeshFilterInvalid.gameObject.SetActive(isVisisble);
    }

    /// <summary>
    /// True when any tile from the last RecalculateSingles is valid.
    /// </summary>
    public bool IsAnyValid()
    {
        foreach (TerrainJobHuntAnimalInfoSingle terrainJobHuntAnimalInfosSingle in TerrainJobHuntAnimalInfosSingle)
        {
            if (terrainJobHuntAnimalInfosSingle.IsValid)
            {
                return true;
            }
        }
        return false;
    }
}
