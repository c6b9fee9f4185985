/*
 * Abstract serializable base for ItemSE entries, holding an ID, a title with its key, and front
 * and back sprites.
 */
using UnityEngine;

[System.Serializable]
public abstract class ItemSE {
    [SerializeField]
    public int ID;
    [SerializeField]
    public string Title;
    [SerializeField]
    public Sprite Sprite;
    [SerializeField]
    public Sprite SpriteBack;
    public string TitleKey;

    protected ItemSE() {

    }

}
