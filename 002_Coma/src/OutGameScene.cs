/*
 * A SceneBase whose only override reports its type as SceneType.OutGame.
 */
using UnityEngine;

namespace Coma
{
    public class OutGameScene : SceneBase
    {
        public override SceneType getSceneType()
        {
            return SceneType.OutGame;
        }
    }
}
