/*
 * Action node that finds the scene's Stage and plays the clip named by the sequence input from the
 * Stage's Animation component.
 */
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Scene")]
	public class PlaySceneAnimation : Action
	{
		[ValueInput(typeof(IValue<string>))]
		public NodeInputString sequence;

		private void Awake()
		{
			RegisterNodeInput(sequence);
		}

		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			string clipName = sequence.value;
			Stage stage = GameObject.FindObjectOfType<Stage>();

			// A missing Stage, Animation component or clip makes the node do nothing, yet it still
			// reports success.
			if (stage != null)
			{
				Animation animation = stage.GetComponent<Animation>();

				if (animation != null)
				{
					AnimationClip clip = animation.GetClip(clipName);

					if (clip != null)
						stage.PlaySequence(clip);
				}
			}

			return true;
		}
	}
}
