/*
 * Sits between scenes: it fades, resets global state and loads the next scene asynchronously while
 * updating the loading progress. Start launches StartLoading by name. The Update override is
 * empty, so SceneBase's per-frame logic does not run in this scene.
 */
using System.Collections;
using System.Collections.Generic;
using Coma.Data;
using Coma.UI;
using UnityEngine;
using Coma.Utility;
using Fighter = global::CommonDataClass.DC_CHAR;

namespace Coma.OutGame
{
	public class Loading : SceneBase
	{
		#region 멤버
		#endregion

		#region SceneBase Function 
		protected override void Start()
		{
			base.Start();

			StartCoroutine("StartLoading");
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected override void Update()
		{

		}

		protected override void SetSceneLog()
		{
		}
		#endregion

		#region Local Function

		#endregion

		#region IEnumerators 

		/// <summary>
		/// Waits for the fade to finish, restores normal time scale, clears IDManager and collects
		/// garbage, then waits one frame. It copies param into recvParam before starting the load
		/// of nextScene.
		/// </summary>
		private IEnumerator StartLoading()
		{
			SetFadeIn(fadeTime, Color.black);
			yield return StartCoroutine(ProcessFadeAlpha());

			Time.timeScale = 1f;
			IDManager.Clear();

			GarbageCollet();
			yield return new WaitForEndOfFrame();

			recvParam = param;

			AsyncOperation async = ResourceManager.LoadLevelAsync(nextScene);
			while(!async.isDone)
			{
				// Passes async.progress to the loading UI every frame until the load reports done.
				UIManager.Instance.UpdateLoadingProgress(async.progress);
				yield return true;
			}

			yield return async;
		}

		#endregion
	}
}
