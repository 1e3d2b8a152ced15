/////////////////////////////////////////////////////////////////////
// 심연의 둥지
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
using Coma.OutGame.AbyssNest;


//-------------------------------------------------------------------
namespace Coma.Game
{
	/// <summary>
	/// Defense stage variant whose allied masters come from the selected abyss nest game info. The
	/// first list entries fill the field slots before loading, the remaining ones wait in a queue
	/// and replace allied masters as they die, and each wave advance waits for a reward reply.
	/// </summary>
	public class AbyssStage : DefenseStage
	{
		/// <summary>
		/// Master IDs past the first three in the game info's list; one is dequeued each time an
		/// allied master dies.
		/// </summary>
		private Queue<int>			reserveQueue	= new Queue<int>();
		private List<int>			waveCheckList;
		
		private OutGame.AbyssNest.GameInfo	gameInfo;
		private Coma.Game.Master 	deadMaster;
		/// <summary>
		/// Lowercased name of the last reserve master requested; OnCharacterCreated matches new
		/// masters against it, then clears it together with deadMaster.
		/// </summary>
		private string 				spawnedMaster;

		private int 				count_down;
				
		/// <summary>
		/// Backed by the shared progress object, so the base wave logic and this class read and
		/// write the same index.
		/// </summary>
		private int					currentWave		{ get { return progress.waveIndex; } set { progress.waveIndex = value; } }
		
		protected override void Awake()
		{
			currentWave					= 0;
			base.Awake();
			
			SetAbyssNestInfo();

			// 이벤트 등록
			EventManager.Add<AbyssNest_WaveEndRewardReceived>(OnWaveEndRewardReceived);
		}
		protected override void Start()
		{
			base.Start();

			// overwrite stage play time
			if (count_down > 0)
			{
				modeAttributes.play.playTime	= count_down;
			}
		}

		private void SetAbyssNestInfo()
		{
			// get info
			gameInfo		= AbyssNestGlobals.selectedGameInfo;

			// reserveMaster
			List< int > masters = gameInfo.getMasterIDList(false);
			// With five masters, for example, indices 3 and 4 are queued; with three or fewer the
			// queue stays empty.
			if (masters.Count >= 3)
			{
				for (int i=3; i<masters.Count; ++i)
				{
					reserveQueue.Enqueue(masters[i]);
				}
			}
		}

		// 캐릭터 로딩 전
		protected override void PrepareMasters()
		{
			FieldMasters fieldMasters = this.GetComponent< FieldMasters >();
			if (null == fieldMasters) 
				return;

			List< int > masters		= this.gameInfo.getMasterIDList(false);
			// Each field slot takes the master at the same list index; slots beyond the list
			// length are set to null so no master loads there.
			for(int i = 0; i < fieldMasters.elements.Length; ++i)
			{
				if (i >= masters.Count)
				{
					fieldMasters.elements[i] = null;
					continue;
				}
				
				CDC.DC_CHAR chr		= Singleton<Coma.Data.DataManager>.Instance.FindMaster(masters[i]);
				Coma.Data.Master master		= chr.GetMaster();
				fieldMasters.elements[i].ownerAUID	= chr.owner_uid;
				fieldMasters.elements[i].stars		= chr.star_grade;
				fieldMasters.elements[i].level		= chr.lv;
				// The actor prefab path is built from the master's costume prefab name under
				// Assets/Resources.
				fieldMasters.elements[i].actor.uri	= string.Format("Assets/Resources/{0}.prefab",	
				                                                    master.GetCostumePrefab());
			}
		}
		
		protected override void UpdatePlay(FsmStatus status)
		{
			base.UpdatePlay(status);

			switch (status.condition)
			{
				case FsmCondition.Leave:
					// CancelInvoke stops any Invoke-scheduled calls on this component once play is
					// left.
					CancelInvoke();
				break;
			}
		}

		protected override void GotoNextWave()
		{			
			// GotoNextWave() -> OnWaveEndRewardReceived() -> base.GotoNextWave()
			if (currentWave < waves.Count - 1)
			{
				// Non-final waves park the play FSM in Waiting and request the wave-end reward.
				// The wave only advances later, in OnWaveEndRewardReceived. On the final wave
				// index this override does nothing.
				fsm.SetState(Stage.State.Play, DefenseStage.PlayState.Waiting);
				
				// 마지막 웨이브에서는 서버에 다섯 번째 마스터를 달라고 요청하지 않음
				EventManager.Send(new AbyssNest_RequestWaveEndReward(currentWave));
			}
		}
		private void	OnWaveEndRewardReceived(AbyssNest_WaveEndRewardReceived e)
		{
			// The base wave advance runs only after the reward reply event arrives.
			base.GotoNextWave();
		}
		
		private void	SpawnReserverMaster(Master deadMaster)
		{
			// SpawnMaster
			var masterID		= reserveQueue.Count > 0 ? reserveQueue.Dequeue() : 0;
			if (masterID == 0)	return;

			var chr				= Singleton<Coma.Data.DataManager>.Instance.FindMaster(masterID);
			if (null == chr)	return;

			var master			= chr.GetMaster();

			// The replacement is registered in the dead master's slot with the game manager before
			// the actor spawn is requested.
			Singleton<Coma.Data.GameManager>.Instance.SetMaster(deadMaster.slotIndex, chr,
			                                                    Singleton<Coma.Data.DataManager>.Instance.items,
			                                                    Singleton<Coma.Data.DataManager>.Instance.accountInfo.uid);

			// 죽은 마스터 위치에 새로운 마스터를 생성한다
			Singleton<LanManager>.Instance.RequestSpawnActor(new SpawnMaster() {
				prefabPath	= master.GetCostumePrefab(),
				position	= deadMaster.transform.position,
				rotation	= deadMaster.transform.rotation,
				camp		= deadMaster.camp,
				grade		= Actor.Grade.Master,
				fieldID		= deadMaster.fieldID,
				level		= chr.lv,
				group		= master.groupID,
				stars		= chr.star_grade,
				logic		= deadMaster.logic.GetType().Name,
				slotIndex	= deadMaster.slotIndex,
				ownerAUID	= Singleton<Coma.Data.DataManager>.Instance.accountInfo.uid,
				immediatelyPlay	= true,
				remainDeadbody	= true,
			});
			// Stored lowercased for the case-insensitive Contains match in OnCharacterCreated.
			spawnedMaster = master.name.ToLower();
		}

		protected override void OnActorDeadEvent(ActorDead data)
		{
			var actor		= (Character)data.target;
			
			if (actor is Master)
			{
				var master			= (Master)actor;
				// Only allied masters are marked dead in the game info and replaced; enemy masters
				// go straight to the base handling.
				if (master.camp == Actor.Camp.Allies)
				{
					AbyssNestGlobals.selectedGameInfo.setDeadMaster(master.name);
					
					// 새로운 마스터를 등장시킨다
					SpawnReserverMaster(master);
					// Remembered so that OnCharacterCreated can pair it with its replacement when
					// that character appears.
					this.deadMaster = master;
				}
			}

			base.OnActorDeadEvent(data);
		}

		protected override void OnCharacterCreated(CharacterCreated created)
		{
			base.OnCharacterCreated(created);
			var	 master	= created.character as Coma.Game.Master;
			if (null != master && null != deadMaster)
			{
				// A new master counts as the replacement when the stored name contains its
				// lowercased name. The ReserveMasterSpawn event then carries both masters, and
				// both fields are cleared so later spawns are not paired again.
				if (!string.IsNullOrEmpty(spawnedMaster) && spawnedMaster.Contains(master.name.ToLower()))
				{
					EventManager.Send(new ReserveMasterSpawn(deadMaster, master));
					deadMaster = null;
					spawnedMaster = null;
				}
			}
		}
	}
}
