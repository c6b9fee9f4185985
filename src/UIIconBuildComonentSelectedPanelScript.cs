/*
 * Places a selection marker over a selected build component, item container, plant, rock, tree or
 * replace job. Each ReInit overload takes one kind. Given null, it hides the marker and clears
 * IsOn. Otherwise it stores a world anchor point, shows the marker and sets IsOn. Only a component
 * of type BuildComponent shows its item sprite, and every other kind hides the image object.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class UIIconBuildComonentSelectedPanelScript : MonoBehaviour
{
    // World point the icon follows on screen.
    public Vector3 LinkedPosition;

    [SerializeField]
    public CanvasGroup CanvasGroup;
    [SerializeField]
    private Image imageBuildComponent;

    [SerializeField]
    public RectTransform RectTransform;

    /// <summary>
    /// This mirrors the game object's active state, and every ReInit overload sets the two
    /// together.
    /// </summary>
    public bool IsOn;

    [SerializeField]
    private GameObject goImage;

    public void ReInit(BuildComponentBase buildComponent)
    {
        if (buildComponent != null)
        {
            if (buildComponent is BuildComponent)
            {
                goImage.SetActive(true);
                this.imageBuildComponent.sprite = buildComponent.ItemBuildComponent.PSIItem.ItemSprite;
                // The component's select-icon position setting chooses where on it the marker is
                // anchored.
                this.LinkedPosition = BuildingManager.GetPointOfBuildComponent(buildComponent, buildComponent.ItemBuildComponent.PSIBuildGeneral.PositionSelectIcon);

                this.gameObject.SetActive(true);
                this.IsOn = true;
            }
            else
            {
                // Other BuildComponentBase kinds still get a marker at their select-icon point,
                // but with no sprite.
                goImage.SetActive(false);
                this.LinkedPosition = BuildingManager.GetPointOfBuildComponent(buildComponent, buildComponent.ItemBuildComponent.PSIBuildGeneral.PositionSelectIcon);

                this.gameObject.SetActive(true);
                this.IsOn = true;
            }
        }
        else
        {
            this.gameObject.SetActive(false);
            this.IsOn = false;
        }
    }

    public void ReInit(ItemContainer itemContainer)
    {
        if (itemContainer != null)
        {
            goImage.SetActive(false);
            // Terrain markers sit above the block's top middle at a height for each kind:
            // containers 0.6, plants 0.5, rocks 1.2 and trees 1.5 units.
            this.LinkedPosition = TF.GetTerrainBlockGlobalTopMiddlePosition(itemContainer.TerrainBlock) + new Vector3(0f, 0.6f, 0f);

            this.gameObject.SetActive(true);
            this.IsOn = true;
        }
        else
        {
            this.gameObject.SetActive(false);
            this.IsOn = false;
        }
    }

    public void ReInit(TerrainPlant terrainPlant)
    {
        if (terrainPlant != null)
        {
            goImage.SetActive(false);
            this.LinkedPosition = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainPlant.TerrainBlock) + new Vector3(0f, 0.5f, 0f);

            this.gameObject.SetActive(true);
            this.IsOn = true;
        }
        else
        {
            this.gameObject.SetActive(false);
            this.IsOn = false;
        }
    }

    public void ReInit(TerrainRock terrainRock)
    {
        if (terrainRock != null)
        {
            goImage.SetActive(false);
            this.LinkedPosition = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainRock.TerrainBlock) + new Vector3(0f, 1.2f, 0f);

            this.gameObject.SetActive(true);
            this.IsOn = true;
        }
        else
        {
            this.gameObject.SetActive(false);
            this.IsOn = false;
        }
    }

    public void ReInit(TerrainTree terrainTree)
    {
        if (terrainTree != null)
        {
            goImage.SetActive(false);
            this.LinkedPosition = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainTree.TerrainBlock) + new Vector3(0f, 1.5f, 0f);

            this.gameObject.SetActive(true);
            this.IsOn = true;
        }
        else
        {
            this.gameObject.SetActive(false);
            this.IsOn = false;
        }
    }

    public void ReInit(TerrainJobReplaceBuildComponent terrainJob)
    {
        if (terrainJob != null)
        {
            goImage.SetActive(false);
            // Anchors to the job's build component, which is read without a null check, so the job
            // must have one.
            this.LinkedPosition = BuildingManager.GetPointOfBuildComponent(terrainJob.BuildComponent, terrainJob.BuildComponent.ItemBuildComponent.PSIBuildGeneral.PositionSelectIcon);

            this.gameObject.SetActive(true);
            this.IsOn = true;
        }
        else
        {
            this.gameObject.SetActive(false);
            this.IsOn = false;
        }
    }
}
