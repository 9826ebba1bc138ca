// Stand-in for UnityEngine.Rendering.PostProcessing (Post Processing Stack v2): volumes, profiles, effect settings and their parameters (stored; nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    public abstract class ParameterOverride
    {
        public bool overrideState;
    }

    [Serializable]
    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;
        public ParameterOverride() : this(default, false) { }
        public ParameterOverride(T value) : this(value, false) { }
        public ParameterOverride(T value, bool overrideState) { this.value = value; this.overrideState = overrideState; }
        public void Override(T x) { overrideState = true; value = x; }
        public static implicit operator T(ParameterOverride<T> prop) => prop.value;
    }

    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
    [Serializable] public sealed class IntParameter : ParameterOverride<int> { }
    [Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
    [Serializable] public sealed class ColorParameter : ParameterOverride<Color> { }
    [Serializable] public sealed class Vector2Parameter : ParameterOverride<Vector2> { }
    [Serializable] public sealed class Vector4Parameter : ParameterOverride<Vector4> { }
    [Serializable] public sealed class TextureParameter : ParameterOverride<Texture> { }

    public abstract class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { value = false };
        public virtual bool IsEnabledAndSupported(PostProcessRenderContext context) => enabled.value;
        // Every ParameterOverride field of the effect.
        internal IEnumerable<ParameterOverride> Parameters => GetType().GetFields().Where(f => typeof(ParameterOverride).IsAssignableFrom(f.FieldType)).Select(f => (ParameterOverride)f.GetValue(this)).Where(p => p != null);
        public void SetAllOverridesTo(bool state, bool excludeEnabled = true) { foreach (var p in Parameters) if (!(excludeEnabled && p == enabled)) p.overrideState = state; }
    }

    /// <summary>
    /// Carries only the camera; the package's context also holds the command buffer, the source and
    /// destination targets and more.
    /// </summary>
    public sealed class PostProcessRenderContext { public Camera camera { get; set; } }

    public sealed class Bloom : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter(), threshold = new FloatParameter { value = 1f }, softKnee = new FloatParameter { value = 0.5f }, diffusion = new FloatParameter { value = 7f }, anamorphicRatio = new FloatParameter();
        public ColorParameter color = new ColorParameter { value = Color.white };
        public BoolParameter fastMode = new BoolParameter();
        public TextureParameter dirtTexture = new TextureParameter();
        public FloatParameter dirtIntensity = new FloatParameter();
    }
    public sealed class DepthOfField : PostProcessEffectSettings
    {
        public FloatParameter focusDistance = new FloatParameter { value = 10f }, aperture = new FloatParameter { value = 5.6f }, focalLength = new FloatParameter { value = 50f };
    }
    public sealed class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter temperature = new FloatParameter(), tint = new FloatParameter(), hueShift = new FloatParameter(), saturation = new FloatParameter(), contrast = new FloatParameter(), postExposure = new FloatParameter(), brightness = new FloatParameter();
        public ColorParameter colorFilter = new ColorParameter { value = Color.white };
    }
    public sealed class Vignette : PostProcessEffectSettings
    {
        public ColorParameter color = new ColorParameter { value = Color.black };
        public Vector2Parameter center = new Vector2Parameter { value = new Vector2(0.5f, 0.5f) };
        public FloatParameter intensity = new FloatParameter(), smoothness = new FloatParameter { value = 0.2f }, roundness = new FloatParameter { value = 1f }, opacity = new FloatParameter { value = 1f };
        public BoolParameter rounded = new BoolParameter();
    }
    public sealed class MotionBlur : PostProcessEffectSettings
    {
        public FloatParameter shutterAngle = new FloatParameter { value = 270f };
        public IntParameter sampleCount = new IntParameter { value = 10 };
    }
    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter(), thicknessModifier = new FloatParameter { value = 1f }, radius = new FloatParameter { value = 0.25f };
        public ColorParameter color = new ColorParameter { value = Color.black };
    }
    public sealed class ChromaticAberration : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
        public BoolParameter fastMode = new BoolParameter();
        public TextureParameter spectralLut = new TextureParameter();
    }
    public sealed class Grain : PostProcessEffectSettings
    {
        public BoolParameter colored = new BoolParameter { value = true };
        public FloatParameter intensity = new FloatParameter(), size = new FloatParameter { value = 1f }, lumContrib = new FloatParameter { value = 0.8f };
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
        public bool isDirty = true;

        public T AddSettings<T>() where T : PostProcessEffectSettings => (T)AddSettings(typeof(T));
        public PostProcessEffectSettings AddSettings(Type type)
        {
            if (HasSettings(type)) throw new InvalidOperationException("Effect already exists in the stack");
            var e = (PostProcessEffectSettings)CreateInstance(type);
            e.name = type.Name;
            return AddSettings(e);
        }
        public PostProcessEffectSettings AddSettings(PostProcessEffectSettings effect) { settings.Add(effect); isDirty = true; return effect; }
        public void RemoveSettings<T>() where T : PostProcessEffectSettings => RemoveSettings(typeof(T));
        /// <summary>
        /// Removes every effect of exactly this type and marks the profile dirty even when nothing
        /// matched; the package's RemoveSettings throws InvalidOperationException when the type is
        /// absent.
        /// </summary>
        public void RemoveSettings(Type type) { settings.RemoveAll(s => s.GetType() == type); isDirty = true; }
        public bool HasSettings<T>() where T : PostProcessEffectSettings => HasSettings(typeof(T));
        public bool HasSettings(Type type) => settings.Any(s => s != null && s.GetType() == type);
        public T GetSetting<T>() where T : PostProcessEffectSettings => settings.OfType<T>().FirstOrDefault();
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings { outSetting = GetSetting<T>(); return outSetting != null; }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        public float blendDistance, weight = 1f, priority;
        PostProcessProfile m_Internal;

        // Like the package: the first read gives this volume its own copy of the shared profile.
        public PostProcessProfile profile
        {
            get
            {
                if (m_Internal == null)
                {
                    m_Internal = ScriptableObject.CreateInstance<PostProcessProfile>();
                    if (sharedProfile != null)
                    {
                        m_Internal.name = sharedProfile.name;
                        foreach (var s in sharedProfile.settings) if (s != null) m_Internal.settings.Add(Instantiate(s));
                    }
                }
                return m_Internal;
            }
            set => m_Internal = value;
        }
        public bool HasInstantiatedProfile() => m_Internal != null;
    }

    public sealed class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing { None, FastApproximateAntialiasing, SubpixelMorphologicalAntialiasing, TemporalAntialiasing }
        public Transform volumeTrigger;
        public LayerMask volumeLayer;
        public Antialiasing antialiasingMode;
        public bool stopNaNPropagation = true, finalBlitToCameraTarget;
        // Stand-in only: how many times the temporal history was reset.
        public int historyResets { get; private set; }
        /// <summary>
        /// Only counts the call, since nothing is rendered; the package flags the temporal
        /// antialiasing history to be rebuilt on the next frame.
        /// </summary>
        public void ResetHistory() => historyResets++;
    }
}
