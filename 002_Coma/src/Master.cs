/*
 * Character actor whose focused instance drives the HUD. It keeps an optional queue of skill
 * indices that DecideSkill drains before falling back to the base choice. Every hit, heal and
 * damage is reported as a health-ratio event. Its state overrides lock movement, rotation, attack
 * and skill while readying or ending. They also switch the skill buttons, and the core's button,
 * as the skill, hold and end states are entered and left. One static target mark is shared by all
 * masters and moved under the current target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma
{
	namespace Game
	{
		// =========================================================================
		// 마스터 액터
		// =========================================================================
		[RequireComponent(typeof(AudioSource))]
		[SelectionBase]
		public class Master : Character
		{
            protected static Shader normalShader;
			/// <summary>
			/// Shared by every Master; it is created lazily once and then reparented rather than
			/// recreated.
			/// </summary>
			public	static GameObject targetMark = null;

			// 대전 상대는 null이다.
			[System.NonSerialized]
			public	long	ownerAUID;

			/// <summary>
			/// Null means no queue; DecideSkill sets it back to null once nothing usable is left.
			/// </summary>
			List<int>	skillQueue;			// 스킬 큐
			
			[System.NonSerialized]
			public int	slotIndex = int.MaxValue;
			
			// 클라이언트 여부 확인 프로퍼티.
			public bool IsLocalPlayer
			{
				get
				{
					return ownerAUID == Singleton<Data.DataManager>.Instance.accountInfo.uid;
				}
			}

			// 준비 상태 액션.
			protected override void Awake()
			{
				base.Awake();

				// 자동 전투 변경.
				EventManager.Add<Event.AutoPlay>(OnAutoPlay);

				// 스킬 리셋.
				EventManager.Add<Event.DebugResetActorSkills>(OnDebugResetActorSkills);
			}
		
			// 체력 바 생성.
			public override GUI.MiniHealthBar CreateHealthBar()
			{
				// The bar is offset upward by the nav height.
				return GUI.GameScene.Instance.hudPanel.CreateHealthBar("UI/Game/HealthBarMaster", this, new Vector3(0, nav.height, 0));
			}

			// 타겟 설정.
			protected override void SetTarget(Actor target)
			{
				base.SetTarget(target);
				
				UpdateTargetMark();
            }
			
			// 타겟 마크 갱신
			protected void UpdateTargetMark()
			{
				// Only a focused master moves the shared mark, so retargeting by unfocused masters
				// leaves it alone.
				if (focused == false)
					return;
				
				// Only Character targets get the mark; a null or non-Character target hides it.
				if (target != null && target as Character != null)
				{
					// Built inactive on first use; later calls reuse this instance and just show
					// and reparent it.
					if (targetMark == null)
					{
						GameObject instance = ResourceManager.InstantiatePrefab("Effect/TargetMark");
						instance.transform.localScale = Vector3.one;
						
						targetMark = instance;
						instance.SetActive(false);
					}
				
					targetMark.SetActive(true);
					// Parenting makes the mark follow the target; the 0.02 lift keeps it just
					// above the target's origin.
					targetMark.transform.parent = target.transform;
					targetMark.transform.localPosition = Vector3.zero + Vector3.up * 0.02f;
				}
				else if (targetMark != null)
				{
					targetMark.SetActive(false);
				}
			}
			
			//
			// 스킬 큐 설정.
			// 
			public void SetSkillQueue(params int[] indicies)
			{
				// Replaces any existing queue. Null indicies leave an empty list, which
				// DecideSkill drops to null before falling back to the base choice.
				if (skillQueue != null)
					skillQueue.Clear();
				else
					skillQueue = new List<int>();
				
				if (indicies != null)
					for(int index = 0; index < indicies.Length; ++index)
						skillQueue.Add(indicies[index]);
			}
			
			// 다음 스킬 인덱스 
			public override int DecideSkill()
			{
				if (skillQueue != null)
				{
					// Unusable entries are discarded, not retried. Example: for queue [2, 5] with
					// skill 2 unusable, the call returns 5 and leaves the queue empty.
					while (skillQueue.Count > 0)
					{
						int index = skillQueue[0];
						skillQueue.RemoveAt(0);
						
						if (phases.IsUsableSkill(index) == true)
							return index;
					}
					// Reached only when no usable entry remained, so later calls go straight to
					// the base choice.
					skillQueue = null;
				}
				
				return base.DecideSkill();
			}
			
			// 데미지를 받는다.
			public override void Hit(Character sender, Ammo ammo, ref Power power,
				ref AmmoOrder.Reaction reaction, ref StatusOrder[] statuses)
			{
				base.Hit(sender, ammo, ref power, ref reaction, ref statuses);
				// The AI of the master's own team hears of it.
				if (camp == Camp.Allies)
					EventManager.Send(new Event.ATeamMasterHit(sender, this, power));
				else
					EventManager.Send(new Event.BTeamMasterHit(sender, this, power));
				// Sent after base.Hit so the ratio uses the new life; 300 life against 1200 health
				// sends 0.25.
				EventManager.Send<Event.UpdateMasterHealth>(new Event.UpdateMasterHealth(this, life / abilities.body.health));
			}
			
			// 체력 회복
			public override void Heal(Character sender, float heal, Power.Flags flags, AmmoOrder.Reaction reaction, StatusOrder[] statuses)
			{
				base.Heal(sender, heal, flags, reaction, statuses);
				EventManager.Send<Event.UpdateMasterHealth>(new Event.UpdateMasterHealth(this, life / abilities.body.health));
			}
			// 생명력 평타 한대 맞았을 때 데미지 UI
			protected override void OnActorDamage(Event.ActorDamage data)
			{
				base.OnActorDamage(data);
				EventManager.Send<Event.UpdateMasterHealth>(new Event.UpdateMasterHealth(this, life / abilities.body.health));
			}
		
			// 준비 상태 업데이트.
			protected override void UpdateReadyState(FsmStatus status)
			{
				base.UpdateReadyState(status);
				switch (status.condition)
				{
                case FsmCondition.Enter:
                    // Locks raised on Enter are lowered on Leave; these Up and Down calls must
                    // stay paired so the counts balance after the ready state.
                    conditions.locks.move.Up();
                    conditions.locks.rotate.Up();
                    conditions.locks.attack.Up();
                    conditions.locks.skill.Up();
                    break;
				case FsmCondition.Leave:
					conditions.locks.move.Down();
					conditions.locks.rotate.Down();
					conditions.locks.attack.Down();
					conditions.locks.skill.Down();
					break;
				}
			}
		
			// 스킬 상태 업데이트.
			protected override void UpdateSkill(FsmStatus status)
			{
				// Buttons are switched before base.UpdateSkill runs, while the hold and end
				// handlers call the base first.
				switch (status.condition)
				{
				case FsmCondition.Enter:
					EnableSkillButtons(false);
					break;
				case FsmCondition.Update:
					// Re-enables the buttons partway through a skill once the current action
					// reports it can be cancelled.
					if (action != null && action.cancellable == true) {
						EnableSkillButtons(true);
					}
					break;
				case FsmCondition.Leave:
					EnableSkillButtons(true);
					break;
				}
				
				base.UpdateSkill(status);
			}

			protected override void UpdateHold(FsmStatus status)
			{
				base.UpdateHold(status);
				switch(status.condition)
				{
				case FsmCondition.Enter:
					EnableSkillButtons(false);
					break;
				case FsmCondition.Leave:
					EnableSkillButtons(true);
					break;
				}
			}
		
			// 종료 상태 업데이트.
			protected override void UpdateEndState(FsmStatus status)
			{
				base.UpdateEndState(status);
				switch (status.condition)
				{
				case FsmCondition.Enter:
					conditions.locks.move.Up();
					conditions.locks.rotate.Up();
					conditions.locks.attack.Up();
					conditions.locks.skill.Up();
					EnableSkillButtons(false);
					break;
				case FsmCondition.Leave:
					EnableSkillButtons(true);
					break;
				}
			}
		
			// 스킬 버튼 변경 통지.
			void ChangeSkillButtons()
			{
				// Unlike EnableSkillButtons, the state comes from IsSkillUsable; both only act for
				// a focused master with phases.
				if (focused == true && phases != null)
				{
					phases.RegisterSkillButtons(IsSkillUsable());
					if (Field.instance != null && Field.instance.core != null)
					{
						Field.instance.core.EnableButton(IsSkillUsable());
					}
				}
			}
		
			// 스킬 버튼 변경 통지.
			void EnableSkillButtons(bool enabled)
			{
				if (focused == true && phases != null)
				{
					phases.EnableSkillButtons(enabled);
					if (Field.instance != null && Field.instance.core != null)
					{
						Field.instance.core.EnableButton(enabled);
					}
				}
			}

			/**
			 * \brief 현재 스킬이 사용 가능한 상태인지 확인.
			 */
			public bool IsSkillUsable()
			{
				// Play 상태이고 Act 상태이고 Skill 인 경우
				if(fsm != null)
				{
					// Skills are blocked while casting a skill, holding, or in any end state; with
					// no fsm the result is true.
					if (fsm.IsState(State.Play, PlayState.Act, ActState.Skill))
						return false;
					if (fsm.IsState(State.Play, PlayState.Hold))
						return false;
					if (fsm.IsState(State.End) == true)
						return false;
				}
				return true;
			}

			// 포커스가 변경되었습니다.
			public override void OnFocusChanged(bool focus)
			{
				base.OnFocusChanged(focus);
				
				UpdateTargetMark();
				
				if (healthBar)
					healthBar.UpdateSprite();
				
				// Gaining focus refreshes the buttons from the current state and plays the spawn
				// voice; losing it drops a pending skill selection.
				if (focus)
				{
					ChangeSkillButtons();
					PlayVfx("SpawnVO");
				}
				else
				{
					// 포커스가 변경되면 액션 중에 스킬 버튼 UI를 끔.
					if(nextAction != null && nextAction.type == CharacterAction.Type.Skill) {
						UnselectSkill();
					}
				}
			}

			// 자동 변경.
			void OnAutoPlay(Event.AutoPlay data)
			{
				// Switching auto-play off sends a focused master that is moving and not busy to
				// idle.
				if (data.auto == false && focused == true && busy == false && moving == true)
					DoIdle();
			}

			// 스킬 리셋.
			void OnDebugResetActorSkills(Event.DebugResetActorSkills data)
			{
				// Only a focused master with phases resets its skills.
				if (focused == true && phases != null)
					phases.DebugResetSkills();
			}
		}
	}
}
