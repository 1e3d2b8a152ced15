/*
 * Renders one master slot on the Road of Test screen. A slot shows either a VIP lock panel with
 * the required VIP level, or the master's portrait, type icon, star grade and transcendence level.
 * init runs once per slot: it picks which root is visible and routes the select button to the
 * caller's callback. setMasterData looks the master up in DataManager and in the Master table.
 * When the ID is not positive or either lookup fails, it falls back to the empty "not selected"
 * look.
 */
using System;
using System.IO;
using UnityEngine;
using Coma.Utility;
using Coma.Data;

namespace Coma.OutGame.RoadOfTest
{
	using Action = System.Action;
	public class MasterSlot : MonoBehaviour
	{
		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		[Serializable]
		public struct UIElements
		{
			[Tooltip("VIP 제한으로 사용 불가 : 루트")]
			public GameObject GameObject_VIPLockRoot;
			[Tooltip("텍스트 : VIP 레벨")]
			public UILabel UILabel_VIPLevel;

			[Tooltip("마스터 슬롯 : 루트")]
			public GameObject GameObject_MasterSlotRoot;
			[Tooltip("등급 표시 루트")]
			public GameObject GameObject_Grade;
			[Tooltip("등급 (별 5개)")]
			public GameObject[] GameObject_GradeArray;
			[Tooltip("마스터 Texture")]
			public UISprite Texture_Master;
			[Tooltip("마스터 선택 버튼")]
			public UIButton UIButton_Select;
			[Tooltip("마스터 선택하지 않았을 때 표시할 객체")]
			public GameObject GameObject_NotSelected;
			[Tooltip("마스터 타입")]
			public UISprite Texture_MasterType;
			[Tooltip("텍스트 : 초월 레벨")]
			public UILabel UILabel_TranscendenceLevel;
		}

		protected void Awake()
		{
			reset();
		}

		private void reset()
		{
			// Null names and zero numbers give the empty look: blank sprites, no stars,
			// NotSelected shown and the grade root hidden.
			setData(null, 0, null, 0, 0);
		}

		public void init(bool vipLocked, int vipLevel, Action callback)
		{
			if (vipLocked)
			{
				uiElements.GameObject_VIPLockRoot.SetActive(true);
				uiElements.GameObject_MasterSlotRoot.SetActive(false);
				ZENMETORTextUtil.localize(uiElements.UILabel_VIPLevel, "UI.VIP.Level", vipLevel);
			}
			else
			{
				uiElements.GameObject_VIPLockRoot.SetActive(false);
				uiElements.GameObject_MasterSlotRoot.SetActive(true);
				ZENMETORTextUtil.localize(uiElements.UILabel_VIPLevel, null);
			}

			// Add appends to onClick, so each call of init adds one more handler; every click then
			// runs each registered callback.
			EventDelegate.Add(uiElements.UIButton_Select.onClick, delegate()
			{ 
				callback(); 
			});
		}

		private void setData(string masterSpriteName, int costumeID, string typeTextureName, int grade, int transcendenceLevel)
		{
			// Texture_Master
			if(string.IsNullOrEmpty(masterSpriteName))
			{
				uiElements.Texture_Master.spriteName = string.Empty;
			}
			else
			{
				SBBUIUtil.SetMasterSpriteWithCostume(uiElements.Texture_Master, masterSpriteName, costumeID);

			}
			// Texture_MasterType
			if(string.IsNullOrEmpty(typeTextureName))
			{
				uiElements.Texture_MasterType.spriteName = string.Empty;
			}
			else
			{
				// Only the last path segment is used as the sprite name, e.g.
				// "UI/Common/MasterType/abc" becomes "abc".
				uiElements.Texture_MasterType.spriteName = Path.GetFileName(typeTextureName);
			}
			// GameObject_GradeArray
			for(int i = 0; i < 5; ++i)
			{
				uiElements.GameObject_GradeArray[i].SetActive(i < grade);
			}
			// GameObject_NotSelected
			uiElements.GameObject_NotSelected.SetActive(masterSpriteName == null);
			uiElements.GameObject_Grade.SetActive(masterSpriteName != null);

			// UILabel_TranscendenceLevel
			ZENMETORTextUtil.setTranscendenceLevel(uiElements.UILabel_TranscendenceLevel, transcendenceLevel);
		}

		public void setMasterData(int masterID)
		{
			if(masterID > 0)
			{
				var dc_master = Singleton<DataManager>.Instance.FindMaster(masterID);
				var master = Master.Get(masterID);
				if(dc_master != null && master != null)
				{
					setData(
						master.GetIllust().ToLower(),
						dc_master.c_skin,
						string.Format("UI/Common/MasterType/{0}", master.type.ToEnum<MasterType>().ToString().ToLower()),
						dc_master.star_grade,
						dc_master.tc_lv);
						
					return;
				}
			}

			// Reached when masterID is 0 or negative, or when either the DataManager or the Master
			// lookup returns null.
			reset();
		}
	}
}
