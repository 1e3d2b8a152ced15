/*
 * Abstract component base for per-stage settings, holding two inspector groups. The field group
 * has two camera-tracing flags, both on by default. The master group has heal-skill and dead-body
 * flags for the master, on by default, and anti-prefixed versions that the captions tie to the
 * enemy master, off by default.
 */
using UnityEngine;

namespace Coma.Game
{
	public abstract class StageConfig : MonoBehaviour
	{
		[CaptionAttribute("필드")]
		public	Field	@field;

		[CaptionAttribute("마스터")]
		public	Master	master;

		[System.Serializable]
		public class Field
		{
			[CaptionAttribute("플레이 카메라가 마스터를 추적합니다.")]
			public bool playCameraTraceMaster = true;

			[CaptionAttribute("플레이 카메라가 게임종료 오브젝트를 추적합니다.")]
			public bool playCameraTraceFinishObject = true;
		}

		[System.Serializable]
		public class Master
		{
			[CaptionAttribute("적 마스터 AI가 회복스킬을 사용합니다.")]
			public bool antiLogicUseHealSkill;

			[CaptionAttribute("적 마스터의 시체가 남습니다.")]
			public bool antiDeadBodyRemain;

			[CaptionAttribute("마스터 AI가 회복스킬을 사용합니다.")]
			public bool logicUseHealSkill = true;

			[CaptionAttribute("마스터의 시체가 남습니다.")]
			public bool deadBodyRemain = true;
		}
	}
}
