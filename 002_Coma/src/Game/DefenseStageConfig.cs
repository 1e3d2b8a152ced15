/////////////////////////////////////////////////////////////////////
// 스테이지 시간 등 설정
//-------------------------------------------------------------------
using UnityEngine;
using System;
using CDC = CommonDataClass;
//-------------------------------------------------------------------
namespace Coma.Game
{
	/// <summary>
	/// Wave timings, all in seconds.
	/// </summary>
	public class DefenseStageConfig : StageConfig
	{
		// Wave 배틀 시퀀스
		[Serializable, Caption("웨이브")]
		public class Wave
		{
			// 웨이브 시작하기전 대기 시간
			[Caption("웨이브가 시작되기 전 대기시간.")] public float	spawnBeginDelay 		= 1f;
			// 웨이브가 끝났는지 검사하는 간격.
			[Caption("웨이브가 종료됐는지 검사하는 대기시간.")]  public float	completeCheckDelay 		= 1f;
			// 다음 웨이브 넘어가기 전 대기시간.
			[Caption("다음 웨이브로 넘어가기 전 대기시간.")]  public float	restToNextDelay 		= 1f;
		}
		
		/// <summary>
		/// Shared by every wave of the stage.
		/// </summary>
		public Wave	wave;
	}
}
