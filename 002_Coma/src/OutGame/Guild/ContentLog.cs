/*
 * Shows the guild activity log. Each time the object is enabled, it requests the log from the
 * server and, in the reply, replaces dataList and gives its count to a recycled scroll view. The
 * scroll view's rows read their entries from dataList through onInitializeItem.
 */
namespace Coma.OutGame.Guild
{
	using System.Collections.Generic;
	using UnityEngine;
	using CommonDataClass;
	using Coma.UI.Component;

	public class ContentLog : ZENMETORContainerBase
	{
		#region Nested Classes

		/// <summary>
		/// UI 요소들
		/// </summary>
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("로그 목록")]
			public SBBUIScrollView SBBUIScrollView_Log;
		}

		#endregion Nested Classes

		#region Unity Editor

		/// <summary>
		/// UI 요소들
		/// </summary>
		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		#endregion Unity Editor

		#region Variables

		/// <summary>
		/// 길드 로그 목록
		/// </summary>
		private List<DC_GUILD_LOG> dataList = new List<DC_GUILD_LOG>();

		#endregion Variables

		#region Unity Events

		private void Awake()
		{
			// 로그 목록 구성
			uiElements.SBBUIScrollView_Log.onInitializeItem = onInitializeItem;
		}

		#endregion Unity Events

		#region Container Event Handlers

		private void OnEnable()
		{
			// 로그 정보 갱신
			GuildUILogic.Request_GuildLogInfo(result => 
			{
				// A missing or null "guildlog" field empties the list instead of keeping the old
				// entries.
				if (result["guildlog"] == null)
				{
					dataList.Clear();
				}
				else
				{
					dataList = result["guildlog"].ToObject<List<DC_GUILD_LOG>>();
				}
				// The count is set inside the callback, after dataList has been replaced.
				uiElements.SBBUIScrollView_Log.SetDataCount(dataList.Count);
			});
		}

		#endregion Container Event Handlers

		#region Functions
		
		/// <summary>
		/// 로그 스크롤 뷰 아이템의 초기화 델리게이트
		/// </summary>
		public void onInitializeItem(UnityEngine.GameObject go, int index)
		{
			// Index -1 clears the row; any other index reads dataList.
			if (index == -1)
				go.GetComponent<ContentLogListItem>().SetData(null);
			else
				go.GetComponent<ContentLogListItem>().SetData(dataList[index]);
		}
		#endregion Functions
	}
}
