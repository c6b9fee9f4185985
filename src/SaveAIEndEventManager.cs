/*
 * Serializable snapshot of end-event state, made of plain public fields and nested record types.
 * It keeps three top-level lists: per-player end-event controllers, per-player demo controllers
 * and spaceship records. Both controller kinds embed the same defend controller type, which owns a
 * list of defend-state entries, so defend data nests three levels deep below this manager. An int
 * counter stored alongside the lists starts at 1024 on a fresh instance.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveAIEndEventManager
{
    [System.Serializable]
    public class SaveAIEndEventController
    {
        public int AIPlayerID;
        public AIEndEventManager.SP_STATE State;
        /// <summary>
        /// Both event IDs start at -1 on a fresh controller, unlike the other ints, which start at
        /// 0.
        /// </summary>
        public int CurrentAIEventID = -1;
        public int CurrentAIEventFailID = -1;

        public SaveAIEndEventDefendController AIEndEventDefendController = new SaveAIEndEventDefendController();
    }

    [System.Serializable]
    public class SaveAIEndEventDefendController
    {
        public List<SaveAIEndEventDefendStateController> AIEndEventDefendStateControllers = new List<SaveAIEndEventDefendStateController>();
    }

    [System.Serializable]
    public class SaveAIEndEventDefendStateController
    {
        public AIEndEventManager.AIEndEventDefendStateController.STATE State;
        public AIEndEventManager.AIEndEventDefendStateController.TYPE Type;
        public AIEndEventManager.AIEndEventDefendStateController.TARGET Target;
        public AIIS.SPAWN_POSITION_TYPE SpawnPositionType;
        public int LinkedAIEventID;
        public long TimeStampStart;
        /// <summary>
        /// TimePrepare starts at -1, while every other number in this entry starts at 0.
        /// </summary>
        public float TimePrepare = -1;

        public string AIInfoContainerKey;
        public int AIInfoContainerIndex;

        public int Count;
        public int EquipmentPoints;
    }

    [System.Serializable]
    public class SaveAIDemoEndEventController
    {
        public int AIPlayerID;
        public AIEndEventManager.DEMO_STATE State;
        public bool IsDemoWeaponSpawned;
        public int CurrentAIEventID = -1;

        /// <summary>
        /// Demo controllers reuse the defend controller type of regular controllers, so defend
        /// entries are stored the same way for both.
        /// </summary>
        public SaveAIEndEventDefendController AIEndEventDefendController = new SaveAIEndEventDefendController();
    }

    [System.Serializable]
    public class SaveAIEndEventSpaceShipInfo
    {
        public int ID;
        public int AIPlayerID;
        public AIEndEventManager.AIEndEventSpaceShipInfo.STATE State;
        public long TimeStampBuilt;
        public long TimeStampIsLaunching;
        public long TimeStampLaunched;
        /// <summary>
        /// Crew members are stored as strings, in a list that is empty on a fresh record.
        /// </summary>
        public List<string> Crew = new List<string>();
    }


    public List<SaveAIEndEventController> AIEndEventControllers = new List<SaveAIEndEventController>();

    public List<SaveAIDemoEndEventController> AIDemoEndEventControllers = new List<SaveAIDemoEndEventController>();

    public List<SaveAIEndEventSpaceShipInfo> AIEndEventSpaceShipInfos = new List<SaveAIEndEventSpaceShipInfo>();
    /// <summary>
    /// Stored with the lists above; a fresh manager starts this counter at 1024.
    /// </summary>
    public int SPACESHIPINFO_ID = 1024;
}
