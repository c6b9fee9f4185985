using UnityEngine;

/// <summary>
/// Renders the portrait model into sprites for the UI (colonist and pet portraits). The camera
/// renders only on request, into this class's render texture; its settings are put back after each picture.
/// </summary>
public class PassPortImageCamera : MonoBehaviour
{
    [SerializeField]
    public Camera Camera;

    [SerializeField]
    public PassPortImageModel PassPortImageModel;

    [SerializeField]
    private int imageSize = 128;

    /// <summary>
    /// Field of view of the close portrait (face) and of the far one (head and shoulders).
    /// </summary>
    [SerializeField]
    private float fieldOfViewNear = 20f;

    [SerializeField]
    private float fieldOfViewFar = 35f;

    private RenderTexture renderTexture;

    public void Init()
    {
        renderTexture = new RenderTexture(imageSize, imageSize, 24);
    }

    /// <summary>
    /// Renders the model as it is set up now into a new sprite. The caller destroys the texture of
    /// the sprite it replaces.
    /// </summary>
    public void CreateSprite(ref Sprite sprite, bool isFar)
    {
        RenderTexture targetBefore = Camera.targetTexture;
        float fieldOfViewBefore = Camera.fieldOfView;
        Camera.targetTexture = renderTexture;
        Camera.fieldOfView = isFar ? fieldOfViewFar : fieldOfViewNear;
        Camera.Render();

        RenderTexture activeBefore = RenderTexture.active;
        RenderTexture.active = renderTexture;
        Texture2D texture = new Texture2D(imageSize, imageSize);
        texture.ReadPixels(new Rect(0, 0, imageSize, imageSize), 0, 0);
        texture.Apply();
        RenderTexture.active = activeBefore;

        Camera.targetTexture = targetBefore;
        Camera.fieldOfView = fieldOfViewBefore;

        sprite = CreateSprite(texture);
    }

    /// <summary>
    /// Animal portrait from two masks: mask0 tinted with colorR, mask1 tinted with colorG laid over it
    /// by its alpha.
    /// </summary>
    public void CreateSpriteAnimalColorMask(ref Sprite sprite, Texture2D mask0, Texture2D mask1, Color colorR, Color colorG)
    {
        Color[] pixels0 = mask0.GetPixels();
        Color[] pixels1 = mask1.GetPixels();
        Color[] pixels = new Color[pixels0.Length];

        for (int i = 0; i < pixels.Length; i++)
        {
            Color color0 = pixels0[i] * colorR;
            Color color1 = pixels1[i] * colorG;
            pixels[i] = Color.Lerp(color0, color1, pixels1[i].a);
            pixels[i].a = Mathf.Max(pixels0[i].a, pixels1[i].a);
        }

        Texture2D texture = new Texture2D(mask0.width, mask0.height);
        texture.SetPixels(pixels);
        texture.Apply();

        sprite = CreateSprite(texture);
    }

    private static Sprite CreateSprite(Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
