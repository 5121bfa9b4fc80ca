// Stands in for UnityEngine.Random: int Range excludes max, float Range and value include both ends.
namespace UnityEngine
{
	public static partial class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed) { random = new System.Random(seed); }

		public static float value { get { return (float)(random.Next(0x1000001) / (double)0x1000000); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return random.Next(min, max);
			}
			// Unity answers min when equal, and a value in (max, min] when reversed
			return min == max ? min : min - random.Next(0, min - max);
		}
	}
}
