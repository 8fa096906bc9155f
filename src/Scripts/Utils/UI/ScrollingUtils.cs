using UnityEngine;
using Utils.Math;

namespace Utils.UI
{
    public static class ScrollingUtils
    {
        /// <summary>
        /// Calculates the scrollbar position for current item [0..1] (returns normalized vertical scroll factor in unity coordinates [1..0])
        /// so that the whole item is visible and as centered as possible.
        /// </summary>
        /// <param name="n">the currently selected item global index</param>
        /// <param name="numItems">total number of items</param>
        /// <param name="itemHeight">item height in world units (position delta between rows)</param>
        /// <param name="viewportHeight">visible viewport height in world units</param>
        /// <returns></returns>
        public static float NthItemVScrollFactor(int n, int numItems, float itemHeight, float viewportHeight)
        {
            if (numItems <= 0)
            {
                return 0.0f;
            }
            float rangeWidth = viewportHeight / (2 * itemHeight);
            return 1 - Mathf.Clamp01(LinearTransformUtils.ToScaledNegSpace(n, numItems, rangeWidth));
        }

    }
}
