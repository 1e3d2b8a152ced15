/*
 * Runs an actor's phase graph built from node components on the same GameObject, and exposes the
 * current phase's attacks and skills. Awake enters the phase named by the ActorPhaseRootNode.
 * Update follows whatever transition node the current phase reports. ChangePhase replaces the
 * phase stack, while PushPhase and PopPhase layer phases over it. Each change refreshes the cached
 * attacks and skills that the Decide, Select and UI helpers read. Methods taking an index look it
 * up in the current phase's skills. Batch charge, lock, debug-reset and all-skill charge reduction
 * instead reach every ActorSkillNode component on the GameObject.
 */
namespace Coma.Game
{
    using System.Collections.Generic;
    using Coma.Utility;
    using UnityEngine;

    /// <summary>
    /// フェーズリスト
    /// </summary>
    [System.Serializable]
    public class ActorPhases : MonoBehaviour
    {
        /// <summary>
        /// フェーズ
        /// </summary>
        [System.NonSerialized]
        public ActorPhaseNode phase;

        /// <summary>
        /// 攻撃
        /// </summary>
        [System.NonSerialized]
        public ActorAttackSwitchNode attacks;

        /// <summary>
        /// 現在の攻撃
        /// </summary>
        [System.NonSerialized]
        public ActorAttackNode attack;

        /// <summary>
        /// スキル
        /// </summary>
        [System.NonSerialized]
        public ActorSkillSwitchNode skills;

        /// <summary>
        /// 現在のスキル
        /// </summary>
        [System.NonSerialized]
        public ActorSkillNode skill;

        /// <summary>
        /// フェーズキュー
        /// </summary>
        [System.NonSerialized]
        public List<ActorPhaseNode> queue = new List<ActorPhaseNode>();

        /// <summary>
        /// 起床
        /// </summary>
        private void Awake()
        {
            // Without a root node on this GameObject no phase is entered, so phase stays null and
            // Update returns early.
            var node = GetComponent<ActorPhaseRootNode>();
            if (node != null)
            {
                ChangePhase(node.next);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            if (phase == null || phase.transitions == null)
            {
                return;
            }

            // Transitions are polled every frame; only a result that is an
            // ActorPhaseTransitionNode causes a change.
            var node = phase.transitions.Get() as ActorPhaseTransitionNode;
            if (node != null)
            {
                ChangePhase(node.next);
            }
        }

        /// <summary>
        /// フェーズを取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>フェーズ</returns>
        public ActorPhaseNode GetPhase(string id)
        {
            // Phases are ActorPhaseNode components on this GameObject. The first one whose id
            // matches wins, and null is returned when none match.
            var components = GetComponents<ActorPhaseNode>();
            foreach (var component in components)
            {
                if (component.id == id)
                {
                    return component;
                }
            }

            return null;
        }

        /// <summary>
        /// フェーズ変更
        /// </summary>
        /// <param name="id">ID</param>
        public void ChangePhase(string id)
        {
            ChangePhase(GetPhase(id));
        }

        /// <summary>
        /// フェーズ変更
        /// </summary>
        /// <param name="phase">フェーズ</param>
        private void ChangePhase(ActorPhaseNode phase)
        {
            // Changing phase discards any pushed phases; a null phase leaves the stack empty and
            // clears attacks and skills.
            queue.Clear();
            if (phase != null)
            {
                queue.Add(phase);
            }

            this.phase = phase;
            this.attacks = this.phase != null ? this.phase.attacks : null;
            this.skills = this.phase != null ? this.phase.skills : null;
            if (this.skills != null)
            {
                // Each skill's action is given its position in the elements array. This happens
                // only here, not in PushPhase or PopPhase.
                for (var i = 0; i < this.skills.elements.Length; i++)
                {
                    var node = this.skills.elements[i] as ActorSkillNode;
                    if (node.action != null)
                    {
                        node.action.index = i;
                    }
                }
            }
        }

        /// <summary>
        /// フェーズのプッシュ
        /// </summary>
        /// <param name="id">ID</param>
        public void PushPhase(string id)
        {
            PushPhase(GetPhase(id));
        }

        /// <summary>
        /// フェーズのプッシュ
        /// </summary>
        /// <param name="phase">フェーズ</param>
        private void PushPhase(ActorPhaseNode phase)
        {
            // A null phase, for example an unknown id, is ignored and the current phase stays.
            if (phase == null)
            {
                return;
            }

            // Pushing keeps the earlier phases underneath, so PopPhase can return to them.
            queue.Add(phase);
            this.phase = phase;
            attacks = phase.attacks;
            skills = phase.skills;
        }

        /// <summary>
        /// フェーズのポップ
        /// </summary>
        public void PopPhase()
        {
            // The bottom phase is never removed. Popping at depth one only rereads that phase.
            if (queue.Count > 1)
            {
                queue.RemoveAt(queue.Count - 1);
            }

            phase = queue[queue.Count - 1];
            attacks = phase.attacks;
            skills = phase.skills;
        }

        /// <summary>
        /// 攻撃を決定
        /// </summary>
        /// <param name="random">確率</param>
        /// <returns>攻撃</returns>
        public ActorAttack DecideAttack(SBRandom random)
        {
            // The chosen node is kept in attack so that DecideNextAttack can follow its next link.
            attack = attacks != null ? attacks.Decide(random) : null;
            return attack != null ? attack.action : null;
        }

        /// <summary>
        /// 次の攻撃を決定
        /// </summary>
        /// <returns>攻撃</returns>
        public ActorAttack DecideNextAttack()
        {
            // Walks the chain started by DecideAttack; once next is null, both attack and the
            // result become null.
            attack = attack != null ? attack.next : null;
            return attack != null ? attack.action : null;
        }

        /// <summary>
        /// スキルを決定
        /// </summary>
        /// <param name="random">確率</param>
        /// <returns>スキル</returns>
        public ActorSkill DecideSkill(SBRandom random)
        {
            skill = skills != null ? skills.Decide(random) : null;
            if (skill != null)
            {
                // A random pick is dropped, leaving skill null, if its action is missing, not
                // usable or not opened.
                if (skill.action == null || skill.action.usable == false || skill.action.opened == false)
                {
                    skill = null;
                }
            }

            return skill != null ? skill.action : null;
        }

        /// <summary>
        /// スキルを選択
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>選択スキル</returns>
        public ActorSkill SelectSkill(int index)
        {
            // Unlike DecideSkill, this stores the node without checking usable or opened;
            // IsUsableSkill performs that check.
            skill = skills != null ? skills.Get(index) : null;
            return skill != null ? skill.action : null;
        }

        /// <summary>
        /// スキルを選択可能か
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>使用可能かどうか</returns>
        public bool IsUsableSkill(int index)
        {
            // Comparing opened to active, which is true, means the skill must be opened.
            var active = true;
            var select = skills != null ? skills.Get(index) : null;
            return select != null &&
                   select.action != null &&
                   select.action.usable &&
                   select.action.opened == active;
        }

        /// <summary>
        /// 利用可能な回復スキルを探す
        /// </summary>
        /// <returns>スキルインデックス</returns>
        public int FindUsableHealSkill()
        {
            if (skills == null)
            {
                return -1;
            }

            // Returns the first index in the current phase whose action is a HealSkill that is
            // both usable and opened, or -1 if there is none.
            for (var i = 0; i < skills.elements.Length; i++)
            {
                var node = skills.Get(i);
                if (node != null && node.action is Coma.Game.Skill.HealSkill && node.action.usable && node.action.opened)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// スキルアイコンを登録
        /// </summary>
        public void RegisterSkillIcons()
        {
            if (skills == null)
            {
                return;
            }

            // This, RegisterSkillButtons and EnableSkillButtons cover only the current phase's
            // skills, and return silently when there are none.
            for (var i = 0; i < skills.elements.Length; i++)
            {
                var node = skills.Get(i);
                if (node != null && node.action != null)
                {
                    node.action.RegisterIcon();
                }
            }
        }

        /// <summary>
        /// スキルボタンを登録
        /// </summary>
        /// <param name="enabled">有効か</param>
        public void RegisterSkillButtons(bool enabled)
        {
            if (skills == null)
            {
                return;
            }

            for (var i = 0; i < skills.elements.Length; i++)
            {
                var node = skills.Get(i);
                if (node != null && node.action != null)
                {
                    node.action.RegisterUI(enabled);
                }
            }
        }

        /// <summary>
        /// スキルボタンを有効化
        /// </summary>
        /// <param name="enabled">有効かどうか</param>
        public void EnableSkillButtons(bool enabled)
        {
            if (skills == null)
            {
                return;
            }

            for (var i = 0; i < skills.elements.Length; i++)
            {
                var node = skills.Get(i);
                if (node != null && node.action != null)
                {
                    node.action.EnableUI(enabled);
                }
            }
        }

        /// <summary>
        /// スキルのチャージ時間を短縮
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="rate">割合</param>
        public void ReduceSkillChargeTime(int index, float rate)
        {
            // A negative index applies the reduction to every ActorSkillNode component on the
            // GameObject, including skills of phases that are not current.
            if (index < 0)
            {
                var components = GetComponents<ActorSkillNode>();
                foreach (var component in components)
                {
                    if (component.action != null)
                    {
                        ReduceSkillChargeTime(component.action, rate);
                    }
                }
            }
            else if (skills != null)
            {
                var node = skills.Get(index);
                if (node != null)
                {
                    ReduceSkillChargeTime(node.action, rate);
                }
            }
        }

        /// <summary>
        /// スキルのチャージ時間を短縮
        /// </summary>
        /// <param name="skill">スキル</param>
        /// <param name="rate">割合</param>
        private void ReduceSkillChargeTime(ActorSkill skill, float rate)
        {
            if (skill != null)
            {
                // The new charge time is floored and held at a minimum of 1. For example, 10 at
                // rate 0.75 gives 7, and 1 at rate 0.5 floors to 0, which is raised to 1.
                skill.chargeAttributes.chargeTime = Mathf.Max(Mathf.Floor(skill.chargeAttributes.chargeTime * rate), 1f);
            }
        }

        /// <summary>
        /// スキルのチャージ
        /// </summary>
        /// <param name="delta">経過時間</param>
        public void ChargeSkills(float delta)
        {
            // Every ActorSkillNode component is charged, whatever the phase, and OnChanged follows
            // each Charge.
            var components = GetComponents<ActorSkillNode>();
            foreach (var component in components)
            {
                if (component.action != null)
                {
                    component.action.Charge(delta);
                    component.action.OnChanged();
                }
            }
        }

        /// <summary>
        /// スキルのチャージ
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="delta">経過時間</param>
        public void ChargeSkill(int index, float delta)
        {
            // The single-index version uses the current phase's skills and calls only Charge,
            // without OnChanged.
            var node = skills.Get(index);
            if (node != null && node.action != null)
            {
                node.action.Charge(delta);
            }
        }

        /// <summary>
        /// スキルをロック
        /// </summary>
        /// <param name="locked">ロック状態</param>
        public void LockSkills(bool locked)
        {
            // Locks or unlocks the UI of every ActorSkillNode component, not only the current
            // phase's.
            var components = GetComponents<ActorSkillNode>();
            foreach (var component in components)
            {
                if (component.action != null)
                {
                    component.action.LockUI(locked);
                }
            }
        }

        /// <summary>
        /// スキルをロック
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="locked">ロック状態</param>
        public void LockSkill(int index, bool locked)
        {
            var node = skills.Get(index);
            if (node != null && node.action != null)
            {
                node.action.LockUI(locked);
            }
        }

        /// <summary>
        /// スキルをデバッグリセット
        /// </summary>
        public void DebugResetSkills()
        {
            // Resets every ActorSkillNode component's action through DebugReset.
            var components = GetComponents<ActorSkillNode>();
            foreach (var component in components)
            {
                if (component.action != null)
                {
                    component.action.DebugReset();
                }
            }
        }

        /// <summary>
        /// スキルをデバッグリセット
        /// </summary>
        /// <param name="index">インデックス</param>
        public void DebugResetSkill(int index)
        {
            var node = skills.Get(index);
            if (node != null && node.action != null)
            {
                node.action.DebugReset();
            }
        }

        /// <summary>
        /// スキルのインデックスを取得
        /// </summary>
        /// <param name="skill">スキル</param>
        /// <returns>スキルのインデックス</returns>
        public int TempGetSkillIndex(ActorSkill skill)
        {
            if (skills == null)
            {
                return -1;
            }

            // Matches by reference against the current phase's elements and returns -1 when there
            // are no skills or no match.
            for (var i = 0; i < skills.elements.Length; i++)
            {
                var node = skills.elements[i] as ActorSkillNode;
                if (node.action == skill)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
