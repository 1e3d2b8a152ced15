/////////////////////////////////////////////////////////////////////
// DefenseStage
//-------------------------------------------------------------------
using UnityEngine;
using CDC = CommonDataClass;
//-------------------------------------------------------------------
namespace Coma.Game
{
	/// <summary>
	/// Abyss stages reuse the defense stage settings unchanged; this class adds no fields of its
	/// own.
	/// </summary>
	public class AbyssStageConfig : DefenseStageConfig
	{
	}
}
