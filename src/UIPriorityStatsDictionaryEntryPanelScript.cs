/*
 * Draws one row of a priority list, bound to either a BuildComponent or a TerrainZone held as a
 * plain object in ReferencedObject. ReInit stores the reference and redraws the icon, title,
 * priority and forbid state. The button handlers type-test the reference again, change priority or
 * forbid state on the object itself, and redraw only the control they affect. Init must run before
 * any click so that the priority button calls back into the up and down handlers. For a reference
 * of any other type, no branch runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using System;
using UnityEngine.EventSystems;
using TMPro;

public class UIPriorityStatsDictionaryEntryPanelScript : MonoBehaviour
{
    /// <summary>
    /// Public so the list panel can add up row heights from sizeDelta.y.
    /// </summary>
    [SerializeField] public RectTransform rectTransformThis; 
    [SerializeField] private Image imageItem; 
    [SerializeField] private Sprite spriteEmpty; 
    [SerializeField] private Sprite spriteTrade;
    [SerializeField] public TextMeshProUGUI textTitle;
    [SerializeField] private UIPriorityButtonPanelScript uiPriorityButton;
    [SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonForbid;

    [SerializeField] private RectTransform rectBlockForbid;

    /// <summary>
    /// Typed as object, so every method checks it with `is` before casting.
    /// </summary>
    public object ReferencedObject;
   


    /// <summary>
    /// Wires the priority button's up and down callbacks to this row. The list panel calls it once,
    /// when it creates the row.
    /// </summary>
    public void Init()
    {
        this.uiPriorityButton.Init(ButtonActionPriorityUp, ButtonActionPriorityDown);
    }

    public void ReInit(object referencedObject)
    {
        this.ReferencedObject = referencedObject;
        this.ReInitStuff();
    }

    /// <summary>
    /// A BuildComponent row shows the item sprite and title and the forbid toggle. A zone row shows
    /// the zone name, and the forbid toggle only for plant zones.
    /// </summary>
    private void ReInitStuff()
    {
        if(this.ReferencedObject is BuildComponent)
        {
            BuildComponent buildComponent = (BuildComponent)this.ReferencedObject;
            this.imageItem.sprite = buildComponent.ItemBuildComponent.PSIItem.ItemSprite;
            this.imageItem.color = Color.white;
            this.textTitle.text = buildComponent.ItemBuildComponent.PSIItem.Title;
            this.uiPriorityButton.ReInit(buildComponent.BCM.BCMPriorityController.Priority, 9);
            this.uiSelectButtonForbid.gameObject.SetActive(true);
            this.rectBlockForbid.gameObject.SetActive(false);
            this.uiSelectButtonForbid.SetImageSelectedRed(buildComponent.BCM.BCMForbidController.IsForbid);
        }
        else if(this.ReferencedObject is TerrainZone)
        {
            TerrainZone terrainZone = (TerrainZone)this.ReferencedObject;
            // Item zones cannot be forbidden, so the toggle is hidden and the block rect is shown
            // in its place. A NULL type gets the grey empty sprite, and TRADE gets the trade
            // sprite.
            if(terrainZone is TerrainZoneItems)
            {
                TerrainZoneItems terrainZoneItems = (TerrainZoneItems)terrainZone;
                if(terrainZoneItems.Type == TerrainZone.TYPE.NULL)
                {
                    this.imageItem.sprite = this.spriteEmpty;
                    this.imageItem.color = new Color(0.31f, 0.31f, 0.31f, 1f);
                }
                else if(terrainZoneItems.Type == TerrainZone.TYPE.TRADE)
                {
                    this.imageItem.sprite = this.spriteTrade;
                    this.imageItem.color = Color.white;
                }
                this.uiSelectButtonForbid.gameObject.SetActive(false);
                this.rectBlockForbid.gameObject.SetActive(true);
            }
            else if(terrainZone is TerrainZonePlants)
            {
                TerrainZonePlants terrainZonePlants = (TerrainZonePlants)terrainZone;
                // A plant zone with no allowed plant shows the same grey empty sprite as an empty
                // item zone.
                this.imageItem.sprite = terrainZonePlants.ItemTerrainPlantAllowed == null ? this.spriteEmpty : terrainZonePlants.ItemTerrainPlantAllowed.PSIItem.ItemSprite;
                this.imageItem.color = terrainZonePlants.ItemTerrainPlantAllowed == null ? new Color(0.31f, 0.31f, 0.31f, 1f) : Color.white;
                this.uiSelectButtonForbid.gameObject.SetActive(true);
                this.rectBlockForbid.gameObject.SetActive(false);
                this.uiSelectButtonForbid.SetImageSelectedRed(terrainZonePlants.BCMForbidController.IsForbid);
            }
            // Title and priority are shared by both zone kinds, so they are set after the subtype
            // branches.
            this.textTitle.text = terrainZone.Name;
            this.uiPriorityButton.ReInit(terrainZone.BCMPriorityController.Priority, 9);
        }
    }


    
    /// <summary>
    /// Changes priority on the object's own controller, then reads Priority back from it, so the
    /// button shows whatever value the controller holds after the change.
    /// </summary>
    public void ButtonActionPriorityUp()
    {
        if(this.ReferencedObject is BuildComponent)
        {
            BuildComponent buildComponent = (BuildComponent)this.ReferencedObject;
            buildComponent.BCM.BCMPriorityController.ChangePriority(1);
            this.uiPriorityButton.ReInit(buildComponent.BCM.BCMPriorityController.Priority, 9);
        }
        else if(this.ReferencedObject is TerrainZone)
        {
            TerrainZone terrainZone = (TerrainZone)this.ReferencedObject;
            terrainZone.BCMPriorityController.ChangePriority(1);
            this.uiPriorityButton.ReInit(terrainZone.BCMPriorityController.Priority, 9);
        }
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionPriorityDown()
    {
        if(this.ReferencedObject is BuildComponent)
        {
            BuildComponent buildComponent = (BuildComponent)this.ReferencedObject;
            buildComponent.BCM.BCMPriorityController.ChangePriority(-1);
            this.uiPriorityButton.ReInit(buildComponent.BCM.BCMPriorityController.Priority, 9);
        }
        else if(this.ReferencedObject is TerrainZone)
        {
            TerrainZone terrainZone = (TerrainZone)this.ReferencedObject;
            terrainZone.BCMPriorityController.ChangePriority(-1);
            this.uiPriorityButton.ReInit(terrainZone.BCMPriorityController.Priority, 9);
        }
        // A deeper click tells a lowering apart from a raise.
        AudioKeys.Play("aui_ui_click00_deep");
    }

    /// <summary>
    /// Sends the forbid toggle through the object's client update call. The sound and the red tint
    /// then follow IsForbid as it reads after that call. A reference of another type plays no
    /// sound.
    /// </summary>
    public void ButtonActionForbid()
    {
        
        if(this.ReferencedObject is BuildComponent)
        {
            BuildComponent buildComponent = (BuildComponent)this.ReferencedObject;
            buildComponent.BCM.SendNTUpdateStateBuildForbidModuleClient();
            if(buildComponent.BCM.BCMForbidController.IsForbid)
            {
                AudioKeys.Play("aui_ui_click00");
            }
            else
            {
                AudioKeys.Play("aui_ui_click00_deep");
            }
            this.uiSelectButtonForbid.SetImageSelectedRed(buildComponent.BCM.BCMForbidController.IsForbid);
        }
        else if(this.ReferencedObject is TerrainZone)
        {
            TerrainZone terrainZone = (TerrainZone)this.ReferencedObject;
            terrainZone.SendNTUpdateStateBuildForbidModuleClient();
            if(terrainZone.BCMForbidController.IsForbid)
            {
                AudioKeys.Play("aui_ui_click00");
            }
            else
            {
                AudioKeys.Play("aui_ui_click00_deep");
            }
            this.uiSelectButtonForbid.SetImageSelectedRed(terrainZone.BCMForbidController.IsForbid);
        }
    }


    /// <summary>
    /// Hands the bound object to LogInfo.TryGoToTargetPositionFromObject. The click plays whatever
    /// the object's type.
    /// </summary>
    public void ButtonActionTarget()
    {
        if(this.ReferencedObject is BuildComponent)
        {
            BuildComponent buildComponent = (BuildComponent)this.ReferencedObject;
            LogInfo.TryGoToTargetPositionFromObject(buildComponent);
        }
        else if(this.ReferencedObject is TerrainZone)
        {
            TerrainZone terrainZone = (TerrainZone)this.ReferencedObject;
            LogInfo.TryGoToTargetPositionFromObject(terrainZone);
        }
        AudioKeys.Play("aui_ui_click00");
    }
}
