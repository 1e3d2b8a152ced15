/*
 * Runs a stage where enemies keep spawning while a Survive sub-state of Play is active. Awake
 * registers that sub-state with the stage FSM. Entering it starts every SurviveSpawn under the
 * stage with the maxEnemies cap, and leaving it stops them. The sub-state is entered as soon as
 * Play begins when startOnPlay is set, or when a field trigger sends key "survive" with first
 * value "start".
 */
using UnityEngine;
using System;

using Coma.Data;
using Coma.Utility;

namespace Coma.Game
{
    public class SurviveStage : NormalStage, Stage.SiegeMode
    {
        [Serializable]
        public class SurviveAttributes
        {
            public Stage.Objective[] objectives;
            public bool startOnPlay = true;
            public int maxEnemies = 30;       // 한번에 등장할 수 있는 최대 몬스터 마리 수
        }

        protected enum PlayState
        {
            Survive,
        }

        public SurviveAttributes surviveAttributes;

        public SurviveStage()
        {
        }

        public override Stage.Type type
        {
            get { return Stage.Type.Survive; }
        }

        /// <summary>
        /// Returns the same objectives for every camp.
        /// </summary>
        public Stage.Objective[] GetObjectives(Actor.Camp camp)
        {
            return surviveAttributes.objectives;
        }

        protected override void Awake()
        {
            base.Awake();

            if (fsm != null)
            {
                fsm.AddState(new FsmPath(Stage.State.Play, PlayState.Survive), UpdateSurvive);
            }
        }

        private void StartSpawns()
        {
            SurviveSpawn[] spawns = GetComponentsInChildren<SurviveSpawn>();
            foreach (SurviveSpawn spawn in spawns) {
                if (spawn != null) {
                    // Each spawner gets the same cap.
                    spawn.Play(surviveAttributes.maxEnemies);
                }
            }
        }

        private void StopSpawns()
        {
            SurviveSpawn[] spawns = GetComponentsInChildren<SurviveSpawn>();
            foreach (SurviveSpawn spawn in spawns) {
                if (spawn != null) {
                    spawn.Stop();
                }
            }
        }

        protected override void UpdatePlay(FsmStatus status)
        {
            base.UpdatePlay(status);

            switch (status.condition)
            {
            case FsmCondition.Enter:
                // With startOnPlay off, the stage waits in Play until the field trigger starts the
                // survive phase.
                if (surviveAttributes.startOnPlay) {
                    Do(Stage.State.Play, PlayState.Survive);
                }
                break;
            }
        }

        protected void UpdateSurvive(FsmStatus status)
        {
            switch (status.condition)
            {
            case FsmCondition.Enter:
                StartSpawns();
                break;

            case FsmCondition.Leave:
                StopSpawns();
                break;
            }
        }

        protected override void OnFieldTriggerEvent(string key, string[] values)
        {
            // An empty key or an empty value list is dropped here and not passed to the base
            // handler.
            if (string.IsNullOrEmpty(key) ||
                values == null || values.Length == 0) {
                return;
            }

            if (key == "survive" && values[0] == "start") {
                Do(Stage.State.Play, PlayState.Survive);
            }
            else {
                // Any other key or value goes to the base stage handler.
                base.OnFieldTriggerEvent(key, values);
            }
        }
    }
}
