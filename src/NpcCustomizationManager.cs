/*
 * Keeps static registries of hair sets, face sets, appearance sets, skin colour sets, colour
 * palettes and animal face, colour and indexer sets, which other code reads through lookups by ID,
 * position or key, most of them with a fallback entry. Init fills part of them from this
 * component's inspector fields: it registers the four face sets, shares the serialized appearance
 * and skin lists through static fields, renders passport sprites for each face set and adds the
 * default palettes. The static loader methods fill the rest. Stepping helpers move an index
 * forward or back through a list with wraparound. Face states map to eye and brow textures or
 * passport sprites, and animal materials are cloned per animal and colour pair, then cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public partial class NpcCustomizationManager : MonoBehaviour
{
    public enum FACESET
    {
        NORMAL,
        ANGRY,
        DEAD,
        HURT,
        DISEASED,
        SLEEP,
        DRUNK,
        ILL,
        NULL,
        HAPPY
    }

    /// <summary>
    /// Enum.Parse here is case-sensitive against upper-case names, so the key is upper-cased first:
    /// "angry" gives ANGRY. An unknown name, or a null key (ToUpperInvariant throws), is caught and
    /// gives NULL. Numeric strings also parse, so "3" gives HURT.
    /// </summary>
    public static FACESET GetFaceSetTypeOfKey(string key)
    {
        try
        {
            return (FACESET)Enum.Parse(typeof(FACESET), key.ToUpperInvariant());
        }
        catch
        {
            return FACESET.NULL;
        }
    }

    /// <summary>
    /// The registries are static and shared by every instance. Dictionary.Add throws on a key that
    /// already exists, so a second Init call adds the four face sets again and then throws at the
    /// first palette key.
    /// </summary>
    public static Dictionary<string, NpcColorSet> NpcColorSets = new Dictionary<string, NpcColorSet>();

    public static List<NpcHairSet> NpcHairSetsMale = new List<NpcHairSet>();
    public static List<NpcHairSet> NpcHairSetsFemale = new List<NpcHairSet>();
    public static List<NpcFaceSet> NpcFaceSets = new List<NpcFaceSet>();

    /// <summary>
    /// Init replaces both with the serialized lists by reference, so the static and instance fields
    /// point to the same list objects.
    /// </summary>
    public static List<NpcAppearanceSet> NpcAppearenceSets = new List<NpcAppearanceSet>();
    public static List<NpcSkinColorSet> NpcSkinColorSetsStatic = new List<NpcSkinColorSet>();

    /// <summary>
    /// Gives the serialized lists non-null starting values before any inspector data is applied.
    /// </summary>
    public NpcCustomizationManager()
    {
        NpcClothesSetColorsInfos = new List<NpcClothesSetColorsInfo>();
        NpcClothesSets = new List<NpcClothesSet>();
        npcAppearanceSets = new List<NpcAppearanceSet>();
        NpcSkinColorSets = new List<NpcSkinColorSet>();

        ClothColors = new List<Color32>();

        TexturesFaceBlood = new List<Texture2D>();
    }

    /// <summary>
    /// Init adds these in the order M00, F00, M01, F01, so M00 is the fallback in GetFaceSetByID.
    /// </summary>
    [SerializeField] public NpcFaceSet NpcFaceSetM00;
    [SerializeField] public NpcFaceSet NpcFaceSetF00;
    [SerializeField]public NpcFaceSet NpcFaceSetM01;
    [SerializeField]public NpcFaceSet NpcFaceSetF01;

    [SerializeField]public List<NpcClothesSetColorsInfo> NpcClothesSetColorsInfos;
    [SerializeField] public List<NpcClothesSet> NpcClothesSets;
    [SerializeField] private List<NpcAppearanceSet> npcAppearanceSets;

    [SerializeField] private List<NpcSkinColorSet> NpcSkinColorSets;

    [SerializeField] public List<Texture2D> TexturesFaceBlood;

    // The palettes behind the default colour sets that Init registers.
    [SerializeField] public List<Color32> HairColorsDefault;
    /// <summary>
    /// GetNextHairColorInfoByIndex cycles through HairColors and GetIndexOfHairColor searches it.
    /// HairColorsDefault is only registered under "default_hair_spawn".
    /// </summary>
    [SerializeField] public List<Color32> HairColors;
    [SerializeField] public List<Color32> ClothColors;
    [SerializeField] public List<Color32> ClothColorsChain;
    [SerializeField] public List<Color32> ClothColorsWhiteSimple;
    [SerializeField] public List<Color32> ClothColorsWhiteMore;
    [SerializeField] public List<Color32> ClothColorsWhiteOnly;
    /// <summary>
    /// Caches tinted material clones for each animal and then for each colour key.
    /// TryGetAnimalColorMaterial fills it, and nothing here clears it.
    /// </summary>
    private static Dictionary<ItemAnimal, AnimalMaterialColorInfo> AnimalMaterialColorInfos = new Dictionary<ItemAnimal, AnimalMaterialColorInfo>();

    private class AnimalMaterialColorInfo
    {
        public ItemAnimal ItemAnimal;
        public Dictionary<string, Material> Materials = new Dictionary<string, Material>();
    }


    /// <summary>
    /// Keyed by KeyThis. The getters fall back to the entry named "default", so each of these
    /// dictionaries needs one loaded before any lookup misses.
    /// </summary>
    public static Dictionary<string, AnimalFaceSet> AnimalFaceSets = new Dictionary<string, AnimalFaceSet>();
    public static Dictionary<string, AnimalColorSet> AnimalColorSets = new Dictionary<string, AnimalColorSet>();
    public static Dictionary<string, AnimalColorSetIndexer> AnimalColorSetIndexers = new Dictionary<string, AnimalColorSetIndexer>();

    public void Init()
    {

        //load face template sets
        NpcFaceSets.Add(NpcFaceSetM00);
        // Appended to the static list, so face sets loaded earlier stay ahead of these four.
        NpcFaceSets.Add(NpcFaceSetF00);
        NpcFaceSets.Add(NpcFaceSetM01);
        NpcFaceSets.Add(NpcFaceSetF01);

        // Static code such as GetNpcAppearanceSetByID reads only these static fields, so the
        // lookups work only after this assignment.
        NpcAppearenceSets = npcAppearanceSets;
        NpcSkinColorSetsStatic = NpcSkinColorSets;
            
            

        // Needs MainManager.PassPortImageCamera and its model to exist already, because each call
        // draws through that camera.
        CreatePassPortFaceSetForNpcFaceSet(NpcFaceSetM00);
        CreatePassPortFaceSetForNpcFaceSet(NpcFaceSetF00);
        CreatePassPortFaceSetForNpcFaceSet(NpcFaceSetM01);
        CreatePassPortFaceSetForNpcFaceSet(NpcFaceSetF01);

        //load default colorsets
        NpcColorSets.Add("default_hair_spawn", new NpcColorSet() { Key = "default_hair", Colors = HairColorsDefault });
        // Each palette's Colors is the serialized list itself, so changing a registered set's
        // colours also changes this component's list.
        NpcColorSets.Add("default_hair", new NpcColorSet() { Key = "default_hair", Colors = HairColors });
        NpcColorSets.Add("default_clothes", new NpcColorSet() { Key = "default_clothes", Colors = ClothColors });
        NpcColorSets.Add("default_clothes_chain", new NpcColorSet() { Key = "default_clothes_chain", Colors = ClothColorsChain });
        NpcColorSets.Add("default_clothes_white_simple", new NpcColorSet() { Key = "default_clothes_white_simple", Colors = ClothColorsWhiteSimple });
        NpcColorSets.Add("default_clothes_white_more", new NpcColorSet() { Key = "default_clothes_white_more", Colors = ClothColorsWhiteMore });
        NpcColorSets.Add("default_clothes_white_only", new NpcColorSet() { Key = "default_clothes_white_only", Colors = ClothColorsWhiteOnly });
    }

    //loader functions
    public static void LoadNpcHairSetMale(NpcHairSet n)
    {
        // Hair IDs in GetHairSetByID are positions in these lists, so the loading order decides
        // each set's ID.
        NpcHairSetsMale.Add(n);
    }
    public static void LoadNpcHairSetFemale(NpcHairSet n)
    {
        NpcHairSetsFemale.Add(n);
    }
    public static void LoadNpcColorSet(NpcColorSet n)
    {
        // A duplicate Key throws ArgumentException, and a null Key throws ArgumentNullException.
        NpcColorSets.Add(n.Key, n);
    }


    public static NpcHairSet GetHairSetByID(int id, Creature.GENDER gender)
    {
        // The id is used as a list position, not matched against NpcHairSet.ID. An out-of-range id
        // throws. Any gender other than MALE reads the female list.
        if (gender == Creature.GENDER.MALE) return NpcHairSetsMale[id];
        else
            return NpcHairSetsFemale[id];
    }
    public static NpcColorSet GetNpcColorSetByKey(string key)
    {
        // An unknown key gives the "default_clothes" palette, which exists only after Init has
        // run.
        if (!NpcColorSets.ContainsKey(key)) return NpcColorSets["default_clothes"];
        else return NpcColorSets[key];
    }

    public Texture2D GetNpcHairSetAtID(int index, Creature.GENDER gender)
    {
        // Here the test is on FEMALE, so any other gender value reads the male list.
        if (gender == Creature.GENDER.FEMALE) return NpcHairSetsFemale[index].TextureHair;
        else return NpcHairSetsMale[index].TextureHair;
    }

    public int GetNextHairTextureAtIndex(int index, Creature.GENDER gender, int value)
    {
        // Steps one place with wraparound; value 0 or below counts as backward. With 4 sets,
        // forward from 3 gives 0 and backward from 0 gives 3. With an empty list the result is 0
        // going forward and -1 going back, and neither is a valid index.
        if (gender == Creature.GENDER.MALE)
        {
            if (value > 0)
            {
                if (index >= NpcHairSetsMale.Count - 1)
                {
                    index = 0;
                }
                else
                {
                    index++;
                }
            }
            else if (index <= 0)
            {
                index = NpcHairSetsMale.Count - 1;
            }
            else
            {
                index--;
            }
            return index;
        }
        else
        {
            if (value > 0)
            {
                if (index >= NpcHairSetsFemale.Count - 1)
                {
                    index = 0;
                }
                else
                {
                    index++;
                }
            }
            else if (index <= 0)
            {
                index = NpcHairSetsFemale.Count - 1;
            }
            else
            {
                index--;
            }
            return index;
        }

    }

    /// <summary>
    /// Writes the stepped index back through ref and returns that colour. With 5 colours, index 4
    /// and value 1 gives index 0 and HairColors[0]. An empty list throws on the final read.
    /// </summary>
    public Color GetNextHairColorInfoByIndex(ref int index, int value)
    {
        if (value > 0)
        {
            if (index >= HairColors.Count - 1)
            {
                index = 0;
            }
            else
            {
                index = index + 1;
            }
        }
        else if (index <= 0)
        {
            index = HairColors.Count - 1;
        }
        else

        {
            index = index - 1;
        }


        return HairColors[index];
    }

    /// <summary>
    /// Same wraparound as GetNextHairTextureAtIndex, but it also writes the new index back to the
    /// caller.
    /// </summary>
    public int GetNextHairSetIndex(ref int index, Creature.GENDER gender, int value)
    {

        if (value > 0)
        {
            if (index >= (gender == Creature.GENDER.MALE ? NpcHairSetsMale.Count : NpcHairSetsFemale.Count) - 1)
            {
                index = 0;
            }
            else
            {
                index = index + 1;

            }
        }
        else if (index <= 0)
        {
            index = (gender == Creature.GENDER.MALE ? NpcHairSetsMale.Count : NpcHairSetsFemale.Count) - 1;
        }
        else
        {
            index = index - 1;

        }

        return (index);
    }

    /// <summary>
    /// Linear search with Tools.CompColor32. Returning 0 when nothing matches means a miss looks
    /// the same as a match on the first colour.
    /// </summary>
    public int GetIndexOfHairColor(Color32 color)
    {
        for (int i = 0; i < HairColors.Count; i++)
        {
            if (Tools.CompColor32(color, HairColors[i]))
            {
                return i;
            }
        }
        return 0;
    }


    /// <summary>
    /// Draws only the face plane by hiding the body and head renderers. For each state it sets that
    /// texture as _MainTex and lets CreateSprite write the sprite into the paired field by ref, so
    /// each texture must stay paired with its own field. The renderers are put back at the end.
    /// </summary>
    private void CreatePassPortFaceSetForNpcFaceSet(NpcFaceSet npcFaceSet)
    {
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererBody.enabled = false;
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererHead.enabled = false;

        //empty
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.enabled = true;
        // Renderer.material gives this renderer its own material instance, so setting the texture
        // does not touch the shared asset.
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.material.SetTexture("_MainTex", npcFaceSet.TextureEmpty);
        MainManager.PassPortImageCamera.CreateSprite(ref npcFaceSet.SpriteHeadFaceEmptyPassport, false);
        //eyes normal
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.material.SetTexture("_MainTex", npcFaceSet.TextureEyesNormal);
        MainManager.PassPortImageCamera.CreateSprite(ref npcFaceSet.SpriteHeadFaceEyesNormalPassport, false);
        //eyes blink
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.material.SetTexture("_MainTex", npcFaceSet.TextureEyesBlink);
        MainManager.PassPortImageCamera.CreateSprite(ref npcFaceSet.SpriteHeadFaceEyesBlinkPassport, false);
        //eyes dead
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.material.SetTexture("_MainTex", npcFaceSet.TextureEyesDead);
        MainManager.PassPortImageCamera.CreateSprite(ref npcFaceSet.SpriteHeadFaceEyesDeadPassport, false);
        //eyes hurt
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.material.SetTexture("_MainTex", npcFaceSet.TextureEyesHurt);
        MainManager.PassPortImageCamera.CreateSprite(ref npcFaceSet.SpriteHeadFaceEyesHurtPassport, false);
        //eyes sleep
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.material.SetTexture("_MainTex", npcFaceSet.TextureEyesSleep);
        MainManager.PassPortImageCamera.CreateSprite(ref npcFaceSet.SpriteHeadFaceEyesSleepPassport, false);
        //eyes drunk
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.material.SetTexture("_MainTex", npcFaceSet.TextureEyesDrunk);
        MainManager.PassPortImageCamera.CreateSprite(ref npcFaceSet.SpriteHeadFaceEyesDrunkPassport, false);
        //eyes happy
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.material.SetTexture("_MainTex", npcFaceSet.TextureEyesHappy);
        MainManager.PassPortImageCamera.CreateSprite(ref npcFaceSet.SpriteHeadFaceEyesHappyPassport, false);
        //brows normal
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.material.SetTexture("_MainTex", npcFaceSet.TextureBrowesNormal);
        MainManager.PassPortImageCamera.CreateSprite(ref npcFaceSet.SpriteHeadFaceBrowesNormalPassport, false);
        //browes angry
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.material.SetTexture("_MainTex", npcFaceSet.TextureBrowesAngry);
        MainManager.PassPortImageCamera.CreateSprite(ref npcFaceSet.SpriteHeadFaceBrowesAngryPassport, false);
        //browes disease
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.material.SetTexture("_MainTex", npcFaceSet.TextureBrowesDisease);
        MainManager.PassPortImageCamera.CreateSprite(ref npcFaceSet.SpriteHeadFaceBrowesDiseasePassport, false);
        //browes drunk
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.material.SetTexture("_MainTex", npcFaceSet.TextureBrowesDrunk);
        MainManager.PassPortImageCamera.CreateSprite(ref npcFaceSet.SpriteHeadFaceBrowesDrunkPassport, false);
            
            
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererBody.enabled = true;
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererHead.enabled = true;
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererFacePlane.enabled = false;
    }
    /// <summary>
    /// Linear search: with duplicate IDs the first one wins, and an unknown ID gives the first set.
    /// An empty list throws.
    /// </summary>
    public static NpcAppearanceSet GetNpcAppearanceSetByID(int id)
    {
        foreach (NpcAppearanceSet n in NpcAppearenceSets)
        {
            if (n.ID == id) return n;
        }
        return NpcAppearenceSets[0];
    }

    /// <summary>
    /// MALE reads the male face set ID; every other gender value reads the female one.
    /// </summary>
    public static int GetNpcAppearanceSetFaceSetIDByGennder(int id, Creature.GENDER gender)
    {
        NpcAppearanceSet n = GetNpcAppearanceSetByID(id);
        return gender == Creature.GENDER.MALE ? n.NpcFaceSetIDMale : n.NpcFaceSetIDFemale;
    }

    /// <summary>
    /// An unknown ID falls back to the first registered face set, which after Init is
    /// NpcFaceSetM00.
    /// </summary>
    public static NpcFaceSet GetFaceSetByID(int id)
    {
        foreach (NpcFaceSet n in NpcFaceSets)
        {
            if (n.ID == id) return n;
        }
        return NpcFaceSets[0];
    }
    /// <summary>
    /// Same first-match and first-entry fallback as the appearance lookup. It reads the list that
    /// Init shared from the serialized field.
    /// </summary>
    public static NpcSkinColorSet GetNpcSkinColorSetByID(int id)
    {
        foreach (NpcSkinColorSet n in NpcSkinColorSetsStatic)
        {
            if (n.ID == id) return n;
        }
        return NpcSkinColorSetsStatic[0];
    }

    

    /// <summary>
    /// Chooses an eyes layer and a brows layer for the state. States with no brows, such as DEAD,
    /// HURT, SLEEP and HAPPY, use TextureEmpty for the brows. DISEASED and ILL give the same pair.
    /// NULL matches no case, so both ref arguments stay as they were.
    /// </summary>
    public static void SetFaceTextures(FACESET faceSet, NpcFaceSet npcFaceSet, ref Texture textureEyes, ref Texture textureBrowes)
    {
        switch (faceSet)
        {
            case FACESET.NORMAL:
                textureEyes = npcFaceSet.TextureEyesNormal;
                textureBrowes = npcFaceSet.TextureBrowesNormal;
                break;
                    
            case FACESET.ANGRY:
                textureEyes = npcFaceSet.TextureEyesNormal;
                textureBrowes = npcFaceSet.TextureBrowesAngry;
                break;
                    
            case FACESET.DEAD:
                textureEyes = npcFaceSet.TextureEyesDead;
                textureBrowes = npcFaceSet.TextureEmpty;
                break;
            case FACESET.HURT:
                textureEyes = npcFaceSet.TextureEyesHurt;
                textureBrowes = npcFaceSet.TextureEmpty;
                break;
            case FACESET.SLEEP:
                textureEyes = npcFaceSet.TextureEyesSleep;
                textureBrowes = npcFaceSet.TextureEmpty;
                break;

            case FACESET.DISEASED:
                textureEyes = npcFaceSet.TextureEyesNormal;
                textureBrowes = npcFaceSet.TextureBrowesDisease;
                break;
            case FACESET.DRUNK:
                textureEyes = npcFaceSet.TextureEyesDrunk;
                textureBrowes = npcFaceSet.TextureBrowesDrunk;
                break;
            case FACESET.ILL:
                textureEyes = npcFaceSet.TextureEyesNormal;
                textureBrowes = npcFaceSet.TextureBrowesDisease;
                break;
            case FACESET.HAPPY:
                textureEyes = npcFaceSet.TextureEyesHappy;
                textureBrowes = npcFaceSet.TextureEmpty;
                break;
                    
        }
    }

    /// <summary>
    /// Gives the same state-to-layer pairs as SetFaceTextures, using the passport sprites that Init
    /// rendered. NULL again leaves both arguments unchanged.
    /// </summary>
    public static void SetFacePassportSprites(FACESET faceSet, NpcFaceSet npcFaceSet, ref Sprite spriteEyes, ref Sprite spriteBrowes)
    {
        switch (faceSet)
        {
            case FACESET.NORMAL:
                spriteEyes = npcFaceSet.SpriteHeadFaceEyesNormalPassport;
                spriteBrowes = npcFaceSet.SpriteHeadFaceBrowesNormalPassport;
                break;

            case FACESET.ANGRY:
                spriteEyes = npcFaceSet.SpriteHeadFaceEyesNormalPassport;
                spriteBrowes = npcFaceSet.SpriteHeadFaceBrowesAngryPassport;
                break;

            case FACESET.DEAD:
                spriteEyes = npcFaceSet.SpriteHeadFaceEyesDeadPassport;
                spriteBrowes = npcFaceSet.SpriteHeadFaceEmptyPassport;
                break;
            case FACESET.HURT:
                spriteEyes = npcFaceSet.SpriteHeadFaceEyesHurtPassport;
                spriteBrowes = npcFaceSet.SpriteHeadFaceEmptyPassport;
                break;
            case FACESET.SLEEP:
                spriteEyes = npcFaceSet.SpriteHeadFaceEyesSleepPassport;
                spriteBrowes = npcFaceSet.SpriteHeadFaceEmptyPassport;
                break;

            case FACESET.DISEASED:
                spriteEyes = npcFaceSet.SpriteHeadFaceEyesNormalPassport;
                spriteBrowes = npcFaceSet.SpriteHeadFaceBrowesDiseasePassport;
                break;
            case FACESET.DRUNK:
                spriteEyes = npcFaceSet.SpriteHeadFaceEyesDrunkPassport;
                spriteBrowes = npcFaceSet.SpriteHeadFaceBrowesDrunkPassport;
                break;
            case FACESET.ILL:
                spriteEyes = npcFaceSet.SpriteHeadFaceEyesNormalPassport;
                spriteBrowes = npcFaceSet.SpriteHeadFaceBrowesDiseasePassport;
                break;
            case FACESET.HAPPY:
                spriteEyes = npcFaceSet.SpriteHeadFaceEyesHappyPassport;
                spriteBrowes = npcFaceSet.SpriteHeadFaceEmptyPassport;
                break;

        }
    }
    public NpcClothesSet GetRandomNpcClothesSet()
    {
        // The integer Random.Range excludes its maximum, so the index runs from 0 to Count-1. An
        // empty list gives Range(0,0) = 0, and the read then throws.
        return NpcClothesSets[UnityEngine.Random.Range(0, NpcClothesSets.Count)];
    }

    public NpcClothesSetColorsInfo GetRandomNpcClothesSetColorInfo()
    {
        return NpcClothesSetColorsInfos[UnityEngine.Random.Range(0, NpcClothesSetColorsInfos.Count)];
    }
    /// <summary>
    /// Same wraparound stepping as the hair helpers. The new index is written back and its entry
    /// returned.
    /// </summary>
    public NpcClothesSetColorsInfo GetNextClothesSetColorInfoByIndex(ref int index, int value)
    {
        if (value > 0)
        {
            if (index >= NpcClothesSetColorsInfos.Count - 1)
            {
                index = 0;
            }
            else
            {
                index = index + 1;
            }
        }
        else if (index <= 0)
        {
            index = NpcClothesSetColorsInfos.Count - 1;
        }
        else
        {
            index = index - 1;
        }

        return NpcClothesSetColorsInfos[index];
    }

    public static Material TryGetAnimalColorMaterial(ItemAnimal itemAnimal, Material materialDefault, Color32 cr, Color32 cg)
    {
        // Animals that do not use mask sprites share the default material, and nothing is cached
        // for them.
        if (!itemAnimal.PSICreatureLookInfo.IsUseMaskSprites) return materialDefault;

        // The key joins both colours as RGBA hex: opaque red and green give "FF0000FFFF00FF00"
        // wait
        string colorKey = ColorUtility.ToHtmlStringRGBA(cr) + ColorUtility.ToHtmlStringRGBA(cg);

        if (!AnimalMaterialColorInfos.ContainsKey(itemAnimal))
            AnimalMaterialColorInfos.Add(itemAnimal, new AnimalMaterialColorInfo() { ItemAnimal = itemAnimal });

        // The cache does not include materialDefault in its key, so a later call with the same
        // animal and colours returns the clone of whichever default came first.
        AnimalMaterialColorInfo animalMaterialColorInfo = AnimalMaterialColorInfos[itemAnimal];

        if (!animalMaterialColorInfo.Materials.ContainsKey(colorKey))
        {
            // A new clone is made only for a colour pair not seen before for this animal. It gets
            // the two mask colours and is stored, so repeated calls return the same instance.
            Material materialNew = new Material(materialDefault);
            materialNew.SetColor("_ColorMaskR", cr);
            materialNew.SetColor("_ColorMaskG", cg);
            animalMaterialColorInfo.Materials.Add(colorKey, materialNew);
        }

        return animalMaterialColorInfo.Materials[colorKey];
    }


    //static
    //animal face, color and indexer sets

    public static void LoadFromItemLoader(AnimalFaceSet animalFaceSet)
    {
        // KeyThis becomes the dictionary key, and a duplicate key throws ArgumentException.
        AnimalFaceSets.Add(animalFaceSet.KeyThis,animalFaceSet);
    }
    public static AnimalFaceSet GetAnimalFaceSetByKey(string key)
    {
        if (key != null)
        {
            if (AnimalFaceSets.ContainsKey(key))
            {
                return AnimalFaceSets[key];
            }
        }
        // Both a null key and an unknown key end here. This throws KeyNotFoundException if no
        // "default" face set was loaded.
        return AnimalFaceSets["default"];
    }

    public static void LoadFromItemLoader(AnimalColorSet animalColorSet)
    {
        // A duplicate KeyThis throws, as in the face set loader.
        AnimalColorSets.Add(animalColorSet.KeyThis,animalColorSet);
    }
    public static AnimalColorSet GetAnimalColorSetByKey(string key)
    {
        if (key != null)
        {
            if (AnimalColorSets.ContainsKey(key))
            {
                return AnimalColorSets[key];
            }
        }
        // Falls back to the colour set loaded under "default".
        return AnimalColorSets["default"];
    }

    public static void LoadFromItemLoader(AnimalColorSetIndexer animalColorSetIndexer)
    {
        // A duplicate KeyThis throws, as in the other loaders.
        AnimalColorSetIndexers.Add(animalColorSetIndexer.KeyThis,animalColorSetIndexer);
    }
    public static AnimalColorSetIndexer GetAnimalColorSetIndexerByKey(string key)
    {
        if (key != null)
        {
            if (AnimalColorSetIndexers.ContainsKey(key))
            {
                return AnimalColorSetIndexers[key];
            }
        }
        // Falls back to the indexer loaded under "default". That indexer is the one whose
        // IsDefault field might be expected to matter, but the lookup here uses only the key.
        return AnimalColorSetIndexers["default"];
    }

}
