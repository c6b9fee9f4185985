/*
 * Shows one item's sprite, title and description in the build menu, or blanks the panel when given
 * null.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuildSelectDiscriptionPanel : MonoBehaviour
{
    #region Attributes

    [SerializeField]
    Image imageItem;
    [SerializeField]
    Text textTitle;
    [SerializeField]
    Text textDiscription;

    public Item LinkedItem;

    #endregion
    #region MonoBehaviour CallBacks

    #endregion
    #region Methods

    public void SetUpFromItem(Item item)
    {
        LinkedItem = item;
        // A null item hides the image and empties both texts instead of reading PSIItem.
        if(LinkedItem == null)
        {
            imageItem.enabled = false;
            textTitle.text = string.Empty;
            textDiscription.text = string.Empty;
        }
        else
        {
            imageItem.enabled = true;
            imageItem.sprite = LinkedItem.PSIItem.ItemSprite;
            textTitle.text = LinkedItem.PSIItem.Title;
            textDiscription.text = LinkedItem.PSIItem.Description;
        }
    }
    #endregion
}
