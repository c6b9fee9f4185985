/*
 * Both search methods return false on every path; the settings check in the first one does not
 * change the result.
 */
using UnityEngine;

public static class JCF
{
    public static bool SearchNpcJobCombatRangeFromCombatRangeServer(Npc npc)
    {
        if(Settings.IS_COMBAT_ATTACK == false)
        {
            return false;
        }

        return false;
    }


    public static bool SearchNpcJobCombatWatchFromCombatRangeServer(Npc npc)
    {
        return false;
    }
}
