// Stand-in for the post-processing stack v1 profile (UnityEngine.PostProcessing): the models keep their
// enabled flags and settings structs; no image effect runs.
using System;

namespace UnityEngine.PostProcessing
{
	/// <summary>
	/// The models here have no Reset, which in post-processing stack v1 puts a model's settings
	/// back to its defaults, and enabled is only a stored flag.
	/// </summary>
	public abstract class PostProcessingModel { public bool enabled { get; set; } }

	public sealed class AntialiasingModel : PostProcessingModel
	{
		public enum Method { Fxaa, Taa }
		public enum FxaaPreset { ExtremePerformance, Performance, Default, Quality, ExtremeQuality }
		[Serializable] public struct FxaaSettings { public FxaaPreset preset; }
		[Serializable] public struct Settings { public Method method; public FxaaSettings fxaaSettings; }
		public Settings settings { get; set; } = new Settings { fxaaSettings = new FxaaSettings { preset = FxaaPreset.Default } };
	}

	public sealed class DepthOfFieldModel : PostProcessingModel
	{
		[Serializable] public struct Settings { public float focusDistance, aperture, focalLength; public bool useCameraFov; }
		public Settings settings { get; set; } = new Settings { focusDistance = 10f, aperture = 5.6f, focalLength = 50f };
	}

	public sealed class AmbientOcclusionModel : PostProcessingModel
	{
		[Serializable] public struct Settings { public float intensity, radius; }
		public Settings settings { get; set; }
	}

	public sealed class ColorGradingModel : PostProcessingModel
	{
		public enum Tonemapper { None, ACES, Neutral }
		[Serializable] public struct TonemappingSettings { public Tonemapper tonemapper; public float neutralBlackIn, neutralWhiteIn, neutralBlackOut, neutralWhiteOut, neutralWhiteLevel, neutralWhiteClip; }
		[Serializable] public struct BasicSettings { public float postExposure, temperature, tint, hueShift, saturation, contrast; }
		[Serializable] public struct ChannelMixerSettings { public Vector3 red, green, blue; public int currentEditingChannel; }
		[Serializable] public struct Settings { public TonemappingSettings tonemapping; public BasicSettings basic; public ChannelMixerSettings channelMixer; }
		public Settings settings { get; set; } = new Settings
		{
			tonemapping = new TonemappingSettings { tonemapper = Tonemapper.Neutral, neutralWhiteIn = 10f, neutralWhiteLevel = 5.3f, neutralWhiteClip = 10f },
			basic = new BasicSettings { saturation = 1f, contrast = 1f },
			channelMixer = new ChannelMixerSettings { red = new Vector3(1f, 0f, 0f), green = new Vector3(0f, 1f, 0f), blue = new Vector3(0f, 0f, 1f) },
		};
	}

	public class PostProcessingProfile : ScriptableObject
	{
		public AntialiasingModel antialiasing = new AntialiasingModel();
		public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
		public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
		public ColorGradingModel colorGrading = new ColorGradingModel();
	}
}
