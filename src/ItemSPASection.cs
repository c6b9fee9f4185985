/*
 * A titled section with a Vector2 dimension and colors for its enabled and disabled states.
 */
using UnityEngine;

public class ItemSPASection
{
    public string Title;
    public Vector2 Dimension;
    public Color ColorEnabled;
    public Color ColorDisabled;

    public ItemSPASection() {
    }
}
