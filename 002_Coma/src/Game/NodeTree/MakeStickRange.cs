/*
 * Keeps one ActorRange made in Awake. Each execution marks it as a stick and copies the width and
 * height inputs into its stick settings, leaving its other settings as they were.
 */
using System;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Range")]
	[Serializable()]
	public class MakeStickRange : Decorator<ActorRange>
	{
		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber width;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber height;

		public MakeStickRange() { }

		#region [[ Node ]]

		void Awake()
		{
			m_value = new ActorRange();

			RegisterNodeInput(width);
			RegisterNodeInput(height);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			var w = width.value;
			var h = height.value;

			m_value.type = ActorRange.Type.Stick;
			m_value.stick.width = w;
			m_value.stick.height = h;

			return true;
		}
		#endregion
	}
}
