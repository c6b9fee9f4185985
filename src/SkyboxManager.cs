/*
 * Blends sky, ground, atmosphere and cloud values between the previous and next weather for the
 * current time and transition factor, then writes them into the skybox and cloud materials. Init
 * and Load only store the two weather infos and sync the custom skybox renderer with settings;
 * UpdateSkyboxManager must then run to push values. Each value is a Lerp of both weathers'
 * DaySection evaluation at time, so factor 0 gives the previous weather and 1 the next.
 */
using UnityEngine;

public class SkyboxManager : MonoBehaviour
{
    //Inspector
    [SerializeField] public Material MaterialSkyBox = default(Material);
    [SerializeField] public Material MaterialSkyBox2 = default(Material);
    [SerializeField] public MeshRenderer MeshRendererSkyBox2 = default(MeshRenderer);
    [SerializeField] public CloudController CloudController = default(CloudController);

    public SkyBoxColorInfo SkyBoxColorInfoInfoPrev;
    public SkyBoxColorInfo SkyBoxColorInfoInfoNext;

    public Color ColorSkyTint;
    public Color ColorGroundTint;

    public float AtmosphereThickness;
    public float AtmosphereExposure;

    public Color ColorClouds;

    public void Init(Weather weatherPrev, Weather weatherNext)
    {
        this.SkyBoxColorInfoInfoPrev = weatherPrev.SkyBoxColorInfo;
        this.SkyBoxColorInfoInfoNext = weatherNext.SkyBoxColorInfo;

        this.SetCustomSkyBoxEnabled();
    }

    public void Load(Weather weatherPrev, Weather weatherNext)
    {
        this.SkyBoxColorInfoInfoPrev = weatherPrev.SkyBoxColorInfo;
        this.SkyBoxColorInfoInfoNext = weatherNext.SkyBoxColorInfo;

        this.SetCustomSkyBoxEnabled();
    }

    public void SetNewWeather(Weather weatherPrev, Weather weatherNext)
    {
        this.SkyBoxColorInfoInfoPrev = weatherPrev.SkyBoxColorInfo;
        this.SkyBoxColorInfoInfoNext = weatherNext.SkyBoxColorInfo;
    }

    //CALL
    public void UpdateSkyboxManager(float time, float factor)
    {
        this.UpdateValues(time, factor);
        this.UpdateCloudController(time, factor);
    }

    //CALL
    public void UpdateValues(float time, float factor)
    {
        this.ColorSkyTint = Color.Lerp(this.SkyBoxColorInfoInfoPrev.DSColorSkyTint.Evaluate(time), this.SkyBoxColorInfoInfoNext.DSColorSkyTint.Evaluate(time), factor);
        this.ColorGroundTint = Color.Lerp(this.SkyBoxColorInfoInfoPrev.DSColorGroundTint.Evaluate(time), this.SkyBoxColorInfoInfoNext.DSColorGroundTint.Evaluate(time), factor);

        this.AtmosphereThickness = Mathf.Lerp(this.SkyBoxColorInfoInfoPrev.DSAtmosphereThickness.Evaluate(time), this.SkyBoxColorInfoInfoNext.DSAtmosphereThickness.Evaluate(time), factor);
        this.AtmosphereExposure = Mathf.Lerp(this.SkyBoxColorInfoInfoPrev.DSAtmosphereExposure.Evaluate(time), this.SkyBoxColorInfoInfoNext.DSAtmosphereExposure.Evaluate(time), factor);

        this.MaterialSkyBox.SetColor("_SkyTint", this.ColorSkyTint);
        this.MaterialSkyBox.SetColor("_GroundColor", this.ColorGroundTint);
        this.MaterialSkyBox.SetFloat("_AtmosphereThickness", this.AtmosphereThickness);
        this.MaterialSkyBox.SetFloat("_Exposure", this.AtmosphereExposure);

        // The second skybox's base color follows the ground tint.
        this.MaterialSkyBox2.SetColor("_ColorBase", this.ColorGroundTint);
    }

    //CALL
    public void UpdateCloudController(float time, float factor)
    {
        // With clouds off in settings, the renderer is disabled and no cloud color is computed.
        if (Settings.CLOUDS == 0)
        {
            if (this.CloudController.MeshRenderer.enabled)
            {
                this.CloudController.MeshRenderer.enabled = false;
            }

            return;
        }

        // The enabled state is checked first so it is written only on a change.
        if (!this.CloudController.MeshRenderer.enabled)
        {
            this.CloudController.MeshRenderer.enabled = true;
        }

        this.ColorClouds = Color.Lerp(this.SkyBoxColorInfoInfoPrev.DSColorClouds.Evaluate(time), this.SkyBoxColorInfoInfoNext.DSColorClouds.Evaluate(time), factor);
        this.CloudController.MaterialShader.SetColor("_Color", this.ColorClouds);
        // The same time value also drives the shader's _ShiftFac.
        this.CloudController.MaterialShader.SetFloat("_ShiftFac", time);
    }

    public void SetCustomSkyBoxEnabled()
    {
        // Runs only from Init and Load, so a settings change takes effect on the next of those.
        this.MeshRendererSkyBox2.enabled = Settings.IS_CUSTOM_SKYBOX;
    }

    public void LateUpdatePlayerPosition(Vector3 position)
    {
        // The skybox follows the position horizontally, pinned at y 0. The clouds follow on all
        // axes, YOffSetCamera above.
        this.transform.position = new Vector3(position.x, 0, position.z);

        this.CloudController.TransformThis.position = new Vector3(position.x, position.y + this.CloudController.YOffSetCamera, position.z);
    }
}
