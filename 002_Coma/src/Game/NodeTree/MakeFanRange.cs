/*
 * Keeps one ActorRange made in Awake. Each execution marks it as a fan and copies the radius and
 * angle inputs into its fan settings, leaving its other settings as they were.
 */
using System;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Range")]
	[Serializable()]
	public class MakeFanRange : Decorator<ActorRange>
	{
		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber radius;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber angle;

		public MakeFanRange() { }

		#region [[ Node ]]

		void Awake()
		{
			m_value = new ActorRange();

			RegisterNodeInput(radius);
			RegisterNodeInput(angle);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			var r = radius.value;
			var a = angle.value;

			m_value.type = ActorRange.Type.Fan;
			m_value.fan.radius = r;
			m_value.fan.angle = a;

			return true;
		}
		#endregion
	}
}
