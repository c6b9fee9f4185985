/*
 * Keeps picture definitions from the item loader in a static table keyed by string. Each entry
 * gets a normal and a burned material cloned from the two serialized template materials, read
 * through MainManager's scene instance, which must exist first. Lookups fall back to a default
 * entry per picture type, and helpers parse section and type names from strings and build
 * localized section labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildPictureManager : MonoBehaviour
{
    [SerializeField]
    public Material MaterialPictureNormal;
    [SerializeField]
    public Material MaterialPictureBurned;
    public static Dictionary<string, PictureInfo> PictureInfos = new Dictionary<string, PictureInfo>();
    private static List<PictureInfo> pictureInfosSL = new List<PictureInfo>();

    public static void AddFromItemLoader(PictureInfo b)
    {
        // Dictionary.Add throws on a duplicate key, so each picture key can be registered only
        // once.
        PictureInfos.Add(b.Key, b);
        if (b.PictureType == PICTURE_TYPE.NORMAL)
        {
            // Both picture types get a clone of the normal template with the texture as its main
            // texture and a clone of the burned template with the texture bound to _MainTex.
            b.MaterialPicture = new Material(MainManager.BuildingManager.BuildPictureManager.MaterialPictureNormal);
            b.MaterialPicture.mainTexture = b.TexturePicture;
            b.MaterialPictureBurned = new Material(MainManager.BuildingManager.BuildPictureManager.MaterialPictureBurned);
            b.MaterialPictureBurned.SetTexture("_MainTex", b.TexturePicture);
        }
        else
        {
            b.MaterialPicture = new Material(MainManager.BuildingManager.BuildPictureManager.MaterialPictureNormal);
            b.MaterialPicture.mainTexture = b.TexturePicture;
            b.MaterialPictureBurned = new Material(MainManager.BuildingManager.BuildPictureManager.MaterialPictureBurned);
            b.MaterialPictureBurned.SetTexture("_MainTex", b.TexturePicture);
        }
    }

    public static PictureInfo GetPictureInfoByKey(string key, PICTURE_TYPE pictureType)
    {
        // An unknown key returns "default_normal" or "default_large" by type, so those entries
        // must be loaded before lookups run.
        if (PictureInfos.ContainsKey(key))
        {
            return PictureInfos[key];
        }
        if (pictureType == PICTURE_TYPE.NORMAL)
        {
            return PictureInfos["default_normal"];
        }
        return PictureInfos["default_large"];
    }

    public static List<PictureInfo> GetPictureInfosListSL()
    {
        // Reuses one static list, cleared on every call, so a list returned earlier changes under
        // its holder; order follows dictionary enumeration.
        pictureInfosSL.Clear();
        foreach (KeyValuePair<string, PictureInfo> pair in PictureInfos)
        {
            pictureInfosSL.Add(pair.Value);
        }
        return pictureInfosSL;
    }

    public static string GetPictureSectionName(PICTURE_SECTION pictureSection)
    {
        // For example, ACHIEVEMENT looks up "ui_ingame_bc_picturemenu_section_achievement".
        return LanguageManager.GetEntry("ui_ingame_bc_picturemenu_section_" + pictureSection.ToString().ToLower());
    }

    public static PICTURE_SECTION GetPictureSectionOfKey(string key)
    {
        try
        {
            // Case-insensitive via upper-casing, so "achievement" parses to ACHIEVEMENT; anything
            // that fails to parse, including null, falls back to DEFAULT.
            return (PICTURE_SECTION) Enum.Parse(typeof(PICTURE_SECTION), key.ToUpperInvariant());
        }
        catch
        {
            return PICTURE_SECTION.DEFAULT;
        }
    }

    public static PICTURE_TYPE GetPictureTypeOfKey(string key)
    {
        try
        {
            // Any key that fails to parse, including null, becomes NORMAL.
            return (PICTURE_TYPE) Enum.Parse(typeof(PICTURE_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return PICTURE_TYPE.NORMAL;
        }
    }

    public enum PICTURE_SECTION
    {
        DEFAULT,
        ACHIEVEMENT
    }

    public enum PICTURE_TYPE
    {
        NORMAL,
        LARGE
    }
}
