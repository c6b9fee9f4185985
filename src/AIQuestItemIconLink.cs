/*
 * Ties a quest item to a UI icon panel and to the world object that currently holds the item, so
 * the icon can be placed over that object. Init and Load each create a panel and point it back at
 * this link, and Destroy removes the panel. After a load, the holder is found again by scanning
 * item containers and then nest reward units for an item tagged with this link's ID. The position
 * methods then pick world and screen offsets according to the holder's type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIQuestItemIconLink
{
    /// <summary>
    /// A new server identity ID is taken whenever an instance is constructed; Load replaces it with
    /// the saved ID so that saved item tags still match.
    /// </summary>
    public int ID = NTIdentityManager.CreateNTIdentityIDServer();

    public int ItemID;
    public int ItemCount;

    public UIIconQuestItemPanelScript UIIconQuestItemPanelScript;
    public AIQuestController AIQuestController;

    public object ReferencedObject;

    public AIQuestItemIconLink(){

    }

    public void Init(AIQuestController aiQuestController, int itemID, int itemCount){
        UIIconQuestItemPanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconQuestItemPanel();
        UIIconQuestItemPanelScript.AIQuestItemIconLink = this;

        this.AIQuestController = aiQuestController;
        this.ItemID = itemID;
        this.ItemCount = itemCount;
    }

    public void Destroy(){
        MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconQuestItemPanel(UIIconQuestItemPanelScript);
    }

    /// <summary>
    /// The quest controller must already be loaded, because it is looked up by ID here and this
    /// link adds itself to the controller's icon list. ID must be assigned before
    /// TryRelinkReferencedObject, since the match test compares item tags against it.
    /// </summary>
    public void Load(SaveAIQuestItemIconLink save){
        UIIconQuestItemPanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconQuestItemPanel();
        UIIconQuestItemPanelScript.AIQuestItemIconLink = this;

        this.ID = save.ID;

        this.AIQuestController = AIQuestManager.GetAIQuestControllerByID(save.AIQuestControllerID);
        this.AIQuestController.AIQuestIconLinks.Add(this);

        // The icon is colored as main when the local main owner is one of the quest's takers.
        this.SetQuestIconColor(this.AIQuestController.QuestTakers.Contains(NTSettings.MAIN_OWNER_ID));

        this.ItemID = save.ItemID;
        this.ItemCount = save.ItemCount;

        TryRelinkReferencedObject();
    }

    /// <summary>
    /// Returns at the first match, and item containers are checked before nest reward units. If
    /// nothing matches, ReferencedObject is left as it was, and on a fresh load that means null and
    /// IsVisible returns false.
    /// </summary>
    private void TryRelinkReferencedObject(){
        foreach(KeyValuePair<TerrainBlock, ItemContainer> itemContainer in MainManager.ItemContainerManager.itemContainers){
            ItemContainer container = itemContainer.Value;
            if(container.ItemSlot != null && IsItemUnitRelated(container.ItemSlot.ItemUnit)){
                ReferencedObject = container;
                return;
            }
        }
        foreach(BuildComponentNest buildComponentNest in MainManager.BuildingManager.BuildComponentsNest){
            BuildComponent buildComponent = buildComponentNest;
            if(buildComponent.BCM.BCMRewardController != null){
                foreach (ItemUnitResource itemUnit in buildComponent.BCM.BCMRewardController.ItemUnits){
                    if(IsItemUnitRelated(itemUnit)){
                        ReferencedObject = buildComponent;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// An item counts as related only when both its related-controller type is AIQUEST_ITEM and its
    /// related ID equals this link's ID.
    /// </summary>
    private bool IsItemUnitRelated(ItemUnitResource itemUnit) {
        return( itemUnit.Status.RelatedControllerType == (byte)ItemFunctions.ITEM_RELATEDCONTROLLER_TYPE.AIQUEST_ITEM && itemUnit.Status.RelatedControllerTypeID == ID);
    }

    public void SetQuestIconColor(bool isMain){
        if(UIIconQuestItemPanelScript != null){
            UIIconQuestItemPanelScript.ReInitColor(isMain);
        }
    }

    public SaveAIQuestItemIconLink Save(){
        SaveAIQuestItemIconLink save = new SaveAIQuestItemIconLink(){
            ID = this.ID,
            AIQuestControllerID = this.AIQuestController.ID,
            ItemID = this.ItemID,
            ItemCount = this.ItemCount            
        };

        return save;
    }

    /// <summary>
    /// Returns a world position for the holder's type. For an animal, the health panel offset is
    /// added to the icon middle, and its y is forced to 0.25 while the animal is lying down. Any
    /// other holder, or null, gives Vector3.zero.
    /// </summary>
    public Vector3 GetUIRectTransformPosition(){
        if(ReferencedObject is BuildComponent){
            BuildComponent buildComponent = (ReferencedObject as BuildComponent);
            return BuildingManager.GetPointOfBuildComponent(buildComponent, buildComponent.ItemBuildComponent.PSIBuildGeneral.PositionInfoIcon);
        } else if(ReferencedObject is ItemContainer){
            return ((ItemContainer)ReferencedObject).transform.position + new Vector3(0, 0.15f, 0);
        } else if(ReferencedObject is Animal){
            Animal animal = (Animal)ReferencedObject;
            Vector3 extraOffset = animal.ItemCreature.PSICreatureStatusInfo.PositionHealthPanel;
            if(animal.AnimalStatusController.IsLaying()){
                extraOffset.y = 0.25f;
            }
            return animal.AnimalStatusController.GetIconMiddlePosition() + extraOffset;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// The static fields are initialized from Vector3 values, and the conversion to Vector2 drops
    /// the zero z component.
    /// </summary>
    private static Vector2 OFFSET_BUILDCOMPONENT = new Vector3(0, 30, 0);
    private static Vector2 OFFSET_ITEMCONTAINER = new Vector3(0, 12, 0);
    private static Vector2 OFFSET_CREATURE = new Vector3(0, 25, 0);
    /// <summary>
    /// Unlike GetUIRectTransformPosition, this tests for Creature rather than Animal, so any
    /// Creature holder gets the creature offset.
    /// </summary>
    public Vector2 GetUIImagePosition(){
        if(ReferencedObject is BuildComponent){
            return OFFSET_BUILDCOMPONENT;
        } else if(ReferencedObject is ItemContainer){
            return OFFSET_ITEMCONTAINER;
        }else if(ReferencedObject is Creature) {
            return OFFSET_CREATURE;
        }
        return Vector3.zero;
    }

    public bool IsVisible() {
        return (!(ReferencedObject == null));
    }
}
