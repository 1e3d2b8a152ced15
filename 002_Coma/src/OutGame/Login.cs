/*
 * Runs the login scene from publisher SDK start-up to the first in-game scene. A state machine
 * moves through fetching the server list, publisher authentication, the per-server account list,
 * server selection and the login request. SDK callbacks, events and UI buttons each set the next
 * state. After login, a long chain of requests runs, each success handler storing data and calling
 * the next step. The chain ends by saving credentials and choosing the tutorial, master-pick or
 * lobby scene. Shared state includes the state machine, the selected account UID, the per-server
 * account limit, and the network singleton's encryption and client pair keys. Those keys must be
 * fetched before any login request is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Coma.Utility;
using Coma.Data;
using Coma.Network;
using Coma.UI.Component;
using Coma.UI;
using Coma.OutGame.Event;
using Coma.OutGame.UILogicEvent;
using Coma.OutGame.Attendance;
using Coma.OutGame.Friend;
using Coma.OutGame.Mission;
using Coma.OutGame.WarriorPerform;
using Coma.OutGame.AbyssNest;

using CommonDataClass;

namespace Coma.OutGame
{
	using Action = System.Action;
	/// <summary>
	/// Login scene controller; lifecycle and UI callbacks come through the OtherScene base.
	/// </summary>
	public class Login : OtherScene {
		/// <summary>
		/// In the normal flow the states run in order: GetServerList, Authentication,
		/// GetAccountList, SelectServer, GetAccountData. Dev is entered only when the publisher ID
		/// is "dev", and it moves on to GetServerList from OnDevStartClick.
		/// </summary>
		public enum State {
			Dev,
			GetServerList,
			Authentication,
			GetAccountList,
			SelectServer,
			GetAccountData,
		};

		/* ixrinia 공통 타이틀  zenmetor 공통 타이틀  kakao 공통 타이틀 onestore 공통 타이틀*/
		[Serializable]
		public class TitleAttributes {
			public Transform titleRoot;
			public GameObject ixrinia;
			public GameObject zenmetor;
			public GameObject kakao;
			public GameObject one_store;
		}

		[Serializable]
		public class TutorialAttributes {
			/// <summary>
			/// Scene and stage used by ChangeToMainScene when the account's tutorial step is still
			/// Prolog.
			/// </summary>
			public string scene;
			public int stageID;
		}

		// login
		public Transform uiDev;
		public Transform uiLogin;
		public Transform uiSelectServer;
		public GameObject uiSingleAccount;
		public GameObject uiMultiAccount;
		public PopupCreateNickname popupNickname;
		public ServerListPopup serverList;

		public UIInput accountID;
		public UIInput password;
		public UIButton normalLoginButton;
		public UIButton kakaoLoginButton;
		public UIButton guestLoginButton;

		public Notice notice;
		public GameObject showNoticeButton;
		public TermsOfServicePopup termsOfService;

		// version
		public UILabel label_version;

		// Tutorial
		public TutorialAttributes tutorialAttributes;

		// Title
		public TitleAttributes titleAttributes;

		/// <summary>
		/// Starts true. It can be replaced by the "AutoLogin" scene parameter and is forced false
		/// in dev mode. When true, entering Authentication calls the SDK login at once instead of
		/// waiting for a button.
		/// </summary>
		bool autoLogin = true;
		/// <summary>
		/// Set from "maxcount" in the account list response. A value of 1 or less selects the
		/// single-account panel and labels; anything larger selects the multi-account ones. It is
		/// also the number of rows in the account picker.
		/// </summary>
		int maxAccountPerServer = 1;

		Fsm fsm;
		/// <summary>
		/// Account UID sent with the login request; 0 means a new account is to be created.
		/// </summary>
		long selectedAUID;
		/// <summary>
		/// Filled by ShowAccountList and read by OnInitializeAccount; it stays null until the
		/// picker is first opened.
		/// </summary>
		List<ServerListPopup.AccountInfo> accountList;


		/// <summary>
		/// Being static, this keeps its value across loads of this scene in the same run. Nothing
		/// shown sets it back to false.
		/// </summary>
		static bool devMode = false;

		[Serializable]
		public struct AccountAttributes {
			public GameObject window;
			public UIEventTrigger windowEvent;
			public SBBUIScrollView accountScrollview;
		}

		public AccountAttributes accountAttributes;

		/// <summary>
		/// Registers the SDK and plugin event handlers here, before Start calls the SDK's Init, so
		/// the initialized or failed event it raises has a receiver.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// Uses OR so any flags already set on the network manager are kept.
			Singleton<NetworkManager>.Instance.flags |= NetworkManager.Flag.FromLogin;

			EventManager.Add<PublisherAuthenticated>(OnPublisherAuthenticated);
			EventManager.Add<PublisherSDKInitialized>(OnPublisherSDKInitialized);
			EventManager.Add<PublisherSDKInitFailed>(OnPublisherSDKInitFailed);
			EventManager.Add<Coma.OutGame.Event.TermsOfService>(OnTermsOfService);
			EventManager.Add<Coma.OutGame.Event.DataPluginInitialized>(OnDataPluginInitialized);

			// Each handler is called with Enter when its state is set and with Leave when another
			// state replaces it.
			fsm = Fsm.Create(this);
			fsm.AddState(State.Dev, FSM_Dev);
			fsm.AddState(State.GetServerList, FSM_GetServerList);
			fsm.AddState(State.Authentication, FSM_Authentication);
			fsm.AddState(State.GetAccountList, FSM_GetAccountList);
			fsm.AddState(State.SelectServer, FSM_SelectServer);
			fsm.AddState(State.GetAccountData, FSM_GetAccountData);
		}

		/// <summary>
		/// Hides every panel and fills the ID and password fields. It then either starts the state
		/// machine or starts SDK initialization and leaves the transition to
		/// OnPublisherSDKInitialized.
		/// </summary>
		protected override void Start()
		{
			base.Start();

			OnLocalize(); //첫 로딩이 FadeIn 될 때까지 잠시 걸림. 언어 로딩이 한번에 되도록 설정.

			InitLogo();

			accountAttributes.window.SetActive(false);

			serverList.Hide();
			uiDev.SetActive(false);
			uiLogin.SetActive(false);
			uiSelectServer.SetActive(false);

			popupNickname.gameObject.SetActive(false);
			termsOfService.gameObject.SetActive(false);

			showNoticeButton.SetActive(false);

			if (param.Contains("AutoLogin"))
			{
				autoLogin = param.Get<bool>("AutoLogin");
			}

			// Dev builds show editable ID and password fields and never auto-login. Other builds
			// hide the fields and rely on the SDK for identity.
			if(AppInfo.GetPublisherID() == "dev")
			{
				devMode = true;
				autoLogin = false;
			}
			else
			{
				accountID.gameObject.SetActive(false);
				password.gameObject.SetActive(false);
			}

			accountID.value = string.Empty;
			password.value = string.Empty;
			// Only non-empty saved values are copied, so a missing save or an empty saved field
			// leaves the input empty.
			if(SaveData.info != null)
			{
				if(SaveData.info.id.Length > 0)
				{
					accountID.value = SaveData.info.id;
				}

				if(SaveData.info.password.Length > 0)
				{
					password.value = SaveData.info.password;
				}
			}

			// If the SDK was already initialized, the first state is set here directly. Otherwise
			// Init is called and OnPublisherSDKInitialized sets the same state after it succeeds,
			// also setting the zone server.
			if(PublisherSDK.Instance.Initialized)
			{
				fsm.SetState(devMode ? State.Dev : State.GetServerList);
			}
			else
			{
				PublisherSDK.Instance.Init();
			}


			Singleton<GameCenter>.Instance.Init();

			label_version.text = ResourceManager.GetVersionText();
		}


		protected override void Update()
		{
			base.Update();
		}


		/// <summary>
		/// Turns on the title matching the publisher and channel. Exactly one of the first two
		/// titles is active. The two channel titles can only turn on alongside the second one; for
		/// example, a non-first publisher on the one-store channel shows both the second and the
		/// one-store titles.
		/// </summary>
		void InitLogo()
		{
			bool ixrinia = false;
			bool zenmetor = false;
			bool kakao = false;
			bool one_store = false;

			if(AppInfo.GetPublisherID().Equals("ixrinia"))
			{
				ixrinia = true;
			}
			else
			{
				zenmetor = true;
				kakao = AppInfo.GetChannelID().Equals("kakao");
				one_store = AppInfo.GetChannelID().Equals("one");
			}

			titleAttributes.ixrinia.SetActive(ixrinia);
			titleAttributes.zenmetor.SetActive(zenmetor);
			titleAttributes.kakao.SetActive(kakao);
			titleAttributes.one_store.SetActive(one_store);
		}


		/// <summary>
		/// On success, loads the server groups and the recommended group number into the server
		/// list popup, then picks an authentication server. No failure callback is passed.
		/// </summary>
		void RequestServerList()
		{
			Action<JObject> OnSuccess = (result) =>
			{
				serverList.SetServerInfo(result["server_group_info"] as JObject,  int.Parse(result["recommended_server_group_num"].ToString()));
				PublisherSDK.Instance.GameEventLog("20120");
				SetAuthServer();
			};

			PublisherSDK.Instance.GameEventLog("20100");
			PublisherSDK.Instance.RequestServerList(OnSuccess);
		}

		/// <summary>
		/// Picks a random server from the list to carry the pre-login requests. A null result is
		/// treated as maintenance: the user is told, and pressing OK sends LogOut. The encryption
		/// key must arrive before Authentication is entered.
		/// </summary>
		void SetAuthServer()
		{
			ServerInfo authServer = serverList.SelectRandomServer();
			if(authServer == null)
			{
				ShowMessage(Localization.Get("Error.ServerMaintenanceTime"), MessageBox.Type.OK, (e) => EventManager.Send(new LogOut()));
				return;
			}

			Singleton<NetworkManager>.Instance.SetGameServer(authServer);

			RequestEncryptionKey(() =>
			{
				fsm.SetState(State.Authentication);
			});
		}

		/// <summary>
		/// newAccount is true when the account list response held no account info; it guides which
		/// server SelectServer returns. The chosen server's account from SelectAccount becomes the
		/// selected UID.
		/// </summary>
		void SetGameServer(bool newAccount)
		{
			ServerInfo gameServer = serverList.SelectServer(newAccount);
			if(gameServer == null)
			{
				ShowMessage(Localization.Get("Error.ServerMaintenanceTime"), MessageBox.Type.OK, (e) => EventManager.Send(new LogOut()));
				return;
			}
			Singleton<NetworkManager>.Instance.SetGameServer(gameServer);

			UpdateServerAndAccount(gameServer, serverList.SelectAccount());
		}

		/// <summary>
		/// Records the UID and refreshes the server label in whichever panel maxAccountPerServer
		/// selects. A null info clears the server name. In multi mode an unknown UID, such as 0 for
		/// a new account, shows the localized placeholder instead of a name.
		/// </summary>
		void UpdateServerAndAccount(ServerInfo info, long auid)
		{
			selectedAUID = auid;

			if(maxAccountPerServer == 1)
			{
				uiSelectServer.localize("window/SingleAccount/server", info == null ? null : info.name);
			}
			else
			{
				uiSelectServer.localize("window/MultiAccount/server", info == null ? null : info.name);

				string accountName = serverList.GetAccountName(selectedAUID);
				if(string.IsNullOrEmpty(accountName))
				{
					uiSelectServer.localize("window/MultiAccount/account", "UI.Login.Account");
				}
				else
				{
					uiSelectServer.setText("window/MultiAccount/account", accountName);
				}
			}
		}

		/// <summary>
		/// Shows the terms popup and hands it the callback carried by the event.
		/// </summary>
		void OnTermsOfService(Coma.OutGame.Event.TermsOfService data)
		{
			termsOfService.Show(data.callback);
		}
	
		#region FSM
		/// <summary>
		/// Only toggles the dev panel; OnDevStartClick leaves this state.
		/// </summary>
		void FSM_Dev(FsmStatus status)
		{
			switch(status.condition)
			{
			case FsmCondition.Enter:
				uiDev.SetActive(true);
				break;
			case FsmCondition.Leave:
				uiDev.SetActive(false);
				break;
			}
		}

		/// <summary>
		/// Entering starts the request; the move to Authentication happens later, inside the
		/// request's callback chain.
		/// </summary>
		void FSM_GetServerList(FsmStatus status)
		{
			switch(status.condition)
			{
			case FsmCondition.Enter:
				RequestServerList();
				break;
			case FsmCondition.Leave:
				break;
			}
		}

		/// <summary>
		/// Chooses which login button to show by channel and wires the guest button.
		/// EventDelegate.Set replaces the click list, so entering this state again does not stack
		/// handlers.
		/// </summary>
		void FSM_Authentication(FsmStatus status)
		{
			switch(status.condition)
			{
			case FsmCondition.Enter:
			{
				uiLogin.SetActive(true);

 				if(AppInfo.GetChannelID().Equals("kakao"))
				{
					normalLoginButton.gameObject.SetActive(false);
					kakaoLoginButton.gameObject.SetActive(true);
					EventDelegate.Set(kakaoLoginButton.onClick, OnLoginButtonClick);
				}
				else
				{
					normalLoginButton.gameObject.SetActive(true);
					kakaoLoginButton.gameObject.SetActive(false);
					EventDelegate.Set(normalLoginButton.onClick, OnLoginButtonClick);
				}

				// && binds tighter than ||. The guest button shows only for zenmetor, and not on
				// android with the kakao channel.
				if(!AppInfo.GetPublisherID().Equals("zenmetor") || AppInfo.GetPlatformName().Equals("android") && AppInfo.GetChannelID().Equals("kakao"))
				{
					guestLoginButton.gameObject.SetActive(false);
				}
				else
				{
					guestLoginButton.gameObject.SetActive(true);
					EventDelegate.Set(guestLoginButton.onClick, OnGuestLoginButtonClick);
				}

				// Without auto-login the scene waits for a button press. Either way, success
				// arrives as a PublisherAuthenticated event.
				if(autoLogin)
				{
					PublisherSDK.Instance.Login(true);
				}
				break;
			}
			case FsmCondition.Leave:
				uiLogin.SetActive(false);
				break;
			}
		}

		/// <summary>
		/// No access token exists yet, so the request goes without one. It sends device info, the
		/// base64-encoded account ID, client and SDK versions and the platform. The response sets
		/// the account limit and coupon flag, and an empty account info string marks the user as
		/// having no account.
		/// </summary>
		void FSM_GetAccountList(FsmStatus status)
		{
			switch(status.condition)
			{
			case FsmCondition.Enter:
				PublisherSDK.Instance.GameEventLog("20300");

                Singleton<NetworkManager>.Instance.RequestWithoutAccessToken(
					CMMCMsgType.GetServerGroupAccountInfo,
					(result) =>
					{
						string server_group_account_info = (string)result["sg_account_info"];
						maxAccountPerServer = (int)result["maxcount"];
                        GameSetting.showCoupon = (bool)result["couponinput"];

                        if (!server_group_account_info.IsNullOrEmpty())
						{
							serverList.SetAccountInfo(JObject.Parse(server_group_account_info));
						}

						SetGameServer(server_group_account_info.IsNullOrEmpty());
						PublisherSDK.Instance.GameEventLog("20320");
						fsm.SetState(State.SelectServer);
					},
					null,
					Singleton<NetworkManager>.Instance.DeviceInfo, Data.Crypto.base64Encode(accountID.value), AppInfo.GetClientVersion(), PublisherSDK.Instance.SDKVersion, AppInfo.GetPlatformName()
				);
				break;
			case FsmCondition.Leave:
				break;
			}
		}

		/// <summary>
		/// The server-select panel appears only once the notice board response arrives. Its
		/// "change" child is shown only when there is more than one server. If there are notices,
		/// the board opens at once and the notice button stays so it can be reopened.
		/// </summary>
		void FSM_SelectServer(FsmStatus status)
		{
			switch(status.condition)
			{
			case FsmCondition.Enter:
				Singleton<NetworkManager>.Instance.RequestWithoutAccessToken(
					CMMCMsgType.NoticeBoardList,
					(result) =>
					{
						uiSelectServer.SetActive(true);
						uiSingleAccount.transform.SetChildActive("change", serverList.ServerCount > 1);
						uiSingleAccount.SetActive(maxAccountPerServer <= 1 ? true : false);
						uiMultiAccount.SetActive(maxAccountPerServer > 1 ? true : false);
						notice.SetData(result["noticeboard"]);
						if(notice.GetNoticeCount() > 0)
						{
							showNoticeButton.SetActive(true);
							notice.Show(null);
						}
					}
				);
				break;
			case FsmCondition.Leave:
				uiSelectServer.SetActive(false);
				break;
			}
		}

		/// <summary>
		/// A waiting indicator covers the login request and is cleared on leaving. A fresh
		/// encryption key is fetched first because the login payload encrypts a newly generated
		/// client pair key with it.
		/// </summary>
		void FSM_GetAccountData(FsmStatus status)
		{
			switch(status.condition)
			{
			case FsmCondition.Enter:
				EventManager.Send(new SetWaiting(true));

				RequestEncryptionKey(() => RequestLoginEx(selectedAUID));
				break;
			case FsmCondition.Leave:
				EventManager.Send(new SetWaiting(false));
				break;
			}
		}
		#endregion

		#region BaseUIParts Event
		/// <summary>
		/// In dev mode an empty account ID shows an error and stays in Dev.
		/// </summary>
		public void OnDevStartClick()
		{
			if(AppInfo.GetPublisherID() == "dev" && string.IsNullOrEmpty(accountID.value))
			{
				ShowMessage(Localization.Get("UI.Login.WrongInfo"), MessageBox.Type.OK, null);
				return;
			}

			fsm.SetState(State.GetServerList);
		}

		public void OnSettingButtonClick()
		{
			// The settings scene loads additively, and the open event is sent only after loading
			// finishes.
			additiveSceneLoader.LoadScene("GameSetting", () => EventManager.Send(new GameSettingEvent_Open()));
		}

		public void OnShowNoticeBoardClick()
		{
			notice.Show(null);
		}
		#endregion

		#region Auth
		/// <summary>
		/// In dev mode the dummy SDK is given the typed credentials before login. false marks a
		/// button-driven login, unlike the true passed by auto-login.
		/// </summary>
		public void OnLoginButtonClick()
		{
			if(AppInfo.GetPublisherID() == "dev")
			{
				Singleton<DevDummySDK>.Instance.SetLoginData(accountID.value, password.value);
			}
			PublisherSDK.Instance.Login(false);
		}

		/// <summary>
		/// Guest login needs a yes/no confirmation; only yes starts it.
		/// </summary>
		void OnGuestLoginButtonClick()
		{
			ShowMessage(Localization.Get("UI.Common.Guest.Agree"), MessageBox.Type.YESNO, answer =>
			{
				if(answer)
				{
					Singleton<BrataBexSDK>.Instance.LoginGuest();
				}
			});
		}

		/// <summary>
		/// Points the network manager's zone server at the address the SDK reports, then starts the
		/// state machine.
		/// </summary>
		void OnPublisherSDKInitialized(PublisherSDKInitialized data)
		{
			var gameServerAddress = PublisherSDK.Instance.GameServerAddress;
			Singleton<NetworkManager>.Instance.SetZoneServer(gameServerAddress);
			fsm.SetState(devMode ? State.Dev : State.GetServerList);
		}

		/// <summary>
		/// Pressing OK on the error retries Init, so the scene keeps retrying until initialization
		/// succeeds.
		/// </summary>
		void OnPublisherSDKInitFailed(PublisherSDKInitFailed data)
		{
			ShowMessage(data.errorDesc, MessageBox.Type.OK, _ =>
			{
				PublisherSDK.Instance.Init();
			});
		}

		/// <summary>
		/// An SDK-supplied user ID replaces the typed one. If it differs from the saved ID, all
		/// saved data is reset so the previous account's cached data is not reused.
		/// </summary>
		void OnPublisherAuthenticated(PublisherAuthenticated data)
		{
			if(data.userid != null)
			{
				accountID.value = data.userid;
			}

			if(SaveData.info.id.Equals(accountID.value) == false)
			{
				SaveData.ResetAll();
			}

			fsm.SetState(State.GetAccountList);
		}
		#endregion

		#region SelectServer Event
		/// <summary>
		/// Closes the account picker first, then opens the server list with OnChangeServer as its
		/// result callback.
		/// </summary>
		public void OnChangeServerClick()
		{
			accountAttributes.window.SetActive(false);
			serverList.Show(OnChangeServer);
		}

		public void OnStartButtonClick()
		{
			fsm.SetState(State.GetAccountData);
		}

		/// <summary>
		/// The UID is stored even when no server comes back. A null server leaves the current game
		/// server and labels unchanged.
		/// </summary>
		void OnChangeServer(ServerInfo server, long auid, bool create)
		{
			selectedAUID = auid;
			if(server == null)
			{
				return;
			}

			Singleton<NetworkManager>.Instance.SetGameServer(server);
			UpdateServerAndAccount(server, auid);
		}
		#endregion

		#region Request
		/// <summary>
		/// Stores the server's encryption key and version, and creates a new client pair key on
		/// each call. nextAction runs only on success; no failure callback is passed. A normal flow
		/// calls this twice: before Authentication and again before the login request.
		/// </summary>
		public void RequestEncryptionKey(System.Action nextAction)
		{
			Action<JObject> OnSuccess = (reqResult) =>
			{
				Singleton<NetworkManager>.Instance.encryptionKey = reqResult["encryption_key"].ToString();
				Singleton<NetworkManager>.Instance.server_version= reqResult["version"].ToString();
				Singleton<NetworkManager>.Instance.clientPairKey = Data.Crypto.CreateClientPairKey();
				nextAction?.Invoke();
			};

			Singleton<NetworkManager>.Instance.RequestEncryptKey(OnSuccess);
		}

		/// <summary>
		/// Builds the login payload, including the client pair key RSA-encrypted with the server
		/// key, and sends it with the account ID and publisher ID. On success it stores the access
		/// token. It then follows one of two paths that both end in OnMyAccountInfo: data plugin
		/// initialization, finished by the DataPluginInitialized event, or a direct
		/// GetMyAccountInfo request. Any error sends LogOut.
		/// </summary>
		void RequestLoginEx(long auid)
		{
			Action<JObject> OnSuccess = (reqResult) =>
			{
				Singleton<NetworkManager>.Instance.OnLogin(reqResult["access_token"].ToString());
				PublisherSDK.Instance.GameEventLog("20430");

				var key = (string)reqResult["key"];
				if(!key.IsNullOrEmpty())
				{
					// The key is split on '-', and its first two parts initialize the plugin; for
					// example, "a-b" gives "a" and "b".
					string[] keys = key.Split('-');
					// Shown again here because the plugin finishes asynchronously;
					// OnDataPluginInitialized turns it off.
					EventManager.Send(new SetWaiting(true));
					DataManager.Instance.InitPlugin(keys[0], keys[1]);
				}
				else
				{
					Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetMyAccountInfo, OnMyAccountInfo, null);
				}
			};

			System.Action OnError = () => EventManager.Send(new LogOut()); 

			JObject my_info = new JObject();
			my_info["e_dvie_info"] = Singleton<NetworkManager>.Instance.DeviceInfo;
			my_info["cl_ver"] = AppInfo.GetClientVersion();
			my_info["ph_ver"] = ResourceManager.PatchVersion;
			my_info["key"] = Data.Crypto.RSAEncrypt(Singleton<NetworkManager>.Instance.clientPairKey, Singleton<NetworkManager>.Instance.encryptionKey);
			my_info["os"] = AppInfo.GetPlatformName();
			my_info["accountstate"] = auid == (long)0 ? 1 : 2; // 1 : 신규, 2:기존
			my_info["auid"] = auid;
			PublisherSDK.Instance.SetLoginExInfo(my_info);

			PublisherSDK.Instance.GameEventLog("20400");

			Singleton<NetworkManager>.Instance.RequestLoginEx(accountID.value, AppInfo.GetPublisherID(), my_info, OnSuccess, OnError);
		}
		#endregion

		void OnDataPluginInitialized(Coma.OutGame.Event.DataPluginInitialized data)
		{
			EventManager.Send(new SetWaiting(false));
			OnMyAccountInfo(data.result);
		}

		void CreateAccountInfo(string descriptionKey)
		{
			popupNickname.OpenDialog(OnCreateNickNameRequest, descriptionKey);
		}

		/// <summary>
		/// Stores attendance, ranking war and chapter data. An account with no nickname must create
		/// one first, and the rest of the chain waits for that to succeed.
		/// </summary>
		void OnMyAccountInfo(JObject result)
		{
			AttendanceGlobals.setAttendanceInfo(result["attendance_info"]);
			DataManager.Instance.SetRankingWarInfo(result["ranking_war_info"]);
			DataManager.Instance.SetChapterInfo(result["chapter_info"]);

			if(DataManager.Instance.accountInfo.n_name.IsNullOrEmpty())
			{
				CreateAccountInfo("UI.Login.InputNickName");
			}
			else
			{
				afterAccountInfoReceived();
			}
		}

		/// <summary>
		/// The popup's value is passed as a string. On failure the popup reopens, so the user stays
		/// there until account creation succeeds.
		/// </summary>
		void OnCreateNickNameRequest(object value)
		{
			Action<JObject> OnSuccess = (reqResult) =>
			{
				afterAccountInfoReceived();
			};

			System.Action OnFail = () =>
			{
				CreateAccountInfo("UI.Login.InputNickName");
			};

			Singleton<NetworkManager>.Instance.RequestCreateAccount(value as string, "1", OnSuccess, OnFail);
		}

		//
		// Step1
		//
		void afterAccountInfoReceived()
		{
			checkStoryModeMaster_step1();
		}

		//
		// Step2
		//
		void checkStoryModeMaster_step1()
		{
			// The stage master is fetched only when all three team slots are filled. For example,
			// slots 4, 9 and 0 skip the request and go straight to step 2.
			if( DataManager.Instance.accountInfo.team_slot1 > 0 &&
				DataManager.Instance.accountInfo.team_slot2 > 0 &&
				DataManager.Instance.accountInfo.team_slot3 > 0 )
			{
				// 짐마스터 정보가 있으면 
				Action<JObject> OnSuccess = (result) =>
				{
					DataManager.Instance.SetStageMasterSlotInfo(result["master_slot_info"]);

					checkStoryModeMaster_step2();
				};
				
				Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetStageMaster, OnSuccess);
			}
			else
			{
				checkStoryModeMaster_step2();
			}
		}

		void checkStoryModeMaster_step2()
		{
			// 짐마스터가 모험모드에 등록되어 있고 아직 모험모드에 마스터로 등록하지 않았다면
			//      모험모드에 마스터로 전환시킨다.
			bool isStoryModeMasterConfigured = DataManager.Instance.accountInfo.team_slot1 > 0 &&
											   DataManager.Instance.accountInfo.team_slot2 > 0 &&
											   DataManager.Instance.accountInfo.team_slot3 > 0 ;

			// When the team slots are not all set, the condition below is false whatever this
			// holds, so an unfetched stage master does not matter.
			bool isStoryModeMasterSet = DataManager.Instance.stageMasterSlotInfo.slot1 > 0 &&
									    DataManager.Instance.stageMasterSlotInfo.slot2 > 0 &&
									    DataManager.Instance.stageMasterSlotInfo.slot3 > 0 ;

			// For example, team slots 4, 9 and 2 with a stage master slot3 of 0 ask DataManager to
			// copy the lobby master into story mode before continuing.
			if( isStoryModeMasterConfigured == true && isStoryModeMasterSet == false )
		    {
		        DataManager.Instance.requestSetLobbyMasterToStoryModeMaster(()=>
				{
					checkStoryModeMaster_step3();
				});
		    }
		    else
		    {
		        checkStoryModeMaster_step3();
		    }
		}

		void checkStoryModeMaster_step3()
		{
			RequestServerTime();
		}

		//
		// Step3
		//
		void RequestServerTime()
		{
			Singleton<NetworkManager>.Instance.RequestServerTime(() =>
				{
					GetItemList();
				}
			);
		}

		//
		// Step4
		//

		void GetItemList()
		{
			// Steps 4 to 9 share one pattern: store the response in DataManager, then call the
			// next step. No failure callback is passed to these requests.
			Action<JObject> OnSuccess = (obj) =>
			{
				DataManager.Instance.SetItem(obj);
				
				GetCoreList();
			};
			
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetItemList, OnSuccess);
		}

		//
		// Step5
		//
		void GetCoreList()
		{
			Action<JObject> OnSuccess = (obj) =>
				{
					DataManager.Instance.SetCores(obj);

					GetCorePartsList();
				};
			
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetCoreList, OnSuccess);
		}

		//
		// Step6
		//
		void GetCorePartsList()
		{
			Action<JObject> OnSuccess = (obj) =>
				{
					DataManager.Instance.SetCoreParts(obj);
					
					GetRuneList();
				};
			
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetCorePartsList, OnSuccess);
		}


		//
		// Step7
		//
		void GetRuneList()
		{
			Action<JObject> OnSuccess = (obj) =>
				{
					DataManager.Instance.SetRunes(obj);
					
					GetMasterList();
				};
			
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetRuneList, OnSuccess);
		}

		//
		// Step8
		//
		void GetMasterList()
		{
			Action<JObject> OnSuccess = (obj) =>
				{
					DataManager.Instance.SetMasters(obj);

					GetMasterPartsList();
				};

			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetCharacterList, OnSuccess);
		}



		//
		// Step9
		//
		void GetMasterPartsList()
		{
			Action<JObject> OnSuccess = (obj) =>
				{
					DataManager.Instance.SetMasterParts(obj);
					
					GetFriendInfo();
				};
			
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetCharPartsList, OnSuccess);
		}



		//
		// Step10
		//
		void GetFriendInfo()
		{
			FriendUILogic.Request_GetFriendInfo(() =>
			{
				GetNewCountInfo();
			});
		}

		//
		// Step11
		//
		void GetNewCountInfo()
		{
			Action<JObject> OnSuccess = (obj) =>
				{
					DataManager.Instance.SetTutorialFlagInfo((JObject)obj["tutorial_info"]);
					// Records when the new-count info was fetched, using game time since startup.
					Lobby.lastNewCntTime = Time.time;

					GetMissionList();
				};
			
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetNewcntInfo, OnSuccess);
		}

		//
		// Tep12
		//
		void GetMissionList()
		{
			MissionUILogic.Request_GetMissionList(()=>
			{
				GetWarriorPerform();
			});
		}

		//
		// Step13
		//
		private void GetWarriorPerform()
		{
			WarriorPerformUILogic.Request_GetWarriorPerform(()=>
				{
					GetAbyssNestInfo ();
				});
		}


		//
		// Step14
		//
		private void GetAbyssNestInfo()
		{
			AbyssNestUILogic.Request_GetAbyssNestInfo(()=>
				{
					GetChaosForestInfo ();
				});
		}	

		//
		// Step15
		//
		void GetChaosForestInfo()
		{
			// Unlike the earlier steps, both success and failure continue to GetChatServer, so
			// this data is optional. A missing field leaves the previous chaos forest value in
			// place.
			var OnSuccess = new System.Action<JObject>(result =>
				{
					if( result["chaos_forest_info"] != null )
					{
						DataManager.Instance.chaosForest = result[ "chaos_forest_info" ].ToObject<DC_CHAOS_FOREST_INFO>();
					}
					
					GetChatServer();
				});

			var OnFail = new System.Action( ()=>
			                                {
					GetChatServer();
				});

			NetworkManager.Instance.Request( CMMCMsgType.GetChaosForestInfo, OnSuccess, OnFail );
		}

		//
		// Step16
		//
		void GetChatServer()
		{
			// The chat server response body is not used; only its arrival moves the chain on.
			var OnSuccess = new System.Action<JObject>(obj =>
			    {
					GetAllEvent();
				});
			
			NetworkManager.Instance.RequestChatServer( OnSuccess, null );
		}

		//
		// Step.17
		//
		void GetAllEvent()
		{
			Coma.OutGame.Event.EventUILogic.RequestEventAllList(()=>{
				CheckProgress();
			});
		}

		//
		// Step.18
		//
		void CheckProgress()
		{
			// 계정이 바뀌거나 다른 서버 그룹의 게임에 접속했을 때만 정보를 갱신한다
			if( SaveData.info.id.Equals(accountID.value)==false ||
				SaveData.info.lastConnectedServer != Singleton<NetworkManager>.Instance.GetGameServerGroup()  ||
				JToken.DeepEquals( SaveData.story.max_stage, JObject.Parse(Singleton<DataManager>.Instance.accountInfo.max_stage) )==false
			)		
			{
				// Stage info is refetched when the account changed, the server group changed, or
				// the server's max_stage JSON differs from the saved one. Otherwise the saved
				// stage data is kept and the chain skips to image popups.
				SaveData.ResetAll();
				
				StartCoroutine("RequestStageInfoAll");
			}
			else
			{
			    RequestImagePopups();
			}
		}

		/// <summary>
		/// Turns a callback request into a coroutine by polling a flag once per frame. Failure also
		/// sets the flag, so a failed range ends the wait instead of blocking the batch loop.
		/// </summary>
		IEnumerator GetStageInfo(int start, int end)
		{
			bool received = false;
			
			Action<JObject> OnSuccess = (result) =>
			{
				received = true;
				
				JArray stageInfos = (JArray)result["stage_info"];
				
				for(int i = 0; i < stageInfos.Count; i++)
				{
					SaveData.story.SetStageInfo(stageInfos[i].ToObject<DC_STAGE_INFO>());
				}
			};
			
			System.Action OnFail = () =>
			{
				received = true;
			};
			
			Singleton<NetworkManager>.Instance.Request(CMMCMsgType.GetStageInfo, OnSuccess, OnFail, start, end);
			
			while(received == false)
			{
				yield return 0;
			}
		}

		IEnumerator RequestStageInfoAll()
		{
			// max_stage is a JSON object mapping each book ID, as a property name, to that book's
			// highest stage ID; for example, {"1": 15} gives book 1 and max stage 15.
			JObject jo = JObject.Parse(Singleton<DataManager>.Instance.accountInfo.max_stage);
			foreach(JToken jt in jo.Children())
			{
				int book = int.Parse(jt.Path);
				int max_stage = jt.First.Value<int>();

				List<StageTable> stages = new List<StageTable>();
				// Collects every table stage of this book up to the reached stage, in the order
				// FindAll returns them.
				stages.AddRange(StageTable.FindAll(e => e.ID <= max_stage && e.bookID == book));

				// Splits the list into batches of ten. For 23 stages, phase is 22/10+1 = 3, with
				// batches at positions 0-9, 10-19 and 20-22. For 0 stages, integer division gives
				// (-1)/10+1 = 1, and the start check below skips that batch, so no request is
				// sent.
				int phase = (stages.Count - 1) / 10 + 1;
				for(int i = 0; i < phase; i++)
				{
					int indexStart = i * 10;
					int indexEnd = Mathf.Min(indexStart + 9, stages.Count-1);

					if(indexStart < 0 || indexStart >= stages.Count)
						continue;

					if(indexEnd < 0 || indexEnd >= stages.Count)
						continue;

					// Each batch requests the range between the IDs at its first and last
					// positions. Waiting on the inner coroutine makes the batches run one after
					// another.
					yield return StartCoroutine(GetStageInfo(stages[indexStart].ID, stages[indexEnd].ID));
				}
			}

			// Saved only after every book is fetched, so the next login's deep comparison matches
			// and the refetch is skipped.
			SaveData.story.max_stage = jo;
			SaveData.SaveStory();

			//
			// Step. 19
            //
            RequestImagePopups();

			yield return 0;
		}

		//
		// Step.19
        //
        void RequestImagePopups()
		{
			// The popup list goes to the daily-skip store, and then login is finished.
			Action<JObject> OnSuccess = result =>
			{
                SaveData.todaySkip.SetImagePopups( result["imagepopuplist"] );

                OnFinishLogin();
			};

			NetworkManager.Instance.Request(CMMCMsgType.ImagePopupList, OnSuccess);
        }

		//
		// Final
		//
		void OnFinishLogin()
		{
			// ValidateData only starts a log request when it finds bad data. The rest of this
			// method, including the scene change, runs without waiting for it.
			ValidateData();
			
			// Stores the ID, password, server group and account UID that CheckProgress and Start
			// compare against on the next launch.
			SaveData.info.id = accountID.value;
			SaveData.info.password = password.value;
			SaveData.info.lastConnectedServer = Singleton<NetworkManager>.Instance.GetGameServerGroup();
			SaveData.info.lastConnectedAUID = Singleton<DataManager>.Instance.accountInfo.uid;
			SaveData.SaveAccountInfo();

			PublisherSDK.Instance.OnFinishLogin();

			DebugLogUploader.nickname = DataManager.Instance.accountInfo.n_name;

			ChangeToMainScene();
		}

		/// <summary>
		/// Adds one line for each zero field found. For example, an item with sid 0 and owner_uid 0
		/// adds two lines. If any line exists, the text is sent as a client log, and its reply
		/// shows an internal-data error whose OK sends LogOut.
		/// </summary>
		void ValidateData()
		{
			var masters = DataManager.Instance.masters;
			var sbr = new System.Text.StringBuilder();

			for(int i=0; i < masters.Count; i++)
			{
				if(masters[i].sid == 0)
				{
					sbr.AppendLine("Master SID is 0");
				}
			}

			var items = DataManager.Instance.items;
			for(int i=0; i < items.Count; i++)
			{
				if(items[i].sid == 0)
				{
					sbr.AppendLine("Item SID is 0");
				}
				
				if(items[i].uid == 0)
				{
					sbr.AppendLine("Item UID is 0");
				}
				
				if(items[i].owner_uid == 0)
				{
					sbr.AppendLine("Item Owner UID is 0");
				}
			}

			if(sbr.Length > 0)
			{
				NetworkManager.Instance.RequestClientLog(sbr.ToString(), obj =>
				{
					ShowMessage(Localization.Get("Error.InternalDataError"), MessageBox.Type.OK, (e) => EventManager.Send(new LogOut()));
				});
			}
		}


		public void ChangeToMainScene()
		{
			// Combat power is checked before any scene change, whichever scene is chosen.
			DataManager.Instance.CheckCombatPower();

			//튜토리얼 시작하지 않은 사람
			if(DataManager.Instance.GetTutorialStep() == TutorialStep.Prolog)
			{
				ChangeGameScene(false, tutorialAttributes.scene, new SceneParam { { "StageID", tutorialAttributes.stageID } });
			}
			//Tutorial 1 은 마스터 선택 씬으로 보낸다.
			else if( DataManager.Instance.GetTutorialStep() == TutorialStep.Tutorial1)
			{
				ChangeScene("PickMaster", null);
			}
			//나머지
			else
			{
				ChangeScene("Lobby", new SceneParam { { "FromLogin", true } });
			}
		}


		#region Account select
		/// <summary>
		/// The row count is the account limit, not the number of accounts, so rows beyond the list
		/// become new-account slots. With a limit of 3 and one account, row 0 shows that account
		/// and rows 1 and 2 offer creation.
		/// </summary>
		public void ShowAccountList()
		{
			accountList = serverList.FindAccounts(Singleton<NetworkManager>.Instance.GetGameServer());
			accountAttributes.accountScrollview.onInitializeItem = OnInitializeAccount;
			EventDelegate.Set(accountAttributes.windowEvent.onClick, () => accountAttributes.window.SetActive(false));

			accountAttributes.window.SetActive(true);
			accountAttributes.accountScrollview.SetDataCount(maxAccountPerServer);
		}

		/// <summary>
		/// The row's GameObject name carries the account UID, with "0" for an empty slot, and
		/// OnAccountClick reads it back. The button child is shown only on empty slots.
		/// </summary>
		void OnInitializeAccount(GameObject go, int index)
		{
			if(index < accountList.Count)
			{
				var account = accountList[index];
				go.transform.localizeFunc("Name", () =>
				{
					var level = Localization.Format("Glossary.Common.Level", account.level);
					return string.Format("{0} {1}", level, account.nickname);
				});
				go.transform.SetChildActive("Button", false);
				go.name = account.auid.ToString();
			}
			else
			{
				go.transform.localize("Name", "UI.Login.Account");
				go.transform.SetChildActive("Button", true);
				go.name = "0";
			}
			go.transform.SetButtonOnClickHandler(OnAccountClick);
		}

		void OnAccountClick()
		{
			// UIButton.current is the button whose click is being handled, so its name is the UID
			// set in OnInitializeAccount.
			long auid = long.Parse(UIButton.current.name);

			UpdateServerAndAccount(null, auid);

			// Choosing an empty slot logs in at once as a new account. Choosing an existing
			// account only updates the selection and waits for the start button.
			if(auid == (long)0)
				RequestEncryptionKey(() => RequestLoginEx(0));

			accountAttributes.window.SetActive(false);
		}
		#endregion

	}
}
