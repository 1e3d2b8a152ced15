using System.Collections.Generic;

namespace Coma
{
	public static partial class Extensions
	{
		/// <summary>
		/// The dictionary's values as an array, e.g. the patch files of a patch list.
		/// </summary>
		public static V[] ToArray<K, V>(this Dictionary<K, V> dictionary)
		{
			V[] values = new V[dictionary.Count];
			dictionary.Values.CopyTo(values, 0);
			return values;
		}

		/// <summary>
		/// The dictionary's values as a list, e.g. the merged rewards by resource type.
		/// </summary>
		public static List<V> ToList<K, V>(this Dictionary<K, V> dictionary)
		{
			return new List<V>(dictionary.Values);
		}

		/// <summary>
		/// Fills the array with the numbers from first to last in order, e.g. Fill(0, 3) gives
		/// 0, 1, 2, 3.
		/// </summary>
		public static void Fill(this int[] array, int first, int last)
		{
			for (int i = 0; i <= last - first && i < array.Length; ++i)
				array[i] = first + i;
		}
	}
}
