/*
 * Groups the saved lightning-strike state, a list of per-player trigger controllers and one global
 * controller, all created with the instance.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIEventTriggerManager
{
    public SaveAIETLightingstrikeController SaveAIETLightingstrikeController = new SaveAIETLightingstrikeController();
    public List<SaveAIETAIPlayerController> SaveAIETAIPlayerControllers = new List<SaveAIETAIPlayerController>();
    public SaveAIETAIGlobalController SaveAIETAIGlobalController = new SaveAIETAIGlobalController();
}
