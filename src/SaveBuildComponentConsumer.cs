/*
 * Adds fuel info to consumer saves. The abstract deep drilling save extends it with a block index
 * and a drilling controller, which is created on construction. SaveBuildComponentFuelInfo keeps
 * counts, consume time and limits.
 */
using System;

[Serializable]
public abstract class SaveBuildComponentConsumer : SaveBuildComponent
{
    public SaveBuildComponentFuelInfo SaveBuildComponentFuelInfo = new SaveBuildComponentFuelInfo();
}

[Serializable]
public abstract class SaveBuildComponentDeepDrilling : SaveBuildComponentConsumer
{
    public int TerrainBlockDeepDrilling;
    public SaveDeepDrillingControllerX SaveDeepDrillingController = new SaveDeepDrillingControllerX();

    [Serializable]
    public class SaveDeepDrillingControllerX
    {
        public int ItemMineralResource;
        public bool IsEmpty;
        public int WhenToPickUpCount;
        /// <summary>
        /// A long value, kept separately from the float TimeRequired.
        /// </summary>
        public long TimeStampStart;
        public float TimeRequired;
        public float Value;
        public bool IsActive;
    }
}

[Serializable]
public class SaveBuildComponentFuelInfo
{
    public int CurrentCount;
    public float CurrentConsumeTime;
    public float RefuelBorder;
    public int MaxCountBorder;
}
