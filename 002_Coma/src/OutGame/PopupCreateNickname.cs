/*
 * Runs a nickname entry dialog. OpenDialog stores a result callback and shows the window, the
 * input is filtered on every change, and CloseDialog hands the typed nickname to the callback,
 * either at once or after the closing tween finishes. For one publisher ID a random button is
 * shown, which fills the input from a candidate list fetched from the server in batches.
 * OpenDialog and CloseDialog send opposite waiting-state events around the dialog's lifetime.
 */
using Coma.Network;
using Coma.Data;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame
{
	public class PopupCreateNickname : MonoBehaviour
	{
		public UIInput nickNameInput;

		public UILabel descriptionLabel;

		public UIButton randomButton;

		private TweenScale tweenScale;

		private Action<object> popupResult;

		private JArray candidate = new JArray();

		private int candidateIndex;

		private void Start()
		{
            EventDelegate.Add(this.nickNameInput.onChange, delegate
            {
                // Every edit is replaced by the result of UnicodeRange.Check, so the field holds
                // only the checked text.
                this.nickNameInput.value = UnicodeRange.Check(this.nickNameInput.value);
            });
		}

		public void OpenDialog(Action<object> action, string descriptionKey)
		{
			EventManager.Send(new Event.SetWaiting(false, false), false);
			base.gameObject.SetActive(true);
			if (AppInfo.GetPublisherID() == "cyou")
			{
				this.randomButton.gameObject.SetActive(true);
			}
			else
			{
				this.randomButton.gameObject.SetActive(false);
			}
			this.popupResult = action;
			this.descriptionLabel.localize(descriptionKey, new object[0]);
			GoogleAnalytics.SendStep("createnickname");
		}

		public void CloseDialog()
		{
            if (this.tweenScale != null)
            {
                this.tweenScale.PlayReverse();
                this.tweenScale.ResetToBeginning();
                this.tweenScale.enabled = true;
                EventDelegate.Set(this.tweenScale.onFinished, new EventDelegate.Callback(this.OnFinishedTweening));
            }
            else
            {
                // Without a tween the result is delivered at once with the current input text.
                this.popupResult(this.nickNameInput.value);
                base.gameObject.SetActive(false);
            }
			EventManager.Send(new Event.SetWaiting(true, false), false);
		}

		private void OnFinishedTweening()
		{
			if (this.popupResult != null)
			{
				this.popupResult(this.nickNameInput.value);
			}
			this.tweenScale.RemoveOnFinished(new EventDelegate(new EventDelegate.Callback(this.OnFinishedTweening)));
			base.gameObject.SetActive(false);
		}

		public void OnRandomClick()
		{
			this.transform.SetChildButtonEnabled("Window/Random", false);
			// The Random button stays disabled for half a second after a click, which limits how
			// quickly new fetches can start.
			base.Invoke("SetButtonEnable", 0.5f);
			base.StartCoroutine(this.ProcessRandomNickname());
		}

		private void SetButtonEnable()
		{
			this.transform.SetChildButtonEnabled("Window/Random", true);
		}

		public IEnumerator ProcessRandomNickname()
		{
			bool wait = true;
			// Candidates are reused until they run out. With three cached names, the fourth click
			// finds candidateIndex 3 equal to the count, so it requests a fresh list and the
			// success callback resets the index to 0.
			if (this.candidateIndex >= this.candidate.Count)
			{
				wait = true;
				Action<JObject> OnSuccess = delegate(JObject result)
				{
					wait = false;
					this.candidate = (JArray)result["nickname_list"];
					this.candidateIndex = 0;
				};
				Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetRandomAccountNicknameCandidateList, OnSuccess, null);
			}
			else
			{
				wait = false;
			}
			// Yields one frame at a time until the success callback clears wait.
			while (wait)
			{
				yield return 0;
			}
			// An empty list from the server shows the disabled-random message instead of a name.
			if (this.candidate.Count == 0)
			{
				SceneBase.ShowMessage(Localization.Get("UI.Login.DisabledRandom"), MessageBox.Type.OK, null);
				this.nickNameInput.value = string.Empty;
			}
			else
			{
				this.nickNameInput.value = this.candidate[this.candidateIndex++].ToString();
			}
		}
	}
}
