// Stand-in for the Unity engine's Standard Assets image effects (global namespace): they hold their settings and draw nothing.
using UnityEngine;

public partial class PostEffectsBase : MonoBehaviour { }
public partial class ImageEffectBase : MonoBehaviour { }
public partial class SepiaToneEffect : ImageEffectBase { }

public partial class Bloom : PostEffectsBase
{
	public enum BloomQuality { Cheap = 0, High = 1 }
	public enum BloomScreenBlendMode { Screen = 0, Add = 1 }
	public enum TweakMode { Basic = 0, Complex = 1 }
	public enum HDRBloomMode { Auto = 0, On = 1, Off = 2 }
	public BloomQuality quality = BloomQuality.High;
	public BloomScreenBlendMode screenBlendMode = BloomScreenBlendMode.Add;
	public TweakMode tweakMode;
	public HDRBloomMode hdr;
	public float bloomIntensity = 0.5f;
	public float bloomThreshhold = 0.5f;
	public int bloomBlurIterations = 2;
}

public partial class ColorCorrectionCurves : PostEffectsBase
{
	public enum ColorCorrectionMode { Simple = 0, Advanced = 1 }
	public AnimationCurve redChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public AnimationCurve greenChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public AnimationCurve blueChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public float saturation = 1f;
	public ColorCorrectionMode mode;
	public bool selectiveCc;
}
