/*
 * Nested save records for science progress. SaveScienceProgressInfoTotal is the root for one owner
 * and holds a speed span controller plus two arrays. The first holds per-field point tallies, as
 * SaveScienceProgressInfo with SaveSciencePointInfo entries. The second holds per-science-type
 * progress, as SaveSciencePointProgressInfo, which in turn lists per-NPC entries. Every array and
 * controller is created by its initializer, so a fresh record holds empty arrays rather than null.
 */
using System;

[Serializable]
public class SaveScienceProgressInfoTotal
{
    public int OwnerID;
    public int SaveScienceInfoCurrent;
    public SaveNpcAttributeSpeedSpanController SaveNpcAttributeSpeedSpanController = new SaveNpcAttributeSpeedSpanController();
    public SaveScienceProgressInfo[] SaveScienceProgressInfos = new SaveScienceProgressInfo[0];
    public SaveSciencePointProgressInfo[] SaveSciencePointProgressInfos = new SaveSciencePointProgressInfo[0];
}

[Serializable]
public class SaveScienceProgressInfo
{
    public int ScienceFieldID;
    public SaveSciencePointInfo[] SaveSciencePointInfos = new SaveSciencePointInfo[0];
}

[Serializable]
public class SaveSciencePointInfo
{
    public int ScienceType;
    public int Points;
}

[Serializable]
public class SaveSciencePointProgressInfo
{
    public int ScienceType;
    public float RequiredProgressValue;
    public float CurrentProgressValue;
    public float CurrentCOFValue;
    public float CurrentSpeed;
    public int ActiveNpcProgressInfos;
    public SaveNpcAttributeSpeedSpanController SaveNpcAttributeSpeedSpanController = new SaveNpcAttributeSpeedSpanController();
    public SaveNpcProgressInfo[] SaveNpcProgressInfos = new SaveNpcProgressInfo[0];

    [Serializable]
    public class SaveNpcProgressInfo
    {
        /// <summary>
        /// Each NPC entry keeps project and COF values side by side, both current and achieved. It
        /// also has separate evaluate controllers for team and cross projects.
        /// </summary>
        public int NpcNTIdentityID;
        public long TimeStampStart;
        public float CurrentValueProject;
        public float CurrentValueCOF;
        public float CurrentSpeed;
        public float AchievedValueProject;
        public float AchievedValueCOF;
        public bool IsUsed;
        public SaveNpcAttributeSpeedSpanEvaluateController SaveAttributeSpeedSpanEvaluateControllerTeamProject = new SaveNpcAttributeSpeedSpanEvaluateController();
        public SaveNpcAttributeSpeedSpanEvaluateController SaveAttributeSpeedSpanEvaluateControllerCrossProject = new SaveNpcAttributeSpeedSpanEvaluateController();
    }
}
