/*
 * Creates a new Transform value on each execution from the serialized position, Euler rotation in
 * degrees and scale. Scale defaults to one, so untouched settings give an identity transform.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
	[NodeCategory("Transform")]
	[Serializable()]
	public class MakeTransform : Decorator<Transform>
	{
		public Vector3 position;
		public Vector3 rotation;
		public Vector3 scale = Vector3.one;

		public MakeTransform() { }

		#region [[ Node ]]

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			m_value = new Transform();

			m_value.position.x = position.x;
			m_value.position.y = position.y;
			m_value.position.z = position.z;

			m_value.rotation = Quaternion.Euler(rotation);

			m_value.scale.x = scale.x;
			m_value.scale.y = scale.y;
			m_value.scale.z = scale.z;

			return true;
		}
		#endregion
	}
}
