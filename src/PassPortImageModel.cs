using UnityEngine;

/// <summary>
/// The figure the portrait camera looks at: body, head and face plane with the model's own materials,
/// and the hat, special clothing and body armour put on for each portrait.
/// </summary>
public class PassPortImageModel : MonoBehaviour
{
    [SerializeField]
    public MeshRenderer MeshRendererBody;

    [SerializeField]
    public MeshRenderer MeshRendererHead;

    [SerializeField]
    public MeshRenderer MeshRendererFacePlane;

    /// <summary>
    /// The model's own materials, shared by every portrait: callers set all their properties first.
    /// </summary>
    [SerializeField]
    public Material MaterialBody;

    [SerializeField]
    public Material MaterialHead;

    [SerializeField]
    private Transform transformBodyArmorHolder;

    private GameObject goHat;
    private GameObject goSpecial;
    private GameObject goBodyArmor;

    /// <summary>
    /// Puts the hat on the head (none for null), coloured as on the colonist's own model.
    /// </summary>
    public void SetHead(ItemClothes itemClothes, Color colorHat, Color colorR, Color colorG, Color colorB)
    {
        if (goHat != null)
        {
            DestroyImmediate(goHat);
        }
        if (itemClothes == null)
        {
            return;
        }

        goHat = CreateOnHead(itemClothes);
        Material material = goHat.GetComponent<MeshRenderer>().material;
        material.SetColor("_ColorHat", colorHat);
        material.SetInt("_IsUseColorMask", itemClothes.PSIClothesGeneral.IsUseColorMask ? 1 : 0);
        if (itemClothes.PSIClothesGeneral.IsUseColorMask)
        {
            material.SetColor("_ColorR", colorR);
            material.SetColor("_ColorG", colorG);
            material.SetColor("_ColorB", colorB);
            material.SetTexture("_TexMask", itemClothes.PSIClothesGeneral.TextureBodyMask);
        }
    }

    public void SetSpecial(ItemClothes itemClothes, Color colorHat)
    {
        if (goSpecial != null)
        {
            DestroyImmediate(goSpecial);
        }
        if (itemClothes == null)
        {
            return;
        }

        goSpecial = CreateOnHead(itemClothes);
        goSpecial.GetComponent<MeshRenderer>().material.SetColor("_ColorHat", colorHat);
    }

    public void SetBodyArmor(ItemBodyArmor itemBodyArmor)
    {
        if (goBodyArmor != null)
        {
            DestroyImmediate(goBodyArmor);
        }
        if (itemBodyArmor == null)
        {
            return;
        }

        goBodyArmor = ItemCreator.TrySpawnItemOnBodyArmornHolder(itemBodyArmor, transformBodyArmorHolder);
    }

    private GameObject CreateOnHead(ItemClothes itemClothes)
    {
        GameObject prefab = itemClothes.PSIClothesGeneral.PrefabClothes;
        GameObject go = Instantiate(prefab, MeshRendererHead.transform.position, MeshRendererHead.transform.rotation);
        go.transform.SetParent(MeshRendererHead.transform);
        go.transform.localPosition = prefab.transform.localPosition;
        go.transform.localRotation = prefab.transform.localRotation;
        go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        return go;
    }
}
