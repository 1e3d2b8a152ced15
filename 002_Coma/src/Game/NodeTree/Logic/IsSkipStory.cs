/*
 * Condition node whose value mirrors PublisherSDK.Instance.SkipStory each time it runs.
 */
using UnityEngine;

namespace Coma.Game.NodeTree.Logic
{
	[System.Serializable]
	[NodeCategory("Condition")]
	class IsSkipStory : Decorator<bool>
	{
		public override bool Execute()
		{
			if (!base.Execute())
				return false;

			m_value = PublisherSDK.Instance.SkipStory;
			return true;
		}
	}
}
