// Stand-in for the Standard Assets ImageEffects add-on: the components keep the fields src/ sets and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour { }
    public class BlurOptimized : PostEffectsBase
    {
        public float blurSize = 3.0f;
        public int blurIterations = 2;
        public int downsample = 1;
    }
    public class BloomOptimized : PostEffectsBase
    {
        public float threshold = 0.25f, intensity = 0.75f, blurSize = 1.0f;
        public int blurIterations = 1;
    }
    public class Blur : PostEffectsBase
    {
        public int iterations = 3;
        public float blurSpread = 0.6f;
    }
    public class Bloom : PostEffectsBase
    {
        public float bloomIntensity = 0.5f, bloomThreshold = 0.5f;
    }
}
