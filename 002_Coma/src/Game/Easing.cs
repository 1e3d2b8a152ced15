using UnityEngine;

namespace Coma.Game
{
	/// <summary>
	/// Easing curves: the value between start and end at t from 0 to 1.
	/// </summary>
	public static class Easing
	{
		public enum Type
		{
			EaseOutExpo,
		}

		public static float GetValue(Type type, float start, float end, float t)
		{
			// EaseOutExpo: fast at first, then slowing; 1 - 2^(-10t), exactly end at t = 1.
			return t >= 1f ? end : start + (end - start) * (1f - Mathf.Pow(2f, -10f * t));
		}
	}
}
