/*
 * Debug panel for a running stage. Initialize resets its transform and looks up the scene's Stage
 * and Field. The handlers switch 3x speed, force a win (with every quest marked cleared) or a
 * loss, toggle a large stat boost on all players, and request an actor skill reset through an
 * event.
 */
namespace Coma.Game.GUI
{
    using UnityEngine;
    using System.Collections.Generic;
    using Coma.OutGame;
    using Coma.Data;

    public class AdminUI : Coma.OutGame.ZENMETORContainerBase
    {
        Field field;

        Stage mode;

        public override void Initialize(bool isAdditiveUI = false)
        {
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            this.mode = GameObject.FindObjectOfType<Stage>();
            this.field = GameObject.FindObjectOfType<Field>();
        }

        public void OnToggle3x()
        {
            if (UIToggle.current != null)
            {
                // A time scale of 0 is left untouched, so the toggle does not resume a paused game
                // at 1 or 3.
                if (Time.timeScale == 0) return;
                Time.timeScale = UIToggle.current.value ? 3 : 1;
            } 
        }

        public void OnWinClicked()
        {

            if (mode == null) return;
            List<StageQuest.QuestData> dataList = this.mode.QuestList;

            // Every quest is marked cleared before DoFinish, so the win result is reached with all
            // quests complete.
            for (int i = 0; i < dataList.Count; i++)
            {
                dataList[i].cleared = true;
            }

            this.mode.DoFinish(UIStageResult.Win);
        }

        public void OnLoseClicked()
        {
            if (this.mode == null) return;

            this.mode.DoFinish(UIStageResult.Lose);
        }

        public void OnPowerUpToggle()
        {
            if (UIToggle.current == null) return;

            // If Initialize found no Field, it is looked up again here. Without a Field, the
            // toggle does nothing.
            if (field == null) this.field = GameObject.FindObjectOfType<Field>();
            if (field == null) return;

            for (int i = 0; i < field.players.Count; ++i)
            {
                // Switching on adds a flat 1000 to seven stats of each player, with this panel as
                // the source. Switching off calls Remove with the same panel, the source the
                // additions were made under.
                if (UIToggle.current.value)
                {
                    field.players[i].abilities.power.physical.Add(this, AbilityOperator.Add, AbilityValueApply.ValueDirect, 1000);
                    field.players[i].abilities.power.magical.Add(this, AbilityOperator.Add, AbilityValueApply.ValueDirect, 1000);
                    field.players[i].abilities.power.none.Add(this, AbilityOperator.Add, AbilityValueApply.ValueDirect, 1000);
                    field.players[i].abilities.body.health.Add(this, AbilityOperator.Add, AbilityValueApply.ValueDirect, 1000);
                    field.players[i].abilities.armor.physical.Add(this, AbilityOperator.Add, AbilityValueApply.ValueDirect, 1000);
                    field.players[i].abilities.armor.magical.Add(this, AbilityOperator.Add, AbilityValueApply.ValueDirect, 1000);
                    field.players[i].abilities.armor.none.Add(this, AbilityOperator.Add, AbilityValueApply.ValueDirect, 1000);

                }
                else
                {
                    field.players[i].abilities.power.physical.Remove(this);
                    field.players[i].abilities.power.magical.Remove(this);
                    field.players[i].abilities.power.none.Remove(this);
                    field.players[i].abilities.body.health.Remove(this);
                    field.players[i].abilities.armor.physical.Remove(this);
                    field.players[i].abilities.armor.magical.Remove(this);
                    field.players[i].abilities.armor.none.Remove(this);
                }
                
            }
        }

        public void OnSkillReset()
        {
            // The reset goes out only as an event; the panel itself touches no actor.
            EventManager.Send(new Coma.Game.Event.DebugResetActorSkills());
        }
    }
}
