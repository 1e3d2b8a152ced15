using System;
using UnityEngine;

namespace Coma
{
	namespace Game
	{
		// =========================================================================
		// 코어 액터.
		// =========================================================================
		public class Core : Actor
		{
			// 코어 능력치
			[Serializable]
			public struct Abilities
			{
				// 코어 능력치 타입
				public enum Type
				{
					Value1 = 0,
					Value2,
					Value3,
					Value4,
				}
				
				// 코어 능력치 구조체
				[Serializable]
				public struct Value
				{
					public Ability value1;
					public Ability value2;
					public Ability value3;
					public Ability value4;
				};
				public	Value		value;
				
				// 능력치 평가
				public void	Evaluate()
				{
					value.value1.Evaluate();
					value.value2.Evaluate();
					value.value3.Evaluate();
					value.value4.Evaluate();
				}
				
				// 능력치 구조체 반환
				public Ability Get(Type type)
				{
					switch (type)
					{
					case Type.Value1: return value.value1;
					case Type.Value2: return value.value2;
					case Type.Value3: return value.value3;
					case Type.Value4: return value.value4;
					}
					// Any type outside the four defined values returns null, so callers of
					// GetAbility must handle null.
					return null;
				}
			}
			public	Abilities	abilities;		// 능력치.

			[NonSerialized]
			public	CoreSkill	skill;
			bool	pause = false;

		
			// 액터 준비 상태 업데이트.
			protected override void Awake()
			{
				base.Awake();

				skill = GetComponent<CoreSkill>();
				// The core skill always gets slot index 4. This assumes a CoreSkill component sits
				// on the same object, because Awake throws if GetComponent returns null.
				skill.index = 4;

				EventManager.Add<Event.GamePause>(OnGamePause);
			}

			protected override void Start()
			{
				base.Start();

				// 게임 종료 이벤트
				EventManager.Add<Event.GameFinished>(OnGameFinished);
			}
	
			// 파괴
			protected override void OnDestroy()
			{
				base.OnDestroy();
				Data.ContentsChecker.ClearNewCore();
			}

			// 유니티 엔진 수치 읽기.
			protected override void LoadAbilitiesFromUnityEngine()
			{
				base.LoadAbilitiesFromUnityEngine();

				// Evaluate
				abilities.Evaluate();
			}

			// 유니티 엔진 수치 읽기.
			public	void SetAbility(Data.AbilityValues ability)
			{
				// Every value is reset to zero no matter what the argument holds, so the incoming
				// ability values are never read here.
				abilities.value.value1.Set(0f);
				abilities.value.value2.Set(0f);
				abilities.value.value3.Set(0f);
				abilities.value.value4.Set(0f);
			}
		
			// 능력치에 접근.
			public Ability GetAbility(Abilities.Type type)
			{
				return abilities.Get(type);
			}
		
			// 스킬 UI 등록
			public void RegisterUI(string icon)
			{
				if (skill == null)
					return;

				skill.ui.icon = icon;
				skill.RegisterIcon();
				skill.RegisterUI(true);
				skill.EnableUI(true);
			}
		
			// 스킬 버튼 상태 변경.
			public void EnableButton(bool enabled)
			{
				// Unlike RegisterUI, there is no null check here, so this needs a skill component
				// to be present.
				skill.EnableUI(enabled);
			}
		
			// 스킬 시도.
			public void RunSkill()
			{
				// While the game is paused, skill requests are dropped, not queued.
				if (pause == true)
					return;

				if (skill != null && skill.usable)
					skill.Play();
			}
		
			// 준비 상태 업데이트.
			protected override void UpdateReadyState(FsmStatus status)
			{
			}
		
			// 플레이 상태 업데이트.
			protected override void UpdatePlayState(FsmStatus status)
			{
			}
		
			// 종료 상태 업데이트.
			protected override void UpdateEndState(FsmStatus status)
			{
			}

			// 게임 종료 이벤트.
			void OnGameFinished(Event.GameFinished data)
			{
				if (skill != null)
				{
					// 스킬 UI 비활성화.
					skill.EnableUI(false);

					// 스킬 발동 중이면 즉시 해제.
					if (skill.playing)
						skill.Stop();

					// The splash stop is sent only when a skill component exists, even if the
					// skill was not playing.
					EventManager.Send<Event.StopCoreSplash>();
				}
			}

			void OnGamePause(Event.GamePause data)
			{
				pause = data.isPaused;
			}
		}
	}
}
