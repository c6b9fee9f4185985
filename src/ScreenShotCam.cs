using UnityEngine;

/// <summary>
/// Takes the picture stored with a save game: renders the main camera's view into a texture.
/// </summary>
public class ScreenShotCam : MonoBehaviour
{
    [SerializeField]
    public Camera Camera;

    [SerializeField]
    private int width = 480;

    [SerializeField]
    private int height = 270;

    public Texture2D TakeShotTexSave()
    {
        // Seen from where the player looks; the layers follow the main camera's (see BuildPowerManager).
        Transform transformMain = MainManager.MainCamera.Camera.transform;
        Camera.transform.position = transformMain.position;
        Camera.transform.rotation = transformMain.rotation;

        RenderTexture renderTexture = new RenderTexture(width, height, 24);
        RenderTexture targetBefore = Camera.targetTexture;
        Camera.targetTexture = renderTexture;
        Camera.Render();

        RenderTexture activeBefore = RenderTexture.active;
        RenderTexture.active = renderTexture;
        Texture2D texture = new Texture2D(width, height);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();
        RenderTexture.active = activeBefore;

        Camera.targetTexture = targetBefore;
        Destroy(renderTexture);
        return texture;
    }
}
