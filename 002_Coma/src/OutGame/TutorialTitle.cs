/*
 * Replays a title's tweens when it is created or given new text. When they finish, it announces
 * TutorialTitleFinished and destroys itself immediately.
 */
using UnityEngine;

using Coma.OutGame.Event;
using Coma.Utility;

namespace Coma.OutGame
{
	public class TutorialTitle : MonoBehaviour
	{
		public UILabel label;

		void Awake()
		{
			transform.ReplayTweeners();
		}
		
		public void Play(string text)
		{
			label.localize(text);
			transform.ReplayTweeners();
		}

		public void OnFinished()
		{
			EventManager.Send<TutorialTitleFinished>(new TutorialTitleFinished());
			DestroyImmediate(gameObject);
		}
	}
	
}
