using System;

namespace Coma
{
	/// <summary>
	/// Enum conversions and flag tests. A flag test compares the bits, so values of different enum
	/// types may be mixed.
	/// </summary>
	public static class EnumExtensions
	{
		public static T ToEnum<T>(this int value)
		{
			return (T)Enum.ToObject(typeof(T), value);
		}

		/// <summary>
		/// The member of that name; an unknown name throws.
		/// </summary>
		public static T ToEnum<T>(this string name, bool ignoreCase = false)
		{
			return (T)Enum.Parse(typeof(T), name, ignoreCase);
		}

		public static int ToInt(this Enum value)
		{
			return Convert.ToInt32(value);
		}

		/// <summary>
		/// Whether every bit of the flag is set.
		/// </summary>
		public static bool Has(this Enum value, Enum flag)
		{
			long bits = Convert.ToInt64(flag);
			return (Convert.ToInt64(value) & bits) == bits;
		}

		public static bool HasNot(this Enum value, Enum flag)
		{
			return !value.Has(flag);
		}

		/// <summary>
		/// Whether any bit of any of the flags is set.
		/// </summary>
		public static bool HasAnyone(this Enum value, params Enum[] flags)
		{
			long bits = Convert.ToInt64(value);
			return Array.Exists(flags, flag => (bits & Convert.ToInt64(flag)) != 0);
		}
	}
}
