/*
 * Plain record holding an ID, a title, valid and invalid sprites, a value and a skill value.
 */
using UnityEngine;

public class ItemSP
{
    public int ID;
    public string Title;
    public Sprite SpriteValid;
    public Sprite SpriteInvalid;
    public float Value;
    public float SkillValue;
}
