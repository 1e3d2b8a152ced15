using Coma.OutGame.UILogicEvent;
using Newtonsoft.Json.Linq;
using Coma.Utility;
using Coma.Network;

namespace Coma.Data.UILogic
{
	/// <summary>
	/// 제련 정보 UILogic
	/// </summary>
	public class Transcendence : UILogic
	{
		/// <summary>
		/// Zero means no hero is selected; update() and clear() both treat it that way.
		/// </summary>
		int masterID;
		/// <summary>
		/// This is the working copy that modifyAbility and reset edit. The constructor's clear()
		/// makes sure it is never null.
		/// </summary>
		CommonDataClass.DC_CHAR dcChar;

		public Transcendence()
		{
			clear();
		}

		/// <summary>
		/// DC_CHAR 정보 반환
		/// </summary>
		public CommonDataClass.DC_CHAR getDCChar()
		{
			return dcChar;
		}

		/// <summary>
		/// 최대 제련 Lv인지 확인한다.
		/// </summary>
		public bool isMaxLevel()
		{
			// The check uses >=, so a level above the configured cap also counts as max.
			return dcChar.tc_lv >= SBBUIUtil.getGlobalValue<int>(CommonDataClass.GlobalValueType.TRANSCEND_MAX_LEVEL);
		}

		/// <summary>
		/// The cast truncates the table's numeric value to an int.
		/// </summary>
		int getPointPerLevel()
		{
			// 레벨당 포인트 획득량을 가져온다.
			return (int)GlobalValueTable.Get(202).valueNum;
		}

		/// <summary>
		/// 전체 포인트 얻어오기.
		/// </summary>
		/// <returns>The total point.</returns>
		public int getTotalPoint()
		{
			return dcChar.MaxTranscend_Point(getPointPerLevel());
		}

		/// <summary>
		/// 사용된 포인트 얻어오기.
		/// </summary>
		/// <returns>The used point.</returns>
		public int getUsedPoint()
		{
			return dcChar.TotAmountTranscend_Point();
		}

		/// <summary>
		/// 사용 가능한 포인트 얻어오기.
		/// </summary>
		/// <returns>The unused point.</returns>
		public int getUnusedPoint()
		{
			return dcChar.UseableTranscend_Point(getPointPerLevel());
		}

		#region Logic
		/// <summary>
		/// 영웅 설정 (영웅의 제련 스텟 확인)
		/// </summary>
		internal void setMasterID(int masterID)
		{
			this.masterID = masterID;
			update();
		}

		/// <summary>
		/// 제련 스텟 갱신
		/// </summary>
		void update()
		{
			// A zero ID, or a hero that DataManager cannot find, falls back to an empty DC_CHAR
			// and still raises dataChanged through clear().
			if (masterID == 0)
			{
				clear();
				return;
			}

			// masterID에 해당하는 영웅의 DC_CHAR가 있는지 찾는다.
			CommonDataClass.DC_CHAR dcChar = DataManager.Instance.FindMaster(masterID);
			// Past this check the hero is deserialized into a new DC_CHAR, so point edits stay
			// local until endPointDistribution sends them.
			if (dcChar == null)
			{
				clear();
				return;
			}

			// 영웅 정보 copy
			this.dcChar = JsonUtil.ToJObject(dcChar).ToObject<CommonDataClass.DC_CHAR>();

			/// 데이터 변경 이벤트 전송
			dataChanged();
		}

		/// <summary>
		/// 제련 레벨 업그레이드
		/// </summary>
		public void levelUp(int commonPartsCount, System.Action callback)
		{
			// At max level no request is sent and callback is never invoked.
			if (isMaxLevel())
				return;

			// 영웅 제련 레벨업 요청
			NetworkManager.Instance.masterInfo.Request_ReqTranscend(masterID, commonPartsCount, () =>
				{
					// callback runs before update(), so inside it getDCChar() still returns the
					// copy from before the level-up.
					callback();
					// 요청 성공시 제련영웅 정보 갱신
					update();
				});
		}

		/// <summary>
		/// 스텟 분배 시도 시작
		/// </summary>
		public void startPointDistribution()
		{
			// 현재 서버에서 받은 상태로 초기화 한다.
			update();
		}

		/// <summary>
		/// 스텟 분배 시도 종료
		/// </summary>
		public void endPointDistribution(bool bSave, System.Action callback)
		{
			// Saving sends the locally edited dcChar and leaves callback to the request.
			// Cancelling always reloads first and then calls callback.
			if (bSave)
			{
				// 확정 버튼을 누른 경우 서버에 스텟 분배 요청
				NetworkManager.Instance.masterInfo.Request_TranscendStatDistribute(dcChar, callback);
			}
			else
			{
				// 취소 버튼을 누른 경우 서버에 저장되어 있는 값으로 초기화 한다.
				update();

				// 분배 실패
				callback();
			}
		}

		/// <summary>
		/// 분배된 제련 포인트를 초기화 한다.
		/// </summary>
		public void reset()
		{
			// 제련 포인트 초기화
			dcChar.tc_physical_pwr_point	= 0;
			// Only the six distribution fields are zeroed and the level stays. Listeners get
			// pointChanged, not dataChanged.
			dcChar.tc_magical_pwr_point		= 0;
			dcChar.tc_physical_def_point	= 0;
			dcChar.tc_magical_def_point		= 0;
			dcChar.tc_health_point			= 0;
			dcChar.tc_recovery_point		= 0;

			// 포인트 갱신 이벤트 전송
			pointChanged();
		}
		
		
		/// <summary>
		/// A positive delta always adds. A negative delta applies only when orig is above zero and
		/// is clamped at zero, so orig 3 with delta -5 gives 0. A zero delta, or a decrease on a
		/// zero stat, returns false with result 0.
		/// </summary>
		bool modifyAbilityValue(int orig, int delta, out int result)
		{
			if (0 < delta)
			{
				result = orig + delta;
				return true;
			}
			else if (delta < 0 && 0 < orig)
			{
				result = orig + delta;
				if (result < 0)
				{
					result = 0;
				}
				return true;
			}
			
			result = 0;
			return false;
		}
		
		/// <summary>
		/// 제련 포인트 증가/감소
		/// </summary>
		/// <param name="transcendStatType">Ability Type</param>
		/// <param name="delta">Δ (증가량)</param>
		public void modifyAbility(CommonDataClass.TranscendStatType transcendStatType, int delta)
		{
			// Only increases are checked against unused points, so unused 2 with delta 3 is
			// rejected. Decreases always pass.
			if(delta > getUnusedPoint())
			{
				return;
			}

			int result;
			// This stays false for an unknown stat type or a rejected change, and then no event is
			// sent.
			bool isChange = false;

			switch(transcendStatType)
			{
				case CommonDataClass.TranscendStatType.Physical_Pwr:
				{
					if(modifyAbilityValue(dcChar.tc_physical_pwr_point, delta, out result))
					{
						dcChar.tc_physical_pwr_point = (short)result;
						isChange = true;
					}
					break;
				}
				case CommonDataClass.TranscendStatType.Physical_Def:
				{
					if(modifyAbilityValue(dcChar.tc_physical_def_point, delta, out result))
					{
						dcChar.tc_physical_def_point = (short)result;
						isChange = true;
					}
					break;
				}
				case CommonDataClass.TranscendStatType.Magical_Pwr:
				{
					if(modifyAbilityValue(dcChar.tc_magical_pwr_point, delta, out result))
					{
						dcChar.tc_magical_pwr_point = (short)result;
						isChange = true;
					}
					break;
				}
				case CommonDataClass.TranscendStatType.Magical_Def:
				{
					if(modifyAbilityValue(dcChar.tc_magical_def_point, delta, out result))
					{
						dcChar.tc_magical_def_point = (short)result;
						isChange = true;
					}
					break;
				}
				case CommonDataClass.TranscendStatType.Health:
				{
					if(modifyAbilityValue(dcChar.tc_health_point, delta, out result))
					{
						dcChar.tc_health_point = (short)result;
						isChange = true;
					}
					break;
				}
				case CommonDataClass.TranscendStatType.Recovery:
				{
					if(modifyAbilityValue(dcChar.tc_recovery_point, delta, out result))
					{
						dcChar.tc_recovery_point = (short)result;
						isChange = true;
					}
					break;
				}
			}

			// 값이 변경된 경우 이벤트 전송한다.
			if(isChange)
			{
				// 포인트 갱신 이벤트 전송
				pointChanged();
			}
		}
		#endregion

		#region Clear
		public override void clear()
		{
			masterID = 0;
			dcChar = new CommonDataClass.DC_CHAR();
			dataChanged();
		}
		#endregion

		#region Event
		void dataChanged()
		{
			EventManager.Send<MasterInfo_TranscendenceChanged>();
		}

		void pointChanged()
		{
			EventManager.Send<MasterInfo_TranscendencePointChanged>();
		}
		#endregion
	}
}
