/*
 * Renders one guild log entry. The entry type picks a localization key and decides how the text
 * field is split into format arguments. The time label shows the time elapsed since the entry's
 * date.
 */
namespace Coma.OutGame.Guild
{
	using UnityEngine;
	using CommonDataClass;
	using Coma.OutGame.Friend;
	using Coma.Utility;

	public class ContentLogListItem : UnityEngine.MonoBehaviour
	{
		#region Nested Classes

		/// <summary>
		/// UI 요소들
		/// </summary>
		[System.Serializable]
		public struct UIElements
		{
			[Tooltip("내용")]
			public UILabel UILabel_Text;

			[Tooltip("시각")]
			public UILabel UILabel_Time;
		}

		#endregion Nested Classes

		#region Unity Editor

		/// <summary>
		/// UI 요소들
		/// </summary>
		[Tooltip("UI 요소들")]
		public UIElements uiElements;

		#endregion Unity Editor

		#region Functions

		/// <summary>
		/// 데이터 초기화
		/// </summary>
		private void reset()
		{
			ZENMETORTextUtil.localize(uiElements.UILabel_Text);
			ZENMETORTextUtil.localize(uiElements.UILabel_Time);
		}

		/// <summary>
		/// 스크롤 뷰 아이템의 초기화 델리게이트, 데이터 설정
		/// </summary>
		public void SetData(DC_GUILD_LOG guildLog)
		{
			if (guildLog == null)
			{
				reset();
				return;
			}

			// The key is built from the numeric type, for example type 3 gives
			// "UI.Guild.Log.Type3".
			string key = string.Format("{0}.Type{1}", "UI.Guild.Log", guildLog.type);
			switch ((GuildActivationLogType)guildLog.type)
			{
				case GuildActivationLogType.JOIN:
				case GuildActivationLogType.Summon:
				case GuildActivationLogType.Boss:
				case GuildActivationLogType.Quest:
				default:
					// These types, and any unknown type, pass the whole text as one account-link
					// argument.
					ZENMETORTextUtil.localize(uiElements.UILabel_Text, key, UIURLLabel.MakeVisitAccountText(guildLog.text));
					break;

				case GuildActivationLogType.Contribute:
					// Contribute text holds two slash-separated values, for example "A/B" gives
					// the arguments "A" and "B".
					string[] strings = guildLog.text.Split('/');
					ZENMETORTextUtil.localize(uiElements.UILabel_Text, key,
						strings[0],
						strings[1]);
					break;

				case GuildActivationLogType.DELEGATION:
					// Delegation text holds four slash-separated parts: two account texts, then
					// the level before and the level after as integers.
					string[] arr = guildLog.text.Split('/');
					CommonDataClass.GuildMemberLevel levelBefore = (CommonDataClass.GuildMemberLevel)(int.Parse(arr[2]));
					CommonDataClass.GuildMemberLevel levelAfter = (CommonDataClass.GuildMemberLevel)(int.Parse(arr[3]));
					// A lower level value after than before appends "Add", otherwise "Remove":
					// "x/y/3/2" gives a key ending in ".Add".
					key = string.Format("{0}.{1}", key, levelAfter < levelBefore ? "Add" : "Remove");
					
					ZENMETORTextUtil.localizeFunc(uiElements.UILabel_Text, () => Localization.Format(key,
						UIURLLabel.MakeVisitAccountText(arr[0]),
						UIURLLabel.MakeVisitAccountText(arr[1]),
						GuildGlobals.getMemberLevelText(levelAfter)));
					break;
			}

			// Runs for every non-null entry, whatever its type.
			ZENMETORTextUtil.setElapsedTime(uiElements.UILabel_Time, guildLog.regdate, ZENMETORTextUtil.TimeFormat.Before); // 시각
		}

		#endregion Functions
	}
}
