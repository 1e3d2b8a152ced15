/*
 * Base AI action: Execute yields one frame, then passes the subclass's Think routine to Do;
 * position and target forward to transform.position and aht.target.
 */
using UnityEngine;
using System.Collections;
using Coma.Utility;

namespace Coma.Game.AI
{
	public abstract class ActorAI : ActorAction
	{
		// 생각한다.
		protected abstract IEnumerator Think();

		protected override IEnumerator Execute() {
			yield return 0;
			Do(Think);
		}

		protected Vector3 position { get { return transform.position; } }
		protected Actor target { get { return aht.target; } set { aht.target = value; } }
	}
}
