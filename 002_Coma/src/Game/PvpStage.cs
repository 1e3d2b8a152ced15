/*
 * Runs a two-team lane match: it gathers each camp's masters and objectives, tracks minions,
 * towers, kills and power-ups, and settles the result. Start averages the level of the game
 * manager's masters, and in arena campaign sub-modes that average is given to non-master
 * characters and to towers. Entering the intro state builds the team lists, score rows,
 * kill-streak table and minimap setup; entering play makes only the first tower of each objective
 * hittable, and each tower death opens the next. Play updates refresh minimap positions and minion
 * spawn permission and apply scheduled power-ups, and a nexus death ends the match.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using Coma.Data;
using Coma.Game.Event;
using DC = Coma.Data.DataConvert;
using Newtonsoft.Json.Linq;
using CommonDataClass;

namespace Coma.Game
{
    /// <summary>
    /// PVP 스테이지.
    /// </summary>
    public class PvpStage : Stage, Stage.SiegeMode
    {
        /// <summary>
        /// 매치 속성.
        /// </summary>
        public MatchAttributes matchAttributes;

        /// <summary>
        /// Its renderer bounds, with the rotation and border below, define the minimap area sent in
        /// InitLineInfo; without a renderer no minimap setup is sent.
        /// </summary>
        public GameObject navMesh;
        public string minimapFileName;
        public float minimapRotation;
        public Vector2 border;

        /// <summary>
        /// Accumulated and then divided in Start; used for non-master characters and towers in
        /// arena campaign sub-modes.
        /// </summary>
        protected int averageLevel = 0;

        /// <summary>
        /// Created in Awake so score rows can be added when the intro state begins.
        /// </summary>
        [NonSerialized]
        public ArenaResultData result;

        /// <summary>
        /// Counts only deaths of creep-grade demons.
        /// </summary>
        [NonSerialized]
        public int creepKillCount = 0;

        /// <summary>
        /// Highest streak reached by any local-camp master during the match.
        /// </summary>
        [NonSerialized]
        public int maxKillCombo = 0;

        /// <summary>
        /// Streak state for one master: the current count and the elapsed time of the last counted
        /// kill.
        /// </summary>
        class KillCombo
        {
            public int count = 0;
            /// <summary>
            /// Starting at float.MinValue makes the first kill's time gap enormous, so the first
            /// kill always starts a fresh streak of 1.
            /// </summary>
            public float time = float.MinValue;
        }

        /// <summary>
        /// Keyed by master name and filled only with the local camp's masters, so only their kills
        /// are tracked.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, KillCombo> killComboDic;

        [Tooltip("연속 킬 판단 시간. 이 시간 내에 킬이 또 발생되면 연속 킬로 판단한다.")]
        public float killComboTime = 10f;

        /// <summary>
        /// 라인 정보.
        /// </summary>
        public TeamInfo aTeam = new TeamInfo();
        /// <summary>
        /// aTeam is filled from the field's allies and bTeam from its enemies.
        /// </summary>
        public TeamInfo bTeam = new TeamInfo();
        public MatchProgress matchProgress = new MatchProgress();
        
        /// <summary>
        /// 스테이지 종류.
        /// </summary>
        public override Stage.Type type
        {
            // Subclasses override this to report their own stage type.
            get { return Stage.Type.Pvp1; }
        }

        protected override UIStageResult TimeOutResult
        {
            // A match that runs out of time ends as a draw.
            get { return UIStageResult.Draw; }
        }

        /// <summary>
        /// 전투 설정.
        /// </summary>
        public PvpStageConfig config
        {
            // Null when the base config is not a PvpStageConfig; UpdatePlay and UpdateMatch read
            // it without a check.
            get { return base.config as PvpStageConfig; }
        }


        /// <summary>
        /// 매치 속성.
        /// </summary>
        public MatchAttributes attributes
        {
            get { return matchAttributes; }
        }

        /// <summary>
        /// 매치 진행 상황.
        /// </summary>
        public MatchProgress progress
        {
            get { return matchProgress; }
        }


        /// <summary>
        /// 시작.
        /// </summary>
        protected override void Awake()
        {
            // Base wake-up runs first, then a fresh result object is made for this stage.
            base.Awake();

            result = new ArenaResultData();
        }

        /// <summary>
        /// 시작.
        /// </summary>
        protected override void Start()
        {
            // The average is taken over non-null entries only, with integer division: levels 10,
            // 11 and 13 give 34 / 3 = 11; with no masters it is 0.
            base.Start();
            int masterCount = 0;
            for(int i = 0; i < Singleton<GameManager>.Instance.masters.Count; ++i)
            {
                var master = Singleton<GameManager>.Instance.masters[i];
                if(master != null)
                {
                    averageLevel += master.level;
                    masterCount++;
                }
            }

            if (masterCount == 0)
            {
                averageLevel = 0;
            }
            else
            {
                averageLevel = averageLevel / masterCount;
            }
        }

        /// <summary>
        /// 캐릭터 생성.
        /// </summary>
        protected override void OnCharacterCreated(CharacterCreated data)
        {
            // Masters keep their own level; other characters take the average only in the arena
            // campaign sub-modes.
            if(!(data.character is Master))
            {
                if(Singleton<GameManager>.Instance.modeType == GameModeType.ARENA && 
                    (Singleton<GameManager>.Instance.modeSubType == GameModeSubType.StageCampaign || 
                    Singleton<GameManager>.Instance.modeSubType == GameModeSubType.StageCampaignEntrance || 
                    Singleton<GameManager>.Instance.modeSubType == GameModeSubType.StageCampaignSub))
                {
                    data.character.level = averageLevel;
                }
            }

            // The live minion count rises here and falls in OnActorDeadEvent; UpdateMatch compares
            // it with the spawn limit.
            if(data.character != null && data.character.grade == Actor.Grade.Minion)
            {
                progress.minionsCount += 1;
            }

            // The level is set before base creation handling runs.
            base.OnCharacterCreated(data);
        }

        /// <summary>
        /// Teams must be filled first, because InitResultData and the minimap icons read
        /// team.masters.
        /// </summary>
        private void InitLineInfo()
        {
            SetTeamInfo(field.allies, aTeam);
            SetTeamInfo(field.enemies, bTeam);
            InitResultData();
            initKillCombo();
            if (navMesh != null && navMesh.renderer != null)
            {
                SetMinimapInfo set = new SetMinimapInfo(minimapFileName, navMesh.renderer.bounds, minimapRotation, border);
                for (int i = 0; i < aTeam.masters.Count; ++i)
                {
                    Master master = aTeam.masters[i];

                    // The icon uses the last underscore-separated part of the master's icon name:
                    // "a_b_c" becomes "UI/Game/Minimap/c_blue" for aTeam.
                    string[] token = master.iconName.Split('_');
                    StringBuilder sb = new StringBuilder("UI/Game/Minimap/");
                    sb.Append(token[token.Length - 1]);
                    sb.Append("_blue");

                    set.icons.Add(sb.ToString());
                   
                }

                // Enemy icons follow allied ones, in the same order UpdateMatch sends master
                // positions.
                for (int i = 0; i < bTeam.masters.Count; ++i)
                {
                    Master master = bTeam.masters[i];

                    string[] token = master.iconName.Split('_');
                    StringBuilder sb = new StringBuilder("UI/Game/Minimap/");
                    sb.Append(token[token.Length - 1]);
                    sb.Append("_red");

                    set.icons.Add(sb.ToString());
                }

                EventManager.Send(set);
            }
        }

        /// <summary>
        /// Appends every master in the camp to the team, then in arena campaign sub-modes sets each
        /// objective tower to the average level.
        /// </summary>
        private void SetTeamInfo(List<Character> characters, TeamInfo team)
        {
            for (int i = 0; i < characters.Count; ++i)
            {
                if (characters[i] is Master)
                {
                    team.masters.Add(characters[i] as Master);
                }
            }

            if (Singleton<GameManager>.Instance.modeType == GameModeType.ARENA && 
                (Singleton<GameManager>.Instance.modeSubType == GameModeSubType.StageCampaign || 
                Singleton<GameManager>.Instance.modeSubType == GameModeSubType.StageCampaignEntrance || 
                Singleton<GameManager>.Instance.modeSubType == GameModeSubType.StageCampaignSub))
            {
                // Each tower gets the ability row whose level and group match; with no matching
                // row the tower keeps its current ability.
                for (int i = 0; i < team.objectives.Length; ++i)
                {
                    for(int ii = 0; ii < team.objectives[i].towers.Length; ++ii)
                    {
                        Tower tower = team.objectives[i].towers[ii];
                        tower.level = averageLevel;

                        AbilityValues abilityValue = AbilityValues.Find(e => e.level == tower.level && e.groupID == tower.group);
                        if (abilityValue != null)
                        {
                            tower.SetAbility(abilityValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first tower of each objective accepts hits; for an objective with three towers,
        /// indices 1 and 2 stay closed until the tower before them dies.
        /// </summary>
        private void SetTowerHitables(TeamInfo team)
        {
            if (team == null || team.objectives == null)
            {
                return;
            }

            for (int i = 0; i < team.objectives.Length; ++i)
            {
                for (int ii = 0; ii < team.objectives[i].towers.Length; ++ii)
                {
                    Tower tower = team.objectives[i].towers[ii];
                    if (tower != null)
                    {
                        tower.hitAccept = ii == 0 ? true : false;
                    }
                }
            }
        }

        /// <summary>
        /// teamInfo[0] holds aTeam and teamInfo[1] holds bTeam, one score row per master with
        /// level, stars and name.
        /// </summary>
        private void InitResultData()
        {
            if (result == null)
            {
                return;
            }

            for (int i = 0; i < 2; ++i)
            {
                ArenaResultData.TeamScore score = result.teamInfo[i];
                TeamInfo team = i == 0 ? aTeam : bTeam;

                for (int ii = 0; ii < team.masters.Count; ++ii)
                {
                    score.scores.Add(new ArenaResultData.MasterScore() {
                        level = team.masters[ii].level,
                        stars = team.masters[ii].stars,
                        name = team.masters[ii].name
                    });
                }
            }
        }

        /// <summary>
        /// Builds one streak entry per master in the local player's camp; masters sharing a name
        /// share one entry.
        /// </summary>
        private void initKillCombo()
        {
            List<Character> team = field.localPlayerCamp == Actor.Camp.Allies ? field.allies : field.enemies;
            killComboDic = new Dictionary<string, KillCombo>();

            for (int i = 0; i < team.Count; ++i)
            {
                if(team[i] is Master)
                {
                    killComboDic [(team[i] as Master).name] = new KillCombo();
                }
            }
        }

        /// <summary>
        /// Counts a kill toward a streak only when it is made by a local-camp master and the victim
        /// is not in the local camp.
        /// </summary>
        private void checkKillCombo(Master sender, Master target)
        {
            if(sender == null || target == null)
            {
                return;
            }

            if(sender.camp == field.localPlayerCamp)
            {
                // A kill counts toward a streak only when it is made by a local-camp master and
                // the victim is not in the local camp.
                if(target.camp != field.localPlayerCamp)
                {
                    if(killComboDic.ContainsKey(sender.name))
                    {
                        KillCombo info = killComboDic[sender.name];
                        // Times come from the current state's elapsed time, so streaks are
                        // measured within the play state.
                        float time = fsm.current.status.elapsed;
                        // With killComboTime 10, kills at 30 s and 38 s differ by 8 and raise the
                        // count to 2; a next kill at 50 s differs by 12 and resets it to 1.
                        if(time - info.time < killComboTime)
                        {
                            info.count += 1;
                        }
                        else
                        {
                            info.count = 1;
                        }

                        maxKillCombo = Math.Max(maxKillCombo, info.count);

                        info.time = time;
                        EventManager.Send(new Coma.Game.Event.KillCombo(sender.iconName, target.iconName, info.count));
                    }
                }
            }
        }

        /// <summary>
        /// 갱신.
        /// </summary>
        protected override void UpdateIntro(FsmStatus status)
        {
            // Team lists, score rows, the streak table and the minimap setup are built once, on
            // entering the intro state, before play begins.
            base.UpdateIntro(status);

            switch (status.condition)
            {
                case FsmCondition.Enter:
                    InitLineInfo();
                    break;
            }
        }

        /// <summary>
        /// 갱신.
        /// </summary>
        protected override void UpdatePlay(FsmStatus status)
        {
            base.UpdatePlay(status);

            switch (status.condition)
            {
                case FsmCondition.Enter:
                    // Tower hit gates are set once, on entering play.
                    SetTowerHitables(aTeam);
                    SetTowerHitables(bTeam);
                    break;

                case FsmCondition.Update:
                    UpdateMatch();

                    // 파워업.
                    if (progress.powerUpCount < config.powerup.maxCount)
                    {
                        // The n-th power-up is due at startTime plus intervalTime times n: with
                        // startTime 60 and intervalTime 30, the first fires at 60 s and the second
                        // at 90 s; at most one fires per update, until maxCount is reached.
                        float limitTime = config.powerup.startTime + config.powerup.intervalTime * progress.powerUpCount;
                        if (status.elapsed >= limitTime)
                        {
                            progress.powerUpCount += 1;
                            PowerUpMasters();
                        }
                    }
                    break;
            }
        }


        // ------------------------------
        // public methods
        // ------------------------------

        /// <summary>
        /// 진영의 목표 목록을 가져온다.
        /// </summary>
        public Stage.Objective[] GetObjectives(Actor.Camp camp)
        {
            // Returns null for any camp other than Allies or Enemies.
            Stage.Objective[] objectives = null;
            if (camp == Actor.Camp.Allies)
            {
                objectives = aTeam.objectives;
            }
            else if(camp == Actor.Camp.Enemies)
            {
                objectives = bTeam.objectives;
            }
            return objectives;
        }


        // ------------------------------
        // private methods
        // ------------------------------

        /// <summary>
        /// 매치 갱신.
        /// </summary>
        private void UpdateMatch()
        {
            // Sends one position per master, aTeam first then bTeam; dead masters get a position
            // at positive infinity in x and y so each master keeps its slot in the list.
            UpdateMinimap mapData = new UpdateMinimap();

            for (int i = 0; i < aTeam.masters.Count; ++i)
            {
                if (aTeam.masters[i].alive == true)
                {
                    mapData.masters.Add(aTeam.masters[i].position);
                }
                else
                {
                    mapData.masters.Add(new Vector3(float.PositiveInfinity, float.PositiveInfinity));
                }
            }

            for (int i = 0; i < bTeam.masters.Count; ++i)
            {
                if (bTeam.masters[i].alive == true)
                {
                    mapData.masters.Add(bTeam.masters[i].position);
                }
                else
                {
                    mapData.masters.Add(new Vector3(float.PositiveInfinity, float.PositiveInfinity));
                }
            }

            EventManager.Send(mapData);

            // Spawning stays allowed while the count is at or below the limit: with a limit of 20,
            // a count of 20 allows it and 21 does not.
            progress.minionSpawnable = progress.minionsCount <= config.minion.spawnAllowCount;
        }

        /// <summary>
        /// 스테이지 결과.
        /// </summary>
        protected override void OnSetStageResult(SetStageResult data)
        {
            // The server reports the result from its own camp's side; for the other camp Win and
            // Lose are swapped, and any other result passes through unchanged.
            if (data.serverCamp == field.localPlayerCamp)
            {
                stageResult = data.stageResult;
            }
            else
            {
                switch (data.stageResult)
                {
                    case UIStageResult.Lose:
                        stageResult = UIStageResult.Win;
                        break;
                    case UIStageResult.Win:
                        stageResult = UIStageResult.Lose;
                        break;
                    default:
                        stageResult = data.stageResult;
                        break;
                }
            }
        }

        /// <summary>
        /// 캐릭터 무력화.
        /// </summary>
        protected override void OnActorDeadEvent(ActorDead data)
        {
            Character sender = (Character)data.sender;
            Character target = (Character)data.target;

            // Keeps the live minion count in step with OnCharacterCreated.
            if (target != null && target.grade == Actor.Grade.Minion)
            {
                progress.minionsCount -= 1;
            }

            if(target is Tower)
            {
                if (target is Nexus)
                {
                    // Losing the local camp's nexus ends the match as a loss; any other camp's
                    // nexus gives a win.
                    if ((int)target.camp == (int)field.localPlayerCamp)
                    {
                        DoFinish(UIStageResult.Lose, new Character[] { (Character)data.target });
                    }
                    else
                    {
                        DoFinish(UIStageResult.Win, new Character[] { (Character)data.target });
                    }
                }
                else
                {
                    // 다음 타워의 공격 타겟을 true 해준다.
                    TeamInfo team = target.camp == Actor.Camp.Allies ? bTeam : aTeam;
                    // When the dead tower is found at index ii, the tower after it in the same
                    // objective becomes hittable; the last tower of an objective opens nothing.
                    for (int i = 0; i < team.objectives.Length; ++i)
                    {
                        for (int ii = 0; ii < team.objectives[i].towers.Length; ++ii)
                        {
                            Tower tower = team.objectives[i].towers[ii];
                            if (tower == target)
                            {
                                if (ii < team.objectives[i].towers.Length - 1)
                                {
                                    team.objectives[i].towers[ii + 1].hitAccept = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else if (target is Master)
            {
                // The dead master waits for the respawn time of its own camp.
                float respawnTime = (target.camp == Actor.Camp.Allies ? aTeam.respawnTime : bTeam.respawnTime);

                // Scores are updated before the totals are sent, so the event carries the new kill
                // counts.
                result.UpdateKillScore(sender, target);
                
                target.characterAttributes.respawnTime = respawnTime;
                EventManager.Send(new UpdateKillScore(result.teamInfo[0].totalKill, result.teamInfo[1].totalKill));
                EventManager.Send(new StartMasterRespawnCountdown((Master)target, respawnTime));

                // Only kills made by masters feed the streak check.
                if (sender is Master)
                {
                    checkKillCombo(sender as Master, target as Master);
                }               
            }
            else if (target is Demon)
            {
                // Only creep-grade demons count toward the creep kill total.
                if(target.grade == Actor.Grade.Creep)
                {
                    creepKillCount++;
                }                
            }
        }


        // ------------------------------
        // class Attributes
        // ------------------------------
        #region class Attributes

        /// <summary>
        /// 매치 속성 클래스.
        /// </summary>
        [Serializable]
        public class MatchAttributes
        {
            /// <summary>
            /// PVP 전투 유형.
            /// </summary>
            public enum Type
            {
                /// <summary>
                /// 한 방향 공격.
                /// </summary>
                OneWay,

                /// <summary>
                /// 두 방향 공격.
                /// </summary>
                TwoWays,
            }

            /// <summary>
            /// 전투 유형.
            /// </summary>
            public Type type = new Type();
        }

        #endregion


        // ------------------------------
        // class TeamInfo
        // ------------------------------
        #region class TeamInfo

        /// <summary>
        /// 팀 정보 클래스.
        /// </summary>
        [Serializable]
        public class TeamInfo
        {
            /// <summary>
            /// 영웅 목록.
            /// </summary>
            [HideInInspector]
            public List<Master> masters;

            /// <summary>
            /// 목표 목록.
            /// </summary>
            public Stage.Objective[] objectives;

            /// <summary>
            /// 재생성 시간.
            /// </summary>
            public float respawnTime = 5f;
        }

        #endregion


        // ------------------------------
        // class Match
        // ------------------------------
        #region class MatchProgress

        /// <summary>
        /// 매치 진행 사항.
        /// </summary>
        public class MatchProgress
        {
            /// <summary>
            /// 파워-업 횟수.
            /// </summary>
            public int powerUpCount = 0;
            /// <summary>
            /// Live count of minion-grade characters, raised on creation and lowered on death.
            /// </summary>
            public int minionsCount = 0;
            /// <summary>
            /// Recomputed on each play update from the minion count and the configured limit.
            /// </summary>
            public bool minionSpawnable = false;
        }

        #endregion

        /// <summary>
        /// Two status orders reused across power-ups, one per ability type, created on the first
        /// call.
        /// </summary>
        private AbilityStatusOrder[] powerUpAbilities = new AbilityStatusOrder[2];

        /// <summary>
        /// 캐릭터 파워업.
        /// </summary>
        private void PowerUpMasters()
        {
            // Index 0 targets PhysicalPower and index 1 the next value of the ability type enum.
            for (int i = 0; i < powerUpAbilities.Length; ++i)
            {
                if (powerUpAbilities[i] == null)
                {
                    powerUpAbilities[i] = new AbilityStatusOrder();
                }

                AbilityStatusOrder statusOrder = powerUpAbilities[i];
                // Every field is rewritten on each call, so the reused order never carries
                // settings from an earlier power-up.
                statusOrder.work = StatusOrder.Work.Passive;
                statusOrder.bias = StatusOrder.Bias.Positive;
                statusOrder.attach = StatusOrder.Attach.New;
                statusOrder.end = ActorStatus.EndFlag.None;
                statusOrder.time = 0f;

                statusOrder.ability.type = Character.Abilities.Type.PhysicalPower + i;
                statusOrder.ability.operating = AbilityOperator.Add;
                statusOrder.ability.apply = AbilityValueApply.BasisRate;
                // The configured rate is added as a basis-rate value to the chosen ability.
                statusOrder.ability.value = config.powerup.valueUpRate;

                for (int ii = 0; ii < aTeam.masters.Count; ++ii)
                {
                    Master master = aTeam.masters[ii];
                    if (master != null)
                    {
                        // Each master applies the status to itself, for both teams, skipping null
                        // entries.
                        master.ApplyStatus(master, statusOrder);
                    }
                }

                for (int ii = 0; ii < bTeam.masters.Count; ++ii)
                {
                    Master master = bTeam.masters[ii];
                    if (master != null)
                    {
                        master.ApplyStatus(master, statusOrder);
                    }
                }
            }
        }
    }
}
