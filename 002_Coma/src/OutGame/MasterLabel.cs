using Coma.Utility;
using UnityEngine;

namespace Coma.OutGame
{
	/// <summary>
	/// The name plate over a master's model: name, level, grade stars and transcendence, kept at
	/// the model's position plus the offset.
	/// </summary>
	public class MasterLabel : MonoBehaviour
	{
		public UILabel nameLabel;
		public UILabel levelLabel;
		public UILabel transcendenceLabel;
		public GradeStars grade;

		private Transform target;
		private Vector3 offset;

		public void SetMaster(Transform target, Vector3 offset, int level, int star, string name, int transcendenceLevel)
		{
			this.target = target;
			this.offset = offset;
			ZENMETORTextUtil.localize(nameLabel, name);
			ZENMETORTextUtil.localize(levelLabel, "Glossary.Common.Level", level);
			ZENMETORTextUtil.setTranscendenceLevel(transcendenceLabel, transcendenceLevel);
			grade.Value = star;
			LateUpdate();
		}

		void LateUpdate()
		{
			if (target != null)
			{
				transform.position = target.position + offset;
			}
		}
	}
}
