/*
 * Fills one master slot from a master ID. setMasterData looks up the owned master in DataManager
 * and its template through Master.Get. It then hands the sprite name, costume, type sprite, grade,
 * transcendence level and alive flag to setData, which updates every widget. Awake, and any failed
 * lookup, fall back to reset, which shows an empty, living slot.
 */
using Coma.Data;
using CommonDataClass;
using System.IO;
using UnityEngine;
using Coma.Utility;

namespace Coma.OutGame.AbyssNest
{
	public class MasterSlot : MonoBehaviour
	{
		[Tooltip("죽은 마스터 표시")]
		public GameObject __UI_GameObject_Death;

		[Tooltip("등급 (별 5개)")]
		public GameObject[] __UI_GameObject_GradeArray;

		[Tooltip("마스터 Texture")]
		public UISprite __UI_Texture_Master;

		[Tooltip("마스터 선택하지 않았을 때 표시할 객체")]
		public GameObject __UI_GameObject_NotSelected;

		[Tooltip("마스터 타입")]
		public UISprite __UI_Texture_MasterType;

		[Tooltip("초월 레벨")]
		public UILabel __UI_Label_TranscendenceLevel;

		protected void Awake()
		{
			reset();
		}

		private void reset()
		{
			// Null names clear both sprites, a zero grade hides every star, and passing true keeps
			// the death mark hidden.
			setData(
				null,
				0,
				null,
				0,
				0,
				true
			);
		}

		private void setData(string masterSpriteName, int costumeID, string typeTextureName, int grade, int transcendenceLevel, bool isLive)
		{
			// Master Texture 설정
			if (string.IsNullOrEmpty(masterSpriteName))
			{
				__UI_Texture_Master.spriteName = string.Empty;
			}
			else
			{
				SBBUIUtil.SetMasterSpriteWithCostume(__UI_Texture_Master, masterSpriteName, costumeID);
			}

			// Master Type Texture 설정
			if (string.IsNullOrEmpty(typeTextureName))
			{
				__UI_Texture_MasterType.spriteName = string.Empty;
			}
			else
			{
				// Path.GetFileName keeps only the part after the last slash, so the folder prefix
				// built in setMasterData is dropped and the lowercased type name alone becomes the
				// sprite name.
				__UI_Texture_MasterType.spriteName = Path.GetFileName(typeTextureName);
			}

			// 등급 설정
			int i;
			// Expects at least five entries in the grade array; a grade of 3 shows stars 0 to 2
			// and hides 3 and 4.
			for (i = 0; i < 5; ++i)
			{
				__UI_GameObject_GradeArray[i].SetActive(i < grade);
			}

			// 초월 레벨 설정
			__UI_GameObject_NotSelected.SetActive(masterSpriteName == null);
			ZENMETORTextUtil.setTranscendenceLevel(__UI_Label_TranscendenceLevel, transcendenceLevel);

			// 생존/사망 설정
			__UI_GameObject_Death.SetActive(!isLive);
		}

		/// <summary>
		/// 외부에서 호출하는 데이터 설정 함수
		/// </summary>
		/// <param name="masterID">마스터 시스템 아이디</param>
		/// <param name="isLive">마스터의 생존 여부</param>
		public void setMasterData(int masterID, bool isLive)
		{
			// The positive ID, the owned entry with a matching sid and the template must all be
			// found, otherwise control falls through to reset.
			if (masterID > 0)
			{
				var masterInfo = Singleton<DataManager>.Instance.masters.Find(x => x.sid == masterID);
				if (masterInfo != null)
				{
					Master masterTemplateData = Master.Get(masterID);
					if (masterTemplateData != null)
					{
						setData(masterTemplateData.GetIllust().ToLower(),
							masterInfo.c_skin,
							string.Format("UI/Common/MasterType/{0}", masterTemplateData.type.ToEnum<MasterType>().ToString().ToLower()),
							masterInfo.star_grade,
							masterInfo.tc_lv,
							isLive
						);
						return;
					}
				}
			}

			reset();
		}

		public void setEnabled(bool enabled)
		{
			gameObject.SetActive(enabled);
		}
	}
}
