/*
 * Keeps a stack of costumes (model, animator controller and avatar) for an actor and applies
 * whichever entry ends up on top through the actor's ChangeBody. The constructor records the
 * actor's current body as the bottom entry. Push and Pop layer temporary costumes over it. Change
 * replaces the whole stack.
 */
namespace Coma.Game
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 服装
    /// </summary>
    public class ActorCostumes
    {
        private Actor owner;
        /// <summary>
        /// Index 0 is the base entry and the last element is the costume being worn.
        /// </summary>
        private List<Costume> costumes = new List<Costume>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="owner">アクタ</param>
        public ActorCostumes(Actor owner)
        {
            this.owner = owner;

            // With a null owner no base entry is recorded, so the stack starts empty and Apply
            // never has an actor to change.
            if (owner != null)
            {
                var costume = new Costume();
                costume.model = owner.model;
                // Controller and avatar come from the owner's animator; without an animator both
                // are stored as null while the model is still recorded.
                costume.controller = owner.animator != null ? owner.animator.runtimeAnimatorController : null;
                costume.avatar = owner.animator != null ? owner.animator.avatar : null;
                costumes.Add(costume);
            }
        }

        /// <summary>
        /// プッシュ
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="controller">制御コントローラ</param>
        /// <param name="avatar">アバター</param>
        public void Push(GameObject model, RuntimeAnimatorController controller, Avatar avatar)
        {
            var costume = new Costume();
            costume.model = model;
            costume.controller = controller;
            costume.avatar = avatar;
            costumes.Add(costume);
            // The new costume is applied as soon as it becomes the top entry, so the list and the
            // actor's body stay in step.
            Apply(costume);
        }

        /// <summary>
        /// ポップ
        /// </summary>
        public void Pop()
        {
            // Requiring more than one entry keeps the bottom costume permanently, so there is
            // always something to fall back to. With one or zero entries Pop does nothing and
            // reapplies nothing.
            if (costumes.Count > 1)
            {
                costumes.RemoveAt(costumes.Count - 1);
                // After the removal, the costume returned by GetLast is reapplied so the body
                // matches the new top of the stack.
                Apply(costumes.GetLast());
            }
        }

        /// <summary>
        /// 変化
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="controller">制御コントローラ</param>
        /// <param name="avatar">アバター</param>
        public void Change(GameObject model, RuntimeAnimatorController controller, Avatar avatar)
        {
            // Clearing before the push makes the new costume the only entry, and so the new base
            // that Pop can no longer remove.
            costumes.Clear();
            Push(model, controller, avatar);
        }

        /// <summary>
        /// 適用
        /// </summary>
        /// <param name="costume">衣装</param>        
        private void Apply(Costume costume)
        {
            // With no owner, Push still records the entry but no body change happens; a null
            // costume is ignored the same way.
            if (owner != null && costume != null)
            {
                owner.ChangeBody(costume.model, costume.controller, costume.avatar);
            }
        }

        /// <summary>
        /// 衣装情報
        /// </summary>
        public class Costume
        {
            /// <summary>
            /// モデル
            /// </summary>
            public GameObject model;

            /// <summary>
            /// アニメーションコントローラ
            /// </summary>
            public RuntimeAnimatorController controller;

            /// <summary>
            /// アバター
            /// </summary>
            public Avatar avatar;
        }
    }
}
