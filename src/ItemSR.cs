/*
 * Serializable record holding an ID, a title, a description and an RSValue integer.
 */
using UnityEngine;

[System.Serializable]
public class ItemSR
{
    public int ID;
    public string Title;
    public string Description;
    public int RSValue;

    public ItemSR() {
    }
}
