/*
 * Runs the scene-level UI and flow shared by every scene: each scene's Awake publishes itself as
 * the static current scene, builds a full-screen fade overlay and subscribes handlers to game and
 * out-of-game events. Scene changes fade out, store the next scene's parameters in a static field,
 * load either the target or an intermediate "Loading" level, and the next scene's Awake copies
 * those parameters in. Lazily created shared popups (message box, item tooltip, waiting indicator)
 * live in static or instance fields and are reused. Tutorials are loaded as behaviour-tree prefabs
 * per step, matched to the current scene by child name, and drive button focusing through events.
 */
namespace Coma {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using CommonDataClass;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using Coma.Data;
	using Coma.Game;
	using Coma.Game.GUI;
	using Coma.Game.NodeTree.Logic;
	using Coma.Game.Event;
	using Coma.OutGame;
	using Coma.OutGame.Event;
	using Coma.OutGame.UILogicEvent;
	using Coma.OutGame.SelectChapter;
	using Coma.Network;
	using Coma.Utility;
	
	/// <summary>
	/// Base component for every scene's UI root; subclasses override the virtual hooks (Awake,
	/// Start, Update, getSceneType, SetTutorial, StartTutorial, OnNotification, SetSceneLog) and
	/// should call the base versions so the overlay, event handlers and tutorial setup exist.
	/// </summary>
	public class SceneBase : ZENMETORContainerBase {
		/// <summary>
		/// Level name treated as a pre-lobby scene by IsBeforeLobbyScene, along with "Splash",
		/// "Main" and "Login".
		/// </summary>
		public const string ENTRY_SCENE = "Patch";
		public const float defaultFadeTime = 0.1f;
		
		public enum SceneType
		{
			None,
			OutGame,
			InGame,
			Other,
		}

		public enum ScreenFadeType
		{
			FadeIn,
			FadeOut,
			CorssFade,
		}

		/// <summary>
		/// Controls ShowTooltip calls: when show is false every ShowTooltip variant returns at
		/// once, and when fixedPosition is true the caller's x and y are replaced by position.
		/// </summary>
		public struct TooltipSetting
		{
			public bool show;
			public bool fixedPosition;
			public Vector2 position;

			public TooltipSetting(bool show, bool fixedPosition, Vector2 position)
			{
				this.show = show;
				this.fixedPosition = fixedPosition;
				this.position = position;
			}
		}

		public bool showFPS = true;

		[Tooltip("이 씬의 자식 UI 목록.\n여기에 지정된 항목들은 Initialize() 메소드가 호출된다.")]
		public ZENMETORContainerBase[] __UI_childUIs;	// 함수가 아님
		
		/// <summary>
		/// Set in each scene's Awake, so static helpers such as LoadAdditiveScene, DoChangeScene
		/// and the popups act on the most recently awakened scene.
		/// </summary>
		public static SceneBase currentScene;
		/// <summary>
		/// Hand-off slot between scenes: StartChangeScene writes it just after requesting the level
		/// load, the next Awake copies it into param, and Start then clears it.
		/// </summary>
		public static SceneParam recvParam;
		public SceneParam param;
		/// <summary>
		/// Real destination of a scene change; when ChangeScene routes through the "Loading" level
		/// this is the only record of the final target.
		/// </summary>
		public static string nextScene;
		public static string previousScene;
	
		public UICamera nguiCamera;
		public UILabel fpsLabel;
		
		private UITexture fadeTexture;
		private RenderTexture crossFadeTexture;
		/// <summary>
		/// Fade state shared by SetFadeIn, SetFadeOut, SetCrossFade and ProcessFadeAlpha: current
		/// overlay alpha, its change per second and the fade length in seconds.
		/// </summary>
		protected float currentAlpha;
		protected float deltaAlpha;
		protected float durationAlpha;

		/// <summary>
		/// Reset to defaultFadeTime in every Awake, so a changed value only lasts for the scene in
		/// which it was set; zero skips the fade-in on load and the fade-out in ChangeScene.
		/// </summary>
		public static float fadeTime = 0.1f;
		/// <summary>
		/// Static 2x2 texture reused across scenes and recoloured by SetFadeIn and SetFadeOut;
		/// created only when still null.
		/// </summary>
		private static Texture2D screenFadeTexture = null;
		public static MessageBox messagebox;
		public static Color ambient;
		protected static ItemTooltip tooltip;
		public static TooltipSetting tooltipSetting = new TooltipSetting(true, false, Vector2.zero);
		protected CBPNotification combatPower;
		protected GameObject waiting;
		/// <summary>
		/// Reference count of requests to show the waiting indicator; the indicator is visible
		/// whenever it is above zero.
		/// </summary>
		protected int waitingCount;
		public bool isWaiting { get { return this.waitingCount > 0; } }
		/// <summary>
		/// Global click flag: cleared while a tutorial focus is set, restored when a focused button
		/// is clicked or when no tutorial step applies.
		/// </summary>
		public static bool clickable = true;
		[NonSerialized]
		public Root tutorialBT;

		private int frames;
		private float accumTime;
		private BoxCollider inputDisable;
		
		private AccountLevelup accountLevelup;
		private AdditiveSceneLoader _additiveSceneLoader;
		public AdditiveSceneLoader additiveSceneLoader { get { return _additiveSceneLoader; } }
		
		/// <summary>
		/// Order matters here: currentScene and param are set first, then the fade overlay is
		/// built, handlers are registered, and the child UIs are initialized last so they can rely
		/// on all of the above.
		/// </summary>
		protected virtual void Awake() {
			currentScene = this;
			ambient = RenderSettings.ambientLight;
			param = recvParam;
			if (param == null) param = new SceneParam();

			// The fade colour texture is static and survives scene loads, while the cross-fade
			// render texture is per instance and sized to the screen at the moment this scene
			// wakes.
			if (screenFadeTexture == null) screenFadeTexture = new Texture2D(2, 2);
			if (crossFadeTexture == null) crossFadeTexture = new RenderTexture(Screen.width, Screen.height, 24);

			GameObject fade = new GameObject("ScreenFade");
			fade.transform.parent = transform;
			fade.transform.position = transform.position;
			fade.transform.localScale = Vector3.one;
			fade.layer = LayerMask.NameToLayer("UI");			
			fadeTime = defaultFadeTime;

			// The overlay gets its own panel at depth 1000 with the texture at depth 200, so it
			// draws above normal scene widgets.
			UIPanel p = fade.AddComponent<UIPanel>();
			p.depth = 1000;

			GameObject texture = new GameObject("fade");
			texture.transform.parent = fade.transform;
			texture.transform.position = fade.transform.position;
			texture.layer = LayerMask.NameToLayer("UI");
			
			fadeTexture = texture.AddComponent<UITexture>();
			fadeTexture.depth = 200;
			fadeTexture.topAnchor.target = transform;
			fadeTexture.topAnchor.absolute = 0;
			fadeTexture.bottomAnchor.target = transform;
			fadeTexture.bottomAnchor.absolute = 0;
			fadeTexture.leftAnchor.target = transform;
			fadeTexture.leftAnchor.absolute = 0;
			fadeTexture.rightAnchor.target = transform;
			fadeTexture.rightAnchor.absolute = 0;
			
			// The overlay carries a trigger collider resized with the widget, so while it is
			// active it sits over the whole screen for NGUI's raycasts as well as for drawing.
			BoxCollider col = texture.AddComponent<BoxCollider>();
			col.isTrigger = true;
			fadeTexture.autoResizeBoxCollider = true;

			// The overlay starts hidden; ProcessFadeAlpha activates it for each fade.
			fadeTexture.gameObject.SetActive(false);

			// Assumes a UICamera exists among the children; mouse and multi-touch input are turned
			// off, leaving touch, which SetInputEnable toggles.
			nguiCamera = GetComponentInChildren<UICamera>() as UICamera;
			nguiCamera.useMouse = false;
			nguiCamera.allowMultiTouch = false;

			_additiveSceneLoader = new AdditiveSceneLoader(this);

			// Every handler below stays subscribed for the lifetime of this scene object;
			// ItemAcquire_Open is registered separately in Start.
			EventManager.Add<StartScreenFade>(OnStartFade);
			EventManager.Add<Coma.Game.Event.Dialog>(OnDialog);
			EventManager.Add<Coma.Game.Event.ChangeScene>(OnChangeScene);
			EventManager.Add<ShowBossWarning>(OnShowBossWarning);
			EventManager.Add<Coma.Game.Event.ShowText>(OnShowText);
			EventManager.Add<SetWaiting>(OnSetWaiting);
			EventManager.Add<LogOut>(OnLogOut);
			EventManager.Add<Coma.OutGame.Event.SetFocusButton>(OnSetFocusButton);
			EventManager.Add<Coma.OutGame.Event.SetButtonVisible>(OnSetButtonVisible);		
			EventManager.Add<ShowTutorialTitle>(OnShowTutorialTitle);
			EventManager.Add<ShowTutorialGuide>(OnShowTutorialGuide);
			EventManager.Add<Coma.OutGame.Event.SetTutorialStep>(OnSetTutorialStep);
			EventManager.Add<Coma.OutGame.Event.SetTutorialEnd>(OnSetTutorialEnd);
			EventManager.Add<OpenMasterMemories>(OnOpenMasterMemories);
			EventManager.Add<Coma.OutGame.Event.Notification>(OnNotification);
			EventManager.Add<Coma.OutGame.Event.ShowMessage>(OnShowMessage);
			EventManager.Add<Coma.OutGame.Event.UpdateAccountInfo>(OnUpdateAccountInfo);			
			EventManager.Add<Coma.OutGame.Event.LabelMessage>(OnLabelMessage);
			
			RenderSettings.fog = true;
			
			// Each entry of __UI_childUIs gets Initialize(false) here and Deinitialize() in
			// OnDestroy.
			initializeChildUIs();
			
			// Forcing showFPS false here overrides the inspector value, so Start builds the
			// counter only if a subclass sets showFPS back to true after this base Awake has run.
			showFPS = false;
			if (fpsLabel != null) fpsLabel.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// True while the loaded level is one of the startup scenes (Splash, Main, Patch, Login);
		/// ChangeScene loads targets directly from these, and Start skips the global message prefab
		/// for them.
		/// </summary>
		protected bool IsBeforeLobbyScene() {
			return 
				(Application.loadedLevelName.Equals("Splash") ||
				 Application.loadedLevelName.Equals("Main") ||
				 Application.loadedLevelName.Equals(ENTRY_SCENE) ||
				 Application.loadedLevelName.Equals("Login") );
		}
		
		/// <summary>
		/// Runs after every Awake in the scene, so the GameManager and tutorial setup see fully
		/// built UI.
		/// </summary>
		protected virtual void Start() {
			EventManager.Add<ItemAcquire_Open>(OnItemAcquireOpen);
			
			GameManager.Instance.SetUIScene(this);
			// Frees memory left over from the previous scene once this one has started.
			GarbageCollet();
			
			// The global message prefab is only added after the lobby, at a fixed local position
			// under this root.
			if (!IsBeforeLobbyScene()) {
				GameObject messageGo = ResourceManager.InstantiatePrefab("UI/Common/GlobalMessage");
				messageGo.transform.parent = transform;
				messageGo.transform.localPosition = new Vector3(468, 270);
				messageGo.transform.localScale = Vector3.one;
				messageGo.transform.localRotation = Quaternion.identity;
				messageGo.layer = gameObject.layer;
			}
			
			if (showFPS) {
				if (fpsLabel == null) {
					fpsLabel = NGUITools.AddWidget<UILabel>(gameObject, int.MaxValue);
					fpsLabel.name = "fps";
					fpsLabel.trueTypeFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
					fpsLabel.fontSize = 50;
					fpsLabel.depth = 201;
					fpsLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
					fpsLabel.color = Color.green;
					fpsLabel.topAnchor.target = transform;
					fpsLabel.topAnchor.absolute = -30;
					fpsLabel.rightAnchor.target = transform;
					fpsLabel.rightAnchor.absolute = -30;
					fpsLabel.pivot = UIWidget.Pivot.Right;
				}

				StartFPS();
			}
			
			// Awake has already copied recvParam into param, so clearing it stops a later scene
			// from receiving stale parameters.
			if (recvParam != null) recvParam = null;
			
			// SetTutorial disables touch when it finds a tutorial tree; StartTutorialDelayed
			// re-enables it and runs the tree two frames later.
			SetTutorial();
			if (this.tutorialBT != null)
				StartCoroutine(StartTutorialDelayed());
			
			InitMissionNotification();
			SetSceneLog();
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			deinitializeChildUIs();
		}

		/// <summary>
		/// Null-safe over the array but not over its elements; each assigned child is initialized
		/// with false.
		/// </summary>
		private void initializeChildUIs() {
			if (__UI_childUIs != null) {
				for (int i = 0, imax = __UI_childUIs.Length; i < imax; i++) {
					__UI_childUIs[i].Initialize(false);
				}
			}
		}

		private void deinitializeChildUIs() {
			if (__UI_childUIs != null) {
				for (int i = 0, imax = __UI_childUIs.Length; i < imax; i++) {
					__UI_childUIs[i].Deinitialize();
				}
			}
		}

		public virtual SceneType getSceneType() {
			return SceneType.None;
		}

		protected void StartFPS() {
			StartCoroutine(FPS());
		}		

		/// <summary>
		/// Waits two end-of-frame points so the scene's UI has had frames to lay out before the
		/// tutorial tree executes.
		/// </summary>
		public IEnumerator StartTutorialDelayed()
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			StartTutorial();
		}

		private void InitMissionNotification()
		{
			GameObject go = ResourceManager.LoadPrefab("UI/Common/MissionNotification");

			if (go != null)
				NGUITools.AddChild(gameObject, go);
		}

		protected virtual void SetSceneLog()
		{
			GoogleAnalytics.SendScreen(Application.loadedLevelName);
		}

		/// <summary>
		/// Subclasses that override Update must call this base version, or loading never finishes
		/// and the back key is not handled.
		/// </summary>
		protected virtual void Update() {
			if (firstFrame) {
				firstFrame = false;
								
				UIManager.Instance.FinishLoading();

				// Only GameScene instances get the black cover on their first frame.
				if (this as GameScene != null) // GameSene인 경우만 페이드 시킨다
				{
					SceneFade.Instance.SetCover(1, Color.black, true);
				}
			}

			// Adds the frame's instantaneous rate, scaled by timeScale, for FPS to average; for
			// example, three frames at 0.02 s with timeScale 1 add 150 over 3 frames, so FPS shows
			// 50.
			if (showFPS) {
				accumTime += Time.timeScale/Time.deltaTime;
				frames++;
			}
			
			CheckAndroidBackButton();
		}
		
		/// <summary>
		/// Once per second shows the mean of the rates accumulated by Update and resets both sums;
		/// the label is left alone for a second with no frames counted.
		/// </summary>
		IEnumerator FPS() {
			while (true) {
				// wait until next 1 sec.
				float fps = accumTime / frames;
				string sFPS = fps.ToString("00");
				
				if (fpsLabel != null && frames != 0)
					fpsLabel.text = sFPS;
				
				accumTime = 0;
				frames = 0;

				yield return new WaitForSeconds(1.0f);
			}
		}

		bool firstFrame = true;
		/// <summary>
		/// Unity message sent after a level loads: fades the black overlay from opaque to clear
		/// over fadeTime, unless fadeTime is zero.
		/// </summary>
		IEnumerator OnLevelWasLoaded(int level) {
			if (fadeTime > 0) {
				SetFadeIn(fadeTime, Color.black);
			}
			
			yield return StartCoroutine(ProcessFadeAlpha());
		}
		
		/// <summary>
		/// The Escape key, which Unity also reports for the Android back button, steps back through
		/// the UI history on key release.
		/// </summary>
		public static void CheckAndroidBackButton()
		{
            if (Input.GetKeyUp(KeyCode.Escape)) 
            {
				DataManager.Instance.uiHistoryManager.goBack(true);
            }
		}

		// 에디터 기반으로 ZENMETORContainerBase을 상속받은 UI 클래스들에서 호출 가능.
		public static void LoadAdditiveScene(string sceneName, System.Action callback = null) {
			// Does nothing when no scene has woken yet, and the callback is then never invoked.
			if (currentScene == null) {
				return;
			}
			currentScene._additiveSceneLoader.LoadScene(sceneName, callback);
		}

		/// <summary>
		/// Creates the shared message box under the scene root on first use and keeps it in a
		/// static field; if the prefab cannot be loaded the message is silently dropped.
		/// </summary>
		public static void ShowMessage(string text, MessageBox.Type type = MessageBox.Type.OK, PopupBase.Callback callback = null) {
			if(messagebox == null) {
				GameObject prefab = ResourceManager.LoadPrefab("UI/Common/MessageBox");
				if(prefab != null) {
					GameObject messageGo = NGUITools.AddChild(UIManager.GetSceneRoot().gameObject, prefab);
					if (messageGo != null) {
						messagebox = messageGo.GetComponent<MessageBox>();
						messageGo.transform.localScale = Vector3.one;
					}
				}
			}
			
			if(messagebox != null)
				messagebox.Show(text, type, callback);
		}

		/// <summary>
		/// Lazily creates the shared item tooltip, then shows it at the given coordinates or at
		/// tooltipSetting.position when fixedPosition is set.
		/// </summary>
		public static void ShowTooltip(float x, float y, DC_ITEM info) {
			if (!tooltipSetting.show) return;

			if(tooltip == null) {
				GameObject prefab = ResourceManager.LoadPrefab("UI/Common/Popup/ItemPopup");
				if(prefab != null) {
					GameObject itemGo = NGUITools.AddChild(UIManager.GetSceneRoot().gameObject, prefab);
					if (itemGo != null) {
						tooltip = itemGo.GetComponent<ItemTooltip>();
						itemGo.transform.localScale = Vector3.one;
					}
				}
			}

			// Fixed placement replaces the caller's coordinates entirely.
			if (tooltipSetting.fixedPosition)
			{
				x = tooltipSetting.position.x;
				y = tooltipSetting.position.y;
			}
			
			tooltip.Show(x, y, info);
		}

		public static void ShowTooltip(float x, float y, int sid, int level, int grade) {
			if (!tooltipSetting.show) return;

			if(tooltip == null) {
				GameObject prefab = ResourceManager.LoadPrefab("UI/Common/Popup/ItemPopup");
				if(prefab != null) {
					GameObject itemGo = NGUITools.AddChild(UIManager.GetSceneRoot().gameObject, prefab);
					if (itemGo != null) {
						tooltip = itemGo.GetComponent<ItemTooltip>();
						itemGo.transform.localScale = Vector3.one;
					}
				}
			}

			if (tooltipSetting.fixedPosition)
			{
				x = tooltipSetting.position.x;
				y = tooltipSetting.position.y;
			}
			
			tooltip.Show(x, y, sid, level, grade);
		}

		/// <summary>
		/// Same lazy creation as ShowTooltip, but a newly created tooltip is placed at the origin
		/// and shown through ShowFixed, ignoring tooltipSetting.position.
		/// </summary>
		public static void ShowTooltipFixed(int sid, int level, int grade) {
			if (!tooltipSetting.show) return;

			if(tooltip == null) {
				GameObject prefab = ResourceManager.LoadPrefab("UI/Common/Popup/ItemPopup");
				if(prefab != null) {
					GameObject itemGo = NGUITools.AddChild(UIManager.GetSceneRoot().gameObject, prefab);
					if (itemGo != null) {
						tooltip = itemGo.GetComponent<ItemTooltip>();
						itemGo.transform.localScale = Vector3.one;
						itemGo.transform.position = Vector3.zero;
						itemGo.transform.localPosition = Vector3.zero;
					}
				}
			}
			
			tooltip.ShowFixed(sid, level, grade);
		}
		
		public static void HideTooltip() {
			if(tooltip != null)
			{
				tooltip.Hide();
			}
		}

        /// <summary>
        /// Shows a "user does not exist" message, with the searched nickname appended when one is
        /// given, if the server result has no usable visit data; otherwise loads the "Visit"
        /// additive scene and sends it the visit info once loaded.
        /// </summary>
        public static void showVisitPopUp(JObject result, string userName = null)
        {
            JObject visitInfo = getVisitInfo(result);

            if (visitInfo == null)
            {
                if (string.IsNullOrEmpty(userName))
                {
                    ShowMessage(Localization.Get("Error.Guild_JoinPermit_NotExistsUser"), MessageBox.Type.OK);
                }
                else
                {
                    ShowMessage(string.Format("{0}\n\n\"{1}\"", 
                                Localization.Get("Error.Guild_JoinPermit_NotExistsUser"),
                                userName), 
                        MessageBox.Type.OK);
                }
                return;
            }

            // The event is sent from the load callback so that the Visit scene's listeners are
            // already registered when it arrives.
            LoadAdditiveScene("Visit", ()=>{
                Coma.OutGame.UILogicEvent.ShowVisitAccount visitAccountEvent = new Coma.OutGame.UILogicEvent.ShowVisitAccount(visitInfo);
                EventManager.Send<Coma.OutGame.UILogicEvent.ShowVisitAccount>(visitAccountEvent);
            });
        }
		            
		/// <summary>
		/// Returns the "visit_info" object only when it contains account_info.uid that is neither
		/// empty nor "0"; any other shape yields null.
		/// </summary>
		private static JObject getVisitInfo(JObject result)
		{
			if(result == null || result["visit_info"] == null)
			{
				return null;
			}
			
			JObject info = result["visit_info"] as JObject;
			if(info == null || info["account_info"] == null || 
				info["account_info"]["uid"] == null || 
				string.IsNullOrEmpty(info["account_info"]["uid"].ToString()) ||
				info["account_info"]["uid"].ToString().Equals("0"))
			{
                return null;
			}
			
			return info;
		}

		/// <summary>
		/// Coroutine that downloads an image with WWW into an NGUI texture and reports Error,
		/// TimeOut or Success to the callback.
		/// </summary>
		public static IEnumerator GetWWWTexture(string url, UITexture texture, System.Action<NetworkResult> callback = null, float startDelaySec = 0f)
		{
			// The optional start delay counts scaled frame time, one frame at a time.
			if(startDelaySec > 0) {
				float delay = 0;
				while(delay < startDelaySec) {
					delay += Time.deltaTime;
					yield return 0;
				}
			}
		
			WWW www = new WWW(url);
			
			float duration = 0f;
			// Polls each frame until the download completes, fails, or 10 seconds of frame time
			// have passed.
			while (!www.isDone && duration < 10f && string.IsNullOrEmpty(www.error))
			{
				duration += Time.deltaTime;
				yield return 0;
			}
			NetworkResult result;
			// An error takes precedence over a timeout; the texture is assigned only on success.
			if (!string.IsNullOrEmpty(www.error))
			{
				result = NetworkResult.Error;
			}
			else if (duration >= 10f)
			{
				result = NetworkResult.TimeOut;
			}
			else
			{
				result = NetworkResult.Success;
				texture.mainTexture = www.texture;
			}
			
			if( callback != null)
 				callback(result);
		
			yield return 0;
		}

		/// <summary>
		/// Added as a click handler on tutorial-focused buttons: announces which button was clicked
		/// and restores the global clickable flag.
		/// </summary>
		private void OnFocusedButtonClick() {
			if (UIButton.current != null) {
				EventManager.Send<FocusButtonClicked>(new FocusButtonClicked(UIButton.current.name));
			}

			clickable = true;
		}

		/// <summary>
		/// Applies a tutorial focus to every BoxCollider under the UI root, including inactive
		/// ones: colliders named in the event stay enabled and gain a highlight, while all others
		/// are disabled when the type is Set and re-enabled otherwise.
		/// </summary>
		private void OnSetFocusButton(Coma.OutGame.Event.SetFocusButton data) {
			UIRoot root = transform.root.GetComponent<UIRoot>();
			if (root == null) {
				return;
			}

			bool disable = false;
			disable = (data.type == Coma.OutGame.Event.SetFocusButton.Type.Set);

			clickable = !disable;

			// The name field is a comma-separated list of collider names, for example
			// "BtnStart,BtnBack".
			string[] names = data.name.Split(',');

			BoxCollider[] colliders = root.GetComponentsInChildren<BoxCollider>(true);

			for (int i = 0; i < colliders.Length; ++i) {
				// Listed colliders get the click hook and a normal state; unlisted ones lose the
				// hook.
				int index = names.GetIndex(colliders[i].name);
				UIButton button = colliders[i].GetComponent<UIButton>();
				if (index != -1) {
					colliders[i].enabled = true;

					if (button != null) {
						EventDelegate.Add(button.onClick, OnFocusedButtonClick);
						button.SetState(UIButtonColor.State.Normal, true);
					}

					GameObject preObj = ResourceManager.LoadPrefab("UI/Common/Highlight");
					if (preObj == null) continue;

                    // The highlight is a direct child of this scene reused by name, so with
                    // several listed names each match retargets the same object and it ends on the
                    // last matching collider.
                    Transform highlight = transform.Find("(tutorial)hightlight");
					if (highlight == null) {
						GameObject tempHiglightObj = Instantiate(preObj) as GameObject;
						if (null != tempHiglightObj) {
							highlight = tempHiglightObj.transform;
						}
					}

					TutorialHighlight highlightScript = highlight.GetComponent<TutorialHighlight>();
					highlightScript.SetTarget(this, colliders[i].gameObject);

					highlight.parent = transform;
					highlight.localScale = Vector3.one;
					highlight.gameObject.name = "(tutorial)hightlight";
				}
				else {
					if (button != null) {
						EventDelegate.Remove(button.onClick, OnFocusedButtonClick);
					}

					// Clearing the focus removes the highlight; setting it leaves an existing one
					// in place.
					if(!disable) {
				   		Transform tt = transform.Find("(tutorial)hightlight");
				   		if(tt != null)
							DestroyImmediate(tt.gameObject);
					}

					// Colliders exempted by isAlwaysEnableCollider keep their current state;
					// button visuals then follow whether the collider ended up enabled.
					if(!isAlwaysEnableCollider(colliders[i]))
						colliders[i].enabled = !disable;
					
					if (button != null) {
						if (colliders[i].enabled == true)
							button.SetState(UIButtonColor.State.Normal, true);
						else
							button.SetState(UIButtonColor.State.Disabled, true);
					}
				}
			}
		}

		/// <summary>
		/// Colliders a focus change must not disable: the waiting indicator, anything inside a
		/// MessageBox, and any collider carrying a SelectMasterPopup.
		/// </summary>
		private bool isAlwaysEnableCollider(Collider collider) {
			if (collider.gameObject == waiting)
				return true;

			if (collider.transform.findComponentInParents<Coma.OutGame.MessageBox>() != null)
				return true;

			// 영웅선택 팝업
			if (collider.GetComponent<Coma.OutGame.SelectMasterPopup>() != null)
				return true;

			return false;
		}

		/// <summary>
		/// Shows or hides only the first button under the UI root, inactive ones included, whose
		/// name matches exactly.
		/// </summary>
		private void OnSetButtonVisible(Coma.OutGame.Event.SetButtonVisible data) {
			UIRoot root = transform.root.GetComponent<UIRoot>();
			if (root == null) {
				return;
			}

			UIButton[] buttons = root.GetComponentsInChildren<UIButton>(true);

			for(int i = 0; i < buttons.Length; ++i) {
				if(buttons[i].name.Equals(data.name)) {
					buttons[i].gameObject.SetActive(data.visible);
					break;
				}
			}
		}

		/// <summary>
		/// Instantiates the boss warning prefab at the centre of the UI root and plays it with the
		/// event's title; nothing happens without a UIRoot or prefab.
		/// </summary>
		private void OnShowBossWarning(ShowBossWarning data) {
			UIRoot root = transform.root.GetComponent<UIRoot>();
			if (root == null) {
				return;
			}

			GameObject preObj = ResourceManager.LoadPrefab("UI/Game/BossWarning");

			if (preObj == null) return;

			GameObject obj = Instantiate(preObj) as GameObject;

			obj.transform.parent = root.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			obj.name = "BossWarning";
			
			obj.GetComponent<BossWarning>().Play(data.title);
		}

		/// <summary>
		/// Same placement as the boss warning, but plays the common ShowText prefab with the
		/// event's text, duration, gradient and shadow settings.
		/// </summary>
		private void OnShowText(Coma.Game.Event.ShowText data) {
			UIRoot root = transform.root.GetComponent<UIRoot>();
			if (root == null) {
				return;
			}

			GameObject preObj = ResourceManager.LoadPrefab("UI/Common/ShowText");
			if (preObj == null) return;

			GameObject obj = Instantiate(preObj) as GameObject;

			obj.transform.parent = root.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			obj.name = "BossWarning";
			
			obj.GetComponent<Coma.Game.ShowText>().Show(data.text, data.duration, data.gradientTop, data.gradientBottom, data.shadow);
		}

		/// <summary>
		/// Places the tutorial title prefab at the UI root's centre under the name
		/// "(tutorial)title" and plays the given title.
		/// </summary>
		private void OnShowTutorialTitle(ShowTutorialTitle data) {
			UIRoot root = transform.root.GetComponent<UIRoot>();
			if (root == null) {
				return;
			}

			GameObject prefObj = ResourceManager.LoadPrefab("UI/OutGame/Tutorial/TutorialTitle");

			if (prefObj == null) return;

			GameObject obj = Instantiate(prefObj) as GameObject;

			obj.transform.parent = root.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			obj.name = "(tutorial)title";
			
			obj.GetComponent<TutorialTitle>().Play(data.title);
		}
		
		/// <summary>
		/// Instantiates whichever prefab path the event names as a tutorial guide at the UI root's
		/// centre.
		/// </summary>
		private void OnShowTutorialGuide(ShowTutorialGuide data) {
			UIRoot root = transform.root.GetComponent<UIRoot>();
			if (root == null) {
				return;
			}
			
			GameObject obj = ResourceManager.InstantiatePrefab(data.prefab);

			if (obj == null) return;

			obj.transform.parent = root.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			obj.name = "(tutorial)guide";
		}
		
		private void OnSetTutorialStep(Coma.OutGame.Event.SetTutorialStep data) {
			DataManager.Instance.SetTutorialState(data.step);
		}

		/// <summary>
		/// Clears the current tutorial toggle, stops the tree and destroys the instance SetTutorial
		/// created, which is the parent of the tree's node.
		/// </summary>
		private void OnSetTutorialEnd(Coma.OutGame.Event.SetTutorialEnd data) {
			if(this.tutorialBT != null) {
				DataManager.Instance.currentTutorialToggle = TutorialStep.None;
				tutorialBT.Terminate();
				DestroyImmediate(tutorialBT.transform.parent.gameObject);
				this.tutorialBT = null;
			}
		}

		/// <summary>
		/// Loads the item-acquire scene, then unsubscribes this handler and re-sends the same event
		/// so the loaded scene handles it; without the removal, the re-sent event would reach this
		/// handler and load the scene again.
		/// </summary>
		protected void OnItemAcquireOpen(ItemAcquire_Open e) {
			_additiveSceneLoader.LoadScene("ItemAcquire", () => {
				EventManager.Remove<ItemAcquire_Open>(OnItemAcquireOpen);
				EventManager.Send<ItemAcquire_Open>(e);
			});
		}

		/// <summary>
		/// Same hand-off as OnItemAcquireOpen, for the master memories scene.
		/// </summary>
		protected void OnOpenMasterMemories(OpenMasterMemories e) {
			_additiveSceneLoader.LoadScene("MasterMemories", () => {
				EventManager.Remove<OpenMasterMemories>(OnOpenMasterMemories);
				EventManager.Send<OpenMasterMemories>(e);
			});
		}

		private void OnLogOut(LogOut data) {
			PublisherSDK.Instance.Logout(data.closeSdkSession);
		}

		/// <summary>
		/// The waiting indicator is created once under the scene root and shown by reference count:
		/// for example show, show, hide leaves the count at 1 and the indicator visible.
		/// </summary>
		protected void OnSetWaiting(SetWaiting data) {
			if(waiting == null) {
				GameObject prefab = ResourceManager.LoadPrefab("UI/Common/Waiting");
				if (prefab != null) {
					waiting = NGUITools.AddChild(UIManager.GetSceneRoot().gameObject, prefab);
					if (null != waiting) {
						waiting.transform.localScale = Vector3.one;
					}
				}
			}
			
			// waiting이 null이면 mw에서 에러가 발생하여 게임이 멈춰버린다.
			if (waiting != null) {
				// clearAll resets the count regardless of pending shows; hides never take it below
				// zero.
				if (data.clearAll) {
					this.waitingCount = 0;
				} else {
					if (data.show) {
						++this.waitingCount;
					} else {
						this.waitingCount = Mathf.Max(0, this.waitingCount - 1);
					}
				}
				
				waiting.SetActive(this.waitingCount > 0);
			}
		}

		/// <summary>
		/// Starts the requested fade type, first re-enabling the NGUI camera so the overlay can be
		/// drawn.
		/// </summary>
		private void OnStartFade(StartScreenFade data) {
			if (nguiCamera.camera.enabled == false)
				nguiCamera.camera.enabled = true;

			if(data.type == ScreenFadeType.CorssFade) {
				StopCoroutine(StartCrossFade());
				SetCrossFade(data.duration);
				StartCoroutine(StartCrossFade());
			}
			else if(data.type == ScreenFadeType.FadeIn) {
				StopCoroutine(ProcessFadeAlpha());
				SetFadeIn(data.duration, data.color);
				StartCoroutine(ProcessFadeAlpha());
			}
			else if(data.type == ScreenFadeType.FadeOut) {
				StopCoroutine(ProcessFadeAlpha());
				SetFadeOut(data.duration, data.color);
				StartCoroutine(ProcessFadeAlpha());
			}
		}

		/// <summary>
		/// An empty file name or "0" means there is no dialog: the callback runs at once so the
		/// caller's flow continues.
		/// </summary>
		private void OnDialog(Coma.Game.Event.Dialog data) {
			if (string.IsNullOrEmpty(data.file) || data.file.Equals("0")) {
				if(data.callback != null) data.callback();
				return;
			}

			Dialog.CreateDialog(data.file, data.key, data.callback);
		}

		private void OnChangeScene(Coma.Game.Event.ChangeScene e) {
			ChangeScene(e.sceneName, e.sceneParam);
		}

		/// <summary>
		/// Handles only the combat-power flag, creating the notification once under this scene and
		/// showing the previous and current values from the event's parameters.
		/// </summary>
		protected virtual void OnNotification(Coma.OutGame.Event.Notification data) {
			if (data.flags.Has(Coma.OutGame.Event.Notification.Flag.CombatPower)) {
				if (combatPower == null) {
					GameObject prefab = ResourceManager.LoadPrefab("UI/Common/CombatPower");
					GameObject go = null;
					if(prefab != null) {
						go = NGUITools.AddChild(gameObject, prefab);
					}

					if(go != null) {
						combatPower = go.GetComponent<CBPNotification>();
					}
				}
				
				combatPower.Show((int)data.param["previous"], (int)data.param["current"]);
			}
		}
		
		private void OnShowMessage(Coma.OutGame.Event.ShowMessage data) {
			ShowMessage(data.text, data.type, data.callback);
		}

		/// <summary>
		/// On level-up the popup is shown in every scene except GameScene and SelectChapter, while
		/// the analytics step is always sent with a three-digit level, for example lv 7 becomes
		/// "level_007".
		/// </summary>
		private void OnUpdateAccountInfo(Coma.OutGame.Event.UpdateAccountInfo data) {
			if(data.levelup) {
				if ((this as GameScene == null) && (this as SelectChapter == null)) {
					GameObject go = ResourceManager.LoadPrefab("UI/Common/AccountLevelUP");
					GameObject levelupObj = NGUITools.AddChild(gameObject, go);
					accountLevelup = levelupObj.GetComponent<Coma.OutGame.AccountLevelup>();
					accountLevelup.Show(DataManager.Instance.accountInfo.lv, null);
				}
				
				GoogleAnalytics.SendStep(string.Format("level_{0}", DataManager.Instance.accountInfo.lv.ToString("000")));
			}
		}
		
		/// <summary>
		/// Parses "type:value" link messages outside in-game scenes; messages with no colon or with
		/// more than one are ignored.
		/// </summary>
		private void OnLabelMessage(Coma.OutGame.Event.LabelMessage data) {
			if(getSceneType() == SceneType.InGame) return;
			if(string.IsNullOrEmpty(data.message))
				return;
			
			string[] param = data.message.Split(':');
			
			if(param.Length == 2) {
				switch(param[0]) {
				// A numeric value is treated as an account uid and a non-numeric one as a
				// nickname; the player's own uid or nickname causes no request, and the result is
				// passed to showVisitPopUp.
				case "account":
					long uid;
					if(long.TryParse(param[1], out uid)) {
						if(uid != DataManager.Instance.accountInfo.uid) {
							Action<JObject> callback = (JObject result) => {
								showVisitPopUp(result);
							};
							
							NetworkManager.Instance.Request(CMMCMsgType.VisitAccount, callback, null, uid);
						}
					} else if(!param[1].Equals(DataManager.Instance.accountInfo.n_name)) {
						Action<JObject> callback = (JObject result) => {
							showVisitPopUp(result, param[1]);
						};
						
						NetworkManager.Instance.Request(CMMCMsgType.VisitAccountByNickname, callback, null, param[1]);
					}
					break;
				// The value lists sid, grade, level in that order, for example "item:100,3,5"
				// shows sid 100 at level 5 and grade 3.
				case "item":
					string[] values = param[1].Split(',');
					ShowTooltipFixed(int.Parse(values[0]), int.Parse(values[2]), int.Parse(values[1]));
					break;
				}
			}
		}

		#region Scene Fade
		/// <summary>
		/// Cross-fade keeps the captured frame fully opaque at first and lowers alpha by 1/duration
		/// per second; the texture itself is set by StartCrossFade.
		/// </summary>
		protected void SetCrossFade(float duration) {
			this.durationAlpha = duration;
			this.currentAlpha = 1.0f;
			this.deltaAlpha = -1.0f/duration;
		}

		/// <summary>
		/// Fade-in starts opaque and falls to zero; with duration 0.1 the alpha drops by 10 per
		/// second of unscaled time.
		/// </summary>
		protected void SetFadeIn(float duration, Color color) {
			this.durationAlpha = duration;
			this.currentAlpha = 1.0f;
			this.deltaAlpha = -1.0f/duration;

			// All four pixels of the 2x2 texture get the colour so the stretched overlay is one
			// solid colour.
			screenFadeTexture.SetPixel(0, 0, color);
			screenFadeTexture.SetPixel(0, 1, color);
			screenFadeTexture.SetPixel(1, 0, color);
			screenFadeTexture.SetPixel(1, 1, color);
			screenFadeTexture.Apply();
			
			fadeTexture.mainTexture = screenFadeTexture;
		}

		/// <summary>
		/// Fade-out starts clear and rises by 1/duration per second until the overlay covers the
		/// screen.
		/// </summary>
		protected void SetFadeOut(float duration, Color color) {
			this.durationAlpha = duration;
			this.currentAlpha = 0f;
			this.deltaAlpha = 1.0f/duration;

			screenFadeTexture.SetPixel(0, 0, color);
			screenFadeTexture.SetPixel(0, 1, color);
			screenFadeTexture.SetPixel(1, 0, color);
			screenFadeTexture.SetPixel(1, 1, color);
			screenFadeTexture.Apply();
			
			fadeTexture.mainTexture = screenFadeTexture;

		}

		/// <summary>
		/// Advances alpha with RealTime.deltaTime, which ignores Time.timeScale, until the elapsed
		/// time reaches durationAlpha; the overlay is hidden afterwards only if alpha ended at or
		/// below zero, so a fade-out leaves it covering the screen.
		/// </summary>
		protected IEnumerator ProcessFadeAlpha() {
			float fadeTime = 0;
			fadeTexture.gameObject.SetActive(true);
			while (fadeTime < this.durationAlpha) {
				fadeTime += RealTime.deltaTime;
				this.currentAlpha += this.deltaAlpha * RealTime.deltaTime;
				fadeTexture.alpha = Mathf.Max(this.currentAlpha, 0f);
				
				yield return 0;
			}
			if (fadeTexture.alpha <= 0f)
				fadeTexture.gameObject.SetActive(false);
		}

		/// <summary>
		/// Renders the main camera once into the cross-fade texture to capture the current frame,
		/// then shows that capture over the scene and fades it out.
		/// </summary>
		protected IEnumerator StartCrossFade() {
			Camera.main.targetTexture = crossFadeTexture;
			Camera.main.Render();
			RenderTexture.active = crossFadeTexture;
			Camera.main.targetTexture = null;
			fadeTexture.mainTexture = crossFadeTexture;	
			yield return StartCoroutine(ProcessFadeAlpha());
		}
		#endregion

		/// <summary>
		/// Runs a managed garbage collection and then unloads assets no longer referenced.
		/// </summary>
		public static void GarbageCollet() {
			GC.Collect();
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Static shortcut that routes a scene change through the current scene.
		/// </summary>
		public static void DoChangeScene(string scene, SceneParam inputParam = null) {
			currentScene.ChangeScene(scene, inputParam);
		}
		
		/// <summary>
		/// Rejects a null or empty name, records the target in nextScene, prepares a fade-out when
		/// fadeTime is above zero, then loads the target directly from pre-lobby scenes or the
		/// "Loading" level otherwise.
		/// </summary>
		public void ChangeScene(string scene, SceneParam inputParam = null) {
			if(scene == null || scene.Length <= 0) {
				global::Debug.LogError("Scene file name is 0");
				return;
			}

			nextScene = scene;

			if(fadeTime > 0)
				SetFadeOut(fadeTime, Color.black);

			if (IsBeforeLobbyScene())
			{
				StartCoroutine(StartChangeScene(scene, inputParam));
			}
			else
			{
				StartCoroutine(StartChangeScene("Loading", inputParam));
			}
		}

		/// <summary>
		/// Enters a game scene through the "Loading" level; previousScene is recorded only when
		/// leaving an out-of-game scene, and the fade-out is prepared regardless of fadeTime.
		/// </summary>
		public void ChangeGameScene(bool fromOutGame, string scene, SceneParam inputParam = null) {
			if(fromOutGame)
				previousScene = Application.loadedLevelName;
			
			EventManager.Send<StartChangeGameScene>(new StartChangeGameScene());

			nextScene = scene;
			
			SetFadeOut(fadeTime, Color.black);
			StartCoroutine(StartChangeScene("Loading", inputParam));
		}

		/// <summary>
		/// Waits for the prepared fade to finish, starts the loading UI when the level is
		/// "Loading", requests the level and leaves the parameters in recvParam for the next Awake.
		/// </summary>
		private IEnumerator StartChangeScene(string scene, SceneParam inputParam) {
			// Time scale is restored to 1 before leaving, so the next scene does not inherit a
			// paused or slowed scale.
			Time.timeScale = 1.0f;

			yield return StartCoroutine(ProcessFadeAlpha());

			if (scene.Equals("Loading"))
			{
				UIManager.Instance.StartLoading();
			}

			ResourceManager.LoadLevel(scene);
			
			recvParam = inputParam;
			
			GarbageCollet();

			yield return new WaitForFixedUpdate();
		}

		/// <summary>
		/// Turns NGUI touch input on or off for this scene's camera; mouse input is already off
		/// from Awake.
		/// </summary>
		public void SetInputEnable(bool enabled) {
			nguiCamera.useTouch = enabled;
		}
		
		/// <summary>
		/// Uses the current tutorial toggle if set, otherwise the stored tutorial step; for any
		/// step other than None or End it instantiates the prefab "Game/Logic/TutorialStep{n}" and
		/// takes as the tree the child named after the loaded level.
		/// </summary>
		public virtual void SetTutorial() {
			TutorialStep tutorialStep = DataManager.Instance.currentTutorialToggle;
			if(tutorialStep == TutorialStep.None) {
				tutorialStep = DataManager.Instance.GetTutorialStep();
			}
			
			if (tutorialStep != TutorialStep.None) {
				if (tutorialStep != TutorialStep.End) {
					string sceneName = Application.loadedLevelName;

					GameObject obj = ResourceManager.LoadPrefab(string.Format("Game/Logic/TutorialStep{0}", (int)tutorialStep));
					if (null != obj) {
						GameObject inst = Instantiate(obj) as GameObject;
						if (null != inst) {
							inst.transform.localScale = Vector3.one;
							inst.transform.position = Vector3.zero;
							inst.transform.parent = transform;

							Transform tr = inst.transform.Find(sceneName);
							if (null != tr) {
								tutorialBT = tr.GetComponent<Root>();
								// Touch stays disabled until StartTutorial enables it; if the
								// prefab has no child for this scene, the instance stays but no
								// tree is set and input is left on.
								SetInputEnable(false);
							}
						}
					}
				}
			}
			else {
				// Only the None case restores clickable; End leaves it as it is.
				clickable = true;
			}
		}
		
		/// <summary>
		/// Re-enables touch whether or not a tree was found, then runs the tree if one exists.
		/// </summary>
		public virtual void StartTutorial() {
			SetInputEnable(true);
			
			if (tutorialBT != null) {
				tutorialBT.Execute();
			}
		}

        /// <summary>
        /// Asks the data manager to toggle a tutorial flag only when no tutorial is running; if it
        /// was performed, the tutorial is set up and started immediately, without the two-frame
        /// delay used in Start.
        /// </summary>
        protected void CheckAndStartTutorialFlag(TutorialStep step, System.Action onSuccess = null)
		{
			if (tutorialBT == null)
                Singleton<DataManager>.Instance.ToggleTutorialFlag(step, (performed) =>
                                                                 {
                    if (performed)
                    {
                        SetTutorial();
                        StartTutorial();
                    }

                    // onSuccess runs whether or not the flag was performed, and it also runs
                    // directly when a tutorial is already active.
                    if (onSuccess != null)
                    {
                        onSuccess();
                    }
                });

            else if (onSuccess != null)
                onSuccess();
		}
		
		/// <summary>
		/// Swaps the dynamic font of the shared bold and extra-bold UIFont prefabs: built-in Arial
		/// for "cn" and "tw", otherwise the bundled Nanum Gothic fonts; a missing prefab, component
		/// or font leaves that font unchanged.
		/// </summary>
		protected void OnLocalize() {
			GameObject go = ResourceManager.LoadPrefab("UI/Common/Font/BoldFont");
			if (go != null) {
				UIFont font = go.GetComponent<UIFont>();
				if (font != null) {
					if (SaveData.option.language == "cn" || SaveData.option.language == "tw") {
						Font typeFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
						if (typeFont != null)
							font.dynamicFont = typeFont;
					} else {
						Font typeFont = ResourceManager.Load<Font>("Localize/kr/Font/NANUMGOTHICBOLD.TTF");
						if (typeFont != null)
							font.dynamicFont = typeFont;
					}
				}
			}
			
			go = ResourceManager.LoadPrefab("UI/Common/Font/ExtraBoldFont");
			if (go != null) {
				UIFont font = go.GetComponent<UIFont>();
				if (font != null) {
					if (SaveData.option.language == "cn" || SaveData.option.language == "tw") {
						Font typeFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
						if (typeFont != null)
							font.dynamicFont = typeFont;
					} else {
						Font typeFont = ResourceManager.Load<Font>("Localize/kr/Font/NANUMGOTHICEXTRABOLD.TTF");
						if (typeFont != null)
							font.dynamicFont = typeFont;
					}
				}
			}
		}
	}
}
