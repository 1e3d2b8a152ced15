using UnityEngine;
using System.Collections;
using Coma.Utility;
using System;

namespace Coma.Game.AI
{
	// abstract character ai.
	public abstract class CharacterAI : ActorAI
	{
		// 캐릭터.
		[NonSerialized]
		protected Character owner;

		// 모드.
		protected Stage mode;

		// 필드.
		protected Field field;

		// 출생지.
		protected Vector3 spawnPoint;

		// 목표.
		protected Actor objective;

		// 생각 관련 속성.
		public ThinkAttributes thinkAttributes;
		[Serializable]
		public class ThinkAttributes
		{
			public float thinkCycle = 0.1f;
			public float thinkDelay = 0.1f;

			public float findViewAngle = 120f;
			public float findViewDistance = 2f;
		}

		// 시야 범위
		[NonSerialized]
		protected ActorRange view;

		// 쉬운 액션 접근.
		protected CharacterAction action { get { return owner.action; } }

		// 예약 액션.
		protected CharacterAction nextAction { get { return owner.nextAction; } }

		// think-cycle 에 비해 지연되는 실제 생각 시간.
		protected float thinkDelay { get { return UnityEngine.Random.Range(0, thinkAttributes.thinkDelay); } }

		// 도달지.
		protected Vector3 destination { get { return owner.destination; } set { owner.destination = value; } }

		protected override void Awake() {
			base.Awake();
			// The owner must be a Character; on any other actor the cast gives null and the next
			// line throws.
			owner = aht as Character;
			// The spawn point is the position at Awake, before any movement; the Creep return
			// logic measures against the owner's spawnPoint.
			spawnPoint = owner.position;
		}

		public override Coroutine Play() {
			// mode and field are looked up again on every Play, not cached from Awake, so they
			// follow the current scene.
			mode = FindObjectOfType<Stage>();
			field = Field.instance;
			return base.Play();
		}

		// 타겟 검색.
		protected virtual Character FindEnemy(float radius) { return owner.FindEnemy(radius); }
		protected virtual Character FindEnemy(ActorRange range) { return owner.FindEnemy(range); }
		/// <summary>
		/// A null action gives null right away instead of touching action.range.
		/// </summary>
		protected virtual Character FindEnemy(CharacterAction action) { return action != null ? owner.FindEnemy(action.range) : null; }
		protected virtual Character FindEnemy(Vector3 direction, ActorRange range) { return owner.FindEnemy(direction, range); }

		// 다른 위치로 이동.
		protected void MoveTo(Vector3 position) { owner.MoveTo(position, true); }
		protected void MoveTo(Actor target) { owner.MoveTo(target, true); }

		protected void RotateTo(Vector3 position) { owner.RotateTo(position); }
		protected void RotateTo(Actor target) { owner.RotateTo(target); }

		// 다른 위치 바라봄.
		protected void LookTo(Vector3 direction) { owner.Look(direction); }
		protected void LookTo(Actor target) { owner.Look(target); }

		// 타겟 바라보고 있는지 여부.
		protected bool IsLook(Actor target, float factor) { return owner.IsLook(target, factor); }

		/// <summary>
		/// The contact test uses this caller's radius against the target's own radius; a null
		/// target counts as not in contact.
		/// </summary>
		protected bool IsContacted(Actor target, float radius) { return target != null ? SBMath.IsContacted(owner.transform.position, radius, target.transform.position, target.radius) : false; }
		/// <summary>
		/// This uses the range's own shape, not a radius; a null range counts as not in contact.
		/// </summary>
		protected bool IsContacted(Actor target, ActorRange range) { return range != null ? range.Inclusion(owner, target) : false; }

		//----------------------------------------------------------------------
		// 액션 루틴.
		// Action 을 인수로 두는 이유는 ai 에서 하나의 루틴만 사용한다.
		// 즉 다른 액션으로 전환되거나, 처음부터 다시 수행시킬수 있다.

		// 생각.
		protected override IEnumerator Think() { yield break; }

		// 빈둥거린다.
		protected virtual IEnumerator Idle() { yield break; }

		// 스킬을 사용한다.
		protected virtual IEnumerator Skill() { yield break; }

		// 기절.
		protected virtual IEnumerator Down() { yield break; }

		// 죽음.
		protected virtual IEnumerator Dead() { yield break; }
		#region [레거시] 가로 타워 디펜스에서 사용하는 임시처리 코드

		protected virtual Character FindEnemy() {
			if (view == null)
			{
				view = new ActorRange();
				view.type = ActorRange.Type.Fan;
				view.fan.radius = thinkAttributes.findViewDistance;
				view.fan.angle = thinkAttributes.findViewAngle;
			}

			// AI의 view단계에서 적을 찾지 못했다면 detect능력치 내에서 적을 찾는다.
			Character character = owner.FindEnemy(view);

			if (character == null) 
				character = owner.FindEnemy(owner.abilities.detect.visible);

			return character;
		}

		protected virtual Actor FindObjective() { return null; }

		#endregion

		#region [레거시] 세로 타워 디펜스에서 사용하는 임시처리 코드
		// 컨트롤러 입력 이벤트가 발생하면.
		public void OnControlInputed()
		{
			// Think is restarted only when it is not already queued, so repeated input does not
			// restart a running think loop.
			if (!IsCommands(Think))
				Do(Think);
		}

		// 사망
		public void OnDead()
		{
			Do(Dead);
		}
		#endregion // [레거시] 세로 타워 디펜스에서 사용하는 임시처리 코드
	}
}
