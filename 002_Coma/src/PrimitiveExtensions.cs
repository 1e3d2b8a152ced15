/*
 * Conversion shorthands over System.Convert, which rounds floats to the nearest integer with ties
 * to even and throws OverflowException when a value does not fit in an int.
 */
using System;

namespace Coma
{
	public static class IntExtensions
	{
		public static float ToFloat(this int e)
		{
			return Convert.ToSingle(e);
		}
	}

	public static class LongExtensions
	{
		public static int ToInt(this long e)
		{
			return Convert.ToInt32(e);
		}
	}

	public static class FloatExtentions
	{
		public static int ToInt(this float e)
		{
			return Convert.ToInt32(e);
		}
		public static float DivideBy(this float e, float divider)
		{
			// A zero divisor gives float.MaxValue whatever the sign, so (-5f).DivideBy(0) is
			// float.MaxValue.
			return divider != 0 ? e / divider : float.MaxValue;
		}
	}
}
