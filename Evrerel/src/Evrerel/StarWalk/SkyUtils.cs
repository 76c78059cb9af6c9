using UnityEngine;

namespace Evrerel.StarWalk
{
    public static class SkyUtils
    {
        static readonly float[] bvs = { -0.3f, 0f, 0.6f, 2f };
        static readonly Color[] colors = {
            new Color(0.6f, 0.7f, 1f), new Color(1f, 1f, 1f), new Color(1f, 0.9f, 0.5f), new Color(1f, 0.35f, 0.2f)
        };

        // Star colour from its B-V colour index: blue-white, white, yellow, red, between them linear,
        // beyond the ends the end colour.
        public static Color ColorFromBV(float bv)
        {
            int i = 1;
            while (i < bvs.Length - 1 && bv > bvs[i]) i++;
            return Color.Lerp(colors[i - 1], colors[i], (bv - bvs[i - 1]) / (bvs[i] - bvs[i - 1]));
        }
    }
}
