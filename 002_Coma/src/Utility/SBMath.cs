/*
 * Geometry helpers on the XZ plane covering signed yaw angles, distances and contact tests between
 * circles, circle intersection points, and hit tests of fans and sticks against circles. The
 * nested Vector struct carries an XZ position as a Vector2 and converts implicitly to and from
 * Vector2 and Vector3, so most methods accept either type. Signed angles are in degrees, positive
 * toward the right of the forward direction.
 */
using UnityEngine;

namespace Coma.Utility {
	public sealed class SBMath {
		/// <summary>
		/// Stores x and z of a Vector3 as data.x and data.y, and converting back sets y to 0; for
		/// example, (3, 5, 7) becomes (3, 7) and then (3, 0, 7). A Vector2 converts with its x and
		/// y kept.
		/// </summary>
		public struct Vector {
			public Vector2						data;

			public Vector(Vector2 v) {
				data							= v;
			}

			public Vector(Vector3 v) {
				data.x							= v.x;
				data.y							= v.z;
			}

			public float x {
				get {
					return data.x;
				}
			}

			public float y {
				get {
					return data.y;
				}
			}

			public float Length() {
				return data.magnitude;
			}

			public float Length(Vector v) {
				return ( data - v.data ).magnitude;
			}

			public static implicit operator Vector(Vector2 e) {
				return new Vector( e );
			}

			public static implicit operator Vector(Vector3 e) {
				return new Vector( e );
			}

			public static implicit operator Vector2(Vector e) {
				return e.data;
			}

			public static implicit operator Vector3(Vector e) {
				return new Vector3( e.data.x, 0, e.data.y );
			}
		}

		public SBMath() {
		}
		

		public static float AngleFromLookAt(GameObject eye, GameObject target) {
			// Missing or destroyed objects give 0 through Unity's bool conversion.
			return eye && target ? AngleFromLookAt( eye.transform, target.transform ) : 0.0f;
		}

		public static float AngleFromLookAt(Transform eye, Transform target) {
			return eye && target ? AngleFromLookAt( eye.position, target.position, eye.forward, eye.right ) : 0.0f;
		}

		/// <summary>
		/// Returns 0 to 180 degrees, negative when the target lies on the left side of right.
		/// Mathf.Sign returns 1 for zero, so targets straight ahead or behind are positive.
		/// </summary>
		public static float AngleFromLookAt(Vector3 eye, Vector3 target, Vector3 forward, Vector3 right) {
			Vector3 dir		= (target - eye);
			float angle		= Vector3.Angle( forward, dir );
			float sign		= Mathf.Sign( Vector3.Dot( dir, right ) );
  
			return angle * sign;
		}

		public static float AngleFromDirection(Vector3 direction) {
			return AngleFromDirection( direction, Vector3.forward, Vector3.right );
		}

		/// <summary>
		/// With the default axes, (1, 0, 1) gives 45 and (-1, 0, 1) gives -45.
		/// </summary>
		public static float AngleFromDirection(Vector3 direction, Vector3 forward, Vector3 right) {
			float angle		= Vector3.Angle( forward, direction );
			float sign		= Mathf.Sign( Vector3.Dot( direction, right ) );

			return angle * sign;
		}

		public static Quaternion RotationFromDirection(Vector3 direciton) {
			return RotationFromDirection( direciton, Vector3.forward, Vector3.right );
		}

		public static Quaternion RotationFromDirection(Vector3 direciton, Vector3 forward, Vector3 right) {
			float angle		= AngleFromDirection( direciton, forward, right );
			
			// Only a yaw rotation about y is produced.
			return Quaternion.Euler( 0, angle, 0 );
		}

		public static float DistanceBetween(Vector3 a, Vector3 b) {
			return (a - b).magnitude;
		}

		public static float DistanceBetween(Vector3 centerA, float radiusA, Vector3 centerB, float radiusB) {
			// The gap between the circle edges: centers 10 apart with radii 3 and 4 give 3, and
			// overlapping circles give a negative value.
			return (centerA - centerB).magnitude - (radiusA + radiusB);
		}

		public static bool IsContacted(Vector3 centerA, float radiusA, Vector3 centerB, float radiusB) {
			// Touching edges, with a gap of exactly 0, count as contact.
			return DistanceBetween( centerA, radiusA, centerB, radiusB ) <= 0.0f;
		}

		public static float VectorFromToAngle(Vector from, Vector to) {
			// temp is from turned 90 degrees about y, which points to its right. For example, from
			// (0,0,1) to (1,0,0) gives 90, and to (-1,0,0) gives -90.
			Vector temp		= Quaternion.Euler( 0, 90, 0 ) * from;
			float angle		= Vector3.Angle( from, to );
			float sign		= Mathf.Sign( Vector3.Dot( to, temp) );

			return angle * sign;
		}

		public static float Circle2CircleDistance(Vector center1, float radius1, Vector center2, float radius2) {
			return center1.Length( center2 ) - (radius1 + radius2);
		}

		public static bool Circle2CircleCollision(Vector center1, float radius1, Vector center2, float radius2) {
			// Touching circles count as colliding.
			return center1.Length( center2 ) <= (radius1 + radius2);
		}

		public static bool Circle2CircleInclusion(Vector center1, float radius1, Vector center2, float radius2) {
			// True only when one circle lies strictly inside the other without touching; equal
			// concentric circles give false.
			return center1.Length( center2 ) < Mathf.Abs( radius1 - radius2 );
		}

		public static Vector2[] Circle2CircleIntersection(Vector center1, float radius1, Vector center2, float radius2) {
			Vector2[] points					= null;

			float			diffX				= center2.x - center1.x;
			float			diffY				= center2.y - center1.y;

			float			distance			= Mathf.Sqrt( diffX * diffX + diffY * diffY );

			// Returns null unless the circles cross or touch; tangent circles give two equal
			// points.
			if( distance <= radius1 + radius2 && distance >= Mathf.Abs( radius1 - radius2 ) ) {
				points							= new Vector2[2];

				// temp is the distance from center1 to the common chord's midpoint along the
				// center line, and halfChord is half the chord's length. For example, centers
				// (0,0) and (8,0) with both radii 5 give temp 4, midpoint (4,0), halfChord 3, and
				// points (4,3) and (4,-3).
				float		temp				= ( radius1 * radius1 - radius2 * radius2 + distance * distance ) / ( distance * 2 );
				float		midX				= center1.x + diffX * temp / distance;
				float		midY				= center1.y + diffY * temp / distance;

				float		halfChord			= Mathf.Sqrt( radius1 * radius1 - temp * temp );

				float		offsetX				= -diffY * ( halfChord / distance );
				float		offsetY				= diffX * ( halfChord / distance );

				points[0].x						= midX + offsetX;
				points[0].y						= midY + offsetY;

				points[1].x						= midX - offsetX;
				points[1].y						= midY - offsetY;
			}

			return points;
		}

		public static bool Fan2CircleCollision(Vector3 forward1, Vector3 position1, float radius1, float angle1, Vector3 position2, float radius2) {
			// Heights are dropped, so the test runs in the XZ plane.
			forward1.y					= 0;
			position1.y					= 0;
			position2.y					= 0;

			Vector3					directionFrom2To1		= position1 - position2;
			float					distance				= directionFrom2To1.magnitude;

			float					distanceMax				= radius2 + radius1;
			float					distanceMin				= radius2 - radius1;

			// Beyond the summed radii no contact is possible, and a fan origin inside the circle
			// always hits, whatever the fan's direction.
			if( distance > distanceMax ) {
				return false;
			}

			if( distance < radius2 ) {
				return true;
			}

			// check pos2 -> pos1' < pos2 -> pos1
			float					distanceOfPos1dash		= Mathf.Sqrt( distance * distance - radius2 * radius2 );
			Color					debugColor				= Color.red;

			if( distanceOfPos1dash < radius1 ) {
				radius1								= distanceOfPos1dash;
				debugColor							= Color.green;
			}

			// d is the distance from position2 toward position1 to the chord joining the two
			// points, and h is half that chord; camera1 and camera2 are the chord ends.
			float					d						= ( radius2 * radius2 - radius1 * radius1 + distance * distance ) / ( distance * 2 );
			float					h						= Mathf.Sqrt( radius2 * radius2 - d * d );
			Vector3					p2Toward1				= position2 + directionFrom2To1 * ( d / distance );
			Vector3					camera1					= new Vector3( p2Toward1.x + h * directionFrom2To1.z / distance, 0, p2Toward1.z - h * directionFrom2To1.x / distance );
			Vector3					camera2					= new Vector3( p2Toward1.x - h * directionFrom2To1.z / distance, 0, p2Toward1.z + h * directionFrom2To1.x / distance );

			Vector3					direction1				= camera1 - position1;
			Vector3					direction2				= camera2 - position1;

			// Signed angles are measured from forward1 and are positive to the right, where the
			// cross product's y is positive.
			float					degree1					= Vector3.Angle( forward1, direction1 ) * Mathf.Sign( Vector3.Cross( forward1, direction1 ).y );
			float					degree2					= Vector3.Angle( forward1, direction2 ) * Mathf.Sign( Vector3.Cross( forward1, direction2 ).y );

			float					fanLeft					= angle1 * -0.5f;
			float					fangRight				= angle1 * 0.5f;
			// A hit is reported when the fan's range from -angle1/2 to angle1/2 overlaps the range
			// between the two points. For example, a fan at the origin facing +z with radius 5 and
			// angle 60, against a circle at (0,0,4) with radius 1: the tangent length 3.87 is
			// under 5, the points lie at about ±14.5 degrees, inside ±30, so the result is true.
			if( (fanLeft >= degree1 && fanLeft <= degree2)			||
			    (fangRight >= degree1 && fangRight <= degree2)		||
			    (degree1 >= fanLeft && degree1 <= fangRight)		||
			    (degree2 >= fanLeft && degree2 <= fangRight) ) {
				return true;
			}

			return false;
		}

		public static bool Stick2CircleCollision(Vector forward1, Vector center1, float width1, float height1, Vector center2, float radius2) {
			// Rotates the offset to the circle into the stick's frame, where forward1 points along
			// +z and the stick spans z 0 to height1.
			Quaternion rotation		= Quaternion.FromToRotation( new Vector3( forward1.x, 0.0f, forward1.y ), Vector3.forward );
			Vector temp				= rotation * new Vector3( center2.x - center1.x, 0.0f, center2.y - center1.y );
			float left				= width1 * -0.5f - radius2;
			float right				= width1 * 0.5f + radius2;
			float top				= height1 + radius2;
			float bottom			= 0.0f - radius2;

			// The test is against the stick rectangle grown by radius2 on every side, so near a
			// corner the circle is judged by the square corner of that grown box.
			if( (temp.x >= left && temp.x <= right) && (temp.y >= bottom && temp.y <= top) ) {
				return true;
			}

			return false;
		}
	}
}
