/*
 * Two save records, one for an enemy attack and one for its preparation stage, each holding one AI
 * controller ID.
 */
using System;

[Serializable]
public class SaveAIEventEnemyAttackPrepare : SaveAIEvent
{
    public int SaveAIControllerID;
}


[Serializable]
public class SaveAIEventEnemyAttack : SaveAIEvent
{
    public int SaveAIControllerID;
}
