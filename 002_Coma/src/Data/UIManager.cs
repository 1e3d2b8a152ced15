/*
 * Singleton that owns the loading screen. StartLoading attaches a loading image prefab and shows
 * the window with progress at zero, UpdateLoadingProgress moves the slider, and FinishLoading
 * destroys the attached image and hides the window. GetSceneRoot finds the UIRoot that belongs to
 * the scene.
 */
using System;
using UnityEngine;

namespace Coma.Data
{
	/// <summary>
	/// UIManager
	/// </summary>
    public class UIManager : Singleton<UIManager>
	{
		/// <summary>
		/// Serializable, so the window, image count and slider can be set in the inspector.
		/// </summary>
		[Serializable]
		public struct LoadingAttributes
		{
			public GameObject window;
			public int imageCount;
			public UISlider progress;
		}

		public LoadingAttributes loading;

		GameObject loadingImage = null;

		protected override bool Start()
		{
			loading.window.SetActive(false);

			return base.Start();
		}

		/// <summary>
		/// UIRoot를 찾아서 반환한다.
		/// </summary>
		/// <returns></returns>
		public static UIRoot GetSceneRoot()
		{
			// Returns the first root that carries a SceneBase, or null when none does.
			for( int i = 0; i < UIRoot.list.Count; ++i )
			{
				if (UIRoot.list[i].GetComponent<SceneBase>() != null)
				{
					return UIRoot.list[i];
				}
			}

			return null;
		}

		/// <summary>
		/// 로딩씬 시작
		/// </summary>
		public void StartLoading()
		{
			// When the next scene's name contains "Event", a prefab named after that scene is used
			// instead of a random image.
			if (SceneBase.nextScene.Contains("Event"))
			{
				var path = string.Format("UI/OutGame/Loading/Loading_{0}", SceneBase.nextScene);
				var prefab = ResourceManager.LoadPrefab(path);
				if (prefab != null)
					loadingImage = NGUITools.AddChild(loading.window, prefab);
			}
			else if (loading.imageCount > 0)
			{
				// The integer Random.Range excludes its max, so imageCount 5 gives 1 to 5; a roll
				// of 3 formats as "03" and loads Loading03.
				var num = UnityEngine.Random.Range(1, loading.imageCount + 1).ToString("00");
				var path = "UI/OutGame/Loading/Loading" + num;
				var prefab = ResourceManager.LoadPrefab(path);
				if (prefab != null)
					loadingImage = NGUITools.AddChild(loading.window, prefab);
			}

			loading.window.SetActive(true);
			loading.progress.value = 0f;
		}

		/// <summary>
		/// 로딩씬 진행상태 설정
		/// </summary>
		/// <param name="value"></param>
		public void UpdateLoadingProgress(float value)
		{
			loading.progress.value = value;
		}

		/// <summary>
		/// 로딩씬 중지
		/// </summary>
		public void FinishLoading()
		{
			if (loadingImage != null)
			{
				Destroy(loadingImage);
				loadingImage = null;
			}

			loading.progress.value = 0f;
			loading.window.SetActive(false);
		}
	}
}
