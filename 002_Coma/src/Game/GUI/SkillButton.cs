/*
 * A HUD button for one skill slot that reacts to skill registered, enabled and changed events
 * whose index plus one equals its button type. It shows a stack count, a cooldown fill with a
 * countdown label, and a two-step ready animation, each run as a coroutine. Its enabled state
 * combines the event-driven flag with buttonEnabled set from outside. Press, release, click and
 * drag-out send NotifyButton events with a touch phase. SetGameScene must be called before a
 * non-core registration event, because that lookup goes through gameScene.
 */
using UnityEngine;
using System.Collections;
using Coma.Utility;
using Coma.Game.Event;

namespace Coma.Game.GUI {
	public class SkillButton : MonoBehaviour {
		public Controller.Button.Type type;

		GameScene gameScene;

		UIButton button;
		UISprite cooldownSprite;
		UISprite icon;

		UILabel stackCountLabel;
		UISprite stackBG;
		UILabel cooltimeLabel;

		TweenScale readyAction1;
		UISpriteAnimation readyAction2;

		/// <summary>
		/// The maximum stack count and total cooldown are stored from registration because change
		/// events carry only current values and reuse these.
		/// </summary>
		int _maxStacks = 0;
		int _currentStack = 0;

		float _totalCooltime = 0;
		float _currentCooltime = 0;

		/// <summary>
		/// Both flags must be true for the button to be usable; see updateEnabled.
		/// </summary>
		bool enabledValue = true;
		bool _buttonEnabled = true;

		public bool buttonEnabled {
			set {
				_buttonEnabled = value;
				updateEnabled ();
			}
		}

		void Awake () {
			EventManager.Add<ActorSkillRegistered> (OnActorSkillRegistered);
			EventManager.Add<ActorSkillEnabled> (OnActorSkillEnabled);
			EventManager.Add<ActorSkillChanged> (OnActorSkillChanged);

			Transform cool = transform.FindChild ("Cooldown");
			// All sub-part lookups depend on the Cooldown child; without it the stack, cooldown
			// and icon references stay null.
			if (cool) {
				cooldownSprite = cool.GetComponent<UISprite> ();
				cooldownSprite.fillAmount = 0;

				stackCountLabel = this.FindComponent<UILabel> ("stack", true);
				stackBG = this.FindComponent<UISprite> ("stackBG", true);
				cooltimeLabel = cool.FindComponent<UILabel> ("Time", true);

				readyAction1 = GetComponentInChildren<TweenScale> ();
				readyAction2 = GetComponentInChildren<UISpriteAnimation> ();

				icon = transform.FindChild ("SkillIcon").GetComponent<UISprite> ();

				if (readyAction1) readyAction1.gameObject.SetActive (false);
				if (readyAction2) readyAction2.gameObject.SetActive (false);

				cool.gameObject.SetActive (false);
			}

			button = GetComponent<UIButton> ();
			// The core button starts hidden and is shown only when a registration event marks it
			// opened.
			if (type == Controller.Button.Type.Core) {
				this.gameObject.SetActive (false);
			}
		}

		void OnDestroy () {
			EventManager.Remove (this);
		}

		public void SetGameScene (GameScene scene) {
			gameScene = scene;
		}

		public void SetCoreIcon (string name) {
			if (icon != null) {
				// Only the file name is kept, e.g. "Icons/Core/fire" becomes "fire".
				icon.spriteName = System.IO.Path.GetFileName (name);
			}
		}

		// 아이콘이 차징되는 중
		IEnumerator UpdateCoolTime () {
			if (cooltimeLabel != null && cooldownSprite != null) {
				if (readyAction1 != null) readyAction1.gameObject.SetActive (false);
				if (readyAction2 != null) readyAction2.gameObject.SetActive (false);
				cooltimeLabel.gameObject.SetActive (true);
				cooldownSprite.gameObject.SetActive (true);

				while (true) {
					// Example: total 10 and current 4 give fill 0.6 and label "06".
					cooldownSprite.fillAmount = 1f - (_currentCooltime / _totalCooltime);
					cooltimeLabel.text = (_totalCooltime - _currentCooltime).ToString ("00");

					yield return new WaitForEndOfFrame ();

					// The check comes after the frame wait, so the value at or past the total is
					// drawn once before exiting; ending here does not start the ready animation,
					// which needs a later event with charging false.
					if (_currentCooltime >= _totalCooltime) break;
					_currentCooltime += Time.deltaTime;
				}
			}
			yield return 0;
		}

		// 아이콘이 다 차서 Ready
		IEnumerator UpdateReadyAction () {
			if (cooltimeLabel != null && cooldownSprite != null) {
				cooltimeLabel.gameObject.SetActive (false);
				cooldownSprite.gameObject.SetActive (true);
				cooldownSprite.fillAmount = 1f;
				yield return 0;

				// Without both animation parts, only the full fill is shown for a frame and then
				// hidden.
				if (readyAction1 != null && readyAction2 != null) {
					readyAction1.gameObject.SetActive (true);
					readyAction2.gameObject.SetActive (false);

					readyAction1.PlayForward ();
					// PlayForward followed by ResetToBeginning and enabling restarts the scale
					// tween from its start.
					readyAction1.ResetToBeginning ();
					readyAction1.enabled = true;

					float ani_time = 0;
					while (ani_time < readyAction1.duration) {
						// The wait uses RealTime.deltaTime, while the cooldown counts with
						// Time.deltaTime.
						ani_time += RealTime.deltaTime;
						yield return 0;
					}

					readyAction2.gameObject.SetActive (true);
					readyAction2.Play ();
					while (readyAction2.isPlaying) {
						yield return new WaitForEndOfFrame ();
					}

					readyAction1.gameObject.SetActive (false);
					readyAction2.gameObject.SetActive (false);
				}
				cooldownSprite.gameObject.SetActive (false);          
			}
		}

		void SetEnabled (bool enabled) {
			enabledValue = enabled;
			updateEnabled ();
		}

		void updateEnabled () {
			bool value = enabledValue && _buttonEnabled;

			if (button != null) {
				button.enabled = value;
			}

			Transform darken = transform.Find ("Sprite");
			if (darken != null && darken.gameObject != null) {
				// The darkening sprite is shown whenever the button is not usable.
				darken.gameObject.SetActive (!value);
			}
		}

		void SetStack (int currentStack, int maxStacks) {
			// Without both labels nothing is stored, so _currentStack stays 0 and only the Attack
			// button sends notifications.
			if (stackCountLabel == null || stackBG == null) return;

			_currentStack = currentStack;
			_maxStacks = maxStacks;
			// A maximum of 1 or less hides the count and its background.
			if (maxStacks <= 1) {
				stackBG.enabled = false;
				stackCountLabel.enabled = false;
			}
			else {
				stackBG.enabled = true;
				stackCountLabel.enabled = true;
				stackCountLabel.text = currentStack.ToString ();
			}
		}

		void SetCoolTime (float currentTime, float coolTime, bool charging) {
			// Any running cooldown or ready coroutine is stopped so only one drives the display.
			StopAllCoroutines ();

			_currentCooltime = currentTime;
			_totalCooltime = coolTime;

			// Coroutines need an active object; when inactive the values are still stored but no
			// display runs.
			if (gameObject.activeSelf && gameObject.activeInHierarchy) {
				if (charging) {
					StartCoroutine (UpdateCoolTime ());
				}
				else {
					StartCoroutine (UpdateReadyAction ());
				}
			}
		}

		void OnActorSkillRegistered (ActorSkillRegistered data) {
			// The skill index is shifted by one to match button types, e.g. an index whose integer
			// value is 0 matches the type whose value is 1.
			if (type != (Controller.Button.Type)((int)data.index + 1)) return;

			if (data.opened) {
				gameObject.SetActive (true);
			}
			else {
				gameObject.SetActive (false);
				return;
			}

			// The core icon is left alone here; it is set through SetCoreIcon.
			if (data.index == SkillIndex.Core) {
			}
			else {
				icon.spriteName = gameScene.GetMasterSkillSpritName (data.actor.instance as Master, type);
			}

			SetEnabled (data.enabled);
			SetStack (data.chargedStacks, data.maxStacks);
			SetCoolTime (data.chargedTime, data.chargeTime, data.charging);
		}

		void OnActorSkillEnabled (ActorSkillEnabled data) {
			if (type != (Controller.Button.Type)((int)data.index + 1)) return;
			SetEnabled (data.enabled);
		}

		void OnActorSkillChanged (ActorSkillChanged data) {
			if (type != (Controller.Button.Type)((int)data.index + 1)) return;
			SetStack (data.chargedStacks, _maxStacks);
			SetCoolTime (data.chargedTime, _totalCooltime, data.charging);
		}

		public void onPress () {
			if (button.isEnabled) {
				// Attack always passes; other skills need at least one charged stack.
				if (type == Controller.Button.Type.Attack || _currentStack > 0) {
					EventManager.Send (new NotifyButton (type, TouchPhase.Began));
				}
			}
		}

		public void onRelease () {
			if (button.isEnabled) {
				if (type == Controller.Button.Type.Attack || _currentStack > 0) {
					EventManager.Send (new NotifyButton (type, TouchPhase.Ended));
				}
			}
		}

		public void onClick () {
			if (button.isEnabled) {
				if (type == Controller.Button.Type.Attack || _currentStack > 0) {
					// A click also sends an Ended phase, the same as a release.
					EventManager.Send (new NotifyButton (type, TouchPhase.Ended));
				}
			}

			// UIButton.current is set before running the button's onClick delegates so handlers
			// can read which button fired.
			if (button.onClick.Count > 0) {
				UIButton.current = button;
				EventDelegate.Execute (button.onClick);
			}
		}

		public void onDragOut () {
			if (button.isEnabled) {
				if (type == Controller.Button.Type.Attack || _currentStack > 0) {
					EventManager.Send (new NotifyButton (type, TouchPhase.Canceled));
				}
			}
		}

	}
}
