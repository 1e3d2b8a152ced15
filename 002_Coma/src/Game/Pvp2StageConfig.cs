/*
 * PvP 2 stage settings, identical to PvpStageConfig and adding no fields.
 */
using UnityEngine;

namespace Coma.Game
{
	public class Pvp2StageConfig : PvpStageConfig
	{}
}
