/*
 * Combines eight boolean inputs into one Power.Flags value, which is rebuilt on every execution.
 */
using System;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Power")]
	[Serializable()]
	public class MakePowerFlags : Decorator<Power.Flags>
	{
		[ValueInput(typeof(IValue<Boolean>))]
		public NodeInputBool attack;

		[ValueInput(typeof(IValue<Boolean>))]
		public NodeInputBool skill;

		[ValueInput(typeof(IValue<Boolean>))]
		public NodeInputBool force;

		[ValueInput(typeof(IValue<Boolean>))]
		public NodeInputBool critical;

		[ValueInput(typeof(IValue<Boolean>))]
		public NodeInputBool tick;

		[ValueInput(typeof(IValue<Boolean>))]
		public NodeInputBool explosion;

		[ValueInput(typeof(IValue<Boolean>))]
		public NodeInputBool additional;

		[ValueInput(typeof(IValue<Boolean>))]
		public NodeInputBool reflect;

		public MakePowerFlags() { }

		/// <summary>
		/// Registers all eight inputs. Unity calls Awake by name even when it is private.
		/// </summary>
		private void Awake()
		{
			RegisterNodeInput(attack);
			RegisterNodeInput(skill);
			RegisterNodeInput(force);
			RegisterNodeInput(critical);
			RegisterNodeInput(tick);
			RegisterNodeInput(explosion);
			RegisterNodeInput(additional);
			RegisterNodeInput(reflect);
		}

		#region [[ Node ]]

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			// Starting from None drops flags left over from the last run. Each true input then ORs
			// in its own flag, so attack and critical set to true give Attack | Critical.
			m_value = Power.Flags.None;

			m_value |= attack.value ? Power.Flags.Attack : 0;
			m_value |= skill.value ? Power.Flags.Skill : 0;
			m_value |= force.value ? Power.Flags.Force : 0;
			m_value |= critical.value ? Power.Flags.Critical : 0;
			m_value |= tick.value ? Power.Flags.Tick : 0;
			m_value |= explosion.value ? Power.Flags.Explosion : 0;
			m_value |= additional.value ? Power.Flags.Additional : 0;
			m_value |= reflect.value ? Power.Flags.Reflect : 0;

			return true;
		}
		#endregion
	}
}
