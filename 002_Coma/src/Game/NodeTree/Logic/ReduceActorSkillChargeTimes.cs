/*
 * Action node that shortens skill charge times on each target. Cores charge their child CoreSkill
 * at the index input. Other characters hand the index and rate to their phases, after which a
 * focused master refreshes its skill buttons.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Actor")]
	public class ReduceActorSkillChargeTimes : Action
	{
		public enum Skill
		{
			All,
			Index,
		}

		[ValueInput(typeof(IValue<Actor>))]
		public NodeInput targets;

		public Skill skill;

		[ValueInput(typeof(IValue<Number>)), ValueVisible("skill", Skill.Index)]
		public NodeInputNumber index;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber rate;

		private void Awake()
		{
			RegisterNodeInput(targets);
			RegisterNodeInput(index);
			RegisterNodeInput(rate);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			List<Actor> actors = targets.ToValues<Actor>();
			Number skillIndex = index.value;
			Number reduceRate = rate.value;

			for (int i = 0; i < actors.Count; i++)
			{
				Actor actor = actors[i];
				Core core = actor as Core;

				if (core != null)
				{
					CoreSkill[] skills = core.GetComponentsInChildren<CoreSkill>();

					// Cores use the index input whatever the skill mode is, and an index at or
					// beyond the skill count leaves the core unchanged.
					if (skillIndex < skills.Length)
					{
						CoreSkill skill = skills[skillIndex];

						if (skill != null)
						{
							// The reduction is the floored product, with a minimum of 1:
							// chargeTime 10 and rate 0.25 give 2, so Charge receives 8.
							float charge = Mathf.Max(Mathf.Floor(skill.chargeAttributes.chargeTime * reduceRate), 1f);
							skill.Charge(skill.chargeAttributes.chargeTime - charge);
						}
					}
				}
				else
				{
					Character character = actor as Character;

					if (character != null && character.phases != null)
					{
						Number characterSkillIndex = skillIndex;
						// In All mode, characters receive -1 in place of the index.
						if (skill == Skill.All)
							characterSkillIndex = -1;

						character.phases.ReduceSkillChargeTime(characterSkillIndex, reduceRate);

						Master master = actor as Master;

						if (master != null && master.focused)
							master.phases.RegisterSkillButtons(master.IsSkillUsable());
					}
				}
			}

			return true;
		}
	}
}
