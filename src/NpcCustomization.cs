/*
 * Serializable data holders for NPC and animal looks: clothes colour pairs, appearance sets that
 * join per-gender face set IDs to a skin colour set ID, skin colours for each condition, animal
 * face materials per expression, lists of integer triples, face textures with matching passport
 * sprites, hair assets and keyed colour palettes. They hold no logic beyond default values.
 * NpcCustomizationManager stores them in its registries and finds them again by ID, list position
 * or key.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public class NpcClothesSetColorsInfo
{
    public Color ColorNormal;
    public Color ColorD00;
}

[System.Serializable]
public class NpcAppearanceSet
{
    public int ID;
    public int NpcFaceSetIDMale;
    /// <summary>
    /// Lookups through GetFaceSetByID compare these IDs with NpcFaceSet.ID. An ID with no match
    /// falls back to the first face set that was registered.
    /// </summary>
    public int NpcFaceSetIDFemale = 1;
    public int NpcSkinColorSetID;

}

[System.Serializable]
public class NpcSkinColorSet
{
    [SerializeField] public int ID;
    [SerializeField] public Color ColorSkin;
    [SerializeField] public Color ColorSkinDiseased;
    [SerializeField] public Color ColorSkinDead;

}
[System.Serializable]
public class AnimalFaceSet
{
    public string KeyThis;

    public Material MaterialNormal;
    public Material MaterialNormalBlink;
    public Material MaterialAngry;
    public Material MaterialAngryBlink;
    public Material MaterialHurt;
    public Material MaterialSleep;
    public Material MaterialDead;
    public Material MaterialHappy;

}
[System.Serializable]
public class AnimalColorSetIndexer
{
    public string KeyThis;
    public bool IsDefault;
    /// <summary>
    /// Starts as an empty list, so code reading an indexer with no entries gets zero items rather
    /// than null.
    /// </summary>
    public List<Vector3Int> ColorIndexSets = new List<Vector3Int>();
}

[System.Serializable]
public class NpcFaceSet
{
    public int ID;

    [SerializeField]
    public Texture TextureEmpty;
    [SerializeField]
    public Texture TextureEyesNormal;
    [SerializeField]
    public Texture TextureEyesBlink;
    [SerializeField]
    public Texture TextureEyesDead;
    [SerializeField]
    public Texture TextureEyesHurt;
    [SerializeField]
    public Texture TextureEyesSleep;
    [SerializeField]
    public Texture TextureEyesDrunk;
    [SerializeField]
    public Texture TextureEyesHappy;
    [SerializeField]
    public Texture TextureBrowesNormal;
    [SerializeField]
    public Texture TextureBrowesAngry;
    [SerializeField]
    public Texture TextureBrowesDisease;
    [SerializeField]
    public Texture TextureBrowesDrunk;

    /// <summary>
    /// Data does not need to fill these sprites. The manager's CreatePassPortFaceSetForNpcFaceSet
    /// renders each texture above through the passport camera and writes the result into the
    /// matching field by ref.
    /// </summary>
    public Sprite SpriteHeadFaceEmptyPassport;
    public Sprite SpriteHeadFaceEyesNormalPassport;
    public Sprite SpriteHeadFaceEyesBlinkPassport;
    public Sprite SpriteHeadFaceEyesDeadPassport;
    public Sprite SpriteHeadFaceEyesHurtPassport;
    public Sprite SpriteHeadFaceEyesSleepPassport;
    public Sprite SpriteHeadFaceEyesDrunkPassport;
    public Sprite SpriteHeadFaceEyesHappyPassport;
    public Sprite SpriteHeadFaceBrowesNormalPassport;
    public Sprite SpriteHeadFaceBrowesAngryPassport;
    public Sprite SpriteHeadFaceBrowesDiseasePassport;
    public Sprite SpriteHeadFaceBrowesDrunkPassport;
}

[System.Serializable]
public class NpcHairSet
{
    public int ID;

    public string Title;

    public Sprite ItemSprite;
    public Sprite SpriteSprite;
    public Texture2D TextureSprite;

    public Texture2D TextureHair;
}

[System.Serializable]
public partial class NpcColorSet
{
    /// <summary>
    /// LoadNpcColorSet uses Key as the dictionary key. Init registers "default_hair_spawn" with Key
    /// "default_hair", so Key and dictionary key can differ.
    /// </summary>
    public string Key;
    public List<Color32> Colors;
    public NpcColorSet()
    {
        // Gives instances built without an initializer a non-null list. The object initializers in
        // Init replace it with the serialized palette list itself.
        Colors = new List<Color32>();
    }
}
