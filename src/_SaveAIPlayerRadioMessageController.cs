/*
 * Saved radio message data for one AI player: a list of message records and a list of string-keyed
 * cooldown timers. Each message record keeps its info string, its faction index, two prices held
 * as strings, its influence and time values, an arrival timer, a call-done flag, an NPC count and
 * a list of selected slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class SaveAIPlayerRadioMessageController
{
    public int AIPlayerID;
    public List<SaveAIPlayerRadioMessageInfo> AIPlayerRadioMessageInfos = new List<SaveAIPlayerRadioMessageInfo>();
    public List<SaveAIPlayerRadioMessageCoolDown> AIPlayerRadioMessageCoolDowns = new List<SaveAIPlayerRadioMessageCoolDown>();
}

[System.Serializable]
public class SaveAIPlayerRadioMessageInfo
{
    public string AIRadioMessageInfo;
    public int ID;
    public int FactionIndex;
    public string TimePrice;
    public string FullPrice;
    public float FactionInfluence;
    public int TimeSteps;
    public float Time;
    public SaveNTTimerExpire NTTimerArrive = new SaveNTTimerExpire();
    public bool IsCallDone;
    public int NpcsCountOnCall;
    public List<int> SlotsSelected = new List<int>();
}

[System.Serializable]
public class SaveAIPlayerRadioMessageCoolDown
{
    public string Key;
    public SaveNTTimerCoolDown NTTimerCoolDown = new SaveNTTimerCoolDown();
}
