using UnityEngine;

[System.Serializable]
public class ItemSEPoisoningFollowSE
{
    public int SEFollow;
    public ItemSEPoisoningFollowSE() {
    }
}
