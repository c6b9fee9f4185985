/*
 * Top-level saved production state, holding a list of per-player production controllers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class SaveAIItemProductionManager
{
    public List<SaveAIItemProductionController> AIItemProductionControllers = new List<SaveAIItemProductionController>();

}
