/*
 * Loads each named scene additively at most once per loader, running the coroutine on the given
 * MonoBehaviour and recording per name whether the load is pending (false) or done (true).
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Coma
{
	public class AdditiveSceneLoader
	{
		private MonoBehaviour monoBehaviour;
		private Dictionary<string, bool> loadDoneMap;

		public AdditiveSceneLoader(MonoBehaviour monoBehaviour)
		{
			this.monoBehaviour = monoBehaviour;
			this.loadDoneMap = new Dictionary<string, bool>();
		}

		public void LoadScene(string sceneName, System.Action callback = null)
		{
			// A repeat request while the load is pending is dropped and its callback is not run;
			// once done, the callback runs at once.
			if (this.loadDoneMap.ContainsKey(sceneName))
			{
				if (this.loadDoneMap[sceneName])
				{
					if (callback != null)
					{
						callback();
					}
				}
			}
			else
			{
				this.loadDoneMap[sceneName] = false;
				this.monoBehaviour.StartCoroutine(
					this._LoadScene(sceneName, callback)
				);
			}
		}

		private IEnumerator _LoadScene(string sceneName, System.Action callback = null)
		{
			ResourceManager.LoadLevelAdditive(sceneName);
			// The scene is marked done one frame after the load call, then the callback runs.
			yield return null;

			this.loadDoneMap[sceneName] = true;
			if (callback != null)
			{
				callback();
			}
		}
	}
}
