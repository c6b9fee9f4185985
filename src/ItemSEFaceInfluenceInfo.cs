/*
 * Links a face expression to a Vector2 range that defaults to 0..1; PSIFaceExpression holds a
 * priority and a face set starting at NULL.
 */
using UnityEngine;

[System.Serializable]
public partial class ItemSEFaceInfluenceInfo
{
    public PSIFaceExpression PSIFaceExpression;
    public Vector2 Range;

    public ItemSEFaceInfluenceInfo() {
        Range = new Vector2(0, 1f);
        // Allocated here, so the expression is never null on a new instance.
        this.PSIFaceExpression = new PSIFaceExpression();
    }
}

[System.Serializable]
public class PSIFaceExpression {
    public float Priority;
    public NpcCustomizationManager.FACESET FaceSet = NpcCustomizationManager.FACESET.NULL;
}
