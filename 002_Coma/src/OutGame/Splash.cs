/*
 * Sets up the device and saved settings at startup, then picks which splash panel to show. Awake
 * hides every panel, and it stops with the OBB error panel when the data path has no ".obb".
 * Otherwise it branches on publisher and channel IDs: one publisher goes through CYSplash and one
 * channel shows its own panel. All others go straight to OnFinishedWarning, which plays the intro
 * movie and loads the Patch scene.
 */
using UnityEngine;

using Coma.Data;


namespace Coma.OutGame {
	public class Splash : MonoBehaviour {
		[System.Serializable]
		public struct CYAttributes {
			public GameObject root;
			public GameObject warningChina;
			public GameObject splashHM;
		}

		public Shader textShader;
		public TextAsset localization;
		public GameObject obbError;
		public Splash.CYAttributes cyattributes;
		public GameObject kakao;
		
		protected void Awake() {
			// 액티비티 단위
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;

			// 유니티 단위
			QualitySettings.SetQualityLevel(3);
			SaveData.LoadAll();
			// Save data is loaded before localization, so the saved language can be applied right
			// after the CSV.
			Localization.LoadCSV(localization, false);
			Localization.language = SaveData.option.language;

			// 1패널 - OBB
			obbError.SetActive(false);
			// 2패널 - CY
			cyattributes.root.SetActive(false);
			// 4패널 - Kakao
			kakao.SetActive(false);
			if (Application.dataPath.Contains(".obb") == false) {
				Debug.LogError("Not Found OBB");
				obbError.SetActive(true);
				return;
			}

			if (AppInfo.GetPublisherID() == "cyou") {
				CYSplash();
			}
			else if (AppInfo.GetChannelID().Equals("kakao")) {
				kakao.SetActive(true);
			}
			else {
				OnFinishedWarning();
			}
		}
		
		public void CYSplash() {
			cyattributes.root.SetActive(true);
			if (AppInfo.GetChannelID().Equals("cymgHM")) {
				UICamera.mainCamera.backgroundColor = Color.white;
				cyattributes.splashHM.SetActive(true);
				cyattributes.warningChina.SetActive(false);
				TweenAlpha tween = cyattributes.splashHM.GetComponent<TweenAlpha>();
				// When the splashHM fade finishes, the background turns black and the warning
				// panel replaces it.
				EventDelegate.Set(tween.onFinished, delegate() {
					UICamera.mainCamera.backgroundColor = Color.black;
					cyattributes.splashHM.SetActive(false);
					cyattributes.warningChina.SetActive(true);
				});
			}
			else {
				cyattributes.splashHM.SetActive(false);
				cyattributes.warningChina.SetActive(true);
			}
		}
		
		public void OnFinishedWarning() {
			// The movie file name is built from the publisher ID, and any input cancels it.
			Handheld.PlayFullScreenMovie(string.Format("Intro_{0}.mp4", AppInfo.GetPublisherID()), Color.black, FullScreenMovieControlMode.CancelOnInput);
            if (AppInfo.GetPublisherID() == "cyou") {
                Application.LoadLevel("Patch");
            }
            else {
                Application.LoadLevel("Patch");
            }
		}
	}
}
