// Stand-in for Unity's post-processing stack (UnityEngine.Rendering.PostProcessing: PostProcessLayer, PostProcessVolume, PostProcessProfile and effect settings): not the stack; keeps the values set on it, draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class ParameterOverride<T>
    {
        public bool overrideState;
        public T value;

        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }
    }

    [Serializable]
    public sealed class BoolParameter : ParameterOverride<bool>
    {
    }

    [Serializable]
    public sealed class FloatParameter : ParameterOverride<float>
    {
    }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter { value = true };
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }

    public sealed class DepthOfField : PostProcessEffectSettings
    {
        public FloatParameter focusDistance = new FloatParameter();
        public FloatParameter aperture = new FloatParameter();
        public FloatParameter focalLength = new FloatParameter();
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        // The profile asset's effects; the example or a test fills it as the asset would.
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings setting in settings)
            {
                if (setting is T found)
                {
                    outSetting = found;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }

        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            T found;
            TryGetSettings(out found);
            return found;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        /// <summary>
        /// A plain field in this stub, so reading it gives the assigned profile asset itself and
        /// edits reach every volume that shares it; in the post-processing stack, profile is a
        /// property that makes and returns a per-volume copy of sharedProfile.
        /// </summary>
        public PostProcessProfile profile;
    }

    [Serializable]
    public sealed class SubpixelMorphologicalAntialiasing
    {
        public enum Quality
        {
            Low
        }

        public Quality quality;
    }

    [Serializable]
    public sealed class TemporalAntialiasing
    {
        public float jitterSpread;
        public float stationaryBlending;
        public float motionBlending;
        public float sharpness;
    }

    [Serializable]
    public sealed class FastApproximateAntialiasing
    {
        public bool fastMode;
    }

    public sealed class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing
        {
            None,
            FastApproximateAntialiasing,
            SubpixelMorphologicalAntialiasing,
            TemporalAntialiasing
        }

        public Antialiasing antialiasingMode;
        public SubpixelMorphologicalAntialiasing subpixelMorphologicalAntialiasing = new SubpixelMorphologicalAntialiasing();
        public TemporalAntialiasing temporalAntialiasing = new TemporalAntialiasing();
        public FastApproximateAntialiasing fastApproximateAntialiasing = new FastApproximateAntialiasing();
    }
}
