/*
 * Saved quest state: two ID counters that start at 1024, the quest controllers and their item icon
 * links.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveAIQuestManager
{
    public int AIQUEST_ID = 1024;
    public int AIQUEST_ITEM_ID = 1024;
    public List<SaveAIQuestController> SaveAIQuestControllers = new List<SaveAIQuestController>();
    public List<SaveAIQuestItemIconLink> SaveAIQuestItemIconLinks = new List<SaveAIQuestItemIconLink>();
}
