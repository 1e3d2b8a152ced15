/*
 * Chaos stage settings, identical to NormalStageConfig and adding no fields.
 */
using UnityEngine;

using Coma.Game.Test;

namespace Coma.Game
{
	public class ChaosStageConfig : NormalStageConfig 
	{}
}
