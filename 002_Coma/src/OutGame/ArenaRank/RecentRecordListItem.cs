/*
 * Displays one match record: attack or defense, win or loss, rank change, rank, opponent level,
 * name and time. setData parses a comma-separated record of exactly eight fields and hands typed
 * values to _setData, which turns on the matching indicators. reset runs first every time, so a
 * reused row shows nothing stale.
 */
using System;
using UnityEngine;
using Coma.Utility;

namespace Coma.OutGame.ArenaRank
{
	public class RecentRecordListItem : MonoBehaviour
	{
		[Tooltip("공격 전체")] public GameObject __UI_GameObject_Attack;
		[Tooltip("공격 텍스트")] public UILabel __UI_Label_Attack;
		[Tooltip("방어 전체")] public GameObject __UI_GameObject_Defense;
		[Tooltip("방어 텍스트")] public UILabel __UI_Label_Defense;
		[Tooltip("승리 제목")] public UILabel __UI_Label_WinTitle;
		[Tooltip("패배 제목")] public UILabel __UI_Label_LoseTitle;
		[Tooltip("순위 상승 표시")] public GameObject __UI_GameObject_Up;
		[Tooltip("순위 하락 표시")] public GameObject __UI_GameObject_Down;
		[Tooltip("순위 변동 없음 표시")] public GameObject __UI_GameObject_Same;
		[Tooltip("순위 상승 값")] public UILabel __UI_Label_UpValue;
		[Tooltip("순위 하락 값")] public UILabel __UI_Label_DownValue;
		[Tooltip("순위")] public UILabel __UI_Label_Ranking;
		[Tooltip("레벨")] public UILabel __UI_Label_Level;
		[Tooltip("이름")] public UILabel __UI_Label_Name;
		[Tooltip("시간")] public UILabel __UI_Label_Time;
		
		void Awake()
		{
			ZENMETORTextUtil.localize(__UI_Label_WinTitle, "UI.ArenaRank.MyInfo.Win");
			ZENMETORTextUtil.localize(__UI_Label_LoseTitle, "UI.ArenaRank.MyInfo.Lose");
			ZENMETORTextUtil.localize(__UI_Label_Attack, "UI.ArenaRank.RecentRecord.Attack");
			ZENMETORTextUtil.localize(__UI_Label_Defense, "UI.ArenaRank.RecentRecord.Defense");
		}

		/// <summary>
		/// Hides every indicator and clears every text. setData runs this before parsing.
		/// </summary>
		void reset()
		{
			__UI_GameObject_Attack.SetActive(false);
			__UI_GameObject_Defense.SetActive(false);
			__UI_Label_WinTitle.gameObject.SetActive(false);
			__UI_Label_LoseTitle.gameObject.SetActive(false);
			__UI_GameObject_Up.SetActive(false);
			__UI_GameObject_Down.SetActive(false);
			__UI_GameObject_Same.SetActive(false);
			__UI_Label_UpValue.text = string.Empty;
			__UI_Label_DownValue.text = string.Empty;
			ZENMETORTextUtil.localize(__UI_Label_Level, null);
			__UI_Label_Name.text = string.Empty;
			ZENMETORTextUtil.localize(__UI_Label_Time, null);
			ZENMETORTextUtil.localize(__UI_Label_Ranking, null);
		}

		public void setData(string data)
		{
			reset();

			// Empty input and input without exactly eight fields both leave the row blank.
			if (string.IsNullOrEmpty(data))
			{
				return;
			}

			string[] result = data.Split(',');

			if (result.Length != 8)
			{
				return;
			}

			// Fields in order: attack flag ("1" means attack), result, ranking, rank change, user
			// name, account ID, time, level.
			bool isAttack = (result[0] == "1");
			int win_result = Convert.ToInt32(result[1]);
			int ranking = Convert.ToInt32(result[2]);
			int value = Convert.ToInt32(result[3]);
			string userName = result[4];
			long auid = Convert.ToInt64(result[5]);
			DateTime time = DateTime.Parse(result[6]);
			long level = Convert.ToInt64(result[7]);

			// The argument order differs from the field order: level comes before time here.
			_setData(isAttack, win_result, ranking, value, userName, (int)level, time, auid);
		}

		private void _setData(bool isAttack, int result, long ranking, int value, string userName, int level, DateTime time, long auid)
		{
			if (isAttack)
			{
				__UI_GameObject_Attack.SetActive(true);
				__UI_GameObject_Defense.SetActive(false);
			}
			else
			{
				__UI_GameObject_Attack.SetActive(false);
				__UI_GameObject_Defense.SetActive(true);
			}

			// Only the exact WIN value counts as a win; every other result shows the loss title.
			if (result == (int)CommonDataClass.StageResultType.WIN)
			{
				__UI_Label_WinTitle.gameObject.SetActive(true);
			}
			else
			{
				__UI_Label_LoseTitle.gameObject.SetActive(true);
			}
			

			// The sign picks the indicator, and the shown number is always positive, e.g. -3 shows
			// the down arrow with "3".
			if (value > 0)
			{
				__UI_GameObject_Up.SetActive(true);
				__UI_Label_UpValue.text = value.ToString();
			}
			else if (value < 0)
			{
				__UI_GameObject_Down.SetActive(true);
				__UI_Label_DownValue.text = Math.Abs(value).ToString();
			}
			else
			{
				__UI_GameObject_Same.SetActive(true);
			}

			ZENMETORTextUtil.localize(__UI_Label_Level, "Glossary.Common.Level", level);
			// The name text is built together with the account ID so that it can link to that
			// account.
			__UI_Label_Name.text = UIURLLabel.MakeVisitAccountText(auid, userName);

			// The record time goes through ConvertUTCTimeToAccountLocalTime before it is
			// formatted.
			ZENMETORTextUtil.setDateTimeFormat(__UI_Label_Time, Singleton<Network.NetworkManager>.Instance.ConvertUTCTimeToAccountLocalTime(time));
			
			ZENMETORTextUtil.localize(__UI_Label_Ranking, "UI.ArenaRank.Ranking", ranking);
		}
	}
}
