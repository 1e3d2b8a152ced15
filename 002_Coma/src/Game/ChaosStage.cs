/////////////////////////////////////////////////////////////////////
// 혼돈의 방
//-------------------------------------------------------------------
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using Coma.Data;
using Coma.Game.Event;
using Coma.Game.Test;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
//-------------------------------------------------------------------
namespace Coma.Game
{
	/// <summary>
	/// Single-team stage that counts down before play and applies free and paid buffs from chaos
	/// forest data when play begins. It revives all masters on an AllMasterRevive event and
	/// finishes as soon as players or enemies run out.
	/// </summary>
	public class ChaosStage : Stage
	{
		#region [public]
		public override Stage.Type	type		{ get { return Stage.Type.Chaos; } }
		
		public int					totalElapsedTime;
		#endregion
		
		#region [private]
		private List<Master>		players		= new List<Master>();	// 연출상 하나씩 부활되기때문에 players 프로퍼티 사용안함
		
		/// <summary>
		/// Countdown length in seconds; UpdateStartCount moves to Play once the elapsed time
		/// reaches it.
		/// </summary>
		public int					startCount	= 2;
		
		#endregion
		
		#region [MonoBehaviour]
		protected override void Awake()
		{
			base.Awake();
			
			if (fsm != null)
			{
				// Registers the StartCount state, which sits between Intro and Play.
				fsm.AddState(State.StartCount, UpdateStartCount);
			}

			EventManager.Add<AllMasterRevive>(OnAllMasterRevive);
		}


		private void SetBuff()
		{
			// The stage ID is parsed from the GameObject name, so the name must be an integer
			// string or Int32.Parse throws.
			int nStageID = Int32.Parse(this.name);
			ExtraGameModeStage extraGameModeStage		= ExtraGameModeStage.Get(nStageID);

			if (null == extraGameModeStage)
				return;
			
			// free_buff and pay_buff are JSON objects keyed by stage ID; a missing key leaves the
			// free count at 0 and the paid buff off.
			JObject buff		= JObject.Parse(Singleton<DataManager>.Instance.chaosForest.free_buff);
			JObject payBuff		= JObject.Parse(Singleton<DataManager>.Instance.chaosForest.pay_buff);
			int naFreeBuffCount = 0;
			bool bPayBuffLive   = false;

			if (null != buff[nStageID.ToString()])
			{
				naFreeBuffCount	= (int)buff[nStageID.ToString()];
			}
			if (null != payBuff[nStageID.ToString()])
			{
				// The paid buff is active only when the stored value is exactly 1.
				bPayBuffLive	= (int)payBuff[nStageID.ToString()] == 1 ? true : false;
			}
			JObject abilityList = new JObject();										// ItemEquipment's Ability format

			if (null != extraGameModeStage)
			{
				// Free Buff
				if (naFreeBuffCount > 0)
				{
					// Free buff ability values are scaled by the free count, so a count of 3
					// passes 3 as the ratio. The paid buff always uses ratio 1, and both write
					// into the same abilityList.
					ItemSkillTable freeBuffItemSkillTable = ItemSkillTable.Get(extraGameModeStage.param01);
					ItemAbility freeBuffItemAbility = ItemAbility.Get(freeBuffItemSkillTable.abilityID);
					//시간에 따른 어빌리티 Ratio 적용. (Get Ability Ratio Values)
					freeBuffItemAbility.GetRatioAbilityValues(naFreeBuffCount, ref abilityList);
				}

				// Pay Buff
				if (bPayBuffLive)
				{
					ItemSkillTable payBuffItemSkillTable = ItemSkillTable.Get(extraGameModeStage.param02);
					ItemAbility payBuffItemAbility = ItemAbility.Get(payBuffItemSkillTable.abilityID);
					//시간에 따른 어빌리티 Ratio 적용. (Get Ability Ratio Values)
					payBuffItemAbility.GetRatioAbilityValues(1f, ref abilityList);
				}
			}

			// The merged list is applied to each player captured at intro entry.
			for(int i = 0; i < players.Count; ++i)
			{
				players[i].BuffAbility( abilityList );
			}
		}

		private void OnAllMasterRevive(AllMasterRevive data)
		{
			// Ressurect Players
			for(int i = 0; i < players.Count; ++i)
			{
				players[i].Ressurection();
			}

			// Show Masters Effect And Sounds
			EventManager.Send(new AllMasterRevived());

			//카메라 타겟 지정
			if(field != null)
			{
				if(field.controller != null)
				{
					// Both the camera controller and the director focus on the first captured
					// player.
					field.controller.target = players[0];
					players[0].controller = field.controller;
				}
				
				if(field.director != null && players.Count > 0)
				{
					field.director.SetTrack(new CameraTrack(modeAttributes.play.camera));
					if(config.field.playCameraTraceMaster == true) // 카메라 연출 설정
						field.director.SetTarget(players[0].gameObject, 1f);
				}
			}

			Do(Stage.State.Play);
		}
		
		protected override void OnActorDeadEvent(ActorDead data)
		{
			// Loss is checked before win, so a death that empties both sides yields Lose; the base
			// handler is not called.
			if(field.players.Count <= 0)
				DoFinish(UIStageResult.Lose, new Actor[] {data.target});
			else if(field.enemies != null && field.enemies.Count <= 0)
				DoFinish (UIStageResult.Win, new Actor[] {data.sender, data.target});
		}

		protected override void UpdateIntro(FsmStatus status)
		{
			switch(status.condition)
			{
			case FsmCondition.Enter:
				// Players present at intro entry are captured once here.
				for(int i = 0; i < field.players.Count; ++i)
				{
					players.Add(field.players[i]);
				}
				break;
			case FsmCondition.Update:
				// 인트로 시퀀스가 지정되지 않았으면 강제로 시간 지날 시 StartCount로 이동시킴.
				if(modeAttributes.intro.sequence == null && status.elapsed > modeAttributes.intro.introTime)
				{
					Do (Stage.State.StartCount);
				}
				// Update returns early, so the base intro update never runs for it; only Enter and
				// the other conditions reach base.UpdateIntro.
				return;
			}
			
			base.UpdateIntro(status);
		}

		protected virtual void UpdateStartCount(FsmStatus status)
		{
			switch(status.condition)
			{
			case FsmCondition.Enter:
				EventManager.Send(new ModeStartCount(startCount));
				break;
			case FsmCondition.Update:
				// Each update sends the remaining whole seconds, e.g. startCount 2 at 1 second
				// elapsed sends 1.
				EventManager.Send(new ModeStartCount(startCount - status.elapsed.ToInt())); // float sec to int sec
				
				if(status.elapsed >= startCount)
					Do (State.Play);
				break;
			case FsmCondition.Leave:
				// Leaving the state sends 0 so listeners clear the count.
				EventManager.Send(new ModeStartCount(0));
				break;
			}
		}
		
		
		
		
		#endregion


		protected override void UpdatePlay(FsmStatus status)
		{
			if (status.condition == FsmCondition.Enter)
			{
				// Buffs are applied on Play entry, before the base handling runs.
				SetBuff();
			}
			base.UpdatePlay(status);
		}

		protected override void UpdateOutro(FsmStatus status)
		{
			switch(status.condition)
			{
			case FsmCondition.Enter:
				// Outro entry announces OutroStart and stops the field; base.UpdateOutro is not
				// called.
				EventManager.Send(new OutroStart());
				if (null != field)
				{
					field.Stop();
				}
				break;
			}
		}
	}
}
