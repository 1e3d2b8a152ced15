/*
 * Normal stages use the base StageConfig settings without any additions.
 */
using UnityEngine;

namespace Coma.Game
{
	public class NormalStageConfig : StageConfig
	{}
}
