/*
 * A SceneBase whose only override reports its type as SceneType.Other.
 */
using UnityEngine;

namespace Coma
{
	public class OtherScene : SceneBase
	{
		public override SceneType getSceneType()
		{
			return SceneType.Other;
		}
	}
}
