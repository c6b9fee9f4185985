/*
 * Data record for one picture: its key, title, icons, texture, type, section, achievement gating,
 * and the two materials that BuildPictureManager fills in.
 */
using UnityEngine;

public class PictureInfo
{
    public string Key;
    public string Title;
    public Sprite SpriteIcon;
    public Sprite SpriteIconLocked;
    public Texture2D TexturePicture;
    public BuildPictureManager.PICTURE_TYPE PictureType;
    public BuildPictureManager.PICTURE_SECTION PictureSection;
    public Material MaterialPicture;
    public Material MaterialPictureBurned;
    public bool IsAchivementRequired;
    public string AchievementKey;
}
