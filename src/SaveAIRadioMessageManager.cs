/*
 * Saved radio message state: an init flag, an ID counter that starts at 1024 and per-player
 * message controllers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class SaveAIRadioMessageManager
{
    public bool IsInit;
    public int RADIOMESSAGE_ID = 1024;
    public List<SaveAIPlayerRadioMessageController> AIPlayerRadioMessageControllers = new List<SaveAIPlayerRadioMessageController>();
}
