/*
 * Serializable arena stage settings: a list of character abilities, each with a type, operator,
 * apply mode and value. ArenaStage turns each ability into a passive status on every character
 * when play starts.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using CDC = CommonDataClass;

using Coma.Data;

namespace Coma.Game
{
	public class ArenaStageConfig : StageConfig
	{
		// ---
		// Character
		// ---
		[Serializable]
		public class CharacterStatuses
		{
			[Serializable]
			public class Ability
			{
				public Character.Abilities.Type		type;
				public AbilityOperator				operating;
				public AbilityValueApply			apply;
				public float						value;
			}

			[Caption("속성")]
			public Ability[]		abilities;
		}
		
		[Caption("캐릭터 버프")]
		public CharacterStatuses		characterStatuses;
	}
}
