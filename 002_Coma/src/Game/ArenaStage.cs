/////////////////////////////////////////////////////////////////////
// 아레나 스테이지
//-------------------------------------------------------------------
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using CDC = CommonDataClass;

using Coma.Data;
using Coma.Game.Event;
using Coma.Game.AI;

using Coma.Game.Test;

using Coma.OutGame.ArenaRank;

namespace Coma.Game
{
	/// <summary>
	/// Two-team arena match. Characters are placed on aTeam or bTeam dummy positions by formation
	/// and buffed from the config when play starts. The camera tracks them, and the match ends when
	/// either side has no characters left.
	/// </summary>
	public class ArenaStage : Stage
	{
		public override Stage.Type	type		{ get { return Stage.Type.Arena; } }
		
		/// <summary>
		/// Null whenever the stage's config is not an ArenaStageConfig.
		/// </summary>
		public ArenaStageConfig		config		{ get { return base.config as ArenaStageConfig; } }
		
		/// <summary>
		/// Position dummies for the allied camp; bTeam serves every other camp.
		/// </summary>
		public FieldDummies			aTeam;
		public FieldDummies			bTeam;

		/// <summary>
		/// Per-team master scores, created in Awake, filled when Ready is left and updated on each
		/// master death.
		/// </summary>
		public Data.ArenaResultData	result		{ get; private set; }

		#region [MonoBehaviour]
		protected override void Awake()
		{
			base.Awake();

			result		= new Data.ArenaResultData();
		}

		protected override void Start()
		{
			base.Start();
		}
		#endregion

		#region [Mode] Ready
		protected override void UpdateReady(FsmStatus status)
		{
			base.UpdateReady(status);

			switch (status.condition)
			{
			// Filled on leaving Ready, so the score lists reflect the characters present at that
			// moment.
			case FsmCondition.Leave:
				// Result데이터 초기화
				InitResultData();
				break;
			}
		}
		#endregion

		#region [Mode] Play
		protected override void UpdatePlay(FsmStatus status)
		{
			base.UpdatePlay(status);
			
			switch (status.condition)
			{
			case FsmCondition.Enter:
				// 상태 적용
				if (null != field)
				{
					// Each configured ability becomes its own passive, positive status with a new
					// attachment, no end flag and zero time. That status is applied to every
					// Character on the field, with the character as both source and target.
					for (int i=0; i<config.characterStatuses.abilities.Length; ++i)
					{
						var ability		= config.characterStatuses.abilities[i];
						
						AbilityStatusOrder statusOrder	= new AbilityStatusOrder();
						statusOrder.work		= AbilityStatusOrder.Work.Passive;
						statusOrder.bias		= AbilityStatusOrder.Bias.Positive;
						statusOrder.attach	= AbilityStatusOrder.Attach.New;
						statusOrder.end		= ActorStatus.EndFlag.None;
						statusOrder.time		= 0.0f;
						statusOrder.ability.type		= ability.type;
						statusOrder.ability.operating= ability.operating;
						statusOrder.ability.apply	= ability.apply;
						statusOrder.ability.value	= ability.value;
						
						for (int j=0; j<field.actors.Count; ++j)
						{
							var character = field.actors[j] as Character;
							if (character != null)
							{
								character.ApplyStatus( character, statusOrder );
							}
						}
					}
				
					// 카메라 설정
					// 카메라 버그가 있음.	원인 : PC Map의 시야 높이(45) > target 거리(0)
					// Camera.farClipPlane이 clipping되면서 Map이 안보임
					// 해결 방안
					// 1. target을 Field의 액터로 설정한 경우에는 클리핑되지 않음
					// 2. target을 aTeam 이나 바이봇으로 설정하면 됨. 클리핑은 안됨
					if (field.director != null)
					{
						CameraTrack track = field.director.GetTrack();
						
						// 임시기능
						if (null != track)
						{
							// Every actor present at play start is added to the camera track;
							// OnActorDeadEvent removes dead actors again.
							for (int i=0; i<field.actors.Count; ++i)
							{
								var actor = field.actors[i];
								if (null != actor && actor.gameObject != null)
								{
									track.AddTarget(actor.gameObject, 1.0f);
								}
							}
						}
					}
				}
			break;
			}
		}

		private void setSkillQueue(Coma.Game.Master master, ArenaRankGlobals.FormationID formationID, bool bEnemy)
		{
			if (null == master)
			{
				return;
			}
			// Only the three master formations carry skill orders; any other formation returns
			// without changes.
			if (formationID != ArenaRankGlobals.FormationID.Master1 && 
			    formationID != ArenaRankGlobals.FormationID.Master2 && 
			    formationID != ArenaRankGlobals.FormationID.Master3)
			{
				return;
			}

			// Formation에 따른 마스터 참조
			int masterIdx = (int)formationID - 1;

			// 적군 마스터일 경우 3을 더해준다.
			if (bEnemy)
			{
				masterIdx += 3;
			}

			// For a formation with value 2 on the enemy side, the index becomes 2 - 1 + 3 = 4.
			GameManager.Master cardInfo = Singleton<GameManager>.Instance.getMasterAt(masterIdx);

			if (cardInfo == null)
			{
				return;
			}
			// The master's skill queue follows the order ArenaRankGlobals.Util derives from the
			// card's master data.
			List<int> skillOrder = ArenaRankGlobals.Util.getSkillOrder(cardInfo.GetMaster());
			master.SetSkillQueue(skillOrder.ToArray());
		}

		protected override void OnCharacterCreated(CharacterCreated data)
		{
			base.OnCharacterCreated(data);
			
			FieldDummies	team	= null;
			GameManager.Account playerInfo = null;
			
			// 팀에 따라 팀 더미 위치 등을 결정
			if(data.character.camp == Actor.Camp.Allies)
			{
				// Allied characters use aTeam and the first account; all other camps use bTeam and
				// the second account.
				team		= aTeam;
				playerInfo	= Singleton<GameManager>.Instance.accounts[0];
			}
			else
			{
				team		= bTeam;
				playerInfo	= Singleton<GameManager>.Instance.accounts[1];
			}
			if (null == team)
				return;

			// 포메이션 ID, 각종 스킬 지정
			ArenaRankGlobals.FormationID	formation;
			if (data.character is Coma.Game.Master)
			{
				Coma.Game.Master			master = data.character as Coma.Game.Master;
				// Masters derive their formation from the slot. For example, slotIndex 4 gives 4 %
				// 3 + 1 = 2, the same value as slotIndex 1, so every slot maps into the same three
				// formations.
				formation					= (ArenaRankGlobals.FormationID)(master.slotIndex % 3 + 1);
				// 마스터면 스킬선택
				setSkillQueue(master, formation, data.character.camp != Actor.Camp.Allies);
			}
			else
			{
				Coma.Game.Character character = data.character;
				if (null == character)
				{
					return;
				}
				String FormationIDString = character.fieldID;
				if (string.IsNullOrEmpty(FormationIDString))
				{
					return;
				}
				// Other characters parse their fieldID as the enum name after the first letter is
				// uppercased, so "abc" becomes "Abc".
				FormationIDString			= char.ToUpper(FormationIDString[0]) + FormationIDString.Substring(1);
				formation					= FormationIDString.ToEnum< ArenaRankGlobals.FormationID >();
			}
			
			// 캐릭터 배치 정보 얻기
			int masterIndex = playerInfo.getSlotIndexByFormationID(formation);
			// The account maps the formation to a dummy index; a negative or out-of-range index
			// leaves the character where it spawned, unstopped.
			if (masterIndex < 0 || masterIndex >= team.elements.Length)
			{
				return;
			}
			Vector3 position		= team.elements[masterIndex].position;
			// Only the dummy's yaw angle is used for the rotation.
			Quaternion rotation		= Quaternion.Euler(0f, team.elements[masterIndex].angle, 0f);
			
			// 감지 불능처리
			// 캐릭터 배치, 더미상태처리, 회전, 실명 상태 설정
			data.character.transform.localPosition	= position;
			data.character.transform.localRotation	= rotation;
			// Visible and blind detection values are both set to float.MaxValue before the
			// character is stopped.
			data.character.abilities.detect.visible.Set( float.MaxValue );
			data.character.abilities.detect.blind.Set( float.MaxValue );
			// 정지
			data.character.Stop();
		}

		private void	InitResultData()
		{
			if (null == this.result)	return;
			// Index 0 collects allied characters and index 1 enemies, with one MasterScore per
			// character holding its level, stars and name.
			for (int i=0; i<2; ++i)
			{
				var	teamInfo			= result.teamInfo[i];
				var chars				= i == 0 ? this.field.allies : this.field.enemies;
				for (int j=0; j<chars.Count; ++j)
				{
					teamInfo.scores.Add( new Data.ArenaResultData.MasterScore()
					{
						level	= chars[j].level,
						stars	= chars[j].stars,
						name	= chars[j].name,
					});
				}
			}
		}
		#endregion

		protected override void OnActorDeadEvent(ActorDead data)
		{
			// Both sender and target are cast to Character, so this handler expects the killer and
			// the victim to be characters.
			var sender		= (Character)data.sender;
			var actor 		= (Character)data.target;
			
			if (actor is Master)
			{
				// Kill scores change only when the dead actor is a Master.
				result.UpdateKillScore(sender, actor);
			}

			if (field != null && field.director != null)
			{
				CameraTrack track	= field.director.GetTrack();
				if (null != track && null != actor && actor.gameObject != null)
				{
					track.RemoveTarget(actor.gameObject);
				}
			}
			
			// Checked after every death: if both sides are empty the result is Draw, otherwise the
			// empty side loses. While both sides still have characters, nothing happens.
			bool alliesIsDead		= this.field.allies.Count == 0;
			bool enemiesIsDead		= this.field.enemies.Count == 0;

			if (alliesIsDead && enemiesIsDead)
			{
				DoFinish(Data.UIStageResult.Draw, null);
			}
			else if (alliesIsDead)
			{
				DoFinish(Data.UIStageResult.Lose, null);
			}
			else if (enemiesIsDead)
			{
				DoFinish(Data.UIStageResult.Win, null);
			}
		}
	}
}
