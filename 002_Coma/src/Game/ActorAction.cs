/*
 * Base for actions on an actor: it caches the Actor and Animator from the same GameObject in
 * Awake. It offers helpers to add components, play animations through the Actor, and read the
 * current clip length on animator layer 0, which is 0 when there is no Animator.
 */
using UnityEngine;

namespace Coma.Game
{
    /// <summary>
    /// 게임 객체의 행위
    /// </summary>
    public abstract class ActorAction : Action
    {
        [System.NonSerialized]
        protected Actor aht;
        [System.NonSerialized]
        protected Animator animator;

        protected override void Awake()
        {
            base.Awake();

            aht = GetComponent<Actor>();
            animator = GetComponent<Animator>();
        }

        protected T AddComponent<T>() where T : MonoBehaviour
        {
            return gameObject != null ? gameObject.AddComponent<T>() : null;
        }

        protected void Animate(string name, bool replace = false)
        {
            aht.PlayAnimation(name, replace);
        }

        protected float GetCurrentAnimationLength()
        {
            return animator != null ? animator.GetCurrentAnimatorStateInfo(0).length : 0.0f;
        }
    }
}
