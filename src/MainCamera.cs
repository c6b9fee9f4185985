/*
 * Applies the graphics options from Settings to the camera's post-processing profile. SetAll runs
 * each setter once, and each setter can also be called alone when one option changes. Every setter
 * copies a settings block from the profile, edits some fields and assigns the block back, so a
 * change only takes effect on that assignment. The three colour-grading setters share one block
 * but each writes only its own fields, so they keep each other's values whatever their order.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public partial class MainCamera : MonoBehaviour
{
    [SerializeField]
    public Camera Camera;

    [SerializeField]
    public PostProcessingProfile PostProcessingProfile;

    // Depth of field ranges (x at setting 0, y at 1): focus distance, aperture, focal length.
    private Vector2 DOF_FD;
    private Vector2 DOF_A;
    private Vector2 DOF_FL;

    public MainCamera()
    {
        this.DOF_FD = new Vector2(20f, 50f);
        this.DOF_A = new Vector2(0.05f, 0.25f);
        this.DOF_FL = new Vector2(19f, 65f);
    }

    public void SetAll()
    {
        this.SetFXAA();

        this.SetDOFEnabled();
        this.SetDOFValue();

        this.SetToneMapping();
        this.SetColorGrading();
        this.SetColorGradingExposure();
    }

    public void SetFXAA()
    {
        if (Settings.FXAA == 0)
        {
            this.PostProcessingProfile.antialiasing.enabled = false;
        }
        else
        {
            this.PostProcessingProfile.antialiasing.enabled = true;
            var FxaaSettings = this.PostProcessingProfile.antialiasing.settings;
            // Setting 0 turns FXAA off; any higher value n selects preset n-1, so 1 selects the
            // first preset, and n must stay within the enum's range to name a defined preset.
            FxaaSettings.fxaaSettings.preset = (AntialiasingModel.FxaaPreset)(Settings.FXAA - 1);
            this.PostProcessingProfile.antialiasing.settings = FxaaSettings;
        }
    }

    public void SetDOFEnabled()
    {
        if (Settings.DEPTHOFFIELD == 0)
        {
            this.PostProcessingProfile.depthOfField.enabled = false;
        }
        else
        {
            this.PostProcessingProfile.depthOfField.enabled = true;
        }
    }

    public void SetDOFValue()
    {
        // Interpolates linearly between each range's ends; e.g. 0.5 gives focus distance
        // 20+30×0.5=35, aperture 0.15 and focal length 42. Values outside 0 to 1 extrapolate past
        // the ranges.
        float value = Settings.DEPTHOFFIELD_VALUE;

        float dofFD = this.DOF_FD.x + (this.DOF_FD.y - this.DOF_FD.x) * value;
        float dofA = this.DOF_A.x + (this.DOF_A.y - this.DOF_A.x) * value;
        float dofFL = this.DOF_FL.x + (this.DOF_FL.y - this.DOF_FL.x) * value;

        // Runs whether or not depth of field is enabled, so the values are in place when it is
        // switched on.
        var dofSettings = this.PostProcessingProfile.depthOfField.settings;
        dofSettings.focusDistance = dofFD;
        dofSettings.aperture = dofA;
        dofSettings.focalLength = dofFL;
        this.PostProcessingProfile.depthOfField.settings = dofSettings;
    }

    public void SetToneMapping()
    {
        // TONEMAPPING indexes the container list and must be in range; 0 selects no tonemapper and
        // any other index selects Neutral, though the container's neutral values are copied either
        // way.
        var container = Settings.GraphicsToneMappingContainers[Settings.TONEMAPPING];

        var cgSettings = this.PostProcessingProfile.colorGrading.settings;
        cgSettings.tonemapping.tonemapper = Settings.TONEMAPPING == 0 ? ColorGradingModel.Tonemapper.None : ColorGradingModel.Tonemapper.Neutral;
        cgSettings.tonemapping.neutralBlackIn = container.BlackIn;
        cgSettings.tonemapping.neutralWhiteIn = container.WhiteIn;
        cgSettings.tonemapping.neutralBlackOut = container.BlackOut;
        cgSettings.tonemapping.neutralWhiteOut = container.WhiteOut;
        cgSettings.tonemapping.neutralWhiteClip = container.WhiteClip;
        cgSettings.tonemapping.neutralWhiteLevel = container.WhiteLevel;
        this.PostProcessingProfile.colorGrading.settings = cgSettings;
    }

    public void SetColorGradingExposure()
    {
        // COLOREXPOSURE must be a valid index; only post-exposure is changed.
        var container = Settings.GraphicsColorGradiendContainersExposure[Settings.COLOREXPOSURE];

        var cgSettings = this.PostProcessingProfile.colorGrading.settings;
        cgSettings.basic.postExposure = container.PostExposure;
        this.PostProcessingProfile.colorGrading.settings = cgSettings;
    }

    public void SetColorGrading()
    {
        // COLORGRADING indexes the preset containers and must be in range; each channel-mixer row
        // takes its x, y and z from the container's matching channel fields.
        var container = Settings.GraphicsColorGradiendContainers[Settings.COLORGRADING];

        var cgSettings = this.PostProcessingProfile.colorGrading.settings;
        cgSettings.basic.temperature = container.Temperature;
        cgSettings.basic.tint = container.Tint;
        cgSettings.basic.hueShift = container.HueShift;
        cgSettings.basic.saturation = container.Saturation;
        cgSettings.basic.contrast = container.Contrast;

        cgSettings.channelMixer.red.x = container.ChannelRX;
        cgSettings.channelMixer.red.y = container.ChannelRY;
        cgSettings.channelMixer.red.z = container.ChannelRZ;

        cgSettings.channelMixer.green.x = container.ChannelGX;
        cgSettings.channelMixer.green.y = container.ChannelGY;
        cgSettings.channelMixer.green.z = container.ChannelGZ;

        cgSettings.channelMixer.blue.x = container.ChannelBX;
        cgSettings.channelMixer.blue.y = container.ChannelBY;
        cgSettings.channelMixer.blue.z = container.ChannelBZ;

        this.PostProcessingProfile.colorGrading.settings = cgSettings;
    }
}
