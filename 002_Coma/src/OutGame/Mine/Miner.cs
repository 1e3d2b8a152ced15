/*
 * Moves one miner icon along its waypoints over its remaining seconds and reports completion
 * through the callback passed to StartMining.
 */
using UnityEngine;

namespace Coma.OutGame.Mine
{
	public class Miner : MonoBehaviour {
		#region Inspector
		[System.Serializable]
		public struct Attributes
		{
			public UIButton button;
			public UISprite portrait;
		}
		public Attributes attributes;
		#endregion

		System.Action callback;

		public void StartMining(int sid, int index, int remainSec, Vector3[] path, System.Action callback)
		{
			this.callback = callback;
			Coma.Data.Master master = Coma.Data.Master.Get(sid);
			attributes.portrait.spriteName = System.IO.Path.GetFileName(master.icon);

			UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget>();
			// Widget depth rises by 10 per index, so a miner with a higher index draws above those
			// with lower ones.
			for (int i = 0; i < widgets.Length; i++)
				widgets[i].depth += index * 10;

			transform.position = path[0];
			if(path.Length > 1)
				iTween.MoveTo(gameObject, iTween.Hash("path", path, "time", remainSec, "easetype", iTween.EaseType.linear, "oncomplete", "OnFinished", "oncompletetarget", gameObject));
			else
				Invoke("OnFinished", remainSec);
		}

		/// <summary>
		/// Cancels a pending OnFinished, destroys the object, then runs the callback.
		/// </summary>
		public void Remove()
		{
			CancelInvoke();
			Destroy(gameObject);
			callback();
		}

		void OnFinished()
		{
			callback();
		}
	}
}
