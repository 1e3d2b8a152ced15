/*
 * Draws debug outlines through Unity's Gizmos: polylines, circles, fans, centered rectangles and
 * rectangles extending forward from a point. Color and height offset are static state, so setting
 * color or priority, or calling an overload that takes a Color, affects every later draw until
 * changed. Shapes other than Vertices are lifted by drawHeight above the given position, so
 * different priorities draw at separate heights. Square and Stick share one vertex buffer.
 */
using UnityEngine;

namespace Coma.Utility {
	public class SBGizmo {
		public enum Priority {
			None		= 0,
			Actor		= 1,
			Ammo		= 2,
		}

		public static Color color {
			set {
				Gizmos.color = value;
			}
		}

		/// <summary>
		/// Height is baseHeight times the enum value: None gives 0, Actor 0.02 and Ammo 0.04.
		/// </summary>
		public static Priority priority {
			set {
				drawHeight = baseHeight * (int)value;
			}
		}

		public static void Vertices( Vector3[] vertices, bool closed ) {
			if( vertices != null ) {
				// Consecutive vertices are joined. Fewer than two vertices draw nothing, and the
				// closing edge is added only when there are more than two.
				for(int i = 0; i < vertices.Length - 1; ++i) {
					Gizmos.DrawLine( vertices[i], vertices[i + 1] );
				}

				if( vertices.Length > 2 && closed ) {
					Gizmos.DrawLine( vertices[0], vertices[vertices.Length - 1] );
				}
			}
		}

		public static void Circle(Vector3 position, float radius) {
			// The step is 2π divided by 32 segments, about 11.25 degrees.
			float radian				= Mathf.PI * 360.0f / 180.0f / circleDensity;

			for(int i = 0; i < circleDensity; ++i) {
				Vector3 A				= position + Vertex( (float)i * radian, 			radius, drawHeight );
				Vector3 B				= position + Vertex( (float)(i + 1) * radian,		radius, drawHeight );

				Gizmos.DrawLine( A, B );
			}
		}

		public static void Circle(Vector3 position, float radius, Color color) {
			SBGizmo.color				= color;

			Circle( position, radius );
		}

		public static void Fan(Vector3 position, Vector3 forward, Quaternion rotation, float radius, float degree) {
			float angle					= SBMath.VectorFromToAngle( Vector3.forward, forward );
			// Arc segments scale with the sweep at 32 per full turn, truncated: 90 degrees gives
			// 8, and under 11.25 degrees gives none, so nothing is drawn.
			int divider					= (int)( ( degree / 360.0f ) * 32 );
			// Angles follow Vertex, where 0 points along +z and positive turns toward +x, matching
			// VectorFromToAngle's sign.
			float fromAngle				= ( angle + degree * -0.5f ) * Mathf.Deg2Rad;
			float unitAngle				= degree * Mathf.Deg2Rad / divider;

			for(int i = 0; i < divider; ++i) {
				Vector3 A				= position + Vertex(fromAngle + unitAngle * i, radius, drawHeight);
				Vector3 B				= position + Vertex(fromAngle + unitAngle * (i + 1), radius, drawHeight);

				// The two radial edges run from the unlifted position to the arc ends.
				if( i == 0 )
					Gizmos.DrawLine( position, A );
				if( i == divider - 1 )
					Gizmos.DrawLine( position, B );
				Gizmos.DrawLine( A, B );
			}
		}

		public static void Fan(Vector3 position, Vector3 forward, Quaternion rotation, float radius, float degree, Color color) {
			SBGizmo.color				= color;
			Fan( position, forward, rotation, radius, degree );
		}

		public static void Square(Vector3 position, Quaternion rotation, float width, float height) {
			// A centered rectangle with width along local x and height along local z, written into
			// the shared squareVertices buffer before drawing.
			squareVertices[0]			= position + rotation * new Vector3( width * -0.5f, 	drawHeight,	height * 0.5f );
			squareVertices[1]			= position + rotation * new Vector3( width * 0.5f,	drawHeight,	height * 0.5f );
			squareVertices[2]			= position + rotation * new Vector3( width * 0.5f,	drawHeight,	height * -0.5f );
			squareVertices[3]			= position + rotation * new Vector3( width * -0.5f,	drawHeight,	height * -0.5f );

			Vertices( squareVertices, true );
		}

		public static void Square(Vector3 position, Quaternion rotation, float widht, float height, Color color) {
			SBGizmo.color				= color;
			Square( position, rotation, widht, height );
		}

		// Y 축으로 stick 을 그림
		// 시작 위치를 position에 두고 position이 출력 될때까지 앞으로 나가는식으로 rotation 함
		public static void Stick(Vector3 position, Quaternion rotation, float width, float height) {
			// The edges are built at local z 0 and z height, centered on x, so the rotation swings
			// the rectangle around its base.
			squareVertices[0]			= position + rotation * new Vector3( width * -0.5f, drawHeight,	height );
			squareVertices[1]			= position + rotation * new Vector3( width * 0.5f,	drawHeight,	height );
			squareVertices[2]			= position + rotation * new Vector3( width * 0.5f,	drawHeight,	0.0f );
			squareVertices[3]			= position + rotation * new Vector3( width * -0.5f,	drawHeight,	0.0f );

			Vertices( squareVertices, true );
		}

		public static void Stick(Vector3 position, Quaternion rotation, float width, float height, Color color) {
			SBGizmo.color				= color;
			Stick( position, rotation, width, height );
		}




		private const float					baseHeight			= 0.02f;
		private const float					priorityHeight		= baseHeight;
		private static float				drawHeight			= baseHeight;

		private const int					circleDensity		= 32;

		// vertices for square
		private static Vector3[]			squareVertices		= new Vector3[4];


		/// <summary>
		/// Angle 0 maps to +z and π/2 to +x; height becomes the y offset.
		/// </summary>
		private static Vector3 Vertex(float radian, float radius, float height) {
			return new Vector3( Mathf.Sin( radian ) * radius, height, Mathf.Cos( radian ) * radius );
		}
	}
}
