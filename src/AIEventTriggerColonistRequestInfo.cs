/*
 * Plain data: a tech key defaulting to "start", an ID list and a float list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIEventTriggerColonistRequestInfo
{
    public string TechKey = "start";
    public List<int> AIEventIDRequest = new List<int>();
    public List<float> AIEventPrRequest = new List<float>();

}
