using UnityEngine;

namespace Coma.Game
{
	/// <summary>
	/// Ground-plane measures: the height (y) is left out.
	/// </summary>
	public static class Vector3Extensions
	{
		public static float FlatDistance(this Vector3 a, Vector3 b)
		{
			return new Vector2(a.x - b.x, a.z - b.z).magnitude;
		}

		public static Vector3 FlatNormal(this Vector3 v)
		{
			return new Vector3(v.x, 0f, v.z).normalized;
		}
	}
}
