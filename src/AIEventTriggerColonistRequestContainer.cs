/*
 * A plain holder for a list of colonist request entries, empty at creation.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIEventTriggerColonistRequestContainer
{
    public List<AIEventTriggerColonistRequestInfo> AIEventTriggerColonistRequestInfos = new List<AIEventTriggerColonistRequestInfo>();
}
