using UnityEngine;
using CommonDataClass;
using Coma.Utility;

namespace Coma.OutGame
{
	/// <summary>
	/// Shows one player's arena tier sprite and rank; grade labels and sprite names are indexed
	/// 0..4 in the tier order listed below.
	/// </summary>
	public class RankingInfo : MonoBehaviour
	{
		
		/// <summary>
		/// 랭킹 등급 이미지.
		/// </summary>
		[Tooltip("랭킹 등급 이미지")]
		public UISprite __UI_Sprite_Rank;
		
		/// <summary>
		/// 랭킹 순위 텍스트.
		/// </summary>
		[Tooltip("랭킹 순위 텍스트")]
		public UILabel __UI_Label_Rank;
		
		/// <summary>
		/// 등급 텍스트 (아래 순서 대로).
		/// 1. 브론즈
		/// 2. 실버
		/// 3. 골드
		/// 4. 플래티넘
		/// 5. 다이아몬드.
		/// </summary>
		[Tooltip("등급 텍스트 (아래 순서 대로)\n1. 브론즈\n2. 실버\n3. 골드\n4. 플래티넘\n5. 다이아몬드")]
		public UILabel[] __UI_Label_Grade;
	
		/// <summary>
		/// 등급 이미지 스프라이트 이름 (아래 순서 대로).
		/// 1. 브론즈
		/// 2. 실버
		/// 3. 골드
		/// 4. 플래티넘
		/// 5. 다이아몬드.
		/// </summary>
		[Tooltip("등급 이미지 스프라이트 이름 (아래 순서 대로)\n1. 브론즈\n2. 실버\n3. 골드\n4. 플래티넘\n5. 다이아몬드")]
		public string[] __UI_GradeSpriteName = new string[] { "RankingBronze", "RankingSilver", "RankingGold", "RankingPlatinum", "RankingDiamond" };
		
		/// <summary>
		/// 씬 로딩이 시작됨.
		/// </summary>
		void Awake()
		{
			// Assumes exactly five grade labels are assigned; a shorter array throws here. Label i
			// gets key Grade{i+1}, e.g. index 0 reads "UI.ArenaRank.Grade1".
			for (int	i = 0; i < 5; i++)
				ZENMETORTextUtil.localize(__UI_Label_Grade[i], string.Format("UI.ArenaRank.Grade{0}", (i + 1)));
		}

		/// <summary>
		/// Clears and hides the tier sprite and rank label; the grade labels keep whatever
		/// visibility they had.
		/// </summary>
		public void reset()
		{
			__UI_Sprite_Rank.spriteName = null;
			ZENMETORTextUtil.localize(__UI_Label_Rank);
			
			__UI_Sprite_Rank.gameObject.SetActive(false);
			__UI_Label_Rank.gameObject.SetActive(false);
		}

		public void setArenaRankData(DC_RANKING_WAR_INFO rankingWarInfo)
		{
			// rank_grade is 1-based, so grade 1 maps to sprite index 0 and grade 5 to index 4.
			int gradeIndex = rankingWarInfo.rank_grade - 1;
			// Any grade outside 1..5 clears the sprite, and the loop below then hides every grade
			// label.
			if (gradeIndex < 0 || gradeIndex >= 5)
				__UI_Sprite_Rank.spriteName = null;
			else
				__UI_Sprite_Rank.spriteName = __UI_GradeSpriteName[gradeIndex];
			
			for (int	i = 0; i < 5; i++)
				__UI_Label_Grade[i].gameObject.SetActive(i == gradeIndex);
				
			long rank = rankingWarInfo.rank;
			// Zero or a negative rank is shown as "no ranking" rather than as a number.
			if (rank <= 0)
				ZENMETORTextUtil.localize(__UI_Label_Rank, "UI.ArenaRank.NoRanking");
			else
				ZENMETORTextUtil.localize(__UI_Label_Rank, "UI.ArenaRank.Ranking", rank);
            
			// Both widgets are shown even when the grade was out of range and the sprite is empty.
			__UI_Sprite_Rank.gameObject.SetActive(true);
			__UI_Label_Rank.gameObject.SetActive(true);
		}
	}
}
