/*
 * Runs a wave-based defense stage as sub-states of Play. GetSet waits the configured begin delay
 * and then starts the wave, Go waits until as many minions have died as the wave is expected to
 * spawn, and Rest pauses before moving to the next wave. StartWave broadcasts the wave to the
 * spawners and records the expected spawn count. The actor-death handler counts dead minions,
 * checks for victory on the last wave, and declares defeat once every objective tower is down,
 * while tower hits and each new wave refresh a UI event.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Coma.Game
{
	public class DefenseStage : Stage,
								Stage.SiegeMode
	{
		public DefenseAttributes		defenseAttributes;

										// 웨이브들.
		public System.Collections.Generic.List<WaveInfo>	waves;

		public Objective[]				objectives;

		public enum PlayState : int
		{
			GetSet,
			Go,
			Rest,
			Waiting,
		}

		[System.Serializable]
		public class DefenseAttributes
		{
		}

		[System.Serializable]
		public class WaveInfo
		{
			public string				actor;

			public float				nextWaveTime;

										// 생성인덱스.
			public string				spawnIndex;
		
										// 액터가 생성되는 간격 (초)
			public float				spawnInterval;
		}

		public class DefenseProgress
		{
										// 현재 진행중인 웨이브의 인덱스.
			public int					waveIndex;

										// 현재 진행중이거나, 또는 시작하지 않은 지정된 웨이브.
			public WaveInfo				wave;

										// 현재 웨이브에서 생성된 몬스터의 수.
			public int					minionSpawnCount;

										// 현재 웨이브에서 사망한 몬스터의 수.
			public int					minionDeadCount;
		}

		/// <summary>
		/// Returns null when the base config is not a DefenseStageConfig, and the wave delays below
		/// read from this config.
		/// </summary>
		public	new DefenseStageConfig	config
		{
			get { return base.config as DefenseStageConfig; }
		}

		public	DefenseAttributes		attributes
		{
			get { return defenseAttributes; }
		}


		public	DefenseProgress			defenseProgress = new DefenseProgress ();

		public	DefenseProgress			progress
		{
			get { return defenseProgress; }
		}

		public override Type			type
		{
			get { return Type.Defense; }
		}

		/// <summary>
		/// Every camp gets the same objectives array; the camp argument is not used.
		/// </summary>
		public	Objective[]				GetObjectives(Actor.Camp camp)
		{
			return objectives;
		}

		protected override void Awake()
		{
			base.Awake ();

			// Adds the four wave phases as sub-states under Play; without an fsm none of the wave
			// flow runs.
			if (fsm != null)
			{
				fsm.AddState(new FsmPath(Stage.State.Play, PlayState.GetSet),
							UpdateGetSet,
							FsmFlags.None);

				fsm.AddState(new FsmPath(Stage.State.Play, PlayState.Go),
							UpdateGo,
							FsmFlags.None);

				fsm.AddState(new FsmPath(Stage.State.Play, PlayState.Rest),
							UpdateRest,
							FsmFlags.None);

				fsm.AddState(new FsmPath(Stage.State.Play, PlayState.Waiting),
							UpdateWaiting,
							FsmFlags.None);
			}
		}

		

		protected override void UpdateReady(FsmStatus status)
		{
			base.UpdateReady (status);
			{
				var condition = status.condition;
				// Tower-hit tracking starts only as the stage leaves Ready, so hits before that do
				// not refresh the UI.
				if (condition == FsmCondition.Leave)
				{
					EventManager.Add<Game.Event.ActorHit> (OnActorHit);
				}
			}
		}


		protected override void UpdatePlay(FsmStatus status)
		{
			base.UpdatePlay (status);

			var condition = status.condition;
			if (condition == FsmCondition.Enter)
			{
				// Entering Play resumes from the stored wave index, which starts at 0, and
				// InitNextWave then switches to GetSet.
				InitNextWave (progress.waveIndex);
			}
		}

		void UpdateGetSet(FsmStatus status)
		{
			var condition = status.condition;
			if(condition == FsmCondition.Update)
			{
				// No wave is set if InitNextWave rejected the index, for example with an empty
				// waves list, and the stage then stays in GetSet.
				if (progress.wave != null)
				{
					if (status.elapsed >= this.config.wave.spawnBeginDelay)
					{
						StartWave ();
						this.fsm.SetState (Stage.State.Play, PlayState.Go);
					}
				}
			}
		}

		void UpdateGo(FsmStatus status)
		{
			var condition = status.condition;
			if(condition == FsmCondition.Update)
			{
				// Completion is checked only after completeCheckDelay has passed in Go; the wave
				// then ends when dead minions exactly equal the expected count, e.g. 6 of 6.
				if (status.elapsed > this.config.wave.completeCheckDelay)
				{
					if ((progress.minionDeadCount == progress.minionSpawnCount))
					{
						this.fsm.SetState (Stage.State.Play, PlayState.Rest);
					}
				}
			}
		}

		void UpdateRest(FsmStatus status)
		{
			var condition = status.condition;
			if(condition == FsmCondition.Update)
			{
				if (status.elapsed > this.config.wave.restToNextDelay)
				{
					GotoNextWave ();
				}
			}
		}

		protected virtual void UpdateWaiting(FsmStatus status)
		{
		}

		protected virtual void GotoNextWave()
		{
			// On the last wave nothing happens here, so the stage stays in Rest and this branch
			// does nothing on every later update.
			if (progress.waveIndex < this.waves.Count - 1)
			{
				InitNextWave (progress.waveIndex + 1);
			}
		}

		protected virtual void InitNextWave(int index)
		{
			// Out-of-range indices are ignored. A valid index resets both minion counters to zero
			// before GetSet, so counts never carry over between waves.
			if (index >= 0 && index < this.waves.Count)
			{
				progress.waveIndex = index;
				progress.wave = this.waves[index];
				progress.minionSpawnCount = 0;
				progress.minionDeadCount = 0;
				this.fsm.SetState (Stage.State.Play, PlayState.GetSet);

				SendUIEvent ();
			}
		}

		protected virtual void StartWave()
		{
			int waveIndex = progress.waveIndex;
			WaveInfo waveInfo = progress.wave;
			if (waveInfo != null)
			{
				var spawn = FieldElements.Get<FieldActors>(waveInfo.actor);
				if (spawn != null)
				{
					// Expected spawns = actors in the group × spawner passes, e.g. 3 actors and "0,1"
					// give 6; each entry is one spawner pass over the group, and -1 one pass by every
					// spawner.
					int passes = 0;
					foreach (var token in waveInfo.spawnIndex.Split(','))
						passes += System.Convert.ToInt32(token) == -1 ? FindObjectsOfType<DefenseSpawn>().Length : 1;
					progress.minionSpawnCount = spawn.elements.Length * passes;
				}

				// The spawners read this event's spawn indices, actor group and interval, so the
				// expected count above must match how they interpret them.
				EventManager.Send<Game.Event.StartWave>(new Game.Event.StartWave(waveIndex, waveInfo.spawnIndex, waveInfo.actor, waveInfo.spawnInterval), false);
			}
		}

		protected virtual void SendUIEvent()
		{
			// A value of -1 tells the UI that there are no towers.
			int towerHpPercent = -1;
			var totalMaxHp = 0f;
			var totalCurHp = 0f;
			var towerCount = 0;

			if (this.objectives != null)
			{
				for (int s = 0; s < this.objectives.Length; ++s)
				{
					for (int i = 0; i < this.objectives[s].towers.Length; ++i)
					{
						var tower = this.objectives[s].towers[i];
						towerCount++;
						totalMaxHp += tower.health;
						totalCurHp += tower.life;
					}
				}
			}
		
			if (towerCount > 0)
			{
				// Example: towers with health 1000 and 500 and life 750 and 0 give 750 / 1500 = 50
				// percent, truncated toward zero by the cast.
				towerHpPercent = (int) ((totalCurHp / totalMaxHp) * 100f);
			}
			
			// The wave number sent is one-based, so index 0 shows as wave 1 of waves.Count.
			EventManager.Send<Game.Event.DefenseUI>(new Game.Event.DefenseUI(progress.waveIndex + 1, waves.Count, towerHpPercent), false);
		}

		protected bool CheckClearConditions()
		{
			// Victory is only possible on the last wave, and only once no non-prop enemies remain
			// and every minion that the wave sends has died.
			if (progress.waveIndex >= waves.Count - 1 && field != null && field.enemies != null)
			{
				//@x 우선은 적을 다 죽이면 승리.
				//@x 프랍은 계산에서 제외하도록 필터링해서 전달.
				var liveEnemies = field.enemies.FindAll (delegate(Character e) {
					return e.grade != Actor.Grade.Prop;
				});
				if (liveEnemies.Count == 0 && progress.minionDeadCount >= progress.minionSpawnCount)
					{
						return true;
					}
			}
			return false;
		}

		protected void OnActorHit(Game.Event.ActorHit data)
		{
			if (this.objectives != null)
			{
				for (int s = 0; s < this.objectives.Length; ++s)
				{
					for (int i = 0; i < this.objectives[s].towers.Length; ++i)
					{
						var tower = this.objectives[s].towers[i];
						// Only hits on an objective tower refresh the UI, and the scan stops at
						// the first match.
						if(tower == (Actor)data.target)
						{
							SendUIEvent();
							return;
						}
					}	
				}
			}
		}

		protected override void OnActorDeadEvent(Game.Event.ActorDead data)
		{
			base.OnActorDeadEvent (data);
			var target = data.target.instance;
			if (target != null)
			{
				// Every Minion-grade death counts, whichever spawner created it.
				if (target.grade == Actor.Grade.Minion)
				{
					progress.minionDeadCount++;
				}
			}
			
			if (this.fsm != null && this.fsm.IsState<Stage.State>(Stage.State.Play))
			{
				if (CheckClearConditions())
				{
					base.DoFinish (Coma.Data.UIStageResult.Win, new Actor[] { (Character) data.sender, (Character) data.target });
				}
				
				var towerCount = 0;
				var targetCount = 0;

				for (int s = 0; s < this.objectives.Length; ++s)
				{
					for (int i = 0; i < this.objectives[s].towers.Length; ++i)
					{
						var tower = this.objectives[s].towers[i];
						targetCount++;
						if(tower.alive)
						{
							towerCount++;
						}
					}
				}

				// Defeat needs at least one tower configured and none still alive; a stage with no
				// towers never loses here.
				if ((targetCount > 0) && (towerCount == 0))
				{
					base.DoFinish (Coma.Data.UIStageResult.Lose, new Actor[] { (Character) data.target });
				}
			}
		}
	}
}
