/*
 * Shows both teams' kill scores and a short kill-combo banner, both driven by events subscribed in
 * Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.IO;
using Coma.Game.Event;
using Coma.Utility;

namespace Coma.Game.GUI
{
	[AddComponentMenu("Coma/Game/GUI/MatchUI")]
	public class MatchUI : MonoBehaviour
	{
		#region VARIABLES

		[System.Serializable]
		public struct KillUI
		{
			[Tooltip("전체")]
			public GameObject __UI_Root;
			
			[Tooltip("얼굴 1")]
			public UISprite __UI_Texture1;
			
			[Tooltip("얼굴 2")]
			public UISprite __UI_Texture2;
			
			[Tooltip("텍스트")]
			public UILabel __UI_Text;
		}
		
		[Tooltip("킬 UI")]
		public KillUI __UI_KillUI;
		
		[Tooltip("킬 UI 표시 시간")]
		public float killUIDisplayTime = 3f;

		private UILabel allyLabel;
		private UILabel enemyLabel;

		#endregion

		void Awake()
		{
			EventManager.Add<UpdateKillScore>(OnUpdateKillScore);
			EventManager.Add<KillCombo>(OnKillCombo);

			// Either label may be missing, so every write below checks it first.
			allyLabel = this.FindComponent<UILabel>("ally/kill");
			enemyLabel = this.FindComponent<UILabel>("enemy/kill");

			// 아군의 현재 킬 수를 "00"으로 지정
			if (allyLabel)
			{
				allyLabel.text = "00";
			}

			// 적의 현재 킬 수를 "00"으로 지정
			if (enemyLabel)
			{
				enemyLabel.text = "00";
			}

			// 킬 UI 숨기기
			hideKillUI();
		}

		void OnDestroy()
		{
			EventManager.Remove(this);
		}
		
		#region PRIVATE FUNC

		/// <summary>
		/// Negative counts are ignored; 0 to 3 use their own text key, and 4 or more share key 4,
		/// so count 6 uses "UI.InGame.KillCombo.4". The banner is hidden after killUIDisplayTime.
		/// </summary>
		private void showKillUI(string iconNameSender, string iconNameTarget, int count)
		{
			if (count < 0)
			{
				return;
			}
			
			__UI_KillUI.__UI_Texture1.spriteName	= Path.GetFileName(iconNameSender);
			__UI_KillUI.__UI_Texture2.spriteName	= Path.GetFileName(iconNameTarget);

			if (count < 4)
			{
				ZENMETORTextUtil.localize(__UI_KillUI.__UI_Text, "UI.InGame.KillCombo." + count);
			}
			else
			{
				ZENMETORTextUtil.localize(__UI_KillUI.__UI_Text, "UI.InGame.KillCombo." + 4);
			}
			__UI_KillUI.__UI_Root.SetActive(true);
			Invoke("hideKillUI", killUIDisplayTime);
		}

		private void hideKillUI()
		{
			__UI_KillUI.__UI_Root.SetActive(false);
		}
		
		/// <summary>
		/// Scores are padded to two digits, so 7 shows as "07", while 123 still shows all three
		/// digits; ateam goes to the ally label and bteam to the enemy label.
		/// </summary>
		private void OnUpdateKillScore(UpdateKillScore data)
		{
			if (allyLabel)
			{
				allyLabel.text = data.ateam.ToString("00");
			}
			
			if (enemyLabel)
			{
				enemyLabel.text = data.bteam.ToString("00");
			}
		}
		
		private void OnKillCombo(KillCombo e)
		{
			showKillUI(e.iconNameSender, e.iconNameTarget, e.count);
		}
		#endregion
	}
}
