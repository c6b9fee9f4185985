/*
 * A marked button that also holds an Item and a Button reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemAllowedSlotPanelScript : UIButtonWithMark
{
    public Item Item;
    public Button ButtonItem;
}
