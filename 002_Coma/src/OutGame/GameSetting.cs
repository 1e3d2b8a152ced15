/*
 * Drives the settings popup: graphics quality, music and effect volume, voice language, lobby
 * theme, interface language, account actions and coupon entry. Start wires the widgets once
 * through InitUI, and each Show refills them from SaveData.option and account data through
 * SetOption. Widget handlers write straight into SaveData.option and broadcast ApplyOption. Close
 * first sends a changed lobby theme to the server, then closes, saves options locally and
 * broadcasts ApplyOption. A coupon is submitted with one request, and a coroutine then polls for
 * the reward up to five times before giving up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using String = System.String;

using CommonDataClass;


using Coma.Network;

using Coma.Data;
using Coma.Game;
using Coma.Game.Event;

using Coma.OutGame.UILogicEvent;
using Coma.OutGame.Event;

using Coma.UI.Component;



using Coma.Utility;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;




namespace Coma.OutGame
{
	using Action = System.Action;
	public class GameSetting : PopupBase
	{
		[Serializable]
		public struct UIElements
		{
			public TabGroup tabGroup;

			[Serializable]
			public struct Normal
			{
				public UIButton qualityBest;	// 그래픽 세팅 좋게
				public UIButton qualityGood;	// 그래픽 세팅 보통
				public UIButton qualityFast;	// 그래픽 세팅 빠르게

				public UISlider bgmSlider;
				public UISlider sfxSlider;

				public GameObject voiceObject;
				public UIButton voLeft;
				public UIButton voRight;
				public SBBUILocalize voLabel;

				public GameObject villageTheme_Root;

				[Tooltip("마을 테마 왼쪽 버튼")]
				public UIButton villageTheme_ButtonLeft;
				[Tooltip("마을 테마 오른쪽 버튼")]
				public UIButton villageTheme_ButtonRight;
				[Tooltip("마을 테마 이름 레이블")]
				public SBBUILocalize villageTheme_LabelName;
			}
			public Normal normal;

			[Serializable]
			public struct Language
			{
				public SBBUIScrollView scrollView;
			}
			public Language language;

			[Serializable]
			public struct Etc
			{
				public UILabel accountNumber;
				public UIButton copyButton;
				public UILabel version;
				public GameObject pushObject;
				public UIToggle allowPush;
				public UILabel pushLabel;
				public UIButton supportButton;
				public UIButton cafeButton;
				public UIButton logOutButton;
				public UIButton kakaoLogOutButton;

				public UIButton couponButton;

				public UIButton deleteAccountButton;
				public UIButton syncAccountButton;
			}

			public Etc etc;

			[Serializable]
			public struct Coupon
			{
				public GameObject window;
				/// <summary>
				/// InitUI and getInputCouponValue index slots 0 to 3 without checking the length,
				/// so this array needs at least four inputs.
				/// </summary>
				[Tooltip("쿠폰 입력란 (4개)")]
				public UIInput[] UIInput_Text;
				public UIButton ok;
				public UIButton close;
			}
			public Coupon coupon;

		}

		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		/// <summary>
		/// Label colours that OnGraphicQuality applies to a quality option as its toggle turns on
		/// or off.
		/// </summary>
		public Color toggledTextColor;
		public Color untoggledTextColor;

		/// <summary>
		/// Stays null until initVillageTheme runs for a logged-in account; it is then filled from
		/// the comma-separated owned_lobby_bkg string.
		/// </summary>
		private List<Int32> villageThemeList = null;
		/// <summary>
		/// -1 means the current lobby theme was not found in the list, or the list was never built;
		/// saveOptionToServer then skips the server request.
		/// </summary>
		private Int32 villageThemeIndex = -1;

		private List<String> voiceLanguage = new List<String>();
		/// <summary>
		/// Starts at -1 and becomes -1 again when the saved voice is not in the list;
		/// UpdateVoiceLanguage then moves it to 0.
		/// </summary>
		private Int32 voiceLanguageIndex = -1;

		/// <summary>
		/// Seconds CheckCouponResult waits after each round that did not finish. With the default 3
		/// and five rounds, that adds up to 15 seconds of waiting plus response times.
		/// </summary>
		public Int32 couponRetryInterval = 3;
		/// <summary>
		/// Kept so a new successful submission stops an earlier poll before starting its own.
		/// </summary>
		private Coroutine checkCouponResultCoroutine = null;

		/// <summary>
		/// Read only in InitUI, so a change made after Start does not show or hide the coupon
		/// button on an instance that has already started.
		/// </summary>
		public static Boolean showCoupon = false;

		protected override void Start()
		{
			base.Start();
			this.InitUI();
		}

		public override void Initialize(Boolean isAdditiveUI = false)
		{
			EventManager.Add<GameSettingEvent_Open>(OnOpen);

			// An additive instance is switched on and straight off, so its Awake runs while the
			// popup stays hidden; otherwise the popup opens at once.
			if (isAdditiveUI == true)
			{
				this.gameObject.SetActive(true);
				this.gameObject.SetActive(false);
			}
			else
			{
				Show();
			}
		}

		private void InitUI()
		{
			uiElements.etc.cafeButton.gameObject.SetActive(UISetting.getBooleanValue(UISetting.BooleanValueType.official_community));

			// For this publisher, guest logins see the link-account button and other logins see
			// the delete-account button. SetOption later hides both buttons for one other
			// publisher.
			if (AppInfo.GetPublisherID().Equals("zenmetor") == true)
			{
				if (PublisherSDK.Instance.LoginType == "guest")
				{
					uiElements.etc.syncAccountButton.gameObject.SetActive(true);
					uiElements.etc.deleteAccountButton.gameObject.SetActive(false);
					EventDelegate.Set(uiElements.etc.syncAccountButton.onClick, OnLinkAccountButton);
				}
				else
				{
					uiElements.etc.syncAccountButton.gameObject.SetActive(false);
					uiElements.etc.deleteAccountButton.gameObject.SetActive(true);
					EventDelegate.Set(uiElements.etc.deleteAccountButton.onClick, OnDeleteAccountButton);
				}
			}

			// The three quality toggles share one handler, which tells them apart by the toggle
			// object's name.
			EventDelegate.Set(uiElements.normal.qualityBest.onClick, OnGraphicQuality);
			EventDelegate.Set(uiElements.normal.qualityGood.onClick, OnGraphicQuality);
			EventDelegate.Set(uiElements.normal.qualityFast.onClick, OnGraphicQuality);

			EventDelegate.Set(uiElements.normal.bgmSlider.onChange, OnBGMValue);
			EventDelegate.Set(uiElements.normal.sfxSlider.onChange, OnSFXValue);

			// Arrow buttons step by -1 or +1; changeVillageTheme and ChangeVoiceLanguage wrap
			// around at either end.
			EventDelegate.Set(uiElements.normal.villageTheme_ButtonLeft.onClick, () => { changeVillageTheme(-1); });
			EventDelegate.Set(uiElements.normal.villageTheme_ButtonRight.onClick, () => { changeVillageTheme(+1); });

			EventDelegate.Set(uiElements.normal.voLeft.onClick, () => { ChangeVoiceLanguage(-1); });
			EventDelegate.Set(uiElements.normal.voRight.onClick, () => { ChangeVoiceLanguage(+1); });

			EventDelegate.Set(uiElements.etc.copyButton.onClick, () =>
			{
				SystemUtil.SetClipboardText(uiElements.etc.accountNumber.text);
			});

			// The push toggle writes its state to the SDK and switches its label between the
			// localized On and Off keys.
			EventDelegate.Set(uiElements.etc.allowPush.onChange, () =>
			{
				PublisherSDK.Instance.PushEnabled = UIToggle.current.value;

				if (UIToggle.current.value == true)
					uiElements.etc.pushLabel.localize("UI.Option.On");
				else
					uiElements.etc.pushLabel.localize("UI.Option.Off");
			});

			EventDelegate.Set(uiElements.etc.supportButton.onClick, () =>
			{
				PublisherSDK.Instance.UserSupport();
			});

			EventDelegate.Set(uiElements.etc.cafeButton.onClick, () =>
			{
				PublisherSDK.Instance.Community();
			});

			// Both logout buttons show the same confirmation and send the same LogOut; SetOption
			// decides which of the two is visible.
			EventDelegate.Set(uiElements.etc.logOutButton.onClick, () =>
			{
				SceneBase.ShowMessage(Localization.Get("UI.Option.ETC.LogOut.MessageBox"), MessageBox.Type.YESNO,
						(bool response) =>
				{
					if (response == true)
						EventManager.Send<LogOut>(new LogOut(true));
				});
			});

			EventDelegate.Set(uiElements.etc.kakaoLogOutButton.onClick, () =>
			{
				SceneBase.ShowMessage(Localization.Get("UI.Option.ETC.LogOut.MessageBox"), MessageBox.Type.YESNO,
						(bool response) =>
						{
							if (response == true)
								EventManager.Send<LogOut>(new LogOut(true));
						});
			});

			uiElements.etc.couponButton.gameObject.SetActive(showCoupon);

			// Opening the coupon window clears all four fields, so a half-typed code never carries
			// over.
			EventDelegate.Set(uiElements.etc.couponButton.onClick, () =>
			{
				uiElements.coupon.window.SetActive(true);
				for (Int32 i = 0; i < 4; i++)
					uiElements.coupon.UIInput_Text[i].value = String.Empty;
			});

			EventDelegate.Set(uiElements.coupon.close.onClick, () =>
			{
				uiElements.coupon.window.SetActive(false);
			});

			EventDelegate.Set(uiElements.coupon.ok.onClick, OnCouponClick);

			// Each of the four fields accepts up to four letters or digits. index copies e so that
			// each closure keeps its own value; a for-loop variable is shared across iterations.
			for (Int32 e = 0; e < 4; e++)
			{
				Int32 index = e;
				UIInput input = uiElements.coupon.UIInput_Text[e];

				// When a field has exactly one child label, the label is blanked and limited to
				// one line.
				UILabel[] labels = input.GetComponentsInChildren<UILabel>(true);
				if (labels.Length == 1)
				{
					labels[0].text = String.Empty;
					labels[0].maxLineCount = 1;
				}

				input.value = String.Empty;
				input.characterLimit = 4;
				input.validation = UIInput.Validation.Alphanumeric;

				// Only the first three fields move focus onward once they hold four characters, so
				// index + 1 never goes past slot 3.
				if (e <= 2)
				{
					EventDelegate.Set(input.onChange, () =>
					{
						if (input.value.Length >= 4)
						{
							uiElements.coupon.UIInput_Text[(int)(index + 1)].isSelected = true;
						}
					});
				}
			}

			this.uiElements.coupon.window.SetActive(false);

			// The language tab is hidden for one publisher, and the etc tab appears only when
			// logged in.
			uiElements.tabGroup.SetActive("language", !AppInfo.GetPublisherID().Equals("ixrinia"));
			uiElements.tabGroup.SetActive("etc", Singleton<DataManager>.Instance.IsLogin);

			this.uiElements.tabGroup.SelectToggle(0);
			this.InitLanguageButtons();
		}

		/// <summary>
		/// Runs on every Show before base.Show, so the widgets reflect the current saved options
		/// and account state each time the popup opens.
		/// </summary>
		private void SetOption()
		{
			UIToggle toggle = null;

			// Saved values 5, 1 and 0 switch on the best, good and fast toggles, matching what
			// OnGraphicQuality writes. Any other value leaves the toggles as they are.
			switch (SaveData.option.graphicQuality)
			{
				case 5:
					toggle = this.uiElements.normal.qualityBest.GetComponent<UIToggle>();
					break;

				case 1:
					toggle = this.uiElements.normal.qualityGood.GetComponent<UIToggle>();
					break;

				case 0:
					toggle = this.uiElements.normal.qualityFast.GetComponent<UIToggle>();
					break;
			}

			if (toggle != null)
				toggle.value = true;

			this.uiElements.normal.bgmSlider.value = SaveData.option.bgmVolume;
			this.uiElements.normal.sfxSlider.value = SaveData.option.sfxVolume;

			this.initVillageTheme(Singleton<DataManager>.Instance.IsLogin);

			// This may overwrite SaveData.option.voice when the saved voice is missing from the
			// list built for this publisher.
			this.InitVoiceLanguage();

			this.uiElements.etc.accountNumber.text = PublisherSDK.Instance.UserID;

			// One publisher always gets the plain logout button with both account buttons hidden.
			// Another channel with a matching login type gets the alternate logout button.
			// Everyone else gets the plain one.
			if (AppInfo.GetPublisherID().Equals("ixrinia") == true)
			{
				this.uiElements.etc.kakaoLogOutButton.gameObject.SetActive(false);
				this.uiElements.etc.logOutButton.gameObject.SetActive(true);

				this.uiElements.etc.syncAccountButton.gameObject.SetActive(false);
				this.uiElements.etc.deleteAccountButton.gameObject.SetActive(false);
			}
			else if (AppInfo.GetChannelID().Equals("kakao") && PublisherSDK.Instance.LoginType == "kakao")
			{
				this.uiElements.etc.kakaoLogOutButton.gameObject.SetActive(true);
				this.uiElements.etc.logOutButton.gameObject.SetActive(false);
			}
			else
			{
				this.uiElements.etc.kakaoLogOutButton.gameObject.SetActive(false);
				this.uiElements.etc.logOutButton.gameObject.SetActive(true);
			}

			this.uiElements.etc.version.text = ResourceManager.GetVersionText();

			this.uiElements.etc.pushObject.SetActive(true);
			this.uiElements.etc.allowPush.value = PublisherSDK.Instance.PushEnabled;
		}

		private void OnOpen(GameSettingEvent_Open e)
		{
			this.Show();
			// Resets the position so the popup appears at its parent's origin when opened by
			// event.
			this.transform.localPosition = Vector3.zero;
		}

		public override void Close()
		{
			// base.Close, the local save and the ApplyOption broadcast run only inside
			// saveOptionToServer's callback, so they wait on any theme request.
			this.saveOptionToServer(() =>
			{
				base.Close();

				SaveData.SaveOption();
				EventManager.Send<ApplyOption>(new ApplyOption(SaveData.option.graphicQuality));
			});
		}

		/// <summary>
		/// Calls back at once when no theme is selected or the selection matches the account's
		/// current lobby_background. Otherwise it sends UpdateAccountLobbyBackground and calls back
		/// only on success. Example: list [3, 7] with index 1 gives 7; if lobby_background is
		/// already 7, no request is sent.
		/// </summary>
		private void saveOptionToServer(System.Action callback = null)
		{
			if (this.villageThemeIndex == -1)
			{
				if (callback != null)
					callback();

				return;
			}

			Int32 newVillageTheme = this.villageThemeList[this.villageThemeIndex];

			if (newVillageTheme == Singleton<DataManager>.Instance.accountInfo.lobby_background)
			{
				if (callback != null)
					callback();

				return;
			}

			Action<JObject> OnSuccess = (JObject result) =>
			{
				if (callback != null)
					callback();
			};
			var networks = Singleton<NetworkManager>.Instance;
			networks.Request(CMMCMsgType.UpdateAccountLobbyBackground, OnSuccess, null, newVillageTheme);
		}

		public override void Show(PopupBase.Callback callback = null)
		{
			this.SetOption();

			base.Show(callback);
		}

		/// <summary>
		/// Builds the theme list from owned_lobby_bkg and finds the current theme. Example: "2,5,9"
		/// becomes [2, 5, 9], and a lobby_background of 5 gives index 1. A non-numeric entry makes
		/// Convert.ToInt32 throw.
		/// </summary>
		private void initVillageTheme(Boolean visible)
		{
			this.uiElements.normal.villageTheme_Root.gameObject.SetActive(visible);

			if (visible == false)
				return;


			this.villageThemeList = new List<int>();

			Singleton<DataManager>.Instance.accountInfo.owned_lobby_bkg.Split(new char[] { ',' }).ForEach(
					(string obj) =>
					{
						this.villageThemeList.Add(Convert.ToInt32(obj));
					}
			);

			this.villageThemeIndex = this.villageThemeList.FindIndex(x =>
			{
				return x == Singleton<DataManager>.Instance.accountInfo.lobby_background;
			});

			// The arrows are enabled only when there is more than one theme to cycle through.
			if (this.villageThemeList.Count > 1)
			{
				this.uiElements.normal.villageTheme_ButtonLeft.isEnabled = true;
				this.uiElements.normal.villageTheme_ButtonRight.isEnabled = true;
			}
			else
			{
				this.uiElements.normal.villageTheme_ButtonLeft.isEnabled = false;
				this.uiElements.normal.villageTheme_ButtonRight.isEnabled = false;
			}

			this.updateVillageTheme();
		}

		private void updateVillageTheme()
		{
			// The label is cleared first, so an index of -1 or an id missing from
			// VillageThemeTable leaves it blank.
			this.uiElements.normal.villageTheme_LabelName.Key = String.Empty;

			if (this.villageThemeIndex == -1)
				return;

			VillageThemeTable table = VillageThemeTable.Get(this.villageThemeList[this.villageThemeIndex]);

			if (table == null)
				return;

			this.uiElements.normal.villageTheme_LabelName.Key = table.villageThemaName;
		}

		/// <summary>
		/// Wraps around both ends. Example with three themes: index 2 plus 1 gives 3, which wraps
		/// to 0; index 0 minus 1 gives -1, which wraps to 2. From -1, a step of -1 gives -2, which
		/// also lands on 2.
		/// </summary>
		private void changeVillageTheme(Int32 offset)
		{
			if (this.villageThemeList == null || this.villageThemeList.Count == 0)
				return;

			Int32 tempIndex = this.villageThemeIndex + offset;

			if (tempIndex < 0)
				tempIndex = this.villageThemeList.Count - 1;

			if (tempIndex > this.villageThemeList.Count - 1)
				tempIndex = 0;

			this.villageThemeIndex = tempIndex;

			this.updateVillageTheme();
		}

		/// <summary>
		/// The list depends on the publisher ID: one of three IDs adds one code first, and "jp" is
		/// always appended last. Example: a publisher that adds "kr" gets ["kr", "jp"], and a saved
		/// "jp" gives index 1.
		/// </summary>
		private void InitVoiceLanguage()
		{
			this.voiceLanguage.Clear();

			if (AppInfo.GetPublisherID().Equals("zenmetor") == true)
			{
				this.voiceLanguage.Add("kr");
			}
			else if (AppInfo.GetPublisherID().Equals("ixrinia") == true)
			{
				this.voiceLanguage.Add("cn");
			}
			else if (AppInfo.GetPublisherID().Equals("dev") == true)
			{
				this.voiceLanguage.Add("kr");
			}

			this.voiceLanguage.Add("jp");

			this.voiceLanguageIndex = this.voiceLanguage.FindIndex(e =>
			{
				return e.Equals(SaveData.option.voice);
			});

			this.UpdateVoiceLanguage();
		}

		/// <summary>
		/// Writes the chosen code back into the saved options and sets the label key to "Voice."
		/// plus the code, for example "Voice.jp".
		/// </summary>
		private void UpdateVoiceLanguage()
		{
			if (this.voiceLanguage.Count == 0)
				return;

			if (this.voiceLanguageIndex < 0)
				this.voiceLanguageIndex = 0;

			SaveData.option.voice = this.voiceLanguage[this.voiceLanguageIndex];
			this.uiElements.normal.voLabel.Key = "Voice." + SaveData.option.voice;
		}

		/// <summary>
		/// Wraps around in the same way as changeVillageTheme, so with ["kr", "jp"] stepping right
		/// from index 1 returns to 0.
		/// </summary>
		private void ChangeVoiceLanguage(Int32 offset)
		{
			if (this.voiceLanguage.Count == 0)
				return;

			Int32 tempIndex = this.voiceLanguageIndex + offset;

			if (tempIndex < 0)
				tempIndex = this.voiceLanguage.Count - 1;

			if (tempIndex > this.voiceLanguage.Count - 1)
				tempIndex = 0;

			this.voiceLanguageIndex = tempIndex;

			this.UpdateVoiceLanguage();
		}

		/// <summary>
		/// The scroll view gets one item per known language, and each item is filled by
		/// language_onInitializeItem.
		/// </summary>
		private void InitLanguageButtons()
		{
			this.uiElements.language.scrollView.onInitializeItem = this.language_onInitializeItem;
			this.uiElements.language.scrollView.SetDataCount(Localization.knownLanguages.Length);
		}

		private void language_onInitializeItem(GameObject go, int index)
		{
			UIButton button = go.GetComponent<UIButton>();

			if (button == null)
				return;

			// An index of -1 only clears the button's click handler.
			if (index == -1)
			{
				button.onClick.Clear();
			}
			else
			{
				String language = Localization.knownLanguages[index];

				go.transform.localize("Label", language);

				// Choosing a language stores it in the saved options and also switches the live
				// Localization language.
				EventDelegate.Set(button.onClick, () =>
				{
					SaveData.option.language = language;
					Localization.language = language;
				});

				// Only the item for the current language has its toggle switched on here.
				if (language == Localization.language)
				{
					UIToggle toggle = go.GetComponent<UIToggle>();

					if (toggle != null)
						toggle.value = true;
				}
			}
		}

		/// <summary>
		/// Runs for toggles turning on and off: both recolour the label, and only turning on writes
		/// the quality. Toggle object names must equal the Option.Qualilty enum names for a value
		/// to be stored.
		/// </summary>
		private void OnGraphicQuality()
		{
			if (UIToggle.current)
			{
				// 해당 옵션의 글자 색 변환
				UILabel label = UIToggle.current.transform.GetComponentInChildren<UILabel>();
				if (label)
					label.color = UIToggle.current.value ? this.toggledTextColor : this.untoggledTextColor;

				if (UIToggle.current.value == true)
				{
					// 그래픽 Quality Setting
					if (UIToggle.current.name.Equals(Option.Qualilty.best.ToString()))
					{
						SaveData.option.graphicQuality = 5;
					}
					else if (UIToggle.current.name.Equals(Option.Qualilty.good.ToString()))
					{
						SaveData.option.graphicQuality = 1;
					}
					else if (UIToggle.current.name.Equals(Option.Qualilty.fast.ToString()))
					{
						SaveData.option.graphicQuality = 0;
					}
				}
			}
		}

		/// <summary>
		/// The slider value is copied into the saved options whenever a current progress bar is
		/// set. ApplyOption is broadcast even when none is set.
		/// </summary>
		private void OnBGMValue()
		{
			if (UIProgressBar.current)
			{
				SaveData.option.bgmVolume = UIProgressBar.current.value;
				this.uiElements.normal.bgmSlider.value = SaveData.option.bgmVolume;
			}

			// 적용
			EventManager.Send<ApplyOption>(new ApplyOption(SaveData.option.graphicQuality));
		}

		private void OnSFXValue()
		{
			if (UIProgressBar.current)
			{
				SaveData.option.sfxVolume = UIProgressBar.current.value;
				this.uiElements.normal.sfxSlider.value = SaveData.option.sfxVolume;
			}

			// 적용
			EventManager.Send<ApplyOption>(new ApplyOption(SaveData.option.graphicQuality));
		}

		/// <summary>
		/// Upper-cases the four fields and joins them with dashes. For example "ab12", "cd34",
		/// "ef56" and "gh78" become "AB12-CD34-EF56-GH78".
		/// </summary>
		private string getInputCouponValue()
		{
			return String.Format("{0}-{1}-{2}-{3}",
					this.uiElements.coupon.UIInput_Text[0].value.ToUpper(),
					this.uiElements.coupon.UIInput_Text[1].value.ToUpper(),
					this.uiElements.coupon.UIInput_Text[2].value.ToUpper(),
					this.uiElements.coupon.UIInput_Text[3].value.ToUpper()
			);
		}

		private void OnCouponClick()
		{
			string couponValue = this.getInputCouponValue();

			// 19 characters means four groups of four plus three dashes. Because each field holds
			// at most four characters, any shorter field makes the string shorter and shows the
			// empty-code message.
			if (couponValue.Length != 19)
			{
				SceneBase.ShowMessage(Localization.Get("UI.Coupon.Empty"), MessageBox.Type.OK);
				return;
			}

			var networks = Singleton<NetworkManager>.Instance;

			// When the server accepts the code, polling restarts, and any earlier poll is stopped
			// first.
			Action<JObject> OnSuccess = (JObject obj) =>
			{
				if (this.checkCouponResultCoroutine != null)
				{
					StopCoroutine(this.checkCouponResultCoroutine);
					this.checkCouponResultCoroutine = null;
				}

				this.checkCouponResultCoroutine = StartCoroutine(CheckCouponResult());
			};

			networks.Request(CMMCMsgType.TryUseCoupon, OnSuccess, null, couponValue);
		}

		/// <summary>
		/// Shows a waiting state and asks for the reward of dm.accountInfo.cur_coupon in up to five
		/// rounds. A round finishes on success carrying msg_type, or on the used, expired, cooldown
		/// or invalid error codes. The pending code, or any other error, waits couponRetryInterval
		/// and retries.
		/// </summary>
		private IEnumerator CheckCouponResult()
		{
			EventManager.Send(new SetWaiting(true, false));

			Boolean answered = false;
			Boolean complete = false;

			JObject couponResult = null;

			var dm = Singleton<DataManager>.Instance;
			var networks = Singleton<NetworkManager>.Instance;

			for (Int32 i = 0; i < 5; i++)
			{
				complete = false;
				answered = false;

				Action<JObject> OnSuccess = (JObject result) =>
				{
					answered = true;

					couponResult = result;

					if (result["msg_type"] != null)
						complete = true;
				};

				Action OnFail = () =>
				{
					answered = true;

					CommonDataClass.ErrorType err_type = networks.lastError["err_type"].ToString().ToEnum<CommonDataClass.ErrorType>();

					switch (err_type)
					{
						case CommonDataClass.ErrorType.COMA_CLIENT_COUPON_ERRCODE_DB_PENDING:
							complete = false;
							break;

						case CommonDataClass.ErrorType.AlreadyUsedCouponCode:
						case CommonDataClass.ErrorType.ExpiredCouponCode:
						case CommonDataClass.ErrorType.COMA_CLIENT_COUPON_ERRCODE_OUT_OF_USABLE_COOLTIME:
						case CommonDataClass.ErrorType.InvalidCouponCode:
							complete = true;
							break;
					}
				};
				networks.Request(CMMCMsgType.TryGetCouponReward, OnSuccess, OnFail, dm.accountInfo.cur_coupon);

				// Yields one frame at a time until either callback marks the round as answered.
				while (answered == false)
					yield return 0;

				if (complete == true)
					break;

				yield return new WaitForSeconds(this.couponRetryInterval);
			}

			EventManager.Send(new SetWaiting(false, true));

			// After five rounds without finishing, this shows the pending message and closes the
			// popup, which also runs the save path in Close.
			if (complete == false)
			{
				EventManager.Send<ShowMessage>(new ShowMessage(Localization.Get(CommonDataClass.ErrorType.COMA_CLIENT_COUPON_ERRCODE_DB_PENDING.ToString()),
						MessageBox.Type.OK));

				this.Close();
			}
			else if (couponResult != null)
			{
				// Only a success carrying msg_type opens the item-acquire display and grants
				// reward_drop_item; rounds that finished through an error code skip this step.
				if (couponResult["msg_type"] != null)
				{
					Utility.SBBUIUtil.openItemAcquire(couponResult);
					dm.AcquireReward(couponResult["reward_drop_item"] as JArray);
				}
			}

			yield return 0;
		}

		/// <summary>
		/// On confirmation this only sends LogOut.
		/// </summary>
		private void OnLinkAccountButton()
		{
			EventManager.Send<ShowMessage>(new ShowMessage(Localization.Get("UI.Option.AccountLink"), MessageBox.Type.YESNO,
					(Boolean answer) =>
					{
						if (answer == true)
						{
							EventManager.Send<LogOut>(new LogOut(true));
						}
					}
			));
		}

		/// <summary>
		/// On confirmation this sends AccountWithdrawal and calls the SDK's DeleteAccount only
		/// after that request succeeds.
		/// </summary>
		private void OnDeleteAccountButton()
		{
			EventManager.Send<ShowMessage>(new ShowMessage(Localization.Get("UI.Withdraw.Description.Agree"), MessageBox.Type.YESNO,
					(Boolean answer) =>
					{
						if (answer == true)
						{
							var networks = Singleton<NetworkManager>.Instance;

							Action<JObject> OnSuccess = (JObject result) =>
							{
								PublisherSDK.Instance.DeleteAccount();
							};

							networks.Request(CMMCMsgType.AccountWithdrawal, OnSuccess);
						}
					}));
		}
	}
}
