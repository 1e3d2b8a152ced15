/*
 * Scene bootstrap. Awake makes sure a resource, data, sound, game and UI manager are present,
 * creating each missing one from a referenced prefab. It then keeps only the Mode child whose name
 * prefix matches the stage id, merges the shared "Common" object into that mode, and sets the
 * stage light by graphics quality. Start loads the mode's UI scene additively and plays BGM once
 * UIWasLoaded arrives, or plays it at once when there is no UI. Update forwards the frame time to
 * Manager.Update.
 */
using System;
using System.Reflection;

using UnityEngine;

using Coma.Data;
using Coma.Game;
using Coma.Game.Event;
using Coma.Game.GUI;
using Coma.Network;
using Coma.Utility;

namespace Coma.Game
{
	public class SceneManager : MonoBehaviour
	{
		#region ::Public:Types::
		
		[Serializable]
		public struct References
		{
			public Coma.Data.DataManager dataManager;
			public Coma.SoundManager soundManager;
			public Coma.Data.GameManager gameManager;
			public Coma.Data.UIManager uiManager;
		}
		
		[Serializable]
		public struct Attributes
		{
			public int id;
			public AudioClip bgm;
			public float bgmDelay;
			public float sceneFadeTime;
		}
		#endregion
		
		#region ::Public:Fields::
		
		public References references;
		public Attributes attributes;
		
		[NonSerialized] public Mode mode;
		#endregion

		#region ::Unity:Functions::
		
		private void Awake()
		{
			this.InitializeResourceManager();
			this.InitializeDataManager();
			this.InitializeSoundManager();
			this.InitializeGameManager();
			this.InitializeUIManager();
			// Runs last because its failure path reads GameManager.Instance and
			// NetworkManager.Instance.
			this.InitializeMode();
		}

		private void InitializeResourceManager()
		{
			ResourceManager.InitOnSceneManager();
			ResourceManager.UpdateShaders();
		}

		private void InitializeDataManager()
		{
			Coma.Data.DataManager dataManager = FindObjectOfType<Coma.Data.DataManager>();
			// An instance already in the scene is reused, so nothing is duplicated. A new copy is
			// renamed to its type name, which drops Unity's "(Clone)" suffix.
			if (dataManager == null && this.references.dataManager != null) {
				dataManager = Instantiate(this.references.dataManager) as Coma.Data.DataManager;
				dataManager.name = dataManager.GetType().Name;
			}
		}

		private void InitializeSoundManager()
		{
			Coma.SoundManager soundManager = FindObjectOfType<Coma.SoundManager>();
			if (soundManager == null && this.references.soundManager != null) {
				soundManager = Instantiate(this.references.soundManager) as Coma.SoundManager;
				soundManager.name = soundManager.GetType().Name;
			}
		}

		private void InitializeGameManager()
		{
			Coma.Data.GameManager gameManager = FindObjectOfType<Coma.Data.GameManager>();
			if (gameManager == null && this.references.gameManager != null) {
				gameManager = Instantiate(this.references.gameManager) as Coma.Data.GameManager;
				gameManager.name = gameManager.GetType().Name;
			}
		}
		
		private void InitializeUIManager()
		{
			Coma.Data.UIManager uiManager = FindObjectOfType<Coma.Data.UIManager>();
			if (uiManager == null && this.references.uiManager != null) {
				uiManager = Instantiate(this.references.uiManager) as Coma.Data.UIManager;
				uiManager.name = uiManager.GetType().Name;
			}
		}

		/// <summary>
		/// Chooses a clip in this order: the mode's scene attributes, then this scene's attributes,
		/// then the SoundManager theme. The delay always comes from the same source as the clip. If
		/// every source is null, nothing plays.
		/// </summary>
		private void PlayBGM()
		{
			AudioClip clip = null;
			float delay = 0f;
			
			if (this.mode != null) {
				clip = this.mode.sceneAttributes.bgm;
				delay = this.mode.sceneAttributes.bgmDelay;
			}
			
			if (clip == null) {
				clip = this.attributes.bgm;
				delay = this.attributes.bgmDelay;
			}
			
			if (clip == null) {
				clip = Coma.SoundManager.themeClip;
				delay = Coma.SoundManager.themeDelay;
			}
			
			if (clip != null) {
				Coma.SoundManager.Instance.PlayBGM(clip, delay);
			}
		}
		#endregion

		#region ::Private:Methods::
		private void InitializeMode()
		{
			// A StageID passed in by the previous scene overrides the inspector id.
			if (SceneBase.recvParam != null && SceneBase.recvParam.Contains("StageID")) {
				this.attributes.id = SceneBase.recvParam.Get<int>("StageID");
			}
		
			//sceneManager에 mode가 없을 경우 사제 필드에서 찾는다
			Mode[] modes = this.GetComponentsInChildren<Mode>();
			// With no modes, BGM starts now and the rest is skipped, including the stage-light
			// setup.
			if (modes == null || modes.Length == 0) {
				this.PlayBGM();
				return;
			}
		
			//id가 동일한 모드를 찾는다
			string idSt = this.attributes.id.ToString();
			for (int i = 0; i < modes.Length; ++i) {
				// Matches on the part of the name before ':'. For example, "3:Boss" matches id 3,
				// and the kept mode is renamed "3".
				string id = modes[i].name.Split(new char[]{':'}).GetFirst();
				if (id.Equals(idSt)) {
					this.mode = modes[i];
					this.mode.name = id;
					break;
				}
			}
			
			//못 찾았으면 오류 전송하고 디폴트로 사용
			if (this.mode == null) {
				// Reports the mismatch and falls back to the first mode found.
				NetworkManager.Instance.RequestClientLog(string.Format("CLIENT failed to SetMode {0} -> {1}", Coma.Data.GameManager.Instance.stage_id, this.attributes.id), null, null);
				this.mode = modes[0];
			}
		
			//공용 모드에 정의된 컴포넌트들을 추출해서 선택된 모드에 추가해준다
			if (this.mode != null) {
				Transform t = this.transform.FindChild("Common");
				if (t != null) {
					MonoBehaviour[] cs = t.GetComponents<MonoBehaviour>();
					for (int i = 0; i < cs.Length; ++i) {
						Type ctype = cs[i].GetType();
						// Each Common behaviour is recreated on the mode's object. Only public
						// instance fields are copied, so private serialized fields and properties
						// keep their defaults.
						Component c = this.mode.gameObject.AddComponent(ctype);
						
						//모든 필드를 카피해준다
						FieldInfo[] fs = ctype.GetFields(BindingFlags.Public|BindingFlags.Instance|BindingFlags.FlattenHierarchy);
						for (int j = 0; j < fs.Length; ++j) {
							fs[j].SetValue(c, fs[j].GetValue(cs[i]));
						}
					}
					
					// Reparenting removes the child from t, so index 0 always holds the next
					// remaining child.
					while (t.childCount > 0) {
						t.GetChild(0).transform.parent = this.mode.transform;
					}
					// Destroyed immediately so the original Common behaviours never run alongside
					// their copies.
					DestroyImmediate(t.gameObject);
				}
			}
		
			//찾은 것 말고는 다 제거한다
			for (int i = 0; i < modes.Length; ++i) {
				if (modes[i] != this.mode) {
					// Removed during Awake, so the unselected modes never reach Start.
					DestroyImmediate(modes[i].gameObject);
				}
			}
			
			//Set StageLight Enable
			GameObject obj = GameObject.FindGameObjectWithTag("StageLight");
			if (obj != null) {
				// Best turns the light on, and fast or good turn it off. Any other value leaves it
				// as it was.
				switch ((Option.Qualilty)SaveData.option.graphicQuality)
				{
				case Option.Qualilty.best:
					obj.SetActive(true);
					break;
				case Option.Qualilty.fast:
				case Option.Qualilty.good:
					obj.SetActive(false);
					break;
				}
			}
		}
		
		private void Start()
		{
			InitializeModeUI();
		}
		
		private void InitializeModeUI()
		{
			if (this.mode != null && this.mode.sceneAttributes.UI.Length > 0) {
				// The subscription is made before loading so the event cannot be missed. The
				// handler unsubscribes itself and then plays BGM.
				EventManager.Add<UIWasLoaded>(OnUIWasLoaded);
				ResourceManager.LoadLevelAdditive(this.mode.sceneAttributes.UI);
			} else if (this.mode != null) {
				this.PlayBGM();
			}
		}

		private void OnLevelWasLoaded()
		{
			Mode[] modes = this.GetComponentsInChildren<Mode>();
			if (modes == null || modes.Length == 0) {
				return;
			}
		}

		private void OnUIWasLoaded(UIWasLoaded data)
		{
			EventManager.Remove<UIWasLoaded>(OnUIWasLoaded);
			this.PlayBGM();
		}

		private void OnDestroy()
		{
			EventManager.Remove(this);
		}
		
		private void Update()
		{
			// Drives Manager's per-frame work with this frame's delta time.
			Coma.Utility.Manager.Update(Time.deltaTime);
		}
		#endregion
	}
}
