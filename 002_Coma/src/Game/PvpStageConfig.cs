/*
 * Abstract config for PvP stages that adds two serializable groups to the base settings. The first
 * sets master power-up timing: a start at 60 s, then every 30 s, at most 4 times, at a 0.25 rate
 * by default. The second caps minion spawns at 9.
 */
using UnityEngine;

namespace Coma.Game
{
	public abstract class PvpStageConfig : StageConfig
	{
		public Powerup powerup;
		public Minion minion;

		[System.Serializable]
		[CaptionAttribute("파워업")]
		public class Powerup
		{
			[CaptionAttribute("마스터 파워업 시작시간.")]
			public float				startTime = 60f;
			
			[CaptionAttribute("마스터 파워업 간격시간.")]
			public float				intervalTime = 30f;
			
			[CaptionAttribute("마스터 파워업 제한횟수.")]
			public float				maxCount = 4;
			
			[CaptionAttribute("마스터 파워업 비율.")]
			public float				valueUpRate = 0.25f;
		}

		[System.Serializable]
		[CaptionAttribute("미니언")]
		public class Minion
		{
			[CaptionAttribute("미니언 최대생성갯수.")]
			public int					spawnAllowCount = 9;
		}
	}
}
