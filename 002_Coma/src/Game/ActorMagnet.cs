/*
 * Each frame pulls characters from the field toward the object this component is on. Start caches
 * the scene's Field and the Actor on the same GameObject, and Update does nothing until both
 * exist. Update walks field.characters, one list per camp index, and chooses friendly or enemy
 * lists according to the target flags. Magnet then moves each character that is in range and has
 * no regist.push flag. The step depends on power, frame time and optionally mass, and is capped to
 * stop overlap.
 */
namespace Coma.Game
{
    using UnityEngine;

    /// <summary>
    /// マグネット
    /// </summary>
    public class ActorMagnet : MonoBehaviour
    {
        /// <summary>
        /// マグネット属性
        /// </summary>
        public MagnetAttributes magnetAttributes;

        /// <summary>
        /// フィールド
        /// </summary>
        private Field field;

        /// <summary>
        /// 持ち主
        /// </summary>
        private Actor owner;

        /// <summary>
        /// 属性
        /// </summary>
        public MagnetAttributes attributes
        {
            // Read-only view of the serialized magnetAttributes.
            get { return magnetAttributes; }
        }

        /// <summary>
        /// スタート
        /// </summary>
        private void Start()
        {
            // Both lookups happen only once, in Start, so a Field or Actor added later is not
            // picked up.
            field = FindObjectOfType<Field>();
            owner = GetComponent<Actor>();
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            if (owner == null || field == null || field.characters == null)
            {
                return;
            }

            // [陣営][キャラクター]
            for (var array = 0; array < field.characters.Length; array++)
            {
                // The array index is converted to an Actor.Camp, so field.characters is expected
                // to be ordered by camp value.
                var camp = array.ToEnum<Actor.Camp>();
                var list = field.characters[array];
                // The two tests are mutually exclusive by camp, so each list is processed at most
                // once per frame, and only when the matching target flag is set.
                if (camp == owner.camp && attributes.target.friends)
                {
                    Magnet(list);
                }

                if (camp != owner.camp && attributes.target.enemies)
                {
                    Magnet(list);
                }
            }
        }

        /// <summary>
        /// マグネット
        /// </summary>
        /// <param name="list">アクタリスト</param>
        private void Magnet(System.Collections.Generic.List<Character> list)
        {
            if (owner == null || list == null)
            {
                return;
            }

            for (var i = 0; i < list.Count; i++)
            {
                var actor = list[i];
                if (actor == null)
                {
                    continue;
                }

                // Characters whose regist.push condition is set are skipped entirely.
                if (actor.conditions.regist.push)
                {
                    continue;
                }

                if (attributes.range.Inclusion(owner, actor))
                {
                    // The vector runs from the character toward this transform, so moving along
                    // its normal pulls the character in.
                    var direction = transform.position - actor.position;
                    var normal = direction.normalized;
                    // The step scales with frame time. For example, power 10 at a delta time of
                    // 0.02 gives 0.2 units this frame.
                    var distance = attributes.power * Time.deltaTime;
                    if (attributes.massApply && actor.rigidbody != null && actor.rigidbody.mass != 0f)
                    {
                        // When massApply is on, the step is divided by rigidbody mass, so a mass
                        // of 2 halves 0.2 to 0.1. A zero mass or a missing rigidbody leaves the
                        // step unscaled, which avoids dividing by zero.
                        distance *= 1f / actor.rigidbody.mass;
                    }

                    // 重なり防止
                    if (owner.owner != null)
                    {
                        // The step is capped at the gap left after subtracting owner.owner's and
                        // the character's visual radii from their centre distance. If the two
                        // already overlap, this value is negative and the character is moved away
                        // instead.
                        distance = Mathf.Min(distance, direction.magnitude - owner.owner.bound.visual.radius - actor.bound.visual.radius);
                    }

                    // The position is written directly on the transform rather than through
                    // physics.
                    actor.transform.position += normal * distance;
                }
            }
        }

        /// <summary>
        /// マグネット属性
        /// </summary>
        [System.Serializable]
        public class MagnetAttributes
        {
            /// <summary>
            /// パラメータ
            /// </summary>
            public ActorRange range;

            /// <summary>
            /// ターゲット
            /// </summary>
            public Target target;

            /// <summary>
            /// パワー
            /// </summary>
            public float power = 10f;

            /// <summary>
            /// 質量を考慮するかどうか
            /// </summary>
            public bool massApply = true;

            /// <summary>
            /// ターゲット定義
            /// </summary>
            [System.Serializable]
            public class Target
            {
                /// <summary>
                /// 味方
                /// </summary>
                public bool friends;

                /// <summary>
                /// 敵対
                /// </summary>
                public bool enemies = true;
            }
        }
    }
}
