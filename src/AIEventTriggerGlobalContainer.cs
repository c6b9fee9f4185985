/*
 * Data for the global event tables: one list per category, each entry tied to a tech key.
 * AIEventTriggerGlobalManager requires an entry's IDs, weights and sub-infos to line up by index,
 * and a sub-info's keys and weights to line up too.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIEventTriggerGlobalContainer
{
    public List<AIEventTriggerGlobalInfo> AIEventTriggerGlobalInfosAnimalHerd = new List<AIEventTriggerGlobalInfo>();
    public List<AIEventTriggerGlobalInfo> AIEventTriggerGlobalInfosScavenger = new List<AIEventTriggerGlobalInfo>();
    public List<AIEventTriggerGlobalInfo> AIEventTriggerGlobalInfosEnvironment = new List<AIEventTriggerGlobalInfo>();
}

public class AIEventTriggerGlobalInfo
{
    public string TechKey = "start";
    public List<int> AIEventIDRequest = new List<int>();
    public List<float> AIEventPrRequest = new List<float>();
    public List<AIEventTriggerGlobalSubInfo> AIEventSIRequest = new List<AIEventTriggerGlobalSubInfo>();
}

/// <summary>
/// KeysSP[i] is drawn with weight KeysPR[i].
/// </summary>
public class AIEventTriggerGlobalSubInfo
{
    public List<string> KeysSP = new List<string>();
    public List<float> KeysPR = new List<float>();
}
