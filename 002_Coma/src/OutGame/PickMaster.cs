/*
 * Runs a Unity screen where the player fills three team slots with masters and then submits them
 * to the server. Start wires the NGUI button handlers, spawns the theme prefab, caches its three
 * spawn points, puts master 36 in slot 0 and opens the overview with Select(-1). Select moves the
 * camera and switches between overview and pick mode, and choosing a candidate calls SetMaster,
 * which swaps the model and records the id in picks. Shared state is picks (0 means empty),
 * currentSlot, selectedMaster and rotateAmount, which drag input builds up and Update decays.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Coma.Utility;
using Coma.Data;

namespace Coma.OutGame
{
	public class PickMaster : OtherScene
	{
		public GameObject pickMode;
		public GameObject infoMode;
		public TweenPosition leftWindow;
		public TweenPosition rightWindow;
		public Transform bottom;
		/// <summary>
		/// Each button's name is parsed as a spawn index, and slots[i-1] is the button shown for
		/// spawn i in the overview.
		/// </summary>
		public UIButton[] slots;
		public UIButton finishButton;
		public UILabel guideLabel;
		public string theme;
		
		public InfoAttributes infoAttribute;
		public MasterImages masterImages;
		
		[System.Serializable]
		public struct InfoAttributes
		{
			public UIButton selectButton;
			/// <summary>
			/// Button names are parsed as master ids, both for setup and when a candidate is
			/// clicked.
			/// </summary>
			public UIButton[] candidates;
			/// <summary>
			/// Button names double as keys into the master's skill fields and as the cases in
			/// UpdateSkill.
			/// </summary>
			public UIButton[] skills;
			public UILabel skillName;
			public UILabel skillDescription;
			public UITexture skillTexture;
		}

		[System.Serializable]
		public struct MasterImages
		{
			[System.Serializable]
			public class Element
			{
				public int sid;
				public List<Texture2D> normal;
				public List<Texture2D> skill1;
				public List<Texture2D> skill2;
				public List<Texture2D> skill3;

				/// <summary>
				/// Built at runtime by PlayScreenShots from the four lists above, so it is kept out
				/// of serialization.
				/// </summary>
				[System.NonSerialized]
				public List<Texture2D> all;
			}

			/// <summary>
			/// Seconds each screenshot stays up in PlaySkillImages.
			/// </summary>
			public float delay;
			public List<Element> elements;
		}

		/// <summary>
		/// The first three children of "MyCharacters" in the theme prefab, one per team slot.
		/// </summary>
		private Transform[] spawns = new Transform[3];
		private enum Mode
		{
			Normal,
			Pick
		}
		
		/// <summary>
		/// Master id per slot, with 0 meaning empty; sent to the server in this order.
		/// </summary>
		List<int> picks = new List<int>() { 0, 0, 0 };
		/// <summary>
		/// The model that horizontal drag rotates; set only for slots above 0 and cleared in
		/// overview.
		/// </summary>
		private LobbyMaster selectedMaster = null;
		/// <summary>
		/// -1 while in overview, otherwise the slot being edited.
		/// </summary>
		private int currentSlot = -1;
		private float rotateAmount = 0f;
		
		protected override void Start()
		{
			base.Start();

			// 버튼 이벤트 셋팅
			EventDelegate.Set(finishButton.onClick, OnFinishButton);
			EventDelegate.Set(
				infoAttribute.selectButton.onClick,
				delegate() 
				{
					Select(-1);
				}
				);

			for (int i = 0; i < infoAttribute.candidates.Length; ++i)
			{
				EventDelegate.Set(
					infoAttribute.candidates[i].onClick,
					delegate() 
					{
						// Assigns the clicked candidate's id to whichever slot is being edited.
						SetMaster(currentSlot, int.Parse(UIButton.current.name));
					}
				);
			}

			for (int i = 0; i < infoAttribute.skills.Length; ++i)
			{
				EventDelegate.Set(
					infoAttribute.skills[i].onClick,
					delegate() 
					{
						UpdateSkill(UIButton.current.name);
					}
				);
			}

			for (int i = 0; i < slots.Length; ++i)
			{
				EventDelegate.Set(
					slots[i].onClick,
					delegate() 
					{
						Select(int.Parse(UIButton.current.name));
					}
				);
			}

			// 테마 셋팅
			GameObject go = ResourceManager.InstantiatePrefab(theme);
			// Without the theme, startup stops here and no spawn points or initial master are set.
			if (go == null)
			{
				return;
			}

			Transform characters = go.transform.Find("MyCharacters");
			
			for (int i = 0; i < 3; ++i)
			{
				spawns[i] = characters.GetChild(i);
			}

			// 마스터 정보 셋팅
			InitCandidates();

			// 1번 마스터 셋팅
			SetMaster(0, 36);

			// 카메라 반영
			Select(-1);
		}

		private void InitCandidates()
		{
			for (int i = 0; i < infoAttribute.candidates.Length; ++i)
			{
				Coma.Data.Master m = Coma.Data.Master.Get(int.Parse(infoAttribute.candidates[i].name));
				infoAttribute.candidates[i].transform.localize("MasterName", m.name);
				infoAttribute.candidates[i].transform.SetChildSpriteName(
					"Type",
					string.Format("UI/Common/MasterType/{0}", m.type.ToEnum<Coma.Data.MasterType>().ToString().ToLower()),
					true
					);
				infoAttribute.candidates[i].transform.SetChildNGUITexture(
					"Texture",
					string.Format("UI/Common/MasterIllust/{0}", m.GetIllust())
					);
			}
		}
		
		/// <summary>
		/// Enables a candidate when its id is in no slot, or when it is the pick of the slot being
		/// edited. Example: picks {36,12,0} with index 1 leaves 12 enabled and 36 disabled; with
		/// index -1 both are disabled.
		/// </summary>
		private void UpdateCandidates(int index)
		{
			for (int i = 0; i < infoAttribute.candidates.Length; ++i)
			{
				infoAttribute.candidates[i].GetComponent<UIToggle>().optionCanBeNone = true;
				infoAttribute.candidates[i].GetComponent<UIToggle>().value = false;

				int p = picks.IndexOf(int.Parse(infoAttribute.candidates[i].name));
				bool hasCandidate = (p < 0);
				if (index >= 0 && index == p)
				{
					hasCandidate = true;
				}
				infoAttribute.candidates[i].isEnabled = hasCandidate;
				
				infoAttribute.candidates[i].FindComponent<UITexture>("Texture", true).color
					= (hasCandidate)? infoAttribute.candidates[i].defaultColor : infoAttribute.candidates[i].disabledColor;
				infoAttribute.candidates[i].GetComponent<UIToggle>().optionCanBeNone = false;
			}
		}

		private void SetMaster(int slot, int sid)
		{
			Coma.Data.Master m = Coma.Data.Master.Get(sid);

			// Rebuilding is skipped when this id is already the rotatable model, but picks and the
			// info panel still update.
			if (selectedMaster == null || selectedMaster.SID != sid)
			{
				LobbyMaster before = spawns[slot].GetComponentInChildren<LobbyMaster>();
				if (before != null)
				{
					Destroy(before.gameObject);
				}

				GameObject select = ResourceManager.InstantiatePrefab(m.GetCostumePrefab(true));
				select.transform.parent = spawns[slot];
				select.transform.localPosition = Vector3.zero;
				select.transform.localRotation = Quaternion.identity;
				select.transform.localScale = Vector3.one;

				LobbyMaster lm = select.GetComponent<LobbyMaster>();
				lm.SetMaster(slot, sid, 0, null);
				lm.Select();

				// Slot 0 never becomes rotatable, so drag has no effect on it.
				if (slot > 0)
					selectedMaster = lm;
				else
					selectedMaster = null;

			}

			picks[slot] = sid;
			UpdateMasterInfo(sid);		
		}

		private void Select(int index)
		{
			// Camera path point index+1 is used, so the overview (-1) maps to point 0 and slot i
			// to point i+1.
			iTween.MoveTo(Camera.main.gameObject, iTweenPath.GetPath("CameraPath")[index + 1], 0.5f);

			currentSlot = index;
			UpdateCandidates(index);

			if (index < 0)
				SetMode(Mode.Normal, index);
			else
				SetMode(Mode.Pick, index);
			
			// Pick mode shows only the chosen spawn; the overview shows all of them.
			for (int i = 0; i < spawns.Length; ++i)
			{
				if (i == index || index == -1)
				{
					spawns[i].SetActive(true);
				}
				else
				{
					spawns[i].SetActive(false);
				}
				// In the overview, the button for spawns 1 and 2 appears only while that slot is
				// still empty.
				if (index == -1 && i > 0)
				{
					slots[i-1].transform.SetActive(picks[i] == 0);
				}
			}			
		}
		
		/// <summary>
		/// Normal mode slides the windows back, resets the held model's rotation and refreshes the
		/// finish state. Pick mode slides them in, shows the slot's master info and takes its model
		/// for rotation.
		/// </summary>
		private void SetMode(Mode mode, int index)
		{
			if (mode == Mode.Normal)
			{
				infoMode.SetActive(true);
				leftWindow.PlayReverse();
				rightWindow.PlayReverse();
				
				bottom.SetActive(true);
				if (selectedMaster)
					selectedMaster.transform.localRotation = Quaternion.identity;
				selectedMaster = null;

				UpdateFinishButton();
			}
			else
			{
				infoMode.SetActive(false);
				leftWindow.PlayForward();
				rightWindow.PlayForward();
				
				bottom.SetActive(false);
				UpdateMasterInfo(picks[index]);
				selectedMaster = spawns[index].GetComponentInChildren<LobbyMaster>();

				SetGuideText(GuideText.SelectMaster);
			}						
		}
		
		/// <summary>
		/// Tapping works only in the overview, once the touch has ended.
		/// </summary>
		private void OnClick()
		{
			if (SceneBase.clickable == false)
			{
				return;
			}
			
			if (infoMode.activeInHierarchy && Coma.Utility.SBInput.IsTouchEnded())
			{
				Vector3 touchPoint = Coma.Utility.SBInput.GetTouchPoint();
				
				Ray ray = Camera.main.ScreenPointToRay(touchPoint);
				RaycastHit hit = new RaycastHit();
				bool isCast = Physics.Raycast(ray, out hit);

				if (isCast && (bool)hit.transform.gameObject)
				{
					LobbyMaster master = hit.transform.gameObject.GetComponent<LobbyMaster>();
					if ((bool)master)
					{
						// Starts at 1, so tapping the model in slot 0 never opens it for editing.
						for (int i = 1; i < spawns.Length; ++i)
						{
							if (master.transform.parent == spawns[i].transform)
							{
								Select(i);
								break;
							}
						}
					}
				}
			}
		}
		
		private void OnDrag(Vector2 delta)
		{
			if (selectedMaster != null)
			{
				// Horizontal drag builds up while a model is held; Update spends it as rotation.
				rotateAmount += delta.x;
			}
		}
		
		protected override void Update()
		{
			base.Update();
			
	        // MenuDirector 갱신
	        Manager.Update(Time.deltaTime);

			if (selectedMaster != null)
			{
				// Each frame removes deltaTime*20 of the remaining amount, clamped so it can't
				// cross zero. Example: 10 at deltaTime 0.02 becomes 6, turning the model by -6
				// degrees; at deltaTime 0.05 or more it drops straight to 0.
				if (rotateAmount > 0)
					rotateAmount = Mathf.Max(rotateAmount - Time.deltaTime * rotateAmount * 20, 0);
				else
					rotateAmount = Mathf.Min(rotateAmount - Time.deltaTime * rotateAmount * 20, 0);
	
				if (rotateAmount != 0)
				{
					selectedMaster.transform.Rotate(new Vector3(0, -rotateAmount, 0));
				}
			}
		}

		private void UpdateMasterInfo(int sid)
		{
			Coma.Data.Master m = Coma.Data.Master.Get(sid);

			// Skill name and description are cleared until a skill button is pressed.
			infoAttribute.skillName.localize();
			infoAttribute.skillDescription.localize();			
			for (int i = 0; i < infoAttribute.skills.Length; ++i)
			{
				if (m != null)
				{
					Coma.Data.SkillTable skill = Coma.Data.SkillTable.Get((int)m[infoAttribute.skills[i].name]);
					infoAttribute.skills[i].transform.SetChildNGUITexture("Texture", skill.skillIconName);
				}
				else
				{
					infoAttribute.skills[i].transform.GetComponentInChildren<UITexture>().mainTexture = null;
				}
			}
			
			infoAttribute.skillTexture.mainTexture = null;
			// Id 0 is an empty slot, so the slideshow is stopped and the image left blank.
			if (sid == 0)
			{
				StopAllCoroutines();
				infoAttribute.skillTexture.mainTexture = null;
			}
			else
			{
				PlayScreenShots(sid, ScreenShotType.ALL);
			}
		}

		private enum ScreenShotType
		{
			ALL, NORMAL, SKILL1, SKILL2, SKILL3
		}
		private void PlayScreenShots(int sid, ScreenShotType type)
		{
			// When no element matches the id, nothing is stopped and the current slideshow goes
			// on.
			MasterImages.Element element = masterImages.elements.Find(e => e.sid == sid);

			if (element != null)
			{
				List<Texture2D> images = null;

				switch (type)
				{
				case ScreenShotType.ALL:
					// The combined list is built once, and again only if it is empty.
					if (element.all == null || element.all != null && element.all.Count == 0)
					{
						element.all = new List<Texture2D>();
						element.all.AddRange(element.normal);
						element.all.AddRange(element.skill1);
						element.all.AddRange(element.skill2);
						element.all.AddRange(element.skill3);
					}

					images = element.all;
					break;
				case ScreenShotType.NORMAL:
					images = element.normal;
					break;
				case ScreenShotType.SKILL1:
					images = element.skill1;
					break;
				case ScreenShotType.SKILL2:
					images = element.skill2;
					break;
				case ScreenShotType.SKILL3:
					images = element.skill3;
					break;
				}
				// Stopping first keeps a single slideshow writing to skillTexture.
				StopAllCoroutines();
				StartCoroutine(PlaySkillImages(images));
			}
		}

		private void UpdateSkill(string skillName)
		{
			// Reads the master in the slot being edited; the button name picks the skill field.
			Coma.Data.Master m = Coma.Data.Master.Get(picks[currentSlot]);
			if (m == null)
			{
				return;
			}

			Coma.Data.SkillTable skill = Coma.Data.SkillTable.Get((int)m[skillName]);
			if (skill == null)
			{
				return;
			}

			infoAttribute.skillName.localize(skill.skillName);
			infoAttribute.skillDescription.localize(skill.skillDescription);

			switch (skillName)
			{
			case "activeSkill01":
				PlayScreenShots(m.ID, ScreenShotType.SKILL1);
				break;
			case "activeSkill02":
				PlayScreenShots(m.ID, ScreenShotType.SKILL2);
				break;
			case "activeSkill03":
				PlayScreenShots(m.ID, ScreenShotType.SKILL3);
				break;
			case "passiveSkill":
				PlayScreenShots(m.ID, ScreenShotType.NORMAL);
				break;
			}
		}

		/// <summary>
		/// Loops until stopped by StopAllCoroutines. The index moves forward before drawing, so
		/// three images show 1, 2, 0, 1…; a single image shows index 0.
		/// </summary>
		private IEnumerator PlaySkillImages(List<Texture2D> images)
		{
			int index = 0;

			while (true)
			{
				index++;
				if (index >= images.Count)
				{
					index = 0;
				}
				infoAttribute.skillTexture.mainTexture = images[index];

				yield return new WaitForSeconds(masterImages.delay);
			}
		}

		private void OnFinishButton()
		{
			// On success, every entry of team_slot_char_info is stored as a master, the lobby
			// master is set to the story-mode master, and only then does the scene change to
			// Lobby.
			System.Action<Newtonsoft.Json.Linq.JObject> onSucceeded = delegate(Newtonsoft.Json.Linq.JObject result)
			{
				Newtonsoft.Json.Linq.JArray slots = (Newtonsoft.Json.Linq.JArray)result["team_slot_char_info"];
				for (int i = 0; i < slots.Count; i++)
				{
					Coma.Data.DataManager.Instance.AddMaster(slots[i].ToObject<CommonDataClass.DC_CHAR>());
				}

				Coma.Data.DataManager.Instance.requestSetLobbyMasterToStoryModeMaster(delegate
				{
					ChangeScene("Lobby", null);
				});
			};
			// No failure callback is passed; the three slot ids are sent in slot order.
			Coma.Network.NetworkManager.Instance.Request(Coma.Network.CMMCMsgType.SelectMasterOnProlog, onSucceeded, null, (new object[]{
                picks[0],
                picks[1],
                picks[2] 
            }));
		}

		private void UpdateFinishButton()
		{
			// Counts empty slots. Example: picks {36,12,0} gives 1, so the last-master guide shows
			// and finish stays disabled.
			int remain = picks.Count(e => e == 0);
			switch (remain)
			{
			case 1:
				SetGuideText(GuideText.SelectLastMaster);
				break;
			case 0:
				SetGuideText(GuideText.TouchNext);
				break;
			default:
				SetGuideText(GuideText.SelectMaster);
				break;
			}

			finishButton.isEnabled = (remain == 0);
		}

		private enum GuideText
		{
			SelectMaster, SelectLastMaster, TouchNext
		}
		private void SetGuideText(GuideText guide)
		{
			// The current typing is finished before the new text is set, and ResetToBeginning
			// replays the effect on it.
			TypewriterEffect tw = guideLabel.GetComponent<TypewriterEffect>();
			tw.Finish();

			switch (guide)
			{
			case GuideText.SelectMaster:
				guideLabel.localize("UI.PickMaster.Desc1");
				break;
			case GuideText.SelectLastMaster:
				guideLabel.localize("UI.PickMaster.Desc2");
				break;
			case GuideText.TouchNext:
				guideLabel.localize("UI.PickMaster.Desc3");
				break;
			}

			tw.ResetToBeginning();
		}
	}
}
