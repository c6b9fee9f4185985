/*
 * Shows one clothing item or hair set as a selectable slot and hands a click back to the cloth
 * change panel with whichever of the two it holds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIClothChangeItemSlotPanelScript : UIMainSelectButtonPanelScript
{
    [SerializeField]
    private Image imageItem;

    private UIClothChangeSelectPanelScript uiClothChangeSelectPanelScript;

    private ItemClothes itemClothes;
    private NpcHairSet npcHairSet;
    
    public void ReInit(UIClothChangeSelectPanelScript uiClothChangeSelectPanelScript, ItemClothes itemClothes)
    {
        this.uiClothChangeSelectPanelScript = uiClothChangeSelectPanelScript;
        this.itemClothes = itemClothes;
        // Each overload clears the other kind, so ButtonActionItemSlot can tell them apart by
        // which field is non-null.
        this.npcHairSet = null;
        // A null item leaves an empty slot with no image.
        if(itemClothes == null)
        {
            imageItem.enabled = false;
        }
        else
        {
            imageItem.enabled = true;
            imageItem.sprite = itemClothes.PSIItem.ItemSprite;
        }
    }

    public void ReInit(UIClothChangeSelectPanelScript uiClothChangeSelectPanelScript, NpcHairSet npcHairSet)
    {
        this.uiClothChangeSelectPanelScript = uiClothChangeSelectPanelScript;
        this.itemClothes = null;
        this.npcHairSet = npcHairSet;
        if (npcHairSet == null)
        {
            imageItem.enabled = false;
        }
        else
        {
            imageItem.enabled = true;
            imageItem.sprite = npcHairSet.ItemSprite;
        }
    }

    public void ButtonActionItemSlot()
    {
        if (uiClothChangeSelectPanelScript != null)
        {
            if(npcHairSet != null)
            {
                uiClothChangeSelectPanelScript.ButtonActionItemSlot(this, npcHairSet);
            }
            else
            {
                uiClothChangeSelectPanelScript.ButtonActionItemSlot(this, itemClothes);
            }
        }
    }
}
