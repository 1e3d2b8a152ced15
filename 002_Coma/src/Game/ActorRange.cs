/*
 * Describes an area as a type plus two serialized numbers, with Circle, Fan and Stick views that
 * name those numbers per shape: radius in value1, fan angle in value2, stick width in value1 and
 * height in value2. The constructor binds the circle, fan and stick views to this instance through
 * the implicit conversions, so writes through them change value1 and value2 directly. Inclusion
 * tests a target circle against the shape placed at an owner's pose, AttachMesh draws the shape
 * through ActorShape, and Split cuts a range into pieces whose extra rotation is held in
 * transform.
 */
using UnityEngine;
using Coma.Utility;


namespace Coma.Game
{
	[System.Serializable]
	public class ActorRange
	{
		public enum Type
		{
			None,
			Circle,
			Fan,
			Stick
		}

		public enum Direction
		{
			Forward,
			Backward
		}

		public abstract class Adapter
		{
			protected ActorRange source;

			protected Adapter(ActorRange source)
			{
				this.source = source;
			}

			public Type type
			{
				get
				{
					return source.type;
				}
			}
		}
		
		public class Circle : Adapter
		{
			public Circle(ActorRange source) : base(source)
			{
			}

			public float radius
			{
				get
				{
					return source.value1;
				}
				set
				{
					source.value1 = value;
				}
			}
		}

		public class Fan : Circle
		{
			public Fan(ActorRange source) : base(source)
			{
			}

			public float angle
			{
				get
				{
					return source.value2;
				}
				set
				{
					source.value2 = value;
				}
			}
		}

		public class Stick : Adapter
		{
			public Stick(ActorRange source) : base(source)
			{
			}

			public float width
			{
				get
				{
					return source.value1;
				}
				set
				{
					source.value1 = value;
				}
			}

			public float height
			{
				get
				{
					return source.value2;
				}
				set
				{
					source.value2 = value;
				}
			}
		}

		public Type type;
		[SerializeField] protected float value1;
		[SerializeField] protected float value2;

		/// <summary>
		/// Only Split assigns this, and Clone copies neither it nor shape; when set, Inclusion
		/// passes the owner's rotation and position through it before testing.
		/// </summary>
		protected ActorTransform transform;

		public Circle circle;
		public Fan fan;
		public Stick stick;
		protected ActorShape shape;


		public ActorRange()
		{
			circle = this;
			fan = this;
			stick = this;
		}

		public float radius
		{
			get
			{
				return GetRadius();
			}
		}

		public ActorRange Clone()
		{
			// The initializer runs the constructor first, so the clone's views point at the clone,
			// not at this range.
			return new ActorRange
			{
				type = this.type,
				value1 = this.value1,
				value2 = this.value2
			};
		}

		private float GetRadius()
		{
			switch ( type )
			{
			case Type.Circle:
				return circle.radius;

			case Type.Fan:
				return fan.radius;

			case Type.Stick:
				// For a stick the height value serves as the radius; None falls through to 0.
				return stick.height;
			}

			return 0.0f;
		}

		public bool Inclusion(Vector3 position1, Quaternion rotation1, Vector3 position2, float radius2)
		{
			Vector3 direction1 = rotation1 * Vector3.forward;

			if ( transform != null )
			{
				direction1 = transform.rotate.Transform(rotation1) * Vector3.forward;
				position1 = transform.translate.Transform(position1);
			}

			switch ( type )
			{
			case Type.Circle:
				return SBMath.Circle2CircleCollision(position1, circle.radius, position2, radius2);

			case Type.Fan:
				return SBMath.Fan2CircleCollision(direction1, position1, fan.radius, fan.angle, position2, radius2);

			case Type.Stick:
				return SBMath.Stick2CircleCollision(direction1, position1, stick.width, stick.height, position2, radius2);
			}

			return false;
		}

		public bool Inclusion(Actor owner, Actor target)
		{
			if ( owner != null && target != null )
			{
				return Inclusion(owner.position, owner.rotation, target.position, target.radius);
			}

			return false;
		}

		public void AttachMesh(Actor owner, Vector3 translate)
		{
			if ( shape == null )
			{
				shape = new ActorShape();
			}

			// None has no case, so any meshes left in shape by an earlier call are attached again.
			switch ( type )
			{
			case Type.Circle:
				shape.CreateCircleMesh(translate, circle.radius);
				break;

			case Type.Fan:
				shape.CreateFanMesh(translate, fan.angle, fan.radius);
				break;

			case Type.Stick:
				shape.CreateStickMesh(translate, stick.width, stick.height);
				break;
			}

			shape.AttachMesh(owner);
		}

		public void DetachMesh(Actor owner)
		{
			if ( shape != null )
			{
				shape.DetachMesh();
			}
		}

		public ActorRange Split(Direction direction, int index, int count)
		{
			ActorRange range = Clone();

			// With count 1 or less the plain clone comes back unchanged.
			if ( count > 1 )
			{
				if ( direction == Direction.Backward )
				{
					// Backward mirrors the index, so index 0 of 4 becomes 3.
					index = count - index - 1;
				}

				switch ( type )
				{
				case Type.Circle:
					range.type = Type.Fan;

					range.fan.radius = circle.radius;
					range.fan.angle = 360.0f / count;

					range.transform = new ActorTransform();
					range.transform.rotate.type = ActorTransform.Vector.Type.Add;
					// A full circle becomes count equal fans; with count 4 each spans 90 degrees
					// and -180 + 45 + 90 × index puts their centres at -135, -45, 45 and 135.
					range.transform.rotate.value1.y = (-180.0f + range.fan.angle * 0.5f) + (range.fan.angle * index);
					break;

				case Type.Fan:
					range.type = Type.Fan;
					
					range.fan.radius = fan.radius;
					range.fan.angle = fan.angle / count;

					range.transform = new ActorTransform();
					range.transform.rotate.type = ActorTransform.Vector.Type.Add;
					// Pieces tile the original fan from one edge: a 90 degree fan split in 3 gives
					// 30 degree pieces centred at -30, 0 and 30.
					range.transform.rotate.value1.y = (fan.angle * -0.5f + range.fan.angle * 0.5f) + (range.fan.angle * index);
					break;

				case Type.Stick:
					range.type = Type.Stick;

					range.stick.width = stick.width;
					// Stick pieces share the start and grow in length: height 6 split in 3 gives
					// lengths 2, 4 and 6 for index 0, 1 and 2.
					range.stick.height = stick.height / count * (index + 1);
					break;
				}
			}

			return range;
		}


		/// <summary>
		/// Each conversion wraps the range in a new view that reads and writes the same instance.
		/// </summary>
		public static implicit operator Circle(ActorRange e)
		{
			return new Circle(e);
		}

		public static implicit operator Fan(ActorRange e)
		{
			return new Fan(e);
		}

		public static implicit operator Stick(ActorRange e)
		{
			return new Stick(e);
		}
	}

}
