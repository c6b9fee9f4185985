/*
 * Serializable wrapper holding a list of per-creature state records, empty by default.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveAICCreatureStateController
{
    public List<SaveAICCreatureStateInfo> AICCreatureStateInfos = new List<SaveAICCreatureStateInfo>();
}
