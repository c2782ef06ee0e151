// Stand-in for the Standard Assets ImageEffects add-on: the components keep the fields src/ sets and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour { }
    public class BlurOptimized : PostEffectsBase
    {
        public float blurSize = 3.0f;
        public int blurIterations = 2;
    }
    public class BloomOptimized : PostEffectsBase { }
    public class Blur : PostEffectsBase { }
    public class Bloom : PostEffectsBase { }
}
