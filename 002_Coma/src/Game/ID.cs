/*
 * A serializable actor reference kept as a string id and resolved through IDManager on each
 * access; conversions from string or actor build it, with null becoming empty.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Coma.Game {
	[System.Serializable]
	public class ID<T> where T : Actor {
		public string id = string.Empty;

		protected ID() { }
		protected ID (string id) {
			this.id = id ?? string.Empty;
		}

		/// <summary>
		/// Ignored by JSON so that only the id is serialized.
		/// </summary>
		[JsonIgnore]
		public T instance {
			get { return IDManager.Get (id) as T; }
		}

		public static implicit operator ID<T> (string id) {
			return new ID<T> (id);
		}

		public static implicit operator ID<T> (T actor) {
			return new ID<T> (actor != null ? actor.id : string.Empty);
		}

		public static implicit operator T (ID<T> e) {
			return IDManager.Get (e.id) as T;
		}
	}
}
