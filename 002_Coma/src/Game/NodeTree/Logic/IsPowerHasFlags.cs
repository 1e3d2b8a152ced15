/*
 * Condition node that tests a power's flags against a mask taken from the flags input, in one of
 * three modes chosen by has.
 */
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Condition")]
	public class IsPowerHasFlags : Decorator<bool>
	{
		public enum Has
		{
			All,
			LeastAtOne,
			Nothing,
		}

		[ValueInput(typeof(IValue<Power>))]
		public NodeInput power;

		public Has has;

		[ValueInput(typeof(IValue<Power.Flags>))]
		public NodeInput flags;

		private void Awake()
		{
			RegisterNodeInput(power);
			RegisterNodeInput(flags);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			m_value = false;
			Power source = power.ToValue<Power>();
			Power.Flags mask = flags.ToValue<Power.Flags>();

			switch (has)
			{
				case Has.All:
					// Every mask bit must be set: flags 0b101 with mask 0b100 gives true, and with
					// mask 0b110 gives false.
					m_value = (source.flags & mask) == mask;
					break;

				case Has.LeastAtOne:
					m_value = (source.flags & mask) != 0;
					break;

				// Covers Nothing: true when no mask bit is set.
				default:
					m_value = (source.flags & mask) == 0;
					break;
			}

			return true;
		}
	}
}
