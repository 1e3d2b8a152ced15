using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	/// <summary>
	/// The highlight that a tutorial step puts over the button it focuses (UI/Common/Highlight);
	/// it follows the button while both exist.
	/// </summary>
	public class TutorialHighlight : MonoBehaviour
	{
		GameObject target;

		public void SetTarget(SceneBase scene, GameObject target)
		{
			this.target = target;
			LateUpdate();
		}

		void LateUpdate()
		{
			if (target != null)
				transform.position = target.transform.position;
		}
	}
}
