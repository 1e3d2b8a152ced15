/*
 * The treasure hunt HUD with score, fever gauge, ready/start banner and an exit popup, all driven
 * by events. UI events set score and fever; start-count events show the banner at 4 and hide it at
 * 0 or below. An exit countdown event starts a once-per-second tick that updates the remaining
 * time and, after it passes zero, sends a winning GameOver.
 */
using UnityEngine;
using Coma.Data;
using Coma.Utility;
using Coma.Game.Event;

namespace Coma.Game.GUI {
	public class TreasureHunterUI : MonoBehaviour {
		[Tooltip("준비/시작 전체")]
		public GameObject __UI_GameObject_ReadyStart;
		[Tooltip("피버 모드 알림")]
		public GameObject __UI_GameObject_Fever;
		[Tooltip("피버 모드에 돌입하기 전에 표시되는 막대")]
		public UISlider __UI_Slider_Fever1;
		[Tooltip("피버 모드에 돌입하면 표시되는 막대")]
		public UISlider __UI_Slider_Fever2;
		[Tooltip("피버 모드에 돌입하면 표시되는 알림 출력 시간")]
		public float feverDisplayTime = 1f;
		[Tooltip("게임 종료 후 대기 시간")]
		public int countDown = 10;

		private int current = 0;
		private float fever = 0;
		/// <summary>
		/// Starting in fever mode makes the first UpdateFever in Awake, with fever 0, switch to
		/// normal mode and set up the sliders.
		/// </summary>
		private bool feverMode = true;

		private UILabel scoreLabel;
		private GameObject exitPopup;
		private UILabel countdownLabel;

		void Awake () {
			scoreLabel = transform.FindComponent<UILabel> ("score/Label", true);
			exitPopup = transform.Find ("PopupEnd").gameObject;
			countdownLabel = transform.FindComponent<UILabel> ("PopupEnd/time", true);

			__UI_GameObject_Fever.SetActive (false);

			UpdateScore ();
			UpdateFever ();
			HideExitPopup ();
			setCount (0);

			EventManager.Add<Coma.Game.Event.TreasureHunterUI> (OnUIEvent);
			EventManager.Add<ModeStartCount> (OnModeStartCount);
			EventManager.Add<TreasureHunter_ExitCountdown> (OnExitCountdown);

			__UI_GameObject_ReadyStart.SetActive (false);
		}

		void OnDestroy () {
			EventManager.Remove (this);
		}

		void setCount (int count) {
			if (count == 4 && !__UI_GameObject_ReadyStart.activeSelf) {
				__UI_GameObject_ReadyStart.SetActive (true);
				__UI_GameObject_ReadyStart.transform.ReplayTweeners ();
			}
			if (count <= 0) {
				__UI_GameObject_ReadyStart.SetActive (false);
			}
		}

		void UpdateScore () {
			if (scoreLabel != null) {
				scoreLabel.text = current.ToString ("00");
			}
		}

		/// <summary>
		/// Fever mode is entered only at 1 or more and kept until fever drops to 0, e.g. 0.5 keeps
		/// whichever mode is current.
		/// </summary>
		bool checkFeverMode () {
			if (feverMode) {
				return fever > 0;
			}
			else {
				return fever >= 1;
			}
		}

		void UpdateFever () {
			bool mode = checkFeverMode ();
			if (mode) {
				// Only the slider for the current mode receives the value.
				__UI_Slider_Fever2.value = fever;
			}
			else {
				__UI_Slider_Fever1.value = fever;
			}

			if (mode == feverMode)
				return;

			feverMode = mode;
			if (feverMode) {
				__UI_GameObject_Fever.SetActive (true);
				__UI_GameObject_Fever.transform.ReplayTweeners ();

				// The fever notice hides itself after feverDisplayTime seconds.
				Invoke ("FeverModeEnd", feverDisplayTime);

				__UI_Slider_Fever1.gameObject.SetActive (false);
				__UI_Slider_Fever2.gameObject.SetActive (true);
			}
			else {
				__UI_Slider_Fever1.gameObject.SetActive (true);
				__UI_Slider_Fever2.gameObject.SetActive (false);
			}
		}

		void FeverModeEnd () {
			__UI_GameObject_Fever.SetActive (false);
		}

		void OnUIEvent (Coma.Game.Event.TreasureHunterUI data) {
			fever = data.fever;
			current = data.acquired;
			UpdateScore ();
			UpdateFever ();
		}

		void OnModeStartCount (ModeStartCount e) {
			setCount (e.count);
		}

		void OnExitCountdown (TreasureHunter_ExitCountdown e) {
			ShowExitPopup ();
		}

		void ShowExitPopup () {
			if (exitPopup != null) {
				exitPopup.SetActive (true);
			}
			InvokeRepeating ("ExitCountDown", 0, 1);
		}

		void HideExitPopup () {
			if (exitPopup != null) {
				exitPopup.SetActive (false);
			}
		}

		void ExitCountDown () {
			countdownLabel.localize ("UI.Treasure.RemainTime", countDown);

			// With countDown 10, ticks show 10 down to 0, and the tick that shows 0 drops it to -1
			// and exits, about ten seconds after the popup opens.
			if (--countDown < 0) {
				HideExitPopup ();
				OnClickExit ();
			}
		}

		public void OnClickExit () {
			// The tick is cancelled first so a manual exit does not send GameOver again; countDown
			// is not reset.
			CancelInvoke ("ExitCountDown");
			EventManager.Send (new GameOver (UIStageResult.Win));
		}
	}
}
