using UnityEngine;

namespace Utils.Math
{
    public static class LinearTransformUtils
    {
        public static void PerpVectorXZ(Vector3 a, Vector3 b, float length, ref Vector3 result)
        {
            float dx = b.x - a.x;
            float dz = b.z - a.z;
            float distance = (float)System.Math.Sqrt(dx * dx + dz * dz);
            float k = distance > 0f ? length / distance : 0f;
            result = new Vector3(-dz * k, 0f, dx * k);
        }

        // Maps item n (centre at n + 0.5) to [0..1] over the scroll range of numItems rows
        // when the view shows 2 * rangeWidth rows; out of range before clamping near the ends.
        public static float ToScaledNegSpace(int n, int numItems, float rangeWidth)
        {
            float range = numItems - 2f * rangeWidth;
            return range > 0f ? (n + 0.5f - rangeWidth) / range : 0f;
        }
    }
}
