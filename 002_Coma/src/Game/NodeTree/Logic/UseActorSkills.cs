/*
 * Action node that makes every Character target select the skill at the index input and then use
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Actor")]
	public class UseActorSkills : Action
	{
		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput targets;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber index;

		[ValueInput(typeof(IValue<bool>))]
		public NodeInputBool force;

		private void Awake()
		{
			RegisterNodeInput(targets);
			RegisterNodeInput(index);
			RegisterNodeInput(force);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			List<Actor> actors = targets.ToValues<Actor>();
			Number skillIndex = index.value;
			bool forced = force.value;

			for (int i = 0; i < actors.Count; i++)
			{
				Character character = actors[i] as Character;

				if (character != null)
				{
					// With force set, a skill that is already playing is cancelled before the new
					// selection; an action of any other type keeps running.
					if (forced == true && character.action != null)
					{
						if (character.action.type == CharacterAction.Type.Skill && character.action.playing)
							character.action.DoCancel();
					}
					
					// Without force, the skill is selected and used even while another skill is
					// playing.
					character.SelectSkill(skillIndex);
					character.DoSkill();
				}
			}

			return true;
		}
	}
}
