/*
 * Instantiates the prefab named by id on the first run and parents it under this node, caching the
 * first Root found in it. It then starts that Root and yields every frame until its main process
 * stops playing.
 */
using System;
using UnityEngine;
using System.Collections;
using Coma.Game;

namespace Coma.Game.NodeTree.Logic
{
	[NodeCategory("Script")]
	[Serializable()]
	public class Call : TimeAction
	{
		public string id;
		Root root;

		#region [[ RESOURCES ]]

		public Call() { }

		#endregion

		#region [[ OVERRIDE ]]

		public override IEnumerator ExecuteEnumerator()
		{
			if (root == null)
			{
				var go = ResourceManager.InstantiatePrefab(id);
				if (go != null)
				{
					go.transform.parent = transform;
					root = go.GetComponentInChildren<Root>();
				}
			}

			if (root != null)
			{
				root.Execute();

				while (root.playing)
					yield return 0;
			}
		}
		#endregion
	}
}
