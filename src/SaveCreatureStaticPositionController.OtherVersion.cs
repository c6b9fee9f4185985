/// <summary>
/// Serializable snapshot of a CreatureStaticPositionController, filled by its Save and read by its
/// Load. Terrain blocks are kept as NTIdentity IDs defaulting to -1, timers as SaveNTTimer, and the
/// hole, particle and butcher progress states as their own save types.
/// </summary>
[System.Serializable]
public class SaveCreatureStaticPositionController
{
    public CreatureStaticPositionController.TYPE Type;
    public int UnitsInUse;
    public int SlotIndex;
    public float EndRotationY;

    public bool IsInJump;
    public bool IsInActiveJump;
    public int MaterialIndex;

    public int TerrainBlockJumpCurrent = -1;
    public int TerrainBlockJumpTarget = -1;
    public int TerrainBlockCSP = -1;

    public float EndRotationJumpTarget;

    public bool IsDespawnOnTrigger;

    public float WaitTimeJobAfter;

    public SaveNTTimer NTTimerJump;
    public SaveNTTimer NTTimerActiveJump;
    public SaveNTTimer NTTimerTriggerUnderGound;

    public SaveUndergroundHoleController UndergroundHoleController;
    public SaveTParticleSystem TParticleSystemUnderGound;

    public SaveNTProgressController NTProgressControllerButcher;

    public int ReferencedObject;
}
