// Stand-in for Unity's AnimationCurve. Nothing makes a curve with keys here (the game's curves are set in the
// editor), so a curve has none and evaluates to 0, as Unity's empty curve does.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        public float Evaluate(float time)
        {
            return 0f;
        }
    }
}
