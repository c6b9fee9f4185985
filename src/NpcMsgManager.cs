/*
 * Both static lookups ignore the job section they receive and return the same fixed string for
 * every value.
 */
using UnityEngine;



public class NpcMsgManager : MonoBehaviour {

    public static string GetMsgOfJobSection(NpcJobManager.NPCJOB_SECTION npcJobSection)
    {
        return "NpcMsgManager: no";
    }

    public static string GetNpcJobSectionDiscription(NpcJobManager.NPCJOB_SECTION npcJobSection)
    {
        return "NpcMsgManager: no";
    }
}
