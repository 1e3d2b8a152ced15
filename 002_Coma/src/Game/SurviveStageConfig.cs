/*
 * Adds no members; inherits every NormalStageConfig setting unchanged.
 */
using UnityEngine;

namespace Coma.Game
{
	public class SurviveStageConfig : NormalStageConfig
	{
	}
}
