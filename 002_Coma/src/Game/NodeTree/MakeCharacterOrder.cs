/*
 * Fills a CharacterOrder with an ActorPrefab from the prefab input plus the grade, level, group
 * and stars set on the node. The order is created once in Awake and rewritten by each Execute.
 * Without a prefab the node fails and the order keeps its earlier contents.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
    [System.Serializable, NodeCategory("Actor")]
    public class MakeCharacterOrder : Decorator<CharacterOrder>
    {
        [ValueInput(typeof(IValue<ActorPrefab>))]
        public NodeInput prefab;
        public Actor.Grade grade;
        public int level;
        public int group;
        public int stars;

        void Awake()
        {
            m_value = new CharacterOrder();
            RegisterNodeInput(prefab);
        }

        public override bool Execute()
        {
            if (!base.Execute()) return false;

            var prefab = this.prefab.ToValue<ActorPrefab>();
            if (prefab == null) return false;

            m_value.prefab.source = prefab;
            m_value.properties.grade = grade;
            m_value.properties.level = level;
            m_value.properties.group = group;
            m_value.properties.stars = stars;
            return true;
        }
    }
}
