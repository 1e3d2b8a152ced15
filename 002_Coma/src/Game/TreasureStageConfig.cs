/*
 * Concrete StageConfig with no members of its own, usable as a component.
 */
using UnityEngine;

namespace Coma.Game
{
	public class TreasureStageConfig : StageConfig
	{
	}
}
