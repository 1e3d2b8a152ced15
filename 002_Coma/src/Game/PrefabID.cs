/*
 * Typed prefab references that store an asset uri, with path derived through Extract and name
 * taken from the file name.
 */
using System.IO;
using UnityEngine;

namespace Coma.Game {
	public abstract class PrefabID {
		public string uri;

		protected PrefabID () { }

		public string path { get { return uri.Extract ("Assets/Resources/", "."); } }
		/// <summary>
		/// Example: "Assets/Resources/Actors/Hero.prefab" gives the name "Hero".
		/// </summary>
		public string name { get { return Path.GetFileNameWithoutExtension (uri); } }
	}

	[System.Serializable]
	public abstract class PrefabID<T> : PrefabID where T : MonoBehaviour {
		protected PrefabID () { }
	}

	[System.Serializable]
	public class ActorPrefab : PrefabID<Character> {
	}

	[System.Serializable]
	public class MasterPrefab : PrefabID<Master> {
	}

	[System.Serializable]
	public class TowerPrefab : PrefabID<Tower> {
	}

	[System.Serializable]
	public class ItemPrefab : PrefabID<Item> {
	}
}
