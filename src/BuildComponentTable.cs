/*
 * Binds a TableSlotController to this table on both placement and load. Destroying the table
 * rechecks the NPC eating-room expectations at the current game time, and a transparency reset
 * also shows or hides the food on each slot.
 */
using UnityEngine;

public class BuildComponentTable : BuildComponent
{
    public TableSlotController TableSlotController = new TableSlotController();

    public void InitBuildComponentTable()
    {
        TableSlotController.Init(this);
    }

    public void LoadBuildComponentTable()
    {
        TableSlotController.Init(this);
    }

    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);
        NpcExpectationManager.RecheckAllExpectationsEatingRoomFromBuildRoomManager(NTTimeManager.NTTimeGame);
    }

    public override void ResetTransparency()
    {
        base.ResetTransparency();
        TableSlotController.ResetTransparency(this);
    }

}
