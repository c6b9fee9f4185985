/*
 * ItemSE subtype for burning, holding several titles, an immobilize threshold, a recover factor,
 * and shock and immobilized times as Vector2 pairs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public partial class ItemSEBurning : ItemSE {

    [SerializeField]
    public List<string> Titles;
    [SerializeField]
    public float ImmobilizedWhenUnder;
    [SerializeField]
    public float RecoverFactor;
    [SerializeField]
    public Vector2 ShockTime;
    [SerializeField]
    public Vector2 ImmobilizedTime;

    /// <summary>
    /// Allocates the list and vectors and sets the recover factor to 1; ImmobilizedWhenUnder stays
    /// 0.
    /// </summary>
    public ItemSEBurning() {
        Titles = new List<string>();
        ShockTime = new Vector2(0, 0);
        ImmobilizedTime = new Vector2(0, 0);
        RecoverFactor = 1.0f;
    }
}
