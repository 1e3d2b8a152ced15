/*
 * Serializable order naming the effect prefab to spawn, its transform, and whether Effect.Start
 * raises it to its owner's height; EffectStock is a stock of these orders.
 */
using UnityEngine;
using System;

namespace Coma.Game
{
    [System.Serializable]
    public class EffectOrder : ActorOrder
    {
        // SUB CLASSES &__________________________________________________________________________________________________

        [System.Serializable]
        public class Prefab
        {
            public Effect source;
            public ActorTransform transform = new ActorTransform();

            [Caption("높이 맞춤", "이펙트가 붙을 대상이 지정되어 있다면, 이펙트의 높이를 대상의 충돌체 높이와 맞춘다.")]
            public bool syncHeight;
        }

        // PROPERTIES &___________________________________________________________________________________________________

        public Prefab prefab = new Prefab();
    }

    public class EffectStock : ActorStock<EffectOrder> // 이펙트 스탁
    {
        
    }
}
