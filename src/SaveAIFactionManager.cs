/*
 * Saved faction list with an init flag and an ID counter that starts at 1024.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIFactionManager
{
    public bool IsInit;
    public int FR_ID = 1024;
    public List<SaveAIFactionController> SaveAIFactionControllers = new List<SaveAIFactionController>();
}
