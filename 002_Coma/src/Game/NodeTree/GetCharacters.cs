/*
 * Gathers characters from the field's allies, enemies and neutrals lists according to the camp
 * choice, keeping only those that match the class and grade settings. Execute clears m_values and
 * calls the list overload once per selected camp. That overload forwards each entry to the
 * single-character overload, where the class and grade switches return early on a mismatch. The
 * center and range inputs are resolved and passed down through both overloads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Actor")]
    public class GetCharacters : Decorators<Actor>
    {
        public Camp camp;
        /// <summary>
        /// The leading underscore is needed because class is a reserved C# keyword.
        /// </summary>
        public Class _class;
        public Grade grade;
        [ValueInput(typeof(IValue<Actor>))]
        [ValueInput(typeof(IValue<Transform>))]
        public NodeInput center;
        [ValueInput(typeof(IValue<ActorRange>))]
        public NodeInput range;

        /// <summary>
        /// All selects every camp list; each other value selects exactly one.
        /// </summary>
        public enum Camp
        {
            All,
            Allies,
            Enemies,
            Neutrals,
        }

        /// <summary>
        /// Each value other than All is checked with a runtime type test, so subclasses of the
        /// named type match too.
        /// </summary>
        public enum Class
        {
            All,
            Master,
            Demon,
            Tower,
            Slave,
        }

        /// <summary>
        /// Each value other than All matches the Actor.Grade value of the same name; All turns the
        /// grade check off.
        /// </summary>
        public enum Grade
        {
            All,
            Boss,
            Master,
            Minion,
            Creep,
        }

        void Awake()
        {
            RegisterNodeInput(center);
            RegisterNodeInput(range);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            var center = this.center.ToValue<Transform>();
            var range = this.range.ToValue<ActorRange>();
            m_values.Clear();
            // Without a field, the list is left empty and the node fails, whereas an empty match
            // on a live field succeeds.
            if (Field.instance == null) return false;
            // Camp.All walks allies, then enemies, then neutrals, so the results keep that order.
            if (camp == Camp.All || camp == Camp.Allies) Add(Field.instance.allies, center, range);
            if (camp == Camp.All || camp == Camp.Enemies) Add(Field.instance.enemies, center, range);
            if (camp == Camp.All || camp == Camp.Neutrals) Add(Field.instance.neutrals, center, range);
            return true;
        }

        private void Add(List<Character> actors, Transform center, ActorRange range)
        {
            if (actors == null) return;
            for (int i = 0; i < actors.Count; ++i)
            {
                Add(actors[i], center, range);
            }
        }

        /// <summary>
        /// For example, with _class Tower and grade Boss, only Tower instances whose grade is
        /// Actor.Grade.Boss reach the Add call.
        /// </summary>
        private void Add(Character actor, Transform center, ActorRange range)
        {
            if (actor == null) return;

            // class
            switch (_class)
            {
                case Class.All:
                    break;
                case Class.Master:
                    if (!(actor is Master)) return;
                    break;
                case Class.Demon:
                    if (!(actor is Demon)) return;
                    break;
                case Class.Tower:
                    if (!(actor is Tower)) return;
                    break;
                case Class.Slave:
                    if (!(actor is Slave)) return;
                    break;
            }

            // grade
            switch (grade)
            {
                case Grade.All:
                    break;
                case Grade.Boss:
                    if (actor.grade != Actor.Grade.Boss) return;
                    break;
                case Grade.Master:
                    if (actor.grade != Actor.Grade.Master) return;
                    break;
                case Grade.Minion:
                    if (actor.grade != Actor.Grade.Minion) return;
                    break;
                case Grade.Creep:
                    if (actor.grade != Actor.Grade.Creep) return;
                    break;
            }

            m_values.Add(actor);
        }
    }
}
