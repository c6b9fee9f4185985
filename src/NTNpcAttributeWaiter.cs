/*
 * Releases queued entries strictly in WaiterID order, matching each against the shared
 * CurrentIndex on NTSequenzedControllerAttributes. Each match is removed, the index is advanced,
 * and the controller's own TryExecuteInOrder is called.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NTNpcAttributeWaiter
{
    public NTSequenzedControllerAttributes NTSequenzedControllerAttributes;

    public List<NAW> NAWs = new List<NAW>();

    public NTNpcAttributeWaiter()
    {

    }

    public void TryExecuteInOrder()
    {

        for (int i = 0; i < NAWs.Count; i++)
        {
            if (NAWs[i].WaiterID == this.NTSequenzedControllerAttributes.CurrentIndex)
            {

                NAWs.RemoveAt(i);
                // Setting i to -1 restarts the scan at 0 after the increment, so earlier entries
                // are rechecked against the new index: IDs [3,2] at index 2 release 2, then 3.
                i = -1;
                this.NTSequenzedControllerAttributes.CurrentIndex++;
                this.NTSequenzedControllerAttributes.TryExecuteInOrder();
            }
        }

        if (NAWs.Count != 0)
        {
            Log.Writeln(Log.WARN, "NTNpcAttributeWaiter is waiting! ");
        }
    }

    public void ResetToNull()
    {
        NAWs.Clear();
    }

    public class NAW
    {
        public int NTIdentidyIDNpc;
        public int WaiterID;

    }

    public class NAWSkill : NAW
    {
        public byte Type;
        public int Value;
    }
}
