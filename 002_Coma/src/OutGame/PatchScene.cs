/*
 * Runs the patch screen as a small state machine. When the publisher SDK reports initialization,
 * the machine enters Patch, which asks the update server for the required client version.
 * Depending on the answer, it prompts a store update, goes straight to Complete, or downloads a
 * patch index and then each patch file that fails its local validity check. Complete reloads game
 * tables, UI settings and localization over several frames and then changes to the Login scene. A
 * download failure shows a message, and its OK button enters Error, which stops all coroutines and
 * re-enters Patch to start the check again.
 */
using System;
using System.Collections;
using System.IO;
using Coma.Network;
using Coma.OutGame.Event;
using Coma.UI;
using Coma.UI.Component;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Coma.Data;

namespace Coma.OutGame
{
	/// <summary>
	/// 패치 씬
	/// 리소스 관리, 네트워킹 초기화 등 게임에 필요한 요소들를 초기화함
	/// </summary>
	public class PatchScene : OtherScene
	{
		/// <summary>
		/// Serialized so these scene references can be assigned in the inspector; Awake and the
		/// state handlers dereference them, so every one must be set.
		/// </summary>
		[Serializable]
		public class UIAttributes
		{
			public UILabel					clientVersion;
			public SBBUILocalize			message;
			public UISlider					loadingProgress;
			public GameObject				windowDev;
			public UIInput					serverAddress;
			public UIToggle					skipToggle;								 
		}

		public UIAttributes						uiAttributes;

		/// <summary>
		/// Created in InitFSM during Awake, and used by every state handler, click handler and
		/// download callback.
		/// </summary>
		Fsm fsm = null;

		enum State
		{
			Dev,
			Patch,
			Complete,
			Error
		}

		protected override void Awake()
		{
			base.Awake ();

			// The dev window and the progress bar stay hidden until a state needs them.
			uiAttributes.windowDev.SetActive(false);
			uiAttributes.loadingProgress.gameObject.SetActive(false);
			uiAttributes.clientVersion.text = ResourceManager.GetVersionText();
			
			// Loaded now so that message keys and the SDK init error text can be resolved before
			// patching; LoadData loads it again once patching is done.
			Localization.LoadCSV(ResourceManager.LoadCSV("Localization"));
			
			// Subscribed before Start calls PublisherSDK.Instance.Init, so an SDK that sends these
			// events during Init still reaches the handlers.
			EventManager.Add<PublisherSDKInitialized>(OnPublisherSDKInitialized);
			EventManager.Add<PublisherSDKInitFailed>(OnPublisherSDKInitFailed);
			
			InitFSM();
		}

		protected override void Start()
		{
			base.Start();

			PublisherSDK.Instance.Init();
		}

		void InitFSM()
		{
			fsm = Fsm.Create(this, TimerManager.global);

			fsm.AddState(State.Dev, FSM_Dev);
			fsm.AddState(State.Patch, FSM_Patch, FsmFlags.Restartable);
			fsm.AddState(State.Complete, FSM_Complete);
			fsm.AddState(State.Error, FSM_Error);
		}

		void FSM_Dev(FsmStatus status)
		{
			switch (status.condition)
			{
				case FsmCondition.Enter:
					uiAttributes.windowDev.SetActive(true);
					break;

				case FsmCondition.Leave:
					uiAttributes.windowDev.SetActive(false);
					break;
			}
		}

		void FSM_Patch(FsmStatus status)
		{
			switch (status.condition)
			{
				case FsmCondition.Enter:
					uiAttributes.loadingProgress.gameObject.SetActive(false);

					// The dev window's skip toggle bypasses the version check and every download
					// and goes straight to loading data.
					if (uiAttributes.skipToggle.value)
					{
						fsm.SetState(State.Complete);
					}
					else
					{
						RequestPatchVersion();
					}
					break;

				case FsmCondition.Leave:
					break;
			}
		}

		void FSM_Complete(FsmStatus status)
		{
			switch (status.condition)
			{
				case FsmCondition.Enter:
					StartCoroutine(LoadData());
					break;

				case FsmCondition.Leave:
					break;
			}
		}

		void FSM_Error(FsmStatus status)
		{
			switch (status.condition)
			{
				case FsmCondition.Enter:
					// Stops any DownloadFile or DownloadPatchData coroutine still running, so an
					// old loop cannot write files or change state after Patch starts over.
					StopAllCoroutines();
					fsm.SetState(State.Patch);
					break;

				case FsmCondition.Leave:
					break;
			}
		}

		#region OnClick Event Callback

		public void OnClickDevStart()
		{
			// Stores the edited server address before patching begins.
			uiAttributes.serverAddress.SaveValue();

			fsm.SetState(State.Patch);
		}

		public void OnClickClearCache()
		{
			// Deletes the whole patch directory recursively; DownloadPatchData creates it again,
			// and files that then fail IsValidData are downloaded again.
			if (Directory.Exists(ResourceManager.PatchDataSaveDirPath))
			{
				Directory.Delete(ResourceManager.PatchDataSaveDirPath, true);
			}
		}

		public void OnClickResetServerAddress()
		{
			uiAttributes.serverAddress.value = PublisherSDK.Instance.GameServerAddress;
		}

		#endregion

		void OnPublisherSDKInitialized(PublisherSDKInitialized data)
		{
			fsm.SetState(State.Patch);
		}

		void OnPublisherSDKInitFailed(PublisherSDKInitFailed data)
		{
			// On OK the SDK init is retried, so this message repeats until initialization
			// succeeds.
			ShowMessage(Localization.Get(data.errorDesc), MessageBox.Type.OK, answer => { PublisherSDK.Instance.Init(); });
		}

		void SetZoneServerAddress()
		{
			// Clears the game server and points the zone server at the address the SDK provided,
			// both before the patch-info request and before changing to Login.
			NetworkManager.Instance.SetGameServer(null);
			NetworkManager.Instance.SetZoneServer(PublisherSDK.Instance.GameServerAddress);
		}

		static int GetMajorMinorVersion(string versionText)
		{
			string[] verStr = versionText.Split('.');

			int ver0 = Convert.ToInt32(verStr[0]);
			int ver1 = Convert.ToInt32(verStr[1]);

			int ver = (ver0 << 16) + ver1;
			return ver;
		}

		void RequestPatchVersion()
		{
			Action<JObject> onSuccess = result =>
			{
				// The patch root URL is overridden only when the server sends a non-empty
				// hostname.
				string clientPatchServer = (string) result["client_patch_server_hostname"];
				if (!string.IsNullOrEmpty(clientPatchServer))
				{
					PublisherSDK.Instance.PatchDataRootURL = clientPatchServer;
				}
				string versionText = (string)result["client_patch_version"];

				// An empty version means no patch is published, so data loads directly.
				if (string.IsNullOrEmpty(versionText))
				{
					fsm.SetState(State.Complete);
					return;
				}

				// Parse version
				int platformIndex = AppInfo.GetPlatformName() == "android" ? 0 : 1;
				string[] versions = versionText.Split(';');
				// Android takes index 0 and other platforms index 1, clamped to the last entry:
				// "1.2.0;1.3.0" gives "1.2.0" on Android, and a list with one entry serves every
				// platform.
				string version = versions[Math.Min(platformIndex, versions.Length - 1)];
				int reqVersion = GetMajorMinorVersion(version);
				int curVersion = GetMajorMinorVersion(AppInfo.GetClientVersion());
				// Only major.minor decides whether the app must be updated: a required 1.3 against
				// a client 1.2 opens the store page on OK, and the state does not change.
				if (reqVersion > curVersion)
				{
					// Error: Client Update
					ShowMessage(Localization.Get("System.VersionNotMatch"), MessageBox.Type.OK, answer => AppInfo.OpenAppStoreDetail());
				}
				else if (reqVersion < curVersion || AppInfo.GetClientVersion() == version)
				{
					// Don't need to patch
					ResourceManager.PatchVersion = null;
					// Reached when the client's major.minor is newer, or when its full version
					// string equals the required one; patch info is cleared and no files are
					// downloaded.
					ResourceManager.instance.SetPatchInfo(null);
					fsm.SetState(State.Complete);
				}
				else
				{
					// Need to patch
					ResourceManager.PatchVersion = version;
					// Same major.minor with a different full string (e.g. required "1.2.5" for
					// client "1.2.0") means a data patch; the label is refreshed to show the patch
					// version before the index is downloaded.
					uiAttributes.clientVersion.text = ResourceManager.GetVersionText();

					DownloadPatchInfo();
				}
			};

			// Show Patch Message - "서버와 연결 중..."
			uiAttributes.message.Key = "System.ConnectUpdateServer";

			SetZoneServerAddress();
			// Sent without an access token because this runs before the Login scene.
			NetworkManager.Instance.RequestWithoutAccessToken(CMMCMsgType.GetClientPatchInfo, onSuccess);
		}

		void DownloadPatchInfo()
		{
			Action<byte[]> onSuccess = data =>
			{
				// The index bytes are handed to ResourceManager, and DownloadPatchData then reads
				// the file list back through GetPatchFiles.
				ResourceManager.instance.SetPatchInfo(data);

				// Download PatchData
				StartCoroutine(DownloadPatchData());
			};

			Action<string> onFail = errorMsg =>
			{
				Debug.LogError(string.Format("Failed download PatchInfo: {0}", errorMsg));
				// The assignment inside the call both shows the error key on the label and passes
				// it to Localization.Get; OK enters Error, which runs the whole Patch state again.
				ShowMessage(Localization.Get(uiAttributes.message.Key = "System.Error.DownloadVersionData"), MessageBox.Type.OK, answer => fsm.SetState(State.Error));
			};

			// Show Patch Message - "패치 정보를 수신 중입니다."
			uiAttributes.message.Key = "System.DownloadVersionData";

			StartCoroutine(DownloadFile(ResourceManager.PatchInfoServerURL, onSuccess, onFail));
		}

		IEnumerator DownloadFile(string url, Action<byte[]> onSuccess, Action<string> onFail)
		{
			WWW www = new WWW(url);

			// Polls once per frame until the request finishes or reports an error; an error is
			// checked first, so onSuccess runs only for a request that ended without one.
			while (!www.isDone && string.IsNullOrEmpty(www.error))
				yield return 0;

			if (!string.IsNullOrEmpty(www.error))
			{
				onFail.SafeInvoke(www.error);
				yield break;
			}

			onSuccess.SafeInvoke(www.bytes);
		}

		IEnumerator DownloadPatchData()
		{
			ResourceManager.PatchFile[] patchFiles = ResourceManager.instance.GetPatchFiles();
			// An empty file list goes straight to Complete, and the progress bar is never shown.
			if (patchFiles.Length == 0)
			{
				fsm.SetState(State.Complete);
				yield break;
			}

			// Show Patch Message - "패치 파일을 수신 중입니다."
			uiAttributes.message.Key = "System.UpdateData";
			uiAttributes.loadingProgress.gameObject.SetActive(true);
			uiAttributes.loadingProgress.value = 0.0f;

			// CreateDirectory does nothing if the directory already exists.
			Directory.CreateDirectory(ResourceManager.PatchDataSaveDirPath);

			for (int i=0; i<patchFiles.Length; ++i)
			{
				// Progress is set before each file, so it reaches (n-1)/n and never 1: with 4
				// files it shows 0, 0.25, 0.5 and 0.75.
				uiAttributes.loadingProgress.value = (float)i / patchFiles.Length;

				ResourceManager.PatchFile patchFile = patchFiles[i];
				bool errorOccurred = false;
				// Files that already pass the local check are skipped, with a one-frame yield.
				if (!patchFile.IsValidData())
				{
					Action<string> onFail = errorMsg =>
					{
						// The closure sets errorOccurred, which the loop reads once the inner
						// download has finished, so the loop stops; the message box's OK then
						// moves to Error.
						errorOccurred = true;
						Debug.LogError($"Failed download PatchFile({patchFile.patchName}): {errorMsg}");
						ShowMessage(Localization.Get(uiAttributes.message.Key = "System.FailDownloadData"), MessageBox.Type.OK, answer => fsm.SetState(State.Error));
					};

					Action<byte[]> onSuccess = data =>
					{
						// Data is written only when its SHA-1 matches the index entry; a mismatch
						// takes the same failure path as a network error.
						if (patchFile.patchSha1 == Crypto.CalcSHA1(data))
						{
							File.WriteAllBytes(patchFile.SavePath, data);
						}
						else
						{
							onFail("Invalid checksum");
						}
					};

					// Waits for the download to finish before checking errorOccurred.
					yield return StartCoroutine(DownloadFile(patchFile.ServerURL, onSuccess, onFail));
				}
				else
				{
					yield return 0;
				}

				if (errorOccurred)
				{
					yield break;
				}
			}

			fsm.SetState(State.Complete);
		}

		IEnumerator LoadData()
		{
			//. Show Patch Message - "초기 데이터를 수신 중입니다."
			uiAttributes.message.Key = "System.InitData";

			// Each yield lets a frame render, so the InitData message appears before the table
			// loads.
			yield return 0;

			//. Load Infomation Data Table
			GameTable.Instance.Reset();
			GameTable.Instance.Load();

			yield return 0;

			//. Load Client Base Data Table
			UISetting.Reset();

			yield return 0;

			//. Load Localization Data Table
			Localization.LoadCSV(ResourceManager.LoadCSV("Localization"));

			yield return 0;

			GotoNextScene();
		}

		void GotoNextScene()
		{
			SetZoneServerAddress();
			// Passes this scene's param on to the Login scene.
			ChangeScene("Login", param);
		}
	}
}
