/*
 * Shows up to five active guild buffs with their remaining time. updateBuffSlots fills the slots
 * from DataManager at Start and on each account-info update, then starts a one-second timer
 * through InvokeRepeating. Each tick updates every slot's time and sizes the grid line by the
 * number of slots that are still valid. The timer stops when no slot is valid, or when the object
 * is disabled or destroyed. It restarts on enable.
 */
namespace Coma.OutGame.Guild
{
	using System.Collections.Generic;
	using UnityEngine;
	using CommonDataClass;
	using static Coma.Data.Guild;
	using Coma.OutGame.Event;
	using Coma.Utility;

	public class ContentGuildMyBuff : ZENMETORContainerBase
	{
		#region Nested Classes

		/// <summary>
		/// UI 요소들
		/// </summary>
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("UIGrid")]
			public UIGrid uiGrid;

			[Tooltip("버프 슬롯 (5개)")]
			public ContentGuildMyBuffSlot[] buffSlotList;
		}

		#endregion Nested Classes

		#region Unity Editor

		/// <summary>
		/// UI 요소들
		/// </summary>
		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		#endregion Unity Editor

		#region Unity Events

		private void Awake()
		{
			// 이벤트 핸들러 등록
			EventManager.Add<UpdateAccountInfo>(OnUpdateAccountInfo);
		}

		private void Start()
		{
			updateBuffSlots();
		}

		#endregion Unity Events

		#region Container Event Handlers

		private void OnEnable()
		{
			startUpdateTime();
		}

		private void OnDisable()
		{
			cancelUpdateTime();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			cancelUpdateTime();
		}

		#endregion Container Event Handlers
		
		#region Functions

		/// <summary>
		/// 시간 갱신 시작
		/// </summary>
		private void startUpdateTime()
		{
			// Cancelling first keeps repeated calls from stacking several timers.
			cancelUpdateTime();
			if (gameObject.activeSelf)
			{
				// Starts without delay and repeats each second. The method is found by its name
				// string, so renaming updateRemainingTime stops the timer from running.
				InvokeRepeating("updateRemainingTime", 0f, 1f);
			}
		}

		/// <summary>
		/// 시간 갱신 중단
		/// </summary>
		private void cancelUpdateTime()
		{
			CancelInvoke("updateRemainingTime");
		}

		/// <summary>
		/// 남은 시간은 갱신
		/// </summary>
		private void updateRemainingTime()
		{
			int validCount = 0;

			// The loop bound is fixed at 5, so buffSlotList needs at least five entries.
			for (int i = 0; i < 5; ++i)
			{
				uiElements.buffSlotList[i].updateTime();
				if (uiElements.buffSlotList[i].valid)
					++validCount;
			}

			// The grid line length equals the valid slot count, for example 3 valid buffs give
			// maxPerLine 3; with none it falls back to 5.
			uiElements.uiGrid.maxPerLine = (validCount > 0) ? validCount : 5;
			uiElements.uiGrid.Reposition();

			if (validCount == 0)
			{
				// 유효한 버프가 없어지면 갱신 중단
				cancelUpdateTime();
			}
		}

		/// <summary>
		/// 버프 슬롯을 갱신
		/// </summary>
		private void updateBuffSlots()
		{
			List<BuffInfo> buffInfoList = Data.DataManager.Instance.guild.getCurrentBuffInfoList();
			// A null list counts as no buffs, so every slot is cleared.
			int count = (buffInfoList != null) ? buffInfoList.Count : 0;
			
			for (int i = 0; i < 5; ++i)
			{
				if (i < count)
				{
					// Buffs past the fifth are not shown.
					uiElements.buffSlotList[i].setData(buffInfoList[i]);
				}
				else
				{
					uiElements.buffSlotList[i].setData(null);
				}
			}

			startUpdateTime();
		}

		#endregion Functions

		#region Event Handlers
		
		/// <summary>
		/// 계정 정보 업데이트 요청 이벤트
		/// </summary>
		private void OnUpdateAccountInfo(UpdateAccountInfo e)
		{
			updateBuffSlots();
		}

		#endregion
	}
}
