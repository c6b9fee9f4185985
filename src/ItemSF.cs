/*
 * Serializable-style record for an ItemSF entry: prerequisites stored both as integer IDs and as
 * ItemSF references, a panel and section, science point requirements, a position in the science
 * tree, item lock entries and version or demo lock flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ItemSF
{
    public int ID;
    public string Key;
    public string Title;
    /// <summary>
    /// Both prerequisite lists start empty, and the constructor fills neither.
    /// </summary>
    public List<int> RequiredScienceFieldsIDs = new List<int>();
    public List<ItemSF> RequiredScienceFields = new List<ItemSF>();

    public string PanelId;
    public string Description;
    public Sprite SpriteValid;
    public Sprite SpriteInvalid;
    public bool IsLockedByVersion;
    public bool IsLockedByDemos;
    public string SectionType;
    public List<ItemSciencePointInfo> ItemSciencePointInfos = new List<ItemSciencePointInfo>();
    public bool IsIgnore;

    public Vector2Int ScienceTreePosition;

    public List<ItemScienceItemLockInfo> ItemScienceItemLockInfos = new List<ItemScienceItemLockInfo>();

    public string TitleKey;
    public string DescriptionKey;

    public ItemSF() {

    }

    /// <summary>
    /// True only when this entry is flagged as demo-locked and Settings.IS_DEMOMODE is on; outside
    /// demo mode the flag has no effect.
    /// </summary>
    public bool IsLockedByDemo() {
        return IsLockedByDemos && Settings.IS_DEMOMODE;
    }

    [System.Serializable]
    public class ItemSciencePointInfo {
        public int ScienceType;
        /// <summary>
        /// Defaults to 1 required point.
        /// </summary>
        public int MaxRequiredPoints = 1;
        public ItemSciencePointInfo() {
        }
    }

    /// <summary>
    /// Describes an item lock by one or two item IDs, a key or a list of IDs, with an
    /// ItemExplorationManager lock type.
    /// </summary>
    [System.Serializable]
    public class ItemScienceItemLockInfo
    {
        public int ItemID;

        public int ItemID2;
        public string ItemKey;
        public List<int> ItemIDs = new List<int>();
        public ItemExplorationManager.ITEM_LOCK_TYPE ItemLockType;

        public ItemScienceItemLockInfo() {
        }
    }
}
