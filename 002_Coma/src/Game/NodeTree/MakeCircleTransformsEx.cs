/*
 * Rebuilds its list of transforms on every execution. It places count points on a circle of the
 * given radius in the XZ plane around the center, starting at begin degrees and stepping by angle
 * degrees. Each point has y 0, no rotation and unit scale.
 */
using System;
using UnityEngine;

namespace Coma.Game.NodeTree
{
	// 반지름(r)의 원주를 따라 시작 각도(b)부터 일정 각도(a) 간격으로 배치된 Transform 목록을 생성합니다. (중심점(c) 있음)
	// 만드는 방법 : x = r * cos(a), z = r * sin(a)
	// 사용 예 )
	//		angle			: 360 / 12
	//		radius			: 3
	//		count			: 12
	[NodeCategory("Transform")]
	[Serializable()]
	public class MakeCircleTransformsEx : Decorators<Transform>
	{
		[ValueInput(typeof(IValue<Actor>))]
		[ValueInput(typeof(IValue<Transform>))]
		public NodeInput center;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber radius;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber begin;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber angle;

		[ValueInput(typeof(IValue<Number>))]
		public NodeInputNumber count;

		public MakeCircleTransformsEx() { }

		#region [[ Node ]]

		void Awake()
		{
			RegisterNodeInput(center);
			RegisterNodeInput(radius);
			RegisterNodeInput(begin);
			RegisterNodeInput(angle);
			RegisterNodeInput(count);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			m_values.Clear();

			var cen = center.ToValue<Transform>();
			var r = radius.value;
			var b = begin.value;
			var a = angle.value;
			var c = count.value;

			// count is truncated, so 2.9 makes two points; zero or negative makes none.
			for (int n = 0; n < (int)c; n++)
			{
				// begin and angle are truncated to whole degrees first. With begin 0, angle 30 and
				// n 3, this gives 90 degrees, so at radius 3 the point lies at x 0, z 3 from the
				// center.
				var f = ((int)b + ((int)a * n)) * Mathf.Deg2Rad;
				var x = (cen != null ? cen.position.x : 0f) + ((Mathf.Cos(f) * (float)r));
				var z = (cen != null ? cen.position.z : 0f) + ((Mathf.Sin(f) * (float)r));

				m_values.Add(new Transform(new Vector3(x, 0f, z), Quaternion.Euler(0f, 0f, 0f), Vector3.one));
			}

			return true;
		}
		#endregion
	}
}
