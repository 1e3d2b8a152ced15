/*
 * Skill that, on Awake, finds the child transform named by id and the Root node beneath it.
 * Executing plays the sequence, runs that Root if one was found, then waits for the animation
 * state's length.
 */
using UnityEngine;
using System.Collections;
using System;

using Coma.Game.NodeTree.Logic;

namespace Coma.Game
{
	[Serializable]
	public class TreeSkill : ActorSkill
	{
		private Root		root;
	    public  string		id;
		protected override void Awake()
		{
			base.Awake();
			Transform child = transform.FindChild(id);
			if (child != null)
			{
				root = child.GetComponentInChildren<Root>();
			}
		}
		
		protected override IEnumerator Execute()
		{
			// 시퀀스 실행.
			if (string.IsNullOrEmpty(sequence) == false)
			{
				Animate(sequence);
			}

			if (root != null)
			{
				root.Execute();
			}
			yield return 0;
			
			// 시퀀스 끝내기. 
			if (string.IsNullOrEmpty(sequence) == false)
			{
				var state = this.animator.GetCurrentAnimatorStateInfo(0);
				WaitFor(state.length);
				while (Wait()) yield return 0;
			}
		}
		
	}
}
