using System;
using System.Collections.Generic;

namespace Coma
{
	/// <summary>
	/// The named values a scene hands to the next one, written with a collection initialiser.
	/// </summary>
	public class SceneParam : Dictionary<string, object>
	{
		public bool Contains(string key)
		{
			return ContainsKey(key);
		}

		/// <summary>
		/// The value under the key as T; a missing key gives defaultValue. An enum stored where an
		/// int is read (or the other way) is converted, e.g. { "Mode", GameModeType.Raid } read as int.
		/// </summary>
		public T Get<T>(string key, T defaultValue = default(T))
		{
			object value;
			if (!TryGetValue(key, out value) || value == null)
			{
				return defaultValue;
			}
			if (value is T)
			{
				return (T)value;
			}
			if (typeof(T).IsEnum)
			{
				return (T)Enum.ToObject(typeof(T), value);
			}
			return (T)Convert.ChangeType(value, typeof(T));
		}
	}
}
