/*
 * Shows a scripted conversation on an NGUI panel: CreateDialog instantiates the dialog prefab
 * under the scene root, StartDialog reads one JSON section of portraits, speaker names, voices and
 * lines, and the StartTalking coroutine types out each line with the typewriter effect. Game time
 * is frozen while talking and restored in FinishDialog, which also destroys the panel, broadcasts
 * DialogFinished and runs the caller's callback once. A click finishes the typing and the next
 * click moves on; with the auto option on, a line also advances after a delay.
 */
using Coma.Data;
using Coma.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Coma
{
	public class Dialog : MonoBehaviour
	{
		public float promptDelay = 0.1f;
		public float autoDelayMin = 1f;
		public float autoDelayMax = 10f;
		public int autoDelayMaxChars = 100;
		public UIButton skipButton;

		private Dictionary<string, Texture> illusts = new Dictionary<string, Texture>();
		private Dictionary<string, string> names = new Dictionary<string, string>();
		private Dictionary<string, AudioClip> voices = new Dictionary<string, AudioClip>();

		private string[] dialogs;
		private int index;
		
		private UITexture illust;
		private UILabel nameLabel;
		private UILabel textLabel;
		private TypewriterEffect typewriterEffect;
		private string buffer;
		private System.Action callback;
		private bool clicked;
		
		private Coroutine talkingCoroutine;

		private void Awake()
		{
			// The shared dialogVisible flag is set here and cleared in OnDestroy, so it follows
			// the panel's lifetime.
			Singleton<DataManager>.Instance.uiLogicManager.common.dialogVisible = true;

			illust = this.FindComponent<UITexture>("master");
			nameLabel = this.FindComponent<UILabel>("dialog/name");
			textLabel = this.FindComponent<UILabel>("dialog/text");
			typewriterEffect = textLabel.GetComponent<TypewriterEffect>();

			illust.gameObject.SetActive(false);
			nameLabel.localize(null);
			textLabel.text = string.Empty;
		}
		private void OnDestroy()
		{
			EventManager.Remove(this);

			// Portrait textures loaded by StartDialog through LoadPNG are released here when the
			// panel goes away.
			foreach(var o in illusts)
			{
				if (o.Value != null) { Resources.UnloadAsset(o.Value); }
			}

			Singleton<DataManager>.Instance.uiLogicManager.common.dialogVisible = false;
		}

		public void OnSkipClick()
		{
			FinishDialog();
		}

		private void OnTutorialSkip()
		{
			Singleton<DataManager>.Instance.uiHistoryManager.showMainTutorialSkipConfirmPopUp();
		}

		public void StartDialog(string file, string key, System.Action callback)
		{
			this.callback = callback;

			// Once the tutorial has ended the skip button is hidden; otherwise its click is
			// pointed at OnTutorialSkip, which opens the tutorial skip confirmation.
			TutorialStep step = Singleton<DataManager>.Instance.GetTutorialStep();
			if (step == TutorialStep.End) {
				skipButton.gameObject.SetActive(false);
			}
			else
			{
				skipButton.gameObject.SetActive(true);
				EventDelegate.Set(skipButton.GetComponent<UIEventTrigger>().onClick, OnTutorialSkip);
			}

			// Each early exit goes through FinishDialog so the panel is destroyed and the callback
			// still runs.
			if (file == null || file.Length == 0 || key == null || key.Length == 0)
			{
				FinishDialog();
				return;
			}

			string json = ResourceManager.LoadJson(file);
			if (json == null)
			{
				FinishDialog();
				return;
			}

			JObject root = JObject.Parse(json);

			this.illusts.Clear();
			this.names.Clear();
			this.dialogs = null;

			// The section holds illust, name and voice objects keyed by speaker id plus a dialog
			// array of line strings; a missing key or a non-object value leaves dialogs null and
			// ends the dialog below.
			if (root[key] is JObject)
			{
				JObject section = root[key] as JObject;
				if (section != null)
				{
					JObject illustSection = (JObject)section["illust"];
					if (illustSection != null)
					{
						foreach (var item in illustSection)
						{
							illusts.Add(item.Key, ResourceManager.LoadPNG(Convert.ToString(item.Value)));
						}
					}

					JObject nameSection = (JObject)section["name"];
					if (nameSection != null)
					{
						foreach (var item in nameSection)
						{
							names.Add(item.Key, Convert.ToString(item.Value));
						}
					}

					JObject voiceSection = (JObject)section["voice"];
					if (voiceSection != null)
					{
						foreach (var item in voiceSection)
						{
							// The clip path is built from the Localize folder, the current voice
							// option and the file value from the section.
							string path = string.Format("Localize/{0}/{1}", SaveData.option.voice, Convert.ToString(item.Value));
							voices.Add(item.Key, ResourceManager.LoadOGG(path));
						}
					}

					JArray lineSection = (JArray)section["dialog"];
					dialogs = lineSection.ToObject<string[]>();
				}
			}

			if (dialogs == null)
			{
				FinishDialog();
				return;
			}

			talkingCoroutine = StartCoroutine(StartTalking());
		}

		private void FinishDialog()
		{
			if (talkingCoroutine != null)
			{
				StopCoroutine(talkingCoroutine);
				talkingCoroutine = null;
			}

			if (this.gameObject) { NGUITools.Destroy(this.gameObject); }
			EventManager.Send(new Game.Event.DialogFinished());
			if (callback != null)
			{
				callback();
				callback = null;
			}

			Time.timeScale = 1.0f;
		}

		private IEnumerator StartTalking()
		{
			// With timeScale at 0 the game is frozen, so the waits below rely on per-frame yields
			// and RealTime.deltaTime, which are not scaled.
			Time.timeScale = 0.0f;

			float waitTime = 0;

			index = -1;
			Next();

			// The auto delay grows linearly with length, capped at autoDelayMaxChars: with the
			// defaults, 50 characters give 1 + 9 × 0.5 = 5.5 s and 100 or more give 10 s. It is
			// computed once, from the first line.
			float charCounts = Math.Min(buffer.Length, autoDelayMaxChars);
			float autoDelayTime = autoDelayMin + (autoDelayMax - autoDelayMin) * (charCounts / autoDelayMaxChars);

			while (true)
			{
				waitTime = 0;
				bool finished = false;

				textLabel.text = buffer;
				typewriterEffect.ResetToBeginning();
				EventDelegate.Set(typewriterEffect.onFinished, () => { finished = true; });

				// Starts from isActive, so if the effect is not running after the reset the typing
				// loop is skipped.
				finished = !typewriterEffect.isActive;

				while (!finished)
				{
					if (clicked)
					{
						clicked = false;
						typewriterEffect.Finish();
					}
					yield return 0;
				}

				while (true)
				{
					if (clicked)
					{
						clicked = false;
						yield return new WaitForEndOfFrame();
						break;
					}

					if (SaveData.option.auto)
					{
						waitTime += RealTime.deltaTime;
						if (waitTime >= autoDelayTime) break;
					}

					yield return 0;
				}

				// Next returns false past the last line, which ends the loop and closes the
				// dialog.
				if (!Next()) { break; }
			}

			FinishDialog();
			yield return 0;
		}

		void OnClick()
		{
			clicked = true;
		}

		/// <summary>
		/// Splits the line on colons: a bracketed first field is a directive that is carried out
		/// and then skipped by recursing; two fields are a speaker id and a localization key, with
		/// name and portrait looked up by speaker; one field is a key shown with no speaker or
		/// portrait. For example, [PlayVoice]:a,0.8 plays voice a at volume 0.8 and moves on.
		/// </summary>
		private bool Next()
		{
			index++;

			if (dialogs == null) return false;
			if (index >= dialogs.Length) return false;

			string[] param = dialogs[index].Split(':');
			if (param.Length == 0) return false;

			if (param[0].StartsWith("[") && param[0].EndsWith("]"))
			{
				switch (param[0])
				{
					case "[PlayVoice]":
						var subplam = param[1].Split(',');
						// Volume is parsed with the invariant culture so a dot decimal reads the
						// same under any locale.
						NGUITools.PlaySound(voices[subplam[0]], float.Parse(subplam[1], System.Globalization.CultureInfo.InvariantCulture));
						break;
				}

				return Next();
			}

			if (param.Length == 2)
			{
				nameLabel.localize(names[param[0]]);
				illust.mainTexture = illusts[param[0]];
				buffer = Localization.Get(param[1]);
			}
			else if(param.Length == 1)
			{
				nameLabel.localize(null);
				buffer = Localization.Get(param[0]);
				illust.mainTexture = null;
			}

			if (illust.mainTexture != null)
			{
				illust.gameObject.SetActive(true);
				illust.MakePixelPerfect();
			}
			else
			{
				illust.gameObject.SetActive(false);
			}

			return true;
		}

		/// <summary>
		/// When the panel cannot be created the callback is run directly, so the caller is not left
		/// waiting.
		/// </summary>
		public static void CreateDialog(string file, string key, System.Action callback)
		{
			if (!_CreateDialog(file, key, callback))
			{
				if (callback != null) { callback(); }
			}
		}
		private static bool _CreateDialog(string file, string key, System.Action callback)
		{
			UIRoot sceneRoot = UIManager.GetSceneRoot();
			if (sceneRoot == null) { return false; }

			if (file == null || key == null || file.Length ==0 || key.Length == 0) { return false; }
			GameObject dialog = ResourceManager.LoadPrefab("UI/Common/Dialog/Dialog");
			GameObject go = NGUITools.AddChild(sceneRoot.gameObject, dialog);
			if (go == null) { return false; }

			Dialog dialogDeglate = go.GetComponent<Dialog>();
			if (dialogDeglate != null)
			{
				dialogDeglate.StartDialog(file, key, callback);
			}
			go.transform.localScale = Vector3.one;
			return true;
		}
	}
}
