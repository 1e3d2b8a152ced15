/*
 * Finds a Root and starts it. The host object is a freshly instantiated prefab when prefab is set,
 * otherwise this node's parent object. The Root is searched for under the named child tree, or
 * anywhere under the host when tree is empty. Both host and Root are cached across runs.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Coma.Game.NodeTree.Logic
{
	[NodeCategory("Script")]
	[Serializable()]
	public class Call1 : TimeAction
	{
		public string prefab;
		public string tree;
		public bool waitForComplete = false;

		GameObject go;
		Root root;

		#region [[ RESOURCES ]]

		public Call1() { }

		#endregion

		#region [[ OVERRIDE ]]

		public override IEnumerator ExecuteEnumerator()
		{
			if (go == null)
			{
				if (!String.IsNullOrEmpty(prefab))
				{
					go = ResourceManager.InstantiatePrefab(prefab);
					if (go != null)
						go.transform.parent = transform;
				}
				else
					go = transform.parent.gameObject;
			}

			if (root == null)
			{
				if (!String.IsNullOrEmpty(tree))
				{
					var branch = go.transform.FindChild(tree);
					if (branch != null)
						root = branch.GetComponentInChildren<Root>();
				}
				else
					root = go.GetComponentInChildren<Root>();
			}

			if (root != null)
			{
				root.Execute();

				// When false, this node ends at once and the caller's chain moves on while the
				// started tree keeps running.
				if (waitForComplete)
				{
					while (root.playing)
						yield return 0;
				}
			}
		}
		#endregion
	}
}
