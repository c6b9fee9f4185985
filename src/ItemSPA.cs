/*
 * Holds a string ID, a title, a Vector2 dimension and a list of ItemSPASection entries that starts
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSPA 
{
    public string Title;
    public string ID;
    public Vector2 Dimension;
    public List<ItemSPASection> ItemSPASections = new List<ItemSPASection>();

    public ItemSPA()
    {
    }
}
