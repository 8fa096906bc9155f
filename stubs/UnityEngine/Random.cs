// Stand-in for the Unity engine (Random), written for this project.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random s_random = new System.Random();

		public static int Range(int minInclusive, int maxExclusive)
		{
			return maxExclusive > minInclusive ? s_random.Next(minInclusive, maxExclusive) : minInclusive;
		}

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (float)s_random.NextDouble() * (maxInclusive - minInclusive);
		}
	}
}
