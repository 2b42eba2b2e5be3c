using UnityEngine;

namespace Helpers {
    /// <summary>
    /// Small maths helpers shared by the scripts.
    /// </summary>
    public class HelperFunctions {
        /// <summary>
        /// Maps value from inMin..inMax onto outMin..outMax and clamps it there; outMin may be the
        /// larger end, e.g. 0..20 onto 1.9..1 gives 1.45 at 10.
        /// </summary>
        public static float scaleClamp(float value, float inMin, float inMax, float outMin, float outMax) {
            float scaled = outMin + (value - inMin) / (inMax - inMin) * (outMax - outMin);
            return Mathf.Clamp(scaled, Mathf.Min(outMin, outMax), Mathf.Max(outMin, outMax));
        }
    }
}
