/*
 * Base behaviour for effects. Start registers for removal events, optionally raises the effect to
 * its owner's height and plays the start sound. Entering the Ready state moves straight to play,
 * and a matching RemoveEffect event plays the destroy sound and destroys the object. The play and
 * end state handlers do nothing here, so subclasses add any timing or motion.
 */
using UnityEngine;

namespace Coma.Game
{
    public abstract class Effect : Actor
    {
        // SUB CLASSES &__________________________________________________________________________________________________

        [System.Serializable]
        public class Sounds
        {
            public string start;     // 시작
            public string destroy;   // 파괴
        }

        public Sounds sounds; // 효과음

        [System.NonSerialized]
        public EffectOrder order = null;

        // EVENT HANDLERS &_______________________________________________________________________________________________

        protected override void Start()
        {
            base.Start();

            // Effects with neither a control id nor an owner never subscribe, so no RemoveEffect
            // event can remove them.
            if (controlID != null || owner != null)
            {
                EventManager.Add<Event.RemoveEffect>(OnRemoveEffectEvent);
            }

            if (order != null && order.prefab.syncHeight && owner != null) // 캐릭터 높이에 맞추기
            {
                // The height offset is added once at Start; later changes to the owner's height
                // are not followed.
                transform.position += new Vector3(0.0f, owner.height, 0.0f);
            }

            // 시작 재생
            if (sounds.start != null && sounds.start.Length > 0)
            {
                PlaySfx(sounds.start);
            }
        }

        protected override void UpdateReadyState(FsmStatus status)
        {
            switch (status.condition)
            {
                case FsmCondition.Enter:
                    {
                        DoPlay(); break;
                    }
            }
        }

        protected override void UpdatePlayState(FsmStatus status)
        {

        }

        protected override void UpdateEndState(FsmStatus status)
        {

        }

        protected void OnRemoveEffectEvent(Event.RemoveEffect data)
        {
            // Each filter acts as a wildcard when left empty: a null controlID, a null owner or an
            // empty name matches any effect. An event with a null controlID and a null owner but a
            // name set removes every subscribed effect whose order has that name.
            if (data.controlID == null || data.controlID.Equals(controlID)) // 이펙트 ID 가 일치하는지?
            {
                if (data.owner == null || data.owner.instance == null || data.owner.instance == owner) // 이펙트 주인을 지정했을 경우
                {
                    if (data.name == string.Empty || (order != null && data.name == order.name)) // 이펙트 이름을 지정했을 경우
                    {
                        // 파괴 재생
                        if (sounds.destroy != null && sounds.destroy.Length > 0)
                        {
                            PlaySfx(sounds.destroy);
                        }

                        Destroy(gameObject);
                    }
                }
            }
        }
    }
}
