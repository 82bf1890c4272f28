using UnityEngine;

public class QuatMath
{
	/// <summary>
	/// Eases in over [0, k1], runs straight between and eases out over [k2, 1]; gives 0 at 0, 1 at
	/// 1, and t itself for k1 = 0, k2 = 1.
	/// </summary>
	public static float Ease(float t, float k1, float k2)
	{
		// Speed rises over [0, k1], holds s, and falls over [k2, 1]; the area under it is 1.
		float s = 2.0f / (1.0f + k2 - k1);
		if (t < k1)
			return s * t * t / (2.0f * k1);
		if (t <= k2)
			return s * (t - k1 * 0.5f);
		float o = t - k2;
		return s * (k2 - k1 * 0.5f + o - o * o / (2.0f * (1.0f - k2)));
	}
}
