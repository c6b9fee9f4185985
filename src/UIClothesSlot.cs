/*
 * Shows a clothing or hair sprite through a per-slot material whose shader takes a texture, three
 * tint colors and, for clothes, a flag for coloring the texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClothesSlot : UIMainSelectButtonPanelScript
{
    [SerializeField]
    Image imageItem;

    [SerializeField]
    Material materialSpriteClothes;

    public void Init()
    {
        // Replaces the serialized reference with a copy so the SetTexture and SetColor calls in
        // ReInit change only this slot; Init must run before either ReInit.
        materialSpriteClothes = new Material(materialSpriteClothes);

        imageItem.material = materialSpriteClothes;

        imageItem.color = Color.black;
    }

    public void ReInit(ItemClothes item, Color32 cr, Color32 cg, Color32 cb)
    {
        // A null item hides the image and leaves the material as it was.
        if (item == null)
        {
            imageItem.enabled = false;
            return;
        }

        imageItem.enabled = true;
        imageItem.sprite = item.PSIClothesGeneral.SpriteSprite;
        materialSpriteClothes.SetTexture("_MainTex", item.PSIClothesGeneral.TextureSprite);
        materialSpriteClothes.SetColor("_ColorR", cr);
        materialSpriteClothes.SetColor("_ColorG", cg);
        materialSpriteClothes.SetColor("_ColorB", cb);

        materialSpriteClothes.SetInt("_IsColorTexture", item.PSIClothesGeneral.IsDisableTextureColor ? 0 : 1);
    }

    /// <summary>
    /// Hair does not set _IsColorTexture, so the slot keeps the value from the last clothes item
    /// shown in it, or the material's own value.
    /// </summary>
    public void ReInit(NpcHairSet item, Color32 cr, Color32 cg, Color32 cb)
    {
        if (item == null)
        {
            imageItem.enabled = false;
            return;
        }

        imageItem.enabled = true;
        imageItem.sprite = item.SpriteSprite;
        materialSpriteClothes.SetTexture("_MainTex", item.TextureSprite);
        materialSpriteClothes.SetColor("_ColorR", cr);
        materialSpriteClothes.SetColor("_ColorG", cg);
        materialSpriteClothes.SetColor("_ColorB", cb);
    }
}
