using UnityEngine;

public class ItemSPASection
{
    public string Title;
    public Color ColorEnabled;
    public Color ColorDisabled;

    public ItemSPASection() {
    }
}
