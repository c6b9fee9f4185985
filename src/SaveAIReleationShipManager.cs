/*
 * Saved relationship state: an init flag, an ID counter that starts at 1024 and a list of
 * interactions.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIReleationShipManager
{
    public bool IsInit;
    public int AIINTERACTION_RS_ID = 1024;
    public List<SaveAIInteractionRelationShip> AIInteractionRelationShips = new List<SaveAIInteractionRelationShip>();
}
