/*
 * Saved production state for one AI player: its ID and its list of item production entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class SaveAIItemProductionController
{
    public int AIPlayerID;

    public List<SaveAIItemProductionInfo> AIItemProductionInfos = new List<SaveAIItemProductionInfo>();

}
