/*
 * Common presentation data for an item: numeric ID, title, description, sprite, title and
 * description keys, and flags for combined-info blocking and demo availability.
 */
using System;
using UnityEngine;

[Serializable]
public class PSIItem
{
    public int ID;
    public string Title;
    /// <summary>
    /// TextArea makes Unity's Inspector edit the description in a multi-line box.
    /// </summary>
    [TextArea]
    public string Description = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua. Ut enim ad minim veniam, quis nostrud exercitation ullamco laboris nisi ut aliquip ex ea commodo consequat. Duis aute irure dolor in reprehenderit in voluptate velit esse cillum dolore eu fugiat nulla pariatur. Excepteur sint occaecat cupidatat non proident, sunt in culpa qui officia deserunt mollit anim id est laborum.";
    public Sprite ItemSprite;
    public bool IsBlockedByCombinedInfo;
    public string TitleKey;
    public string DescriptionKey;
    /// <summary>
    /// The two demo flags are independent booleans, and nothing here stops both from being true at
    /// once.
    /// </summary>
    public bool IsLockedByDemo;
    public bool IsOnlyAvailableInDemo;
}
