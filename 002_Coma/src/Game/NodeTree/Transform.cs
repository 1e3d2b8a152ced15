using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
	/// <summary>
	/// A position, rotation and scale that nodes pass around as a value, such as spawn locations
	/// and move destinations. An actor or object read as a Transform gives those of its own
	/// transform.
	/// </summary>
	[Serializable()]
	public class Transform
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 scale = Vector3.one;

		public Transform() { }

		public Transform(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			this.position = position;
			this.rotation = rotation;
			this.scale = scale;
		}
	}
}
