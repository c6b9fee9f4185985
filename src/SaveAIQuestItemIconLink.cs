/*
 * Saved link between a quest controller ID and an item with a count, under its own ID.
 */
using UnityEngine;

[System.Serializable]
public class SaveAIQuestItemIconLink
{
    public int ID;
    public int AIQuestControllerID;
    public int ItemID;
    public int ItemCount;
}
