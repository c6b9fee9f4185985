/*
 * Abstract serializable base holding an ID, a title and description with their keys, a mood value,
 * a stackable flag, a Vector2Int mood span and a list of mood values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public abstract class ItemSM {

    public int ID;
    public string Title;
    public string Description;
    public int MoodValue;

    public bool IsStackable;
    public string TitleKey;
    public string DescriptionKey;

    public Vector2Int MoodSpan = new Vector2Int();
    public List<int> MoodValues = new List<int>();

    protected ItemSM() {

    }
}
